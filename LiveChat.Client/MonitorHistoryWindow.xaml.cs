/*
 * Builds the window's history view once the window has opened. A 10 ms timer fires on a worker
 * thread, and each tick starts a thread that queues UpdateFrameLayout's work onto the dispatcher
 * at ContextIdle priority. That work creates an LCMonitorHistory in contentborder once. The timer
 * stops when the UI thread has set isBindControls, or when the window closes. monitorMainGrid must
 * be set before the content is built, because it is copied only at that point.
 */
using LiveChat.CustomControls;
using LiveChat.Entities;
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
    /// MonitorHistoryWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MonitorHistoryWindow : CustomWindow
    {
        public LCMonitorMainGrid monitorMainGrid;
        public UserControl mg;
        private bool isBindControls = false;
        public MonitorHistoryWindow()
            : this(null)
        {
        }

        public SearchEventArgs searchArgs;

        public MonitorHistoryWindow(SearchEventArgs e)
        {
            InitializeComponent();
            searchArgs = e;
            Layout = Layout.Simple;
            IsMainWindow = false;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            System.Timers.Timer ts = new System.Timers.Timer();
            ts.Interval = 10;
            ts.Elapsed += new ElapsedEventHandler(ts_Elapsed);
            this.Closed += delegate { ts.Stop(); ts.Dispose(); };
            ts.Start();
        }

        /// <summary>
        /// Pushes the current searchArgs into the hosted control and reruns its Init. mg is null
        /// until the dispatcher work has built the content, so calling this earlier throws.
        /// </summary>
        public void Init()
        {
            (mg as LCMonitorHistory).searchArgs = searchArgs;
            (mg as LCMonitorHistory).Init();
        }

        private void UpdateFrameLayout()
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new ThreadStart(
               delegate
               {
                   // Several ticks can queue this work before the timer sees the flag, so the null
                   // check keeps the control from being created and bound more than once.
                   if (contentborder.Child == null)
                   {
                       contentborder.Child = new LCMonitorHistory();
                       mg = contentborder.Child as LCMonitorHistory;
                       (mg as LCMonitorHistory).monitorMaingrid = monitorMainGrid;
                       (mg as LCMonitorHistory).searchArgs = searchArgs;
                       isBindControls = true;
                       (mg as LCMonitorHistory).Init();
                       (mg as LCMonitorHistory).BindData(mg.FindName("TV_AllService") as TreeView, true);
                   }
               }));

        }

        private void ts_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                // Ticks that arrive after the content is bound only shut the timer down.
                if (isBindControls)
                {
                    ((System.Timers.Timer)sender).Stop();
                    ((System.Timers.Timer)sender).Dispose();
                    return;
                }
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

                // Only exceptions from this tick land here; failures inside the queued dispatcher
                // work surface on the UI thread instead.
                MessageBox.Show(ex.Message);
            }
        }
    }
}
