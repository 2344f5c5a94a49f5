using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI;
using Newtonsoft.Json.Linq;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.RequestData;
using QUAVADOR.RevitUtils.Extends;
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
            ExternalDataWrapper.Current = new ExternalDataWrapper(new UIApplication(new Application()));
        }

        [Fact]
        public void FloorUploadSendsTheModelsEquipmentPartsAndSpaces()
        {
            var floor = DalProjectTree.GetFloorByFloorId(RalvanoFixture.FloorId);
            DalUploadFloor.UploadDataOperate(floor);

            var dialogs = string.Join(" // ", DialogAnswerer.Take());
            var cloud = DalCommon.GetRALVANODatas(RalvanoFixture.FloorId);
            var bimIds = cloud.Select(o => (string)o["infos"]["BIMID"]).ToList();
            Assert.True(bimIds.Contains(RalvanoFixture.FloorId + ":32"), dialogs);
            Assert.Contains(RalvanoFixture.FloorId + ":35", bimIds);
            Assert.Contains(RalvanoFixture.FloorId + ":20", bimIds);
            Assert.Equal(5, cloud.Count);
        }
    }
}
