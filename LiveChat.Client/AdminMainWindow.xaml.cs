/*
 * Runs the administrator main window of the chat client. It owns a tray icon whose tooltip and
 * menu captions come from localized dynamic strings, and it creates its LCAdminMainGrid content
 * later rather than in the constructor. A 3-second timer keeps asking the dispatcher to build the
 * grid until isBindControls becomes true, and then it stops itself. Logout, quit,
 * server-disconnect and server logout-message paths run on the dispatcher, set isLogout and hide
 * the tray icon. They then either return to the logon form through loading or end the process.
 * isLogout and confirmQuitShow together decide whether closing the window is cancelled and turned
 * into a quit confirmation.
 */
using LiveChat.CustomControls;
using LiveChat.ToolKit;
using LiveChat.UserControls;
using LiveChat.Entities;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Windows;
using System.Windows.Controls;

namespace LiveChat.Client
{
    /// <summary>
    /// AdminMainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AdminMainWindow : CustomWindow
    {
        #region Event

        /// <summary>
        /// Forwarded from mg.WindowLoaded once the grid reports it has finished loading.
        /// </summary>
        public event DefaultEvent WindowLoaded;
        /// <summary>
        /// Forwarded unchanged from mg.OnLoadingMessage.
        /// </summary>
        public event DefaultEvent OnLoadingMessage;
        /// <summary>
        /// The constructor subscribes AdminMainWindow_OnLogoutClick, so raising this event runs the
        /// logout sequence; the tray logout item and the alert-logout handler raise it.
        /// </summary>
        public event DefaultEvent OnLogoutClick;
        /// <summary>
        /// The constructor subscribes AdminMainWindow_OnQuitClick, so raising this event leads to
        /// ConfirmQuit.
        /// </summary>
        public event DefaultEvent OnQuitClick;


        #endregion

        #region Variable
        /// <summary>
        /// Must be assigned before any logout, disconnect or alert path runs, because those paths
        /// dereference it and its LogonWindow without a null check.
        /// </summary>
        public Loading loading;
        /// <summary>
        /// Stays null until UpdateFrameLayout creates the grid; ConfirmQuit and OnDisplayOptions
        /// check for that.
        /// </summary>
        public LCAdminMainGrid mg;
        /// <summary>
        /// Becomes true once creating the grid has been attempted, even if it failed, which is what
        /// lets the timer stop.
        /// </summary>
        bool isBindControls = false;
        /// <summary>
        /// True once a logout or quit has started; ThisWindow_Closing only lets the window close
        /// when it is set.
        /// </summary>
        bool isLogout = false;
        /// <summary>
        /// True while a quit confirmation is pending, so only one confirmation box is shown at a
        /// time.
        /// </summary>
        bool confirmQuitShow = false;
        #endregion

        #region Construct

        public AdminMainWindow()
        {
            // Any exception here is swallowed, so if an early step throws, the timer and the later
            // subscriptions are skipped.
            try
            {
                InitializeComponent();
                this.Layout = Layout.Normal;
                this.IsMainWindow = true;
                this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                InitNotifyTip();
                NotifyIcon.UpdateLayout();
                // Elapsed fires on a thread-pool thread, so ts_Elapsed only starts work that
                // reaches the UI through the dispatcher.
                System.Timers.Timer ts = new System.Timers.Timer();
                ts.Interval = 3000;
                ts.Elapsed += new System.Timers.ElapsedEventHandler(ts_Elapsed);
                ts.Start();
                UserMessageProcessor.OnUnknowMessage += UserMessageProcessor_OnMessage;
                UserMessageProcessor.OnLiveChatMessage += UserMessageProcessor_OnLiveChatMessage;
                LCUser.TCPClient.DisConnectedServer += UserMessageProcessor.LCUser_Client_DisConnectedServer;
                this.OnLogoutClick += AdminMainWindow_OnLogoutClick;
                this.OnQuitClick += AdminMainWindow_OnQuitClick;
                LCUser.OnAlertLogout += LCUser_OnAlertLogout;
            }
            catch
            {

            }
        }

        /// <summary>
        /// Shows the server's text as an alert on the logon window's grid, then raises
        /// OnLogoutClick so the usual logout sequence runs.
        /// </summary>
        void LCUser_OnAlertLogout(object sender, DefaultEventArgs e)
        {
            isLogout = true;
            loading.LogonWindow.mg.ShowAlertBox(e.MyMessage, "", AlertType.Alert);
            if (OnLogoutClick != null)
            {
                OnLogoutClick(sender, new DefaultEventArgs());
            }
        }

        public void UserMessageProcessor_OnMessage(object sender, MessageEventArgs e)
        {
            MessageBox.Show(e.Message);
        }
        /// <summary>
        /// 刷新框架页面
        /// </summary>
        private void UpdateFrameLayout()
        {

            // Queued at ContextIdle so it can be called from the worker thread started by
            // ts_Elapsed. The Child == null check means that even if several ticks queue this, the
            // grid is created only once.
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new ThreadStart(delegate()
            {
                if (contentborder.Child == null)
                {
                    try
                    {
                        contentborder.Child = new LCAdminMainGrid(this);
                        mg = contentborder.Child as LCAdminMainGrid;
                        mg.WindowLoaded += mg_WindowLoaded;//mg中加载完成后向外触发事件
                        mg.OnLogout += mg_OnLogout;
                        mg.OnQuit += mg_OnQuit;
                        mg.OnLoadingMessage += mg_OnLoadingMessage;
                        mg.OnServerDisconnect += mg_OnServerDisconnect;
                        mg.OnChangeLanguage += mg_OnChangeLanguage;
                        isBindControls = true;
                        this.RefreshNotifyMenu();
                    }
                    catch (Exception ec)
                    {
                        // Set on failure too, so the timer stops before the process logs the
                        // error, shows the localized message and exits.
                        isBindControls = true;
                        LiveChat.Entities.UserErrorLog.Log(ec, "UpdateFrameLayout()");
                        System.Windows.Forms.MessageBox.Show(this.GetDynamicString("Error_InitControl"));
                        System.Environment.Exit(0);
                    }
                }
            }));
        }


        /// <summary>
        /// After a language switch, rebuilds the tooltip and sets the same three menu captions as
        /// RefreshNotifyMenu.
        /// </summary>
        void mg_OnChangeLanguage(object sender, DefaultEventArgs e)
        {
            
            try
            {
                UpdateNotifyTip();
                notifymenu_showmain.Header = this.GetDynamicString("Notifier_Menu_ShowMainWin");
                notifymenu_logout.Header = this.GetDynamicString("Notifier_Menu_Logout");
                notifymenu_exit.Header = this.GetDynamicString("Notifier_Menu_Exit");
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "mg_OnChangeLanguage");
            }
        }

        private void UserMessageProcessor_OnLiveChatMessage(object sender, DefaultEventArgs e)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new ThreadStart(delegate()
            {
                // Only the logout message code is acted on; other codes are ignored, and an empty
                // message skips the message box.
                if (e.Code == "LiveChatLogoutMessage")
                {
                    isLogout = true;
                    NotifyIcon.Visibility = Visibility.Collapsed;
                    loading.BackToLogonForm();
                    if (!string.IsNullOrEmpty(e.MyMessage))
                    {
                        loading.LogonWindow.mg.ShowMessageBox(e.MyMessage);
                    }
                }
            }));


        }

        /// <summary>
        /// 提示服务器断线
        /// </summary>
        /// <param name="sender"></param>
        private void mg_OnServerDisconnect(object sender, DefaultEventArgs e)
        {
            // Unlike mg_OnLogout, this does not call LCUser.Logout, and it always shows
            // e.MyMessage on the logon window.
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new ThreadStart(delegate()
            {
                isLogout = true;
                NotifyIcon.Visibility = Visibility.Collapsed;
                closeChildWindows();//登出前关闭聊天等不必要的窗口
                loading.BackToLogonForm();
                loading.LogonWindow.mg.ShowMessageBox(e.MyMessage);
            }));
        }

        private void mg_OnQuit(object sender, DefaultEventArgs e)
        {
            ConfirmQuit();
        }

        private void mg_OnLogout(object sender, DefaultEventArgs e)
        {
            // Other windows are closed before LCUser.Logout and the return to the logon form; the
            // icon is collapsed again after that return.
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new ThreadStart(delegate()
            {
                isLogout = true;
                NotifyIcon.Visibility = Visibility.Collapsed;
                closeChildWindows();//登出前关闭聊天等不必要的窗口
                LCUser.Logout();
                loading.BackToLogonForm();
                NotifyIcon.Visibility = Visibility.Collapsed; 
            }));
        }

        #endregion

        #region InnerLine

        private void closeChildWindows()
        {
            if (Application.Current.Windows.Count <= 0)
            {
                return;
            }
            // Iterates backwards because closing a window removes it from
            // Application.Current.Windows, which would shift the indices of a forward loop.
            for (int i = Application.Current.Windows.Count - 1; i >= 0; i--)
            {
                Window window = Application.Current.Windows[i];
                try
                {
                    // Matching is by type, so every window of this, the loading or the logon
                    // window's type stays open, while all others are closed.
                    if (this.GetType() != window.GetType() && window.GetType() != loading.GetType() && window.GetType() != loading.LogonWindow.GetType())
                    {
                        window.Close();
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Relays the grid's loading messages to whoever listens on this window.
        /// </summary>
        void mg_OnLoadingMessage(object sender, DefaultEventArgs e)
        {
            if (OnLoadingMessage != null)
            {
                OnLoadingMessage(sender, e);
            }
        }
        void mg_WindowLoaded(object sender, DefaultEventArgs e)
        {
            if (WindowLoaded != null)
            {
                WindowLoaded(sender, e);
            }
        }



        /// <summary>
        /// Example: if the dispatcher is busy for 7 seconds, the ticks at 3 s and 6 s each queue
        /// UpdateFrameLayout. Only the first finds Child null and creates the grid, and the tick
        /// after that sees isBindControls and stops the timer.
        /// </summary>
        void ts_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                if (isBindControls)
                {
                    System.Timers.Timer timer = sender as System.Timers.Timer;
                    if (timer != null)
                    {
                        timer.Stop();
                        timer.Dispose();
                    }
                    return;
                }
                if (contentborder != null && !isBindControls)
                {
                    new Thread(new ThreadStart(() =>
                    {
                        UpdateFrameLayout();
                    })).Start();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        #endregion

        #region Override

        /// <summary>
        /// Opens the grid's language menu; it does nothing before the grid exists.
        /// </summary>
        public override void OnDisplayOptions()
        {
            if (mg != null)
            {
                this.mg.ShowLangMenu();

            }
        }

        public override void OnConformClose()
        {
            ConfirmQuit();
        }

        /// <summary>
        /// Runs the base close handling first and then logs the user out.
        /// </summary>
        public override void OnClose()
        {
            base.OnClose();
            LCUser.Logout();
        }

        #endregion

        void AdminMainWindow_OnQuitClick(object sender, DefaultEventArgs e)
        {
            ConfirmQuit();
        }

        /// <summary>
        /// Brings the window forward and asks for confirmation. With no grid yet, the answer is
        /// taken as Yes and the process exits at once. Yes logs out and exits with code 0, while No
        /// clears confirmQuitShow so that a later close can ask again.
        /// </summary>
        private void ConfirmQuit()
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new ThreadStart(delegate()
            {
                // Example: clicking tray Exit twice queues two calls, and the second one returns
                // here while the first box is still open.
                if (confirmQuitShow)
                {
                    return;
                }
                confirmQuitShow = true;
                ShowWindow();
                var confirmResult = mg == null ? CustomControls.TaskDialogResult.Yes : mg.ShowConfirmBox(this, mg.GetDynamicString("Window_OnQuit"), mg.GetDynamicString("Window_OnQuit"), CustomControls.TaskDialogIcon.Warning, CustomControls.TaskDialogButton.YesNo);
                if (confirmResult == CustomControls.TaskDialogResult.Yes)
                {
                    isLogout = true;
                    NotifyIcon.Visibility = Visibility.Collapsed;
                    closeChildWindows();//登出前关闭聊天等不必要的窗口
                    LCUser.Logout();
                    System.Environment.Exit(0);
                }
                else
                {
                    confirmQuitShow = false;
                }
            }));
        }

        /// <summary>
        /// Same sequence as mg_OnLogout, without collapsing the icon a second time.
        /// </summary>
        void AdminMainWindow_OnLogoutClick(object sender, DefaultEventArgs e)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new ThreadStart(delegate()
            {
                isLogout = true;
                NotifyIcon.Visibility = Visibility.Collapsed;
                closeChildWindows();//登出前关闭聊天等不必要的窗口
                LCUser.Logout();
                loading.BackToLogonForm();
            }));
        }

        #region Notify

        private void NotifyIcon_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.ShowWindow();
        }

        private void OpenMenuItem_Click(object sender, RoutedEventArgs e)
        {
            this.ShowWindow();
        }

        /// <summary>
        /// Restores a minimized window before showing and activating it. ThisWindow_StateChanged
        /// removes a minimized window from the taskbar, so this path from the tray is how it comes
        /// back.
        /// </summary>
        public void ShowWindow()
        {
            if (this.WindowState == WindowState.Minimized)
            {
                this.WindowState = WindowState.Normal;
            }
            this.Show();
            this.Activate();
        }

        private void ExitMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (OnQuitClick != null)
            {
                OnQuitClick(sender, new DefaultEventArgs());
            }
        }

        private void LogoutMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Set before the event is raised, so that a close arriving during logout is not
            // cancelled by ThisWindow_Closing.
            isLogout = true;
            if (OnLogoutClick != null)
            {
                OnLogoutClick(sender, new DefaultEventArgs());
            }
        }

        /// <summary>
        /// Errors from the string lookups are logged instead of being thrown to the caller.
        /// </summary>
        public void RefreshNotifyMenu()
        {
            try
            {
                notifymenu_showmain.Header = this.GetDynamicString("Notifier_Menu_ShowMainWin");
                notifymenu_logout.Header = this.GetDynamicString("Notifier_Menu_Logout");
                notifymenu_exit.Header = this.GetDynamicString("Notifier_Menu_Exit");
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "RefreshNotifyMenu");
            }
        }

        /// <summary>
        /// Builds the tooltip on the dispatcher from the current user: product name, role label,
        /// user id with the display name in parentheses, and the Service_Status prefix followed by
        /// the status label. Unknown roles and statuses fall back to the Unknow strings. With no
        /// user, it returns and leaves the text as it was.
        /// </summary>
        private void InitNotifyTip()
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new ThreadStart(delegate()
            {
                if (LCUser.User == null)
                {
                    return;
                }
                string title = this.GetDynamicString("Product_Name");
                string usertitle = string.Empty;
                switch (LCUser.User.UserType)
                {
                    case UserType.Service:
                        usertitle = this.GetDynamicString("Role_Service");
                        break;
                    case UserType.Monitor:
                        usertitle = this.GetDynamicString("Role_Monitor");
                        break;
                    case UserType.Administrator:
                        usertitle = this.GetDynamicString("Role_Administrator");
                        break;
                    default:
                        usertitle = this.GetDynamicString("Role_Unknow");
                        break;
                }
                string userid = LCUser.User.UserId;
                string username = LCUser.GetLanguageStringForRead(LCUser.UserName);
                string userstatus = this.GetDynamicString("Service_Status");
                switch (LCUser.User.Status)
                {
                    case UserStastus.Online:
                        userstatus += this.GetDynamicString("S_Str_ServiceStatusOnline");
                        break;
                    case UserStastus.Away:
                        userstatus += this.GetDynamicString("S_Str_ServiceStatusAway");
                        break;
                    case UserStastus.Busy:
                        userstatus += this.GetDynamicString("S_Str_ServiceStatusBusy");
                        break;
                    case UserStastus.Invisible:
                        userstatus += this.GetDynamicString("S_Str_ServiceStatusInvisible");
                        break;
                    default:
                        userstatus += this.GetDynamicString("Service_StatusUnknow");
                        break;
                }
                this.SetNotifyTip(title, usertitle + this.GetDynamicString("Notifier_Colon"), userid, username, userstatus);
            }));
        }
        /// <summary>
        /// Example: title T, usertitle R:, id 7, name N and status S give three lines: T, R:7(N)
        /// and S.
        /// </summary>
        void SetNotifyTip(string title, string usertitle, string userid, string username, string userstatus)
        {
            string ln = "\r\n";
            NotifyTipText = title + ln + usertitle + userid + "(" + username + ")" + ln + userstatus;

        }
        void UpdateNotifyTip()
        {
            this.InitNotifyTip();
        }

        #endregion

        #region Style

        #region Dependency Property

        /// <summary>
        /// Holds the tray tooltip text written by SetNotifyTip; it starts with the registered
        /// default until a user is known.
        /// </summary>
        public static DependencyProperty NotifyTipTextProperty = DependencyProperty.Register("NotifyTipText", typeof(string), typeof(AdminMainWindow), new FrameworkPropertyMetadata("000"));

        public string NotifyTipText
        {
            get { return (string)GetValue(NotifyTipTextProperty); }
            set { SetValue(NotifyTipTextProperty, value); }
        }

        #endregion

        #region Import

        /// <summary>
        /// Win32 call used to bring the tray context menu's window to the foreground.
        /// </summary>
        [DllImport("USER32.DLL", EntryPoint = "SetForegroundWindow")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        #endregion
        /// <summary>
        /// Acts only when the menu turns visible. The handle comes from the menu's HwndSource, and
        /// any failure, such as the menu not yet having a presentation source, is swallowed.
        /// </summary>
        private void adminNotifyIconMenu_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            //如果显示界面显示在其他界面后会被其遮挡 
            try
            {
                //ContextMenu结点显示时
                if (e.NewValue != null && (bool)e.NewValue == true)
                {
                    //找到调用的结点
                    HwndSource source = (HwndSource)PresentationSource.FromVisual(adminNotifyIconMenu);
                    //将调用的结点显示在屏幕最前
                    IntPtr handle = source.Handle;
                    SetForegroundWindow(handle);
                }
            }
            catch { }
        }
        #endregion

        /// <summary>
        /// Unless a logout or quit has begun, closing is always cancelled; a confirmation opens
        /// only if none is already showing.
        /// </summary>
        private void ThisWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!isLogout)
            {
                if (!confirmQuitShow)
                {
                    ConfirmQuit();
                }
                e.Cancel = true;
            }
        }

        /// <summary>
        /// A minimized window leaves the taskbar, so only the tray icon can restore it; any other
        /// state puts it back on the taskbar.
        /// </summary>
        private void ThisWindow_StateChanged(object sender, EventArgs e)
        {
            if (this.WindowState == WindowState.Minimized)
            {
                this.ShowInTaskbar = false;
            }
            else
            {
                this.ShowInTaskbar = true;
            }
        }
    }
}
