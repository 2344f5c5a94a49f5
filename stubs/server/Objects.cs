// Stands in for the data-platform backend: the object store (buildings, floors, equipment, parts,
// spaces, beacons) with typed create/delete, queries, info updates, and the relation graph.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace RALVANO.Server
{
    public partial class BackendServer
    {
        /// <summary>An object of a project; its id prefix is its type (Bd, Fl, Eq, Ec, Si, Sp, VOBc).</summary>
        class Obj
        {
            public string Id, Project, Building, Floor, Equip, Category, LinkId;
            public JObject Infos = new JObject();

            /// <summary>True when id is the project, building, floor or equipment this object sits in.</summary>
            public bool Under(string id) => id != Id && (id == Project || id == Building || id == Floor || id == Equip);
            public bool Of(string[] types) => types == null || types.Any(t => Id.StartsWith(t));

            /// <summary>Infos are kept and sent flat: {"KEY": V}.</summary>
            public JObject ToJson()
            {
                var o = new JObject { ["id"] = Id };
                if (Category != null) o["category"] = Category;
                if (LinkId != null) o["linkId"] = LinkId;
                o["infos"] = Infos.DeepClone();
                return o;
            }
        }

        class Rel
        {
            public string Project, From, To, Graph, Type;
            public JObject ToJson() => new JObject { ["from_id"] = From, ["to_id"] = To, ["graph_id"] = Graph, ["rel_type"] = Type };
        }

        static readonly Dictionary<string, string> Kinds = new Dictionary<string, string> { { "equipment", "Eq" }, { "component", "Ec" }, { "ispace", "Si" }, { "floor", "Fl" } };
        // Key of the name in the create reply and the info it is read from.
        static readonly Dictionary<string, string[]> NameKeys = new Dictionary<string, string[]>
            { { "Eq", new[] { "EquipName", "EquipName" } }, { "Ec", new[] { "CompName", "EquipName" } }, { "Si", new[] { "RoomName", "RoomName" } } };
        static readonly string[] RelFields = { "from_id", "to_id", "graph_id", "rel_type" };

        readonly Dictionary<string, JObject> m_Projects = new Dictionary<string, JObject>();
        readonly Dictionary<string, Obj> m_Objects = new Dictionary<string, Obj>();
        readonly List<Rel> m_Relations = new List<Rel>();
        // Graph instances per "project|graph_type"; the last one is the current one.
        readonly Dictionary<string, List<string>> m_Graphs = new Dictionary<string, List<string>>();

        IEnumerable<KeyValuePair<string, Func<Req, object>>> ObjectRoutes()
        {
            var r = new Dictionary<string, Func<Req, object>>();
            foreach (var route in new[] { "equipment/create", "equipment/batch/create", "ispace/create", "ispace/batch/create", "floor/create", "component/create" })
                r[route] = q => Create(q, Kinds[route.Split('/')[0]]);
            r["equipment/delete"] = r["equipment/batch/delete"] = r["ispace/delete"] = r["ispace/batch/delete"] = r["floor/delete"] = r["component/delete"] = Delete;
            r["object/query_by_info"] = r["fast/object/in_query"] = r["object/subset_query"] = Query;
            r["object/batch_query"] = q => List(Criteria(q.Body).Select(c => Find(S(c["id"]))).Where(o => o != null).Select(o => o.ToJson()));
            r["object/outside_query"] = Outside;
            r["object/batch_update"] = r["property/update"] = Update;
            r["relation/location/floor/query"] = FloorQuery;
            r["relation/graph_instance/get"] = q => Ok("graph_id", Graph(q.Project, S(q.Body["graph_type"]), false));
            r["relation/graph_instance/create"] = q => Ok("graph_id", Graph(q.Project, S(q.Body["graph_type"]), true));
            r["relation/graph_instance/query"] = q => List(Graphs(q.Project, S(Crit(q)["graph_type"])).Select(g => new JObject { ["graph_id"] = g, ["graph_type"] = S(Crit(q)["graph_type"]) }));
            r["relation/create"] = AddRelations;
            r["relation/delete"] = DeleteRelations;
            r["relation/query"] = q => List(Criteria(q.Body).SelectMany(c => Relations(q.Project, c)).Distinct().Select(x => x.ToJson()));
            return r;
        }

        Obj Find(string id) => id != null && m_Objects.TryGetValue(id, out var o) ? o : null;

        /// <summary>The body's criterias, or its one criteria, or the body itself.</summary>
        static IEnumerable<JObject> Criteria(JObject body) =>
            body["criterias"] is JArray a ? a.OfType<JObject>() : body["criteria"] is JObject c ? new[] { c } : new[] { body };

        static JObject Crit(Req r) => r.Body["criteria"] as JObject ?? new JObject();

        /// <summary>Writes infos given as {"KEY":[{"value":V}]}: the last entry wins, [] changes nothing, a null value clears.</summary>
        static void Merge(JObject flat, JObject infos)
        {
            foreach (var p in Props(infos))
            {
                var v = p.Value;
                if (v is JArray a)
                {
                    if (a.Count == 0) continue;
                    if (a.Last is JObject last && last.ContainsKey("value")) v = last["value"];
                }
                if (v.Type == JTokenType.Null) flat.Remove(p.Name);
                else flat[p.Name] = v.DeepClone();
            }
        }

        Obj AddObject(string project, string prefix, JObject c)
        {
            var o = new Obj
            {
                Id = prefix + Guid.NewGuid().ToString("N"), Project = project,
                Building = S(c["building_id"]), Floor = S(c["floor_id"]), Equip = S(c["equip_id"]),
                Category = S(c["equipment_category"]) ?? S(c["component_category"]),
            };
            var parent = o.Floor ?? o.Building;
            if (parent != null && Find(parent) == null) throw new InvalidOperationException("no such floor or building: " + parent);
            if (o.Building == null && o.Floor != null) o.Building = Find(o.Floor).Building;
            Merge(o.Infos, c["infos"] as JObject);
            m_Objects[o.Id] = o;
            return o;
        }

        void SeedObject(JObject s)
        {
            var id = (string)s["id"];
            var o = new Obj
            {
                Id = id, Building = S(s["buildingId"]), Floor = S(s["floorId"]), Equip = S(s["equipId"]),
                Category = S(s["category"]), LinkId = S(s["linkId"]), Infos = s["infos"] as JObject ?? new JObject(),
            };
            var parent = Find(o.Equip ?? o.Floor ?? o.Building);
            if (o.Building == null && o.Floor != null) o.Building = parent?.Building;
            o.Project = S(s["projectId"]) ?? parent?.Project;
            m_Objects[id] = o;
        }

        object Create(Req r, string prefix)
        {
            var made = Criteria(r.Body).Select(c => AddObject(r.Project, prefix, c)).ToList();
            if (r.Body["criterias"] != null) return List(made.Select(o => new JObject { ["id"] = o.Id }));
            var reply = Ok("id", made[0].Id);
            if (NameKeys.TryGetValue(prefix, out var keys)) reply[keys[0]] = made[0].Infos[keys[1]]?.DeepClone() ?? JValue.CreateNull();
            return reply;
        }

        /// <summary>Deletes by id whatever the route's type; the object's relations go with it.</summary>
        object Delete(Req r) => Delete(Criteria(r.Body));

        object Delete(IEnumerable<JObject> criterias)
        {
            var ids = (criterias ?? new JObject[0]).Select(c => S(c["id"])).Where(id => id != null).ToList();
            var missing = ids.Where(id => !m_Objects.Remove(id)).ToList();
            m_Relations.RemoveAll(x => ids.Contains(x.From) || ids.Contains(x.To));
            return missing.Count == 0 ? Ok() : Fail("no such object: " + string.Join(",", missing));
        }

        /// <summary>
        /// Objects under criteria.id (the whole project without it) of the given types whose infos match:
        /// query_by_info ORs the entries of "infos"; in_query and subset_query AND the other keys.
        /// A wanted value is a string (equal), a list (any equal) or {"$gte","$lte"} (ordinal range).
        /// </summary>
        object Query(Req r)
        {
            var c = Crit(r);
            var conds = c["infos"] is JArray a ? a.OfType<JObject>().ToList()
                : new List<JObject> { new JObject(c.Properties().Where(p => !new[] { "id", "type", "set" }.Contains(p.Name))) };
            return List(Scope(r, c).Where(o => conds.Any(k => k.Properties().All(p => Test(o.Infos[p.Name], p.Value)))).Select(o => o.ToJson()));
        }

        IEnumerable<Obj> Scope(Req r, JObject c)
        {
            var id = S(c["id"]);
            var types = Strs(c["type"]);
            return m_Objects.Values.Where(o => o.Project == r.Project && (id == null || o.Under(id)) && o.Of(types)).ToList();
        }

        static bool Test(JToken have, JToken want)
        {
            var h = (have as JValue)?.Value?.ToString();
            if (want is JObject range)
                return h != null && (S(range["$gte"]) is var lo && (lo == null || string.CompareOrdinal(h, lo) >= 0))
                       && (S(range["$lte"]) is var hi && (hi == null || string.CompareOrdinal(h, hi) <= 0));
            if (want is JArray any) return any.Any(w => (string)w == h);
            return (string)want == h;
        }

        /// <summary>Objects under id of the given types with no relation in the graph; side 1 = as from, 2 = as to, else either.</summary>
        object Outside(Req r)
        {
            var c = Crit(r);
            var graph = S(c["graphId"]) ?? Graph(r.Project, S(c["graphType"]), null);
            var type = S(c["relType"]);
            var side = (int?)c["side"] ?? -1;
            var rels = m_Relations.Where(x => x.Graph == graph && (type == null || x.Type == type)).ToList();
            return List(Scope(r, c).Where(o => !rels.Any(x => (side != 2 && x.From == o.Id) || (side != 1 && x.To == o.Id))).Select(o => o.ToJson()));
        }

        /// <summary>Merges infos per id; relation.link sets or (null) clears the FM link of that id.</summary>
        object Update(Req r)
        {
            var missing = new List<string>();
            foreach (var c in Criteria(r.Body))
            {
                var id = S(c["id"]);
                var o = Find(id);
                if (o != null) Merge(o.Infos, c["infos"] as JObject);
                if (c["relation"] is JObject rel && rel.ContainsKey("link"))
                {
                    if (m_Fms.TryGetValue(id ?? "", out var fm)) fm["EquipmentId"] = rel["link"].DeepClone();
                    Link(id, S(rel["link"]));
                }
                else if (o == null) missing.Add(id);
            }
            return missing.Count == 0 ? Ok() : Fail("no such object: " + string.Join(",", missing));
        }

        /// <summary>Makes equipId the one object linked to fmId (none when equipId is null).</summary>
        void Link(string fmId, string equipId)
        {
            if (fmId == null) return;
            foreach (var o in m_Objects.Values.Where(o => o.LinkId == fmId && o.Id != equipId)) o.LinkId = null;
            if (equipId != null)
                foreach (var fm in m_Fms.Values.Where(f => (string)f["EquipmentId"] == equipId && (string)f["FmId"] != fmId)) fm["EquipmentId"] = null;
            var e = Find(equipId);
            if (e != null) e.LinkId = fmId;
        }

        /// <summary>Equipment, parts and beacons placed on the floor.</summary>
        object FloorQuery(Req r)
        {
            var floor = S(r.Body["floor_id"]);
            var types = (Strs(r.Body["type"]) ?? new string[0]).Intersect(new[] { "Eq", "Ec", "VOBc" }).ToArray();
            return List(m_Objects.Values.Where(o => o.Project == r.Project && o.Floor == floor && o.Of(types)).Select(o => o.ToJson()));
        }

        List<string> Graphs(string project, string type) =>
            m_Graphs.TryGetValue(project + "|" + type, out var l) ? l : m_Graphs[project + "|" + type] = new List<string>();

        /// <summary>The current graph instance of the type: made when asked to (create) or when there is none (get); null: look only.</summary>
        string Graph(string project, string type, bool? create)
        {
            if (type == null) throw new ArgumentException("graph_type is missing");
            var l = Graphs(project, type);
            if (create == true || (create == false && l.Count == 0)) l.Add("Gr" + Guid.NewGuid().ToString("N"));
            return l.LastOrDefault();
        }

        IEnumerable<Rel> Relations(string project, JObject c)
        {
            var want = RelFields.Where(f => S(c[f]) != null).ToDictionary(f => f, f => S(c[f]));
            return m_Relations.Where(x => x.Project == project && want.All(w => Field(x, w.Key) == w.Value)).ToList();
        }

        static string Field(Rel x, string f) => f == "from_id" ? x.From : f == "to_id" ? x.To : f == "graph_id" ? x.Graph : x.Type;

        object AddRelations(Req r)
        {
            foreach (var c in Criteria(r.Body))
            {
                if (S(c["from_id"]) == null || S(c["to_id"]) == null || S(c["graph_id"]) == null) return Fail("from_id, to_id and graph_id are required");
                if (!Relations(r.Project, c).Any(x => x.Type == S(c["rel_type"])))
                    m_Relations.Add(new Rel { Project = r.Project, From = S(c["from_id"]), To = S(c["to_id"]), Graph = S(c["graph_id"]), Type = S(c["rel_type"]) });
            }
            return Ok();
        }

        object DeleteRelations(Req r)
        {
            var crits = Criteria(r.Body).ToList();
            if (crits.Any(c => RelFields.All(f => S(c[f]) == null))) return Fail("an empty criteria would delete every relation");
            foreach (var x in crits.SelectMany(c => Relations(r.Project, c)).ToList()) m_Relations.Remove(x);
            return Ok();
        }
    }
}
