/*
 * Extension methods that climb or search WPF trees for an element of a given type. GetOwnerWindow
 * follows the logical Parent chain for FrameworkElements and the visual parent chain for other
 * UIElements. The generic helpers search visual ancestors or descendants. The "Self" variants also
 * test the starting element.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WelraTec.Wpf
{
    public static class FrameworkElementExtend
    {
        /// <summary>
        /// 获取指定具体元素对应的拥有者窗口
        /// </summary>
        public static Window GetOwnerWindow(this FrameworkElement frameworkElement)
        {
            // The logical tree is used here. Recursion stops with null when a parent is not a
            // FrameworkElement, or when the root is reached without finding a Window.
            var ownerWindow = frameworkElement.Parent as Window;
            // 根元素如果被赋过值，就会导致逻辑树上有Window.
            if (frameworkElement.Parent != null && ownerWindow == null)
            {
                var parent = frameworkElement.Parent as FrameworkElement;
                if (parent != null)
                    ownerWindow = parent.GetOwnerWindow();
            }
            return ownerWindow;
        }

        /// <summary>
        /// For a FrameworkElement argument, the compiler picks the more specific logical-tree
        /// overload above. This one is used only for other UIElements, and its recursion stays on
        /// the visual tree.
        /// </summary>
        public static Window GetOwnerWindow(this UIElement uiElement)
        {
            var parent = VisualTreeHelper.GetParent(uiElement);
            var ownerWindow = parent as Window;
            // 根元素如果被赋过值，就会导致逻辑树上有Window.
            if (parent != null && ownerWindow == null)
            {
                var parentUiElement = parent as UIElement;
                if (parentUiElement != null)
                    ownerWindow = (parentUiElement).GetOwnerWindow();
            }
            return ownerWindow;
        }

        /// <summary>
        /// 获取指定元素的指定类型的父元素，若无，则返回null
        /// </summary>
        public static T GetParentType<T>(this Visual uiElement) where T : FrameworkElement
        {
            // The search starts at the visual parent, so the element itself never matches. It
            // returns the nearest ancestor of type T. It returns null at the root or at a parent
            // that is not a Visual.
            var parent = VisualTreeHelper.GetParent(uiElement);
            var ownerWindow = parent as T;
            // 根元素如果被赋过值，就会导致逻辑树上有Window.
            if (parent != null && ownerWindow == null)
            {
                var parentUiElement = parent as Visual;
                if (parentUiElement != null)
                    ownerWindow = (parentUiElement).GetParentType<T>();
            }
            return ownerWindow;
        }

        /// <summary>
        /// Like GetParentType, but the element itself is returned first if it is a T.
        /// </summary>
        public static T GetParrentTypeSelf<T>(this Visual uiElement) where T : FrameworkElement
        {
            var ownerWindow = uiElement as T;
            if (ownerWindow != null) return ownerWindow;
            var parent = VisualTreeHelper.GetParent(uiElement);
            var parentUiElement = parent as Visual;
            if (parentUiElement != null)
                ownerWindow = (parentUiElement).GetParrentTypeSelf<T>();
            return ownerWindow;
        }

        /// <summary>
        /// Returns the element itself if it is a T. Otherwise it searches children depth-first and
        /// returns the first match in pre-order.
        /// </summary>
        public static T GetChildTypeSelf<T>(this Visual uiElement) where T : FrameworkElement
        {
            var ownerWindow = uiElement as T;
            if (ownerWindow == null)
            {
                var childVisualCount = VisualTreeHelper.GetChildrenCount(uiElement);
                for (int i = 0; i < childVisualCount; i++)
                {
                    var childUiElement = VisualTreeHelper.GetChild(uiElement, i) as Visual;
                    if (childUiElement != null)
                    {
                        ownerWindow = childUiElement.GetChildTypeSelf<T>();
                        if (ownerWindow != null)
                            return ownerWindow;
                    }
                }
            }
            return ownerWindow;
        }

        /*    找第一个指定类型的可视化子元素：当前层找不到就一直往下找，找到就停住。    */

        public static T GetChildType<T>(this Visual uiElement) where T : FrameworkElement
        {
            // Each child is tested before its subtree is searched. A match deep under child 0
            // still wins over child 1, because child 0's subtree is finished before child 1 is
            // looked at.
            var childVisualCount = VisualTreeHelper.GetChildrenCount(uiElement);
            for (int i = 0; i < childVisualCount; i++)
            {
                var childUiElement = VisualTreeHelper.GetChild(uiElement, i) as Visual;
                var ownerWindow = childUiElement as T;
                if (ownerWindow != null)
                {
                    return ownerWindow;
                }
                if (childUiElement != null)
                {
                    ownerWindow = childUiElement.GetChildType<T>();
                    if (ownerWindow != null) return ownerWindow;
                }
            }
            return null;
        }
    }
}
