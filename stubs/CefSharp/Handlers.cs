// Stands in for the handler interfaces of the CefSharp browser control (CefSharp is not served here;
// no browser engine runs): the members the project's handlers implement and their argument types.
using System;
using System.IO;
using CefSharp.Wpf;

namespace CefSharp
{
    public interface IBrowser { }

    public class DownloadItem
    {
        public string SuggestedFileName { get; set; }
    }

    public interface IBeforeDownloadCallback : IDisposable
    {
        bool IsDisposed { get; }
        void Continue(string downloadPath, bool showDialog);
    }

    public interface IDownloadItemCallback { }

    public interface IDownloadHandler
    {
        void OnBeforeDownload(IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback);
        void OnDownloadUpdated(IBrowser browser, DownloadItem downloadItem, IDownloadItemCallback callback);
    }

    public interface IResponse
    {
        int StatusCode { get; }
    }

    public interface IRequestHandler
    {
        /// <summary>A filter that rewrites the body of this response, or null to leave it as it is.</summary>
        IResponseFilter GetResourceResponseFilter(IResponse response);
    }

    public interface ILifeSpanHandler
    {
        /// <summary>Returns true when the handler dealt with the pop-up, so no new window opens.</summary>
        bool OnBeforePopup(ChromiumWebBrowser browser, string targetUrl);
    }

    public enum FilterStatus
    {
        NeedMoreData,
        Done
    }

    /// <summary>
    /// Filter is called until it returns Done, each call with a fresh output stream whose Length is the
    /// room it offers; NeedMoreData asks for another call.
    /// </summary>
    public interface IResponseFilter : IDisposable
    {
        bool InitFilter();
        FilterStatus Filter(Stream dataIn, out long dataInRead, Stream dataOut, out long dataOutWritten);
    }
}
