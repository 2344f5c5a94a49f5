// Stands in for the data-platform backend: reference data from the seed, per-floor version and lock,
// the image/file service (blobs per system id and key) and the phone-code sign-in service.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace RALVANO.Server
{
    public partial class BackendServer
    {
        readonly Dictionary<string, JToken> m_Dicts = new Dictionary<string, JToken>();
        readonly Dictionary<string, JToken> m_InfoCodes = new Dictionary<string, JToken>();
        readonly List<JObject> m_QRCodes = new List<JObject>();
        readonly Dictionary<string, JObject> m_Versions = new Dictionary<string, JObject>();
        readonly Dictionary<string, JObject> m_Locks = new Dictionary<string, JObject>();
        readonly Dictionary<string, byte[]> m_Blobs = new Dictionary<string, byte[]>();
        readonly Dictionary<string, JObject> m_Persons = new Dictionary<string, JObject>();
        readonly Dictionary<string, string> m_Codes = new Dictionary<string, string>();
        readonly Random m_Random = new Random();

        IEnumerable<KeyValuePair<string, Func<Req, object>>> ServiceRoutes()
        {
            const string img = "image-service/common/";
            var r = new Dictionary<string, Func<Req, object>>
            {
                // reference data
                ["dict/query"] = q => Content(m_Dicts, q.Tail),
                ["infocode/business_space_type/query"] = q => Content(m_Dicts, "business_space_type"),
                ["service/dict/infocode_query"] = q => List(Items(m_InfoCodes.TryGetValue(S(q.Body["Code"]) ?? "", out var t) ? t : null).Select(x => x.DeepClone())),
                ["qrcode/restQRCodeService/queryQRCodeByFmIds"] = q => List(m_QRCodes.Where(c => (Strs(q.Body["fmIds"]) ?? new string[0]).Contains((string)c["fmId"])
                    && (S(q.Body["valid"]) == null || c["valid"] == null || (string)c["valid"] == S(q.Body["valid"]))).Select(c => c.DeepClone())),
                ["mng/project/query"] = q => List(m_Projects.TryGetValue(q.Q("projectId") ?? "", out var p) ? new[] { p.DeepClone() } : new JToken[0]),
                // per-floor version and lock
                ["version/get"] = q => Floor(m_Versions, q) ?? Ok("version", 0, "md5", ""),
                ["version/update"] = q => { m_Versions[S(q.Body["floorId"])] = Ok("version", int.Parse((string)q.Body["version"]), "md5", S(q.Body["md5"]) ?? ""); return Ok(); },
                ["version/delete"] = q => { m_Versions.Remove(S(q.Body["floorId"]) ?? ""); return Ok(); },
                ["lock/get"] = q => Floor(m_Locks, q) ?? Ok("name", "", "phoneNum", ""),
                ["lock/lock"] = q => Lock(q, true),
                ["lock/unlock"] = q => Lock(q, false),
                // image/file service
                [img + "file_upload"] = Upload,
                [img + "image_upload"] = Upload,
                [img + "file_get"] = q => Blob(q, q.Tail),
                [img + "image_get"] = q => Blob(q, q.Q("key")),
                [img + "files_delete"] = DeleteBlobs,
                [img + "images_delete"] = DeleteBlobs,
                [img + "files_list"] = q => List(m_Blobs.Keys.Where(k => k.StartsWith(q.Q("systemId") + "|" + (S(q.Body["prefix"]) ?? ""))).Select(k => (JToken)k.Substring(k.IndexOf('|') + 1))),
                // sign-in (the old API: lower-case result and a message)
                ["business-os/project/person/sendCode"] = SendCode,
                ["business-os/project/person/verifyCode"] = VerifyCode,
                ["business-os/project/person/query_permission"] = q =>
                    Person(q) is JObject p && p["permissions"]?[S(q.Body["projectId"]) ?? ""] is JArray menus
                        ? Old(true, "", "content", menus.DeepClone()) : Old(false, "no permission for this project"),
            };
            return r;
        }

        static JObject Content(Dictionary<string, JToken> table, string name)
        {
            if (name == null || !table.TryGetValue(name, out var t)) return Fail("dictionary not loaded: " + name);
            if (t is JArray a) return List(a.Select(x => x.DeepClone()));
            var o = Ok();
            o["Content"] = t.DeepClone();
            return o;
        }

        static JObject Floor(Dictionary<string, JObject> table, Req q) =>
            table.TryGetValue(S(q.Body["floorId"]) ?? "", out var o) ? (JObject)o.DeepClone() : null;

        /// <summary>Locks (or unlocks) the floor for the phone; a floor held by another phone fails with the holder.</summary>
        object Lock(Req q, bool take)
        {
            var floor = S(q.Body["floorId"]) ?? throw new ArgumentException("floorId is missing");
            var phone = S(q.Body["phoneNum"]);
            if (m_Locks.TryGetValue(floor, out var held) && (string)held["phoneNum"] != phone)
            {
                var f = Fail("floor is locked by " + held["name"]);
                f["name"] = held["name"];
                f["phoneNum"] = held["phoneNum"];
                return f;
            }
            if (!take) m_Locks.Remove(floor);
            else
            {
                var l = Ok("name", m_Persons.TryGetValue(phone ?? "", out var p) ? (string)p["name"] : "");
                foreach (var x in q.Body.Properties()) l[x.Name] = x.Value.DeepClone();
                m_Locks[floor] = l;
            }
            return Ok();
        }

        object Upload(Req q)
        {
            var key = q.Q("key");
            if (string.IsNullOrEmpty(key)) return Fail("key is missing");
            m_Blobs[q.Q("systemId") + "|" + key] = q.Bytes;
            return Ok();
        }

        object Blob(Req q, string key) => m_Blobs.TryGetValue(q.Q("systemId") + "|" + key, out var b) ? b : null;

        object DeleteBlobs(Req q) =>
            List((Strs(q.Body["keys"]) ?? new string[0]).Where(k => m_Blobs.Remove(q.Q("systemId") + "|" + k)).Select(k => (JToken)k).ToList());

        static JObject Old(bool ok, string message, params object[] pairs)
        {
            var o = new JObject { ["result"] = ok ? "success" : "failure", ["message"] = message };
            for (var i = 0; i + 1 < pairs.Length; i += 2) o[(string)pairs[i]] = JToken.FromObject(pairs[i + 1]);
            return o;
        }

        JObject Person(Req q) => m_Persons.TryGetValue(S(q.Body["phone"]) ?? "", out var p) ? p : null;

        /// <summary>Makes a six-digit code for a known phone; the console and GET stub/code?phone= show it.</summary>
        object SendCode(Req q)
        {
            if (Person(q) == null) return Old(false, "phone number is not registered");
            var phone = S(q.Body["phone"]);
            var code = m_Random.Next(0, 1000000).ToString("D6");
            m_Codes[phone] = code;
            Console.WriteLine("sign-in code for " + phone + ": " + code);
            return Old(true, "");
        }

        object VerifyCode(Req q)
        {
            var p = Person(q);
            var phone = S(q.Body["phone"]);
            if (p == null || phone == null || !m_Codes.TryGetValue(phone, out var code) || code != S(q.Body["code"])) return Old(false, "wrong code");
            m_Codes.Remove(phone);
            var person = new JObject { ["phone"] = phone, ["personId"] = p["personId"], ["name"] = p["name"] };
            var projects = new JArray(Props(p["permissions"]).Select(x => new JObject { ["projectId"] = x.Name }));
            return Old(true, "", "person", person, "projects", projects);
        }
    }
}
