/*
 * Drives RALVANO commands against the fixture's floor model and checks what they leave behind in
 * three places: the file service, the floor's stored data and the dialog log. Before each run,
 * `DialogAnswerer.Take()` is called to drain earlier messages, so the next `Take()` returns only
 * what that command showed. The export test first seeds an old map file. It then answers the
 * export prompt, downloads the gzip JSON the command uploaded and checks its element lists and
 * millimetre coordinates. The link check and the space timing run through `Run`, which fails the
 * test with the command's own message when it does not succeed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using Application = Autodesk.Revit.ApplicationServices.Application;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using QUAVADOR.RALVANO;
using QUAVADOR.RALVANO.Calc;
using QUAVADOR.RALVANO.Interaction;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RevitUtils.Extends;
using Newtonsoft.Json.Linq;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.Models;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.RequestData;
using Xunit;

namespace RALVANO.Tests.Jobs
{
    /// <summary>The model export, the linked-model check and the equipment-in-space timing, run as Revit runs
    /// the commands on the floor model.</summary>
    [Collection("RALVANO")]
    public class ExportTests
    {
        readonly RalvanoFixture m_Fixture;

        public ExportTests(RalvanoFixture fixture)
        {
            m_Fixture = fixture;
        }

        /// <summary>
        /// Executes a named command through the fixture and puts the message the command returned
        /// into the assertion failure text.
        /// </summary>
        void Run(string command)
        {
            string message;
            Assert.True(m_Fixture.RunCommand(command, out message) == Result.Succeeded, message);
        }

        /// <summary>
        /// Reads the fixture floor's stored record and returns its `FloorMap`, the name of the
        /// model file that the floor currently points at.
        /// </summary>
        static string FloorMap() => DalCommon.GetRALVANOData(RalvanoFixture.FloorId).Create<FloorItem>().FloorMap;

        /// <summary>
        /// Each element's "Id" is read as a string in list order, so the assertions below also
        /// check element order.
        /// </summary>
        static string[] Ids(JToken list) => list.Select(e => (string)e["Id"]).ToArray();

        [Theory]
        [InlineData(DialogResult.No)]     // the open document
        [InlineData(DialogResult.Yes)]    // every floor with a model file
        [InlineData(DialogResult.Cancel)] // nothing
        public void ExportUploadsTheModelsElementsAsTheFloorsNewMap(DialogResult answer)
        {
            // A one-byte placeholder is uploaded and set as the floor's map, so the test can see
            // whether the export replaced it and deleted the old file, or left both alone on
            // Cancel.
            const string previous = "previous-bim.jsonz";
            UpLoadFileRequest.UploadFile(FileServiceSetting.RevitSetting, previous, new byte[] { 1 });
            Assert.True(CommonConvert.UpdateInfosSigle(RalvanoFixture.FloorId, CommonTool.GetPropertyJObject(RALVANOBuiltInParameter.FloorMap, previous)));
            // `Take` discards messages left by earlier tests, and `Answer` queues the reply the
            // export's prompt will receive.
            DialogAnswerer.Take();
            DialogAnswerer.Answer(answer);

            using (var revit = m_Fixture.OpenFloor())
            {
                string message = "";
                // Calls the command as Revit would, with fresh command data built from the open
                // floor's UI application and an empty element set.
                Assert.Equal(Result.Succeeded, ((IExternalCommand)new ExportRalvanoModelCommand()).Execute(new ExternalCommandData(revit.UiApp), ref message, new ElementSet()));
                // The floor the user has open stays open.
                Assert.True(revit.Document.IsValidObject);
            }

            // The export shows exactly one dialog, the prompt asking whether to export the whole
            // project.
            Assert.Equal(new[] { "是否是整个项目导出" }, DialogAnswerer.Take());
            var map = FloorMap();
            var files = UpLoadFileRequest.GetFiles(FileServiceSetting.RevitSetting, "");
            if (answer == DialogResult.Cancel)
            {
                Assert.Equal(previous, map);
                return;
            }
            // The new map name is the floor id, then fourteen digits, then "bim.jsonz"; it must be
            // on the service, and the placeholder must be gone from it.
            Assert.Matches("^" + RalvanoFixture.FloorId + @"\d{14}bim\.jsonz$", map);
            Assert.Contains(map, files);
            Assert.DoesNotContain(previous, files);
            JObject model;
            // The uploaded file is gzip-compressed JSON text; it is decompressed in memory and
            // parsed as a single object.
            using (var zip = new GZipStream(new MemoryStream(UpLoadFileRequest.DownloadFile(FileServiceSetting.RevitSetting, map)), CompressionMode.Decompress))
            using (var reader = new StreamReader(zip))
                model = JObject.Parse(reader.ReadToEnd());
            // Exactly these three top-level lists, in this order; each coordinate is feet times
            // 304.8, so 20 ft gives 6096 and 10 ft gives 3048.
            Assert.Equal(new[] { "WallList", "SpaceList", "EquipmentList" }, model.Properties().Select(p => p.Name));
            Assert.Equal(new[] { "6", "7", "8", "9" }, Ids(model["WallList"]));
            Assert.Equal(new[] { "20", "21" }, Ids(model["SpaceList"]));
            Assert.Equal(new[] { "32", "35", "36" }, Ids(model["EquipmentList"]));
            // Lengths in millimetres: the second wall runs from (20, 0) to (20, 10) feet.
            Assert.Equal(new[] { 6096.0, 3048.0 }, new[] { (double)model["WallList"][1]["PointList"][1]["X"], (double)model["WallList"][1]["PointList"][1]["Y"] });
        }

        [Fact]
        public void BatchExportReportsAFloorWhoseModelFailsToOpen()
        {
            // Installs a Revit application wrapper with no open session; the floor's relative path
            // "missing" names no model, so the batch upload must report failure by returning
            // false.
            ExternalDataWrapper.Current = new ExternalDataWrapper(new UIApplication(new Application()));
            var missing = new CalcContext(new MFloor { Id = RalvanoFixture.FloorId, RelativePath = "missing" });
            Assert.False(RALVANOModelInfoUpload.UpdateRalvanoInfo(new List<CalcContext> { missing }));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void LinkCheckNamesTheFloorsHoldingALinkedModel(bool linked)
        {
            // `FloorModel` edits the floor file's element list for the length of the using block;
            // here it adds a linked-model instance only in the linked case.
            using (new FloorModel(m_Fixture.FloorPath, elements =>
            {
                if (linked) elements.Add(new JObject { ["Id"] = 90, ["Class"] = "RevitLinkInstance" });
            }))
            {
                DialogAnswerer.Take();
                Run("CheckContainLinkCommand");
                // With a link present, the single message lists the floor id; without one, it is
                // the fixed text saying that no floor contains a linked model.
                Assert.Equal(new[] { linked ? RalvanoFixture.FloorId : "任何楼层，均不含连接模型" }, DialogAnswerer.Take());
            }
        }

        [Fact]
        public void SpaceLookupTimingFindsEveryEquipmentsSpaceBothWays()
        {
            DialogAnswerer.Take();
            Run("EquipInSpaceSpeedTest");
            // The timing command shows one message; splitting it on CRLF leaves an empty third
            // entry after the trailing line break.
            var lines = DialogAnswerer.Take().Single().Split(new[] { "\r\n" }, StringSplitOptions.None);
            // The Revit lookup and the geometry lookup must each find 3 spaces, while the elapsed
            // time may be any run of digits.
            Assert.Matches(@"^Revit计算耗时\d+，共识别出3个空间$", lines[0]);
            Assert.Matches(@"^Geometry计算耗时\d+，共识别出3个空间$", lines[1]);
            Assert.Equal("", lines[2]);
        }
    }
}
