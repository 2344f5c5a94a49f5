// Stands in for the CefSharp browser control (CefSharp is not served here). No browser engine runs:
// the control keeps its address, handlers and registered script objects, becomes initialized when it
// is first loaded into a window or told to Load.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace CefSharp.Wpf
{
    public class ChromiumWebBrowser : Control
    {
        private static readonly DependencyPropertyKey IsBrowserInitializedKey = DependencyProperty.RegisterReadOnly(
            nameof(IsBrowserInitialized), typeof(bool), typeof(ChromiumWebBrowser),
            new PropertyMetadata(false, (d, e) => ((ChromiumWebBrowser)d).IsBrowserInitializedChanged?.Invoke(d, e)));

        private readonly Dictionary<string, object> jsObjects = new Dictionary<string, object>();

        public ChromiumWebBrowser()
        {
            Loaded += (s, e) => SetValue(IsBrowserInitializedKey, true);
        }

        public event DependencyPropertyChangedEventHandler IsBrowserInitializedChanged;

        public bool IsBrowserInitialized => (bool)GetValue(IsBrowserInitializedKey.DependencyProperty);

        public string Address { get; set; }

        public IRequestHandler RequestHandler { get; set; }
        public IDownloadHandler DownloadHandler { get; set; }
        public ILifeSpanHandler LifeSpanHandler { get; set; }

        public void Load(string url)
        {
            Address = url;
            SetValue(IsBrowserInitializedKey, true);
        }

        /// <summary>Makes obj reachable from the page's script under name; a name is taken once.</summary>
        public void RegisterJsObject(string name, object obj, BindingOptions options)
        {
            if (!CefSharpSettings.LegacyJavascriptBindingEnabled)
                throw new InvalidOperationException("CefSharpSettings.LegacyJavascriptBindingEnabled is false.");
            jsObjects.Add(name, obj);
        }

        /// <summary>No script engine runs here, so the script is not run.</summary>
        public void ExecuteScriptAsync(string script)
        {
        }
    }
}
