/*
 * Deep, reflection-based structural equality. AdvancedEquals walks two objects' properties,
 * recursing into nested objects and comparing enumerables element by element. Values for which
 * IsSystemBasicType is true, or whose runtime type declares its own Equals(object), are compared
 * with Equals. EqualitySetting chooses which properties take part through a predicate and can cap
 * the recursion depth. A per-thread list of pairs under comparison lets cyclic object graphs
 * terminate.
 */
using WelraTec.SystemExtensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace WelraTec.Tools
{

    /// <summary>
    /// Marker attribute; the parameterless AdvancedEquals overload compares only properties that
    /// carry it.
    /// </summary>
    public class EqualOpAttribute : Attribute
    {
        public EqualOpAttribute()
        {

        }
    }

    public class EqualitySetting
    {

        public EqualitySetting()
        {
            // MaxLevel 0 means no depth limit. With a positive value, anything deeper than that
            // level counts as equal.
            MaxLevel = 0;
        }

        public int MaxLevel { get; set; }
        /// <summary>
        /// Null compares every property; each Set...Filter method replaces any earlier predicate.
        /// </summary>
        public Predicate<PropertyInfo> Filter { get; set; }

        public void SetAttributeFilter()
        {
            Filter = p =>
            {
                var att = p.GetCustomAttributes(typeof(EqualOpAttribute), true) as EqualOpAttribute[];
                return att != null && att.Any();
            };
        }

        public void SetNamesFilter(List<string> names)
        {
            Filter = p =>
            {
                // The lambda captures the list itself, so later changes to it change which
                // properties are compared.
                return names.Any(c => c == p.Name);
            };
        }

        public void SetNoNamesFilter(List<string> names)
        {
            Filter = p =>
            {
                // An empty list excludes nothing, so every property is compared.
                return names.All(c => c != p.Name);
            };
        }

        public static EqualitySetting CreateNoNames(List<string> names)
        {

            EqualitySetting d = new EqualitySetting();
            d.SetNoNamesFilter(names);
            return d;
        }
    }

    public static class EqualityUtil
    {
        /// <summary>
        /// ThreadStatic gives each thread its own list, so comparisons on different threads never
        /// see each other's pairs. The list is created lazily because a static field initializer
        /// would run only for the first thread.
        /// </summary>
        [ThreadStatic]
        static List<KeyValuePair<object, object>> inProgress;

        private static bool CompareInProgress(object obj1, object obj2, Func<bool> compare)
        {
            if (inProgress == null)
            {
                inProgress = new List<KeyValuePair<object, object>>();
            }
            // A pair already being compared further up counts as equal here, so cycles end.
            if (inProgress.Any(c => ReferenceEquals(c.Key, obj1) && ReferenceEquals(c.Value, obj2)))
            {
                return true;
            }
            inProgress.Add(new KeyValuePair<object, object>(obj1, obj2));
            try
            {
                return compare();
            }
            finally
            {
                // Nested calls finish before their caller, so the last entry is always the pair
                // added just above.
                inProgress.RemoveAt(inProgress.Count - 1);
            }
        }

        public static bool AdvancedEquals<T>(this T obj1, T obj2)
        {
            EqualitySetting s = new EqualitySetting();
            // Without explicit settings only properties marked with EqualOpAttribute are compared.
            // A non-collection type with no marked properties therefore compares equal to any
            // other instance of the same type.
            s.SetAttributeFilter();

            return obj1.AdvancedEquals(obj2, s);
        }

        public static bool AdvancedEquals<T>(this T obj1, T obj2, EqualitySetting setting)
        {
            return CompareInProgress(obj1, obj2, () => AdvancedEquals(obj1, obj2, setting, 1));
        }

        static bool AdvancedEquals<T>(this T obj1, T obj2, EqualitySetting setting, int level)
        {
            // Example: with MaxLevel 2, the top objects are level 1 and their property values
            // level 2. Values one step further down return true without inspection.
            if (setting.MaxLevel > 0 && level > setting.MaxLevel)
            {
                return true;
            }

            var type = obj1.GetType();
            // Exact runtime types must match, so a base-class instance and a derived one are
            // unequal even with identical values.
            if (type != obj2.GetType())
            {
                return false;
            }

            //基本类型直接比较
            if (type.IsSystemBasicType())
            {
                return obj1.Equals(obj2);
            }
            if (obj1 is System.Collections.IEnumerable e1)
            {
                var l1 = e1.Cast<object>().ToList(); var l2 = ((System.Collections.IEnumerable)obj2).Cast<object>().ToList();
                // Elements are matched by position, so the same items in another order are
                // unequal. Two nulls match; a single null does not.
                return l1.Count == l2.Count && l1.Zip(l2, (a, b) => a == null ? b == null : b != null && a.AdvancedEquals(b, setting, level + 1)).All(r => r);
            }

            // Non-public instance properties are included along with public ones.
            var ps = type.GetProperties(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            foreach (var p in ps)
            {
                try
                {
                    // Any exception thrown inside this block is swallowed and that property is
                    // skipped as though equal. This includes exceptions from a getter or from an
                    // indexed property read without arguments.
                    var needEqual = setting.Filter == null || setting.Filter(p);
                    if (needEqual)
                    {
                        var valueObj1 = p.GetValue(obj1);
                        var valueObj2 = p.GetValue(obj2);

                        //都为空
                        if (valueObj1 == null && valueObj2 == null)
                        {
                            continue;
                        }

                        //任意一方为null，则不相同
                        if ((valueObj1 != null && valueObj2 == null) || (valueObj1 == null && valueObj2 != null))
                        {
                            return false;
                        }

                        var childType = valueObj1.GetType();

                        //基础类型直接比较
                        if (childType.IsSystemBasicType() && !valueObj1.Equals(valueObj2))
                        {
                            return false;
                        }
                        var euqlasMd = childType.GetMethod("Equals", new Type[] { typeof(object) });
                        // True only when the runtime type itself declares the override. A type
                        // that inherits an override from its base is recursed into instead.
                        var isOverEqualsMethod = euqlasMd.DeclaringType == childType;


                        if (isOverEqualsMethod)//重写了等于方法
                        {
                            if (!valueObj1.Equals(valueObj2))
                            {
                                return false;
                            }
                        }
                        else
                        {//下钻，比较子项
                            // Nested values go through CompareInProgress, so a pair already under
                            // comparison higher up returns true instead of recursing without end.
                            if (!CompareInProgress(valueObj1, valueObj2, () => valueObj1.AdvancedEquals(valueObj2, setting, level + 1)))
                            {
                                return false;
                            }

                        }

                    }

                }
                catch
                { }

            }
            return true;
        }
    }
}
