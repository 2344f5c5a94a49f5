/*
 * Fills selected properties when an object is constructed. The InitObejct constructor reflects
 * over the runtime type's public and non-public instance properties. For each class-typed,
 * non-abstract property marked with InitAttribute, it assigns an empty string or a new instance
 * from a public parameterless constructor. Because this runs in the base constructor, derived
 * field initializers have already run, but derived constructor bodies run afterwards and can
 * overwrite these values.
 */
using System;
using System.Linq;
using System.Reflection;

namespace WelraTec.Data
{
    /// <summary>
    /// 初始化特性，该特性是标记特性,当打上该特性时，默认的类型将会被初始化
    /// </summary>
    [System.AttributeUsage(AttributeTargets.Property)]
    public class InitAttribute : Attribute
    {
    }

    /// <summary>
    /// 初始化对象：当该对象初始化时，会根据属性对象有没有带上InitAttribute特性来进行初始化
    /// </summary>
    public class InitObejct
    {
        /// <summary>
        /// 构造初始化对象
        /// </summary>
        public InitObejct()
        {
            this.Init();
        }

        /// <summary>
        /// 初始化当前对象
        /// </summary>
        private void Init()
        {
            var curType = GetType();
            var props = curType.GetProperties(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
            foreach (var prop in props)
            {
                try
                {
                    // Value types and interfaces are both skipped here, because IsClass is false
                    // for each.
                    if (!prop.PropertyType.IsClass)
                    {
                        continue;
                    }
                    if (prop.PropertyType.IsAbstract)
                    {
                        continue;
                    }
                    var initAtts = prop.GetCustomAttributes(typeof(InitAttribute), true) as InitAttribute[];
                    if (initAtts.Any())
                    {
                        if (prop.PropertyType == typeof(string))
                        {
                            prop.SetValue(this, string.Empty);
                            continue;
                        }
                        // A type without a public parameterless constructor leaves the property
                        // untouched. A property without a setter makes SetValue throw, and the
                        // empty catch swallows that along with any constructor exception.
                        var constructInfo = prop.PropertyType.GetConstructor(new Type[] { });
                        if (constructInfo != null)
                        {
                            prop.SetValue(this, constructInfo.Invoke(null));
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
