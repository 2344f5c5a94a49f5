/*
 * Runs the mode and junk-data checks on the fixture's floor model and asserts on the Excel report
 * they save. Choose ticks floors in the project tree and picks the check items. Run then checks,
 * clears the shared export workbook, exports, adds the summary, saves and reads the file back. Row
 * and Summary turn sheets into string arrays for the asserts. FloorModel rewrites a floor's JSON
 * model for one test and restores the original text on Dispose. All tests share the project tree,
 * ExternalDataWrapper.Current, DCRExport's workbook and the fixture's server through the RALVANO
 * collection, so xUnit runs them one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI;
using Newtonsoft.Json.Linq;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.ToolsData.CheckBase;
using QUAVADOR.RALVANO.ToolsData.ModeCheck;
using QUAVADOR.RevitUtils.Extends;
using Xunit;

namespace RALVANO.Tests.Jobs
{
    /// <summary>
    /// The mode and junk-data checks (ModeSpecificationCheckCommand, JunkDataCheckCommand). Their settings
    /// windows and CheckOperation.Execute's progress window (CheckProgressBarClient) are WPF, which can't load
    /// here; the checks run as Execute runs them, without the progress window, on the floors chosen as the
    /// window chooses them, and the report is read back with NPOI.
    /// </summary>
    [Collection("RALVANO")]
    public class CheckTests
    {
        /// <summary>
        /// The fixture is shared across the RALVANO collection: Root is where reports are saved,
        /// FloorPath the floor model, Server the seeded data behind the cloud calls.
        /// </summary>
        readonly RalvanoFixture m_Fixture;

        public CheckTests(RalvanoFixture fixture)
        {
            m_Fixture = fixture;
        }

        /// <summary>The settings window's part: the first building with its floors ticked in the project tree
        /// (the other buildings cleared) and, with one floor or none, the checks that need two unticked.</summary>
        static List<ICheckBase> Choose(CheckType type)
        {
            var buildings = RALVANOControl.ProjectTree.Children;
            foreach (var building in buildings)
            {
                // Only the first building stays selected and each floor copies its building's
                // flag, so exactly the first building's floors end up ticked.
                building.IsSelected = building == buildings.First();
                foreach (var floor in building.Children) floor.IsSelected = building.IsSelected;
            }
            var items = CheckOperation.GetCheckItems(type);
            // With zero or one ticked floor, checks flagged RIsNeedTwoMoreFloors are unticked;
            // with two floors, as in the out-of-order test, every item stays ticked.
            if (DalProjectTree.GetSelectedFloors(false).Count <= 1)
                items.OfType<ModeCheckBase>().Where(t => t.RIsNeedTwoMoreFloors).ToList().ForEach(t => t.RIsChecked = false);
            return items;
        }

        /// <summary>CheckOperation.Execute's steps without its progress window, on the window's context;
        /// the saved report, or null when nothing was saved.</summary>
        IWorkbook Run(List<ICheckBase> items, CheckType type)
        {
            ExternalDataWrapper.Current = new ExternalDataWrapper(new UIApplication(new Application()));
            // A new GUID file name under Root keeps one run's report from overwriting another;
            // BuildingId is null when no building is selected.
            var context = new CheckContext
            {
                BuildingId = DalProjectTree.GetSelectedBuilding()?.Id,
                SavePath = Path.Combine(m_Fixture.Root, Guid.NewGuid().ToString("N") + ".xlsx"),
                TemplatePath = CheckOperation.GetSaveTemplatePath(type),
            };
            // Every item checks before any exports; the workbook is cleared in between so sheets
            // from an earlier run can't reach this report, and the summary is added last, after
            // all item sheets.
            items.ForEach(t => t.Check2(context));
            DCRExport.ClearWorkbook();
            items.ForEach(t => t.Export2());
            // ExportResultSummary is private and static, so it is invoked by reflection with the
            // item list as its only argument.
            typeof(CheckOperation).GetMethod("ExportResultSummary", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { items });
            DCRExport.Save(context.SavePath, DCRExport.GetWorkbook(false));
            // DocumentQueue isn't public, so it is looked up by full type name in the add-in
            // assembly and CloseAll is invoked after the save.
            typeof(DCRExport).Assembly.GetType("QUAVADOR.RALVANO.ToolsData.ModeCheck.DocumentQueue").GetMethod("CloseAll").Invoke(null, null);
            // When nothing was written, as with no check ticked, Run returns null and the caller
            // checks the dialog text instead.
            if (!File.Exists(context.SavePath)) return null;
            // XSSFWorkbook reads the whole stream, so the file can close as soon as the workbook
            // is built.
            using (var file = File.OpenRead(context.SavePath)) return new XSSFWorkbook(file);
        }

        /// <summary>
        /// Cells lists only cells that exist, so an index is a position among present cells; each
        /// one is read as a string cell, and a missing row gives an empty array.
        /// </summary>
        static string[] Row(IWorkbook book, string sheet, int row) =>
            book.GetSheet(sheet).GetRow(row)?.Cells.Select(c => c.StringCellValue).ToArray() ?? new string[0];

        /// <summary>The summary rows below the header: check, ticked, result.</summary>
        static List<string[]> Summary(IWorkbook book) =>
            Enumerable.Range(4, book.GetSheet("检查结果汇总").LastRowNum - 3).Select(r => Row(book, "检查结果汇总", r)).ToList();

        /// <summary>
        /// Red means the font's color index equals HSSFColor.Red's index.
        /// </summary>
        static bool IsRed(IWorkbook book, ICell cell) => cell.CellStyle.GetFont(book).Color == HSSFColor.Red.Index;

        /// <summary>
        /// Cloud records carry BimID as floor id, a colon and the element id; Single throws unless
        /// exactly one matches, so an upload must come first.
        /// </summary>
        static string DutyOf(int elementId) => DalCommon.DownLoadCouldData(RalvanoFixture.FloorId).Single(t => t.BimID == RalvanoFixture.FloorId + ":" + elementId).Id;

        [Fact]
        public void ModeChecksReportTheFloorAndTheWallsThatMissTheRoofLevel()
        {
            var items = Choose(CheckType.ModeCheck);
            var book = Run(items, CheckType.ModeCheck);

            Assert.Equal(new[] { "建筑", "A" }, Row(book, "检查结果汇总", 0));
            Assert.Equal(new[] { "楼层", "1F" }, Row(book, "检查结果汇总", 1));
            // Summary reads rows 4 through LastRowNum, since Range(4, LastRowNum - 3) with
            // LastRowNum 20 yields 17 rows, 4 to 20; rows 0 and 1 hold the building and floor.
            var summary = Summary(book);
            Assert.Equal(items.Select(t => t.Name), summary.Select(r => r[0]));
            // With one floor the floor-order, missing-floor and grid checks are off and their sheets hidden.
            var off = new[] { "楼层缺失检查", "楼层标高与楼层顺序号检查", "轴网检查" };
            // Column 1 of a summary row is the ticked flag and column 2 the result.
            Assert.Equal(off, summary.Where(r => r[1] == "否").Select(r => r[0]));
            Assert.All(off, name => Assert.True(book.IsSheetVeryHidden(book.GetSheetIndex(name))));
            Assert.Equal(new[] { "1F", RalvanoFixture.FloorId + ".rvt", m_Fixture.FloorPath, "F1-quavador", "通过", "" }, Row(book, "楼层平面图命名规范检查", 5));
            Assert.Equal(new[] { "1F", RalvanoFixture.FloorId + ".rvt", m_Fixture.FloorPath, "ACCCCH - 压缩机", "35", "通过", "关联设备的id为32" }, Row(book, "部件所在位置检查", 4));

            // The model's walls have no height: their tops miss the RF level, which fails the range check
            // and, with 5 of 9 elements in range, the marker position check.
            Assert.Equal("总检查9条数据，未通过检查的如下", Row(book, "构件范围检查", 3)[0]);
            // Range(5, 4) reads rows 5 to 8, one per failing wall; column 5 holds the element ids.
            var walls = Enumerable.Range(5, 4).Select(r => Row(book, "构件范围检查", r)).ToList();
            Assert.Equal(new[] { "6", "7", "8", "9" }, walls.Select(r => r[5]));
            Assert.All(walls, r => Assert.Equal(new[] { "墙", "不通过", "构件范围不满足要求；请检查构件顶部" }, new[] { r[4], r[6], r[7] }));
            // 5 of 9 elements in range is 5 / 9 = 0.5556, shown as 55.56%.
            Assert.Equal("55.56%", Row(book, "saga标记位置合法性检查", 4)[7]);
            Assert.Equal(new[] { "构件范围检查", "saga标记位置合法性检查" }, summary.Where(r => r[2] == "包含问题数据").Select(r => r[0]));
        }

        [Fact]
        public void ModelProblemsAreListedByTheCheckThatFindsThem()
        {
            // The edit lasts only for the using block: Dispose puts the file's original text back
            // even when an assert fails. The trailing pair adds one entry to the model's
            // Categories map.
            using (new FloorModel(m_Fixture.FloorPath, elements =>
            {
                // The second chiller outside both spaces, the compressor without its local code, an
                // unknown pipe system, a column that bounds no room and an uncoded family.
                FloorModel.Element(elements, 36)["Point"] = new JArray(25, 5, 0);
                // Removing the parameter leaves the compressor without its local code, which the
                // parameter-completeness sheet reports.
                FloorModel.Element(elements, 35)["Params"].Single(p => (string)p["Name"] == "设备本地编码").Remove();
                foreach (var e in new[]
                {
                    "{ Id: 40, Class: 'PipingSystemType', Name: '给水管' }",
                    "{ Id: 41, Class: 'PipingSystemType', Name: '消防水管' }",
                    "{ Id: 50, Class: 'Family', Name: '混凝土柱', Category: 'OST_StructuralColumns' }",
                    "{ Id: 51, Class: 'FamilySymbol', Name: '500', Family: 50, Box: [[-1, -1, 0], [1, 1, 10]] }",
                    "{ Id: 52, Class: 'FamilyInstance', Type: 51, Level: 1, Point: [10, 10, 0] }",
                    "{ Id: 53, Class: 'FamilyInstance', Type: 51, Level: 1, Point: [0, 0, 0], Params: [{ Name: '房间边界', BuiltIn: 'WALL_KEY_REF_PARAM', Storage: 'Integer', Value: '1' }] }",
                    "{ Id: 60, Class: 'Family', Name: '风机盘管', Category: '-2001140' }",
                    "{ Id: 61, Class: 'FamilySymbol', Name: 'FP', Family: 60 }",
                    "{ Id: 62, Class: 'FamilyInstance', Type: 61, Level: 1, Point: [5, 8, 0] }",
                })
                    elements.Add(JObject.Parse(e));
            }, "-2001140", "机械设备")) // OST_MechanicalEquipment
            {
                // Choose and Run come after the edit, so the checks read the edited file.
                var book = Run(Choose(CheckType.ModeCheck), CheckType.ModeCheck);

                var floor = new[] { "1F", RalvanoFixture.FloorId + ".rvt", m_Fixture.FloorPath };
                Assert.Equal(floor.Concat(new[] { "ACCC - 冷机", "36", "不通过", "请检查设备是否在空间中" }), Row(book, "未在空间中的设备", 4));
                Assert.Equal(floor.Concat(new[] { "ACCCCH - 压缩机", "35", "不通过", "缺失的参数为：设备本地编码" }), Row(book, "Revit族参数完整性检查", 4));
                Assert.Equal(floor.Concat(new[] { "给水管", "管道系统", "通过", "" }), Row(book, "系统类型名称检查", 4));
                Assert.Equal(floor.Concat(new[] { "消防水管", "管道系统", "不通过", "未知的系统名称，请按照系统类型命名规范修改" }), Row(book, "系统类型名称检查", 5));
                // The column check counts elements 52 and 53; only 52 fails, because 53 carries
                // the room-bounding parameter set to 1.
                Assert.Equal("总检查2条数据，未通过检查的如下", Row(book, "柱边界检查", 2)[0]);
                Assert.Equal(floor.Concat(new[] { "混凝土柱", "52", "不通过", "柱的房间边界属性 未勾选" }), Row(book, "柱边界检查", 4));
                Assert.Equal(new[] { "风机盘管", "未知", "不通过", "使用到该设备族的楼层：1F" }, Row(book, "设备族编码检查", 4));
                var problems = Summary(book).Where(r => r[2] == "包含问题数据").Select(r => r[0]);
                // Subset takes the expected subset first: every check that reports problems must
                // be one of these five, but not all five have to appear.
                Assert.Subset(new HashSet<string>(problems), new HashSet<string> { "未在空间中的设备", "Revit族参数完整性检查", "系统类型名称检查", "柱边界检查", "设备族编码检查" });
            }
        }

        /// <summary>
        /// Each row edits one element by name: null removes it, a double sets its Elevation, and a
        /// string renames it.
        /// </summary>
        [Theory]
        [InlineData("RF", null, "缺少RF标高")]
        [InlineData("RF", -1.0, "RF标高的位置不正确，请检查")]
        [InlineData("F1-quavador", "F01-quavador", "楼层 F01-quavador 不符合楼层命名规范")]
        [InlineData("F1-quavador", "F1", "缺少saga标记")]
        public void AFloorFailingTheSignCheckFailsEveryCheckWithoutOpeningItsModel(string element, object change, string message)
        {
            using (new FloorModel(m_Fixture.FloorPath, elements =>
            {
                var e = elements.Children<JObject>().Single(t => (string)t["Name"] == element);
                if (change == null) e.Remove();
                else if (change is double elevation) e["Elevation"] = elevation;
                else e["Name"] = (string)change;
            }))
            {
                var book = Run(Choose(CheckType.ModeCheck), CheckType.ModeCheck);

                var sign = Row(book, "楼层平面图命名规范检查", 5);
                // Skip(4) drops the floor, file, path and sign columns, leaving verdict and
                // message.
                Assert.Equal(new[] { "不通过", message }, sign.Skip(4));
                // Every ticked check fails, yet the range check counted 0 elements: the failed
                // sign check stops the model from being read at all.
                Assert.All(Summary(book).Where(r => r[1] == "是"), r => Assert.Equal("包含问题数据", r[2]));
                Assert.Equal("总检查0条数据，未通过检查的如下", Row(book, "构件范围检查", 3)[0]);
            }
        }

        [Fact]
        public void FloorsOutOfOrderOrWithAGapFailTheSharedVerdictsInRed()
        {
            // A third floor beside the first, at the same elevation: F1 and F3 leave F2 out, and the
            // upper floor is not higher.
            var buildingNode = RALVANOControl.ProjectTree.Children.First(t => t.Item.Id == RalvanoFixture.BuildingId);
            var first = (MFloor)buildingNode.Children.First().Item;
            // The third floor has Sequence 3 and the first floor's RelativePath.
            var third = new MFloor { Id = RalvanoFixture.FloorId.Substring(0, 15) + "003", BuildingId = RalvanoFixture.BuildingId, LocalName = "3F", Sequence = 3, RelativePath = first.RelativePath };
            var thirdNode = new TreeNodeItem(third);
            // Copying with overwrite lets a file left by an earlier failed run be replaced.
            File.Copy(m_Fixture.FloorPath, third.FullPath, true);
            // Inserting at index 0 makes the new floor the first child, so the report lists 3F
            // before 1F.
            buildingNode.InsertChild(0, thirdNode);
            try
            {
                // Only the copy is renamed, so its sign reads F3 while the original keeps F1.
                using (new FloorModel(third.FullPath, elements => elements.Single(t => (string)t["Name"] == "F1-quavador")["Name"] = "F3-quavador"))
                {
                    var items = Choose(CheckType.ModeCheck);
                    Assert.All(items, t => Assert.True(t.RIsChecked));
                    var book = Run(items, CheckType.ModeCheck);

                    Assert.Equal(new[] { "楼层", "3F、1F" }, Row(book, "检查结果汇总", 1));
                    foreach (var check in new[] { "楼层缺失检查", "楼层标高与楼层顺序号检查" })
                    {
                        var sheet = book.GetSheet(check);
                        // The verdict cells start at column 4 on the missing-floor sheet and
                        // column 6 on the order sheet; the next cell holds the message.
                        var verdict = sheet.GetRow(4).Cells.Skip(check == "楼层缺失检查" ? 4 : 6).ToList();
                        Assert.Equal("不通过", verdict[0].StringCellValue);
                        Assert.True(IsRed(book, verdict[0]) && IsRed(book, verdict[1]));
                        Assert.Equal(2, sheet.GetMergedRegion(0).NumberOfCells);
                        Assert.Equal("包含问题数据", Summary(book).Single(r => r[0] == check)[2]);
                    }
                    Assert.Equal("楼层文件当前层标高排序与物理世界的楼层顺序号排序规则不一致，请检查", Row(book, "楼层标高与楼层顺序号检查", 4)[7]);
                    // The grid check passes: both floors come from the same model file, so their
                    // grids match.
                    Assert.Equal("通过", Row(book, "轴网检查", 4)[4]);
                }
            }
            finally
            {
                // Removing the node and the copied file in finally leaves later tests with the
                // one-floor tree even after a failure.
                buildingNode.Children.Remove(thirdNode);
                File.Delete(third.FullPath);
            }
        }

        [Fact]
        public void JunkDataChecksReportADutyWhoseElementLeftTheModel()
        {
            // Upload puts the model's records into the cloud; the duty id is read before element
            // 36 is removed from the model.
            m_Fixture.Upload();
            var duty = DutyOf(36);
            using (new FloorModel(m_Fixture.FloorPath, elements => FloorModel.Element(elements, 36).Remove()))
            {
                var items = Choose(CheckType.DataCheck);
                var book = Run(items, CheckType.DataCheck);

                Assert.Equal(new[] { "建筑", "A" }, Row(book, "检查结果汇总", 0));
                Assert.Equal(new[] { "楼层", "1F" }, Row(book, "检查结果汇总", 1));
                var summary = Summary(book);
                Assert.Equal(items.Select(t => t.Name), summary.Select(r => r[0]));
                Assert.All(summary, r => Assert.Equal("是", r[1]));
                Assert.Equal(new[] { "物理世界对象与模型一致性检查" }, summary.Where(r => r[2] == "包含问题数据").Select(r => r[0]));
                Assert.Equal("总检查1条数据，未通过检查的如下", Row(book, "物理世界对象与模型一致性检查", 2)[0]);
                // The row lists floor, duty id, local name, kind, element id, verdict and message.
                Assert.Equal(new[] { "1F", duty, "2号冷机", "设备", "36", "不通过", "岗位bimID有值，但在模型中未找到的对应构件" },
                    Row(book, "物理世界对象与模型一致性检查", 4));
            }
        }

        [Fact]
        public void DutiesDisagreeingWithTheirElementAssetOrQRCodeAreReported()
        {
            m_Fixture.Upload();
            // Both ids are read before the seed, which ties the chiller's QR code to the other
            // duty.
            var duty = DutyOf(32);
            var other = DutyOf(36);
            // The chiller's asset names it otherwise, and its QR code points at the second chiller's duty,
            // whose element has become a compressor in the model.
            m_Fixture.Server.Seed(new JObject
            {
                ["fms"] = new JArray(new JObject
                {
                    ["FmId"] = "Fm0032", ["ProjId"] = RalvanoFixture.ProjectId, ["BuildId"] = RalvanoFixture.BuildingId, ["FloorId"] = RalvanoFixture.FloorId,
                    ["EquipmentId"] = duty, ["Infos"] = new JObject { ["EquipLocalID"] = "CH-01", ["EquipLocalName"] = "冷机一号" },
                }),
                ["qrcodes"] = new JArray(new JObject { ["key"] = "QR0032", ["fmId"] = "Fm0032", ["objId"] = other, ["proId"] = RalvanoFixture.ProjectId }),
            });
            try
            {
                // Pointing element 36 at type 34 changes its family code in the model, while its
                // duty keeps the chiller's class code.
                using (new FloorModel(m_Fixture.FloorPath, elements => FloorModel.Element(elements, 36)["Type"] = 34))
                {
                    var book = Run(Choose(CheckType.DataCheck), CheckType.DataCheck);

                    Assert.Equal(new[] { "1F", "Fm0032", "冷机一号", duty, "1号冷机", "32", "不通过", "值不一致的信息点有：EquipLocalName、" },
                        Row(book, "资产与设备信息不一致", 4));
                    Assert.Equal(new[] { "QR0032", "Fm0032", duty, other, "不通过", "物理世界中资产与设备关系与资产二维码内容不一致，请更新" },
                        Row(book, "物理世界中资产岗位关系与二维码中存的关系一致性检查", 4));
                    Assert.Equal(new[] { "1F", "ACCCCH", "ACCCCH - 压缩机", "36", "ACCC", other, "不通过", "模型族编码与岗位设备类编码不一致，请检查模型是否需要更新或使用“族编码同步”命令同步" },
                        Row(book, "revit模型中的族编码和岗位的设备类编码一致性检查", 4));
                    var problems = Summary(book).Where(r => r[2] == "包含问题数据").Select(r => r[0]);
                    Assert.Subset(new HashSet<string>(problems), new HashSet<string> { "资产与设备信息不一致", "物理世界中资产岗位关系与二维码中存的关系一致性检查", "revit模型中的族编码和岗位的设备类编码一致性检查" });
                }
            }
            finally
            {
                // Deleting the seeded asset in finally keeps it out of later tests even when an
                // assert fails.
                QUAVADOR.RALVANO.RequestData.MatchFMRequest.DeleteEquipFM("Fm0032");
            }
        }

        [Fact]
        public void NoCheckTickedSavesNoReport()
        {
            var items = Choose(CheckType.DataCheck);
            items.ForEach(t => t.RIsChecked = false);
            // This first Take throws away dialog texts from earlier code, so the Take after the
            // run returns only that run's messages.
            DialogAnswerer.Take();

            Assert.Null(Run(items, CheckType.DataCheck));
            Assert.Equal(new[] { "所有检查项都通过检查，取消保存" }, DialogAnswerer.Take());
        }
    }

    /// <summary>A floor model edited for one test: the edited model is written to its file, and the file as it
    /// was is put back on Dispose.</summary>
    sealed class FloorModel : IDisposable
    {
        readonly string m_Path;
        /// <summary>
        /// The file text from before the edit, written back on Dispose.
        /// </summary>
        readonly string m_Text;

        /// <summary>
        /// categories holds id and name pairs; an odd last value is skipped because the loop needs
        /// both i and i + 1.
        /// </summary>
        public FloorModel(string path, Action<JArray> edit, params string[] categories)
        {
            m_Path = path;
            m_Text = File.ReadAllText(path);
            var model = JObject.Parse(m_Text);
            edit((JArray)model["Elements"]);
            for (int i = 0; i + 1 < categories.Length; i += 2) model["Categories"][categories[i]] = categories[i + 1];
            // ToString writes indented JSON, so the edited file's layout can differ from the
            // original until Dispose writes the old text back.
            File.WriteAllText(path, model.ToString());
        }

        /// <summary>
        /// Single throws when no element, or more than one element, has this Id.
        /// </summary>
        public static JObject Element(JArray elements, int id) => elements.Children<JObject>().Single(t => (int)t["Id"] == id);

        public void Dispose() => File.WriteAllText(m_Path, m_Text);
    }
}
