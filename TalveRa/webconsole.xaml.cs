/*
 * Lets a user type script into Input and run it in the ChromiumWebBrowser passed in at
 * construction, appending each result or error message to Output. Output is updated through its
 * dispatcher, so DisplayMessage can be called from any thread. Close requests are cancelled, so
 * the window stays open.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Threading.Tasks;

using CefSharp;
using CefSharp.Wpf;

namespace TalveRa
{
    public partial class WebConsole : Window
    {
        private ChromiumWebBrowser Browser;

        public WebConsole(ChromiumWebBrowser browser)
        {
            InitializeComponent();
            Browser = browser;
        }

        public void DisplayMessage(string message)
        {
            Output.Dispatcher.Invoke((Action)(() => { Output.Inlines.Add(string.Format("{0}\n", message)); }));
        }

        private void OnExecute(object sender, RoutedEventArgs e)
        {
            string script = Input.Text;
            // The script runs asynchronously, and the continuation posts back to the
            // synchronization context of this click handler.
            var task = Browser.EvaluateScriptAsync(script);

            // The catch covers only scheduling; for example,
            // TaskScheduler.FromCurrentSynchronizationContext throws when there is no context.
            // Failures of the script task are handled inside the continuation.
            try
            {
                task.ContinueWith(t =>
                {
                    if (!t.IsFaulted)
                    {
                        JavascriptResponse response = t.Result;
                        // A successful script with a null result shows the text "null", and a
                        // failed evaluation shows the browser's error message instead.
                        object result = response.Success ? (response.Result ?? "null") : response.Message;
                        string output = string.Format("{0}\n", result.ToString());

                        Output.Dispatcher.Invoke((Action)(() => { Output.Inlines.Add(output); }));
                    }
                    else
                    {
                        Logger.LogError("WebConsole.OnExecute exception {0}", t.Exception.ToString());
                        // GetBaseException unwraps the task's AggregateException, so the inner
                        // message is shown.
                        DisplayMessage(t.Exception.GetBaseException().Message);
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch(Exception exc)
            {
                Logger.LogError("WebConsole.OnExecute exception {0}", exc.ToString());
            }

        }

        private void OnClear(object sender, RoutedEventArgs e)
        {
            Output.Text = "";
        }

        private void OnClose(object sender, CancelEventArgs e)
        {
            // Cancelling every close request means the window cannot be closed by the user.
            e.Cancel = true;
        }
    }
}
