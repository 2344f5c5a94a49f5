/*
 * Parses an equipment family from its JSON text into a family code and name plus a list of
 * equipment classes, so that a class code can be looked up to get its name.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace QUAVADOR.RALVANO.Model
{
    /// <summary>
    /// 设备族：{"code":族编码,"name":族名称,"content":[{"code":设备类编码,"name":设备类名称}]}
    /// </summary>
    public class MEquipmentFamily
    {
        public MEquipmentFamily(string json)
        {
            // JObject.Parse throws on text that is not a JSON object; the constructor does not
            // catch this.
            var jObject = JObject.Parse(json);
            Code = (string)jObject["code"];
            Name = (string)jObject["name"];
            // A missing "content" key, or one that is not an array, gives an empty list rather
            // than null, so GetEquipClassName can always search it.
            EquipmentTypes = (jObject["content"] as JArray ?? new JArray())
                .Select(t => new EquipmentType { Code = (string)t["code"], Name = (string)t["name"] }).ToList();
        }

        public string Code { get; set; }

        public string Name { get; set; }

        public List<EquipmentType> EquipmentTypes { get; set; }

        /// <summary>
        /// 设备类编码对应的名称，没有时为空
        /// </summary>
        public string GetEquipClassName(string classCode)
        {
            // Returns the first class whose code matches; with no match, or when the match has no
            // name, the result is null.
            return EquipmentTypes.FirstOrDefault(t => t.Code == classCode)?.Name;
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// One equipment class inside a family: its code and display name.
    /// </summary>
    public class EquipmentType
    {
        public string Code { get; set; }

        public string Name { get; set; }
    }
}
