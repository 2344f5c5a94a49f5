/*
 * Lets Json.NET read and write Revit XYZ points as objects with X, Y and Z fields.
 */
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QUAVADOR.DotNetUtils;
using QUAVADOR.DotNetUtils.Extend;
using System;

namespace QUAVADOR.RALVANO.JsonConvert
{
    public class XYZConvert : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            var xyz = value as XYZ;
            // A non-null value that is not an XYZ writes nothing.
            if (xyz == null)
                return;
            var xyzJson = new JObject();
            // Coordinates are rounded to 8 decimal places, so 1.123456789 is written as
            // 1.12345679.
            xyzJson.Add("X", Math.Round(xyz.X, 8));
            xyzJson.Add("Y", Math.Round(xyz.Y, 8));
            xyzJson.Add("Z", Math.Round(xyz.Z, 8));
            xyzJson.WriteTo(writer);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            JObject jsonObject = (JObject)serializer.Deserialize(reader, typeof(JObject));
            var x = jsonObject.GetValueEx("X").ToDouble();
            var y = jsonObject.GetValueEx("Y").ToDouble();
            var z = jsonObject.GetValueEx("Z").ToDouble();
            XYZ xyz = new XYZ(x, y, z);
            return xyz;
        }
        public override bool CanConvert(Type objectType)
        {
            // Matches only the exact XYZ type, not types derived from it.
            return objectType == typeof(XYZ);
        }
    }
}
