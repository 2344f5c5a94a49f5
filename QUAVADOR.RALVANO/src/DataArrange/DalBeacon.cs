/*
 * Builds an MBeacon for elements that pass IsBeacon, filling its floor and cloud IDs, point-label
 * ID and preview image. GetBeaconQueryId then has BeaconConvert add queried information to it.
 */
using Autodesk.Revit.DB;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.RALVANO.JsonConvert;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.Tools;
using QUAVADOR.RevitUtils.Extends;

namespace QUAVADOR.RALVANO.DataArrange
{
    public class DalBeacon
    {
        public static MBeacon GetBeaconQueryId(Element elem)
        {
            var beacon = GetBeacon(elem);
            // Non-beacon elements give null, and no query is made.
            if (beacon == null) return null;
            BeaconConvert.QueryBeaconInfo(beacon);
            return beacon;
        }

        public static MBeacon GetBeacon(Element elem)
        {
            if (!elem.IsBeacon()) return null;
            var floorId = elem.Document.PathName.GetFileName();
            string cloudId = elem.GetCloudBIMId();
            MBeacon b = new MBeacon(floorId, cloudId);
            // The label ID comes from the element's named parameter.
            b.FMID=elem.GetParameterString("点位标签ID");
            b.PreviewImage = elem.GetFamilyImage();
            b.FloorId = elem.Document.PathName.GetFileName();
            return b;
        }
    }
}
