/*
 * Replaces the browser's native context menu with a WPF ContextMenu built on the host window's
 * dispatcher. OnBeforeContextMenu clears the native model, copies the click parameters, then
 * builds link, spelling-suggestion and clipboard entries, plus an optional inspector entry. The
 * other handler methods return false or do nothing. Window must be set for any menu to appear.
 */
using System;
using System.Collections.Generic;
using CefSharp;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;

namespace TalveRa
{
    class MenuHandler : IContextMenuHandler
    {
        /// <summary>
        /// Host window that supplies the dispatcher and the MainBrowser commands; while null, no
        /// menu is shown at all.
        /// </summary>
        public MainWindow Window = null;

        public bool OnContextMenuCommand(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, CefMenuCommand commandId, CefEventFlags eventFlags)
        {
            return false;
        }

        public void OnContextMenuDismissed(IWebBrowser browserControl, IBrowser browser, IFrame frame)
        {
        }

        public void OnBeforeContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model)
        {
            // Clearing the model hides the native menu in every case, even when Window is null.
            model.Clear();

            if (Window == null)
            {
                return;
            }

            // parameters
            bool showSugesstions = parameters.MisspelledWord.Length > 0;
            // The parameters are copied into locals before Dispatcher.Invoke, so the closure works
            // with plain values rather than the parameters object.
            bool allowCopy = parameters.SelectionText.Length > 0;
            bool allowCut = parameters.SelectionText.Length > 0 && parameters.IsEditable;
            bool allowPaste = parameters.IsEditable;
            string linkUrl = parameters.LinkUrl;
            List<string> suggestions = parameters.DictionarySuggestions;

            // Invoke blocks the calling thread until the menu is built and opened on the UI
            // thread.
            Window.Dispatcher.Invoke(new Action(delegate ()
            {
                // context menu
                ContextMenu menu = new ContextMenu();

                // link
                if (linkUrl.Length > 0)
                {
                    menu.Items.Add(new MenuItem() { Header = "Copy Link Address", Command = new DelegateCommand(() => Clipboard.SetText(linkUrl)) });
                    menu.Items.Add(new Separator());

                }

                // suggestions
                if (showSugesstions == true)
                {
                    // A misspelled word with no dictionary suggestions gets one disabled
                    // placeholder item.
                    if (suggestions.Count > 0)
                    {
                        foreach (string word in suggestions)
                        {
                            // Window is checked again when the item is clicked, since it can be
                            // cleared after the menu opens.
                            menu.Items.Add(new MenuItem() { Header = word, Command = new DelegateCommand(() => { if (Window != null) Window.MainBrowser.ReplaceMisspelling(word); }) });
                        }
                    }
                    else
                    {
                        menu.Items.Add(new MenuItem() { Header = "No suggestions", IsEnabled = false});
                    }
                    menu.Items.Add(new Separator());
                }

                // default items
                menu.Items.Add(new MenuItem() { Header = "Copy", IsEnabled = allowCopy, Command = Window.MainBrowser.CopyCommand });
                menu.Items.Add(new MenuItem() { Header = "Cut", IsEnabled = allowCut, Command = Window.MainBrowser.CutCommand });
                menu.Items.Add(new MenuItem() { Header = "Paste", IsEnabled = allowPaste, Command = Window.MainBrowser.PasteCommand });

                // developers menu
                if (Properties.Settings.Default.EnableInspector == true)
                {
                    // The inspector entry appears only when the EnableInspector setting is true;
                    // it opens a local address with the system's default handler.
                    menu.Items.Add(new Separator());
                    menu.Items.Add(new MenuItem() { Header = "Open Inspector", Command = new DelegateCommand(() => {
                        Logger.LogInfo("Open Inspector");
                        Process.Start("http://localhost:1337");
                    }) });
                }

                // Setting IsOpen shows the menu without attaching it to any element.
                menu.IsOpen = true;
            }));
        }

        /// <summary>
        /// Returning false leaves menu running to the default path, which finds an empty model
        /// after OnBeforeContextMenu.
        /// </summary>
        public bool RunContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model, IRunContextMenuCallback callback)
        {
            return false;
        }
    }
}
