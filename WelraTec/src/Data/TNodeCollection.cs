/*
 * A child list for TNode that keeps each element's Parent in step with membership. Inserting or
 * replacing sets Parent to the owning node, and removing or clearing resets it to null. The
 * constructor is internal, so only code in the same assembly can create one.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace WelraTec.Data
{
    /// <summary>
    /// 树节点集合类
    /// </summary>
    public class TNodeCollection : Collection<TNode>
    {
        private TNode m_Parent;

        internal TNodeCollection(TNode parent)
        {
            this.m_Parent = parent;
        }

        protected override void ClearItems()
        {
            foreach (var item in this)
            {
                if (item != null)
                {
                    item.Parent = null;
                }
            }
            base.ClearItems();
        }

        protected override void InsertItem(int index, TNode item)
        {
            // Parent is assigned only after the base insert succeeds, so a failed insert leaves
            // the node's Parent unchanged.
            base.InsertItem(index, item);
            item.Parent = m_Parent;
        }

        protected override void RemoveItem(int index)
        {
            if (this[index] != null)
            {
                this[index].Parent = null;
            }
            base.RemoveItem(index);
        }

        protected override void SetItem(int index, TNode item)
        {
            base.SetItem(index, item);
            item.Parent = m_Parent;
        }
        /// <summary>
        /// 增加子节点
        /// </summary>
        /// <param name="items">要增加的子节点集合</param>
        public void AddRange(IEnumerable<TNode> items)
        {
            foreach (var node in items)
            {
                this.Add(node);
            }
        }
    }
}
