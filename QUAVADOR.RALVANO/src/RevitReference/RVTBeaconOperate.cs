/*
 * Places one beacon family instance at the model origin for a PointLabel and stores the label's Id
 * on it. The work runs inside ExecuteCmd.ExecuteCommand under one Transaction. After the commit,
 * the optional afterAction receives the new instance. On any exception a started transaction is
 * rolled back and the error is shown. The method then returns null.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RevitUtils.Extends;
using QUAVADOR.RevitUtils.Windows;

namespace QUAVADOR.RALVANO.RevitReference
{
    public  class RVTBeaconOperate
    {
        /// <summary>
        /// 根据模式创建建模标记
        /// </summary>
        /// <param name="mode"></param>
        public static FamilyInstance CreateBeacon(PointLabel mode, Action<FamilyInstance> afterAction=null)
        {
            Document doc = ExternalDataWrapper.Current.Doc;
            FamilyInstance fi = null;
            ExecuteCmd.ExecuteCommand(() =>
            {
                using (Transaction ts = new Transaction(doc, "创建信标"))
                {
                    ts.Start();
                    try
                    {
                        string filePath = RALVANOConst.BeaconFamilyFilePath;
                        FamilySymbol fs=  FamilySymbolExtend.GetFamilySymbol(doc, filePath, BuiltInCategory.OST_GenericModel);
                        
                        XYZ basePoint =  XYZ.Zero;
                        fi= doc.Create.NewFamilyInstance(basePoint, fs, StructuralType.NonStructural);

                        fi.BindSharedParameter("点位标签ID", mode.Id); 
                        ts.Commit();
                        // afterAction runs after Commit, so if it throws, the instance stays in
                        // the model while the catch still sets the result to null.
                        afterAction?.Invoke(fi);
                    }
                    catch(Exception ex)
                    {
                        if (ts.GetStatus() == TransactionStatus.Started) ts.RollBack();
                        fi = null;
                        MessageShowBase.Show(ex);
                    }
                    return Result.Succeeded;
                }
            });
            // Returns whatever the command lambda left in fi, which is null on any caught failure.
            return fi;
        }
    }
}
