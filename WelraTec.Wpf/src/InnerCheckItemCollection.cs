/*
 * A check item that holds child items. Changing its checked state pushes that state down to every
 * descendant before the base handling runs.
 */
namespace WelraTec.Wpf
{
    using System.Collections.Generic;
    using System.Linq;

    // 选中状态改变时，所有子孙节点随之改变
    internal class InnerCheckItemCollection : InnerCheckItem
    {
        private System.Collections.ObjectModel.ObservableCollection<InnerCheckItem> m_Items;

        public System.Collections.ObjectModel.ObservableCollection<InnerCheckItem> Items
        {
            get
            {
                return this.m_Items;
            }
        }

        /// <summary>
        /// The parent link is set before the item is added, so handlers reacting to the collection
        /// change already see the parent.
        /// </summary>
        public void AddItem(InnerCheckItem item)
        {
            item.Prarent = this;
            this.Items.Add(item);
        }

        public InnerCheckItemCollection(object o, string namePath)
            : base(o, namePath)
        {
            this.m_Items = new System.Collections.ObjectModel.ObservableCollection<InnerCheckItem>();
        }

        public override void CheckedChanged()
        {
            bool tmp = this.IsChecked;// 记录当前所设状态
            // Items are copied into a list, and nested children are appended to it while it is
            // walked. This visits every descendant breadth-first without recursion or changing the
            // observable collections.
            List<InnerCheckItem> list = new List<InnerCheckItem>();
            list.AddRange(this.Items);

            for (int i = 0; i < list.Count; i++)
            {
                InnerCheckItem item = list[i];
                item.IsChecked = tmp;
                InnerCheckItemCollection tmpCol = item as InnerCheckItemCollection;
                if (tmpCol != null)
                {
                    list.AddRange(tmpCol.Items);
                }
            }
            base.CheckedChanged();
        }

        /// <summary>
        /// Only direct children are checked, not deeper descendants.
        /// </summary>
        public bool AnyChildChecked()
        {
            return this.Items.Any(t => t.IsChecked);
        }
    }
}
