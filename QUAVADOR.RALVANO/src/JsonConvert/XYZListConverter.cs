/*
 * Json.NET converter for List<XYZ> that hands each point to XYZConvert through a freshly created
 * serializer.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace QUAVADOR.RALVANO.JsonConvert
{
    public class XYZListConverter : JsonConverter
    {
        /// <summary>
        /// A null value is written as JSON null and a List&lt;XYZ&gt; is written with XYZConvert.
        /// Any other value falls back to default serialization with no custom converters.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else if (value is List<XYZ> temp)
            {
                JsonSerializer Serializer = new JsonSerializer();
                Serializer.Converters.Add(new XYZConvert());
                var data = JToken.FromObject(value, Serializer);
#pragma warning disable CS0618 // 类型或成员已过时
                data.WriteTo(writer);
#pragma warning restore CS0618 // 类型或成员已过时
            }
            else
            {
                var data = JToken.FromObject(value);
#pragma warning disable CS0618 // 类型或成员已过时
                data.WriteTo(writer);
#pragma warning restore CS0618 // 类型或成员已过时
            }
        }

        /// <summary>
        /// Reads the list with XYZConvert; any exception during reading gives an empty list instead
        /// of failing the outer deserialization.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            try
            {
                JsonSerializer Serializer = new JsonSerializer();
                Serializer.Converters.Add(new XYZConvert());
                var data = Serializer.Deserialize(reader, typeof(List<XYZ>)) as List<XYZ>;
                return data;
            }
            catch (Exception e)
            {
                return new List<XYZ>();
            }
        }

        /// <summary>
        /// Only the exact List&lt;XYZ&gt; type is claimed, not derived types or other collection
        /// types.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(List<XYZ>);
        }
    }
}
