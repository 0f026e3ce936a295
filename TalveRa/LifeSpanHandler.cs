/*
 * Decides where popups from the embedded browser go. A URL starting with the chooser prefix opens
 * as a CEF popup and is recorded in PopupUrlList. Any other non-empty target is handed to the
 * operating system, but only if it is an absolute http, https or mailto link. DoClose returns
 * false, so CEF's normal close handling proceeds.
 */
using CefSharp;
using System;

namespace TalveRa
{
    class LifeSpanHandler : ILifeSpanHandler
    {
        private const string DropBoxLink = "https://www.dropbox.com/chooser?";
        public bool DoClose(IWebBrowser browserControl, IBrowser browser)
        {
            return false;
        }

        public void OnAfterCreated(IWebBrowser browserControl, IBrowser browser)
        {
        }

        public void OnBeforeClose(IWebBrowser browserControl, IBrowser browser)
        {
        }

        public bool OnBeforePopup(IWebBrowser browserControl, IBrowser browser, IFrame frame, string targetUrl, string targetFrameName, WindowOpenDisposition targetDisposition, bool userGesture, IWindowInfo windowInfo, ref bool noJavascriptAccess, out IWebBrowser newBrowser)
        {
            string popupInfo = $"browser: {browserControl.GetHashCode()}, source: {frame.Url}, target url: {targetUrl}, target frame: {targetFrameName}, disposition: {targetDisposition}, gesture: {userGesture}";
            Logger.LogInfo("LifeSpanHandler.OnBeforePopup - {0}", popupInfo);
            // IndexOf(...) != 0 means the URL doesn't begin with the prefix; the chooser URL with
            // a query appended matches at index 0 and stays in the app. Returning true cancels the
            // CEF popup for everything else.
            if (targetUrl.IndexOf(DropBoxLink) != 0) // everything but the dropbox chooser opens outside the application
            {
                if (targetUrl.Length > 0)
                {
                    Logger.LogInfo("Open external link: {0}", targetUrl);
                    if (IsSafeExternalLink(targetUrl))
                    {
                        System.Diagnostics.Process.Start(targetUrl);
                    }
                }
                newBrowser = null;
                return true;
            }
            else
            {
                PopupUrlList.AddUrl(targetUrl);
            }
            newBrowser = null;
            return false;
        }

        /// <summary>
        /// A relative path or a file: URI fails this test, so Process.Start is handed only absolute
        /// http, https or mailto links.
        /// </summary>
        private static bool IsSafeExternalLink(string url)
        {
            Uri uri;
            return Uri.TryCreate(url, UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeMailto);
        }
    }
}
