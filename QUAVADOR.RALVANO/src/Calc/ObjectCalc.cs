/*
 * Builds a CalcContext for a floor. It opens the floor's Revit file, turns spaces, equipment,
 * beacons and equipment parts into model objects marked Add, and closes the file. Calc_Simple
 * collects only the objects, while Calc also links each equipment, beacon and part to the space
 * that GetReferenceSpace finds for it. Spaces are collected first because the linking step finds
 * its spaces in context.MSpaces by BimID. Exceptions are shown to the user and the partly filled
 * context is still returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Mechanical;
using QUAVADOR.DotNetUtils.Others;
using QUAVADOR.RevitUtils.Extends;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.Tools;

namespace QUAVADOR.RALVANO.Calc
{
    public class ObjectCalc
    {
        /// <summary>
        /// 空间不需要获取ref，因此分离计算
        /// </summary>
        /// <param name="floor"></param>
        /// <returns></returns>
        public static CalcContext Calc_Simple(MFloor floor)
        {
            // Opening is outside the try, so a failure to open reaches the caller directly and
            // nothing is closed.
            CalcContext context = new CalcContext(floor);
            context.OpenDocument();
            try
            {
                CalcSpace_Simple(context);
                CalcEquipPartRlt_Simple(context);
                
            }
            catch (Exception exception)
            {
                MessageShowBase.Show(exception);
            }
            finally
            {
                // The document is closed even after an error; the context keeps the reference, so
                // later users of RevitDoc get a closed document.
                context.RevitDoc.CloseDoc();
            }
            // Returned even when collecting failed, holding whatever was added before the
            // exception; the return value gives the caller no sign of the failure.
            return context;
        }
        /// <summary>
        /// 一次只计算一个专业的数据
        /// </summary>
        /// <param name="context"></param>
        private static void CalcSpace_Simple(CalcContext context)
        {
            List<Space> spaces = context.RevitDoc.GetSpaces();
            foreach (var mSpace in spaces)
            {
                // Spaces that fail IsSpace(true), or that DalSpace.GetSpace does not convert, are
                // left out.
                if (!mSpace.IsSpace(true))
                {
                    continue;
                }
                var mspace = DalSpace.GetSpace(mSpace);
                if (mspace == null)
                {
                    continue;
                }
                // Marking new objects Add is what WriteToTempLogFile later logs instead of its
                // default operator.
                mspace.Operator = DotNetUtils.Logger.DocumentChangedOperator.Add;
                context.MSpaces.Add(mspace);
            }
        }
        private static void CalcEquipPartRlt_Simple(CalcContext context)
        {
            // One pass adds equipment and beacons at once and sets part elements aside for a
            // second loop; an element passing more than one check is handled by the first branch
            // it matches.
            var memList = context.RevitDoc.GetRalvanoElements();
            var equipPartElements = new List<Autodesk.Revit.DB.Element>();

            // 先获取设备和部件
            foreach (var element in memList)
            {
                if (!element.IsValidObject)
                {
                    continue;
                }
                if (element.IsEquipment())
                {
                    var equipment = DalEquip.GetEquipment(element);
                    if (equipment == null)
                    {
                        continue;
                    }
                    equipment.Operator = DotNetUtils.Logger.DocumentChangedOperator.Add;
                    context.MEquipments.Add(equipment);
                }
                else if (element.IsBeacon())
                {
                    var beacon = DalBeacon.GetBeacon(element);
                    if (beacon == null)
                    {
                        continue;
                    }
                    beacon.Operator = DotNetUtils.Logger.DocumentChangedOperator.Add;
                    context.MBeacons.Add(beacon);
                }
                else if (element.IsEquipmentPart())
                {
                    equipPartElements.Add(element);
                }
            }

            // The explicit FamilyInstance type makes foreach cast each element, so an element that
            // is not a FamilyInstance throws and ends up in Calc_Simple's catch.
            foreach (Autodesk.Revit.DB.FamilyInstance element in equipPartElements)
            {
                var part = DalEquipPart.GetEquipPart(element);
                // A part is added only when GetEquipPart returns one with an MEquipment.
                if (part?.MEquipment == null)
                {
                    continue;
                }

                part.Operator = DotNetUtils.Logger.DocumentChangedOperator.Add;
                
                context.MEquipmentParts.Add(part);
                
            }
        }
        public static CalcContext Calc(MFloor floor)
        {
            var context = new CalcContext(floor);
            
            context.OpenDocument();
            
            try
            {
                CalcSpace(context);//空间不需要获取ref，只获取id
                CalcEquipPartRlt(context);
                
            }
            catch (Exception exception)
            {
                MessageShowBase.Show(exception);
            }
            finally
            {
                context.RevitDoc.CloseDoc();
            }


            return context;
        }
        /// <summary>
        /// 一次只计算一个专业的数据
        /// </summary>
        /// <param name="context"></param>
        private static void CalcSpace(CalcContext context)
        {
            var spaces = context.RevitDoc.GetSpaces();
            foreach (var mSpace in spaces)
            {
                if (!mSpace.IsSpace(true))
                {
                    continue;
                }
                var mspace = DalSpace.GetSpace(mSpace);
                if (mspace == null)
                {
                    continue;
                }
                mspace.Operator= DotNetUtils.Logger.DocumentChangedOperator.Add;
                context.MSpaces.Add(mspace);
            }
        }
        private static void CalcEquipPartRlt(CalcContext context)
        {
            var mlist= context.RevitDoc.GetRalvanoElements();
            
            // Only valid spaces are passed to GetReferenceSpace for each equipment, beacon and
            // part.
            var allSpaces = context.RevitDoc.GetSpaces().Where(t => t.IsValidObject).ToList();

            var equipPartElements = new List<Autodesk.Revit.DB.Element>();

            // 先获取设备和部件
            foreach (var element in mlist)
            {
                if (!element.IsValidObject)
                {
                    continue;
                }
                if (element.IsEquipment())
                {
                    var equipment = DalEquip.GetEquipment(element);
                    if (equipment == null)
                    {
                        continue;
                    }
                    equipment.Operator = DotNetUtils.Logger.DocumentChangedOperator.Add;
                    context.MEquipments.Add(equipment);
                    // The equipment stays in the context even when no space is found; only the
                    // relation is skipped.
                    var refSpace = element.GetReferenceSpace(allSpaces);
                    if (refSpace == null)
                    {
                        continue;
                    }
                    var spaceId = refSpace.GetCloudBIMId();
                    // The Revit space's cloud BIM id is matched against the collected spaces, so a
                    // space left out by CalcSpace yields no relation.
                    var targetSpace = context.MSpaces.FirstOrDefault(t => t.BimID == spaceId);
                    if (targetSpace != null)
                    {
                        context.RltEquipInSpaces.Add(new RltEquipInSpace(targetSpace, equipment) { Operator = DotNetUtils.Logger.DocumentChangedOperator.Add });
                    }


                }
                else if (element.IsBeacon())
                {
                    var beacon = DalBeacon.GetBeacon(element);
                    if (beacon == null)
                    {
                        continue;
                    }
                    beacon.Operator = DotNetUtils.Logger.DocumentChangedOperator.Add;
                    context.MBeacons.Add(beacon);
                    var refSpace = element.GetReferenceSpace(allSpaces);
                    if (refSpace == null)
                    {
                        continue;
                    }
                    var spaceId = refSpace.GetCloudBIMId();
                    var targetSpace = context.MSpaces.FirstOrDefault(t => t.BimID == spaceId);
                    if (targetSpace != null)
                    {
                        // Beacons get a RltBeaconinElementSp rather than a RltEquipInSpace.
                        context.RltBeaconinElementSps.Add(new RltBeaconinElementSp(targetSpace, beacon) { Operator = DotNetUtils.Logger.DocumentChangedOperator.Add });
                    }
                }
                else if (element.IsEquipmentPart())
                {
                    equipPartElements.Add(element);
                }

            }
            foreach (var element in equipPartElements)
            {
                var part = DalEquipPart.GetEquipPart(element);
                if (part?.MEquipment == null)
                {
                    continue;
                }

                part.Operator = DotNetUtils.Logger.DocumentChangedOperator.Add;
                
                context.MEquipmentParts.Add(part);
                
                var refSpace = element.GetReferenceSpace(allSpaces);
                if (refSpace == null)
                {
                    continue;
                }
                var spaceId = refSpace.GetCloudBIMId();
                var targetSpace = context.MSpaces.FirstOrDefault(t => t.BimID == spaceId);
                if (targetSpace != null)
                {
                    // Parts go into the same RltEquipInSpaces list as whole equipment.
                    context.RltEquipInSpaces.Add(new RltEquipInSpace(targetSpace, part) { Operator = DotNetUtils.Logger.DocumentChangedOperator.Add });
                }

            }
        }
    }
}
