/*
 * Turns beacon and point JSON from BeaconRequest calls into MBeacon and PointLabel objects, and
 * reports each request's outcome as a bool, an empty list or a default label. Most queries first
 * look up the building from the floor through DalProjectTree and stop early if none is found.
 * CreateBeacon stores the new id and then calls QueryBeaconInfo, which uses that id to reload the
 * beacon's details. Point and beacon parsing shares one rule: the install picture is the image
 * whose name matches a fixed label.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using QUAVADOR.RALVANO.RequestData;
using QUAVADOR.RALVANO.Model;
using QUAVADOR.RALVANO.Tools;
using QUAVADOR.RALVANO.DataArrange;
using QUAVADOR.RALVANO.Common;
using QUAVADOR.DotNetUtils;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.RevitUtils.MEP;
using QUAVADOR.DotNetUtils.Others;

namespace QUAVADOR.RALVANO.JsonConvert
{
    internal class BeaconConvert
    {
        public static bool CreateBeacon(MBeacon beacon)
        {
            string floorId = beacon.FloorId;
            string bimId = beacon.BimID;
            string fmId = beacon.FMID;
            string result = BeaconRequest.CreateBeacon(floorId, bimId, fmId);
            if (!result.IsSuccessRequest())
                return false;
            JObject jsonData = JObject.Parse(result);
            // This must run before QueryBeaconInfo, because that method reads beacon.Id to build
            // its query.
            beacon.Id = (string)jsonData["BeaconId"];
            return QueryBeaconInfo(beacon);
        }
        public static bool QueryBeaconInfo(MBeacon beacon)
        {
            string floorId = beacon.FloorId;
            string bimId = beacon.BimID;
            string beaconId = beacon.Id;
            string buildingId = DalProjectTree.GetBuildingIdByFloor(floorId);
            if (buildingId == null)
                return false;
            string result = BeaconRequest.QueryBeacon(buildingId, bimId, floorId, beaconId);
            // IsRequestHasItem is checked instead of IsSuccessRequest, so the BeaconList[0] index
            // below is only reached when the check passes; only the first entry is used.
            if (!result.IsRequestHasItem())
                return false;
            JObject jsonData = JObject.Parse(result);
            beacon.Id = (string)jsonData["BeaconList"][0]["BeaconId"];
            // The Infos JSON is passed on as raw text, and the beacon's own SetPropertyValue reads
            // it.
            beacon.SetPropertyValue(jsonData["BeaconList"][0]["Infos"].ToString());
            return true;
        }

        public static List<PointLabel> QueryAllPointNull(string floorId)
        {
            List<PointLabel> labelList = new List<PointLabel>();
            var buildingId = DalProjectTree.GetBuildingIdByFloor(floorId);
            // A missing building gives an empty list, not null, so callers can always enumerate
            // the result.
            if (buildingId == null)
                return labelList;
            var result = BeaconRequest.QueryPoint(buildingId, "", "", "");
            if (!result.IsSuccessRequest())
                return labelList;

            JObject jsonData = JObject.Parse(result);
            foreach (JObject pointitem in jsonData["PointList"])
            {
                var label = GetPointLabel(pointitem);
                labelList.Add(label);
            }
            labelList.Sort(new CommonComparer<PointLabel>((a, b) =>
            {
                // b is compared to a, so floors sort by descending sequence; for example,
                // sequences 1, 3, 2 come out as 3, 2, 1.
                return CommonTool.GetFloorSequenceByFloorId(b.FloorId).CompareTo(CommonTool.GetFloorSequenceByFloorId(a.FloorId));
            }));
            return labelList;
        }

        private static PointLabel GetPointLabel(JObject pointitem)
        {
            PointLabel pointLabel = new PointLabel();
            try
            {
                pointLabel.FloorId = (string)pointitem["FloorId"];
                pointLabel.Id = (string)pointitem["PointId"];
                pointLabel.Name = (string)pointitem["PointName"];

                if (pointitem.IsContainKeyEx("ImageList"))
                {
                    foreach (JObject image in pointitem["ImageList"])
                    {
                        var type = image.GetValueEx("type").ConvertToServiceImageType();
                        // Video attachments are dropped, so ServirceImages holds only non-video
                        // images.
                        if (type == ServiceImageType.video)
                            continue;
                        pointLabel.ServirceImages.Add(new MServiceAttachment(image.GetValueEx("key"),
                            image.GetValueEx("name"), type));
                    }
                }
                // This runs after the loop, so it is null when ImageList is absent or has no image
                // with this name.
                pointLabel.InstalllPic = pointLabel.ServirceImages.FirstOrDefault(t => t.ImageName == "安装位置");
                pointLabel.BimId = pointitem.GetValueEx("BimId");
            }
            catch (Exception ex)
            {
                MessageShowBase.Show(ex);
            }
            return pointLabel;
        }

        public static PointLabel GetPointLabelById(string floorId, string pointId)
        {
            var buildingId = DalProjectTree.GetBuildingIdByFloor(floorId);
            PointLabel pointLabel = new PointLabel();
            // Unlike the other queries, this also rejects an empty building id or point id, and it
            // returns a blank label rather than null.
            if (buildingId.IsNullOrEmpty() || pointId.IsNullOrEmpty())
                return pointLabel;
            var result = BeaconRequest.QueryPoint(buildingId, null, null, pointId);
            if (result.IsRequestHasItem())
            {
                JObject jsonData = JObject.Parse(result);
                pointLabel = GetPointLabel((JObject)jsonData["PointList"][0]);
            }
            return pointLabel;
        }

        public static List<MBeacon> QueryCurFloorBeacons(string floorId)
        {
            List<MBeacon> floorBeaconList = new List<MBeacon>();
            var buildingId = DalProjectTree.GetBuildingIdByFloor(floorId);
            if (buildingId == null)
                return floorBeaconList;
            // Only floorId narrows this query, with "*" as the BIM id and no beacon id; the
            // PointId field fills FMID.
            var result = BeaconRequest.QueryBeacon(buildingId, "*", floorId, null);
            if (!result.IsSuccessRequest())
                return floorBeaconList;

            JObject jsonData = JObject.Parse(result);
            foreach (JObject beaconitem in jsonData["BeaconList"])
            {
                string fireAlarmBimId = beaconitem.GetValueEx("BimId");
                MBeacon pump = new MBeacon(floorId, fireAlarmBimId);
                pump.Id = (string)beaconitem["BeaconId"];
                pump.FMID = (string)beaconitem["PointId"];
                pump.SetPropertyValue(beaconitem["Infos"].ToString());
                // This is set after SetPropertyValue, so it can only find images that the call
                // added to ServirceImages.
                pump.InstalllPic = pump.ServirceImages.FirstOrDefault(t => t.ImageName == "安装位置");
                floorBeaconList.Add(pump);
            }
            return floorBeaconList;
        }
        public static bool Delete(string id)
        {
            var result = BeaconRequest.Delete(id);

            // Only the success flag is returned; the response body is not read.
            return result.IsSuccessRequest();
        }
    }
}
