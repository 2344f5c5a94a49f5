/*
 * Pager control whose template may supply First, Previous, Next and Last buttons. Each click
 * computes a 1-based target page and goes through ChangePageIndex, as does an outside change to
 * CurrentPageIndex through its property callback. ChangePageIndex raises the cancellable
 * PageIndexChanging, then sets CurrentPageIndex and raises PageIndexChanged, or restores the old
 * index if the change was cancelled. Finally it notifies CanGoFirst and CanGoLast. The
 * InnerEditing flag stops the writes that ChangePageIndex makes from re-entering it through the
 * callback.
 */
using WelraTec;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.CompilerServices;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace WelraTec.Wpf.Controls
{
    internal class LinkPager
    {
        public LinkPager()
        {

        }
    }

    public class NavigationPager : Control, INotifyPropertyChanged
    {
        public static readonly DependencyProperty AttachElementProperty =
            DependencyProperty.Register("AttachElement",
                                        typeof(UIElement),
                                        typeof(NavigationPager),
                                        new PropertyMetadata(null));

        /// <summary>
        /// Direct routing: only handlers attached to the pager itself receive these events.
        /// </summary>
        public static readonly RoutedEvent PageIndexChangingEvent = EventManager.RegisterRoutedEvent("PageIndexChanging", RoutingStrategy.Direct, typeof(EventHandler<PageChangingEventArgs>), typeof(NavigationPager));          //申明并注册路由事件  
        public static readonly RoutedEvent PageIndexChangedEvent = EventManager.RegisterRoutedEvent("PageIndexChanged", RoutingStrategy.Direct, typeof(EventHandler<PageChangedEventArgs>), typeof(NavigationPager));

        static NavigationPager()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(NavigationPager), new FrameworkPropertyMetadata(typeof(NavigationPager)));
        }

        public static readonly DependencyProperty CurrentPageIndexProperty =
          DependencyProperty.Register("CurrentPageIndex",
          typeof(int),
          typeof(NavigationPager),
          new PropertyMetadata(1, OnCurrentPageChanged));


        public static readonly DependencyProperty TotalPageCountProperty =
        DependencyProperty.Register("TotalPageCount",
        typeof(int),
        typeof(NavigationPager),
        new PropertyMetadata(0, OnPageCountChanged));

        public static readonly DependencyProperty TotalPageVisibleProperty =
        DependencyProperty.Register("TotalPageVisible",
        typeof(bool),
        typeof(NavigationPager),
        new PropertyMetadata(true));

        public int CurrentPageIndex
        {
            get { return (int)GetValue(CurrentPageIndexProperty); }
            set { SetValue(CurrentPageIndexProperty, value); }
        }


        public int TotalPageCount
        {
            get { return (int)GetValue(TotalPageCountProperty); }
            set { SetValue(TotalPageCountProperty, value); }
        }


        public bool TotalPageVisible
        {
            get { return (bool)GetValue(TotalPageVisibleProperty); }
            set { SetValue(TotalPageVisibleProperty, value); }
        }


        /// <summary>
        /// 改变附加的控件
        /// </summary>
        public UIElement AttachElement
        {
            get { return this.GetValue(AttachElementProperty) as UIElement; }
            set { this.SetValue(AttachElementProperty, value); }
        }


        /// <summary>
        /// Runs for any outside set, for example from a binding, so that change also raises both
        /// events and can be cancelled.
        /// </summary>
        private static void OnCurrentPageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var self = d as NavigationPager;
            if (self != null)
            {
                self.ChangePageIndex((int)e.OldValue, (int)e.NewValue);
            }
        }
        /// <summary>
        /// A change to the page count only refreshes the button states; CurrentPageIndex is not
        /// clamped to it.
        /// </summary>
        private static void OnPageCountChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var self = d as NavigationPager;
            if (self != null)
            {
                self.NotifyBtnEnabled();
            }
        }


        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Each button is optional; a template without it simply lacks that action.
            var btn_First = this.Template.FindName("BtnFirst", this) as Button;
            if (btn_First != null)
            {
                btn_First.Click += BtnFirst_Click;
            }
            var btn_Previous = this.Template.FindName("BtnPrevious", this) as Button;
            if (btn_Previous != null)
            {
                btn_Previous.Click += BtnPrevious_Click;
            }
            var btn_Next = this.Template.FindName("BtnNext", this) as Button;
            if (btn_Next != null)
            {
                btn_Next.Click += BtnNext_Click;
            }
            var btn_Last = this.Template.FindName("BtnLast", this) as Button;
            if (btn_Last != null)
            {
                btn_Last.Click += BtnLast_Click;
            }
        }
        private void BtnLast_Click(object sender, RoutedEventArgs e)
        {
            // Jumps straight to TotalPageCount, for example page 7 of 7.
            SetCurrentPageIndex(TotalPageCount);
        }

        private void BtnNext_Click(object sender, RoutedEventArgs e)
        {
            // Clamped at the last page. Page 3 of 5 goes to 4; on page 5 of 5, min(6, 5) = 5, and
            // the events are still raised for the unchanged index.
            SetCurrentPageIndex(Math.Min(CurrentPageIndex + 1, TotalPageCount));
        }

        private void BtnPrevious_Click(object sender, RoutedEventArgs e)
        {
            // Clamped at page 1: from page 1, max(0, 1) = 1.
            SetCurrentPageIndex(Math.Max(CurrentPageIndex - 1, 1));
        }

        private void BtnFirst_Click(object sender, RoutedEventArgs e)
        {
            SetCurrentPageIndex(1);
        }


        public bool CanGoFirst
        {
            get
            {
                return CurrentPageIndex > 1;
            }
        }
        public bool CanGoLast
        {
            get
            {
                return CurrentPageIndex < TotalPageCount;
            }
        }


        /// <summary>
        /// Re-entry guard for ChangePageIndex, set while a change is being processed.
        /// </summary>
        private bool InnerEditing
        {
            get;
            set;
        }
        /// <summary>
        /// Public, so callers can set CurrentPageIndex between BeginInEdit and EndInEdit without
        /// any events.
        /// </summary>
        public void BeginInEdit()
        {
            InnerEditing = true;
        }
        public void EndInEdit()
        {
            InnerEditing = false;
        }


        /// <summary>
        /// Uses the current index as the old one. The write inside ChangePageIndex is blocked by
        /// the guard, so each event is raised once.
        /// </summary>
        public void SetCurrentPageIndex(int index)
        {
            ChangePageIndex(CurrentPageIndex, index);
        }
        private void ChangePageIndex(int oldIndex, int newIndex)
        {
            if (InnerEditing) return;
            try
            {
                this.BeginInEdit();
                PageChangingEventArgs args = new PageChangingEventArgs()
                {
                    OldPageIndex = oldIndex,
                    NewPageIndex = newIndex
                };
                args.RoutedEvent = PageIndexChangingEvent;
                args.Source = this;
                this.RaiseEvent(args);
                // On cancel, an outside set has already stored the new value, so the old index is
                // written back; for a button click this writes back the unchanged value.
                if (!args.IsCancel)
                {
                    // Set before PageIndexChanged is raised, so its handlers read the new index.
                    CurrentPageIndex = newIndex;
                    var currentArgs = new PageChangedEventArgs()
                    {
                        CurrentPageIndex = newIndex
                    };
                    currentArgs.RoutedEvent = PageIndexChangedEvent;
                    currentArgs.Source = this;
                    this.RaiseEvent(currentArgs);
                }
                else
                {
                    CurrentPageIndex = oldIndex;
                }
            }
            finally
            {
                // In finally, so the guard is cleared and button states are refreshed even if a
                // handler throws.
                EndInEdit();
                this.NotifyBtnEnabled();
            }
        }

        #region 路由事件

        /// <summary>
        /// 定义并暴露路由事件PageIndexChanging（事件名）关键字用于增加对事件的处理
        /// </summary>
        public event EventHandler<PageChangingEventArgs> PageIndexChanging
        {
            add { this.AddHandler(PageIndexChangingEvent, value); }
            remove { this.RemoveHandler(PageIndexChangingEvent, value); }
        }


        public event EventHandler<PageChangedEventArgs> PageIndexChanged
        {
            add { this.AddHandler(PageIndexChangedEvent, value); }
            remove { this.RemoveHandler(PageIndexChangedEvent, value); }
        }
        #endregion

        /// <summary>
        /// CanGoFirst and CanGoLast are plain properties computed from dependency properties, so
        /// bindings learn of their changes only through this event.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public void NotifyBtnEnabled()
        {
            this.NotifyPropertyChanged("CanGoFirst");
            this.NotifyPropertyChanged("CanGoLast");
        }
    }


    public class PageChangedEventArgs : RoutedEventArgs
    {
        public int CurrentPageIndex
        {
            get;
            set;
        }

    }

    public class PageChangingEventArgs : RoutedEventArgs
    {
        public int OldPageIndex
        {
            get;
            set;
        }

        public int NewPageIndex
        {
            get;
            set;
        }

        /// <summary>
        /// A PageIndexChanging handler sets this to reject the change.
        /// </summary>
        public bool IsCancel
        {
            get;
            set;
        }
    }
}
