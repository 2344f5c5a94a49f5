/*
 * A navigation bar control that keeps a stack of child windows as navigation items, with the last
 * item's window being the one shown. Add pushes a window and Remove cuts the stack back at that
 * window, except that a window whose attached Parameter has IsClear empties the whole stack
 * instead. On the push and cut paths, RaiseChange sets ShowWindow to the last window, or to
 * DefaultWindow when the stack is empty, sets GoBackVisible when more than one item remains, and
 * refreshes every item's title display. The class-wide Jump and GoBack commands cut the stack back
 * to a chosen item or to the item before the last. Wheel events over the content are passed on to
 * the template's PART_Child scroll viewer.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WelraTec.Wpf.Controls
{
    [TemplatePart(Name = PART_Child, Type = typeof(NavigationBar))]
    public class NavigationBar : Control
    {
        public static readonly DependencyProperty ParameterProperty =
            DependencyProperty.RegisterAttached("Parameter", typeof(NParameter), typeof(NavigationBar), new PropertyMetadata(default(NParameter)));
        [AttachedPropertyBrowsableForType(typeof(NChildWindow))]
        public static NParameter GetParameter(DependencyObject obj)
        {
            // The cast uses as, so a stored value that is not an NParameter reads as null.
            return obj.GetValue(ParameterProperty) as NParameter;
        }
        [AttachedPropertyBrowsableForType(typeof(NChildWindow))]
        public static void SetParameter(DependencyObject obj, object value)
        {
            obj.SetValue(ParameterProperty, value);
        }

        /// <summary>
        /// Created on the first read of CurrentNavigation and shared from then on; it is a
        /// different instance from any NavigationBar built in XAML.
        /// </summary>
        private static NavigationBar m_CurrentNavigation;
        public static NavigationBar CurrentNavigation
        {
            get
            {
                if (m_CurrentNavigation == null)
                {
                    m_CurrentNavigation = new NavigationBar();
                }
                return m_CurrentNavigation;
            }
        }

        public const string PART_Child = "PART_Child";

        public static readonly DependencyProperty ShowWindowProperty =
            DependencyProperty.Register("ShowWindow", typeof(NChildWindow), typeof(NavigationBar));

        ObservableCollection<NavigationItem> m_NavigationItems;

        static NavigationBar()
        {
            // Links the control to the default style keyed by its type; that style's template is
            // expected to supply the PART_Child scroll viewer.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(NavigationBar), new FrameworkPropertyMetadata(typeof(NavigationBar)));
            Jump = new RoutedCommand("跳转", typeof(NavigationBar));
            // Class bindings make both commands work on every NavigationBar, with the receiving
            // bar passed to the handlers as sender.
            CommandManager.RegisterClassCommandBinding(typeof(NavigationBar),
                new CommandBinding(NavigationBar.Jump, OnJumpCommand, CanExecuteJump));
            GoBack = new RoutedCommand("返回", typeof(NavigationBar));
            CommandManager.RegisterClassCommandBinding(typeof(NavigationBar),
                new CommandBinding(NavigationBar.GoBack, OnGoBackCommand, CanExecuteGoBack));
        }

        public static readonly DependencyProperty GoBackVisibleProperty =
            DependencyProperty.Register("GoBackVisible", typeof(bool), typeof(NavigationBar), new PropertyMetadata(default(bool)));

        public NavigationBar()
        {
            // Outside code sees only a read-only view over m_NavigationItems, so changes go
            // through Add, Remove and the commands.
            NavigationItems = new ReadOnlyObservableCollection<NavigationItem>(m_NavigationItems = new ObservableCollection<NavigationItem>());
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Null when the template has no ScrollViewer named PART_Child; the wheel forwarding
            // then does nothing.
            ChildContainer = this.GetTemplateChild(PART_Child) as ScrollViewer;
        }

        ScrollViewer ChildContainer { get; set; }

        internal NChildWindow ShowWindow
        {
            get
            {
                return (NChildWindow)GetValue(ShowWindowProperty);
            }
            set
            {
                SetValue(ShowWindowProperty, value);
            }
        }
        void RaiseChange()
        {
            ShowWindow = GetCurrentWindow();
            GoBackVisible = NavigationItems != null && NavigationItems.Count > 1;
            if (NavigationItems != null)
            {
                // Raising the WindowDisplay change on every item makes bound views re-read each
                // window's title.
                NavigationItems.ToList().ForEach(i => i.Refresh());
            }
        }

        public ReadOnlyObservableCollection<NavigationItem> NavigationItems { get; private set; }
        void AddNavigationItem(NavigationItem item)
        {
            m_NavigationItems.Add(item);
            RaiseChange();
        }

        /// <summary>
        /// 删除item子集
        /// </summary>
        /// <param name="item"></param>
        void RemoveNavigationItem(NavigationItem item)
        {
            // An item already in the list is matched itself; otherwise the match is by window, on
            // the last occurrence; that item and everything after it are dropped. With pages
            // A, B, C, D, removing C leaves A, B.
            var lastItem = m_NavigationItems.Contains(item) ? item : m_NavigationItems.LastOrDefault(p => p.Window == item.Window);
            if (lastItem != null)
            {
                int itemIndex = m_NavigationItems.IndexOf(lastItem);
                var removewindowitems = m_NavigationItems.ToList();
                m_NavigationItems.Clear();
                for (int i = 0; i < itemIndex; i++)
                {
                    m_NavigationItems.Add(removewindowitems[i]);
                }
                RaiseChange();
            }
        }
        public void Remove(NChildWindow window)
        {
            var parameter = GetParameter(window);
            // A clearing parameter empties the whole stack instead of cutting it at this window.
            if (parameter != null && parameter.IsClear)
            {
                m_NavigationItems.Clear();
            }
            else
                RemoveNavigationItem(new NavigationItem(window));
        }
        public void Add(NChildWindow window)
        {
            var parameter = GetParameter(window);
            if (parameter != null && parameter.IsClear)
            {
                m_NavigationItems.Clear();
            }
            else
                AddNavigationItem(new NavigationItem(window));
        }

        public NChildWindow GetCurrentWindow()
        {
            // An empty stack falls back to DefaultWindow, which may be null.
            if (m_NavigationItems == null || !m_NavigationItems.Any()) return DefaultWindow;
            return m_NavigationItems.LastOrDefault()?.Window;
        }

        /// <summary>
        /// 默认页面
        /// </summary>
        public NChildWindow DefaultWindow { get; set; }

        #region 自定义命令
        public static RoutedCommand Jump { get; private set; }

        private static void OnJumpCommand(Object sender, ExecutedRoutedEventArgs e)
        {
            NavigationBar nc = sender as NavigationBar;
            if (nc != null)
            {
                NavigationItem item = e.Parameter as NavigationItem;
                int index = nc.NavigationItems.IndexOf(item);
                // Example: with items A, B, C, D, jumping to B gives index 1, so removal starts at
                // C and leaves A, B.
                if (index < nc.NavigationItems.Count - 1)
                {
                    nc.RemoveNavigationItem(nc.NavigationItems[index + 1]);
                }
            }
        }

        private static void CanExecuteJump(object sender, CanExecuteRoutedEventArgs e)
        {
            NavigationBar nc = sender as NavigationBar;
            if (nc != null)
            {
                NavigationItem item = e.Parameter as NavigationItem;
                // Jumping to the item already shown is disabled, as is a missing parameter or one
                // that is not a NavigationItem.
                if (item == null || nc.NavigationItems.Last() == item)
                {
                    e.CanExecute = false;
                    return;
                }
            }
            e.CanExecute = true;
        }


        public static RoutedCommand GoBack { get; private set; }
        private static void OnGoBackCommand(Object sender, ExecutedRoutedEventArgs e)
        {
            NavigationBar nc = sender as NavigationBar;
            if (nc != null)
            {
                if (nc.NavigationItems != null && nc.NavigationItems.Count > 1)
                {
                    // Example: with A, B, C the target is B at index 1, so C is removed and B
                    // becomes the shown page.
                    NavigationItem item = nc.NavigationItems[nc.NavigationItems.Count - 2];
                    int index = nc.NavigationItems.IndexOf(item);
                    if (index < nc.NavigationItems.Count - 1)
                    {
                        nc.RemoveNavigationItem(nc.NavigationItems[index + 1]);
                    }
                }
            }
        }

        private static void CanExecuteGoBack(object sender, CanExecuteRoutedEventArgs e)
        {
            NavigationBar nc = sender as NavigationBar;
            if (nc != null)
            {
                // Enabled exactly when more than one item remains, as RaiseChange last set it.
                e.CanExecute = nc.GoBackVisible;
                return;
            }
            e.CanExecute = true;
        }
        #endregion

        internal bool GoBackVisible
        {
            get
            {
                return (bool)GetValue(GoBackVisibleProperty);
            }
            set
            {
                SetValue(GoBackVisibleProperty, value);
            }
        }

        /// <summary>
        /// 刷新所有页面
        /// </summary>
        public void RefreshWindows()
        {
            for (int i = 0; i < m_NavigationItems.Count; i++)
            {
                var item = m_NavigationItems[i];
                // Items whose window is null are skipped.
                item.Window?.ResetLoadData();
            }
        }
        /// <summary>
        /// 刷新上一页面数据
        /// </summary>
        public void RefreshPreWinddow()
        {
            if (NavigationItems != null && NavigationItems.Count > 1)
            {
                // The second-to-last item holds the page that GoBack returns to.
                NavigationItem item = NavigationItems[NavigationItems.Count - 2];
                item.Window.ResetLoadData();
            }
        }

        protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
        {
            base.OnPreviewMouseWheel(e);
            if (ChildContainer != null)
            {
                UIElement source = e.OriginalSource as UIElement;
                if (source == null)
                {
                    return;
                }
                // Starting from the nearest scroll viewer found from the wheel's source, the loop
                // climbs past viewers whose vertical bar is collapsed, to the first one that can
                // scroll vertically.
                ScrollViewer scroll = source.GetParrentTypeSelf<ScrollViewer>();
                while (scroll != null && scroll.ComputedVerticalScrollBarVisibility == Visibility.Collapsed)
                {
                    scroll = scroll.GetParentType<ScrollViewer>();
                }
                // A new MouseWheel event is raised on PART_Child only when it is that first
                // scrollable viewer; an inner viewer that can scroll vertically is left to handle
                // the wheel itself.
                if (scroll == ChildContainer)
                {
                    MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                    eventArg.RoutedEvent = MouseWheelEvent;
                    eventArg.Source = this;
                    ChildContainer.RaiseEvent(eventArg);
                }
            }
        }
    }

    /// <summary>
    /// Wraps one window for display; WindowDisplay gives the window's title, or "Null" for no
    /// window, and Refresh makes bound views read it again.
    /// </summary>
    public class NavigationItem : WelraTec.Data.BasePropertyChanged
    {
        internal NavigationItem(NChildWindow window)
        {
            Window = window;
        }
        internal NavigationItem()
        { }
        public void Refresh()
        {
            RaisePropertyChanged("WindowDisplay");
        }

        public NChildWindow Window { get; set; }
        public string WindowDisplay
        {
            get
            {
                if (Window == null) return "Null";
                return Window.Title;
            }
        }
    }
}
