/*
 * Decides whether the merge window may close: on confirm it walks the grid's item tree and counts
 * every AssigmentItemProperty whose value is null or whose string form is empty. If that count is
 * zero the window closes with DialogResult true. Otherwise WinPointMergeTip shows the count, and
 * the window closes only if the user accepts it.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using QUAVADOR.RevitUtils.Windows;
using WPfPointInfo.InfoProperty;
using QUAVADOR.DotNetUtils.Extend;
using QUAVADOR.DotNetUtils;

namespace QUAVADOR.RALVANO.ModeInfoEdit
{
    /// <summary>
    /// WinPointInfoMerge.xaml 的交互逻辑
    /// </summary>
    public partial class WinPointInfoMerge : WinBase
    {
        public WinPointInfoMerge()
        {
            InitializeComponent();
        }

        private void BtnConfirm_OnClick(object sender, RoutedEventArgs e)
        {
            int count = GetNullItemsCount();
            if (count > 0)
            {
                WinPointMergeTip win = new WinPointMergeTip();
                // Declining the tip leaves DialogResult unset, so this window stays open for
                // further editing.
                if (win.Show(count))
                {
                    this.DialogResult = true;
                }
            }
            else
            {
                this.DialogResult = true;
            }
        }

        private int GetNullItemsCount()
        {
            ObservableCollection<ItemProperty> items = this.InfoGrid.ItemsSource;
            List<ItemProperty> nullItems = new List<ItemProperty>();

            foreach (ItemProperty t in items)
            {
                GetAssigmentItems(t, nullItems);
            }
            // Counts only the collected assignment items, not category nodes, so empty categories
            // never trigger the warning.
            int count = nullItems.Where(t => t.Value == null || t.Value.ToString().IsNullOrEmpty()).GetCount();

            return count;
        }

        private void GetAssigmentItems(ItemProperty item, List<ItemProperty> items)
        {
            if (item is AssigmentItemProperty)
            {
                items.Add(item);
            }

            // Recursion continues below assignment items as well, so nested assignment items at
            // any depth are counted.
            foreach (ItemProperty t in item.Children)
            {
                GetAssigmentItems(t, items);
            }
        }
    }
}
