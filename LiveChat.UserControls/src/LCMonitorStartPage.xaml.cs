/*
 * A WPF start page for monitoring that shows the online service count and the chat count in two
 * labels, which SetState fills in through the control's dispatcher.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Threading;

namespace LiveChat.UserControls
{
    /// <summary>
    /// 监控欢迎页面。
    /// </summary>
    public partial class LCMonitorStartPage : UserControl
    {
        /// <summary>
        /// 监控欢迎页面的构造函数。
        /// </summary>
        public LCMonitorStartPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 向用户控件传递初始化信息。
        /// </summary>
        /// <param name="onlineServiceCount">当前在线客服数目。</param>
        /// <param name="chatCount">当前会话数目。</param>
        public void SetState(int onlineServiceCount,int chatCount)
        {
            // BeginInvoke returns at once, so any thread may call SetState; the labels change
            // later on the UI thread, once higher-priority dispatcher work is done.
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new ThreadStart(
                () => 
                    {
                        //在线客服数。
                        LB_ServiceCount.Content = onlineServiceCount.ToString();

                        //会话数。
                        LB_ChatCount.Content = chatCount.ToString();
                    }
                ));
        }
    }
}
