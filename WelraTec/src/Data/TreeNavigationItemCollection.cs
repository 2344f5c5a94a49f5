/*
 * Keeps each top-level item's RootNavigation pointing at the owning TreeNavigation while the item
 * is in the collection, and clears it on removal, replacement or clear. The constructor is
 * internal, so code outside the assembly can't create one.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace WelraTec.Data
{
    public class TreeNavigationItemCollection<T> : ObservableCollection<TreeNavigationItem<T>>
    {
        TreeNavigation<T> m_Owner;
        internal TreeNavigationItemCollection(TreeNavigation<T> navigation) {
            m_Owner = navigation;
        }
        protected override void ClearItems()
        {

            // Links are cleared before base.ClearItems, while the items can still be enumerated.
            foreach (var item in this) {
                if (item != null) {
                    item.RootNavigation = null;
                }
            }

            base.ClearItems();

        }
        protected override void InsertItem(int index, TreeNavigationItem<T> item)
        {
            // base.InsertItem raises CollectionChanged before RootNavigation is set, so handlers
            // of that event see the new item not yet linked.
            base.InsertItem(index, item);

            item.RootNavigation = m_Owner;
        }

        protected override void RemoveItem(int index)
        {
            // The link is cleared before removal, because afterwards index refers to a different
            // item.
            if (this[index] != null)
            {
                this[index].RootNavigation = null;
            }
            base.RemoveItem(index);
        }

        protected override void SetItem(int index, TreeNavigationItem<T> item)
        {
            if (this[index] != null) this[index].RootNavigation = null;
            base.SetItem(index, item);


            item.RootNavigation = m_Owner;
        }

        public void AddRange(IEnumerable<TreeNavigationItem<T>> items) {

            foreach (var item in items)
            {
                this.Add(item);
            }
            
        }
    }

}
