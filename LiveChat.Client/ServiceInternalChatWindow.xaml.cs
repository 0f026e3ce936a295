/*
 * Hosts the service client's internal chat view in its own window. A 10 ms timer starts threads
 * that queue UpdateFrameLayout on the dispatcher, which puts serviceMainGrid.UserChatForm into the
 * content border, initializes it and sets isBindControls so the timer stops. serviceMainGrid must
 * be assigned before the first queued layout call runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using LiveChat.UserControls;
using LiveChat.CustomControls;
using System.Windows.Threading;
using System.Threading;
using System.Timers;
using LiveChat.Entities;

namespace LiveChat.Client
{
    /// <summary>
    /// ServiceInternalChatWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ServiceInternalChatWindow : CustomWindow
    {
        public ServiceInternalChatWindow()
        {
            InitializeComponent();
            this.Layout = Layout.Default;
            this.IsMainWindow = false;
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            System.Timers.Timer ts = new System.Timers.Timer();
            ts.Interval = 10;
            ts.Elapsed += new System.Timers.ElapsedEventHandler(ts_Elapsed);
            // Stopping the timer on Closed keeps it from polling forever if the window closes
            // before binding.
            this.Closed += (s, args) => { ts.Stop(); ts.Dispose(); };
            ts.Start();
        }

        /// <summary>
        /// 当是左侧列表内部聊天时引用
        /// </summary>
        public UserControl mg;
        /// <summary>
        /// 是否绑定控件
        /// </summary>
        private bool isBindControls = false;

        public LCServiceMainGrid_New serviceMainGrid;

        /// <summary>
        /// Runs on the dispatcher. The Child == null check makes repeated queued calls no-ops after
        /// the first one, and the chat form is written back to serviceMainGrid.UserChatForm after
        /// Init.
        /// </summary>
        private void UpdateFrameLayout()
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(() =>
            {
                if (this.contentborder.Child == null)
                {
                    this.contentborder.Child = this.serviceMainGrid.UserChatForm;
                    mg = this.contentborder.Child as LCServiceInternalChat;
                    (this.mg as LCServiceInternalChat).serviceMainGrid = this.serviceMainGrid;
                    (this.mg as LCServiceInternalChat).Init();
                    this.serviceMainGrid.UserChatForm = (this.mg as LCServiceInternalChat);
                    this.isBindControls = true;
                }
            }));

        }

        /// <summary>
        /// Runs on a timer thread and stops the timer once binding is done. Before that, each tick
        /// starts a thread that only queues UpdateFrameLayout.
        /// </summary>
        private void ts_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (this.isBindControls)
            {
                ((System.Timers.Timer)sender).Stop();
                ((System.Timers.Timer)sender).Dispose();
                return;
            }
            ThreadStart ts = null;
            try
            {
                if (this.contentborder != null && this.isBindControls == false)
                {
                    if (ts == null)
                    {
                        ts = new ThreadStart(() =>
                        {
                            this.UpdateFrameLayout();

                        });
                    }
                    new Thread(ts).Start();
                }
            }
            catch (Exception exp)
            {
                System.Windows.MessageBox.Show(exp.Message);
            }

        }

    }
}
