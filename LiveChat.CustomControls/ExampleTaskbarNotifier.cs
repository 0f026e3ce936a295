using System;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using LiveChat.Entities;

namespace LiveChat.CustomControls
{
    /// <summary>
    /// A small window that pops up above the notification area with the messages in
    /// NotifyContent. It hides after StayOpenMilliseconds or on its close button; a click on the
    /// messages raises OnClickLink with contenttype, content_targetid and the transfer of the
    /// first message.
    /// </summary>
    public class ExampleTaskbarNotifier : Window
    {
        private readonly DispatcherTimer stayOpenTimer = new DispatcherTimer();
        private readonly TextBlock titleText = new TextBlock { Foreground = Brushes.White, FontWeight = FontWeights.Bold, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(6, 0, 0, 0) };
        private readonly Button closeButton = new Button { Content = "\u2715", Focusable = false, Padding = new Thickness(4, 0, 4, 0) };
        private readonly StackPanel body = new StackPanel { Margin = new Thickness(8) };

        public event BubbleClickEvent OnClickLink;

        public ExampleTaskbarNotifier()
        {
            NotifyContent = new ObservableCollection<NotifyObject>();
            StayOpenMilliseconds = 8000;
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            ShowActivated = false;
            Topmost = true;
            Width = 260;
            Left = SystemParameters.WorkArea.Right - Width - 2;
            Top = SystemParameters.WorkArea.Bottom - 100;
            SizeToContent = SizeToContent.Height;
            BorderBrush = new SolidColorBrush(Color.FromRgb(0x3C, 0x6E, 0xA5));
            BorderThickness = new Thickness(1);

            DockPanel top = new DockPanel { Background = BorderBrush, Height = 24 };
            DockPanel.SetDock(closeButton, Dock.Right);
            top.Children.Add(closeButton);
            top.Children.Add(titleText);
            closeButton.Click += delegate { ForceHidden(); };
            body.Cursor = Cursors.Hand;
            body.MinHeight = 60;
            body.MouseLeftButtonUp += Body_MouseLeftButtonUp;
            DockPanel content = new DockPanel { Background = Brushes.White };
            DockPanel.SetDock(top, Dock.Top);
            content.Children.Add(top);
            content.Children.Add(body);
            Content = content;

            stayOpenTimer.Tick += delegate { ForceHidden(); };
            RefreshforLanguage();
        }

        public ObservableCollection<NotifyObject> NotifyContent { get; private set; }

        /// <summary>
        /// What the messages are about (0 offline messages, 1 a visitor came, 2 a chat request,
        /// 3 an accepted invitation, 4 a visitor's message, 5 a transfer result, 6 a transfer
        /// request); handed back by OnClickLink.
        /// </summary>
        public int contenttype;

        /// <summary>
        /// The visitor the messages are about; handed back by OnClickLink.
        /// </summary>
        public Guid content_targetid;

        public int StayOpenMilliseconds { get; set; }

        /// <summary>
        /// The title bar's text; the first message's title when empty.
        /// </summary>
        public string BubbleTitle { get; set; }

        /// <summary>
        /// Shows the messages in the lower right corner of the screen and starts the time it stays.
        /// </summary>
        public void Notify()
        {
            foreach (UIElement element in body.Children)
            {
                FlowDocumentScrollViewer viewer = element as FlowDocumentScrollViewer;
                if (viewer != null)
                {
                    viewer.Document = null;
                }
            }
            body.Children.Clear();
            string title = BubbleTitle;
            foreach (NotifyObject item in NotifyContent)
            {
                if (string.IsNullOrEmpty(title))
                {
                    title = item.Title;
                }
                if (item.Document != null)
                {
                    body.Children.Add(new FlowDocumentScrollViewer { Document = item.Document, MaxHeight = 120, VerticalScrollBarVisibility = ScrollBarVisibility.Auto, IsHitTestVisible = false });
                }
                else
                {
                    body.Children.Add(new TextBlock { Text = item.Message, TextWrapping = TextWrapping.Wrap });
                }
            }
            titleText.Text = title;
            if (!IsVisible)
            {
                Show();
            }
            UpdateLayout();
            Rect area = SystemParameters.WorkArea;
            Left = area.Right - ActualWidth - 2;
            Top = area.Bottom - ActualHeight - 2;
            stayOpenTimer.Stop();
            stayOpenTimer.Interval = TimeSpan.FromMilliseconds(Math.Max(1000, StayOpenMilliseconds));
            stayOpenTimer.Start();
        }

        public void ForceHidden()
        {
            stayOpenTimer.Stop();
            Hide();
        }

        public void RefreshforLanguage()
        {
            closeButton.ToolTip = LCUserLanguage.GetDynamicString("Notifier_Close");
        }

        /// <summary>
        /// Turns the line breaks of a chat message into HTML line breaks.
        /// </summary>
        public string TranslateHTMLTag(string _htmlstr)
        {
            string temp = Regex.Replace(_htmlstr, @"\r\n", "<br>");
            return Regex.Replace(temp, @"\n", "<br>");
        }

        /// <summary>
        /// Turns the tags that the chat input wrote as {[(br)]}, {[(BR)]}, {[(br /)]}, {[(BR /)]}
        /// and {[(nbsp;)]} back into HTML.
        /// </summary>
        public string RestoreInputHTMLTag(string _htmlstr)
        {
            string temp = Regex.Replace(_htmlstr, @"\{\[\(br\)\]\}", "<br>");
            temp = Regex.Replace(temp, @"\{\[\(BR\)\]\}", "<BR>");
            temp = Regex.Replace(temp, @"\{\[\(br /\)\]\}", "<br />");
            temp = Regex.Replace(temp, @"\{\[\(BR /\)\]\}", "<BR />");
            return Regex.Replace(temp, @"\{\[\(nbsp;\)\]\}", "&nbsp;");
        }

        private void Body_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (OnClickLink != null)
            {
                BubbleClickEventArgs args = new BubbleClickEventArgs();
                args.BubbleContentType = contenttype;
                args.Targetid = content_targetid;
                args.TransferParams = NotifyContent.Count > 0 ? NotifyContent[0].TransferParams : null;
                OnClickLink(this, args);
            }
        }
    }
}
