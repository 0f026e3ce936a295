/*
 * Hosts the service view-page control in a window opened from a ServiceMainWindow. The constructor
 * marks LCUser.IsViewPageWindowOpened, then starts a 10 ms layout timer and a 1 s refresh timer.
 * Each layout tick starts a worker thread that queues a dispatcher call to create
 * LCViewPageMainGrid once, link it to the parent window's grid, and stop the layout timer. Each
 * refresh tick starts a thread that, once the control exists, queues BindChinaVisitorView on the
 * dispatcher, so the visitor table is rebound about once a second.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using LiveChat.CustomControls;
using System.Windows.Threading;
using System.Threading;
using System.Timers;
using LiveChat.UserControls;
using LiveChat.ToolKit;

namespace LiveChat.Client
{
    /// <summary>
    /// ServiceViewPageWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ServiceViewPageWindow : CustomWindow
    {
        public UserControl mg = null;
        private bool isBindControls = false;
        System.Timers.Timer ts;
        System.Timers.Timer sysTimeRefresh;

        /// <summary>
        /// Read when the control is created, so the parent passed to the constructor must be
        /// non-null and already have its mg set.
        /// </summary>
        public ServiceMainWindow ParentWindow;

        public ServiceViewPageWindow(ServiceMainWindow parentwin)
        {
            this.InitializeComponent();
            this.Layout = Layout.SimpleClose;
            this.IsMainWindow = false;
            this.ParentWindow = parentwin;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            LiveChat.Entities.LCUser.IsViewPageWindowOpened = true;

            ts = new System.Timers.Timer();
            ts.Interval = 10;
            ts.Elapsed += new System.Timers.ElapsedEventHandler(ts_Elapsed);
            ts.Start();

            sysTimeRefresh = new System.Timers.Timer();
            // Runs every second, but does nothing until UpdateFrameLayout has set mg.
            sysTimeRefresh.Interval = 1000;
            sysTimeRefresh.Elapsed += new System.Timers.ElapsedEventHandler(sysTimeRefresh_Elapsed);
            sysTimeRefresh.Start();
        }

        void sysTimeRefresh_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                if (this.mg != null)
                {
                    ThreadStart start = new ThreadStart(() =>
                    {
                        BindVisitorTable();
                    });
                    Thread t = new Thread(start);
                    t.Start();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Queues the rebind on the dispatcher and checks mg again there, since the control must be
        /// touched on the UI thread.
        /// </summary>
        private void BindVisitorTable()
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new ThreadStart(() =>
            {
                if (this.mg != null)
                {
                    (this.mg as LCViewPageMainGrid).BindChinaVisitorView();
                }
            }));
        }
        private void UpdateFrameLayout()
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new ThreadStart(() =>
            {
                // Several 10 ms ticks can queue calls before the flag is set. Only the first finds
                // the border empty, creates the control and stops the layout timer.
                if (this.contentborder.Child == null)
                {
                    this.contentborder.Child = new LCViewPageMainGrid();
                    mg = contentborder.Child as LCViewPageMainGrid;
                    (mg as LCViewPageMainGrid).serviceMainGrid = ParentWindow.mg;
                    ts.Stop();
                    isBindControls = true;
                }
            }));
        }

        private void ts_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                // Keeps starting binding threads until a queued dispatcher call has set the flag
                // and stopped the timer.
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
                MessageBox.Show(ex.Message);
            }
        }
        
    }
}
