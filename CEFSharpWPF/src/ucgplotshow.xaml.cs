/*
 * A user control that hosts a Chromium browser. Constructing it makes sure CEF is initialized,
 * loading it installs a request handler, and Show stores a URL and navigates to it. The Copy
 * command puts the stored URL on the clipboard, and wrappers expose JavaScript object registration
 * and script execution.
 */
using CEFSharpWpf;
using CefSharp;
using Newtonsoft.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CEFSharpWPF
{
    /// <summary>
    /// UcGplotShow.xaml 的交互逻辑
    /// </summary>
    public partial class UcGplotShow : UserControl
    {
        public UcGplotShow()
        {
            OneTimeLoad.Init();
            InitializeComponent();
            this.CommandBindings.Add( new CommandBinding( ApplicationCommands.Copy, CopyURL_Click ) );
            this.Loaded += UcGplotShow_Loaded;
        }

        private void UcGplotShow_Loaded( object sender, RoutedEventArgs e )
        {
            // Each Loaded event, which can fire again when the control is re-added to the visual
            // tree, assigns a new handler instance.
            var srh = new SgRequestHandle();
            webBrowser.RequestHandler = srh;
        }

        public string URL { get; set; } = "http://203.0.113.10:8888/#/demo";

        private void CopyURL_Click( object s, ExecutedRoutedEventArgs e )
        {
            Clipboard.SetDataObject( URL ?? string.Empty );
        }        

        private void ReloadUrl( string url )
        {
            // When the browser is not yet initialized only its Address is set, and the browser
            // later starts at it.
            webBrowser.Address = URL;
            if (webBrowser.IsBrowserInitialized)//检查浏览器是否已经初始化
            {
                webBrowser.Load( url );
            }
        }

        public void Refresh()
        {
            if( webBrowser.IsBrowserInitialized )
            {
                // Does nothing until the browser is initialized. Address is set alongside Load so
                // the two stay in step.
                webBrowser.Address = URL;
                webBrowser.Load( URL );
            }
        }

        public void Show( string url, string title = "" )
        {
            // URL is set before ReloadUrl because ReloadUrl assigns Address from the property, not
            // from its argument.
            this.URL = url;
            ReloadUrl( url );
        }

        #region 公开
        public CefSharp.Wpf.ChromiumWebBrowser Browser
        {
            get
            {
                return webBrowser;
            }
        }
        /// <summary>
        /// 注册托管给JS调用的对象
        /// </summary>
        /// <param name="objName">名称-对应JS里面的</param>
        /// <param name="obj">对象，浏览器会通过反射获取其中的方法和属性</param>
        public void RegisterJsObject( string objName, object obj )
        {
            // With camel-casing off, script sees member names exactly as declared in .NET.
            Browser.RegisterJsObject( objName, obj, new CefSharp.BindingOptions { CamelCaseJavascriptNames = false } );
        }
        /// <summary>
        /// 执行JS脚本
        /// </summary>
        /// <param name="fun"></param>
        public void ExecuteJsFun( string fun )
        {
            // Fire-and-forget: the script's result is not returned.
            Browser.ExecuteScriptAsync( fun );
        }
        #endregion
    }
}
