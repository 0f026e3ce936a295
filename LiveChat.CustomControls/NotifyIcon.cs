using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Forms = System.Windows.Forms;

namespace LiveChat.CustomControls
{
    /// <summary>
    /// The program's icon in the notification area, placed in a window's XAML. It shows while
    /// the element is Visible; a click raises MouseClick, a double click MouseDoubleClick, and a
    /// right click opens the element's ContextMenu. It is removed when its window closes.
    /// </summary>
    public class NotifyIcon : FrameworkElement
    {
        public static readonly DependencyProperty IconProperty = DependencyProperty.Register(
            "Icon", typeof(ImageSource), typeof(NotifyIcon), new FrameworkPropertyMetadata(null, OnIconChanged));

        public static readonly DependencyProperty ToolTipTextProperty = DependencyProperty.Register(
            "ToolTipText", typeof(string), typeof(NotifyIcon), new FrameworkPropertyMetadata(null, OnToolTipTextChanged));

        private Forms.NotifyIcon notifyIcon = new Forms.NotifyIcon();
        private System.Drawing.Icon trayIcon;

        public event MouseButtonEventHandler MouseClick;
        public event MouseButtonEventHandler MouseDoubleClick;

        static NotifyIcon()
        {
            VisibilityProperty.OverrideMetadata(typeof(NotifyIcon), new FrameworkPropertyMetadata(OnVisibilityChanged));
        }

        public NotifyIcon()
        {
            try
            {
                SetTrayIcon(System.Drawing.Icon.ExtractAssociatedIcon(Assembly.GetEntryAssembly().Location));
            }
            catch (Exception)
            {
            }
            notifyIcon.MouseClick += NotifyIcon_MouseClick;
            notifyIcon.MouseDoubleClick += delegate { Raise(MouseDoubleClick, MouseButton.Left); };
            notifyIcon.Visible = true;
            Loaded += delegate
            {
                Window window = Window.GetWindow(this);
                if (window != null)
                {
                    window.Closed += delegate { Dispose(); };
                }
            };
            Dispatcher.ShutdownStarted += delegate { Dispose(); };
        }

        public ImageSource Icon
        {
            get { return (ImageSource)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        public string ToolTipText
        {
            get { return (string)GetValue(ToolTipTextProperty); }
            set { SetValue(ToolTipTextProperty, value); }
        }

        private void NotifyIcon_MouseClick(object sender, Forms.MouseEventArgs e)
        {
            if (e.Button == Forms.MouseButtons.Right)
            {
                if (ContextMenu != null)
                {
                    ContextMenu.Placement = PlacementMode.MousePoint;
                    ContextMenu.IsOpen = true;
                    // The menu closes on a click elsewhere only when its window is in the foreground.
                    HwndSource source = PresentationSource.FromVisual(ContextMenu) as HwndSource;
                    if (source != null)
                    {
                        SetForegroundWindow(source.Handle);
                    }
                }
                Raise(MouseClick, MouseButton.Right);
            }
            else
            {
                Raise(MouseClick, MouseButton.Left);
            }
        }

        private void Raise(MouseButtonEventHandler handler, MouseButton button)
        {
            if (handler != null)
            {
                handler(this, new MouseButtonEventArgs(Mouse.PrimaryDevice, Environment.TickCount, button));
            }
        }

        private void SetTrayIcon(System.Drawing.Icon icon)
        {
            if (notifyIcon == null)
            {
                return;
            }
            System.Drawing.Icon old = trayIcon;
            trayIcon = icon;
            notifyIcon.Icon = icon;
            if (old != null)
            {
                old.Dispose();
            }
        }

        private void Dispose()
        {
            if (notifyIcon != null)
            {
                notifyIcon.Visible = false;
                notifyIcon.Dispose();
                notifyIcon = null;
            }
        }

        private static void OnVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            NotifyIcon icon = (NotifyIcon)d;
            if (icon.notifyIcon != null)
            {
                icon.notifyIcon.Visible = (Visibility)e.NewValue == Visibility.Visible;
            }
        }

        private static void OnToolTipTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            NotifyIcon icon = (NotifyIcon)d;
            string text = (string)e.NewValue ?? "";
            if (icon.notifyIcon != null)
            {
                // The notification area takes at most 63 characters.
                icon.notifyIcon.Text = text.Length > 63 ? text.Substring(0, 63) : text;
            }
        }

        private static void OnIconChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            NotifyIcon icon = (NotifyIcon)d;
            try
            {
                System.Drawing.Icon tray = ToTrayIcon(e.NewValue as ImageSource);
                if (tray != null)
                {
                    icon.SetTrayIcon(tray);
                }
            }
            catch (Exception ex)
            {
                LiveChat.Entities.UserErrorLog.Log(ex, "NotifyIcon.Icon");
            }
        }

        private static System.Drawing.Icon ToTrayIcon(ImageSource source)
        {
            BitmapImage image = source as BitmapImage;
            if (image != null && image.UriSource != null && image.UriSource.IsAbsoluteUri)
            {
                using (Stream stream = Application.GetResourceStream(image.UriSource).Stream)
                {
                    return new System.Drawing.Icon(stream, Forms.SystemInformation.SmallIconSize);
                }
            }
            BitmapSource bitmap = source as BitmapSource;
            if (bitmap == null)
            {
                return null;
            }
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            using (MemoryStream stream = new MemoryStream())
            {
                encoder.Save(stream);
                stream.Position = 0;
                using (System.Drawing.Bitmap picture = new System.Drawing.Bitmap(stream))
                {
                    IntPtr handle = picture.GetHicon();
                    System.Drawing.Icon icon = (System.Drawing.Icon)System.Drawing.Icon.FromHandle(handle).Clone();
                    DestroyIcon(handle);
                    return icon;
                }
            }
        }

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);
    }
}
