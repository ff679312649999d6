/*
 * Lets the host form follow CefSharp downloads: each download is offered through a save dialog,
 * and progress updates are raised again as events.
 */
using CefSharp;
using System;

namespace CefProject49
{
    public class DownloadHandler : IDownloadHandler
    {
        public event Action<object, DownloadItem> OnBeforeDownloadFired;
        public event Action<object, DownloadItem> OnDownloadUpdatedFired;
        public void OnBeforeDownload(IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback)
        {
            // MP4 downloads return before Continue is called, so no save location is chosen and
            // OnBeforeDownloadFired is not raised for them.
            if (downloadItem.MimeType == "video/mp4")
            {
                return;
            }
            OnBeforeDownloadFired?.Invoke(this, downloadItem);
            if (!callback.IsDisposed)
            {
                using (callback)
                {
                    // Passing true asks CEF to show the save dialog with the suggested name; the
                    // using block disposes the callback afterwards.
                    callback.Continue(downloadItem.SuggestedFileName, true);
                }
            }
        }
        public void OnDownloadUpdated(IBrowser browser, DownloadItem downloadItem, IDownloadItemCallback callback)
        {
            OnDownloadUpdatedFired?.Invoke(this, downloadItem);
        }
    }
}
