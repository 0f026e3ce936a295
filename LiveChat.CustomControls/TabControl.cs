using System;
using System.Windows;
using System.Windows.Controls;

namespace LiveChat.CustomControls
{
    /// <summary>
    /// A tab control whose added tabs carry a close button; TabItemClosing is raised before such
    /// a tab is removed and may keep it.
    /// </summary>
    public class TabControl : System.Windows.Controls.TabControl
    {
        public event EventHandler<TabItemCancelEventArgs> TabItemClosing;

        /// <summary>
        /// Whether the user may add tabs himself; tabs added by code come through AddTabItem.
        /// </summary>
        public bool AllowAddNew { get; set; }

        /// <summary>
        /// Adds a closable tab with the given header as the last item and selects it.
        /// </summary>
        public void AddTabItem(string header)
        {
            TabItem item = new TabItem();
            StackPanel panel = new StackPanel();
            panel.Orientation = Orientation.Horizontal;
            panel.Children.Add(new TextBlock { Text = header, VerticalAlignment = VerticalAlignment.Center });
            Button close = new Button { Content = "\u2715", Margin = new Thickness(6, 0, 0, 0), Padding = new Thickness(3, 0, 3, 0), Focusable = false };
            close.Click += delegate { CloseTabItem(item); };
            panel.Children.Add(close);
            item.Header = panel;
            Items.Add(item);
            SelectedItem = item;
        }

        private void CloseTabItem(System.Windows.Controls.TabItem item)
        {
            TabItemCancelEventArgs args = new TabItemCancelEventArgs(item);
            if (TabItemClosing != null)
            {
                TabItemClosing(this, args);
            }
            if (!args.Cancel)
            {
                Items.Remove(item);
            }
        }
    }
}
