/*
 * Hosts the monitor client's main window and the tray icon that goes with it. A 10 ms timer keeps
 * starting threads that queue UpdateFrameLayout on the dispatcher until the content border holds
 * an LCMonitorMainGrid whose events and menu labels are wired, and then the timer stops itself.
 * Logout, forced logout, server disconnect and confirmed quit all set isLogout, hide the tray icon
 * and then either return to the logon form through `loading` or end the process. The Closing
 * handler cancels every close while isLogout is false and routes it to ConfirmQuit, which
 * confirmQuitShow keeps to one open dialog. History, data center and settings windows are created
 * lazily and reused while their presentation source is still alive.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using LiveChat.Entities;
using System.Threading;
using System.Timers;
using LiveChat.UserControls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Security.Permissions;
using LiveChat.CustomControls;
using LiveChat.ToolKit;
using System.Windows.Interop;
using System.Runtime.InteropServices;

namespace LiveChat.Client
{
    /// <summary>
    /// MonitorMainWindow.xaml 的交互逻辑
    /// </summary>
    /// 
    public partial class MonitorMainWindow : CustomWindow
    {
        // DependencyProperty as the backing store for NotifyTipText.  This enables animation, styling, binding, etc...
        public static DependencyProperty NotifyTipTextProperty = DependencyProperty.Register("NotifyTipText", typeof(string), typeof(MonitorMainWindow), new FrameworkPropertyMetadata("000"));
        /// <summary>
        /// CLR wrapper over NotifyTipTextProperty; it reads "000" from the metadata default until
        /// SetNotifyTip writes the composed tooltip.
        /// </summary>
        public string NotifyTipText
        {
            get
            {
                return (string)GetValue(NotifyTipTextProperty);
            }
            set
            {
                SetValue(NotifyTipTextProperty, value);
            }
        }

        /// <summary>
        /// 加载客户端主窗口框架完成后时引发。
        /// </summary>
        public event DefaultEvent WindowLoaded;
        /// <summary>
        /// 窗口加载过程中显示的消息
        /// 该事件会进一步的抛出客服端MessageWindow中的OnLoadingMessage事件
        /// 详细用法参照该事件说明
        /// </summary>
        public event DefaultEvent OnLoadingMessage;
        /// <summary>
        /// 点击内部聊天菜单栏
        /// </summary>
        public event DefaultEvent OnClickInternalChatSection;
        /// <summary>
        /// 按钮注销登陆
        /// </summary>
        public event DefaultEvent OnLogoutClick;
        /// <summary>
        /// 按钮退出登陆
        /// </summary>
        public event DefaultEvent OnQuitClick;        
        /// <summary>
        /// 客户端主界面
        /// </summary>
        public LCMonitorMainGrid mg;
        /// <summary>
        /// 是否绑定控件
        /// </summary>
        private bool isBindControls = false;
        /// <summary>
        /// 加载登陆窗口
        /// </summary>
        public Loading loading;
        /// <summary>
        /// These child windows are created by the menu handlers and reused for as long as
        /// PresentationSource.FromVisual returns a source that is not disposed.
        /// </summary>
        public MonitorDataCenterWindow DataCenterWindow;
        public MonitorHistoryWindow HistoryWindow;

        public LCMonitorSubWindow SystemSettingWindow;
        /// <summary>
        /// 侧边栏主列表
        /// </summary>
        public OutlookSection InternalChatButton;

        //点击处理某访客的历史问答列表
        public LCMonitorMonitoring MonitoringMainGrid;
        /// <summary>
        /// 所有访客排队等待的列表.
        /// 按先来后到 组织.
        /// </summary>
        public Dictionary<int, TestVisitor> VisitorList = new Dictionary<int,TestVisitor>();

        /// <summary>
        /// Created once in the constructor; mg_OnClickInternalChatSection only shows this instance
        /// again and never replaces it.
        /// </summary>
        MonitorInternalChatWindow InternalChatWindow;

        /// <summary>
        /// Any exception during setup is caught and ignored, so the steps after the failing one are
        /// skipped without any message.
        /// </summary>
        public MonitorMainWindow()
        {
            try
            {
                this.InitializeComponent();
                this.Layout = Layout.Default;
                this.IsMainWindow = true;
                this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;

                // InitNotifyTip only queues its work at ContextIdle, so the tooltip is built after
                // the constructor has returned.
                InitNotifyTip();

                NotifyIcon.UpdateLayout();
                InternalChatWindow = new MonitorInternalChatWindow();
                                
                // Elapsed fires on a thread-pool thread every 10 ms; ts_Elapsed keeps launching
                // UpdateFrameLayout until isBindControls is true, then stops and disposes this
                // timer.
                System.Timers.Timer ts = new System.Timers.Timer();
                ts.Interval = 10;
                ts.Elapsed += new System.Timers.ElapsedEventHandler(ts_Elapsed);
                ts.Start();

                UserMessageProcessor.OnUnknowMessage += new MessageEvent(this.UserMessageProcessor_OnMessage);
                UserMessageProcessor.OnLiveChatMessage += new DefaultEvent(this.UserMessageProcessor_OnLiveChatMessage);
                // The disconnect handler belongs to UserMessageProcessor, not to this window; the
                // window only registers it.
                LCUser.TCPClient.DisConnectedServer += new NetEvent(UserMessageProcessor.LCUser_Client_DisConnectedServer);

                OnLogoutClick += new DefaultEvent(MonitorMainWindow_OnLogoutClick);
                OnQuitClick += new DefaultEvent(MonitorMainWindow_OnQuitClick);
                // A forced logout from LCUser goes through LCUser_OnAlertLogout, which raises
                // OnLogoutClick and so reaches the same handler as the tray Logout item.
                LCUser.OnAlertLogout += new DefaultEvent(LCUser_OnAlertLogout);
            }
            catch { }

        }

        /// <summary>
        /// isLogout is set first so that ThisWindow_Closing no longer cancels closes; `loading` and
        /// its LogonWindow must already be assigned, or the alert line throws before OnLogoutClick
        /// is raised.
        /// </summary>
        void LCUser_OnAlertLogout(object sender, DefaultEventArgs e)
        {
            //强行注销
            isLogout = true;
            loading.LogonWindow.mg.ShowAlertBox(e.MyMessage, "", AlertType.Warning);

            if (OnLogoutClick != null)
            {
                OnLogoutClick(sender, new DefaultEventArgs());
            }
        }

        /// <summary>
        /// Unrecognised messages are shown as raw text in a modal box.
        /// </summary>
        public void UserMessageProcessor_OnMessage(object sender, MessageEventArgs e)
        {
            System.Windows.MessageBox.Show(e.Message);
        }

        /// <summary>
        /// 更新窗口布局
        /// </summary>
        private void UpdateFrameLayout()
        {
            // Callers run on background threads started by ts_Elapsed, so the work is queued on
            // the dispatcher; the Child == null check turns every queued call after the first
            // successful one into a no-op.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(() =>
                {
                    if (this.contentborder.Child == null)
                    {
                        try
                        {
                            this.contentborder.Child = new LCMonitorMainGrid();
                            mg = this.contentborder.Child as LCMonitorMainGrid;
                            // Gives the grid a reference back to this window.
                            mg.monitorMainWindow = this;
                            //绑定客服端主界面各种事件
                            mg.WindowLoaded += new DefaultEvent(this.mg_WindowLoaded);
                            mg.OnLoadingMessage += new DefaultEvent(this.mg_OnLoadingMessage);
                            mg.OnLogout += new DefaultEvent(this.mg_OnLogout);
                            mg.OnQuit += new DefaultEvent(mg_OnQuit);
                            mg.OnClickInternalChatSection += new DefaultEvent(this.mg_OnClickInternalChatSection);
                            mg.OnSearchChat += new SearchEvent(this.mg_OnSearchChat);
                            mg.OnServerDisconnect += new DefaultEvent(mg_OnServerDisconnect);                            
                            mg.OnChangeLanguage += new DefaultEvent(mg_OnChangeLanguage);
                            //绑定客户端菜单栏按钮
                            LCMonitorMenuBar mb = mg.FindName("Menubar1") as LCMonitorMenuBar;
                            // Labels are looked up by name in the menu bar, and a missing label
                            // simply leaves that menu entry without a handler.
                            if (mb != null)
                            {

                                Label datacenter = mb.FindName("Lb_Menu_DataCenter") as Label;
                                if (datacenter != null)
                                {
                                    datacenter.MouseLeftButtonUp += new MouseButtonEventHandler(this.btn_datacenter_MouseLeftButtonUp);
                                }
                                Label history = mb.FindName("Lb_Menu_ChatHistory") as Label;
                                if (history != null)
                                {
                                    history.MouseLeftButtonUp += new MouseButtonEventHandler(this.btn_history_MouseLeftButtonUp);
                                }
                                Label systemSetting = mb.FindName("Lb_Menu_SystemSetting") as Label;
                                if (systemSetting != null)
                                {
                                    systemSetting.MouseLeftButtonUp += new MouseButtonEventHandler(btn_systemsetting_MouseLeftButtonUp);
                                }
                            }

                            // Once this flag is set, the next timer tick stops and disposes the
                            // polling timer.
                            this.isBindControls = true;
                            RefreshNotifyMenu();
                        }
                        catch (Exception exp)
                        {
                            // The flag is set even on failure so the timer stops; the process then
                            // shows a localized error and exits with code 0.
                            this.isBindControls = true;
                            UserErrorLog.Log(exp, "UpdateFrameLayout()");
                            System.Windows.Forms.MessageBox.Show(GetDynamicString("Error_InitControl"));
                            System.Environment.Exit(0);
                        }
                    }
                }));

        }


        /// <summary>
        /// A language change rebuilds the tooltip, which is queued, and relabels the three tray
        /// menu items right away with the same keys that RefreshNotifyMenu uses.
        /// </summary>
        void mg_OnChangeLanguage(object sender, DefaultEventArgs e)
        {
            try
            {
                this.UpdateNotifyTip();
                this.notifymenu_showmain.Header = GetDynamicString("Notifier_Menu_ShowMainWin");
                this.notifymenu_logout.Header = GetDynamicString("Notifier_Menu_Logout");
                this.notifymenu_exit.Header = GetDynamicString("Notifier_Menu_Exit");
            }
            catch (Exception err)
            {
                UserErrorLog.Log(err, "mg_OnChangeLanguage");
            }
        }

        /// <summary>
        /// 监听服务器端强制下线或网络中断，此时客服端需被强制结束
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserMessageProcessor_OnLiveChatMessage(object sender, DefaultEventArgs e)
        {
            // Only the "LiveChatLogoutMessage" code is acted on. Unlike mg_OnLogout, this path
            // neither closes child windows nor calls LCUser.Logout, and the message box appears
            // only for a non-empty message.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(() =>
            {
                if (e.Code == "LiveChatLogoutMessage")
                {
                    isLogout = true;
                    NotifyIcon.Visibility = Visibility.Collapsed;
                    this.loading.BackToLogonForm();
                    if (string.IsNullOrEmpty(e.MyMessage) == false)
                    {
                        loading.LogonWindow.mg.ShowMessageBox(e.MyMessage);
                    }
                }
            }));
        }

        /// <summary>
        /// Same return-to-logon sequence as a logout without LCUser.Logout: child windows close,
        /// and e.MyMessage is always shown on the logon grid.
        /// </summary>
        private void mg_OnServerDisconnect(object sender, DefaultEventArgs e)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(() =>
            {                
                isLogout = true;
                NotifyIcon.Visibility = Visibility.Collapsed;
                this.closeChildWindows();
                this.loading.BackToLogonForm();
                this.loading.LogonWindow.mg.ShowMessageBox(e.MyMessage);
            }));
        }

        private void mg_OnSearchChat(object sender, SearchEventArgs e)
        {
            // A closed window has a null or disposed presentation source, so it is rebuilt with
            // the search arguments; a live window gets the new searchArgs and Init() so it reloads
            // for them.
            if (this.HistoryWindow == null || PresentationSource.FromVisual(this.HistoryWindow) == null || PresentationSource.FromVisual(this.HistoryWindow).IsDisposed)
            {
                this.HistoryWindow = new MonitorHistoryWindow(e);
                this.HistoryWindow.monitorMainGrid = this.mg;
                this.HistoryWindow.Show();
            }
            else
            {
                this.HistoryWindow.searchArgs = e;
                this.HistoryWindow.Show();
                this.HistoryWindow.Init();
            }
        }

        private void mg_OnClickInternalChatSection(object sender, DefaultEventArgs e)
        {
            // The grid reference is reassigned on every click so the shared window always points
            // at the current mg.
            if (this.InternalChatWindow != null)
            {
                this.InternalChatWindow.monitorMainGrid = mg;
                this.InternalChatWindow.Show();
            }
        }

        private void InternalChatButton_Click(object sender, RoutedEventArgs e)
        {

        }

        private void mg_OnQuit(object sender, DefaultEventArgs e)
        {
            ConfirmQuit();
        }

        /// <summary>
        /// Closing the window through CustomWindow's close path asks for confirmation instead of
        /// closing directly.
        /// </summary>
        public override void OnConformClose()
        {
            ConfirmQuit();
        }
        /// <summary>
        /// True while the quit dialog is open. It is reset only when the user answers No, because
        /// Yes ends the process.
        /// </summary>
        bool confirmQuitShow = false;
        /// <summary>
        /// Set by every logout and quit path; ThisWindow_Closing lets the window close only once
        /// this is true.
        /// </summary>
        bool isLogout = false;
        private void ConfirmQuit()
        {
            // Queued on the dispatcher. Because ThisWindow_Closing calls this and then cancels,
            // the cancel takes effect before the dialog appears.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(() =>
            {
                if (this.confirmQuitShow)
                {
                    return;
                }
                this.confirmQuitShow = true;
                // The window is restored and activated first so the dialog is not hidden behind a
                // minimized or tray-hidden window.
                this.ShowWindow();
                // If mg is still null because the layout is not bound yet, the quit goes ahead
                // without asking; otherwise only a Yes answer quits.
                if (this.mg == null || this.mg.ShowConfirmBox(
                    this,
                    this.mg.GetDynamicString("Window_OnQuit"),
                    this.mg.GetDynamicString("Window_OnQuit"),
                    TaskDialogIcon.ShieldBlueBar,
                    TaskDialogButton.Yes| TaskDialogButton.No) == TaskDialogResult.Yes)
                {
                    isLogout = true;
                    NotifyIcon.Visibility = Visibility.Collapsed;
                    this.closeChildWindows();
                    LCUser.Logout();
                    // Ends the process, so nothing queued after this runs.
                    System.Environment.Exit(0);

                }
                else
                {
                    this.confirmQuitShow = false;
                }
            }));
        }

        /// <summary>
        /// 当客户端点击退出登录时今次该事件退出登录回到初始界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mg_OnLogout(object sender, DefaultEventArgs e)
        {
            // isLogout is set before child windows are closed so their closing is not cancelled,
            // child windows close before LCUser.Logout, and the logon form is shown last.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(() =>
            {               
                isLogout = true;
                NotifyIcon.Visibility = Visibility.Collapsed;
                this.closeChildWindows();
                LCUser.Logout();
                    this.loading.BackToLogonForm();
            }));
        }

        /// <summary>
        /// Walks the window collection from the end because each Close removes a window and shifts
        /// the later indices. With three windows, closing index 2 leaves indices 0 and 1 valid.
        /// Windows whose type equals this window's, the loading window's or the logon window's are
        /// kept. If `loading` is null, the exception is caught for every window and none are
        /// closed.
        /// </summary>
        private void closeChildWindows()
        {
            if ((System.Windows.Application.Current.Windows.Count) > 0)
            {
                for (int i = System.Windows.Application.Current.Windows.Count - 1; i >= 0; i--)
                {
                    Window w = System.Windows.Application.Current.Windows[i];
                    
                    try
                    {
                        if (this.GetType() != w.GetType())
                        {
                            if (w.GetType() != loading.GetType()
                                && w.GetType() != loading.LogonWindow.GetType()
                                )
                            {
                                w.Close();
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Forwards the grid's loading messages to whoever subscribed to this window's
        /// OnLoadingMessage.
        /// </summary>
        private void mg_OnLoadingMessage(object sender, DefaultEventArgs e)
        {
            if (this.OnLoadingMessage != null)
            {
                this.OnLoadingMessage(sender, e);
            }
        }

#pragma warning disable 0067
        /// <summary>
        /// Relays the grid's loaded notification to subscribers of WindowLoaded; it has no effect
        /// when nobody is subscribed.
        /// </summary>
        private void mg_WindowLoaded(object sender, DefaultEventArgs e)
        {
            if (this.WindowLoaded != null)
            {
                this.WindowLoaded(sender, e);
            }
        }

        /// <summary>
        /// Opening history from the menu clears searchArgs so the window is not filtered. Unlike
        /// mg_OnSearchChat, a reused window is shown without calling Init.
        /// </summary>
        private void btn_history_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.HistoryWindow == null || PresentationSource.FromVisual(this.HistoryWindow) == null || PresentationSource.FromVisual(this.HistoryWindow).IsDisposed)
            {
                this.HistoryWindow = new MonitorHistoryWindow();
                this.HistoryWindow.monitorMainGrid = mg;
                this.HistoryWindow.searchArgs = null;
                this.HistoryWindow.Show();
            }
            else
            {
                
                this.HistoryWindow.searchArgs = null;
                this.HistoryWindow.Show();
            }
        }

        private void btn_datacenter_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

            // Uses the same liveness test as the history window; a live data center window is only
            // shown again.
            if (this.DataCenterWindow == null || PresentationSource.FromVisual(this.DataCenterWindow) == null || PresentationSource.FromVisual(this.DataCenterWindow).IsDisposed)
            {
                this.DataCenterWindow = new MonitorDataCenterWindow();
                this.DataCenterWindow.monitorMainGrid = mg;
                this.DataCenterWindow.Show();
            }
            else
            {
                this.DataCenterWindow.Show();
            }
        }

        /// <summary>
        /// Size and centering are set only when the window is created. A reused window gets its
        /// operation reset and Init() before it is shown.
        /// </summary>
        private void btn_systemsetting_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.SystemSettingWindow == null || PresentationSource.FromVisual(this.SystemSettingWindow) == null || PresentationSource.FromVisual(this.SystemSettingWindow).IsDisposed)
            {
                this.SystemSettingWindow = new LCMonitorSubWindow(OperationType.MonitorSystemSetting, mg);
                this.SystemSettingWindow.Width = 400;
                this.SystemSettingWindow.Height = 400;
                this.SystemSettingWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                this.SystemSettingWindow.Show();
            }
            else
            {
                this.SystemSettingWindow.Operate = OperationType.MonitorSystemSetting;
                this.SystemSettingWindow.Init();
                this.SystemSettingWindow.Show();
                
            }
        }
#pragma warning restore 0067

        private void BindAllService()
        {
        }


        
        /// <summary>
        /// Runs on a timer thread. Each tick before binding starts a new thread that only queues
        /// UpdateFrameLayout, so several ticks can queue several calls before the first one runs,
        /// and the Child == null check absorbs the extras. The local ts always starts as null, so a
        /// new delegate is built on each tick.
        /// </summary>
        private void ts_Elapsed(object sender, ElapsedEventArgs e)
        {
            ThreadStart ts = null;
            try
            {
                if (this.isBindControls)
                {
                    System.Timers.Timer timer = sender as System.Timers.Timer;
                    if (timer != null)
                    {
                        timer.Stop();
                        timer.Dispose();
                    }
                    return;
                }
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

        private void CustomWindow_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// The options button opens the grid's language menu, but only after the grid exists.
        /// </summary>
        public override void OnDisplayOptions()
        {
            if (this.mg != null)
            {
                this.mg.ShowLangMenu();
            }
        }

        /// <summary>
        /// A direct close logs the user out and hides the tray icon after the base close logic
        /// runs.
        /// </summary>
        public override void OnClose()
        {
            base.OnClose();
            LCUser.Logout();
            NotifyIcon.Visibility = Visibility.Collapsed;
        }


        #region notifier menu event
        /// <summary>
        /// Tray or forced logout runs the same ordered sequence as mg_OnLogout: flag, hide the
        /// icon, close child windows, log out, then show the logon form.
        /// </summary>
        private void MonitorMainWindow_OnLogoutClick(object sender, DefaultEventArgs e)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new ThreadStart(() =>
            {
                {
                    isLogout = true;
                    NotifyIcon.Visibility = Visibility.Collapsed;
                    closeChildWindows();
                    LCUser.Logout();
                    loading.BackToLogonForm();
                }
            }));
        }

        private void MonitorMainWindow_OnQuitClick(object sender, DefaultEventArgs e)
        {
            ConfirmQuit();
        }
        #endregion

        #region notifier menu item event
        private void NotifyIcon_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ShowWindow();
        }

        private void OpenMenuItem_Click(object sender, RoutedEventArgs e)
        {
            ShowWindow();
        }

        /// <summary>
        /// A minimized window is set back to Normal first, because Show alone does not restore it;
        /// Activate then brings it to the front.
        /// </summary>
        public void ShowWindow()
        {
            if (WindowState == WindowState.Minimized)
            {
                WindowState = WindowState.Normal;
            }
            Show();
            Activate();
        }

        private void ExitMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (OnQuitClick != null)
            {
                OnQuitClick(sender, new DefaultEventArgs());
            }
        }

        /// <summary>
        /// isLogout is set here before the event is raised, so a close that happens while the
        /// queued handler is pending is not cancelled.
        /// </summary>
        private void LogoutMenuItem_Click(object sender, RoutedEventArgs e)
        {
            isLogout = true;
            if (OnLogoutClick != null)
            {
                OnLogoutClick(sender, new DefaultEventArgs());
            }
        }

        /// <summary>
        /// Called after the layout is bound. A missing resource or a null menu item is logged and
        /// does not stop the window.
        /// </summary>
        public void RefreshNotifyMenu()
        {
            try
            {
                this.notifymenu_showmain.Header = GetDynamicString("Notifier_Menu_ShowMainWin");
                this.notifymenu_logout.Header = GetDynamicString("Notifier_Menu_Logout");
                this.notifymenu_exit.Header = GetDynamicString("Notifier_Menu_Exit");
            }
            catch (Exception err)
            {
                UserErrorLog.Log(err, "RefreshNotifyMenu");
            }
        }
        #endregion

        #region notify info
        private void InitNotifyTip()
        {
            // Returns without changing the tooltip when no user is logged in, so it keeps the
            // previous text or "000".
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(() =>
            {
                if (LCUser.User == null)
                {
                    return;
                }
                string title = GetDynamicString("Product_Name");
                string usertitle;
                // Unlisted user types fall back to the "Role_Unknow" string instead of throwing.
                switch (LCUser.User.UserType)
                {
                    case UserType.Service:
                        usertitle = this.GetDynamicString("Role_Service");
                        break;
                    case UserType.Monitor:
                        usertitle = this.GetDynamicString("Role_Monitor");
                        break;
                    case UserType.Admnistrator:
                        usertitle = this.GetDynamicString("Role_Administrator");
                        break;
                    default:
                        usertitle = this.GetDynamicString("Role_Unknow");
                        break;
                }
                string userid = LCUser.User.UserId;
                string username = LCUser.GetLanguageStringForRead(LCUser.UserName);
                string serviceStatus = GetDynamicString("Service_Status");
                // The status text is appended to the "Service_Status" prefix, and any status not
                // listed maps to "Service_StatusUnknow".
                switch (LCUser.User.Status)
                {
                    case UserStastus.Online:
                        serviceStatus += GetDynamicString("S_Str_ServiceStatusOnline");
                        break;
                    case UserStastus.Away:
                        serviceStatus += GetDynamicString("S_Str_ServiceStatusAway");
                        break;
                    case UserStastus.Busy:
                        serviceStatus += GetDynamicString("S_Str_ServiceStatusBusy");
                        break;
                    case UserStastus.Invisible:
                        serviceStatus += GetDynamicString("S_Str_ServiceStatusInvisible");
                        break;
                    default:
                        serviceStatus += GetDynamicString("Service_StatusUnknow");
                        break;
                }
                SetNotifyTip(title, usertitle + this.GetDynamicString("Notifier_Colon"), userid, username, serviceStatus);
            }));
        }

        /// <summary>
        /// Builds three lines separated by CRLF: title, then role plus colon, userid and
        /// (username), then status. With role "Monitor:", id "m1" and name "X", the second line is
        /// "Monitor:m1(X)".
        /// </summary>
        private void SetNotifyTip(string title, string usertitle, string userid, string username, string userstatus)
        {
            string dh = "\r\n";
            this.NotifyTipText = title + dh + usertitle + userid + "(" + username + ")" + dh + userstatus;
        }

        private void UpdateNotifyTip()
        {
            InitNotifyTip();
        }
        #endregion

        /// <summary>
        /// 监听该事件，如果左击一下客服端主界面就会不见，用来隐藏管理员菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void adminNotifyIconMenu_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // When the tray menu becomes visible, its own window handle is brought to the
                // foreground, and any failure is ignored.
                if (e.NewValue != null && (bool)e.NewValue)
                {
                    System.Windows.Interop.HwndSource source = (System.Windows.Interop.HwndSource)PresentationSource.FromVisual(adminNotifyIconMenu);
                    System.IntPtr handle = source.Handle;
                    SetForegroundWindow(handle);
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Win32 call from user32 that is used to give the tray menu's window the foreground.
        /// </summary>
        [DllImport("USER32.DLL")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// 监听窗口状态改变，窗口最小化时不在任务栏显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ThisWindow_StateChanged(object sender, EventArgs e)
        {
            // A minimized window leaves the taskbar and can be brought back only through the tray
            // icon or a path that calls ShowWindow.
            if (this.WindowState == System.Windows.WindowState.Minimized)
            {
                this.ShowInTaskbar = false;
            }
            else
            {
                this.ShowInTaskbar = true;
            }
        }

        /// <summary>
        /// 窗口关闭事件，当关闭时需监听当前是否已经退出系统，没有退出则执行ConfirmQuit()
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ThisWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // While not logged out, every close is cancelled and turned into a quit confirmation,
            // and confirmQuitShow stops a second dialog from being queued.
            if (isLogout == false)
            {
                if (confirmQuitShow == false)
                {
                    ConfirmQuit();
                }
                e.Cancel = true;
            }
        }
    }
}
