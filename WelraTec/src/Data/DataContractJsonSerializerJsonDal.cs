/*
 * Reads and writes a List<T> as UTF-8 JSON text through one DataContractJsonSerializer built in
 * the constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace WelraTec.Data
{
    /// <summary>
    /// 使用DataContractJsonSerializer序列化操作来实现IJSonDal接口
    /// </summary>
    public class DataContractJsonSerializerJsonDal<T>: IJsonDal<T> where T : new()
    {
        private DataContractJsonSerializer m_Serializer;
        List<Type> types = null;
        public DataContractJsonSerializerJsonDal(List<Type> types)
        {
            this.types = types;
            // The types list is passed as known types, which the serializer needs for items whose
            // runtime type is a subclass of T.
            m_Serializer = new DataContractJsonSerializer(typeof(List<T>), types);
            
        }

        public List<T> Reader(string strData)
        {
            List<T> datas ;
            using (MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(strData)))
            {
                datas = m_Serializer.ReadObject(ms) as List<T>;
            }
            // A null result is replaced with an empty list, so callers never receive null.
            return datas ?? new List<T>();
        }

        public string Writer(List<T> datas)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                m_Serializer.WriteObject(ms, datas);
                return Encoding.UTF8.GetString(ms.ToArray());
            }

        }
    }
}
