/*
 * Selects a TreeViewItem when it is right-clicked, so that later right-click handling, such as a
 * context menu, applies to the item under the mouse rather than the previous selection. The
 * behavior hooks the preview right-button event on attach and unhooks it on detach.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace WelraTec.Wpf.Behaviors
{
    public class TreeItemRightClickBehavior : Behavior<UIElement>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            // The preview event fires before the item's own handling, and because it is left
            // unhandled the right click still continues normally.
            this.AssociatedObject.PreviewMouseRightButtonDown += new MouseButtonEventHandler(AssociatedObject_PreviewMouseRightButtonDown);
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            this.AssociatedObject.PreviewMouseRightButtonDown -= new MouseButtonEventHandler(AssociatedObject_PreviewMouseRightButtonDown);
        }

        private void AssociatedObject_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            var clickelement = e.OriginalSource as UIElement;
            if (clickelement == null) return;
            // The item is found from the innermost hit element, and clicks outside any
            // TreeViewItem leave the selection unchanged.
            var treeViewItem = clickelement.GetParentType<TreeViewItem>();
            if (treeViewItem != null)
            {
                treeViewItem.IsSelected = true;
            }
        }
    }
}
