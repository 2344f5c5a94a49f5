/*
 * Each test opens the floor model in a RevitSession, which starts the manifest's applications and
 * so binds their document handlers. It then edits the model inside committed transactions, or
 * saves it, and checks what the handlers did: the stored change log, the topology time stamps, and
 * the local names held in the cloud. Change wraps an edit in a transaction. Eventually polls for
 * effects that the handlers complete in the background. All tests share the fixture's server and
 * folders, so each one resets or seeds the state it checks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Autodesk.Revit.DB;
using QUAVADOR.DotNetUtils.Logger;
using QUAVADOR.RALVANO;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.Interaction;
using Xunit;

namespace RALVANO.Tests.Jobs
{
    /// <summary>
    /// The document handlers as the manifest's application binds them: the floor model is changed in
    /// a transaction or saved in Revit, and the handlers' effects are checked.
    /// </summary>
    [Collection("RALVANO")]
    public class HostEventTests
    {
        /// <summary>
        /// The stamp GetTimespan returns after RefreshAll(new DateTime(2000, 1, 1)), as the
        /// assertions expect; any other value shows that a handler stamped that view.
        /// </summary>
        const string Old = "20000101000000";
        readonly RalvanoFixture m_Fixture;

        public HostEventTests(RalvanoFixture fixture)
        {
            m_Fixture = fixture;
        }

        /// <summary>
        /// Revit accepts model edits only inside a started transaction, and the document-changed
        /// handlers under test are raised after Commit.
        /// </summary>
        static void Change(Document doc, Action<Document> change)
        {
            using (var t = new Transaction(doc, "test"))
            {
                t.Start();
                change(doc);
                t.Commit();
            }
        }

        /// <summary>
        /// Expects the element to exist and to have the parameter; otherwise the chained call
        /// throws.
        /// </summary>
        static void SetParam(Document doc, int id, BuiltInParameter parameter, string value) =>
            doc.GetElement(new ElementId(id)).get_Parameter(parameter).Set(value);

        /// <summary>
        /// Checks up to 100 times with 50 ms pauses, about five seconds in all, and returns true as
        /// soon as done holds; the final call lets the last state decide.
        /// </summary>
        static bool Eventually(Func<bool> done)
        {
            for (var i = 0; i < 100 && !done(); i++) Thread.Sleep(50);
            return done();
        }

        /// <summary>
        /// The RoomLocalName info of the cloud object with this id.
        /// </summary>
        static string LocalName(string id) => (string)DalCommon.GetRALVANOData(id)["infos"]["RoomLocalName"];

        /// <summary>
        /// One change-log line in the form the handlers write: an Add on the given element id,
        /// stamped with the current time.
        /// </summary>
        static string LogEntry(Document doc, string id) =>
            new DocumentChangedLogMode { DocPath = doc.PathName, DocName = RalvanoFixture.FloorId, Operator = "Add", Id = id, DataTime = DateTime.Now.ToString() }.ToJson();

        [Fact]
        public void SavingTheFloorAppendsItsLocalLogToTheStoredLogAndDeletesTheLocalOne()
        {
            // Puts one known line in the stored log, so that the save's append can be seen after
            // it.
            ProjectLogManager.UpLoadFile(RalvanoFixture.FloorId, Encoding.UTF8.GetBytes("stored\r\n"));
            using (var revit = m_Fixture.OpenFloor())
            {
                var entry = LogEntry(revit.Document, "32");
                DocumentChangedLog.Log(revit.Document.PathName, entry);
                revit.Document.Save();
                revit.UiApp.Idle();

                // The expected log is the stored line followed by the local entry, each ending in
                // CRLF.
                Assert.Equal("stored\r\n" + entry + "\r\n", ProjectLogManager.GetLogInfo(RalvanoFixture.FloorId));
                // The local log is gone: the next save adds nothing.
                revit.Document.Save();
                // Exactly one entry means the second save did not append the entry again.
                Assert.Equal("32", DalLogOperate.GetLogs(RalvanoFixture.FloorId).Single().Id);
            }
        }

        [Fact]
        public void AFailedLogUploadKeepsTheLocalLogForTheNextSave_AndADownloadClearsTheStoredLog()
        {
            // Starts from an empty stored log, so only this test's entry can be counted.
            ProjectLogManager.UpLoadFile(RalvanoFixture.FloorId, new byte[0]);
            var stored = Path.Combine(ProjectLogManager.LogDirectory, RalvanoFixture.FloorId);
            using (var revit = m_Fixture.OpenFloor())
            {
                DocumentChangedLog.Log(revit.Document.PathName, LogEntry(revit.Document, "35"));
                // A folder in the stored log's place makes the upload fail.
                File.Delete(stored);
                Directory.CreateDirectory(stored);
                revit.Document.Save();
                // With the folder gone the next upload can succeed; the entry kept locally then
                // arrives exactly once.
                Directory.Delete(stored);
                revit.Document.Save();
                Assert.Equal("35", DalLogOperate.GetLogs(RalvanoFixture.FloorId).Single().Id);
            }

            // After a floor's model is downloaded, its stored log goes (DalUploadFloor.BeginDownLoadFile).
            Assert.True(ProjectLogManager.ClearFile(m_Fixture.FloorPath));
            Assert.False(File.Exists(stored));
        }

        [Fact]
        public void ChangingASpaceStampsTheSpaceTimeOfTheTopologyViews()
        {
            // Resets every topology stamp to the Old baseline.
            GplotWatch.RefreshAll(new DateTime(2000, 1, 1));
            using (var revit = m_Fixture.OpenFloor())
                Change(revit.Document, d => SetParam(d, 20, BuiltInParameter.ROOM_NAME, "机房"));

            var stamp = GplotWatch.GetTimespan(GplotWatch.Space);
            Assert.NotEqual(Old, stamp);
            // A space edit stamps only the Space view, so the System stamp stays at the baseline.
            Assert.Equal(Old, GplotWatch.GetTimespan(GplotWatch.System));
            // Saved in the background to the store's file.
            Assert.True(Eventually(() => File.ReadAllText(GplotFileConfig.Current.DefaultLocation).Contains(stamp)));
        }

        [Fact]
        public void TopologyTimesAreStampedForDeletionsOnlyInFloorFiles_NotForInstancesWithoutMepModel()
        {
            // A copy of the same model at a path outside the project's building and floor folders.
            var other = Path.Combine(m_Fixture.Root, "other", "Model.rvt");
            Directory.CreateDirectory(Path.GetDirectoryName(other));
            File.Copy(m_Fixture.FloorPath, other, true);
            using (var revit = new RevitSession(m_Fixture.Manifest, other))
            {
                GplotWatch.RefreshAll(new DateTime(2000, 1, 1));
                Change(revit.Document, d => d.Delete(new List<ElementId> { new ElementId(36) }));
                // Deleting in this copy leaves the Space stamp at the baseline.
                Assert.Equal(Old, GplotWatch.GetTimespan(GplotWatch.Space));
            }
            using (var revit = m_Fixture.OpenFloor())
            {
                // The chiller is a family instance without an MEP model.
                Change(revit.Document, d => d.GetElement(new ElementId(36)).LookupParameter("设备本地名称").Set("3号冷机"));
                // A parameter edit on element 36 leaves the System stamp alone.
                Assert.Equal(Old, GplotWatch.GetTimespan(GplotWatch.System));
                // The same element deleted in the floor file stamps both views.
                Change(revit.Document, d => d.Delete(new List<ElementId> { new ElementId(36) }));
                Assert.NotEqual(Old, GplotWatch.GetTimespan(GplotWatch.Space));
                Assert.NotEqual(Old, GplotWatch.GetTimespan(GplotWatch.System));
            }
        }

        [Fact]
        public void RenumberingASpaceUpdatesItsLocalNameInTheCloud()
        {
            // Uploads first so the cloud holds the floor's spaces; "floorId:elementId" is the BIM
            // id the lookup takes.
            m_Fixture.Upload();
            var spaceId = DalCommon.QueryDutyIdByBIMID(RalvanoFixture.FloorId + ":20");
            using (var revit = m_Fixture.OpenFloor())
            {
                Change(revit.Document, d => SetParam(d, 20, BuiltInParameter.ROOM_NUMBER, "R-101"));
                // The cloud is updated in the background, so the test polls until the name
                // arrives.
                Assert.True(Eventually(() => LocalName(spaceId) == "R-101"));
            }
        }

        [Fact]
        public void LocalNamesAreLeftAloneWhileSuspendedAndForOtherChanges()
        {
            m_Fixture.Upload();
            var space20 = DalCommon.QueryDutyIdByBIMID(RalvanoFixture.FloorId + ":20");
            var space21 = DalCommon.QueryDutyIdByBIMID(RalvanoFixture.FloorId + ":21");
            var before = LocalName(space20);
            using (var revit = m_Fixture.OpenFloor())
            {
                // Resume runs in finally so that a failing edit cannot leave the trigger suspended
                // for the tests that follow.
                RALVANOLocalNameTrigger.Suspend();
                try
                {
                    Change(revit.Document, d => SetParam(d, 20, BuiltInParameter.ROOM_NUMBER, "S-1"));
                }
                finally
                {
                    RALVANOLocalNameTrigger.Resume();
                }
                // A name edit is not a renumbering, so it should leave the local name alone.
                Change(revit.Document, d => SetParam(d, 20, BuiltInParameter.ROOM_NAME, "S-2"));
                Change(revit.Document, d => SetParam(d, 21, BuiltInParameter.ROOM_NUMBER, "R-102"));
                // Waiting for space 21 shows that the trigger is active again and gives the
                // background work time to run, which makes the check on space 20 below meaningful.
                Assert.True(Eventually(() => LocalName(space21) == "R-102"));
            }
            // Neither the suspended renumbering nor the name edit reached space 20's local name.
            Assert.Equal(before, LocalName(space20));
        }
    }
}
