using System ;
using System.Collections.Generic ;
using System.IO ;
using System.Runtime.Serialization.Json ;
using System.Text ;

namespace WelraTec.Data
{
	/// <summary>
	/// 使用json方式的配置管理
	/// </summary>
	/// <typeparam name="T">要映射配置的对象</typeparam>
	public static class JsonConfig<T> where T: class , new()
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
			// A null refTypes is tolerated here and in Load.
			DataContractJsonSerializer s = new DataContractJsonSerializer(typeof(T) , (refTypes??new List<Type>()).ToArray()) ;

			//将T对象转化为json字符串。
			StringBuilder sb = new StringBuilder();

			using (MemoryStream ms = new MemoryStream())
			{
				// WriteObject emits UTF-8, so the bytes are decoded back to text with UTF-8.
				s.WriteObject(ms, obj1) ;
				sb.Append(Encoding.UTF8.GetString(ms.ToArray()));
			}
			return dataStore.SaveString(sb.ToString());
		}

        /// <summary>
        /// 保存配置文件
        /// </summary>
        /// <param name="obj1">配置对象</param>
        /// <param name="dataStore">保存位置</param>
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
			// This mutates the caller's list by prepending T, so repeated calls with the same list
			// keep adding T.
			ts.Insert(0 , typeof(T)) ;
			string aString = dataStore.GetString() ;

			DataContractJsonSerializer s = new DataContractJsonSerializer(typeof(T) , (refTypes ?? new List<Type>()).ToArray()) ;
			T data1 = null;
			using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(aString)))
			{
				// The "as T" cast turns a wrong root type into null instead of throwing.
				data1 = s.ReadObject(stream) as T;
			}
			return data1;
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
