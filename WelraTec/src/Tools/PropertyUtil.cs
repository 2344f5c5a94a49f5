/*
 * Gets a property's name from a lambda such as () => obj.Title, and that property's Description
 * attribute text from a given type.
 */
using System;
using System.Reflection;

namespace WelraTec.Tools
{
    public static class PropertyUtil
    {
        public static String PropertyName<T>(System.Linq.Expressions.Expression<Func<T>> propertyExpression)
        {
            String name = null;
            if (propertyExpression != null)
            {
                // Only a direct member-access body works. A body wrapped in a conversion, such as
                // a value-type member in Func<object>, yields null.
                var member = propertyExpression.Body as System.Linq.Expressions.MemberExpression;
                if (member != null) name = member.Member.Name;
            }
            return name;
        }

        public static string PropertyDescription<T>(this Type type, System.Linq.Expressions.Expression<Func<T>> propertyExpression)
        {
            var name = PropertyName(propertyExpression);

            if (name != null)
            {
                PropertyInfo p = type.GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (p != null)
                {
                    // The attribute is read from the property found on the supplied type. Without
                    // a Description attribute the property name is returned, and a null name stays
                    // null.
                    object[] obj = p.GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
                    if (obj.Length > 0)
                    {
                        var des = obj[0] as System.ComponentModel.DescriptionAttribute;
                        if (des != null)
                        {
                            name = des.Description;
                        }
                    }
                }
            }


            return name;
        }
    }
}
