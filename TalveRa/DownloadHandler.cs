/*
 * Lets every download in the embedded browser proceed and logs it. It starts each download with a
 * save dialog, and on progress updates it logs cancellation and completion.
 */
using CefSharp;
using System.Windows;

namespace TalveRa
{
    class DownloadHandler : IDownloadHandler
    {
        public void OnBeforeDownload(IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback)
        {
            string downloadInfo = $"Download file: {downloadItem.SuggestedFileName}, id: {downloadItem.Id}, url: {downloadItem.Url}, mimetype: {downloadItem.MimeType}";
            Logger.LogInfo(downloadInfo);

            if (!callback.IsDisposed)
            {
                using (callback)
                {
                    // An empty path with showDialog true makes CEF ask the user where to save,
                    // starting from the suggested file name; the using block disposes the callback
                    // once it has been continued.
                    callback.Continue("", true);
                }
            }
        }

        public void OnDownloadUpdated(IBrowser browser, DownloadItem downloadItem, IDownloadItemCallback callback)
        {
            if (downloadItem.IsCancelled)
            {
                Logger.LogInfo("File download cancelled - id: {0}", downloadItem.Id);
            }
            if (downloadItem.IsComplete)
            {
                Logger.LogInfo("File download completed - id: {0}, path: {1}", downloadItem.Id, downloadItem.FullPath);
            }
            // The update callback is only disposed, never used to pause or cancel, so each
            // download runs until it completes or is cancelled elsewhere.
            if (!callback.IsDisposed)
            {
                using(callback)
                {

                }
            }
        }
    }
}
