/*
 * Maps objects of T to and from XML elements whose attributes carry the property values. Reader
 * builds one T for each element named after T and converts each attribute through that property's
 * TypeConverter. Writer turns one object into an element that the caller still has to place in the
 * document. Both sides match attributes to properties by exact property name, so renaming a
 * property stops stored values under the old name from loading.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Xml;

namespace WelraTec.Data
{
    public class BaseXmlDal<T> : IXmlDal<T> where T : new()
    {
        public List<T> Reader(XmlDocument document)
        {
            List<T> datas = new List<T>();
            StringBuilder xpath = new StringBuilder();
            // The "//" axis matches at any depth, so nested or unrelated elements that share T's
            // simple name are read too.
            xpath.Append($"//{typeof(T).Name}");


            XmlNodeList notelList = document.SelectNodes(xpath.ToString());
            if (notelList == null)
                return datas;

            var props = TypeDescriptor.GetProperties(typeof(T));
            foreach (XmlNode field in notelList)
            {
                if (field == null)
                    continue;

                XmlAttributeCollection attrCol = field.Attributes;

                if (attrCol == null)
                    continue;
                T data = new T();
                foreach (PropertyDescriptor prop in props)
                {
                    TypeConverter converter = prop.Converter;

                    var xmlAttr = attrCol[prop.Name];
                    // A missing attribute leaves the property at whatever new T() gave it; e.g.
                    // <Point X="3"/> sets X to 3 and leaves Y untouched.
                    if (xmlAttr == null) continue;
                    var attro = xmlAttr.Value ?? "";

                    if (converter == null)
                    {
                        prop.SetValue(data, attro);
                    }
                    else
                    {
                        prop.SetValue(data, converter.ConvertFrom(attro));
                    }

                }
                datas.Add(data);
            }

            return datas;
        }

        public XmlElement Writer(XmlDocument document, T data)
        {
            // The element name comes from the runtime type of data, not from T.
            XmlElement element = document.CreateElement(data.GetType().Name);

            var props = TypeDescriptor.GetProperties(data);
            foreach (PropertyDescriptor prop in props)
            {
                TypeConverter converter = prop.Converter;
                var val = prop.GetValue(data);
                if (val == null)
                {
                    // Null is stored as an empty attribute, so on reading the converter receives
                    // "" rather than finding no attribute.
                    element.SetAttribute(prop.Name, "");
                }
                else if (converter == null)
                {
                    element.SetAttribute(prop.Name, val.ToString());
                }
                else
                {
                    var value = converter.ConvertTo(val, typeof(string));
                    //不允许存储null
                    element.SetAttribute(prop.Name, value == null ? "" : value.ToString());
                }
            }
            return element;
        }
    }
}
