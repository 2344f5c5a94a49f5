using System ;

namespace WelraTec.Data
{
	/// <summary>
	/// 一对关系对象
	/// </summary>
	/// <typeparam name="KT">关系对象类型</typeparam>
	/// <typeparam name="VT">关系值类型</typeparam>
	public class BinaryRelationItem<KT , VT>
	{
		/// <summary>
		/// 构建一对关系对象
		/// </summary>
		/// <param name="first"></param>
		/// <param name="second"></param>
		[System.Diagnostics.DebuggerStepThrough]
		public BinaryRelationItem(KT first , KT second)
		{
			First = first ;
			Second = second ;
		}

		/// <summary>
		/// 第一个对象
		/// </summary>
		public KT First { get ; private set ; }

		/// <summary>
		/// 第二个对象
		/// </summary>
		public KT Second { get ; private set ; }

		/// <summary>
		/// 自定义附件对象
		/// </summary>
		public object Tag { get ; set ; }

		/// <summary>
		/// 与特性对象相关的值
		/// </summary>
		public VT Value { get ; set ; }

		/// <summary>
		/// 是否已经处理
		/// </summary>
		public bool IsHandled { get; set; }

		/// <summary>
		/// 通过第一个对象设置另一个对象
		/// </summary>
		/// <param name="input"></param>
		/// <returns></returns>
		[System.Diagnostics.DebuggerStepThrough]
		public KT GetAnother(KT input)
		{
			// A null input, or one matching neither side, returns First rather than null or an
			// exception.
			if (input == null) return First;
			// First and Second are dereferenced here, so a pair holding a null object throws when
			// the other side is asked for.
			if (First.Equals(input)) return Second ;
			if(Second.Equals(input)) return  First ;
			return First ;
		}

        /// <summary>
        /// 是否存在节点，如果存在返回true
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
		public bool Contains(KT input)
        {
            if (input == null) return false;
            // Equals is called on the stored objects, so a null First or Second throws
            // NullReferenceException.
            return First.Equals(input) || Second.Equals(input);
        }

		/// <summary>
		/// 判断是否对应
		/// </summary>
		/// <param name="inputFirst"></param>
		/// <param name="inputSecond"></param>
		/// <param name="select"></param>
		/// <returns></returns>
		[System.Diagnostics.DebuggerStepThrough]
		public BinaryMatchResult IsMatch<IT>(IT inputFirst , IT inputSecond , Func<KT, IT> select)
		{
			var exe = select ;
			if (exe == null) throw new ArgumentNullException("select") ;
			IT first = exe(First) ;
			IT second = exe(Second) ;

			// Syntropy means same direction, Opposite means reversed; when both sides project to
			// equal values, Syntropy wins.
			if (first.Equals(inputFirst) && second.Equals(inputSecond))
			{
				return  BinaryMatchResult.Syntropy ;
			}
			else if (first.Equals(inputSecond) && second.Equals(inputFirst))
			{
				return  BinaryMatchResult.Opposite ;
			}
			else
			{
				return  BinaryMatchResult.None ;
			}
		}

		/// <summary>
		/// 判断是否对应
		/// </summary>
		/// <param name="inputFirst"></param>
		/// <param name="inputSecond"></param>
		/// <returns></returns>
		[System.Diagnostics.DebuggerStepThrough]
		public BinaryMatchResult IsMatch(KT inputFirst , KT inputSecond)
		{
			// The identity projection compares the objects themselves.
			return this.IsMatch(inputFirst , inputSecond , s => s) ;
		}
	}

	/// <summary>
	/// 一对关系对象
	/// </summary>
	/// <typeparam name="T">关系对象类型</typeparam>
	public class BinaryRelationItem<T> : BinaryRelationItem<T , object>
	{
		/// <summary>
		/// 构建一对关系对象
		/// </summary>
		/// <param name="first"></param>
		/// <param name="second"></param>
		[System.Diagnostics.DebuggerStepThrough]
		public BinaryRelationItem(T first , T second) : base(first , second)
		{
		}

	}
}
