/*
 * Models a node in the project, building and floor tree around an MFileBase item. It keeps the
 * parent links of its children in step with its children, and exposes the selection state and icon
 * to the tree view.
 */
using System.Collections.ObjectModel;
using QUAVADOR.DotNetUtils.WPF;

namespace QUAVADOR.RALVANO.Model
{
    /// <summary>
    /// 项目、楼栋、楼层树的节点
    /// </summary>
    public class TreeNodeItem : BaseViewModelStub
    {
        private ObservableCollection<TreeNodeItem> m_Children = new ObservableCollection<TreeNodeItem>();
        private bool m_IsSelected;
        private string m_ImageStr;

        public TreeNodeItem(MFileBase item)
        {
            Item = item;
        }

        /// <summary>
        /// Fixed at construction; the node's display name comes from this item.
        /// </summary>
        public MFileBase Item { get; private set; }

        public TreeNodeItem Parent { get; set; }

        public string Name
        {
            // Computed on each read and not change-notified here; it is null when the node has no
            // item.
            get { return Item?.ToString(); }
        }

        public ObservableCollection<TreeNodeItem> Children
        {
            get { return m_Children; }
            set
            {
                m_Children = value;
                // Re-parents every node of the new collection to this node before the view is told
                // about the change.
                foreach (var child in value) child.Parent = this;
                NotifyPropertyChanged(nameof(Children));
            }
        }

        public bool IsSelected
        {
            get { return m_IsSelected; }
            set { m_IsSelected = value; NotifyPropertyChanged(nameof(IsSelected)); }
        }

        public string ImageStr
        {
            get { return m_ImageStr; }
            set { m_ImageStr = value; NotifyPropertyChanged(nameof(ImageStr)); }
        }

        public void AddChild(TreeNodeItem child)
        {
            // Appending is inserting at the end, so parent linking happens in one place.
            InsertChild(Children.Count, child);
        }

        public void InsertChild(int index, TreeNodeItem child)
        {
            // The parent is set before insertion, so the child already has its Parent when the
            // collection raises its change.
            child.Parent = this;
            Children.Insert(index, child);
        }

        public override string ToString()
        {
            // Same text as Name.
            return Name;
        }
    }
}
