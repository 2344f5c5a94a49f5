using System.Xml;
using System;

namespace WelraTec.SystemExtensions
{
    /// <summary>
    /// Xml属性扩展类
    /// </summary>
    public static class XmlAttributeExtensions
    {
        /// <summary>
        ///  指定属性的值
        /// </summary>
        /// <param name="attributes">属性集合</param>
        /// <param name="name">属性集合中的属性名称</param>
        /// <returns>返回对应属性的值，如果属性名称不存在，返回空字符串</returns>
        public static String GetAttributeValue(this XmlAttributeCollection attributes, String name)
        {
            if (attributes == null) return ""; //如果Xml属性集为空值，直接返回空值
            if (String.IsNullOrWhiteSpace(name)) return ""; //如果属性名称为空，直接返回空值
            // The indexer returns null for a missing name, which is turned into "" below.
            XmlAttribute xml = attributes[name]; //获取属性信息
            if (xml == null) return ""; //如果获取的属性为空值，则直接返回空值

            return xml.Value; //返回属性值
        }
    }

}
