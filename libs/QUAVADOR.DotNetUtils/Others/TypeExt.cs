using System;
using System.Linq;

namespace QUAVADOR.DotNetUtils.Others
{
    public static class TypeExt
    {
        /// <summary>
        /// The first attribute of that kind on the type, or null.
        /// </summary>
        public static T GetAttribute<T>(this Type type) where T : Attribute
        {
            return type.GetCustomAttributes(typeof(T), true).OfType<T>().FirstOrDefault();
        }
    }
}
