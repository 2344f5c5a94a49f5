using CefSharp;
using CefSharp.Wpf;

namespace CEFSharpWpf
{
    /// <summary>
    /// Opens every pop-up in the same browser instead of a new window.
    /// </summary>
    public class OpenPageSelf : ILifeSpanHandler
    {
        public bool OnBeforePopup(ChromiumWebBrowser browser, string targetUrl)
        {
            browser.Load(targetUrl);
            return true;
        }
    }
}
