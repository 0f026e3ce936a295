// Stand-in for the CefSharp browser engine, which no registry serves here: the script dialogs handler.
namespace CefSharp
{
    public interface IJsDialogHandler
    {
        void OnDialogClosed(IWebBrowser browserControl, IBrowser browser);
        bool OnJSBeforeUnload(IWebBrowser browserControl, IBrowser browser, string message, bool isReload, IJsDialogCallback callback);
        bool OnJSDialog(IWebBrowser browserControl, IBrowser browser, string originUrl, string acceptLang, CefJsDialogType dialogType, string messageText, string defaultPromptText, IJsDialogCallback callback, ref bool suppressMessage);
        void OnResetDialogState(IWebBrowser browserControl, IBrowser browser);
    }
}
