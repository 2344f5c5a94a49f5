// Stands in for the data-platform backend: the vendor library (venders/…: manufacturers, sellers,
// maintainers, insurers, product types) and its project side (venders-dp/…: vendors' contacts in
// projects, supply contracts, insurance policies, the library's projects). Each is a collection of
// records kept as posted and queried by field; the seed brings the vendor reference data.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace RALVANO.Server
{
    public partial class BackendServer
    {
        // Collection route → the fields that identify a record: a saved record replaces the one
        // with the same values there.
        static readonly Dictionary<string, string[]> VenderKeys = new Dictionary<string, string[]>
        {
            ["venders/manufacturer"] = new[] { "VenderId" },
            ["venders/seller"] = new[] { "VenderId" },
            ["venders/maintainer"] = new[] { "VenderId" },
            ["venders/insurer"] = new[] { "VenderId" },
            ["venders/product"] = new[] { "ProductTypeId" },
            ["venders-dp/linker"] = new[] { "ProjectId", "Type", "VenderId" },
            ["venders-dp/contract"] = new[] { "ProjectId", "VenderId", "ContractId" },
            ["venders-dp/policy"] = new[] { "ProjectId", "VenderId", "ContranctId" },
            ["venders-dp/project"] = new[] { "ProjectId" },
        };

        readonly Dictionary<string, List<JObject>> m_Venders = VenderKeys.Keys.ToDictionary(k => k, k => new List<JObject>());

        /// <summary>
        /// GET {collection}/query?Field=value…: the records whose fields equal every value (names in
        /// any case, a missing field counts as ""; secret is checked as the project's password, not
        /// matched). POST {collection}/save: stores the record, Content is the record.
        /// </summary>
        IEnumerable<KeyValuePair<string, Func<Req, object>>> VenderRoutes()
        {
            var r = new Dictionary<string, Func<Req, object>>();
            foreach (var c in VenderKeys.Keys)
            {
                r[c + "/query"] = q => List(m_Venders[c]
                    .Where(x => q.Query.Where(f => f.Key != "secret").All(f => Field(x, f.Key) == f.Value))
                    .Select(x => x.DeepClone()));
                r[c + "/save"] = q => { SaveVender(c, q.Body); return Ok("Content", q.Body); };
            }
            r["venders-dp/project/sync"] = ProjectSync;
            return r;
        }

        static string Field(JObject record, string name) => (string)record.GetValue(name, StringComparison.OrdinalIgnoreCase) ?? "";

        void SaveVender(string collection, JObject record)
        {
            var keys = VenderKeys[collection];
            var missing = keys.FirstOrDefault(k => Field(record, k) == "");
            if (missing != null) throw new ArgumentException(missing + " is missing");
            m_Venders[collection].RemoveAll(x => keys.All(k => Field(x, k) == Field(record, k)));
            m_Venders[collection].Add((JObject)record.DeepClone());
        }

        /// <summary>Seed "venders": {"manufacturer": [records], "product": [...], "linker": [...], …}.</summary>
        void SeedVenders(JToken venders)
        {
            foreach (var c in Props(venders))
            {
                var collection = VenderKeys.Keys.Single(k => k.EndsWith("/" + c.Name));
                foreach (JObject record in Items(c.Value)) SaveVender(collection, record);
            }
        }

        /// <summary>Takes a project of the data platform into the vendor library's projects, with its ProjName.</summary>
        object ProjectSync(Req q)
        {
            var id = S(q.Body["ProjectId"]);
            if (id == null || !m_Projects.TryGetValue(id, out var p)) return Fail("no project " + id);
            SaveVender("venders-dp/project", new JObject { ["ProjectId"] = id, ["ProjectName"] = S(p["infos"]?["ProjName"]) ?? id });
            return Ok();
        }
    }
}
