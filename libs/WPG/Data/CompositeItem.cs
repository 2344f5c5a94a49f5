using System.Collections.ObjectModel;

namespace WPG.Data
{
    /// <summary>
    /// An item made of other items; PropertyGrid.Instance takes one and lists its Property items.
    /// </summary>
    public class CompositeItem : Item
    {
        public ObservableCollection<Item> Items { get; } = new ObservableCollection<Item>();
    }
}
