/*
 * A single reusable browser window. Instance creates it on first use or after the old one is
 * disposed, and closing only hides it, so the same window and browser are shown again. Show sets
 * the URL and title, brings the window up and loads the page. When the browser is not yet
 * initialized, the load is left to the initialization handler.
 */
using CEFSharpWPF;
using QUAVADOR.RevitUtils.Windows;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CEFSharpWpf
{
    /// <summary>
    /// WinBrowser.xaml 的交互逻辑
    /// </summary>
    public partial class WinBrowser : WinBase
    {        public static WinBrowser Instance
        {
            get
            {
                // Every new window is preceded by another PATH extension.
                if (instance == null||instance.IsDisposed())
                {
                    SetBrowserEnvironment.SetEnvironment();
                    instance = new WinBrowser();
                    
                }
                return instance;
            }
        }

        int num = 0;
        private static WinBrowser instance;
        private string URL = "";

        WinBrowser()
        {
            InitializeComponent();
            Closing += WinBrowser_Closing;
            browser.DownloadHandler = new DownloadHandler();
            browser.LifeSpanHandler = new OpenPageSelf();
            this.CommandBindings.Add( new CommandBinding( ApplicationCommands.Copy, CopyURL_Click ) );
        }

        private void CopyURL_Click( object s, ExecutedRoutedEventArgs e )
        {
            Clipboard.SetDataObject( URL ?? string.Empty );
        }

        private void WinBrowser_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Visibility = Visibility.Collapsed;
            // Cancelling the close and collapsing the window keeps it alive, so Instance keeps
            // returning it instead of building a new one.
            e.Cancel = true;
        }

        private void ReloadUrl(string url)
        {
            if (browser.IsBrowserInitialized)//检查浏览器是否已经初始化
            {
                browser.Load(url);
                browser.Load(url);
            }
        }
        public void Refresh()
        {
            if (browser.IsBrowserInitialized)
            {
                browser.Address = URL;                
                browser.Load(URL);
            }
        }

        public void Show(string url, string title = "")
        {
            this.URL = url;
            Title = title;
            if (Visibility != Visibility.Visible)
            {
                // Calls the parameterless Window.Show, since this overload needs a URL.
                Show();
            }
            Activate();
            #region 重新加载页面
            ReloadUrl(url);
            #endregion
        }        

        private void Browser_OnIsBrowserInitializedChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Covers a Show made before initialization, whose ReloadUrl did nothing. URL then
            // holds the last address given to Show.
            if (browser.IsBrowserInitialized)
            {
                browser.Load(URL);
            }
        }


    }
}
