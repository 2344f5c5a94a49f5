/*
 * Wraps a RefItem of any type in a checkable, expandable tree node; the non-generic form holds
 * object items and starts checked.
 */
namespace WelraTec.Data
{
    public class TShowNode<T> : TSelfShowNode<TShowNode<T>>
    {
        public TShowNode()
        {
            IsExpanded = true;
        }

        /// <summary>
        /// A node made with an item starts expanded unless isExpanded says otherwise.
        /// </summary>
        public TShowNode(T t): this(t, true)
        {
            
        }

        public TShowNode(T t, bool isExpanded)
        {
            IsExpanded = isExpanded;
            RefItem = t;
        }
        #region 附加

        public T RefItem { get; set; }

        #endregion
    }
    /// <summary>
    /// 只作为存储树形结构类
    /// </summary>
    public class TShowNode : TShowNode<object>
    {
        public TShowNode()
        {
            this.IsChecked = true;
        }
    }
}
