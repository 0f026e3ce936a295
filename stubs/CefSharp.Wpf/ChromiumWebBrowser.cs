// Stand-in for the CefSharp browser engine, which no registry serves here: the browser control.
// It draws nothing and runs no script; setting Address asks the server for the page, with the
// user agent of the engine's settings, and raises the load events with what came back.
using System;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Input;

namespace CefSharp.Wpf
{
    public class ChromiumWebBrowser : Control, IWebBrowser, IDisposable
    {
        private readonly Browser browser = new Browser();
        private string address;

        public event EventHandler<FrameLoadStartEventArgs> FrameLoadStart;
        public event EventHandler<LoadErrorEventArgs> LoadError;
        public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;

        public IRequestHandler RequestHandler { get; set; }
        public IJsDialogHandler JsDialogHandler { get; set; }
        public IContextMenuHandler MenuHandler { get; set; }
        public ILifeSpanHandler LifeSpanHandler { get; set; }
        public IDownloadHandler DownloadHandler { get; set; }
        public IDragHandler DragHandler { get; set; }

        public ICommand CopyCommand
        {
            get { return ApplicationCommands.Copy; }
        }

        public ICommand CutCommand
        {
            get { return ApplicationCommands.Cut; }
        }

        public ICommand PasteCommand
        {
            get { return ApplicationCommands.Paste; }
        }

        public string Address
        {
            get { return address; }
            set
            {
                address = value;
                Load(value);
            }
        }

        // No script runs here, so nothing calls the object.
        public void RegisterJsObject(string name, object objectToBind, bool camelCaseJavascriptNames)
        {
        }

        public IBrowser GetBrowser()
        {
            return browser;
        }

        public void Reload(bool ignoreCache)
        {
            Load(address);
        }

        public void ExecuteScriptAsync(string script)
        {
        }

        public Task<JavascriptResponse> EvaluateScriptAsync(string script)
        {
            return Task.FromResult(new JavascriptResponse() { Success = false, Message = "The browser stand-in runs no script." });
        }

        public void ReplaceMisspelling(string word)
        {
        }

        public void Dispose()
        {
        }

        private void Load(string url)
        {
            if (FrameLoadStart != null)
            {
                FrameLoadStart(this, new FrameLoadStartEventArgs(new LoadedFrame(url), url));
            }

            Task.Factory.StartNew(() =>
            {
                try
                {
                    var request = (HttpWebRequest)WebRequest.Create(url);
                    if (Cef.Settings != null)
                    {
                        request.UserAgent = Cef.Settings.UserAgent;
                    }

                    HttpWebResponse response;
                    try
                    {
                        response = (HttpWebResponse)request.GetResponse();
                    }
                    catch (WebException e) when (e.Response is HttpWebResponse)
                    {
                        response = (HttpWebResponse)e.Response;
                    }

                    using (response)
                    {
                        // Redirects are followed, so the page ends up where the server sent it.
                        address = response.ResponseUri.AbsoluteUri;
                        if (FrameLoadEnd != null)
                        {
                            FrameLoadEnd(this, new FrameLoadEndEventArgs(new LoadedFrame(address), address, (int)response.StatusCode));
                        }
                    }
                }
                catch (Exception e)
                {
                    if (LoadError != null)
                    {
                        LoadError(this, new LoadErrorEventArgs(CefErrorCode.Failed, e.Message, url));
                    }
                }
            });
        }
    }
}
