using System.Collections.Generic;
using System.Xml;

namespace WelraTec.Data
{
    /// <summary>
    /// Xml数据解析类
    /// </summary>
    public interface IXmlDal<T> where T : new()
    {
        /// <summary>
        /// Dal层Xml文档生成逻辑实体
        /// </summary>
        /// <param name="document">Xml文档</param>
        /// <returns>逻辑实体</returns>
        List<T> Reader(XmlDocument document);
        /// <summary>
        /// Dal层逻辑实体生成Xml文档
        /// </summary>
        /// <param name="document">Xml文档</param>
        /// <param name="data">逻辑实体</param>
        /// <returns>Xml数据</returns>
        XmlElement Writer(XmlDocument document, T data);
    }
}
