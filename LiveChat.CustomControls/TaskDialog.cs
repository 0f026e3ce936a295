using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace LiveChat.CustomControls
{
    /// <summary>
    /// A message dialog with a header (icon and text), a content text, an optional detail text
    /// that can be unfolded, and the buttons that TaskDialogButton names. Show opens it modally
    /// over ParentWindow and returns the button it was closed with.
    /// </summary>
    public class TaskDialog
    {
        private TaskDialogResult result;

        public TaskDialog()
        {
            TaskDialogWindow = new Window();
            TaskDialogWindow.SizeToContent = SizeToContent.WidthAndHeight;
            TaskDialogWindow.ResizeMode = ResizeMode.NoResize;
            TaskDialogWindow.ShowInTaskbar = false;
            TaskDialogWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            TaskDialogButton = TaskDialogButton.OK;
            HeaderBackground = Brushes.White;
            HeaderForeground = Brushes.Navy;
        }

        public Window ParentWindow { get; set; }
        public Window TaskDialogWindow { get; private set; }
        public TaskDialogIcon HeaderIcon { get; set; }
        public TaskDialogButton TaskDialogButton { get; set; }
        /// <summary>
        /// The button that Enter presses.
        /// </summary>
        public TaskDialogResult DefaultResult { get; set; }
        public string Header { get; set; }
        public Brush HeaderBackground { get; set; }
        public Brush HeaderForeground { get; set; }
        public string Content { get; set; }
        public string Detail { get; set; }

        public TaskDialogResult Show()
        {
            result = TaskDialogResult.None;
            DockPanel panel = new DockPanel();
            panel.MinWidth = 320;
            panel.MaxWidth = 560;

            DockPanel header = new DockPanel();
            header.Background = HeaderBackground;
            ImageSource icon = GetIcon(HeaderIcon);
            if (icon != null)
            {
                header.Children.Add(new Image { Source = icon, Width = 32, Height = 32, Margin = new Thickness(12, 10, 0, 10) });
            }
            header.Children.Add(new TextBlock { Text = Header, Foreground = HeaderForeground, FontSize = 14, FontWeight = FontWeights.Bold, TextWrapping = TextWrapping.Wrap, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(12, 10, 12, 10) });
            DockPanel.SetDock(header, Dock.Top);
            panel.Children.Add(header);

            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(8) };
            AddButton(buttons, TaskDialogButton.Yes, TaskDialogResult.Yes, "TaskDialog_Yes");
            AddButton(buttons, TaskDialogButton.No, TaskDialogResult.No, "TaskDialog_No");
            AddButton(buttons, TaskDialogButton.OK, TaskDialogResult.OK, "TaskDialog_OK");
            AddButton(buttons, TaskDialogButton.Cancel, TaskDialogResult.Cancel, "TaskDialog_Cancel");
            DockPanel.SetDock(buttons, Dock.Bottom);
            panel.Children.Add(buttons);

            if (!string.IsNullOrEmpty(Detail))
            {
                Expander detail = new Expander { Header = LCUserLanguage.GetDynamicString("TaskDialog_Detail"), Margin = new Thickness(12, 0, 12, 0) };
                detail.Content = new TextBox { Text = Detail, IsReadOnly = true, TextWrapping = TextWrapping.Wrap, MaxHeight = 240, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
                DockPanel.SetDock(detail, Dock.Bottom);
                panel.Children.Add(detail);
            }
            panel.Children.Add(new TextBlock { Text = Content, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(12) });

            TaskDialogWindow.Content = panel;
            if (ParentWindow != null && ParentWindow.IsVisible)
            {
                TaskDialogWindow.Owner = ParentWindow;
                TaskDialogWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            TaskDialogWindow.ShowDialog();
            return result;
        }

        private void AddButton(StackPanel buttons, TaskDialogButton button, TaskDialogResult buttonResult, string key)
        {
            if ((TaskDialogButton & button) == 0)
            {
                return;
            }
            Button b = new Button { Content = LCUserLanguage.GetDynamicString(key), MinWidth = 75, Margin = new Thickness(4, 0, 0, 0) };
            b.IsDefault = buttonResult == DefaultResult;
            b.IsCancel = buttonResult == TaskDialogResult.Cancel;
            b.Click += delegate
            {
                result = buttonResult;
                TaskDialogWindow.Close();
            };
            buttons.Children.Add(b);
        }

        private static ImageSource GetIcon(TaskDialogIcon icon)
        {
            System.Drawing.Icon systemIcon;
            switch (icon)
            {
                case TaskDialogIcon.Information:
                    systemIcon = System.Drawing.SystemIcons.Information;
                    break;
                case TaskDialogIcon.Question:
                    systemIcon = System.Drawing.SystemIcons.Question;
                    break;
                case TaskDialogIcon.Warning:
                case TaskDialogIcon.Exit:
                    systemIcon = System.Drawing.SystemIcons.Warning;
                    break;
                case TaskDialogIcon.Error:
                    systemIcon = System.Drawing.SystemIcons.Error;
                    break;
                case TaskDialogIcon.ShieldQuestion:
                case TaskDialogIcon.ShieldBlueBar:
                    systemIcon = System.Drawing.SystemIcons.Shield;
                    break;
                case TaskDialogIcon.LiveChat:
                    systemIcon = System.Drawing.SystemIcons.Application;
                    break;
                default:
                    return null;
            }
            return Imaging.CreateBitmapSourceFromHIcon(systemIcon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        }
    }
}
