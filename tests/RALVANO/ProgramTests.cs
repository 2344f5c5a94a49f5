/*
 * The tests drive the desktop program's request, tree, version-file and file classes directly,
 * against the fixture's backend server, with no windows involved. Extra platform data is added
 * through Server.Seed. Whatever a test adds (floors, version records, links) is removed in finally
 * blocks, so later tests find the fixture's building holding its "1F" floor again. Sign-in uses
 * the code the server issued for the phone. SeedFloor and TreeFloor add a floor and read one back
 * through the program's project tree.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using Com.FirmLib.Bll;
using Com.FirmLib.Models;
using QUAVADOR.DotNetUtils.Encrypt;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.Extend;
using QUAVADOR.RALVANO.FileStream;
using QUAVADOR.RALVANO.JsonConvert;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.RequestData;
using QUAVADOR.RALVANO.Tools;
using WelraTec.DataFramework;
using Xunit;

namespace RALVANO.Tests.Jobs
{
    /// <summary>
    /// The desktop program's path below its windows (sign-in, project tree, download check, floor
    /// editing), the project's duty-to-model database and the vendor library's calls.
    /// </summary>
    [Collection("RALVANO")]
    public class ProgramTests
    {
        /// <summary>
        /// The fixture's floor, whose model sits at FloorPath.
        /// </summary>
        const string Floor = RalvanoFixture.FloorId;
        readonly RalvanoFixture m_Fixture;

        public ProgramTests(RalvanoFixture fixture)
        {
            m_Fixture = fixture;
        }

        /// <summary>A floor of the building on the platform, with infos {"KEY": value, …}.</summary>
        void SeedFloor(string id, string infos, string objects = "")
        {
            // The program's own tree is loaded (and kept) before, without the floor.
            Assert.NotNull(RALVANOControl.ProjectTree);
            // Builds a seed with one floor object in the fixture's building; objects is appended
            // raw after it, so it must be empty or begin with a comma.
            m_Fixture.Server.Seed($"{{\"objects\":[{{\"id\":\"{id}\",\"buildingId\":\"{RalvanoFixture.BuildingId}\",\"infos\":{infos}}}{objects}]}}");
        }

        /// <summary>
        /// Expects a tree with exactly one building; Single throws if the floor is missing or
        /// appears twice.
        /// </summary>
        static MFloor TreeFloor(string id) =>
            DalModeFileManange.GetAllModeFiles().Children.Single().Children.Select(n => n.Item).OfType<MFloor>().Single(f => f.Id == id);

        [Fact]
        public void SignInWithThePhoneCodeGivesTheUserAndTheirProjects()
        {
            string msg = null;
            // msg carries the program's error text into the failure message.
            Assert.True(LoginRequest.SendIdentifyingCode(RalvanoFixture.Phone, ref msg), msg);
            // CodeFor gives the code the server issued for this phone.
            var json = LoginRequest.Login(RalvanoFixture.Phone, m_Fixture.Server.CodeFor(RalvanoFixture.Phone));

            Assert.True(json.IsSuccessRequest2(ref msg), msg);
            var project = LoginRequest.GetProjects(json).Single();
            // A project's ToString gives "Test", which differs from its Name.
            Assert.Equal(new[] { RalvanoFixture.ProjectId, "pw1101010001", "Test project", "Test" }, new[] { project.Id, project.Password, project.Name, project.ToString() });
            Assert.Equal("Ps0001", LoginRequest.GetManageInfo(json).Person_Id);
        }

        [Fact]
        public void SignInFailsWithAWrongCodeOrAnUnknownPhone_AndLeavesOutProjectsThePlatformLacks()
        {
            // msg starts empty, so NotEmpty afterwards proves the failing call wrote an error.
            string msg = "";
            // A phone number the server does not know.
            Assert.False(LoginRequest.SendIdentifyingCode("13900000000", ref msg));
            Assert.NotEmpty(msg);
            Assert.True(LoginRequest.SendIdentifyingCode(RalvanoFixture.Phone, ref msg));
            // The issued code plus one, wrapped into six digits. For example, 123456 gives
            // "123457" and 999999 gives "000000", so the result always differs from the real code.
            var wrong = ((int.Parse(m_Fixture.Server.CodeFor(RalvanoFixture.Phone)) + 1) % 1000000).ToString("D6");
            msg = "";
            Assert.False(LoginRequest.Login(RalvanoFixture.Phone, wrong).IsSuccessRequest2(ref msg));
            Assert.NotEmpty(msg);

            // A second person with permissions on two projects, one of which the platform does not
            // have; GetProjects returns only the known one.
            m_Fixture.Server.Seed("{\"persons\":[{\"personId\":\"Ps0002\",\"name\":\"Second\",\"phone\":\"13800000002\",\"permissions\":{\"Pj9999999999\":[],\"Pj1101010001\":[]}}]}");
            LoginRequest.SendIdentifyingCode("13800000002", ref msg);
            var json = LoginRequest.Login("13800000002", m_Fixture.Server.CodeFor("13800000002"));
            Assert.Equal(RalvanoFixture.ProjectId, LoginRequest.GetProjects(json).Single().Id);
        }

        [Fact]
        public void TheProjectTreeListsEachBuildingsFloorsFromTheTopDown()
        {
            // B1 at sequence -1 and 2F at sequence 2, placed around the fixture's 1F.
            SeedFloor("Fl1101010001001902", "{\"FloorLocalName\":\"B1\",\"FloorSequenceID\":\"-1\"}");
            SeedFloor("Fl1101010001001903", "{\"FloorLocalName\":\"2F\",\"FloorSequenceID\":\"2\"}");
            try
            {
                var building = DalModeFileManange.GetAllModeFiles().Children.Single();
                var floors = building.Children.Select(n => (MFloor)n.Item).ToList();

                Assert.Equal(RalvanoFixture.BuildingId, building.Item.Id);
                // Floors are listed by sequence from highest to lowest: 2, then 1F, then -1.
                Assert.Equal(new[] { "2F", "1F", "B1" }, floors.Select(f => f.ToString()));
                // The middle floor is the fixture's floor, with its model at FloorPath.
                Assert.Equal(m_Fixture.FloorPath, floors[1].FullPath);
                // The seeded floors have no local model, so only 1F has its file.
                Assert.Equal(new[] { true, false, true }, floors.Select(f => f.IsMissFile));
            }
            finally
            {
                // Removes the seeded floors so the tree holds the fixture's floor alone again.
                ModeFileConvert.DelFloor("Fl1101010001001902");
                ModeFileConvert.DelFloor("Fl1101010001001903");
            }
        }

        [Fact]
        public void FloorsAreDownloadedWhenTheCloudVersionIsAheadOfTheLocalOne()
        {
            // The MD5 of the real local file, recorded below as the local version's MD5.
            var md5 = MD5Tools.GetMD5HashFromFile(m_Fixture.FloorPath);
            try
            {
                DalVisionOperate.SaveLocalVision(Floor, new RevitFileVision(Floor) { Vision = 2, MD5Code = md5 });
                FloorVisionConvert.Update(new RevitFileVision(Floor) { Vision = 3, MD5Code = "cloud" });
                // The local file matches its recorded MD5 while the cloud is one version ahead, so
                // one download is due; Item2 is 1 here, and the edited case in the next test gives
                // 2.
                Assert.Equal(Tuple.Create(m_Fixture.FloorPath, 1, "1F"), DalVisionOperate.GetNeedDownLoadFiles().Single());
            }
            finally
            {
                // Deletes the version record so other tests start without it.
                DalVisionOperate.DeleteVisionFile(Floor);
            }
        }

        [Fact]
        public void TheDownloadCheckTellsLocalEditsFromNewerCloudVersions()
        {
            var path = m_Fixture.FloorPath;
            var md5 = MD5Tools.GetMD5HashFromFile(path);
            // Three readings in order: local file changed, local copy overdue, and any download
            // due.
            Func<bool[]> state = () => new[] { DalVisionOperate.IsFileChanged(path, "1F"), DalVisionOperate.IsModifyFileOverdue(path, "1F"), DalVisionOperate.GetNeedDownLoadFiles().Any() };
            try
            {
                // Same version and file: nothing to do.
                DalVisionOperate.SaveLocalVision(Floor, new RevitFileVision(Floor) { Vision = 3, MD5Code = md5 });
                FloorVisionConvert.Update(new RevitFileVision(Floor) { Vision = 3, MD5Code = md5 });
                Assert.Equal(new[] { false, false, false }, state());
                // The file was edited here: changed, but nothing to download.
                DalVisionOperate.SaveLocalVision(Floor, new RevitFileVision(Floor) { Vision = 3, MD5Code = "edited" });
                Assert.Equal(new[] { true, false, false }, state());
                // Edited here and newer in the cloud: downloaded (over a backup).
                FloorVisionConvert.Update(new RevitFileVision(Floor) { Vision = 4, MD5Code = "cloud" });
                Assert.Equal(new[] { true, true, true }, state());
                // For the edited file, Item2 is 2, unlike the 1 of the unedited case above.
                Assert.Equal(2, DalVisionOperate.GetNeedDownLoadFiles().Single().Item2);
                // A floor without a local file is downloaded once the cloud has a version.
                var missing = Path.Combine(Path.GetDirectoryName(path), "Fl1101010001001909.rvt");
                // No cloud version exists yet for the missing floor, so it is not overdue.
                Assert.False(DalVisionOperate.IsModifyFileOverdue(missing, "9F"));
                FloorVisionConvert.Update(new RevitFileVision("Fl1101010001001909") { Vision = 1 });
                Assert.True(DalVisionOperate.IsModifyFileOverdue(missing, "9F"));
            }
            finally
            {
                DalVisionOperate.DeleteVisionFile(Floor);
                DalVisionOperate.DeleteVisionFile("Fl1101010001001909");
            }
        }

        [Fact]
        public void SavingAChangedFloorUpdatesItsInfosOnThePlatform()
        {
            // Changes the name on the floor object read from the tree.
            var floor = TreeFloor(Floor);
            floor.LocalName = "1F-a";
            try
            {
                Assert.True(floor.Save());
                // A fresh read of the tree shows the saved name.
                Assert.Equal("1F-a", TreeFloor(Floor).ToString());
            }
            finally
            {
                // Restores the name even if an assertion failed; the result of Save is ignored
                // here.
                floor.LocalName = "1F";
                floor.Save();
            }
        }

        // MFloor.Save of a deleted floor runs ModeFileConvert.DelFloor, then FloorFileOperate.DelFile, which
        // can't run here: it deletes the cloud model through UpLoadFileRequest, whose fields are the WPF
        // progress windows (the class doesn't load under Mono). Its local removal is DelAllFiles.
        [Fact]
        public void DeletingAFloorRemovesItsRecordDutiesAndLocalFiles()
        {
            const string id = "Fl1101010001001901";
            // Seeds a floor together with an equipment object whose BIMID points at element 32 on
            // that floor.
            SeedFloor(id, "{\"FloorLocalName\":\"9F\",\"FloorSequenceID\":\"9\"}",
                $",{{\"id\":\"Eq1101010001001901001\",\"floorId\":\"{id}\",\"category\":\"ACCC\",\"infos\":{{\"EquipName\":\"x\",\"BIMID\":\"{id}:32\"}}}}");
            var floor = TreeFloor(id);
            File.Copy(m_Fixture.FloorPath, floor.FullPath, true);
            // A second file beside the model; ChangeExtension turns "id.rvt" into "id.0001.rvt",
            // so its name also starts with the floor id.
            File.Copy(m_Fixture.FloorPath, Path.ChangeExtension(floor.FullPath, ".0001.rvt"), true);

            // Removes the floor record; the checks below show its equipment object goes with it.
            Assert.True(ModeFileConvert.DelFloor(floor.Id));
            FloorFileOperate.DelAllFiles(floor.FullPath);

            Assert.DoesNotContain(id, ModeFileConvert.GetBuildingFloors(RalvanoFixture.BuildingId).Select(f => f.Id));
            Assert.Null(DalCommon.GetRALVANOData("Eq1101010001001901001"));
            // No file whose name starts with the floor id is left in the building folder.
            Assert.Empty(Directory.GetFiles(Path.GetDirectoryName(floor.FullPath), id + "*"));
            // The fixture's own model survives the deletion.
            Assert.True(File.Exists(m_Fixture.FloorPath));
        }

        [Fact]
        public void DeletingAFloorsFilesKeepsAFloorWhoseNameHoldsItsName()
        {
            using (var dir = new RALVANO.Tests.WelraTec.TempDir())
            {
                // "Fl12.rvt" begins with "Fl1" but belongs to another floor.
                foreach (var name in new[] { "Fl1.rvt", "Fl1.0001.rvt", "Fl1.rvt.bak", "Fl12.rvt" })
                    File.WriteAllText(dir.File(name), "");
                FloorFileOperate.DelAllFiles(dir.File("Fl1.rvt"));
                // Fl1.rvt, Fl1.0001.rvt and Fl1.rvt.bak are removed, and only Fl12.rvt is left.
                Assert.Equal(new[] { "Fl12.rvt" }, Directory.GetFiles(dir.Path).Select(Path.GetFileName));
            }
        }

        // MFloor.Save of an added floor up to its upload (FloorFileOperate.UploadFile shows a WPF progress window).
        [Fact]
        public void AnAddedFloorIsCreatedOnTopOfTheBuildingWithItsModelFile()
        {
            // A new floor in the fixture's building, using the fixture floor's relative path.
            var floor = new MFloor { BuildingId = RalvanoFixture.BuildingId, RelativePath = TreeFloor(Floor).RelativePath };
            // The assertions below expect the new floor to be named F2 with sequence 2.
            floor.GetNewFloor();
            var reply = ModeFileRequest.AddFloor(floor.BuildingId, floor.GetInfosJObject());
            Assert.True(reply.IsSuccessRequest());
            // The platform's reply carries the id of the created floor.
            floor.Id = (string)Newtonsoft.Json.Linq.JObject.Parse(reply)["id"];
            try
            {
                // Copies the floor's source model, or the program's empty model when there is
                // none, to the floor's local path under its Revit name.
                Assert.True(FloorFileOperate.CopyFile(floor.BeCopyPath ?? RALVANOConst.EmptyFilePath, floor.LocalPath, floor.RevitName));
                var added = TreeFloor(floor.Id);
                // Once its file is copied, the added floor is no longer missing one.
                Assert.Equal(new object[] { "F2", 2, false }, new object[] { added.ToString(), added.Sequence, added.IsMissFile });
            }
            finally
            {
                // Removes the floor record and its files even if an assertion failed.
                ModeFileConvert.DelFloor(floor.Id);
                FloorFileOperate.DelAllFiles(floor.FullPath);
            }
        }

        [Fact]
        public void DutyModelLinksAreKeptPerFloorInTheProjectsDatabase()
        {
            // Two equipment objects on different floors, both linked below to element "32".
            var duty = new MEquipment(Floor, null) { Id = "Eq-duty-1" };
            var other = new MEquipment("Fl1101010001001999", null) { Id = "Eq-duty-2" };
            // Clears any links this floor already has, so the test starts from none.
            RALVANOAssistHelper.DeleteFloorRelation(Floor);
            Assert.True(duty.SaveDutyBIMRelation(Floor, "32"));
            Assert.True(other.SaveDutyBIMRelation(other.FloorId, "32"));
            // Saving a link creates the project's link database in the project's local folder.
            Assert.True(File.Exists(Path.Combine(RALVANOControl.ProjectCur.LocalPath, RALVANOConst.RALVANOAssistDBName)));

            // The upload finds the duty of a model element by its BIM id on its floor.
            Assert.Equal("Eq-duty-1", new MEquipment(Floor, Floor + ":32").GetDutyBIMRelationByBIM().DutyId);
            // Element 35 has no link, so the lookup gives null.
            Assert.Null(new MEquipment(Floor, Floor + ":35").GetDutyBIMRelationByBIM());
            // After the upload, the floor's links go; another floor's stay.
            Assert.True(RALVANOAssistHelper.DeleteFloorRelation(Floor));
            Assert.Null(new MEquipment(Floor, Floor + ":32").GetDutyBIMRelationByBIM());
            Assert.True(other.DeleteDutyBIMRelation("32"));
            // The link is already gone, so a repeated delete reports false.
            Assert.False(other.DeleteDutyBIMRelation("32"));
        }

        [Fact]
        public void TheVendorLibraryGivesTheProjectsVendorsAndContracts()
        {
            // Seeds one maker product for family ACCC, a seller and an insurer linked to the
            // project, a supply contract, and an insurance policy with a file key.
            m_Fixture.Server.Seed(@"{""venders"":{
                ""product"":[{""VenderId"":""Vm1"",""VenderName"":""Maker"",""BrandName"":""B"",""ProductTypeId"":""Vt1"",""ProductTypeName"":""CH-100"",""FamilyCode"":""ACCC"",
                    ""Parameters"":[{""Code"":""MaintainPeriod"",""Value"":""12""}]}],
                ""linker"":[{""ProjectId"":""Pj1101010001"",""Type"":""seller"",""VenderId"":""Vs1"",""VenderName"":""Seller"",""LinkerName"":""Li"",""LinkerPhone"":""1""},
                    {""ProjectId"":""Pj1101010001"",""Type"":""insurer"",""VenderId"":""Vi1"",""VenderName"":""Insurer"",""LinkerName"":""Wu"",""LinkerPhone"":""2""}],
                ""contract"":[{""ProjectId"":""Pj1101010001"",""VenderId"":""Vs1"",""ContractId"":""SC-1""}],
                ""policy"":[{""ProjectId"":""Pj1101010001"",""VenderId"":""Vi1"",""ContranctId"":""IP-1"",""ContranctFileKey"":""Vi1/abc/policy.pdf""}]}}");
            var project = RalvanoFixture.ProjectId;

            // Makers are looked up by family code.
            var maker = DalManufacturerLibrary.GetMManufacturers("ACCC").Single(m => m.Id == "Vm1");
            // The seed gives only a MaintainPeriod parameter, so ServiceLife stays null.
            Assert.Equal(new[] { "Vm1", "CH-100", "12", null }, new[] { maker.Id, maker.ModeNumber, maker.MaintainPeriod, maker.ServiceLife });
            Assert.Equal("Li", DalManufacturerLibrary.GetSupplies(project).Single(s => s.Id == "Vs1").Negotiator);
            Assert.Equal("Wu", DalManufacturerLibrary.GetInsuer(project).Single(s => s.Id == "Vi1").Negotiator);
            // Neither the seller nor the insurer appears among the maintenance dealers.
            Assert.DoesNotContain(DalManufacturerLibrary.GetMaintenanceDealers(project), d => d.Id == "Vs1" || d.Id == "Vi1");
            Assert.Equal("SC-1", DalManufacturerLibrary.GetSupplyContracts(project, "Vs1").Single().ContractNO);
            var policy = DalManufacturerLibrary.GetInsuerContracts(project, "Vi1").Single();
            // FileName is the last segment of the file key "Vi1/abc/policy.pdf".
            Assert.Equal(new[] { "IP-1", "policy.pdf" }, new[] { policy.ContractNO, policy.FileName });
            DalManufacturerLibrary.ProjectSync(project);
            // After ProjectSync, the library's project list holds the project under its platform
            // name.
            Assert.Equal("Test project", BllFactory<ProjectBll>.Instance.GetItems().Single(p => p.ProjectId == project).ProjectName);
        }

        [Fact]
        public void APolicyFileGoesToTheFileServiceAndBack()
        {
            var files = BllFactory<FileBll>.Instance;
            var setting = BllHttpSetting.Instance.Default;
            // A file key built from the file name and the vendor id.
            var key = files.CreateKey("policy 1.pdf", new[] { "Vi1" });
            // The library's ErrorMessage serves as the failure message.
            Assert.True(files.UploadFile(setting, key, new byte[] { 1, 2, 3 }), files.ErrorMessage);

            var local = Path.Combine(m_Fixture.Root, "policy.pdf");
            Assert.True(files.DownLoadFile(files.CreateFileUrl(setting, key), local), files.ErrorMessage);
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(local));
            // An unknown key must fail to download.
            Assert.False(files.DownLoadFile(files.CreateFileUrl(setting, key + "x"), local));
            // The file name contains a space, so the error holds the key in escaped form; this
            // shows the key was escaped into the URL.
            Assert.Contains(Uri.EscapeDataString(key + "x"), files.ErrorMessage);
        }
    }
}
