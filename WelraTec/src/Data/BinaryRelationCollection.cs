using System ;
using System.Collections ;
using System.Collections.Generic ;
using System.Linq ;

namespace WelraTec.Data
{
	/// <summary>
	/// 二元对象关系集合
	/// </summary>
	/// <typeparam name="KT">二元对象类型</typeparam>
	/// <typeparam name="VT">值类型</typeparam>
	public class BinaryRelationCollection<KT, VT> : IEnumerable<BinaryRelationItem<KT, VT>>
	{
		/// <summary>
		/// 根据KT创建key值的方法
		/// </summary>
		private readonly Func<KT, string> m_CreateKey;

		/// <summary>
		/// 根据关系对象创建key值的方法
		/// </summary>
		private readonly Func<BinaryRelationItem<KT, VT>, string> m_WorldKey;

        /// <summary>
		/// 构造关系集合对象
		/// </summary>
		/// <param name="isOrder">是否是有序集合</param>
		[System.Diagnostics.DebuggerStepThrough]
		public BinaryRelationCollection(bool isOrder)
		{
			// Without a key delegate, CreateKey uses each object's ToString, so two distinct
			// objects with equal text map to the same entry.
			IsOrder = isOrder;
		}

		/// <summary>
		/// 构造关系集合对象
		/// </summary>
		/// <param name="isOrder">是否是有序集合</param>
		/// <param name="createKey">
		/// 根据关系中单个对象创建key值的方法
		/// </param>
		[System.Diagnostics.DebuggerStepThrough]
		public BinaryRelationCollection(bool isOrder, Func<KT, string> createKey)
			: this(isOrder)
		{
			// A null result from createKey falls back to ToString in GetKey, so the delegate may
			// decline individual objects.
			m_CreateKey = createKey;
		}

        /// <summary>
        /// 构造关系集合对象
        /// </summary>
        /// <param name="createKey">
        /// 根据关系对象创建key值的方法
        /// </param>
        [System.Diagnostics.DebuggerStepThrough]
		public BinaryRelationCollection(Func<BinaryRelationItem<KT, VT>, string> createKey) : this(false)
		{
			// A whole-item key takes precedence over IsOrder and the per-object key; this
			// constructor leaves IsOrder false, but CreateKey never consults it once this delegate
			// is set.
			m_WorldKey = createKey;
		}

		/// <summary>
		/// 字典对象
		/// </summary>
		private readonly Dictionary<string , BinaryRelationItem<KT , VT>> m_DicItems = new Dictionary<string , BinaryRelationItem<KT , VT>>() ;

		/// <summary>
		/// 是否是有序集合
		/// </summary>
		public bool IsOrder { get ; private set ; }

		/// <summary>
		/// 集合相关的设置
		/// </summary>
		public BinaryCollectionSetting<KT , VT> Setting { get ; private set ; }
		/// <summary>
		/// 设置set对象
		/// </summary>
		/// <param name="set"></param>
		[System.Diagnostics.DebuggerStepThrough]
		public void SetSetting(BinaryCollectionSetting<KT , VT> set)
		{
			Setting = set ;
		}
		IEnumerator IEnumerable.GetEnumerator()
		{
			return m_DicItems.Values.GetEnumerator() ;
		}

		IEnumerator<BinaryRelationItem<KT , VT>> IEnumerable<BinaryRelationItem<KT , VT>>.GetEnumerator()
		{
			return m_DicItems.Values.GetEnumerator() ;
		}

		/// <summary>
		/// 清除
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		public void Clear()
		{
			m_DicItems.Clear() ;
		}

		/// <summary>
		/// 移除对象
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		[System.Diagnostics.DebuggerStepThrough]
		public bool Remove(BinaryRelationItem<KT, VT> item)
		{
			// Removal is by derived key, so any item whose two objects produce the same key
			// removes the stored entry, even a different instance.
			return m_DicItems.Remove(CreateKey(item)) ;
		}

		/// <summary>
		/// 添加对象
		/// </summary>
		/// <remarks>
		/// 如果新添加的对象已经存在，进行覆盖
		/// </remarks>
		/// <param name="item"></param>
		[System.Diagnostics.DebuggerStepThrough]
		public void Add(BinaryRelationItem<KT , VT> item)
		{
			string key = CreateKey(item) ;
			// Indexer assignment replaces an entry with the same key, so Add never throws on
			// duplicates.
			m_DicItems[key] = item ;
		}
		
		/// <summary>
		/// 查找关系对象
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		public BinaryRelationItem<KT , VT> Find(BinaryRelationItem<KT, VT> item)
		{
			string key = CreateKey(item) ;
			BinaryRelationItem<KT , VT> exist ;
			if (m_DicItems.TryGetValue(key , out exist))
			{
				return exist ;
			}
			return null ;
		}

		/// <summary>
		/// 查找关系对象是否存在
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		public bool Exist(BinaryRelationItem<KT , VT> item)
		{
			string key = CreateKey(item) ;
			return m_DicItems.ContainsKey(key) ;
		}

		/// <summary>
		/// 更新
		/// </summary>
		/// <param name="item"></param>
		/// <param name="isOverride"></param>
		public void Update(BinaryRelationItem<KT , VT> item , bool isOverride)
		{
			BinaryRelationItem<KT, VT> exist = Find(item) ;
			// Non-short-circuit OR; both sides are cheap, so the result is the same as with ||.
			if ((exist == null) | isOverride)
			{
				Add(item) ;
			}
		}

		/// <summary>
		/// 更新
		/// </summary>
		/// <param name="item"></param>
		/// <param name="update"></param>
		public void Update(BinaryRelationItem<KT , VT> item , Func<BinaryRelationItem<KT , VT> , BinaryRelationItem<KT , VT> , VT> update)
		{
			BinaryRelationItem<KT , VT> exist = Find(item) ;
			if (exist == null)
			{
				Add(item) ;
			}
			else if (update != null)
			{
				// The stored instance keeps its First, Second and Tag; only Value is replaced with
				// the merge result.
				exist.Value = update(exist , item) ;
			}
		}

		/// <summary>
		/// 使用默认设置进行对象更新
		/// </summary>
		/// <param name="item"></param>
		public void Update(BinaryRelationItem<KT , VT> item)
		{
			// With no Setting or with IsOverride the item simply overwrites; otherwise the
			// UpdateAction merges it into the stored item.
			if (Setting == null || Setting.IsOverride)
			{
				Add(item) ;
			}
			else if (Setting != null && Setting.UpdateAction != null)
			{
				Update(item , Setting.UpdateAction) ;
			}
		}

        private string GetKey(KT t)
        {
            // A null object yields an empty key part, so a pair (null, "a") keys as "#@#a" in
            // ordered mode.
            if (t == null) return string.Empty;
            if (m_CreateKey == null)
                return t.ToString();
            return m_CreateKey(t) ?? t.ToString();
        }

        /// <summary>
        /// 创建关系项的key值
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        protected virtual string CreateKey(BinaryRelationItem<KT, VT> item)
		{
			if (m_WorldKey != null)
			{
				return m_WorldKey(item) ;
			}
			else
			{
				string key = string.Empty ;
				string first = GetKey(item.First) ;
				string second = GetKey(item.Second) ;
				List<string> objectStrings = new List<string>(){first , second};
				if (IsOrder)
				{
					// Ordered mode keeps pair direction: (a, b) gives "a#@#b" and (b, a) gives
					// "b#@#a", two separate entries.
					key = string.Join("#@#" , objectStrings) ;
				}
				else
				{
					// Unordered mode sorts both parts, so (b, a) and (a, b) both become "a#@#b"
					// and share one entry.
					objectStrings.Sort() ;
					// A part that itself contains "#@#" can make different pairs produce the same
					// key.
					key = string.Join("#@#" , objectStrings) ;
				}
				return key ;
			}
		}
	}

	/// <summary>
	/// 二元对象关系集合
	/// </summary>
	/// <typeparam name="KT">二元对象类型，值类型 object</typeparam>
	public class BinaryRelationCollection<KT> : BinaryRelationCollection<KT , object>
	{
		/// <summary>
		/// 构造关系集合对象
		/// </summary>
		/// <param name="isOrder">是否是有序集合</param>
		[System.Diagnostics.DebuggerStepThrough]
		public BinaryRelationCollection(bool isOrder)
			: base(isOrder)
		{
		}

		/// <summary>
		/// 构造关系集合对象
		/// </summary>
		/// <param name="isOrder">是否是有序集合</param>
		/// <param name="createKey">
		/// 根据关系中单个对象创建key值的方法
		/// </param>
		[System.Diagnostics.DebuggerStepThrough]
		public BinaryRelationCollection(bool isOrder, Func<KT, string> createKey)
			: base(isOrder , createKey)
		{
		}

        /// <summary>
        /// 构造关系集合对象
        /// </summary>
        /// <param name="createKey">
        /// 根据关系对象创建key值的方法
        /// </param>
        [System.Diagnostics.DebuggerStepThrough]
		public BinaryRelationCollection(Func<BinaryRelationItem<KT, object>, string> createKey) : base(createKey)
		{
		}

	}
}
