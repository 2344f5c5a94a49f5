/*
 * Initializes CEF once per process. Calling the empty Init runs the static constructor, which
 * extends PATH and then initializes CEF with zh-CN locale settings unless CEF is already
 * initialized.
 */
namespace CEFSharpWpf
{
    public static class OneTimeLoad
    {
        static OneTimeLoad()
        {
            SetBrowserEnvironment.SetEnvironment();
            if (!CefSharp.Cef.IsInitialized)
            {
                CefSharp.CefSettings settings = new CefSharp.CefSettings();
                settings.Locale = "zh-CN";
                settings.AcceptLanguageList = "zh-CN";
                CefSharp.Cef.Initialize(settings);
                CefSharp.CefSharpSettings.LegacyJavascriptBindingEnabled = true;
            }
        }

        public static void Init()
        {
        }
    }
}
