using System ;
using System.Collections ;
using System.Collections.Generic ;
using System.Linq ;

namespace WelraTec.Data.Tree
{
	/// <summary>
	/// 二叉查找树
	/// </summary>
	/// <typeparam name="NODE"></typeparam>
	/// <typeparam name="KEY"></typeparam>
	/// <typeparam name="VALUE"></typeparam>
	public class BSTree<NODE , KEY , VALUE> : IEnumerable<NODE> where NODE : BSTreeNode<KEY , VALUE> where KEY:IComparable
	{
		private readonly IComparer<KEY> m_Comparer ;

		/// <summary>
		/// 构建二叉查找树
		/// </summary>
		public BSTree()
		{
		}

		/// <summary>
		/// 构建二叉查找树
		/// </summary>
		/// <param name="comparer"></param>
		[System.Diagnostics.DebuggerStepThrough]
		public BSTree(IComparer<KEY> comparer)
		{
			m_Comparer = comparer ;
		}

		/// <summary>
		/// 构建二叉查找树
		/// </summary>
		/// <param name="repeatable"></param>
		/// <param name="comparer"></param>
		[System.Diagnostics.DebuggerStepThrough]
		public BSTree(bool repeatable , IComparer<KEY> comparer) : this(comparer)
		{
			Repeatable = repeatable ;
		}

		/// <summary>
		/// 是否允许重复
		/// </summary>
		public bool Repeatable { get; private set ; }

		/// <summary>
		/// 是否允许重复合适的合并方法
		/// </summary>
		public Func<VALUE , VALUE , VALUE> Merge { get; set ; }

		/// <summary>
		/// 获取适应的合并方法
		/// </summary>
		/// <returns></returns>
		[System.Diagnostics.DebuggerStepThrough]
		protected Func<VALUE, VALUE, VALUE> GetUseMerge()
		{
			if (Merge == null)
			{
				// Without a Merge, a duplicate key simply takes the new value.
				return new Func<VALUE , VALUE , VALUE>((oldValue , newValue) => newValue);
			}
			else
			{
				return Merge ;
			}
		}
		/// <summary>
		/// 节点数量
		/// </summary>
		public int Size { get; protected set ; }

		/// <summary>
		/// 根节点，没有设置前为null
		/// </summary>
		public NODE Root { get; protected set ; }

		/// <summary>
		/// 插入节点
		/// </summary>
		/// <param name="node"></param>
		/// <returns> </returns>
		public virtual bool Insert(NODE node)
		{
			bool res = false;

			NODE exist, parent;
			exist = Find(node.Key, out parent);
			// Duplicates are merged only when Repeatable is false; with Repeatable true a second
			// node is inserted under the last matching one.
			if (!Repeatable && exist != null)
			{
				// 非重复
				var func = this.GetUseMerge() ;
				// The existing node is kept and the new node is not linked, so Insert returns
				// false and Size is unchanged.
				exist.Value = func(exist.Value, node.Value);
			}
			else
			{
				res = true;
				if (parent == null)
				{
					Root = node;
				}
				else
				{
					// Equal keys go right, matching Find, which walks right through a run of equal
					// keys.
					int i = Compare(node.Key, parent.Key);
					if (i < 0)
					{
						parent.Left = node;
					}
					else
					{
						// A repeated key lands on the matching node, whose right subtree moves
						// under the new node.
						var right = parent.Right;
						parent.Right = null;
						node.Right = right;
						parent.Right = node;
					}
				}
			}

			if (res)
			{
				Size++;
			}
			return res;

		}

		/// <summary>
		/// 移除节点
		/// </summary>
		/// <param name="key"></param>
		/// <param name="affectParent"></param>
		/// <returns></returns>
		protected bool Remove(KEY key , out NODE affectParent)
		{
			affectParent = null  ;
			bool res = false ;
			// 查找节点
			NODE exist, parent ;
			exist = Find(key, out parent);
			
			
			if (exist == null)
			{
				return res ;
			}

			
			NODE linkNode = null;
			if (exist.Left != null && exist.Right != null)
			{
				// 存在两个子节点
				linkNode = (NODE)exist.Right.Min();
				// affectParent is the successor's old parent, the lowest node whose subtree
				// changed, or the successor itself when it is exist's right child.
				affectParent = linkNode.Parent == exist ? linkNode : (NODE)linkNode.Parent ;
				var rNode = linkNode.Right ;
				linkNode.Right = null ;
				if (linkNode.IsLeft)
				{
					// The successor has no left child, so its right subtree takes its place under
					// its old parent.
					linkNode.Parent.Left = rNode ;
				}
				else
				{
					linkNode.Parent.Right = rNode ;
				}

				var right = exist.Right ;
				var left = exist.Left ;
				// Children must be detached first because SetValue rejects a node that still has a
				// Parent.
				exist.Right = null ;
				exist.Left = null ;
				linkNode.Left = left ;
				linkNode.Right = right ;
			}
			else
			{
				// With at most one child, that child (or null) replaces the removed node.
				linkNode = (NODE)(exist.Left ?? exist.Right);
				// Clearing exist.Left or exist.Right below also clears linkNode.Parent, so it can
				// be re-attached.
				affectParent = (NODE)exist.Parent ;
				exist.Left = null ;
				exist.Right = null ;
			}

			if (exist.Parent == null)
			{
				// 表示这个节点就是根节点
				Root = linkNode;
			}
			else if (exist.IsLeft)
			{
				// 表示这个节点是左节点
				exist.Parent.Left = linkNode;
			}
			else
			{
				exist.Parent.Right = linkNode;
			}

			Size--;
			return true;
		}

		/// <summary>
		/// 移除节点
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public virtual bool Remove(KEY key)
		{
			// 查找节点
			NODE effectParent ;
			return Remove(key, out effectParent);
		}
		/// <summary>
		/// 查找节点
		/// </summary>
		/// <remarks>
		/// 原： 在以X为根的子树上，查找key值等于e的节点。如果查找成功，则返回指向该节点的指针；否则返回null
		/// </remarks>
		/// <param name="key"></param>
		/// <param name="hot">匹配正常的最后一个节点</param>
		/// <returns></returns>
		protected virtual NODE Find(KEY key , out NODE hot )
		{
			
			//从树的根结点开始查找
			NODE current = Root;
			hot = null ;
			while (current != null)
			{
				hot = current ;

				int compare = Compare(key, current.Key);
				if (compare == 0)
				{
					// With duplicate keys this returns the lowest node in a chain of equal keys
					// linked through Right.
					if (current.Right == null || Compare(key, current.Right.Key) != 0)
					{
						return current;
					}
					
				}
				// hot ends as the last visited node, the parent an inserted key would attach to.
				current = (NODE)(compare >= 0 ? current.Right : current.Left);

			}
			return null;
		}

		/// <summary>
		/// 查找匹配的节点
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public virtual NODE Find(KEY key)
		{
			// 查找节点
			NODE parent;
			return  Find(key, out parent);
		}

		/// <summary>
		/// 比较
		/// </summary>
		/// <param name="key1"></param>
		/// <param name="key2"></param>
		/// <returns></returns>
		[System.Diagnostics.DebuggerStepThrough]
		protected int Compare(KEY key1 , KEY key2)
		{
			if (m_Comparer != null)
			{
				return m_Comparer.Compare(key1, key2) ;
			}
			else
			{
				// Without a comparer KEY.CompareTo is used, so a null key throws.
				return key1.CompareTo(key2) ;
			}
		}

		/// <summary>
		/// 获取指定位置对象，序列从0开始
		/// </summary>
		/// <param name="index"></param>
		/// <returns>指定的节点</returns>
		public NODE Rank(int index)
		{
			return index < 0 ? null : this.Skip(index).FirstOrDefault() ;
		}

		
		/// <summary>
		/// 返回指定键的位置
		/// </summary>
		/// <param name="key"></param>
		/// <returns>返回指定的序列，-1代表失败</returns>
		public int Select(KEY key)
		{
			var index = 0 ;
			foreach (var node in this)
			{
				if (Compare(key, node.Key) == 0)
				{
					return index ;
				}
				index++ ;
			}
			return -1 ;
		}

		/// <summary>
		/// 小于等于key的节点中最大的
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public NODE Floor(KEY key)
		{
			NODE result = null ;
			var node = Root ;
			while (node != null)
			{
				if (Compare(node.Key, key) <= 0)
				{
					// node fits; a larger one can only be on its right
					result = node ;
					node = (NODE)node.Right ;
				}
				else
				{
					node = (NODE)node.Left ;
				}
			}
			return result ;
		}

		/// <summary>
		/// 大于等于key的节点中最小的
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public NODE Ceiling(KEY key)
		{
			NODE result = null ;
			var node = Root ;
			while (node != null)
			{
				if (Compare(node.Key, key) >= 0)
				{
					// node fits; a smaller one can only be on its left
					result = node ;
					node = (NODE)node.Left ;
				}
				else
				{
					node = (NODE)node.Right ;
				}
			}
			return result ;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator() ;
		}

		/// <summary>
		/// 找到匹配项
		/// </summary>
		/// <returns></returns>
		public IEnumerator<NODE> GetEnumerator()
		{
			if (Root == null)
			{
				yield break;
			}

			// The walk uses Parent links instead of a stack; the set records visited nodes so the
			// climb back does not yield them twice. Memory grows with Size.
			var hashSet = new HashSet<NODE>();
			var iter = Root;
			// 深度优先搜索
			while (iter != null)
			{
				// 先找到最左
				NODE temp = (NODE)iter;
				while (temp.Left != null && !hashSet.Contains(temp.Left))
				{
					temp = (NODE)temp.Left;
				}

				if (!hashSet.Contains(temp))
				{
					hashSet.Add(temp);
					// Nodes come out in key order, leftmost first.
					yield return temp;
				}

				// 右边节点没有被处理，就进行右边节点的处理
				if (temp.Right != null && !hashSet.Contains(temp.Right))
				{
					iter = (NODE)temp.Right;
				}
				else
				{
					iter = (NODE)temp.Parent;
				}
			}
		}
	}

	/// <summary>
	/// 二叉查找树节点
	/// </summary>
	/// <typeparam name="KEY"></typeparam>
	/// <typeparam name="VALUE"></typeparam>
	public class BSTreeNode<KEY, VALUE> where KEY : IComparable
	{
		private  BSTreeNode<KEY, VALUE> m_Left ;
		private  BSTreeNode<KEY, VALUE> m_Right ;

		/// <summary>
		/// 构建二叉查找树节点
		/// </summary>
		/// <param name="key"></param>
		/// <param name="value"></param>
		[System.Diagnostics.DebuggerStepThrough]
		public BSTreeNode(KEY key , VALUE value)
		{
			Key = key ;
			Value = value ;
		}

		/// <summary>
		/// 键
		/// </summary>
		public KEY Key { get; private set; }

		/// <summary>
		/// 值
		/// </summary>
		public VALUE Value { get; internal set ; }

		/// <summary>
		/// 父节点
		/// </summary>
		public BSTreeNode<KEY, VALUE> Parent { get; private set ; }

		/// <summary>
		/// 设置值
		/// </summary>
		/// <param name="target"></param>
		/// <param name="value"></param>
		protected void SetValue(ref BSTreeNode<KEY, VALUE> target , BSTreeNode<KEY, VALUE> value)
		{
			if (value != null)
			{
				if(value.Parent != null)
					throw new ArgumentException("value的Parent属性不能有值") ;
				value.Parent = this ;
			}
			if (target != null )
			{
					// The displaced child is detached so it can be re-attached elsewhere.
					target.Parent = null ;
			}
			target = value ;
		}

		/// <summary>
		/// 左节点
		/// </summary>
		public BSTreeNode<KEY , VALUE> Left
		{
			get => m_Left;
			internal set
			{ SetValue(ref m_Left, value); }
		}

		/// <summary>
		/// 右节点
		/// </summary>
		public BSTreeNode<KEY , VALUE> Right
		{
			get => m_Right;
			internal set
			{  SetValue(ref m_Right, value);}
		}

		/// <summary>
		/// 自己为顶点的树的最大节点
		/// </summary>
		/// <returns></returns>
		[System.Diagnostics.DebuggerStepThrough]
		public BSTreeNode<KEY, VALUE> Max()
		{
			//从树的根结点开始查找
			BSTreeNode<KEY , VALUE> current = this;
			while (current.Right != null)
			{
				current = current.Right;
			}
			return current;
		}
		/// <summary>
		/// 自己为顶点的树的最小节点
		/// </summary>
		/// <returns></returns>
		[System.Diagnostics.DebuggerStepThrough]
		public BSTreeNode<KEY, VALUE> Min()
		{
			//从树的根结点开始查找
			BSTreeNode<KEY, VALUE> current = this;
			while (current.Left != null)
			{
				current = current.Left;
			}
			return current;
		}

		/// <summary>
		/// 是否为左节点
		/// </summary>
		public bool  IsLeft
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				// The root and right children both report false.
				return Parent?.Left == this;
			}
		}

		/// <summary>
		/// 计算出自己为根节点的树的高度,自己节点也占用一层高度
		/// </summary>
		/// <returns></returns>
		[System.Diagnostics.DebuggerStepThrough]
		public int  Height()
		{
			return CalcHeight(this , 0) ;
		} 

		/// <summary>
		/// 计算一个树的高度，一个节点也代表一层。
		/// </summary>
		/// <param name="node"></param>
		/// <returns></returns>
		[System.Diagnostics.DebuggerStepThrough]
		public static int CalcHeight(BSTreeNode<KEY, VALUE> node)
		{
			return CalcHeight(node, 0) ;
		}

		/// <summary>
		/// 计算一个节点的深度
		/// </summary>
		/// <param name="node"></param>
		/// <param name="preHeight"></param>
		/// <returns></returns>
		private static int CalcHeight(BSTreeNode<KEY , VALUE> node , int preHeight)
		{
			if (node == null)
			{
				return preHeight;
			}
			// Height counts nodes: a single node gives 1 and a null node gives 0; recursion depth
			// equals tree height.
			preHeight = Math.Max(CalcHeight(node.Left, preHeight + 1), CalcHeight(node.Right, preHeight + 1)) ;
			return preHeight;
		}
	}
}
