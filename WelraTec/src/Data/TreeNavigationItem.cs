/*
 * A navigation tree node that remembers one selected child and reports changes to the
 * TreeNavigation that owns its top-level ancestor.
 */
using System.Linq;

namespace WelraTec.Data
{
    public class TreeNavigationItem<T> : TSelfShowNode<TreeNavigationItem<T>>
    {
        TreeNavigationItem<T> m_CurrentItem;
        /// <summary>
        /// 当前选中的子对象 由于它只代表当前绑定里面的当前options里面的项'注意
        /// </summary>
        public TreeNavigationItem<T> CurrentItem
        {
            get { return m_CurrentItem; }
            set
            {
                // Only a direct child in Nodes is accepted; anything else, including null, clears
                // the selection.
                if (Nodes.Any((i) => i == value))
                {
                    m_CurrentItem = value;
                }
                else
                {
                    m_CurrentItem = null;
                }
                RaisePropertyChanged("CurrentItem");

                var navigation = GetRefNavigation();
                // An item whose top ancestor isn't in any TreeNavigation's Items only raises its
                // own PropertyChanged.
                if (navigation != null)
                {
                    navigation.IsUpdateSelectedItems = true;
                    // The handler receives the accepted item, null when the value was rejected.
                    navigation.CurrentItemChanged?.Invoke(m_CurrentItem);
                }
            }
        }

        public T RefItem
        {
            get; set;
        }

        public TreeNavigation<T> RootNavigation
        {
            get;
            internal set;
        }

        public TreeNavigation<T> GetRefNavigation()
        {
            var curItem = this;
            // Walks Parent links up to the top-level item, since only items placed directly in a
            // navigation's Items have RootNavigation set.
            for (; curItem!=null && curItem.Parent != null; curItem = curItem.Parent);

            if (curItem != null)
                return curItem.RootNavigation;

            return null;
        }

    }

}
