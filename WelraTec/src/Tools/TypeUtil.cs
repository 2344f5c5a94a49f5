/*
 * Converts values between runtime types, yields a type's default value, and turns an enumerable
 * into a typed list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace WelraTec.Tools
{
    public class TypeUtil
    {

        /// <summary>
        /// Branch order decides the result: Nullable targets first, then null values, identical
        /// types, enums, other generic types, and Guid and Version from strings. Non-IConvertible
        /// values are returned unchanged, and everything else goes to Convert.ChangeType, which
        /// parses strings with the current culture. Example: ("5", typeof(int?)) gives boxed 5, and
        /// (null, typeof(int)) gives null, not 0.
        /// </summary>
        public static object ChangeType(object value, Type targetType)
        {

            if (targetType.IsGenericType && targetType.GetGenericTypeDefinition() == typeof(System.Nullable<>))
            {
                var nullableConverter = new NullableConverter(targetType);
                var underlyType = nullableConverter.UnderlyingType;
                return value == null ? null : Convert.ChangeType(value, underlyType);

            }
            else if (value == null && targetType.IsGenericType)
            {
                // A null value for a non-Nullable generic type produces a new instance from its
                // parameterless constructor, such as an empty List<string>.
                return Activator.CreateInstance(targetType);
            }
            else if (value == null)
            {
                return null;
            }
            else if (targetType == value.GetType())
            {
                return value;
            }
            else if (targetType.IsEnum)
            {
                if (value is string)
                {
                    // Enum names are matched case-sensitively; numbers are converted by value.
                    return Enum.Parse(targetType, value as string);
                }
                else
                {
                    return Enum.ToObject(targetType, value);
                }
            }
            else if (!targetType.IsInterface && targetType.IsGenericType)
            {
                // Converts the value to the first generic argument and passes it to a one-argument
                // constructor of the target type.
                Type innerType = targetType.GetGenericArguments()[0];
                object innerValue = ChangeType(value, innerType);
                return Activator.CreateInstance(targetType, new object[] { innerValue });
            }
            else if (value is string && targetType == typeof(Guid))
            {
                return new Guid(value as string);
            }
            else if (value is string && targetType == typeof(Version))
            {
                return new Version(value as string);
            }
            else if (!(value is IConvertible))
            {
                return value;
            }

            return Convert.ChangeType(value, targetType);
        }

        public static object DefaultValue(Type targetType)
        {
            // Value types give their zero-initialised instance, such as 0 or false; reference
            // types give null.
            return targetType.IsValueType ? Activator.CreateInstance(targetType) : null;
        }

        public static List<T> ConvertToList<T>(Object obj) {
            List<T> l = null;

            if (obj is IEnumerable) {
                var e = obj as IEnumerable;
                // Elements that are not T are dropped, so [1, "a", 2] with T int gives [1, 2].
                // Null or non-enumerable input gives an empty list.
                l = e.OfType<T>().ToList();
            }
            return l ?? new List<T>();
              
        }
    }
}
