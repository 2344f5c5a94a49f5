/*
 * Wraps an IValidate<T> so that both failed validation and exceptions come back as false, and lets
 * the validator survive XML serialization as its type name. WriteXml stores the full name of the
 * validator's runtime type. ReadXml looks that name up across all loaded assemblies and
 * instantiates it. The validator type therefore needs a public parameterless constructor and must
 * be loaded when the XML is read.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace WelraTec.Handle
{
    /// <summary>
    /// 基础的验证器代理
    /// </summary>
    public class BaseValidateProxy<T>:IValidate<T> , IXmlSerializable
    {
        private IValidate<T> m_Validate;

        /// <summary>
        /// Needed by XmlSerializer; the validator stays null, so Validate returns false until
        /// ReadXml or the other constructor supplies one.
        /// </summary>
        public BaseValidateProxy()
        {
        }

        public BaseValidateProxy(IValidate<T> validate)
        {
            m_Validate = validate;
        }

        /// <summary>
        /// 验证实体类
        /// </summary>
        /// <param name="element">要验证的项</param>
        /// <returns>返回验证结果</returns>
        public virtual bool Validate(T element)
        {
            bool result = false;
            try
            {
                if (m_Validate != null)
                {
                    result = m_Validate.Validate(element);
                }
                else
                {
                    result = false;
                }
            }
            catch (Exception)
            {
                // Any exception thrown by the wrapped validator counts as a failed validation.
                result = false;
            }
            return result;
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// 从Xml中反序列化
        /// </summary>
        /// <param name="reader"></param>
        public void ReadXml(System.Xml.XmlReader reader)
        {
            string typeName = "";
            typeName = reader.ReadString() ?? "";

            //根据类型名称获取类型
            IValidate<T> validate = null;
            try
            {
                Assembly assembly = Assembly.GetExecutingAssembly(); //获取当前程序集
                // Every loaded assembly is searched, and the type needs a public parameterless
                // constructor; any failure leaves the validator null.
                validate = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).FirstOrDefault(t => t != null)?.Assembly.CreateInstance(typeName) as IValidate<T>; //根据类型名称,创建类型实例
            }
            catch (Exception)
            {
            }
            // Consumes the end tag whether or not the instance was created, keeping the reader in
            // step for the next element.
            reader.ReadEndElement();
            m_Validate = validate;
        }

        /// <summary>
        /// 写入到Xml中
        /// </summary>
        /// <param name="writer"></param>
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            string typeName = "";
            if (m_Validate != null)  typeName = m_Validate.GetType().FullName;
            // A null validator writes empty text, and reading that back also leaves the validator
            // null.
            writer.WriteString(typeName);
        }
    }
}
