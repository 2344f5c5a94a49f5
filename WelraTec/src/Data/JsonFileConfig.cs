/*
 * Binds one object of type T to a JSON file. Save serializes RefObject through JsonConfig into the
 * given or default file. Load reads that file or, if it is absent, a manifest resource, then
 * replaces RefObject with the result. The path and resource name are fixed at construction,
 * SetAssembly chooses which assembly supplies the resource, and subclasses can add known types
 * through GetRefTypes.
 */
using System ;
using System.Collections.Generic ;
using System.IO ;
using System.Reflection ;
using System.Runtime.Serialization.Json ;
using System.Text ;

namespace WelraTec.Data
{
	/// <summary>
	/// json方式的本地文件配置
	/// </summary>
	/// <typeparam name="T">要映射的对象类型</typeparam>
	public class JsonFileConfig<T> where T : class , new()
	{
        private string m_DefaultFile;
        private string m_DefaultResourceStream ;
		/// <summary>
		/// When null, Load falls back to the assembly that defines the runtime type, so a subclass
		/// declared in another assembly looks in its own resources.
		/// </summary>
		private Assembly m_RefAssembly ;

		/// <summary>
		/// 构建对象
		/// </summary>
		/// <param name="filePath">默认存储路径</param>
		/// <param name="sourcePath">源数据路径（非独立文件，而是程序集中Manifest中文的路径）</param>
		[System.Diagnostics.DebuggerStepThrough]
		public JsonFileConfig(string filePath, string sourcePath)
		{
			m_DefaultFile = filePath??"" ;
			m_DefaultResourceStream = sourcePath??"" ;
		}
		/// <summary>
		/// 设置程序集
		/// </summary>
		/// <param name="refAssembly"></param>
		[System.Diagnostics.DebuggerStepThrough]
		public void SetAssembly(Assembly refAssembly)
		{
			m_RefAssembly = refAssembly ;
		}


        /// <summary>
        /// 引用对象
        /// </summary>
        public T RefObject { get; set; }

        #region 保存的方法
		/// <summary>
		/// 保存到默认路径
		/// </summary>
		/// <returns></returns>
		[System.Diagnostics.DebuggerStepThrough]
		public virtual bool Save()
		{
			return Save(m_DefaultFile);
		}
		#endregion

		#region 加载的方法

		/// <summary>
		/// 加载文件
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		public virtual void Load()
		{
			Load(m_DefaultFile);
		}

		/// <summary>
		/// 获取引用类型
		/// </summary>
		/// <returns></returns>
		[System.Diagnostics.DebuggerStepThrough]
		protected virtual List<System.Type> GetRefTypes()
		{
			// A new list per call matters: JsonConfig.Load inserts T at the front of the list it
			// receives, so a shared list would gain one more entry on every load.
			return new List<System.Type>() ;
		}

		/// <summary>
		/// 保存到指定filename文件
		/// </summary>
		/// <param name="fileName"></param>
		[System.Diagnostics.DebuggerStepThrough]
		public virtual bool Save(string fileName)
		{
			FileDataStore fileDataStore = new FileDataStore(fileName) ;
			return JsonConfig<T>.Save(RefObject, fileDataStore , this.GetRefTypes()) ;
		}

		/// <summary>
		/// 加载指定fileName文件
		/// </summary>
		/// <param name="fileName"></param>
		public virtual void Load(string fileName)
		{
			// Any exception is swallowed and leaves RefObject with its previous value. This
			// includes the one raised when neither the file nor the resource exists and the text
			// passed on is null.
			try
			{
				Func<string> getData = () =>
				{
					string res = null;
					// An existing file takes precedence; the resource is only read when the file
					// is missing.
					if (File.Exists(fileName))
					{
						FileDataStore store= new FileDataStore(fileName);
						res = store.GetString();
					}
					else
					{
                        string manifestResourceName = string.Format(m_DefaultResourceStream);
						var asembly = m_RefAssembly ?? Assembly.GetAssembly(GetType());
						using (Stream stream = asembly.GetManifestResourceStream(manifestResourceName))
						{
							if (stream == null)
							{
								return res;
							}
							TextReader textReader = new StreamReader(stream, Encoding.UTF8);
							res = textReader.ReadToEnd();
						}
					}
					return res;
				};
				// The second delegate only returns true; in this method the store is only read
				// from.
				DelegateDataStore dataStore = new DelegateDataStore(getData, s => true);

				List<Type> ts = this.GetRefTypes() ;
				RefObject = JsonConfig<T>.Load(dataStore , ts ) ;
			}
			catch (Exception)
            {
			}
        }

		#endregion
	}
}
