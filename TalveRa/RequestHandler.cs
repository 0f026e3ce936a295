/*
 * Handles CefSharp request callbacks for the browser. Most events are logged with the browser
 * object's hash code. It limits which URLs may load in the main frame, sends new-tab links to the
 * system's default handler, grants storage quota requests, and asks SmartClient to reload the app
 * when the render process ends. The owner sets HomeURL and SmartClient.
 */
using System;
using System.Windows;
using System.Windows.Interop;

using CefSharp;

using System.Diagnostics;

namespace TalveRa
{
    class RequestHandler : IRequestHandler
    {
        /// <summary>
        /// Must be set before any main-frame navigation, since OnBeforeBrowse passes it to IndexOf.
        /// </summary>
        public string HomeURL;
        public ISmartClientHandler SmartClient;

        /// <summary>
        /// Makes OnBeforeResourceLoad log the User-Agent only for the first request this handler
        /// sees.
        /// </summary>
        bool LogUserAgent = true;

        /// <summary>
        /// Logs the challenge and disposes the callback without supplying any credentials, then
        /// returns true.
        /// </summary>
        public bool GetAuthCredentials(IWebBrowser browserControl, IBrowser browser, IFrame frame, bool isProxy, string host, int port, string realm, string scheme, IAuthCallback callback)
        {
            object[] args = { browserControl.GetHashCode(), isProxy, host, port, realm, scheme };
            string info = string.Format("browser: {0}, is proxy: {1}, host: {2}, port: {3}, realm: {4}, scheme: {5}", args);
            Logger.LogInfo("RequestHandler.GetAuthCredentials - {0}", info);

            // callback
            if (!callback.IsDisposed)
            {
                using (callback) { }
            }

            return true;
        }

        public bool OnBeforeBrowse(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request, bool isRedirect)
        {
            // URLs allowed in the main frame:
            // - non-link navigations, except file://
            // - popup URLs
            // - HOME_URL and below
            if (frame.IsMain)
            {
                if ((request.TransitionType != TransitionType.LinkClicked && request.Url.IndexOf("file://") != 0) ||
                    (PopupUrlList.HasUrl(request.Url, true) == true) ||
                    (request.Url.IndexOf(HomeURL) == 0))
                {
                    object[] args = { browserControl.GetHashCode(), request.Url, request.Method, request.TransitionType, isRedirect, frame.IsMain };
                    string info = string.Format("browser: {0}, url: {1}, method: {2}, transition: {3}, redirect: {4}, main frame: {5}", args);
                    Logger.LogInfo("RequestHandler.OnBeforeBrowse - {0}", info);
                }
                else
                {
                    object[] args = { browser.GetHashCode(), request.Url, request.Method, request.TransitionType, isRedirect, frame.IsMain };
                    string info = string.Format("browser: {0}, url: {1}, method: {2}, transition: {3}, redirect: {4}, main frame: {5}", args);
                    Logger.LogInfo("RequestHandler.OnBeforeBrowse - request blocked - {0}", info);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Changes no headers: it logs the first User-Agent, disposes the callback and lets every
        /// request continue.
        /// </summary>
        public CefReturnValue OnBeforeResourceLoad(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request, IRequestCallback callback)
        {
            if (LogUserAgent == true)
            {
                Logger.LogInfo("UserAgent: {0}", request.Headers["User-Agent"]);
                LogUserAgent = false;
            }

            // callback
            if (!callback.IsDisposed)
            {
                using (callback) { }
            }

            return CefReturnValue.Continue;
        }

        public bool OnCertificateError(IWebBrowser browserControl, IBrowser browser, CefErrorCode errorCode, string requestUrl, ISslInfo sslInfo, IRequestCallback callback)
        {
            object[] args = { browserControl.GetHashCode(), errorCode, requestUrl };
            string info = string.Format("browser: {0}, error code: {1}, url: {2}", args);
            Logger.LogInfo("RequestHandler.OnCertificateError - {0}", info);

            // Callbacks not explicitly handled will be cancelled which is the same as clicking cancel on a
            // javascript authentication dialog.
            // https://github.com/cefsharp/CefSharp/issues/1537

            if (!callback.IsDisposed)
            {
                using (callback) { }
            }

            // The default implementation will cancel all requests and return true.
            return false;
        }

        /// <summary>
        /// Returns true in every case, so the new tab or popup never opens inside the browser.
        /// Absolute http, https and mailto URLs are passed to Process.Start and open in the
        /// system's default handler.
        /// </summary>
        public bool OnOpenUrlFromTab(IWebBrowser browserControl, IBrowser browser, IFrame frame, string targetUrl, WindowOpenDisposition targetDisposition, bool userGesture)
        {
            object[] args = { browserControl.GetHashCode(), targetUrl, targetDisposition, frame.IsMain, userGesture };
            string info = string.Format("browser: {0}, target url: {1}, disposition: {2}, main frame: {3}, gesture: {4}", args);
            Logger.LogInfo("RequestHandler.OnOpenUrlFromTab - {0}", info);

            Uri targetUri;
            // Any other scheme, or a URL that does not parse as absolute, is only logged.
            if (Uri.TryCreate(targetUrl, UriKind.Absolute, out targetUri) &&
                (targetUri.Scheme == Uri.UriSchemeHttp || targetUri.Scheme == Uri.UriSchemeHttps || targetUri.Scheme == Uri.UriSchemeMailto))
            {
                Logger.LogInfo("Open external link: {0}", targetUri.AbsoluteUri);
                Process.Start(targetUri.AbsoluteUri);
            }
            else
            {
                Logger.LogInfo("External link not opened: {0}", targetUrl);
            }

            return true;
        }

        public void OnPluginCrashed(IWebBrowser browserControl, IBrowser browser, string pluginPath)
        {
            object[] args = { browserControl.GetHashCode(), pluginPath };
            string info = string.Format("browser: {0}, plugin: {1}", args);
            Logger.LogInfo("RequestHandler.OnPluginCrashed - {0}", info);
        }

        /// <summary>
        /// Returns false so the external protocol is not launched; the URL is only logged.
        /// </summary>
        public bool OnProtocolExecution(IWebBrowser browserControl, IBrowser browser, string url)
        {
            object[] args = { browserControl.GetHashCode(), url };
            string info = string.Format("browser: {0}, url: {1}", args);
            Logger.LogInfo("RequestHandler.OnProtocolExecution - {0}", info);

            return false;
        }

        /// <summary>
        /// Grants every storage quota request, whatever its size, by calling Continue(true).
        /// </summary>
        public bool OnQuotaRequest(IWebBrowser browserControl, IBrowser browser, string originUrl, long newSize, IRequestCallback callback)
        {
            object[] args = { browserControl.GetHashCode(), originUrl, newSize };
            string info = string.Format("browser: {0}, url: {1}, size: {2}", args);
            Logger.LogInfo("RequestHandler.OnQuotaRequest - {0}", info);

            if (!callback.IsDisposed)
            {
                using (callback)
                {
                    callback.Continue(true);
                }
            }

            return true;
        }

        /// <summary>
        /// Logs the termination status, then calls OnReloadApp when a SmartClient is set.
        /// </summary>
        public void OnRenderProcessTerminated(IWebBrowser browserControl, IBrowser browser, CefTerminationStatus status)
        {
            object[] args = { browserControl.GetHashCode(), status };
            string info = string.Format("browser: {0}, status: {1}", args);
            Logger.LogInfo("RequestHandler.OnRenderProcessTerminated - {0}", info);

            if (SmartClient != null)
            {
                SmartClient.OnReloadApp();
            }
        }

        public void OnRenderViewReady(IWebBrowser browserControl, IBrowser browser)
        {
        }

        public void OnResourceLoadComplete(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request, IResponse response, UrlRequestStatus status, long receivedContentLength)
        {
        }

        public void OnResourceRedirect(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request, ref string newUrl)
        {
        }

        /// <summary>
        /// Returning false lets every response through unchanged.
        /// </summary>
        public bool OnResourceResponse(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request, IResponse response)
        {
            return false;
        }
    }
}
