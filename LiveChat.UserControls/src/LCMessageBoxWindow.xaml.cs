/*
 * Shows a 350 by 150 message window centred on screen, whose text Label lives inside the framed
 * template and may not exist yet at construction. A timer fires every 100 ms on a pool thread, and
 * each tick before binding is done starts a thread that calls UpdateFrameLayout. That method
 * queues work on the UI dispatcher to write the text into the Label named Lb_MessageContent and
 * stop the timer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using LiveChat.CustomControls;
using System.Threading;
using System.Timers;

namespace LiveChat.UserControls
{
    /// <summary>
    /// LCMessageBoxWindow.xaml 的交互逻辑
    /// </summary>
    public partial class LCMessageBoxWindow : CustomWindow
    {
        public UserControl mg;
        /// <summary>
        /// Set once contentborder has a child, even if the Label is not found, so polling stops
        /// either way.
        /// </summary>
        private bool isBindControls = false;
        private Label MessageContent;
        private string messagecontent;
        System.Timers.Timer ts;
        static LCMessageBoxWindow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LCMessageBoxWindow), new FrameworkPropertyMetadata(typeof(LCMessageBoxWindow)));
        }
        public LCMessageBoxWindow(string messagecontent)
        {
            InitializeComponent();
            Layout = Layout.MainGridOnlyUserControlGrid;
            this.messagecontent = messagecontent;
            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            //for normal message box
            Height = 150;
            Width = 350;
            ts = new System.Timers.Timer();
            ts.Interval = 100;
            ts.Elapsed += new ElapsedEventHandler(ts_Elapsed);
            ts.Start();

        }
        private void UpdateFrameLayout()
        {
            // ContextIdle runs this on the UI thread after higher-priority work such as layout and
            // rendering. Several ticks may queue it before the first one runs, which only repeats
            // the same assignment.
            base.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new ThreadStart(() =>
            {
                if (contentborder.Child == null)
                {
                    return;
                }
                MessageContent = this.contentborder.FindName("Lb_MessageContent") as Label;
                if (MessageContent != null)
                {
                    MessageContent.Content = messagecontent;
                }
                isBindControls = true;
                ts.Stop();
            }
                ));
        }
        /// <summary>
        /// Returns the same frame style path whatever the window state.
        /// </summary>
        public override string GetResourceDictionaryFileName(WindowState state)
        {
            return "/LiveChat.UserControls;component/Themes/resFrameStyleLCMessageBoxWindow.xaml";
        }

        private void ts_Elapsed(object sender, ElapsedEventArgs e)
        {
            ThreadStart start = null;
            try
            {
                if (this.contentborder != null && !this.isBindControls)
                {
                    if (start == null)
                    {
                        start = delegate
                        {
                            this.UpdateFrameLayout();
                        };
                    }
                    new Thread(start).Start();
                }
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.Message);    
            }

        }

    }
}
