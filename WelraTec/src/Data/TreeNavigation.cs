/*
 * Tracks a drill-down selection through a tree of TreeNavigationItem objects, where each level
 * remembers one CurrentItem, starting from this root's Items. SelectedItems is the chain from the
 * root's CurrentItem down through each item's CurrentItem. A CurrentItem change here or on any
 * item under this root sets IsUpdateSelectedItems, and the next read of SelectedItems rebuilds the
 * chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelraTec.Data
{
    public class TreeNavigation<T> : BasePropertyChanged
    {
        List<TreeNavigationItem<T>> m_SelectedItems;
        System.Collections.ObjectModel.ReadOnlyCollection<TreeNavigationItem<T>> m_ReadOnlySelectedItems;

        /// <summary>
        /// A public delegate field, not an event, so assigning it with = replaces any handler
        /// already set; it also fires for CurrentItem changes on items below the root.
        /// </summary>
        public Action<TreeNavigationItem<T>> CurrentItemChanged;

        public TreeNavigation() {

            Items = new TreeNavigationItemCollection<T>(this);

            // The read-only wrapper is a live view of m_SelectedItems, so the instance returned by
            // SelectedItems reflects each later update.
            m_ReadOnlySelectedItems = new System.Collections.ObjectModel.ReadOnlyCollection<TreeNavigationItem<T>>(
                  m_SelectedItems = new List<TreeNavigationItem<T>>()
                );
        }

        public bool IsUpdateSelectedItems
        {
            get;
            set;
        }
        
        public System.Collections.ObjectModel.ReadOnlyCollection<TreeNavigationItem<T>> SelectedItems
        {
            get {
                try
                {
                    if (IsUpdateSelectedItems)
                    {
                        UpdateSelectedItems();
                    }
                }
                finally {
                    // The flag is cleared in finally, so a failing update isn't retried on the
                    // next read.
                    IsUpdateSelectedItems = false;
                }
                return m_ReadOnlySelectedItems;
            }
        }

        TreeNavigationItemCollection<T> m_Items;
        public TreeNavigationItemCollection<T> Items
        {
            get { return m_Items; }
            set { 
                m_Items = value;
                RaisePropertyChanged("Items");
            }
        }

        TreeNavigationItem<T> m_CurrentItem;

        /// <summary>
        /// 当前选中的子对象 由于它只代表当前绑定里面的当前options里面的项'注意
        /// </summary>
        public TreeNavigationItem<T> CurrentItem
        {
            get { return m_CurrentItem; }
            set
            {
                // A value that isn't one of Items, including null, clears the current item.
                if (Items.Any((i) => i == value))
                {
                    m_CurrentItem = value;
                }
                else {
                    //清空
                    m_CurrentItem = null;
                }
                RaisePropertyChanged("CurrentItem");

                IsUpdateSelectedItems = true;

                CurrentItemChanged?.Invoke(m_CurrentItem);

            }
        }

        /// <summary>
        /// 当选择的目标对象不属于当前对象的子集合的时候 上游引用对象的 CurrentItem设置为NULL
        /// </summary>
        public void SetSelectedItem(TreeNavigationItem<T> item) {
            
            if (item == null) return;
            
            // Only the direct parent's CurrentItem is set, or the root navigation's for a
            // top-level item; the item shows up in SelectedItems only if the ancestors'
            // CurrentItem chain already leads to that parent.
            if (item.Parent == null)
            {
                item.RootNavigation.CurrentItem = item;
            }
            else
            {
                item.Parent.CurrentItem = item;
            }

            IsUpdateSelectedItems = true;
        }

        public void UpdateSelectedItems() {
            List<TreeNavigationItem<T>> curItems = new List<TreeNavigationItem<T>>();
            var curItem = this.CurrentItem;
            if (curItem == null)
            {
                m_SelectedItems.Clear();
                return;
            }
            curItems.Add(curItem);

            while (curItem.CurrentItem != null) {
                curItem = curItem.CurrentItem;
                curItems.Add(curItem);
            }



            //获取相同位置
            int maxstep = Math.Min(curItems.Count,m_SelectedItems.Count);
            int maxIndex = -1;
            //匹配前面相同的对象

            for (int i = 0; i < maxstep; i++) {
                if (curItems[i] != m_SelectedItems[i])
                {
                    maxIndex = i;
                    break;
                }
            }

            // Everything from the first difference is replaced, e.g. cached [A,B,C] and new chain
            // [A,D] differ at index 1, leaving [A,D]. With no difference in the shared part, as
            // with cached [A,B,C] and chain [A,B], the list is cut or extended at the shorter
            // length, leaving [A,B].
            if (maxIndex > -1)
            {
                //移除缓存中多余的
                m_SelectedItems.RemoveRange(maxIndex, m_SelectedItems.Count - maxIndex);
                //添加新的
                m_SelectedItems.AddRange(curItems.GetRange(maxIndex, curItems.Count - maxIndex));
            }
            else {
                //追加
                m_SelectedItems.RemoveRange(maxstep, m_SelectedItems.Count - maxstep);
                m_SelectedItems.AddRange(curItems.GetRange(maxstep, curItems.Count - maxstep));
            }
          
        }
    }

}
