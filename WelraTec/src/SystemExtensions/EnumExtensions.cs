/*
 * Turns enum values into display text and back, using a member's DescriptionAttribute when it has
 * one and its name otherwise. GetDisplay maps one value to its text, GetEnumItems lists every
 * described member, and GetEnumItem finds the member matching a given text. EnumItem<T> pairs a
 * value with its text and compares by value only, so items that share a value but differ in text
 * are equal.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace WelraTec.SystemExtensions
{
    public static class EnumExtensions
    {
        /// <summary>
        /// 获取枚举的显示值或名称
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="t"></param>
        /// <returns></returns>
        public static string GetDisplay<T>(this T t) where T : struct
        {
            string strValue = t.ToString();
            // The field lookup uses the name from ToString, so a value with no single named
            // member, such as a combined flags value or an undefined number, gives that text.
            FieldInfo oFieldInfo = t.GetType().GetField(strValue);
            if (oFieldInfo == null) return strValue;
            object[] aDescriptionAttributes = oFieldInfo.GetCustomAttributes(typeof(DescriptionAttribute),
                                                                                false);
            // Only the first DescriptionAttribute found is used.
            if (aDescriptionAttributes.Length > 0)
            {
                DescriptionAttribute oDescriptionAttribute = aDescriptionAttributes[0] as DescriptionAttribute;
                if (oDescriptionAttribute != null)
                {
                    strValue = oDescriptionAttribute.Description;
                }
            }
            return strValue;
        }

        /// <summary>
        /// 获取枚举项集合
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static List<EnumItem<T>> GetEnumItems<T>() where T : struct
        {
            List<EnumItem<T>> enumItems = new List<EnumItem<T>>();
            var fields = typeof (T).GetFields();
            foreach (FieldInfo info in fields)
            {
                // GetFields also returns the enum's public instance value__ field, whose type is
                // the underlying integer, so this test keeps only the declared members.
                if (info.FieldType == typeof (T))
                {
                    object[] aDescriptionAttributes = info.GetCustomAttributes(typeof (DescriptionAttribute),
                                                                                false);
                    if (aDescriptionAttributes != null) //如果含有描述属性
                    {
                        if (aDescriptionAttributes.Length > 0) //如果获得的属性个数大于0
                        {
                            DescriptionAttribute oDescriptionAttribute = aDescriptionAttributes[0] as DescriptionAttribute;
                            // Members without a description are left out of the list.
                            if (oDescriptionAttribute != null)
                            {
                                // For a static field the argument passed to GetValue is ignored,
                                // so this reads the member's own value.
                                T t =
                                    (T) Convert.ChangeType(info.GetValue(info), info.FieldType);
                                enumItems.Add(new EnumItem<T>(t,
                                                              oDescriptionAttribute.Description));
                            }
                        }
                    }
                }
            }
            return enumItems;
        }

        /// <summary>
        /// 获取枚举项
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="display"></param>
        /// <returns></returns>
        public static EnumItem<T> GetEnumItem<T>(string display) where T : struct
        {
            var fields = typeof(T).GetFields();
            foreach (FieldInfo info in fields)
            {
                if (info.FieldType == typeof(T))
                {
                    object[] aDescriptionAttributes = info.GetCustomAttributes(typeof(DescriptionAttribute),
                                                                                false);
                    if (aDescriptionAttributes != null) //如果含有描述属性
                    {
                        if (aDescriptionAttributes.Length > 0) //如果获得的属性个数大于0
                        {
                            DescriptionAttribute oDescriptionAttribute = aDescriptionAttributes[0] as DescriptionAttribute;
                            // A member with a description is matched only by that description,
                            // never by its name.
                            if (oDescriptionAttribute != null && oDescriptionAttribute.Description == display)
                            {
                                T t =
                                    (T)Convert.ChangeType(info.GetValue(info), info.FieldType);
                                return new EnumItem<T>(t,oDescriptionAttribute.Description);
                            }
                        }
                        else
                        {
                            // A member without a description is matched by its name.
                            if (info.Name == display)
                            {
                                T t =
                                    (T)Convert.ChangeType(info.GetValue(info), info.FieldType);
                                return new EnumItem<T>(t, display);
                            }
                        }
                    }
                }
            }
            // Null when no member matches.
            return null;
        }
    }

    public class EnumItem<T> where T : struct
    {
        public EnumItem(T item)
        {
            m_Item = item;
            // The text comes from GetDisplay, so a flags combination or an undefined value shows
            // as its ToString text.
            m_Display = m_Item.GetDisplay();
        }

        public EnumItem(T item, string display)
        {
            m_Item = item;
            m_Display = display;
        }

        public EnumItem(string display)
        {
            // The text must match a member as GetEnumItem matches it; otherwise GetEnumItem
            // returns null and reading Item throws NullReferenceException.
            m_Item = EnumExtensions.GetEnumItem<T>(display).Item;
            m_Display = display;
        }

        private T m_Item;

        public T Item
        {
            get { return m_Item; }
            set { m_Item = value; }
        }

        private string m_Display;

        public string Display
        {
            get { return m_Display; }
            set { m_Display = value; }
        }

        public override bool Equals(object obj)
        {
            bool re = false;
            if (obj == null) return re;
            // Two items are equal only if they have exactly the same runtime type and hold equal
            // values. Display is ignored, so the same value with different texts compares equal.
            if (this.GetType() == obj.GetType())
            {
                re = Item.Equals(((EnumItem<T>) obj).Item);
            }
            return re;
        }

        public override int GetHashCode()
        {
            // Hashes the value alone, in step with Equals.
            return m_Item.GetHashCode();
        }
    }
}
