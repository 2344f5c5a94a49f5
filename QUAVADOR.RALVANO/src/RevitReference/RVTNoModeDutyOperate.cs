/*
 * Creates a Revit family instance for an equipment record (MEquipNoMode) and links the record to
 * it. A second helper rewrites an element's comments parameter. CreateMode runs inside
 * ExecuteCmd.ExecuteCommand and one transaction. It finds the family symbol by the record's
 * EquipClassCode and accepts only one-level-based families. It places the instance on a chosen
 * level at the record's location and corrects its position. After the commit it stores the BIM
 * relation and BimId and calls afterAction. Every failure path returns null.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.RALVANO.Extend;
using QUAVADOR.RALVANO.Tools;
using QUAVADOR.RALVANO.WinView.BeModingDutyList;
using QUAVADOR.RevitUtils.Extends;
using QUAVADOR.RevitUtils.Windows;

namespace QUAVADOR.RALVANO.RevitReference
{
    
    public static class RVTNoModeDutyOperate
    {
        /// <summary>
        /// 根据模式创建建模设备
        /// </summary>
        /// <param name="mode"></param>
        public static FamilyInstance CreateMode(MEquipNoMode mode, Action<FamilyInstance> afterAction=null)
        {
            Document doc =ExternalDataWrapper.Current.Doc;
            FamilyInstance fi = null;
            ExecuteCmd.ExecuteCommand(() =>
            {
                using (Transaction ts = new Transaction(doc, "自动创建模型"))
                {
                    ts.Start();
                    try
                    {
                        // With no symbol for the code, the method shows a message, returns Failed
                        // without committing, and hands back null.
                        var fs = DocExtend.GetFamilySymbol(doc, mode.MEquipBase.EquipClassCode);
                        if(fs == null)
                        {
                            MessageShowBase.Infomation(string.Format("没有找到编码{0}类型的族，请手动载入后再操作。", mode.MEquipBase.EquipClassCode));
                            return Result.Failed;
                        }
                        if(IsBasePointFamily(fs))
                        {
                            XYZ basePoint = mode.MEquipBase.Location.ToXyz();

                            // A missing location places the instance at the origin; otherwise the
                            // point goes through ConvertToApi, and NewZ is applied before
                            // placement.
                            basePoint = basePoint == null ? XYZ.Zero : basePoint.ConvertToApi();

                            Level level = GetCurFloorLevel(doc);

                            basePoint = basePoint.NewZ();
                            fi = doc.Create.NewFamilyInstance(basePoint, fs, level, StructuralType.NonStructural);
                            // Regenerate brings the new instance up to date so its location point
                            // can be read back.
                            doc.Regenerate();
                            XYZ familyCenterPoint = Tools.ElementExtend.GetLocationPointMBIXYZ(fi).NewZ();
                            // If the point read back differs from the target, the instance is
                            // moved by target minus that point. For example, a target of (10, 5,
                            // 0) read back at (9.5, 5, 0) moves it by (0.5, 0, 0).
                            if (!familyCenterPoint.IsEqual2(basePoint))
                            {
                                //获取族实际位置点
                                var dxyzF = basePoint - familyCenterPoint;
                                DocumentExtend.MoveElement(doc, fi.Id, dxyzF);
                            }
                            // The relation and BimId are saved only after Commit. If they or
                            // afterAction throw, the catch finds the transaction already
                            // committed, so the instance remains but null is returned.
                            ts.Commit();
                            //更新模式
                            if (fi != null)
                            {
                                //关联模式和BIM关系
                                mode.MEquipBase.SaveDutyBIMRelation(doc.PathName.GetFileName(), fi.Id.ToString());
                                //关联模式和建模ID
                                mode.BimId = fi.Id.ToString();
                                afterAction?.Invoke(fi);
                            }
                        }
                        else
                        {
                            MessageShowBase.Infomation("自动创建只能创建基于点的族，请查看族类型");
                        }
                        
                    }
                    catch (Exception ex)
                    {
                        if (ts.GetStatus() == TransactionStatus.Started) ts.RollBack();
                        fi = null;
                        MessageShowBase.Show(ex);
                        return Result.Failed;
                    }
                    // Succeeded is returned when nothing threw; callers tell failure by the
                    // null return value.
                    return Result.Succeeded;
                }
            });
            return fi;
        }
        /// <summary>
        /// 该族是否是基于点的族
        /// </summary>
        /// <param name="fs"></param>
        /// <returns></returns>
        private static bool IsBasePointFamily(FamilySymbol fs)
        {
            bool result = false;
            // Families with no Family object, or with any placement type other than OneLevelBased,
            // are rejected.
            if (fs?.Family == null) return result;
            result = fs.Family.FamilyPlacementType == FamilyPlacementType.OneLevelBased;
            return result;
        }
        //获取当前层plan
        private static Level GetCurFloorLevel(Document doc)
        {
            var views = doc.GetElements<ViewPlan>();

            // Prefers the level of a floor plan whose name contains "-quavador"; otherwise the first
            // level in the document is used.
            var glvl = views.FirstOrDefault(t => t.GenLevel?.Name != null && t.Name?.IndexOf("-quavador") > -1&& t.ViewType==ViewType.FloorPlan);

            // Null when no plan matches and the document yields no levels.
            Level level = glvl?.GenLevel ?? doc.GetLevels().FirstOrDefault();
            return level;
        }

        /// <summary>
        /// Writes the element's instance comments back unchanged inside its own transaction, so the
        /// parameter value itself does not change. Any failure is rolled back without a message.
        /// </summary>
        public static void RegenerateMode(Element elem)
        {
            Document doc = ExternalDataWrapper.Current.Doc;
            ExecuteCmd.ExecuteCommand(() =>
            {
                using (Transaction ts = new Transaction(doc, "更新设备信息"))
                {
                    ts.Start();
                    try
                    {
                        var oldName = elem.GetParameterString(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS);
                        elem.SetParameter(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS, oldName);
                        
                        ts.Commit();
                    }
                    catch (Exception ex)
                    {
                        ts.RollBack();
                    }
                    return Result.Succeeded;
                }
            });
            return;
        }
    }
}
