/*
 * Hosts the monitor data-center control in a window that shows it as soon as the content border is
 * ready. A 10 ms timer, created in the constructor and disposed when the window closes, starts a
 * worker thread on each tick. That thread queues a dispatcher call which creates the control once,
 * hands it the public monitorMainGrid field, applies the saved language and initializes its
 * selection. The flag set at the end makes the next tick dispose the timer. Because the grid
 * reference is copied when the control is created, monitorMainGrid has to be assigned before that
 * dispatcher call runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using LiveChat.CustomControls;
using System.Windows.Threading;
using System.Threading;
using System.Timers;
using LiveChat.UserControls;
using LiveChat.Entities;

namespace LiveChat.Client
{
    /// <summary>
    /// MonitorDataCenterWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MonitorDataCenterWindow : CustomWindow
    {
        public UserControl mg = null;
        private bool isBindControls = false;
        public LCMonitorMainGrid monitorMainGrid;
        public MonitorDataCenterWindow()
        {
            this.InitializeComponent();
            this.Layout = Layout.SimpleClose;
            this.IsMainWindow = false;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            System.Timers.Timer ts = new System.Timers.Timer();
            ts.Interval = 10;
            ts.Elapsed += new System.Timers.ElapsedEventHandler(ts_Elapsed);
            ts.Start();
            // The timer is a local variable, so closing the window is what disposes it if it is
            // still running.
            this.Closed += (s, args) => ts.Dispose();
        }
        private void UpdateFrameLayout()
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new ThreadStart(() =>
            {
                // At 10 ms several ticks can queue calls before the flag is set, and this check
                // makes sure only one control is created.
                if (this.contentborder.Child == null)
                {
                    this.contentborder.Child = new LCMonitorDataCenter();
                    mg = contentborder.Child as LCMonitorDataCenter;
                    (mg as LCMonitorDataCenter).monitorMainGrid = monitorMainGrid;
                    LCUserLanguage.InitLanguageBySetting(mg);
                    (mg as LCMonitorDataCenter).InitSelection();
                    isBindControls = true;
                }
            }));
        }
        
        private void ts_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                // Once the control is bound, the timer disposes itself from its own tick.
                if (isBindControls)
                {
                    ((System.Timers.Timer)sender).Dispose();
                    return;
                }
                if (this.contentborder != null && !isBindControls)
                {
                    ThreadStart start = new ThreadStart(() =>
                    {
                        UpdateFrameLayout();
                    });
                    Thread t = new Thread(start);
                    t.Start();
                }
            }
            catch (Exception ex)
            {
                // Errors raised on the timer thread are shown as a message box with the exception
                // text.
                MessageBox.Show(ex.Message);
            }
        }
        
    }
}
