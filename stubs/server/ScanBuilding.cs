// Stands in for the data-platform backend: the scan-building records (projects, beacons, points, FM
// records). A beacon is a VOBc object of the shared store; points and FM records come from the seed.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace RALVANO.Server
{
    public partial class BackendServer
    {
        readonly List<JObject> m_Points = new List<JObject>();
        readonly Dictionary<string, JObject> m_Fms = new Dictionary<string, JObject>();

        IEnumerable<KeyValuePair<string, Func<Req, object>>> ScanBuildingRoutes() => new Dictionary<string, Func<Req, object>>
        {
            ["service/project/create"] = r => Ok(),
            ["service/beacon/create"] = BeaconCreate,
            ["service/beacon/query"] = r => List(Beacons(r).Select(BeaconJson), "BeaconList"),
            ["service/beacon/delete"] = r => Delete(r.Body["BeaconList"] is JArray ids ? ids.Select(id => new JObject { ["id"] = id }) : null),
            ["service/point/query"] = r => List(Points(r), "PointList"),
            ["service/point/update"] = PointUpdate,
            ["service/fm/create"] = FmCreate,
            ["service/fm/query"] = r => List(m_Fms.Values.Where(f => (string)f["ProjId"] == r.Project
                && Is(f["BuildId"], r.Body["BuildId"]) && Is(f["FmId"], r.Body["FmId"])).Select(f => f.DeepClone()), "FmList"),
            ["service/fm/update"] = FmUpdate,
            ["service/fm/delete"] = FmDelete,
        };

        /// <summary>True when the filter is missing or empty, or equals the value.</summary>
        static bool Is(JToken value, JToken filter) => S(filter) == null || S(value) == S(filter);

        object BeaconCreate(Req r)
        {
            var b = (JObject)r.Body["Beacon"];
            var o = AddObject(r.Project, "VOBc", new JObject { ["floor_id"] = b["FloorId"], ["building_id"] = b["BuildId"] });
            if (S(b["BimId"]) != null) o.Infos["BIMID"] = b["BimId"];
            o.LinkId = S(b["PointId"]);
            return Ok("BeaconId", o.Id);
        }

        /// <summary>BimId "*" stands for any; empty filters match all.</summary>
        IEnumerable<Obj> Beacons(Req r)
        {
            var q = r.Body;
            var bim = S(q["BimId"]) == "*" ? null : q["BimId"];
            return m_Objects.Values.Where(o => o.Id.StartsWith("VOBc") && o.Project == r.Project && Is(o.Building, q["BuildId"])
                && Is(o.Floor, q["FloorId"]) && Is(o.Id, q["BeaconId"]) && Is(o.Infos["BIMID"], bim)).ToList();
        }

        static JToken BeaconJson(Obj o) => new JObject
            { ["BeaconId"] = o.Id, ["BimId"] = o.Infos["BIMID"]?.DeepClone(), ["PointId"] = o.LinkId, ["FloorId"] = o.Floor, ["Infos"] = o.Infos.DeepClone() };

        /// <summary>Points of the building; BeaconId picks the point that beacon is placed at.</summary>
        IEnumerable<JToken> Points(Req r)
        {
            var q = r.Body;
            var beacon = S(q["BeaconId"]);
            var at = beacon == null ? null : Find(beacon)?.LinkId;
            if (beacon != null && at == null) return new JToken[0];
            return m_Points.Where(p => (string)p["ProjId"] == r.Project && Is(p["BuildId"], q["BuildId"]) && Is(p["PointId"], q["PointId"])
                && Is(p["FloorId"], q["FloorId"]) && Is(p["PointId"], at)).Select(p => p.DeepClone()).ToList();
        }

        object PointUpdate(Req r)
        {
            foreach (JObject u in Items(r.Body["PointList"]))
            {
                var p = m_Points.FirstOrDefault(x => (string)x["ProjId"] == r.Project && (string)x["PointId"] == S(u["PointId"]));
                if (p == null) return Fail("no such point: " + u["PointId"]);
                p["BimId"] = u["BimId"];
            }
            return Ok();
        }

        object FmCreate(Req r)
        {
            var fm = (JObject)r.Body["Fm"].DeepClone();
            fm["ProjId"] = r.Project;
            m_Fms[S(fm["FmId"])] = fm;
            Link(S(fm["FmId"]), S(fm["EquipmentId"]));
            return Ok("FmId", fm["FmId"]);
        }

        /// <summary>Merges each listed record (made if new) and the shared Infos into it; EquipmentId moves the link.</summary>
        object FmUpdate(Req r)
        {
            foreach (JObject u in Items(r.Body["FmList"]))
            {
                var id = S(u["FmId"]);
                if (!m_Fms.TryGetValue(id, out var fm)) m_Fms[id] = fm = new JObject { ["ProjId"] = r.Project };
                foreach (var p in u.Properties()) fm[p.Name] = p.Value.DeepClone();
                if (r.Body["Infos"] is JObject infos) Merge((JObject)(fm["Infos"] as JObject ?? (fm["Infos"] = new JObject())), infos);
                Link(id, S(fm["EquipmentId"]));
            }
            return Ok();
        }

        object FmDelete(Req r)
        {
            foreach (var id in Items(r.Body["FmList"]).Select(S))
            {
                m_Fms.Remove(id ?? "");
                Link(id, null);
            }
            return Ok();
        }
    }
}
