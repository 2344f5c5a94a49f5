/*
 * Reflection helpers. One reads a value along a dotted property path with optional bracketed
 * indexes; the other copies property values from one object onto another of the same or a derived
 * type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace WelraTec.Tools
{
    public static class ObjectUtil
    {
        /// <summary>
        /// Example path "Orders[2].Lines[0][1].Name": each dot-separated level reads a property,
        /// and each bracket pair then indexes into the value just read. An empty path returns the
        /// item itself, and a null value midway returns null. A property name that is not found
        /// returns the object reached so far rather than null.
        /// </summary>
        public static object GetPropertyValue(object item, string propertyPath)
        {
            if (string.IsNullOrEmpty(propertyPath))
                return item;
            // split property path into levels (e.g. "property1.property2" -> property1, property2)
            string[] levels = propertyPath.Split('.');
            int levelsCount = levels.Count();
            for (int i = 0; i < levelsCount; i++)
            {
                if (item == null)
                    return item;

                // Properties are looked up on the runtime type with GetProperty's default binding,
                // so only public members are found.
                Type instanceType = item.GetType();
                string levelString = levels[i];

                // check if this level is an array or collection
                int idx = levelString.IndexOf('[');
                if (idx > -1)
                {
                    // get the real property name of the property (property1[0] -> property1)
                    string propertyName = levelString.Substring(0, idx);
                    string arrayPart = levelString.Substring(idx);

                    // get indexes of the surrounding brackets
                    string pattern = @"(\[.*?\])";
                    // Lazy match of each bracket pair; "a[1][2]" yields the indexes "1" and "2" in
                    // order.
                    Regex r = new Regex(pattern, RegexOptions.IgnoreCase);
                    MatchCollection indexes = r.Matches(arrayPart);
                    List<string> indexers = new List<string>();

                    foreach (Match index in indexes)
                    {
                        string indx = index.Value.Trim('[', ']');
                        indexers.Add(indx);
                    }

                    // get the property info
                    PropertyInfo propInfo = instanceType.GetProperty(propertyName);
                    if (propInfo == null)
                        return item;

                    try
                    {
                        // retrieve value
                        item = propInfo.GetValue(item, null);
                        foreach (string index in indexers)
                        {
                            if (item == null)
                                return null;
                            // Indexes must be integers; any other text makes int.Parse throw, and
                            // the catch below rethrows it to the caller.
                            int indx = int.Parse(index);
                            // Arrays, then IList, then any IEnumerable are tried in that order. A
                            // value that is none of these is left unchanged, and the next index is
                            // applied to it.
                            if (item.GetType().IsArray)
                            {
                                Array arr = item as Array;
                                item = arr.GetValue(indx);
                                continue;

                            }

                            if (item is IList)
                            {
                                IList il = item as IList;
                                item = il[indx];
                                continue;
                            }

                            if (item is IEnumerable)
                            {
                                IEnumerable ie = item as IEnumerable;
                                IEnumerator ier = ie.GetEnumerator();
                                int j = 0;
                                // Other sequences are walked from the start. If the index is past
                                // the end, item keeps the sequence itself.
                                while (ier.MoveNext())
                                {
                                    if (j++ == indx)
                                    {
                                        item = ier.Current;
                                        break;
                                    }
                                }
                                continue;
                            }


                        }


                    }
                    catch (Exception)
                    {
                        throw;
                    }


                }
                else
                {

                    // get the property info
                    PropertyInfo propInfo = instanceType.GetProperty(levelString);
                    if (propInfo == null)
                        return item;


                    // retrieve value
                    item = propInfo.GetValue(item, null);
                }

            }
            return item;
        }

        /// <summary>
        /// Auto copy value from an existing instance to new instance of the same type or a child type
        /// </summary>
        public static void AutoCopy<TParent, TChild>(TParent parent, TChild child) where TChild : TParent, new()
        {
            Type type = typeof(TParent);

            // Properties are taken from TParent, so members that only TChild adds are not copied.
            // Both public and non-public ones are included.
            var pI = type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

            foreach (var p in pI)
            {
                if (p.CanRead && p.CanWrite)
                {
                    // Values are assigned as they are, so reference-type properties end up shared
                    // between both objects.
                    p.SetValue(child, p.GetValue(parent, null), null);
                }
            }
        }
    }
}
