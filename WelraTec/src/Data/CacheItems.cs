/*
 * A string-keyed dictionary that fills itself on demand through caller-supplied loader delegates.
 * The first GetItem call runs the load-all delegate once, with that call's argument, and sets
 * IsLoad. Each call then derives a key, from the key delegate or from ToString, and looks it up.
 * On a miss, the load-miss delegate, if one was given, runs and every entry it returns is merged
 * in, so a loader may return more than the requested item.
 */
using System;
using System.Collections.Generic;

namespace WelraTec.Data
{
    /// <summary>
    /// 缓存元数据对象
    /// </summary>
    /// <typeparam name="ParameterT">获取项时传递的参数的类型</typeparam>
    /// <typeparam name="ItemT">当前键值对中值的类型</typeparam>
    public class CacheItems<ParameterT, ItemT> : Dictionary<string, ItemT>
    {
        /// <summary>
        /// 方法：加载所有项的数据
        /// </summary>
        private Func<ParameterT, Dictionary<string, ItemT>> m_LoadAllItems;

        /// <summary>
        /// 方法：加载缺失该Id的项的数据
        /// </summary>
        private Func<ParameterT, Dictionary<string, ItemT>> m_LoadMissItems;

        /// <summary>
        /// 方法：当传递参数不是Id时，手动的方式构建Id
        /// </summary>
        private Func<ParameterT, string> m_CreateKey;

        /// <summary>
        /// 构造缓存元数据对象
        /// </summary>
        /// <param name="loadAllItems">
        /// 方法：加载所有项的数据
        /// </param>
        public CacheItems(Func<ParameterT, Dictionary<string, ItemT>> loadAllItems) : this(loadAllItems, null, null)
        {
        }

        /// <summary>
        /// 构造缓存元数据对象
        /// </summary>
        /// <param name="loadAllItems">
        /// 方法：加载所有项的数据
        /// </param>
        /// <param name="createKey">方法：当传递参数不是Id时，手动的方式构建Id</param>
        public CacheItems(Func<ParameterT, Dictionary<string, ItemT>> loadAllItems, Func<ParameterT, string> createKey) : this(loadAllItems, null, createKey)
        {
        }

        /// <summary>
        /// 构造缓存元数据对象
        /// </summary>
        /// <param name="loadAllItems">
        /// 方法：加载所有项的数据
        /// </param>
        /// <param name="loadMissItems">方法：加载缺失该Id的项的数据</param>
        public CacheItems(Func<ParameterT, Dictionary<string, ItemT>> loadAllItems, Func<ParameterT, Dictionary<string, ItemT>> loadMissItems) : this(loadAllItems, loadMissItems, null)
        {
        }

        /// <summary>
        /// 构造缓存元数据对象
        /// </summary>
        /// <param name="loadAllItems">
        /// 方法：加载所有项的数据
        /// </param>
        /// <param name="loadMissItems">方法：加载缺失该Id的项的数据</param>
        /// <param name="createKey">方法：当传递参数不是Id时，手动的方式构建Id</param>
        public CacheItems(Func<ParameterT, Dictionary<string, ItemT>> loadAllItems, Func<ParameterT, Dictionary<string, ItemT>> loadMissItems, Func<ParameterT, string> createKey)
        {
            // Any delegate may be null. A null loadAllItems skips the bulk load, a null
            // loadMissItems makes a miss return default(ItemT), and a null createKey falls back to
            // key.ToString().
            this.m_LoadAllItems = loadAllItems;
            this.m_LoadMissItems = loadMissItems;
            this.m_CreateKey = createKey;
        }

        /// <summary>
        /// 获取一个值，该值指示是否已经触发"全部加载"方法
        /// </summary>
        public bool IsLoad { get; private set; }

        /// <summary>
        /// 根据传递的item的Id获取对应的对象
        /// </summary>
        /// <param name="key">当前缓存或者元数据的对象的Id</param>
        /// <returns>返回结果</returns>
        public ItemT GetItem(ParameterT key)
        {
            ItemT retValue = default(ItemT);
            if (IsLoad == false && m_LoadAllItems != null)
            {
                // The bulk load receives only the first GetItem argument; later arguments never
                // reach it. Merging uses the indexer, so keys already present are overwritten
                // instead of raising an ArgumentException.
                var dic = m_LoadAllItems(key);
                foreach (var item in dic)
                {
                    this[item.Key] = item.Value;
                }
                // IsLoad is set only after the merge finishes, so if the loader throws, the next
                // call retries the bulk load.
                this.IsLoad = true;
            }
            string itemKey = null;
            if (m_CreateKey == null)
            {
                // For example, an int key 42 is looked up as "42"; with no createKey, a null
                // reference key throws here.
                itemKey = key.ToString();
            }
            else
            {
                itemKey = m_CreateKey(key);
            }
            if (this.TryGetValue(itemKey, out retValue))
            {
                return retValue;
            }
            if (m_LoadMissItems == null)
            {
                return retValue;
            }
            
            // The miss loader runs on every miss, including repeated misses for a key it never
            // returns, because failed lookups are not recorded.
            var dicmiss = m_LoadMissItems(key);
            foreach (var item in dicmiss)
            {
                this[item.Key] = item.Value;
            }
            // The result is read from the returned dictionary, not from this one. A miss loader
            // that returns only other keys merges them but still yields default(ItemT).
            if (dicmiss.TryGetValue(itemKey, out retValue))
            {
                return retValue;
            }
            return retValue;
        }
    }
}
