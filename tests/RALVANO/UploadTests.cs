/*
 * Checks the floor upload and the equipment-in-floor relation check against the fixture's cloud
 * data. `BimIds` reads every stored record's BIMID, which has the form "floorId:elementId". The
 * first test checks what one upload stores. It then adds a cloned space for one upload only and
 * shows that the next upload removes the space again. The second test uploads, runs the check
 * command, and follows the relation graph from one equipment duty back to the floor.
 */
using System.Linq;
using Autodesk.Revit.UI;
using QUAVADOR.RALVANO.DataArrange;
using Newtonsoft.Json.Linq;
using QUAVADOR.RALVANO.RequestData;
using QUAVADOR.RALVANO.Common;
using Xunit;

namespace RALVANO.Tests.Jobs
{
    [Collection("RALVANO")]
    public class UploadTests
    {
        readonly RalvanoFixture m_Fixture;

        public UploadTests(RalvanoFixture fixture)
        {
            m_Fixture = fixture;
        }

        [Fact]
        public void FloorUploadSendsTheModelsEquipmentPartsAndSpaces()
        {
            m_Fixture.Upload();

            var bimIds = BimIds();
            Assert.Contains(RalvanoFixture.FloorId + ":32", bimIds);
            Assert.Contains(RalvanoFixture.FloorId + ":35", bimIds);
            Assert.Contains(RalvanoFixture.FloorId + ":20", bimIds);
            // Exactly five records are stored, of which only these three are named here.
            Assert.Equal(5, bimIds.Length);

            // A space gone from the model is deleted from the cloud by the next upload.
            using (new FloorModel(m_Fixture.FloorPath, elements =>
            {
                // Space 21 is copied under id 22, so for one upload the model holds a space that
                // the cloud has never seen.
                var space = (JObject)FloorModel.Element(elements, 21).DeepClone();
                space["Id"] = 22;
                elements.Add(space);
            }))
                m_Fixture.Upload();
            Assert.Contains(RalvanoFixture.FloorId + ":22", BimIds());
            // Once the using block ends, the model no longer has space 22, so this upload must
            // delete its record.
            m_Fixture.Upload();
            Assert.DoesNotContain(RalvanoFixture.FloorId + ":22", BimIds());
        }

        /// <summary>
        /// Returns the BIMID of each record stored under the fixture floor.
        /// </summary>
        static string[] BimIds() => DalCommon.GetRALVANODatas(RalvanoFixture.FloorId).Select(o => (string)o["infos"]["BIMID"]).ToArray();

        [Fact]
        public void EquipInFloorCheckRelatesEveryDutyToItsFloor()
        {
            m_Fixture.Upload();
            string message;
            Assert.Equal(Result.Succeeded, m_Fixture.RunCommand("CheckEquipinFloorCommand", out message));
            // Finds the duty id of equipment 32 by its BIMID, then queries the current
            // equip-in-floor graph; exactly one relation of that type must lead from the duty to
            // the floor.
            var equipId = DalCommon.QueryDutyIdByBIMID(RalvanoFixture.FloorId + ":32");
            var graphId = RelationRequest.GetCurrentGraphId(RelationConst.EquipinFloorGraphId);
            var relations = JObject.Parse(RelationRequest.QueryRelation(graphId, equipId, null, RelationConst.EquipinFloorRelationType));
            Assert.Equal(RalvanoFixture.FloorId, (string)relations["Content"].Single()["to_id"]);
        }
    }
}
