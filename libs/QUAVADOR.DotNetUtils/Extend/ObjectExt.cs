using System;
using System.Reflection;

namespace QUAVADOR.DotNetUtils.Extend
{
    public static class ObjectExt
    {
        /// <summary>
        /// The text of the value as a whole number; 0 when it is none.
        /// </summary>
        public static int ToInt(this object value)
        {
            int.TryParse(value?.ToString(), out int result);
            return result;
        }

        /// <summary>
        /// Sets each public writable property of the target from the text that getValue reads out of
        /// the source under the property's name; empty texts and texts that do not convert are skipped.
        /// </summary>
        public static void ReflectSetPropertyValue<T>(this T target, object source, Func<object, string, string> getValue)
        {
            foreach (var property in target.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!property.CanWrite || property.GetIndexParameters().Length > 0) continue;
                var text = getValue(source, property.Name);
                if (string.IsNullOrEmpty(text)) continue;
                try
                {
                    var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                    object value = type.IsEnum ? Enum.Parse(type, text, true) : Convert.ChangeType(text, type);
                    property.SetValue(target, value);
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
