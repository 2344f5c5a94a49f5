using System;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace QUAVADOR.DotNetUtils
{
    public static class StringExt
    {
        public static bool IsNullOrEmpty(this string str)
        {
            return string.IsNullOrEmpty(str);
        }

        public static bool IsNotNullEmpty(this string str)
        {
            return !string.IsNullOrEmpty(str);
        }

        /// <summary>
        /// A value counts as empty when it is null or its text is empty.
        /// </summary>
        public static bool IsNullOrEmpty(this object value)
        {
            return string.IsNullOrEmpty(value?.ToString());
        }

        public static bool IsNotNullEmpty(this object value)
        {
            return !IsNullOrEmpty(value);
        }

        /// <summary>
        /// 0 when the text is no whole number.
        /// </summary>
        public static int ToInt(this string str)
        {
            int.TryParse(str, out int result);
            return result;
        }

        /// <summary>
        /// 0 when the text is no number.
        /// </summary>
        public static double ToDouble(this string str)
        {
            double.TryParse(str, out double result);
            return result;
        }

        /// <summary>
        /// "True"/"False" in any case; false for anything else.
        /// </summary>
        public static bool ToBool(this string str)
        {
            bool.TryParse(str, out bool result);
            return result;
        }

        /// <summary>
        /// MD5 of the UTF-8 bytes as 32 lower-case hex digits.
        /// </summary>
        public static string ToMD5(this string str)
        {
            using (var md5 = MD5.Create())
            {
                var bytes = md5.ComputeHash(Encoding.UTF8.GetBytes(str ?? string.Empty));
                var sb = new StringBuilder();
                foreach (var b in bytes) sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }

        /// <summary>
        /// Throws when the text is no JSON of that shape.
        /// </summary>
        public static T JsonToObject<T>(this string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
