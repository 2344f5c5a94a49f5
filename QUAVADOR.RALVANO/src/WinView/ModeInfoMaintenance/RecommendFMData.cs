/*
 * Builds a ranked list of candidate FM records for one Revit equipment. Plan 1 requires the same
 * space, the same family code and a location within 2000 of the equipment. It keeps only unbound
 * records when any exist and sorts them with RecommendByDistanceComparer from the equipment's
 * location. Only when plan 1 finds nothing, plan 2 takes unbound records of the same family code
 * that match on floor, point floor, install location text, or local name or id, in input order.
 * The equipment's space id is read once into m_EquipSpaceId for IsSameSpace.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QUAVADOR.DotNetUtils;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.Tools;
using QUAVADOR.RevitUtils.Extends;
// ReSharper disable MergeCastWithTypeCheck
// ReSharper disable MergeConditionalExpression
// ReSharper disable InvertIf
// ReSharper disable PossibleUnintendedReferenceComparison

namespace QUAVADOR.RALVANO.WinView.ModeInfoMaintenance
{
    public class RecommendFMData : BaseFMData
    {
        private System.Collections.ObjectModel.ObservableCollection<MEquipFM> m_FMList;
        private string m_EquipSpaceId;
        public System.Collections.ObjectModel.ObservableCollection<MEquipFM> FMList
        {
            get { return m_FMList; }
            set
            {
                m_FMList = value;
                NotifyPropertyChanged(nameof(FMList));
            }
        }

        public RecommendFMData(List<MEquipFM> list, MRevitEquipBase equip, string floorName)
        {
            FloorName = floorName;
            FMList = new System.Collections.ObjectModel.ObservableCollection<MEquipFM>();
            // A missing MSpace gives a null id, so IsSameSpace fails and plan 1 can never match.
            m_EquipSpaceId = equip.MSpace?.Id;
            //方案1，空间+设备类型+距离
            var match1 = list.Where(t => IsMathPlan1(t, equip)).ToList();
            if (match1.Any())
            {
                List<MEquipFM> sortList = new List<MEquipFM>();
                // If even one candidate has no EquipmentId, every bound candidate is dropped.
                // Bound ones are only offered when no unbound one exists.
                var noBinding = match1.Where(t => t.EquipmentId.IsNullOrEmpty()).ToList();
                if (noBinding.Any())
                {
                    sortList.AddRange(noBinding);
                }
                else
                {
                    sortList.AddRange(match1);
                }
                sortList.Sort(new RecommendByDistanceComparer(equip.Location.ToXyz()));

                foreach (MEquipFM equipFm in sortList)
                {
                    FMList.Add(equipFm);
                }
            }
            else
            {
                //方案2，设备类型加模糊监测位置
                foreach (MEquipFM equipFm in list)
                {
                    if (IsMathPlan2(equipFm, equip))
                        FMList.Add(equipFm);
                }
            }
        }

        private bool IsMathPlan1(MEquipFM equipFm, MRevitEquipBase equip)
        {
            List<Func<MEquipFM, MRevitEquipBase, bool>> listFunc = new List<Func<MEquipFM, MRevitEquipBase, bool>>();
            listFunc.Add(IsSameSpace);
            listFunc.Add(IsSameFamilyCode);
            listFunc.Add(IsLocationNear);
            // All stops at the first false, so IsLocationNear runs only for records that already
            // share the space and family code.
            var b = listFunc.All(t => t.Invoke(equipFm, equip));
            return b;
        }

        private bool IsMathPlan2(MEquipFM equipFm, MRevitEquipBase equip)
        {
            bool b = false;
            List<Func<MEquipFM, MRevitEquipBase, bool>> listFunc = new List<Func<MEquipFM, MRevitEquipBase, bool>>();
            listFunc.Add(IsSameFloor);
            listFunc.Add(IsSamePointFloor);
            listFunc.Add(IsSameInstallLocation);
            listFunc.Add(IsSameLocalNameOrId);
            // The loop runs once and uses break as an early exit. A bound record or a different
            // family code leaves b false.
            while (true)
            {
                if (equipFm.EquipmentId.IsNotNullEmpty())
                {
                    break;
                }

                if (equipFm.FamilyCode != equip.Family.Code)
                {
                    break;
                }

                // Any stops at the first check that passes, so the order of listFunc only affects
                // cost, not the result.
                b = listFunc.Any(t => t.Invoke(equipFm, equip));
                break;
            }
            return b;
        }

        private bool IsSameSpace(MEquipFM equipFm, MRevitEquipBase equip)
        {
            bool b = false;
            var space1 = equipFm.SpaceId;
            var space2 = m_EquipSpaceId;
            // Both ids must be non-empty, so two records without a space never count as the same
            // space.
            if (space1.IsNotNullEmpty() && space2.IsNotNullEmpty())
            {
                b = space1 == space2;
            }
            return b;
        }

        private bool IsSameFamilyCode(MEquipFM equipFm, MRevitEquipBase equip)
        {
            return equipFm.FamilyCode == equip.Family.Code;
        }

        private bool IsSameFloor(MEquipFM equipFm, MRevitEquipBase equip)
        {
            bool b = false;
            var floorId = equip.FloorId;
            if (equipFm.FloorId == floorId)
            {
                b = true;
            }

            return b;
        }

        private bool IsSamePointFloor(MEquipFM equipFm, MRevitEquipBase equip)
        {
            bool b = false;
            var floorId = equip.FloorId;
            if (equipFm.PointFloorId == floorId)
            {
                b = true;
            }

            return b;
        }

        private bool IsSameInstallLocation(MEquipFM equipFm, MRevitEquipBase equip)
        {
            bool b = false;
            if (equipFm.InstallLocation.IsNotNullEmpty())
            {
                // An empty FloorName matches every non-empty InstallLocation, since
                // string.Contains returns true for an empty value.
                if (equipFm.InstallLocation.Contains(FloorName))
                {
                    b = true;
                }
            }
            return b;
        }

        private bool IsSameLocalNameOrId(MEquipFM equipFm, MRevitEquipBase equip)
        {
            bool b = false;
            var localName = "";
            var localId = "";
            // For any other equipment type, both values stay empty, and the IsNotNullEmpty guards
            // below stop empty FM values from matching them.
            if (equip is MEquipment equipment)
            {
                localName = equipment.LocalName;
                localId = equipment.LocalId;
            }
            else if (equip is MEquipmentPart equipmentPart)
            {
                localName = equipmentPart.LocalName;
                localId = equipmentPart.LocalId;
            }

            if (equipFm.LocalName.IsNotNullEmpty() && equipFm.LocalName == localName)
            {
                b = true;
            }

            // Either a name match or an id match is enough, and the id check cannot reset a true
            // set by the name check.
            if (equipFm.LocalId.IsNotNullEmpty() && equipFm.LocalId == localId)
            {
                b = true;
            }

            return b;
        }

        private bool IsLocationNear(MEquipFM equipFm, MRevitEquipBase equip)
        {
            double maxDistance = 2000d;
            var equipFmOrigin = equipFm.Location.ToXyz().NewZ();
            var equipOrigin = equip.Location.ToXyz().NewZ();
            bool b = false;
            // For example, two origins that differ only by 600 in X and 800 in Y are 1000 apart,
            // which is under 2000, so they count as near.
            if (equipFmOrigin != null && equipOrigin != null)
            {
                b = equipFmOrigin.DistanceTo(equipOrigin).IsLess(maxDistance, 0d);
            }
            else if (equipFmOrigin == null && equipOrigin != null)
            {
                // When the FM location cannot be converted, its X and Y fields are used with Z set
                // to zero. A missing equipment origin leaves b false.
                equipFmOrigin = new Autodesk.Revit.DB.XYZ(equipFm.X, equipFm.Y, 0);
                b = XyzExtend.FindDistance2(equipFmOrigin, equipOrigin).IsLess(maxDistance, 0d);
            }

            return b;
        }
    }
}
