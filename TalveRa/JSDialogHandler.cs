/*
 * Replaces Chromium's JavaScript dialogs with the application's own handling. Beforeunload prompts
 * are always accepted, and alerts and confirms are shown through DialogWindow. Prompts are
 * answered with their default text without asking the user. Each handler returns true, telling CEF
 * the dialog was dealt with here, and each callback is continued at most once and then disposed.
 */
using CefSharp;

namespace TalveRa
{
    public class JSDialogHandler : IJsDialogHandler
    {
        public void OnDialogClosed(IWebBrowser browserControl, IBrowser browser)
        {
        }

        // called on beforeunload event e.g. reload or close page
        public bool OnJSBeforeUnload(IWebBrowser browserControl, IBrowser browser, string message, bool isReload, IJsDialogCallback callback)
        {
            if(!callback.IsDisposed)
            {
                using (callback)
                {
                    // Accepting lets reloads and page closes go ahead without asking the user.
                    callback.Continue(true);
                }
            }
            return true;
        }

        public bool OnJSDialog(IWebBrowser browserControl, IBrowser browser, string originUrl, string acceptLang, CefJsDialogType dialogType, string messageText, string defaultPromptText, IJsDialogCallback callback, ref bool suppressMessage)
        {
            if (dialogType == CefJsDialogType.Alert)
            {
                Logger.LogInfo("JS alert: {0}, url: {1}", messageText, originUrl);
                // The Display result is ignored; the alert is always acknowledged once Display
                // returns.
                DialogWindow.Display(null, false, "Warning", messageText, "OK", 0, null, 0, false);
                if (!callback.IsDisposed)
                {
                    using (callback)
                    {
                        callback.Continue(true);
                    }
                }
            }
            else if (dialogType == CefJsDialogType.Confirm)
            {
                Logger.LogInfo("JS confirm: {0}, url: {1}", messageText, originUrl);
                // The user's choice from Display becomes the value that confirm() returns in the
                // page.
                bool res = DialogWindow.Display(null, true, "Question", messageText, "OK", 0, "Cancel", 0, false);
                if (!callback.IsDisposed)
                {
                    using (callback)
                    {
                        callback.Continue(res);
                    }
                }
            }
            else if (dialogType == CefJsDialogType.Prompt)
            {
                Logger.LogInfo($"JS prompt: {messageText}, url: {originUrl}, default value: {defaultPromptText}");
                if(!callback.IsDisposed)
                {
                    using (callback)
                    {
                        // No input is collected: prompt() receives defaultPromptText as if the
                        // user accepted it unchanged.
                        callback.Continue(true, defaultPromptText);
                    }
                }
            }
            return true;
        }

        public void OnResetDialogState(IWebBrowser browserControl, IBrowser browser)
        {
        }
    }
}
