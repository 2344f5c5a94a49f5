/*
 * Wraps an IParse<T,U> so that Parse never throws, and lets the wrapped parser be stored in XML by
 * its type name. WriteXml writes the full name of the parser's runtime type as element text.
 * ReadXml reads that name back, creates an instance through a public parameterless constructor and
 * keeps it. A proxy with no parser, or whose parser throws, reports false.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;
using System.Reflection;

namespace WelraTec.Handle
{
    /// <summary>
    /// 具有Xml序列化能力的代理解析类
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <typeparam name="U"></typeparam>
    public class BaseParseProxy<T,U> : IParse<T,U>,IXmlSerializable
    {
        private IParse<T, U> m_Parse;

        /// <summary>
        /// Parameterless constructor needed by XmlSerializer; it leaves the parser null until
        /// ReadXml sets it.
        /// </summary>
        public BaseParseProxy()
        {
        }

        public BaseParseProxy(IParse<T, U> prase)
        {
            m_Parse = prase;
        }

        /// <summary>
        /// 数据处理
        /// </summary>
        /// <param name="target">目标元素</param>
        /// <param name="source">源元素</param>
        /// <returns>返回处理结果</returns>
        public virtual bool Parse(T target, U source)
        {
            bool result = false;
            try
            {
                if (m_Parse != null)
                {
                    result = m_Parse.Parse(target, source);
                }
                else
                {
                    result = false;
                }
            }
            catch (Exception)
            {
                // Exceptions from the wrapped parser are swallowed and reported as false.
                result = false;
            }
            return result;
        }

        public XmlSchema GetSchema()
        {
            return null;
        }
        
        public void ReadXml(System.Xml.XmlReader reader)
        {
            string typeName = "";
            typeName = reader.ReadString() ?? "";
            IParse<T,U> parse = null;
            try
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                // Every loaded assembly is searched for the type; a type that is not loaded, or has
                // no public parameterless constructor, leaves the parser null.
                parse = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).FirstOrDefault(t => t != null)?.Assembly.CreateInstance(typeName) as IParse<T, U>;
            }
            catch (Exception)
            {
            }
            // Runs after the try, so the reader moves past the end tag even when the type lookup
            // fails.
            reader.ReadEndElement();
            m_Parse = parse;
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            string typeName = "";
            if (m_Parse != null) typeName = m_Parse.GetType().FullName;
            // A proxy without a parser writes empty text.
            writer.WriteString(typeName);
        }
    }
}
