using System.Collections.Generic;
using System.IO;
using System.Linq;
using DialogResult = System.Windows.Forms.DialogResult;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json.Linq;
using QUAVADOR.RALVANO.Calc;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.Interaction;
using QUAVADOR.RALVANO.JsonConvert;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.RequestData;
using QUAVADOR.RALVANO.Tools;
using QUAVADOR.RevitUtils.Extends;
using Xunit;

namespace RALVANO.Tests.Jobs
{
    /// <summary>
    /// The correction, relation, local-name and lock jobs on the floor model, each after an upload
    /// has brought the cloud in line with the model and the cloud has then been put wrong.
    /// </summary>
    [Collection("RALVANO")]
    public class CorrectionTests
    {
        const string Fl = RalvanoFixture.FloorId;
        readonly RalvanoFixture m_Fixture;

        public CorrectionTests(RalvanoFixture fixture)
        {
            m_Fixture = fixture;
            m_Fixture.Upload();
            DialogAnswerer.Take();
        }

        /// <summary>The floor's cloud records with this element's BIMID.</summary>
        static List<MRevitEquipBase> Records(string bimId) =>
            DalCommon.DownLoadCouldData(Fl).Where(t => t.BimID == bimId).ToList();

        static string Id(int element) => Records(Fl + ":" + element).Single().Id;

        static void SetInfo(string id, string key, string value) =>
            Assert.True(CommonConvert.UpdateInfosSigle(id, new JObject { [key] = new JArray(new JObject { ["value"] = value }) }));

        /// <summary>A cloud record the upload did not make (objects of the stand-in's seed).</summary>
        void Seed(string id, string bimId, string category, params string[] infos)
        {
            var o = new JObject { ["id"] = id, ["floorId"] = Fl, ["category"] = category, ["infos"] = new JObject { ["BIMID"] = bimId } };
            for (var i = 0; i + 1 < infos.Length; i += 2) o["infos"][infos[i]] = infos[i + 1];
            m_Fixture.Server.Seed(new JObject { ["objects"] = new JArray(o) });
        }

        /// <summary>The spaces the equipment-in-space graph relates the record to.</summary>
        static List<string> SpacesOf(string id)
        {
            var graphId = RelationRequest.GetCurrentGraphId(RelationConst.EquipInSpaceGraphId);
            var reply = JObject.Parse(RelationRequest.QueryRelation(graphId, id, null, RelationConst.EquipInSpaceGraphRelationType));
            return reply["Content"].Select(t => (string)t["to_id"]).ToList();
        }

        Result Run(string command, params DialogResult[] answers)
        {
            DialogAnswerer.Answer(answers);
            string message;
            return m_Fixture.RunCommand(command, out message);
        }

        [Fact]
        public void AddSiSpaceAddsASpaceRecordOnlyForTheSpaceMissingOne()
        {
            DalCommon.Delete(Id(20));
            var other = Id(21);

            Assert.Equal(Result.Succeeded, Run("AddSiSpaceCommand"));
            Assert.Single(Records(Fl + ":20"));
            Assert.Equal(other, Id(21));
            Assert.Contains("总共修改：1", DialogAnswerer.Take());
        }

        [Fact]
        public void UpdateEquipinSpaceOnTheCurrentFloorRelatesEquipmentAndPartsToTheirSpaces()
        {
            var graphId = RelationRequest.GetCurrentGraphId(RelationConst.EquipInSpaceGraphId);
            var (chiller, chiller2, part) = (Id(32), Id(36), Id(35));
            RelationRequest.DeleteRelation(graphId, chiller, null, null);
            RelationRequest.DeleteRelation(graphId, part, null, null);
            RelationRequest.AddRelation(graphId, chiller, Id(21), RelationConst.EquipInSpaceGraphRelationType);

            Assert.Equal(Result.Succeeded, Run("UpdateEquipinSpaceCommand", DialogResult.No));
            Assert.Equal(new[] { Id(20) }, SpacesOf(chiller));
            Assert.Equal(new[] { Id(20) }, SpacesOf(part));
            Assert.Equal(new[] { Id(21) }, SpacesOf(chiller2));
        }

        /// <summary>A space of the model that has no cloud record gets one, so its equipment can relate to it.</summary>
        [Fact]
        public void UpdateEquipinSpaceOnAllFloorsAddsTheMissingSpaceOfAnEquipment()
        {
            DalCommon.Delete(Id(21));

            Assert.Equal(Result.Succeeded, Run("UpdateEquipinSpaceCommand", DialogResult.Yes));
            Assert.Equal(new[] { Id(21) }, SpacesOf(Id(36)));
        }

        /// <summary>
        /// The location is read again from the model, an empty local name is filled from it, a
        /// local name kept in the cloud stays (the cloud is the reference for it), and a duty whose
        /// element is gone from the model stays as stored.
        /// </summary>
        [Fact]
        public void CorrectPropertyReadFromRevitRereadsLocationAndFillsEmptyLocalNames()
        {
            var (chiller, chiller2) = (Id(32), Id(36));
            SetInfo(chiller, "BIMLocation", "0,0,0");
            SetInfo(chiller, "EquipLocalName", null);
            SetInfo(chiller2, "EquipLocalName", "冷机乙");
            Seed("Eq" + new string('9', 32), Fl + ":97", "ACCC", "BIMLocation", "1,2,3");

            Assert.Equal(Result.Succeeded, Run("CorrectPropertyReadFromRevitCommand", DialogResult.No));
            var infos = Records(Fl + ":32").Single().CloundJObject;
            Assert.Equal("1524,1524,0", (string)infos["BIMLocation"]);
            Assert.Equal("1号冷机", (string)infos["EquipLocalName"]);
            Assert.Equal("冷机乙", (string)Records(Fl + ":36").Single().CloundJObject["EquipLocalName"]);
            Assert.Equal("1,2,3", (string)Records(Fl + ":97").Single().CloundJObject["BIMLocation"]);
        }

        [Fact]
        public void CorrectLossDutyDeletesDutiesWithoutModelAndCreatesDutiesForModelsWithout()
        {
            DalCommon.Delete(Id(36));
            Seed("Eq" + new string('1', 32), Fl + ":99", "ACCC", "EquipLocalName", "3号冷机");

            Assert.Equal(Result.Succeeded, Run("CorrectLossDutyCommand", DialogResult.No));
            Assert.Single(Records(Fl + ":36"));
            Assert.Empty(Records(Fl + ":99"));
        }

        /// <summary>Cancel changes nothing; a duty that is kept without a model (no element in its BIMID) is never deleted.</summary>
        [Fact]
        public void CorrectLossDutyKeepsDutiesWithoutModelElementAndDoesNothingOnCancel()
        {
            var noModel = "Eq" + new string('2', 32);
            Seed(noModel, Fl, "ACCC", "EquipLocalName", "待建模冷机");
            Seed("Eq" + new string('3', 32), Fl + ":98", "ACCC");
            try
            {
                Assert.Equal(Result.Succeeded, Run("CorrectLossDutyCommand", DialogResult.Cancel));
                Assert.Single(Records(Fl + ":98"));

                Assert.Equal(Result.Succeeded, Run("CorrectLossDutyCommand", DialogResult.Yes));
                Assert.Empty(Records(Fl + ":98"));
                Assert.Contains(noModel, Records(Fl).Select(t => t.Id));
            }
            finally
            {
                DalCommon.Delete(noModel);
            }
        }

        [Fact]
        public void CorrectBIMIDDutyKeepsTheDutyWithTheMostInfoPoints()
        {
            var chiller = Id(32);
            var poorer = "Eq" + new string('4', 32);
            var richer = "Eq" + new string('5', 32);
            Seed(poorer, Fl + ":32", "ACCC", "EquipLocalName", "1号冷机");
            Seed(richer, Fl + ":36", "ACCC", "EquipLocalID", "CH-02", "EquipLocalName", "2号冷机", "CADID", "CH-02:2号冷机",
                "BIMLocation", "4572,1524,0", "EquipBrand", "B");

            Assert.Equal(Result.Succeeded, Run("CorrectBIMIDDutyCommand"));
            Assert.Equal(chiller, Id(32));
            Assert.Equal(richer, Id(36));
            Assert.Contains("修正成功", DialogAnswerer.Take());
        }

        /// <summary>Duties kept without a model share their BIMID on purpose: none of them is deleted.</summary>
        [Fact]
        public void CorrectBIMIDDutyLeavesDutiesWithoutModelAlone()
        {
            var ids = new[] { "Eq" + new string('6', 32), "Eq" + new string('7', 32) };
            Seed(ids[0], Fl, "ACCC");
            Seed(ids[1], Fl, "ACCC", "EquipLocalName", "待建模冷机");
            try
            {
                Assert.Equal(Result.Succeeded, Run("CorrectBIMIDDutyCommand"));
                Assert.Subset(new HashSet<string>(Records(Fl).Select(t => t.Id)), new HashSet<string>(ids));
            }
            finally
            {
                foreach (var id in ids) DalCommon.Delete(id);
            }
        }

        /// <summary>
        /// HeightLightMissFMListCommand gets its list from a WPF window (WinMissFMList), which can't
        /// load here: its core, the equipment and parts without an FM asset, selected in the model.
        /// </summary>
        [Fact]
        public void MissFMListHoldsEquipmentAndPartsWithoutFMAndSelectsThem()
        {
            var fm = "Pe" + new string('8', 32);
            m_Fixture.Server.Seed(new JObject { ["fms"] = new JArray(new JObject { ["FmId"] = fm, ["EquipmentId"] = Id(32) }) });
            try
            {
                var missing = DalMatchFM.GetMissFmEquips(Fl);
                var uiApp = new UIApplication(new Application());
                uiApp.OpenAndActivateDocument(m_Fixture.FloorPath);
                var doc = uiApp.ActiveUIDocument.Document;
                uiApp.SetShowElements(missing.Select(t => doc.GetElement(t.Equipment.BimID.GetBIMID())).Where(t => t != null).ToList());

                Assert.Equal(new[] { 35, 36 }, uiApp.ActiveUIDocument.Selection.GetElementIds().Select(t => t.IntegerValue).OrderBy(t => t));
            }
            finally
            {
                m_Fixture.Server.Seed(new JObject { ["fms"] = new JArray(new JObject { ["FmId"] = fm, ["EquipmentId"] = null }) });
            }
        }

        /// <summary>
        /// SyncLocalNameCommand shows a WPF waiting window, which can't load here: its core, the
        /// floors locked by the user synced from the platform into the model; a name the platform
        /// lacks leaves the model's.
        /// </summary>
        [Fact]
        public void SyncLocalNameWritesThePlatformsLocalNamesIntoTheFloorLockedByTheUser()
        {
            SetInfo(Id(32), "EquipLocalName", "冷机甲");
            SetInfo(Id(20), "RoomLocalName", "经理室");
            SetInfo(Id(36), "EquipLocalName", null);
            string msg = null;
            Assert.True(LockConvert.LockFloor(Fl, ref msg), msg);
            try
            {
                ExternalDataWrapper.Current = new ExternalDataWrapper(new UIApplication(new Application()));
                var floors = DalUploadFloor.GetHasFileFloors().Where(t => t.MFloor.FloorLock.LockState == MFloorLockState.LockBySelf);
                Assert.True(RALVANOModelInfoManager.SyncPlatformToRevit(floors.Select(t => new CalcContext(t.MFloor)).ToList()));

                var doc = new Application().OpenDocumentFile(m_Fixture.FloorPath);
                Assert.Equal("冷机甲", doc.GetElement(new ElementId(32)).LookupParameter("设备本地名称").AsString());
                Assert.Equal("经理室", doc.GetElement(new ElementId(20)).get_Parameter(BuiltInParameter.ROOM_NAME).AsString());
                Assert.Equal("2号冷机", doc.GetElement(new ElementId(36)).LookupParameter("设备本地名称").AsString());
            }
            finally
            {
                LockConvert.UnLockFloor(Fl, ref msg);
                File.Copy(Path.Combine(RalvanoFixture.DataDir, Fl + ".rvt"), m_Fixture.FloorPath, true);
            }
        }

        /// <summary>
        /// The lock job's core, LockConvert (LockFloorCommand is unavailable in the add-in, and
        /// DalLock's methods hold a WPF window, WinCommonTip, which can't load here): the floor
        /// locked by the user, refused to another user, and unlocked only by its holder.
        /// </summary>
        [Fact]
        public void LockFloorHoldsTheFloorForTheUserAgainstOthers()
        {
            const string otherPhone = "13900000000";
            var self = RALVANOControl.ManageInfo.Phone_Num;
            string msg = null;
            try
            {
                Assert.True(LockConvert.LockFloor(Fl, ref msg), msg);
                Assert.Equal(MFloorLockState.LockBySelf, LockConvert.QueryFloorLockState(Fl).LockState);

                RALVANOControl.ManageInfo.Phone_Num = otherPhone;
                var lockState = LockConvert.QueryFloorLockState(Fl);
                Assert.Equal(MFloorLockState.LockByOther, lockState.LockState);
                Assert.Equal("Test user", lockState.UserName);
                Assert.False(LockConvert.LockFloor(Fl, ref msg));
                Assert.Contains(self, msg);
                Assert.False(LockConvert.UnLockFloor(Fl, ref msg));

                RALVANOControl.ManageInfo.Phone_Num = self;
                Assert.True(LockConvert.UnLockFloor(Fl, ref msg), msg);
                Assert.Equal(MFloorLockState.ULock, LockConvert.QueryFloorLockState(Fl).LockState);
            }
            finally
            {
                RALVANOControl.ManageInfo.Phone_Num = self;
                LockConvert.UnLockFloor(Fl, ref msg);
            }
        }
    }
}
