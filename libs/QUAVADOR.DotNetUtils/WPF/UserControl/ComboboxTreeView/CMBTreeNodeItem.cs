using System.Collections.Generic;

namespace QUAVADOR.DotNetUtils.WPF.UserControl.ComboboxTreeView
{
    /// <summary>
    /// An item of a tree shown in a combo box: a code and a name.
    /// </summary>
    public interface ICMBTreeNodeItem
    {
        string Code { get; set; }
        string Name { get; set; }
    }

    public class BaseCodeName : ICMBTreeNodeItem
    {
        public string Code { get; set; }
        public string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// A node of a combo box tree: its item, its parent and its children (empty for a leaf).
    /// </summary>
    public class CMBTreeNodeItem<T> where T : ICMBTreeNodeItem
    {
        public CMBTreeNodeItem(T item, List<CMBTreeNodeItem<T>> children)
        {
            Item = item;
            Children = children ?? new List<CMBTreeNodeItem<T>>();
            foreach (var child in Children) child.Parent = this;
        }

        public T Item { get; }
        public CMBTreeNodeItem<T> Parent { get; private set; }
        public IList<CMBTreeNodeItem<T>> Children { get; }

        public override string ToString()
        {
            return Item?.Name;
        }
    }
}
