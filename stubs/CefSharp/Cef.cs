// Stands in for the CefSharp browser control's process-wide setup (CefSharp is not served here; no
// browser engine runs). Initialize marks the process as set up, once; Shutdown clears that mark.
using System;

namespace CefSharp
{
    public static class Cef
    {
        public static bool IsInitialized { get; private set; }

        public static bool Initialize(CefSettings settings)
        {
            if (IsInitialized)
                throw new InvalidOperationException("Cef.Initialize may run only once.");
            IsInitialized = true;
            return true;
        }

        public static void Shutdown()
        {
            IsInitialized = false;
        }
    }

    public class CefSettings
    {
        public string Locale { get; set; }
        public string AcceptLanguageList { get; set; }
    }

    public static class CefSharpSettings
    {
        /// <summary>Must be true before ChromiumWebBrowser.RegisterJsObject is called.</summary>
        public static bool LegacyJavascriptBindingEnabled { get; set; }
    }

    public class BindingOptions
    {
        public bool CamelCaseJavascriptNames { get; set; } = true;
    }
}
