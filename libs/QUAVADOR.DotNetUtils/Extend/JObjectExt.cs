using System;
using Newtonsoft.Json.Linq;

namespace QUAVADOR.DotNetUtils.Extend
{
    public static class JObjectExt
    {
        /// <summary>
        /// The value under the key as text; null when the object or the key is missing.
        /// </summary>
        public static string GetValueEx(this JObject jObject, string key)
        {
            if (jObject == null || key == null) return null;
            return jObject.TryGetValue(key, out JToken token) ? token?.ToString() : null;
        }

        /// <summary>
        /// True when the object has the key with a value that is not null.
        /// </summary>
        public static bool IsContainKeyEx(this JObject jObject, string key)
        {
            if (jObject == null || key == null) return false;
            return jObject.TryGetValue(key, out JToken token) && token != null && token.Type != JTokenType.Null;
        }

        /// <summary>
        /// A copy of the first object with the properties of the second added or replaced.
        /// </summary>
        public static JObject Merge(JObject first, JObject second)
        {
            var result = first == null ? new JObject() : (JObject)first.DeepClone();
            if (second != null)
            {
                foreach (var property in second.Properties())
                    result[property.Name] = property.Value.DeepClone();
            }
            return result;
        }

        /// <summary>
        /// The object converted to the type; null when it does not convert.
        /// </summary>
        public static object ConvertToInstance(this JObject jObject, Type type)
        {
            try
            {
                return jObject?.ToObject(type);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// A platform object ({"id":..,"infos":{code:value}}) as T, whose properties are its info points;
        /// an object without infos is read as it is.
        /// </summary>
        public static T Create<T>(this JObject jObject)
        {
            return jObject == null ? default(T) : ((jObject["infos"] as JObject) ?? jObject).ToObject<T>();
        }
    }
}
