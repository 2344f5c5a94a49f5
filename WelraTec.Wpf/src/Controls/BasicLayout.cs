/*
 * NChildWindow is a user control shown inside a NavigationBar. Its width follows the ActualWidth
 * of the nearest ScrollContentPresenter ancestor. On Loaded it reads the NParameter attached
 * through NavigationBar.GetParameter and queues LoadData with that parameter's StartParameter.
 * Data loads once unless EveryTimeLoad is set or ResetLoadData clears the flag, and OnceBreakLoad
 * can skip a load. Show and Close add the window to a navigation bar or remove it; some overloads
 * first attach an NParameter, which the Loaded and Unloaded handlers then pass on in
 * NChildWindowArgs.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.Windows.Data;
using System.Xml.Serialization;
using System.Windows.Media.Animation;
using WelraTec.Data;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Threading;

namespace WelraTec.Wpf.Controls
{
    [ContentProperty("Content")]
    public class NChildWindow : UserControl
    {
        public MomentVariable<bool> OnceBreakLoad
        {
            get;
            private set;
        } = new MomentVariable<bool>(false);
        /// <summary>
        /// Set only after the queued LoadData has run, so a second Loaded that arrives before then
        /// can queue a second load.
        /// </summary>
        private bool m_IsLoadData = false;

        public NChildWindow()
        {
            // The width binding is set in the constructor. Without a ScrollContentPresenter
            // ancestor it resolves to nothing and Width keeps its default.
            BindingWidth();

            Loaded += NChildWindow_Loaded;
            Unloaded += NChildWindow_Unloaded;
        }

        /// <summary>
        /// Passes OnClose the parameter attached at that moment, so a parameter given to
        /// Close(NParameter) reaches overrides.
        /// </summary>
        private static void NChildWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            var self = sender as NChildWindow;
            if (self == null)
                return;
            self.OnClose(new NChildWindowArgs(e)
            {
                RefParameter = NavigationBar.GetParameter(self)
            });

        }

        private static void NChildWindow_Loaded(object sender, RoutedEventArgs e)
        {
            var self = sender as NChildWindow;
            if (self == null)
                return;
            self.OnLoad(new NChildWindowArgs(e)
            {
                RefParameter = NavigationBar.GetParameter(self)
            });
        }

        protected virtual void OnLoad(NChildWindowArgs args)
        {

            // With EveryTimeLoad false, only the first Loaded loads data; later Loaded events skip
            // it until ResetLoadData clears the flag.
            if (EveryTimeLoad || !m_IsLoadData)
            {
                //页数重复加载中断
                if (OnceBreakLoad.Value)
                {
                    // Returns without loading and without setting m_IsLoadData, so a later Loaded
                    // can still load.
                    return;
                }
                // Queued at Loaded priority rather than run inside the Loaded handler, so LoadData
                // runs after the pending dispatcher work of higher priority.
                Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
                {
                    if (args.RefParameter != null)
                    {
                        // StartParameter may itself be null; with no NParameter attached, LoadData
                        // receives null.
                        LoadData(args.RefParameter.StartParameter);
                    }
                    else
                    {
                        LoadData(null);
                    }
                    m_IsLoadData = true;
                }));

            }
        }


        protected virtual void OnClose(NChildWindowArgs args)
        {

        }

        public string Title
        {
            get { return GetValue(TitleProperty) as string; }
            set { SetValue(TitleProperty, value); }
        }

        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title",
                typeof(string),
                typeof(NChildWindow),
                new PropertyMetadata(string.Empty));


        /// <summary>
        /// Uses the static CurrentNavigation and does nothing when there is none.
        /// </summary>
        public virtual void Show()
        {
            if (NavigationBar.CurrentNavigation != null)
            {
                NavigationBar.CurrentNavigation.Add(this);
            }
        }
        public virtual void Show(NavigationBar bar)
        {
            if (bar != null)
            {
                bar.Add(this);
            }
        }
        /// <summary>
        /// Walks up from parent to find a NavigationBar; if none is found the window is not shown.
        /// </summary>
        public virtual void Show(UIElement parent)
        {
            var nav = parent.GetParentType<NavigationBar>();
            if (nav != null)
            {
                nav.Add(this);
            }
        }

        /// <summary>
        /// The parameter is attached before Show, so the Loaded handler can read it.
        /// </summary>
        public void Show(NParameter parameter)
        {
            NavigationBar.SetParameter(this, parameter);
            Show();
        }
        public void ResetLoadData()
        {
            m_IsLoadData = false;
        }

        /// <summary>
        /// 是否每次加载都刷新数据
        /// </summary>
        public bool EveryTimeLoad { get; protected set; }

        protected virtual void LoadData(LoadParameter parameter)
        {

        }
        public void SetStartParameter(NParameter parameter)
        {
            NavigationBar.SetParameter(this, parameter);
        }


        /// <summary>
        /// Removes the window from CurrentNavigation, which is not necessarily the bar it was shown
        /// in.
        /// </summary>
        public virtual void Close()
        {
            if (NavigationBar.CurrentNavigation != null)
            {
                NavigationBar.CurrentNavigation.Remove(this);
            }
        }

        public void Close(NParameter parameter)
        {
            NavigationBar.SetParameter(this, parameter);
            Close();
        }

        public static readonly DependencyProperty AttachElementProperty =
            DependencyProperty.Register("AttachElement",
                                        typeof(UIElement),
                                        typeof(NChildWindow),
                                        new PropertyMetadata(null));

        /// <summary>
        /// 附加的控件
        /// </summary>
        public UIElement AttachElement
        {
            get { return this.GetValue(AttachElementProperty) as UIElement; }
            set { this.SetValue(AttachElementProperty, value); }
        }


        private void BindingWidth()
        {
            var binding = new RelativeSource(RelativeSourceMode.FindAncestor);
            binding.AncestorType = typeof(ScrollContentPresenter);
            var bing = new Binding("ActualWidth");
            bing.RelativeSource = binding;
            this.SetBinding(WidthProperty, bing);
        }

    }

    public class NChildWindowArgs : RoutedEventArgs
    {
        /// <summary>
        /// Copies RoutedEvent, Source and Handled from the original Loaded or Unloaded args.
        /// </summary>
        public NChildWindowArgs(RoutedEventArgs args)
        {
            RoutedEvent = args.RoutedEvent;
            Source = args.Source;
            Handled = args.Handled;
        }

        public NParameter RefParameter { get; set; }
    }

    /// <summary>
    /// 在打开窗口的时候传入窗口的参数
    /// </summary>
    public class NParameter
    {
        public NParameter()
        {
        }
        public NParameter(bool isClear)
        {
            IsClear = isClear;
        }
        public NParameter(LoadParameter parameter)
        {
            StartParameter = parameter;
        }
        public bool IsClear { get; set; }
        public LoadParameter StartParameter { get; set; }
    }

}
