using System ;
using System.Collections.Generic ;
using System.IO ;
using System.Text ;
using System.Xml ;
using System.Xml.Serialization ;

namespace WelraTec.Data
{
	/// <summary>
	/// 使用xml方式的配置管理
	/// </summary>
	/// <typeparam name="T">要映射配置的对象</typeparam>
	public static class XmlConfig<T> where T: class , new()
	{

		/// <summary>
		/// 保存配置文件
		/// </summary>
		/// <param name="obj1">配置对象</param>
		/// <param name="dataStore">保存位置</param>
		/// <param name="refTypes">可能被引用到的对象集合</param>
		/// <returns></returns>
		[System.Diagnostics.DebuggerStepThrough]
		public static bool Save(T obj1, IDataStore dataStore, List<Type> refTypes)
		{
			// XmlSerializer construction for typeof(T) and extra types can be costly and is done
			// on every call.
			XmlSerializer s = new XmlSerializer(typeof(T) , (refTypes??new List<Type>()).ToArray()) ;
			//将T对象转化为xml字符串。
			StringBuilder sb = new StringBuilder();
			StringWriter sw = new StringWriter(sb);
			// StringWriter reports UTF-16, so the XML declaration says utf-16 whatever encoding
			// the store uses on disk.
			s.Serialize(sw, obj1);
			
			return dataStore.SaveString(sb.ToString());
		}

        /// <summary>
        /// 保存配置文件
        /// </summary>
        /// <param name="obj1">配置对象</param>
        /// <param name="dataStore">保存位置</param>
        [System.Diagnostics.DebuggerStepThrough]
		public static void Save(T obj1, IDataStore dataStore)
        {
            // The bool result of the save is discarded by this overload.
            Save(obj1, dataStore, new List<Type>());
        }

        /// <summary>
        /// 加载配置文件
        /// </summary>
        /// <param name="dataStore">数据存储</param>
        /// <param name="refTypes">可能被引用到的对象集合</param>
        /// <returns></returns>
        [System.Diagnostics.DebuggerStepThrough]
		public static T Load(IDataStore dataStore, List<Type> refTypes)
		{
			List<Type> ts = refTypes ?? new List<Type>() ;
			// This mutates the caller's list by prepending T; a null refTypes gives a new list.
			ts.Insert(0 , typeof(T)) ;
			XmlSerializer s=new XmlSerializer(typeof(T) , ts.ToArray());  
			XmlDocument xdoc=new XmlDocument();
			// A null resolver stops external DTDs and entities from being fetched while parsing.
			xdoc.XmlResolver = null;
			xdoc.LoadXml(dataStore.GetString());
			
			XmlReader reader = new XmlNodeReader(xdoc);
			reader = XmlReader.Create(reader, new XmlReaderSettings()
			{
				IgnoreComments = true,
				ConformanceLevel = ConformanceLevel.Document,
				CheckCharacters = false
			});
			// The "as T" cast yields null when the root element deserializes to another type.
			T tConfig = s.Deserialize(reader) as T;
			return tConfig;
		}

        /// <summary>
        /// 加载配置文件
        /// </summary>
        /// <param name="dataStore">数据存储</param>
        /// <returns></returns>
        [System.Diagnostics.DebuggerStepThrough]
		public static T Load(IDataStore dataStore)
        {
            return Load(dataStore, new List<Type>());
        }
    }
}
