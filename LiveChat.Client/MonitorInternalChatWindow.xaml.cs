/*
 * Shows the monitor grid's shared internal-chat control in this window once the window has opened.
 * A 10 ms timer tick starts a thread that queues UpdateFrameLayout's work to the dispatcher. That
 * work places monitorMainGrid.UserChatForm into contentborder, links it back to the grid and calls
 * Init. monitorMainGrid must be set before that work runs. After isBindControls is set, ticks do
 * nothing, but the timer keeps running until the window closes.
 */
using LiveChat.CustomControls;
using LiveChat.UserControls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Timers;
using System.Threading;
using System.Windows.Threading;

namespace LiveChat.Client
{
    /// <summary>
    /// MonitorInternalChatWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MonitorInternalChatWindow : CustomWindow
    {
        public UserControl mg;
        private bool isBindControls = false;
        public LCMonitorMainGrid monitorMainGrid;

        public MonitorInternalChatWindow()
        {
            InitializeComponent();
            Layout = Layout.Simple;
            IsMainWindow = false;  
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            System.Timers.Timer ts = new System.Timers.Timer();
            ts.Interval = 10;
            ts.Elapsed += new ElapsedEventHandler(ts_Elapsed);
            ts.Start();
            this.Closed += delegate
            {
                ts.Stop();
                // Removing the handler through a new delegate works because delegates over the
                // same instance method compare equal.
                ts.Elapsed -= new ElapsedEventHandler(ts_Elapsed);
                ts.Dispose();
            };
        }

        private void UpdateFrameLayout()
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new ThreadStart(
               delegate
               {
                   // Queued duplicates from overlapping ticks find Child already set and do
                   // nothing.
                   if (contentborder.Child == null)
                   {
                       contentborder.Child = monitorMainGrid.UserChatForm;
                       mg = contentborder.Child as LCMonitorInternalChat;
                       isBindControls = true;
                       (mg as LCMonitorInternalChat).monitorMainGrid = monitorMainGrid;
                       (mg as LCMonitorInternalChat).Init();
                       // The same instance is written back to the grid, so it stays the grid's
                       // chat form while it is shown here.
                       monitorMainGrid.UserChatForm = mg as LCMonitorInternalChat;
                   }
               }));
             
        }

        private void ts_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                if (contentborder != null && !isBindControls)
                {
                    ThreadStart start = new ThreadStart(
                            delegate
                            {
                                UpdateFrameLayout();
                            });
                    Thread thread = new Thread(start); thread.Start();
                }
            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message);
            }
        }
    }
}
