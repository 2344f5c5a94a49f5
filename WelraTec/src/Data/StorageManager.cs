/*
 * Keeps key/value pairs in two layers: a temporary dictionary that lives only in memory, and an
 * abiding dictionary loaded from a JSON file at construction and rewritten in full after each
 * SaveData call. SaveData writes both layers, while SaveTempData touches only the temporary one,
 * and the reads that take a key consult the temporary layer first. File writes run on thread-pool
 * threads from a snapshot, and a version number checked under a lock keeps an older snapshot from
 * overwriting a newer one. Failures while reading or writing the file are swallowed.
 */
using System ;
using System.Collections.Generic ;
using System.IO ;
using System.Runtime.Serialization.Json ;
using System.Text ;
using System.Threading ;

namespace WelraTec.Data
{
    /// <summary>
    /// 历史对象管理
    /// </summary>
    public class StorageManager
    {
	    /// <summary>
	    /// 构造函数
	    /// </summary>
	    /// <param name="filePath">文件存储路径</param>
	    [System.Diagnostics.DebuggerStepThrough]
	    public StorageManager(string filePath)
	    {
		    Init(filePath) ;
	    }
		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="filePath">文件存储路径</param>
		/// <param name="refTypes">可能被引用到的对象集合</param>
		[System.Diagnostics.DebuggerStepThrough]
		public StorageManager(string filePath, List<Type> refTypes)
		{
			// Must be set before Init, because Init loads the file through CreateSerializer, which
			// reads m_RefTypes.
			m_RefTypes = refTypes ;
			Init(filePath) ;
		}

        /// <summary>
        /// 文件路径地址
        /// </summary>
        protected string m_FilePath;
        /// <summary>
        /// 获取临时数据
        /// </summary>
        protected Dictionary<string, object> m_TempHistory;
        /// <summary>
        /// 获取永久存储数据
        /// </summary>
        protected Dictionary<string, object> m_AbidingHistory;
        /// <summary>
        /// Extra known types for the serializer; null when the single-argument constructor is used.
        /// </summary>
        private readonly List<Type> m_RefTypes;
        private readonly object m_SaveLock = new object();
        /// <summary>
        /// Numbers each queued write; m_WrittenVersion holds the number of the last snapshot
        /// written to disk and is only read or set under m_SaveLock.
        /// </summary>
        private long m_SaveVersion;
        private long m_WrittenVersion;

		#region 构造函数
		/// <summary>
		/// 初始化
		/// </summary>
		/// <param name="filePath">文件存储路径</param>
		[System.Diagnostics.DebuggerStepThrough]
        private void Init(string filePath)
        {
            m_FilePath = filePath;
            m_TempHistory = new Dictionary<string, object>();
            // The temporary layer starts empty for every new instance, while the abiding layer is
            // filled from the file.
            LoadAbidingData();
        }

        #endregion

        #region 保存data

        /// <summary>
        /// 保存一次仅运行中保存的数据，每一次启动将会被清空
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <param name="t"></param>
        /// <param name="getData"></param>
        [System.Diagnostics.DebuggerStepThrough]
        public void SaveTempData<T>(string key, T t, Func<T, object> getData)
        {
            // A null getData stores nothing; otherwise t is handed to getData and its result
            // becomes the stored value.
            if (getData == null) return;
            object value = getData(t);
            m_TempHistory[key] = value;
        }

        /// <summary>
        /// 保存一次仅运行中保存的数据，每一次启动将会被清空
        /// </summary>
        /// <param name="key"></param>
        /// <param name="data"></param>
        [System.Diagnostics.DebuggerStepThrough]
        public void SaveTempData(string key, Object data)
        {
            m_TempHistory[key] = data;
        }


        /// <summary>
        /// 保存上一次关闭窗口的数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <param name="t"></param>
        /// <param name="getData"></param>
        [System.Diagnostics.DebuggerStepThrough]
        public void SaveData<T>(string key, T t, Func<T, object> getData)
        {
            // A null getData skips both layers and queues no write.
            if (getData == null) return;
            object value = getData(t);
            SaveTempData(key, value);
            m_AbidingHistory[key] = value;
            // Each call queues a full rewrite of the file; several quick saves produce several
            // queued writes, and only the newest snapshot is kept.
            SaveData();
        }

        /// <summary>
        /// 保存上一次关闭窗口的数据
        /// </summary>
        /// <param name="key"></param>
        /// <param name="data"></param>
        [System.Diagnostics.DebuggerStepThrough]
        public void SaveData(string key, Object data)
        {
            SaveTempData(key, data);
            m_AbidingHistory[key] = data;
            SaveData();
        }

        /// <summary>
        /// 保存数据
        /// </summary>
        /// <param name="dic"></param>
        public void SaveData(Dictionary<string , object> dic)
        {
            // All pairs go into both layers first, so the whole batch is covered by a single
            // queued write.
            foreach (KeyValuePair<string, object> keyValuePair in dic)
            {
                SaveTempData(keyValuePair.Key , keyValuePair.Value);
                m_AbidingHistory[keyValuePair.Key] = keyValuePair.Value;
            }

            SaveData();
        }

        /// <summary>
        /// 通过线程保存数据
        /// </summary>
        private void SaveData()
        {
            // The serializer reads a copy of m_AbidingHistory taken on the calling thread.
            Dictionary<string, object> snapshot = new Dictionary<string, object>(m_AbidingHistory);
            // Interlocked gives concurrent callers distinct, increasing numbers; for example,
            // three rapid calls get 1, 2 and 3.
            long version = Interlocked.Increment(ref m_SaveVersion);
            WaitCallback callBack = state =>
            {
                // The lock serializes the workers, so the version check and the write of one
                // snapshot never interleave with another's.
                lock (m_SaveLock)
                try
                {
                    // Skips snapshots older than the last one written. For example, if the worker
                    // for call 3 runs first and sets m_WrittenVersion to 3, the workers for calls
                    // 1 and 2 return without writing.
                    if (version < m_WrittenVersion) return;
                    MemoryStream ms = new MemoryStream();

					DataContractJsonSerializer ser = CreateSerializer() ;
					ser.WriteObject(ms, snapshot);
                    string filePath = m_FilePath;
                    string content = Encoding.UTF8.GetString(ms.ToArray());
                    string directoryName = Path.GetDirectoryName(filePath);
                    // Creates the missing parent folder, so the first save can target a directory
                    // that does not exist yet.
                    if (directoryName != null && !Directory.Exists(directoryName))
                    {
                        Directory.CreateDirectory(directoryName);
                    }
                    File.WriteAllText(filePath, content, Encoding.UTF8);
                    // Reached only after a successful write. When writing throws, the catch leaves
                    // m_WrittenVersion as it was, so an older queued snapshot can still be written
                    // later.
                    m_WrittenVersion = version;
                }
                catch (Exception)
                {
                }

            };
            ThreadPool.QueueUserWorkItem(callBack, null);
        }

        /// <summary>
        /// 创建序列化对象
        /// </summary>
        /// <returns></returns>
        [System.Diagnostics.DebuggerStepThrough]
        private DataContractJsonSerializer CreateSerializer()
        {
	        // Values are stored as object, so the serializer must know their concrete types; any
	        // type beyond these three defaults has to come through refTypes.
	        List<Type> refTypes = new List<Type>()
	        {
		        typeof(List<string>),
		        typeof(Dictionary<string , object>),
		        typeof(List<double>)
	        } ;
			if(m_RefTypes != null)
				refTypes.AddRange(m_RefTypes) ;
            DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(Dictionary<string, object>), refTypes.ToArray());
            return ser;
        }
        #endregion


        #region 获取data

        /// <summary>
        /// 尝试获取数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <param name="t"></param>
        /// <param name="setData"></param>
        /// <returns></returns>
        public bool TryGetData<T>(string key, T t, Action<object, T> setData)
        {
            // A temporary entry shadows the abiding one under the same key; because SaveData also
            // fills the temporary layer, values saved during this run are found there.
            if (!TryLoadTempData(key, t, setData))
            {
                return TryLoadAbidingData(key, t, setData);
            }
            return true;
        }

        /// <summary>
        /// 获取以前保存的数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <param name="t"></param>
        /// <param name="setData"></param>
        /// <returns>是否已经成功获取到数据，并进行设置</returns>
        public bool TryLoadTempData<T>(string key, T t, Action<object , T> setData)
        {
            object value;
            if (!m_TempHistory.TryGetValue(key, out value))
            {
                return false;
            }
            // The key exists, but with no setData nothing can be applied, so false is returned.
            // Through TryGetData, this sends the lookup on to the abiding layer, which also
            // returns false.
            if (setData == null) return false;
            setData(value , t);
            
            return true;
        }

		/// <summary>
		/// 获取以前保存的数据
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="key"></param>
		/// <param name="t"></param>
		/// <param name="setData"></param>
		/// <returns>是否已经成功获取到数据，并进行设置</returns>
		public bool TryLoadAbidingData<T>(string key, T t, Action<object , T> setData)
        {
            object value;
            if (!m_AbidingHistory.TryGetValue(key, out value))
            {
                return false;
            }
            if (setData == null) return false;
            setData(value , t);
            
            return true;
        }

        /// <summary>
        /// 指定key获取data,优先获取临时数据
        /// </summary>
        /// <param name="key"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool TryLoadData(string key, out object data)
        {
            if (!TryLoadTempData(key, out data))
            {
                return TryLoadAbidingData(key ,out data) ;
            }
            return true;
        }

        /// <summary>
        /// 指定key获取，优先获取临时数据
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public object LoadData(string key)
        {
            object data = null;
            // A missing key and a stored null both yield null, so callers cannot tell them apart
            // here.
            if (TryLoadData(key, out data ))
            {
                return data;
            }
            return data;
        }

		/// <summary>
		/// 加载全部数据
		/// </summary>
		/// <returns></returns>
		[System.Diagnostics.DebuggerStepThrough]
		public Dictionary<string , object> LoadData()
		{
			// Only the abiding layer is copied: entries saved with SaveTempData alone are absent,
			// and changes to the returned dictionary do not reach the store.
			return new Dictionary<string, object>(m_AbidingHistory);
		}

		/// <summary>
		/// 获取以前保存的数据
		/// </summary>
		/// <param name="key"></param>
		/// <param name="data"></param>
		/// <returns>是否已经成功获取到数据</returns>
		public bool TryLoadTempData(string key, out object data)
        {
            if (!m_TempHistory.TryGetValue(key, out data))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 获取以前保存的数据
        /// </summary>
        /// <param name="key"></param>
        /// <param name="data"></param>
        /// <returns>是否已经成功获取到数据</returns>
        public bool TryLoadAbidingData(string key, out object data)
        {
            if (!m_AbidingHistory.TryGetValue(key, out data))
            {
                return false;
            }
            return true;
        }
        #endregion


        #region 文件处理
        /// <summary>
        /// 载入永久保存的数据
        /// </summary>
        private void LoadAbidingData()
        {
            // Starting from an empty dictionary means that a missing file, or one that fails to
            // read or deserialize, leaves an empty abiding layer instead of an exception.
            m_AbidingHistory = new Dictionary<string, object>();
            try
            {
                string fileName = m_FilePath;
                if (File.Exists(fileName))
                {
                    string str = File.ReadAllText(fileName , Encoding.UTF8) ;
					DataContractJsonSerializer ser = CreateSerializer();
                    MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(str));
                    m_AbidingHistory = (Dictionary<string, object>)ser.ReadObject(ms);
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion


    }
}
