/*
 * Shows a small window with a title and message and stacks it in the bottom-right corner of the
 * work area by its slot number, Position. A click raises NotificationClick with the stored
 * AfterClick text and then closes the window. Closing has two stages. NotificationClosing fires
 * first with the slot, and the close storyboard starts. When the animation ends, NotificationClose
 * fires and the window is actually closed.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Threading;

namespace TalveRa
{
    public partial class NotificationWindow : Window
    {
        public delegate void NotificationClickEventHandler(object sender, string afterClick);

        public delegate void NotificationCloseEventHandler(object sender);

        public delegate void NotificationClosingEventHandler(object sender, int position);

        public event NotificationClickEventHandler NotificationClick;
        public event NotificationCloseEventHandler NotificationClose;
        public event NotificationClosingEventHandler NotificationClosing;

        private string AfterClick;
        public int Position;

        /// <summary>
        /// Use it for closing window if multiple notification calls have sent with the same tag </summary>
        public string NotificationTag;

        /// <summary>
        /// Initializes a new instance of the NotificationWindow.</summary>
        public NotificationWindow(string title, string message, string afterClick, int position)
        {
            InitializeComponent();

            NotificationTitle.Text = title;
            NotificationMessage.Text = message;
            AfterClick = afterClick;
            Position = position;

            // Placement is deferred to ApplicationIdle so that layout has already run and
            // ActualWidth and ActualHeight hold the measured size.
            Dispatcher.BeginInvoke((Action)(() =>
            {
                Rect workingArea = SystemParameters.WorkArea;
                Point bottomRightPoint = new Point(workingArea.Right, workingArea.Bottom);
                int padDownX, padDownY;
                GetCoordinates(out padDownX, out padDownY);
                Left = bottomRightPoint.X - ActualWidth - padDownX;
                Top = bottomRightPoint.Y - ActualHeight - padDownY;
            }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// Slots fill a column from the bottom upward, then move one column to the left. For
        /// example, with a 1040-high work area and a 100-high window, a column holds 1040 / 105 = 9
        /// slots. Position 10 then gives column 1 and row 1, so posY = 5 + 105 = 110, and with a
        /// 300-wide window posX = 5 + 305 = 310.
        /// </summary>
        void GetCoordinates(out int posX, out int posY)
        {
            posX = 5;
            posY = 5;

            // Position 0 keeps the 5-pixel margin from both edges.
            if (Position != 0)
            {
                Rect workingArea = SystemParameters.WorkArea;
                posX = 5 + ((int)ActualWidth + 5) * (Position / ((int)workingArea.Height / ((int)ActualHeight + 5)));
                posY = 5 + ((int)ActualHeight + 5) * (Position % ((int)workingArea.Height / ((int)ActualHeight + 5)));
            }
        }

        /// <summary>
        /// Fires when the notificaton is clicked</summary>
        private void OnClick(object sender, RoutedEventArgs e)
        {
            Logger.LogInfo("Click notification");
            if (NotificationClick != null)
            {
                // AfterClick is handed on unchanged, and the window closes even when no handler is
                // attached.
                NotificationClick(this, AfterClick);
            }
            CloseNotification();
        }

        /// <summary>
        /// Fires when the close button is clicked</summary>
        private void OnClose(object sender, RoutedEventArgs e)
        {
            Logger.LogInfo("Close notification");
            CloseNotification();
        }

        /// <summary>
        /// Shows Closing Animation</summary>
        public void CloseNotification()
        {
            // This is raised before the animation starts, so listeners learn of the freed slot as
            // soon as closing begins rather than when the window disappears.
            if (NotificationClosing != null)
            {
                NotificationClosing(this, Position);
            }

            // FindResource throws if no resource has the key "closeNotification". Begin(this) runs
            // the storyboard against this window.
            Storyboard sb = (Storyboard)FindResource("closeNotification");
            sb.Begin(this);
        }

        /// <summary>
        /// Fires when Closing animation has finished</summary>
        private void OnNotificationClosed(object sender, EventArgs e)
        {
            if (NotificationClose != null)
            {
                NotificationClose(this);
            }

            // The window is closed only after NotificationClose has been raised.
            Close();
        }
    }
}
