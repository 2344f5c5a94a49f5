/*
 * Describes a named parameter with its type and default value, builds its per-owner key from the
 * owner type's full name, and checks candidate values against the type.
 */
using System;

namespace WelraTec.Data
{
    /// <summary>
    /// ParameterOwnerObject的参数定义：名称、类型和默认值
    /// </summary>
    public class ParameterProperty
    {
        public ParameterProperty(string name, Type propertyType, object defaultValue = null)
        {
            Name = name;
            PropertyType = propertyType;
            DefaultValue = defaultValue;
        }

        public string Name { get; private set; }

        public Type PropertyType { get; private set; }

        public object DefaultValue { get; private set; }

        /// <summary>
        /// 属性在某一所有者类型上的键
        /// </summary>
        public string CreateKey(Type ownerType)
        {
            // Example: Name "Width" on owner type A.B gives "A.B.Width".
            return ownerType.FullName + "." + Name;
        }

        /// <summary>
        /// 值为null时，类型须可为null；否则值须是该类型的实例
        /// </summary>
        public bool IsValidValue(object value)
        {
            // Null fits reference types and Nullable<T>: for int, null is rejected, while int?
            // accepts it.
            if (value == null)
                return !PropertyType.IsValueType || Nullable.GetUnderlyingType(PropertyType) != null;
            return PropertyType.IsInstanceOfType(value);
        }

        /// <summary>
        /// 所有者未设置值时的默认值
        /// </summary>
        public static bool GetValue(ParameterProperty property, Type ownerType, out object value)
        {
            // The owner type is not consulted; every call yields the default value and returns
            // true.
            value = property.DefaultValue;
            return true;
        }
    }
}
