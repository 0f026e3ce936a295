/*
 * Runs the chat console window for a signed-in service user. A one-second timer waits until the
 * content border exists, then builds the LCServiceMainGrid_New held in mg, wires its events, and
 * loads the per-user hotkey, prompting and setting files into LCUser. Visitor, transfer and
 * offline-message events become two tray bubble notifiers, and clicks on those bubbles route back
 * into ShowNewChat, ShowCell and calls on mg. A three-second timer compares system idle time with
 * the IdleMinutes setting to move an Online user to Away and back, while the tray icon shows
 * status and flashes for events that arrive while the window is inactive. Closing only hides the
 * window until isLogout is set by logout, a confirmed quit, a disconnect or a server-side logout,
 * and most work started by background events is queued through Dispatcher.BeginInvoke at
 * ContextIdle priority.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using LiveChat.CustomControls;
using LiveChat.Entities;
using LiveChat.ToolKit;
using LiveChat.UserControls;
using Keys = System.Windows.Forms.Keys;

namespace LiveChat.Client
{
    public partial class ServiceMainWindow : CustomWindow
    {
        /// <summary>
        /// Holds the multi-line tray tooltip text that SetNotifyTip builds. Because it is a
        /// dependency property, each assignment raises change notifications to any binding that
        /// targets it.
        /// </summary>
        public static DependencyProperty NotifyTipTextProperty = DependencyProperty.Register("NotifyTipText", typeof(string), typeof(ServiceMainWindow), new FrameworkPropertyMetadata("000"));

        public string NotifyTipText
        {
            get { return (string)GetValue(NotifyTipTextProperty); }
            set { SetValue(NotifyTipTextProperty, value); }
        }
        #region WinDowHotKey

        /// <summary>
        /// Win32 message that Windows posts to a window when one of its registered hotkeys is
        /// pressed; its wParam carries the id that was passed to RegisterHotKey.
        /// </summary>
        private const int WM_HOTKEY = 0x0312;

        /// <summary>
        /// Adds the string to the global atom table and returns its atom. The same string returns
        /// the same atom, so mg_OnRegisterHotKey and mg_OnUnRegisterHotKey get a matching hotkey id
        /// by passing the same name.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern int GlobalAddAtom(string key);

        /// <summary>
        /// Bit values match the Win32 MOD_ALT, MOD_CONTROL, MOD_SHIFT and MOD_WIN flags that
        /// RegisterHotKey expects, so they can be OR-ed: CTRL + ALT gives 2 | 1 = 3.
        /// </summary>
        [Flags]
        public enum KeyModifiers
        {
            None = 0,
            Alt = 1,
            Control = 2,
            Shift = 4,
            Windows = 8
        }

        /// <summary>
        /// Registers a system-wide hotkey for the given window handle; once it succeeds, WM_HOTKEY
        /// messages with this id reach WndProc.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool RegisterHotKey(IntPtr hWnd,
                                                 int id,
                                                 KeyModifiers fsModifiers,
                                                 Keys vk);

        /// <summary>
        /// Removes a hotkey registered with the same window handle and id; mg_OnUnRegisterHotKey
        /// rebuilds that id through GlobalAddAtom.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool UnregisterHotKey(IntPtr hWnd,
                                                   int id);

        #endregion

        #region

        public int cellwindowscount = 0;
        public int maxchatwindowscount = 2;
        public int columncount = 1;
        public int mainzonewidth = 600;

        /// <summary>
        /// Null until UpdateFrameLayout creates the LCServiceMainGrid_New and places it in
        /// contentborder, which is why most handlers below check it before use.
        /// </summary>
        public LCServiceMainGrid_New mg;

        /// <summary>
        /// Set once UpdateFrameLayout has run or failed; ts_Elapsed reads it to stop and dispose
        /// its polling timer.
        /// </summary>
        private bool isBindControls = false;
        /// <summary>
        /// Never assigned in this class; the logout and disconnect paths dereference it to call
        /// BackToLogonForm, and UpdateFrameLayout hides it once the layout is built.
        /// </summary>
        public Loading loading;
        /// <summary>
        /// 包含所有等待接纳的访客的列表,key:Visitor.VisitorId,Value:访客对象
        /// </summary>
        public Dictionary<int, TestVisitor> VisitorList = new Dictionary<int, TestVisitor>();
        public ServiceViewPageWindow ViewPageWindow;

        public ServiceInternalChatWindow InternalChatWindow;

        public OutlookBar OutlookBar;

        public OutlookSection ViewPageButton;

        public OutlookSection InternalChatButton;

        public LCServiceMenuBar Menubar;

        public LCChatToolBar Toolbar;

        public ServiceKnowledgeBaseWindow KnowledgeWindow;

        /// <summary>
        /// OnLogoutClick and OnQuitClick are raised by the tray menu handlers and
        /// LCUser_OnAlertLogout. OnScreenSnap and OnServiceMainWindow are raised from WndProc
        /// through ScreenSnap and GetMessageShowWindow. The constructor subscribes this window's
        /// own handlers to four of them.
        /// </summary>
        public event DefaultEvent OnLogoutClick,
                                  OnQuitClick,
                                  OnClickInternalChatSection,
                                  OnScreenSnap,//截图事件
                                  OnServiceMainWindow;//登录服务借口事件

        /// <summary>
        /// Bubble used for offline-message counts, new visitors, visitor messages and transfers
        /// (content types 0, 1, 4, 5 and 6). Handlers replace it when its presentation source is
        /// gone or disposed, and they hook up taskbarNotifier_OnClickLink again each time.
        /// </summary>
        private ExampleTaskbarNotifier taskbarNotifier = null;

        /// <summary>
        /// Separate bubble for chat requests and accepted invitations (content types 2 and 3), kept
        /// open for 120000 ms so it is not replaced by the general bubble's traffic.
        /// </summary>
        private ExampleTaskbarNotifier taskbarNotifier_newchat = null;

        public ExampleTaskbarNotifier TaskbarNotifier
        {
            get { return taskbarNotifier; }
        }

        public ExampleTaskbarNotifier TaskbarNotifier_NewChat
        {
            get { return taskbarNotifier_newchat; }
        }

        public ServiceMainWindow Self;

        private int timeOut = 10;

        private bool reallyCloseWindow = false;

        /// <summary>
        /// Three-second timer that samples the system idle time. Its Elapsed handler stops it while
        /// it works and starts it again afterwards, so ticks do not overlap.
        /// </summary>
        private System.Timers.Timer IdleTimeRefresh = null;//空闲时间检测

        /// <summary>
        /// Idle threshold in seconds. Each idle tick overwrites it from the IdleMinutes setting
        /// times 60, so the value 60 here only lasts until the first tick.
        /// </summary>
        private int idle_sec = 60;

        /// <summary>
        /// Copied from mg.GetAllowAutoStatus in InitRelationResources and exposed through
        /// AllowAutoStatus; the idle tick itself reads mg.GetAllowAutoStatus directly.
        /// </summary>
        private bool allowautostatus = true;

        /// <summary>
        /// Gate for closing: while false, OnClosing cancels the close and hides the window. Every
        /// logout, quit, disconnect and forced-logout path sets it to true before the window can
        /// really close.
        /// </summary>
        private bool isLogout = false;

        /// <summary>
        /// Tracks whether the window is active, kept by the Activated and Deactivated handlers;
        /// CheckNotifyIconFlash flashes the tray icon only while it is false.
        /// </summary>
        private bool IsActivateWin = true;

        /// <summary>
        /// Native window handle captured in ServiceMainWindow_SourceInitialized; hotkey
        /// registration builds its own handle through WindowInteropHelper instead of reading this
        /// field.
        /// </summary>
        public IntPtr handle;

        /// <summary>
        /// The knowledge, general-word and link items of the operation menu, found by child
        /// position in UpdateFrameLayout. Each opens the knowledge window on tab 0, 1 or 2
        /// respectively.
        /// </summary>
        private LCMenuItem item_knowledge = null,
                           item_generalword = null,
                           item_links = null;
        /// <summary>
        /// 是够显示关闭确认
        /// </summary>
        private bool confirmQuitShow = false;

        //menu item event
        bool allowsettabindex = false;
        int i = 0;

        #endregion

        /// <summary>
        /// The order matters: the language is initialized before InitializeComponent, and both
        /// notifiers get their click handlers before any event can fill them. Any exception is
        /// logged and shown as a localized message, and the window stays half built.
        /// </summary>
        public ServiceMainWindow()
        {
            try
            {
                InitLanguage();
                InitializeComponent();
                // These first instances are only placeholders; every notifying handler recreates a
                // bubble whose presentation source is null or disposed, so a bubble closed earlier
                // is replaced on next use.
                taskbarNotifier_newchat = new ExampleTaskbarNotifier();
                taskbarNotifier_newchat.ShowInTaskbar = false;
                taskbarNotifier_newchat.OnClickLink += new BubbleClickEvent(taskbarNotifier_newchat_OnClickLink);
                taskbarNotifier = new ExampleTaskbarNotifier();
                taskbarNotifier.ShowInTaskbar = false;
                taskbarNotifier.OnClickLink += new BubbleClickEvent(taskbarNotifier_OnClickLink);
                // Self simply refers back to this window, so other code can reach the instance
                // through the field.
                Self = this;
                Layout = Layout.Vertical;
                IsMainWindow = true;
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
                // InitNotifyTip queues its work at ContextIdle, so the tooltip is built after
                // construction finishes, and it does nothing while LCUser.User is null.
                InitNotifyTip();
                NotifyIcon.UpdateLayout();
                // Starts idle detection at once; until UpdateFrameLayout sets mg, the tick can
                // still call Recover but never Change, because Change needs mg.
                IdleTimeRefresh = new System.Timers.Timer();
                IdleTimeRefresh.Interval = 3000;//每隔3秒钟触发一次空闲时间检测事件
                IdleTimeRefresh.Elapsed += new ElapsedEventHandler(IdleTimeRefresh_Elapsed);
                IdleTimeRefresh.Start();
                // Polls every second until the content border exists and the layout is bound;
                // ts_Elapsed disposes this timer once isBindControls is true.
                System.Timers.Timer ts = new System.Timers.Timer();
                ts.Interval = 1000;
                ts.Elapsed += new ElapsedEventHandler(ts_Elapsed);
                ts.Start();

                // The view-page window gets this instance so it can call back, while the internal
                // chat window only receives mg later, in mg_OnClickInternalChatSection.
                ViewPageWindow = new ServiceViewPageWindow(this);

                InternalChatWindow = new ServiceInternalChatWindow();

                //系统事件
                UserMessageProcessor.OnLogoutService += new UserEvent(UserMessageProcessor_OnLogoutService);
                // Subscriptions to static UserMessageProcessor and LCUser events. These events can
                // fire on non-UI threads, which is why their handlers queue UI work through the
                // Dispatcher.
                UserMessageProcessor.OnUserEvent += new UserEvent(UserMessageProcessor_OnUserEvent);
                UserMessageProcessor.OnDisconnectedServer += new MessageEvent(UserMessageProcessor_OnDisconnectedServer);
                UserMessageProcessor.OnReceivedUnreplyMessageCount += new MessageEvent(UserMessageProcessor_OnReceivedUnreplyMessageCount);
                UserMessageProcessor.OnReceiveVisitorChatRequest += new MessageEvent(UserMessageProcessor_OnReceiveVisitorChatRequest);
                UserMessageProcessor.OnVisitorAcceptInvite += new ChatSessionEvent(UserMessageProcessor_OnVisitorAcceptInvite);
                UserMessageProcessor.OnReceivedWebRoot += new MessageEvent(UserMessageProcessor_OnReceivedWebRoot);
                UserMessageProcessor.OnLiveChatMessage += new DefaultEvent(UserMessageProcessor_OnLiveChatMessage);
                LCUser.OnAlertLogout += new DefaultEvent(LCUser_OnAlertLogout);
                // The window subscribes to its own events, so raising OnQuitClick or OnLogoutClick
                // from the tray menu runs ConfirmQuit or the grid's logout path.
                OnQuitClick += new DefaultEvent(ServiceMainWindow_OnQuitClick);
                OnLogoutClick += new DefaultEvent(ServiceMainWindow_OnLogoutClick);
                OnScreenSnap += new DefaultEvent(ServiceMainWindow_OnScreenSnap);
                OnServiceMainWindow += new DefaultEvent(ServiceMainWindow_OnServiceMainWindow);
                Activated += new EventHandler(ServiceMainWindow_Activated);
                Deactivated += new EventHandler(ServiceMainWindow_Deactivated);
            }
            catch (Exception ex)
            {
                // A failure here leaves later fields null, and a later handler that reaches them
                // may throw.
                UserErrorLog.Log(ex, "ServiceMainWindow()");
                System.Windows.Forms.MessageBox.Show(GetDynamicString("Error_InitControl"));
            }
        }

        /// <summary>
        /// Forced logout announced by LCUser. It shows the message on the logon window's grid, then
        /// reuses the normal logout path by raising OnLogoutClick.
        /// </summary>
        void LCUser_OnAlertLogout(object sender, DefaultEventArgs e)
        {
            // Set first so that any close triggered during the logout is not turned back into a
            // hide by OnClosing.
            isLogout = true;
            loading.LogonWindow.mg.ShowAlertBox(e.MyMessage, "", AlertType.Ignore);
            if (OnLogoutClick != null)
            {
                OnLogoutClick(sender, new DefaultEventArgs());
            }
        }

        //窗口失去焦点
        void ServiceMainWindow_Deactivated(object sender, EventArgs e)
        {
            // Also hides the Alt hotkey hint, so it does not stay on screen when Alt is released
            // while another window has focus.
            IsActivateWin = false;
            if (mg != null)
            {
                mg.ShowHideHotkeyHint(false);
            }
        }

        /// <summary>
        /// 收到站点根路径，刷新托盘图标
        /// </summary>
        void UserMessageProcessor_OnReceivedWebRoot(object sender, MessageEventArgs e)
        {
            // Swaps the tray icon to match LCUser.Status on the UI thread. For a status outside
            // the four cases, currentNotifyIconSource keeps its previous image.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(delegate
            {
                switch (LCUser.Status)
                {
                    case UserStastus.Online:
                        currentNotifyIconSource = new BitmapImage(new Uri("pack://application:,,,/LiveChat;component/Resources/online.ico", UriKind.RelativeOrAbsolute));
                        break;
                    case UserStastus.Offline:
                        currentNotifyIconSource = new BitmapImage(new Uri("pack://application:,,,/LiveChat;component/Resources/offline.ico", UriKind.RelativeOrAbsolute));
                        break;
                    case UserStastus.Away:
                        currentNotifyIconSource = new BitmapImage(new Uri("pack://application:,,,/LiveChat;component/Resources/away.ico", UriKind.RelativeOrAbsolute));
                        break;
                    case UserStastus.Busy:
                        currentNotifyIconSource = new BitmapImage(new Uri("pack://application:,,,/LiveChat;component/Resources/busy.ico", UriKind.RelativeOrAbsolute));
                        break;
                }
                NotifyIcon.Icon = currentNotifyIconSource;
            }));
            // Called outside the dispatcher block; InitNotifyTip queues its own work on the UI
            // thread, so this is valid from any thread.
            UpdateNotifyTip();
        }

        //窗口激活
        void ServiceMainWindow_Activated(object sender, EventArgs e)
        {
            // Reactivation clears any tray flashing and fits the knowledge window again to this
            // window's size and position.
            IsActivateWin = true;
            if (mg != null)
            {
                mg.MoveNewMessageToolTip();
            }
            SetNotifyIconFlash(false);
            AdjustKnowledgeWinSize(this);
            AdjustKnowledgeWinPosition(this);
            // Keeps the general bubble from taking focus away from this window after activation.
            taskbarNotifier.Focusable = false;
        }

        /// <summary>
        /// 通知栏文本
        /// </summary>
        void InitNotifyTip()
        {
            // Builds the tooltip on the UI thread from LCUser.User's type, id, name and status,
            // using localized strings for every label.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(delegate
            {

                // Before login no user is known, so the tooltip keeps its current text.
                if (LCUser.User == null)
                {
                    return;
                }
                string productname = GetDynamicString("Product_Name");//产品名称
                string rolestr;//角色
                // Any user type other than Service, Monitor or Administrator gets the Role_Unknow
                // string.
                switch (LCUser.User.UserType)
                {
                    case UserType.Service:
                        {
                            rolestr = GetDynamicString("Role_Service"); break;
                        }
                    case UserType.Monitor:
                        {
                            rolestr = GetDynamicString("Role_Monitor"); break;
                        }
                    case UserType.Administrator:
                        {
                            rolestr = GetDynamicString("Role_Administrator"); break;
                        }
                    default:
                        {
                            rolestr = GetDynamicString("Role_Unknow"); break;
                        }
                }
                string userid = LCUser.User.UserId;//用户账户
                string username = LCUser.GetLanguageStringForRead(LCUser.UserName);//用户姓名
                string userstatus = "";//用户状态
                switch (LCUser.User.Status)
                {
                    case UserStastus.Online:
                        userstatus = GetDynamicString("S_Str_ServiceStatusOnline");
                        break;
                    case UserStastus.Away:
                        userstatus = GetDynamicString("S_Str_ServiceStatusAway");
                        break;
                    case UserStastus.Busy:
                        userstatus = GetDynamicString("S_Str_ServiceStatusBusy");
                        break;
                    // Offline is shown with the invisible label, matching the Invisible tray menu
                    // item, which ends in the offline icon through mg_OnChangeStatus.
                    case UserStastus.Offline:
                        userstatus = GetDynamicString("S_Str_ServiceStatusInvisible");
                        break;
                    default:
                        userstatus = GetDynamicString("Service_StatusUnknow");
                        break;
                }
                SetNotifyTip(productname, rolestr + GetDynamicString("Notifier_Colon"), userid, username, GetDynamicString("Service_Status") + userstatus);
            }));
        }

        /// <summary>
        /// Joins three lines with Environment.NewLine: the product title, then the role label
        /// followed by user id and shortened name, then the status line.
        /// </summary>
        private void SetNotifyTip(string title, string usertitle, string userid, string username, string userstatus)
        {
            string linestring = Environment.NewLine;
            // With title T, role label R, user id agent01, name Support and status line S, the
            // text is T, then R + agent01(Support), then S. The name first passes through
            // CommonClass.GetShortString with a limit of 20.
            NotifyTipText = title
                + linestring + usertitle + userid + "(" + CommonClass.GetShortString(username, 20) + ")"
                + linestring + userstatus;
        }

        /// <summary>
        /// Only a rename of InitNotifyTip, so every status or language change rebuilds the whole
        /// tooltip from LCUser.
        /// </summary>
        void UpdateNotifyTip()
        {
            InitNotifyTip();
        }

        /// <summary>
        /// 截图事件
        /// </summary>
        void ServiceMainWindow_OnScreenSnap(object sender, DefaultEventArgs e)
        {
            // Runs when the screen-snap hotkey fires: WndProc calls ScreenSnap, ScreenSnap raises
            // OnScreenSnap, and this handler calls the mg method; it does nothing before the
            // layout exists.
            if (mg != null)
            {
                mg.StartScreenClip();
            }
        }

        /// <summary>
        /// 登录服务接口
        /// </summary>
        void ServiceMainWindow_OnServiceMainWindow(object sender, DefaultEventArgs e)
        {
            //服务接口
            if (mg != null)
            {
                // Reached when the message hotkey brings the window forward through
                // GetMessageShowWindow.
                mg.GetTabControl();
            }
        }
        /// <summary>
        /// 句柄
        /// </summary>
        public void ServiceMainWindow_SourceInitialized(object sender, EventArgs e)
        {
            // Stores the native handle in the public handle field for other code to read.
            WindowInteropHelper windowInteropHelper = new WindowInteropHelper(this);
            this.handle = windowInteropHelper.Handle;//获取句柄
        }

        /// <summary>
        /// Click handler for the chat-request bubble. The content type set by the producer chooses
        /// the action, and every branch hides the bubble.
        /// </summary>
        void taskbarNotifier_newchat_OnClickLink(object sender, BubbleClickEventArgs e)
        {
            try
            {
                switch (e.BubbleContentType)
                {
                    //收到访客请求
                    case 2:
                        // Type 2 is set by UserMessageProcessor_OnReceiveVisitorChatRequest, and
                        // Targetid carries the visitor id.
                        ShowNewChat(e.Targetid);
                        taskbarNotifier_newchat.ForceHidden();
                        break;
                    //访客接受邀请
                    case 3:
                        // Type 3 is set by UserMessageProcessor_OnVisitorAcceptInvite; ShowNewChat
                        // also checks mg itself, so the extra check here only skips the call.
                        if (mg != null)
                        {
                            ShowNewChat(e.Targetid);
                        }
                        taskbarNotifier_newchat.ForceHidden();
                        break;
                    //测试气泡点击
                    default: taskbarNotifier_newchat.ForceHidden(); break;
                }
            }
            catch (Exception ee)
            {
                // Errors can only be reported once mg exists; before that they are swallowed.
                if (mg != null)
                {
                    mg.ShowAlertBox("ServiceMainWindow", "taskbarNotifier_OnClickLink", GetDynamicString("Error_InitControl"), GetDynamicString("Error_InitControl_Desc"), ee, AlertType.Error);
                }
            }
        }

        /// <summary>
        /// Click handler for the general bubble. The numbered cases match the contenttype values
        /// set by ShowUnrepliedCount (0), mg_OnJoinVisitor (1), visitor-message handlers (4),
        /// mg_OnSendTransfer (5) and mg_OnReceiveTransfer (0 gives 6, any other value gives 5).
        /// </summary>
        void taskbarNotifier_OnClickLink(object sender, BubbleClickEventArgs e)
        {
            try
            {
                switch (e.BubbleContentType)
                {
                    //新的离线留言
                    case 0:
                        // Most branches bring the window forward first, so the grid call is
                        // visible to the user.
                        ShowWindow();
                        if (mg != null)
                        {
                            mg.ShowOfflineMessages();
                        }
                        taskbarNotifier.ForceHidden();
                        break;
                    //新的访客上线
                    case 1:
                        ShowWindow();
                        if (mg != null)
                        {
                            mg.ShowVisitorGrid(e.Targetid);
                        }
                        taskbarNotifier.ForceHidden();
                        break;
                    //收到访客请求
                    case 2:
                        ShowWindow();
                        ShowNewChat(e.Targetid);
                        taskbarNotifier.ForceHidden();
                        break;
                    //访客接受邀请
                    case 3:
                        ShowWindow();
                        if (mg != null)
                        {
                            mg.ShowChatListGrid();
                        }
                        taskbarNotifier.ForceHidden();
                        break;
                    //收到访客消息
                    case 4:
                        // ShowCell brings the window forward only when the visitor's chat session
                        // is found in a shown or hidden cell; the switch to that visitor's chat
                        // happens either way.
                        ShowCell(e.Targetid);
                        if (mg != null)
                        {
                            mg.SwitchToVisitorChat(e.Targetid);
                        }
                        taskbarNotifier.ForceHidden();
                        break;
                    //消息发送成功或失败
                    case 5:
                        // Type 5 is informational and only dismisses the bubble.
                        taskbarNotifier.ForceHidden();
                        break;
                    //新的转接通知
                    case 6:
                        // Type 6 accepts an incoming transfer once. If AcceptedChatDict already
                        // holds the new session id, the click does nothing beyond hiding the
                        // bubble, so clicking twice cannot accept the transfer twice.
                        if (mg != null)
                        {
                            if (mg.AcceptedChatDict != null)
                            {
                                //如果已经包含这个聊天会话，忽略，不需要接受转接
                                if (!mg.AcceptedChatDict.ContainsKey(e.TransferParams.NewChatSessionId))
                                {
                                    // Sends the acceptance with the old and new session ids, the
                                    // visitor, the group, the transfer's AutoUserId and the
                                    // current user's id.
                                    mg.SendAcceptTransfer(e.TransferParams.ChatSessionId, e.TransferParams.NewChatSessionId, e.TransferParams.VisitorId, e.TransferParams.GroupId, e.TransferParams.AutoUserId, LiveChat.Entities.LCUser.UserId);
                                    if (mg.TransferNotifyWindow != null)
                                    {
                                        // Closes the separate transfer notice for the same new
                                        // session, if one is open.
                                        if (mg.TransferNotifyWindow.Count > 0)
                                        {
                                            if (mg.TransferNotifyWindow.ContainsKey(e.TransferParams.NewChatSessionId))
                                            {
                                                mg.TransferNotifyWindow[e.TransferParams.NewChatSessionId].Close();
                                            }
                                        }
                                    }
                                    // The agent is then taken to the accepted visitor's chat.
                                    mg.SwitchToVisitorChat(e.TransferParams.VisitorId);
                                }
                            }
                        }

                        taskbarNotifier.ForceHidden();
                        break;
                    default: taskbarNotifier.ForceHidden(); break;
                }
            }
            catch (Exception ee)
            {
                if (mg != null)
                {
                    mg.ShowAlertBox("ServiceMainWindow", "taskbarNotifier_OnClickLink", GetDynamicString("Error_InitControl"), GetDynamicString("Error_InitControl_Desc"), ee, AlertType.Error);
                }
            }
        }
        /// <summary>
        /// 访客接受邀请
        /// </summary>
        void UserMessageProcessor_OnVisitorAcceptInvite(object sender, ChatSessionEventArgs e)
        {
            // The tray icon flashes on every accepted invitation while the window is inactive,
            // whether or not the bubble is enabled.
            CheckNotifyIconFlash();
            #region
            // Column 2 of the Prompting table is Window; in the default table, row 2 is
            // InvitationResult, so this reads whether invitation results show a bubble.
            // Convert.ToBoolean throws if the table is absent, and nothing here catches that.
            if (Convert.ToBoolean(LCUser.PromptingData.Tables["Prompting"].Rows[2][2]))
            {
                string title = GetDynamicString("Role_Visitor");//访客
                string message = GetDynamicString("Notifier_AcceptInvite");//接受请求
                try
                {
                    Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(delegate
                    {
                        // A bubble whose presentation source is null or disposed has been closed,
                        // so a new one is created, gets its click handler again and is shown once
                        // before its content is set.
                        if (taskbarNotifier_newchat == null || PresentationSource.FromVisual(taskbarNotifier_newchat) == null || PresentationSource.FromVisual(taskbarNotifier_newchat).IsDisposed)
                        {
                            taskbarNotifier_newchat = new ExampleTaskbarNotifier();
                            taskbarNotifier_newchat.OnClickLink += new BubbleClickEvent(taskbarNotifier_newchat_OnClickLink);
                            taskbarNotifier_newchat.ShowInTaskbar = false;
                            taskbarNotifier_newchat.Show();
                        }
                        // 120000 ms keeps the invitation bubble up for two minutes.
                        taskbarNotifier_newchat.StayOpenMilliseconds = 120000;
                        taskbarNotifier_newchat.content_targetid = e.VisitorId;
                        taskbarNotifier_newchat.ShowInTaskbar = false;
                        // Type 3 is handled in taskbarNotifier_newchat_OnClickLink, which opens
                        // the chat for content_targetid, the visitor id.
                        taskbarNotifier_newchat.contenttype = 3;
                        taskbarNotifier_newchat.NotifyContent.Clear();
                        taskbarNotifier_newchat.NotifyContent.Add(new NotifyObject(message, title, false));
                        taskbarNotifier_newchat.Show();
                        taskbarNotifier_newchat.Notify();
                        taskbarNotifier_newchat.Activate();
                    }));
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show(ex.Message);
                    UserErrorLog.Log(ex, "UserMessageProcessor_OnVisitorAcceptInvite");
                }
            }
            #endregion
        }

        /// <summary>
        /// Shows the general bubble with the unreplied offline-message count as content type 0. A
        /// click on that bubble opens the offline messages through taskbarNotifier_OnClickLink.
        /// </summary>
        private void ShowUnrepliedCount(string count)
        {
            //在线客服有新的离线留言
            string strcount = count;
            #region
            string title = GetDynamicString("Notifier_UnreplyOM");//未回复留言
            // For count 3, the message is 3 followed by the localized unit text.
            string message = strcount + GetDynamicString("Notifier_UnreplyOM_Unit");//条留言未回复
            try
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(delegate
                {
                    try
                    {
                        // Same replacement rule as the other handlers; this one does not call Show
                        // here, because Show runs below.
                        if (taskbarNotifier == null || PresentationSource.FromVisual(taskbarNotifier) == null || PresentationSource.FromVisual(taskbarNotifier).IsDisposed)
                        {
                            taskbarNotifier = new ExampleTaskbarNotifier();
                            taskbarNotifier.OnClickLink += new BubbleClickEvent(taskbarNotifier_OnClickLink);
                            taskbarNotifier.ShowInTaskbar = false;
                        }
                        taskbarNotifier.ShowInTaskbar = false;
                        // BubbleTitle is set here in addition to the NotifyObject title.
                        taskbarNotifier.contenttype = 0;
                        taskbarNotifier.BubbleTitle = title;
                        taskbarNotifier.NotifyContent.Clear();
                        taskbarNotifier.NotifyContent.Add(new NotifyObject(message, title, false));
                        taskbarNotifier.Show();
                        taskbarNotifier.Notify();
                        taskbarNotifier.Activate();
                    }
                    catch (Exception ex)
                    {
                        System.Windows.MessageBox.Show(ex.Message);
                        UserErrorLog.Log(ex, "ShowUnrepliedCount");
                    }
                }));
            }
            catch (Exception) { }
            #endregion
        }

        //访客发送消息
        void mg_OnReceiveVisitorChatMessage(object sender, UserMessageEventArgs e)
        {
            // Handles chat messages that mg raises. A first character of 0 marks a message to
            // notify about, and the rest of the string is the message body; any exception is
            // swallowed.
            try
            {
                Guid chatsessionid;

                #region
                // Only chats the user owns count: a visitor missing from LCUser.MyChatVisitorLists
                // ends the handler before any flash or bubble.
                if (e.Message[0].ToString() == "0")
                {
                    if (!LCUser.MyChatVisitorLists.ContainsKey(e.VisitorId))
                    {
                        return;
                    }
                    chatsessionid = LCUser.MyChatVisitorLists[e.VisitorId];
                    // The flash is skipped when mg.IndependentCellDict already holds this chat
                    // session.
                    if (!mg.IndependentCellDict.ContainsKey(chatsessionid))
                    {
                        CheckNotifyIconFlash();
                    }
                }
                // Row 5 of the default Prompting table is NewMessage; its Window column decides
                // whether a bubble is shown.
                if (Convert.ToBoolean(LCUser.PromptingData.Tables["Prompting"].Rows[5][2]))
                {
                    switch (e.Message[0].ToString())
                    {
                        case "0":
                            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(delegate
                                                                                                         {
                                                                                                             // Checked again inside the queued block, because the
                                                                                                             // chat may end between queuing and running.
                                                                                                             if (!LCUser.MyChatVisitorLists.ContainsKey(e.VisitorId))
                                                                                                             {
                                                                                                                 return;
                                                                                                             }
                                                                                                             String title = GetDynamicString("Role_Visitor") + GetDynamicString("M_Says");//访客
                                                                                                             string message = string.Empty;
                                                                                                             if (mg != null)
                                                                                                             {
                                                                                                                 // The title names the visitor, or shows the IP in
                                                                                                                 // brackets when VisitorName is null or empty.
                                                                                                                 TestVisitor visitor = LCUser.FindVisitorById(e.VisitorId);
                                                                                                                 if (visitor != null)
                                                                                                                 {
                                                                                                                     string titlevisitor = GetDynamicString("Role_Visitor") + " {0} " + GetDynamicString("M_Says");
                                                                                                                     title = string.Format(titlevisitor, string.IsNullOrEmpty(visitor.VisitorName) ? "[" + visitor.IP + "]" : visitor.VisitorName);
                                                                                                                 }
                                                                                                             }
                                                                                                             // Drops the leading marker character and turns the
                                                                                                             // body into text for the bubble using
                                                                                                             // MessageConverter and the bubble's own tag helpers.
                                                                                                             message = e.Message.Substring(1);
                                                                                                             message = MessageConverter.TransferMessageForRTB(message);
                                                                                                             message = taskbarNotifier.TranslateHTMLTag(message);
                                                                                                             message = taskbarNotifier.RestoreInputHTMLTag(message);
                                                                                                             //点击知识库搜索
                                                                                                             if (message.StartsWith(" KeyWord like /%"))
                                                                                                             {
                                                                                                                 message = GetDynamicString("Message_Knowledges_More");//"（点击查看更多相关知识）";
                                                                                                             }
                                                                                                             else
                                                                                                             {
                                                                                                                 // Escapes bare ampersands for the HTML-to-XAML
                                                                                                                 // conversion while keeping escaped angle brackets.
                                                                                                                 // For example, a&nbsp;&lt;b&gt;&c becomes a
                                                                                                                 // &lt;b&gt;&amp;c: the &nbsp; becomes a space, every
                                                                                                                 // & becomes &amp;, then &amp;lt; and &amp;gt; are
                                                                                                                 // turned back.
                                                                                                                 message = message.Replace("&nbsp;", " ");
                                                                                                                 message = message.Replace("&", "&amp;");
                                                                                                                 message = message.Replace("&amp;lt;", "&lt;");
                                                                                                                 message = message.Replace("&amp;gt;", "&gt;");
                                                                                                             }
                                                                                                             //这里是proxy自动回复文本，包含html格式
                                                                                                             System.Windows.Documents.FlowDocument doc = HtmlToXamlConverter.ConvertHtmlToXaml(message);
                                                                                                             // The converted document gets a fixed font family
                                                                                                             // and size 12 before it is placed in the bubble.
                                                                                                             doc.FontFamily = new System.Windows.Media.FontFamily("微软雅黑");
                                                                                                             doc.FontSize = 12;
                                                                                                             // Replaces a closed general bubble; this path calls
                                                                                                             // Notify without calling Show first.
                                                                                                             if (taskbarNotifier == null || PresentationSource.FromVisual(taskbarNotifier) == null || PresentationSource.FromVisual(taskbarNotifier).IsDisposed)
                                                                                                             {
                                                                                                                 taskbarNotifier = new ExampleTaskbarNotifier();
                                                                                                                 taskbarNotifier.OnClickLink += new BubbleClickEvent(taskbarNotifier_OnClickLink);
                                                                                                                 taskbarNotifier.ShowInTaskbar = false;
                                                                                                             }
                                                                                                             taskbarNotifier.ShowInTaskbar = false;
                                                                                                             // Type 4 lets a click open the cell for
                                                                                                             // content_targetid through ShowCell.
                                                                                                             taskbarNotifier.contenttype = 4;
                                                                                                             taskbarNotifier.content_targetid = e.VisitorId;
                                                                                                             taskbarNotifier.NotifyContent.Clear();
                                                                                                             taskbarNotifier.NotifyContent.Add(new NotifyObject(message, title, true, doc));
                                                                                                             taskbarNotifier.Focusable = false;
                                                                                                             taskbarNotifier.Notify();
                                                                                                         }));
                            break;
                    }
                }
                #endregion
            }
            catch (Exception)
            {
            }
        }

        //访客加入
        void mg_OnJoinVisitor(object sender, MessageEventArgs e)
        {
            // Raised by mg when a visitor joins. Column 2 of row 0 (NewVisitor in the default
            // table) gates the bubble; errors are shown in a message box.
            try
            {
                if (Convert.ToBoolean(LCUser.PromptingData.Tables["Prompting"].Rows[0][2]))
                {
                    // MyParams is an object array whose first element is the visitor; if it is not
                    // a TestVisitor, newvisitor is null and the next line throws into the catch.
                    TestVisitor newvisitor = ((object[])e.MyParams)[0] as TestVisitor;
                    #region
                    String title = GetDynamicString("Notifier_VisitorLogon");//新的访客上线
                    // Shows the visitor's name, or the localized visitor label followed by the IP
                    // in brackets when the name is empty.
                    String message = string.IsNullOrEmpty(newvisitor.VisitorName) ? GetDynamicString("Role_Visitor") + "[" + newvisitor.IP + "]" : newvisitor.VisitorName;
                    Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(delegate
                    {
                        if (taskbarNotifier == null || PresentationSource.FromVisual(taskbarNotifier) == null || PresentationSource.FromVisual(taskbarNotifier).IsDisposed)
                        {
                            taskbarNotifier = new ExampleTaskbarNotifier();
                            taskbarNotifier.OnClickLink += new BubbleClickEvent(taskbarNotifier_OnClickLink);
                            taskbarNotifier.ShowInTaskbar = false;
                        }
                        taskbarNotifier.ShowInTaskbar = false;
                        // Type 1 lets a click open the visitor grid for this visitor.
                        taskbarNotifier.contenttype = 1;
                        taskbarNotifier.content_targetid = newvisitor.VisitorId;
                        taskbarNotifier.NotifyContent.Clear();
                        taskbarNotifier.NotifyContent.Add(new NotifyObject(message, title, false));
                        taskbarNotifier.Notify();
                        taskbarNotifier.Focusable = false;
                    }));
                    #endregion
                }

            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        //访客上线通知
        void UserMessageProcessor_OnReceiveVisitorChatMessage(object sender, UserMessageEventArgs e)
        {
            try
            {
                if (Convert.ToBoolean(LCUser.PromptingData.Tables["Prompting"].Rows[5][2]))
                {
                    switch (e.Message[0].ToString())
                    {
                        case "0":
                            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(delegate()
                            {
                                if (taskbarNotifier == null || PresentationSource.FromVisual(taskbarNotifier) == null || PresentationSource.FromVisual(taskbarNotifier).IsDisposed)
                                {
                                    taskbarNotifier = new ExampleTaskbarNotifier();
                                    taskbarNotifier.OnClickLink += new BubbleClickEvent(taskbarNotifier_OnClickLink);
                                    taskbarNotifier.ShowInTaskbar = false;
                                }
                                taskbarNotifier.ShowInTaskbar = false;
                                taskbarNotifier.contenttype = 4;
                                taskbarNotifier.content_targetid = e.VisitorId;
                                taskbarNotifier.NotifyContent.Clear();
                                taskbarNotifier.NotifyContent.Add(new NotifyObject("测试访客", "访客上线：", false));
                                taskbarNotifier.Show();
                                taskbarNotifier.Notify();
                                taskbarNotifier.Activate();
                            }));
                            break;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        //访客请求
        void UserMessageProcessor_OnReceiveVisitorChatRequest(object sender, MessageEventArgs e)
        {
            // Chat request from a visitor. The tray icon flashes first, whatever the prompting
            // settings say, and any error is swallowed.
            try
            {
                CheckNotifyIconFlash();
                // Row 1 of the default Prompting table is NewRequest; its Window column gates the
                // request bubble.
                if (Convert.ToBoolean(LCUser.PromptingData.Tables["Prompting"].Rows[1][2]))
                {
                    // MyParams holds the visitor, the chat session id as a Guid, and the queue
                    // position, which may be null. The Guid cast throws if that element is not a
                    // Guid.
                    TestVisitor newvisitor = ((object[])e.MyParams)[0] as TestVisitor;
                    Guid chatsessionid = (Guid)((object[])e.MyParams)[1];
                    object queueno = ((object[])e.MyParams)[2];//队列的等候序号，有可能为空
                    // The title uses the visitor name unless it equals String.Empty, in which case
                    // it uses the IP.
                    String title = GetDynamicString("Role_Visitor") + "[" + (newvisitor.VisitorName != String.Empty ? newvisitor.VisitorName : newvisitor.IP) + "]：";//访客
                    String message = GetDynamicString("Notifier_VisitorRequest");//发起了新的聊天请求
                    Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(delegate
                    {
                        if (taskbarNotifier_newchat == null || PresentationSource.FromVisual(taskbarNotifier_newchat) == null || PresentationSource.FromVisual(taskbarNotifier_newchat).IsDisposed)
                        {
                            taskbarNotifier_newchat = new ExampleTaskbarNotifier();
                            taskbarNotifier_newchat.OnClickLink += new BubbleClickEvent(taskbarNotifier_newchat_OnClickLink);
                            taskbarNotifier_newchat.ShowInTaskbar = false;
                            taskbarNotifier_newchat.Show();
                        }
                        taskbarNotifier_newchat.ShowInTaskbar = false;
                        // The request bubble stays up for two minutes; a click runs ShowNewChat
                        // for this visitor.
                        taskbarNotifier_newchat.StayOpenMilliseconds = 120000;
                        taskbarNotifier_newchat.contenttype = 2;
                        taskbarNotifier_newchat.content_targetid = newvisitor.VisitorId;
                        taskbarNotifier_newchat.NotifyContent.Clear();
                        taskbarNotifier_newchat.NotifyContent.Add(new NotifyObject(message, title, false));
                        taskbarNotifier_newchat.Show();
                        taskbarNotifier_newchat.Notify();
                        taskbarNotifier_newchat.Activate();
                    }));
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 未回复离线留言数
        /// </summary>
        void UserMessageProcessor_OnReceivedUnreplyMessageCount(object sender, MessageEventArgs e)
        {
            // Receives the count of unreplied offline messages. Any failure, including the
            // unboxing below, is swallowed.
            try
            {
                // Users without the lowest bit of PowerId set get neither the bubble nor the
                // refresh.
                if ((LCUser.User.PowerId & 1L) == 0L)
                {
                    return;
                }
                // Only continues when a Setting table with rows is loaded; InitializeSetting
                // normally provides one.
                if (LCUser.SettingData != null && LCUser.SettingData.Tables.Count > 0 && LCUser.SettingData.Tables["Setting"].Rows.Count > 0)
                {
                    DataTable dt = LCUser.SettingData.Tables["Setting"];
                    // DataTable.Select with a filter expression returns the rows where
                    // PromUnreplyMessageCount is switched on with the value 1.
                    DataRow[] drs = dt.Select("Name='PromUnreplyMessageCount' and Value='1'");
                    // The count must be a boxed int greater than zero; a count of 0 shows nothing.
                    if (drs != null && drs.Length > 0 && (int)((object[])e.MyParams)[0] > 0)
                    {
                        ShowUnrepliedCount(((object[])e.MyParams)[0].ToString());
                    }
                    // mg.RebindOfflineMessage decides whether the offline-message list is
                    // reloaded; it is checked even when no bubble was shown.
                    if (mg.RebindOfflineMessage)
                    {
                        UpdateData();
                    }
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// 重新绑定离线留言数据
        /// </summary>
        void UpdateData()
        {
            // Finds the control named mg_offlinemessages inside mg and asks it to reload, on the
            // UI thread.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(delegate
            {
                LCServiceViewOfflineMessages offlinemessages = mg.FindName("mg_offlinemessages") as LCServiceViewOfflineMessages;
                if (offlinemessages != null)
                {
                    offlinemessages.RefreshData();
                }
            }));
        }
        /// <summary>
        /// 注销客服
        /// </summary>
        void ServiceMainWindow_OnLogoutClick(object sender, DefaultEventArgs e)
        {
            // Logout from the tray menu or from LCUser_OnAlertLogout is passed to mg's menu-bar
            // logout handler on the UI thread.
            try
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(delegate
                {
                    if (mg != null)
                    {
                        // mg_OnLogout sets isLogout, hides the tray icon and closes the notifiers once
                        // the logout goes ahead; answered "No", the console stays as it was.
                        mg.MenuBar_OnLogoutClick(sender, e);
                    }
                }));
            }
            catch
            {
                // If queuing fails, the application's main window is asked to close.
                System.Windows.Application.Current.MainWindow.Close();
            }
        }

        /// <summary>
        /// 关闭客服
        /// </summary>
        void ServiceMainWindow_OnQuitClick(object sender, DefaultEventArgs e)
        {
            // Quit from the tray menu, mg's own quit event and OnConformClose all end in
            // ConfirmQuit.
            ConfirmQuit();
        }

        /// <summary>
        /// 关闭界面
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs args)
        {
            // Decides between hiding and real closing from isLogout alone. The override does not
            // call base.OnClosing.
            try
            {
                // reallyCloseWindow only records the decision made here.
                reallyCloseWindow = isLogout;
                if (!reallyCloseWindow)
                {
                    // The close is cancelled and Hide is queued at Background priority, so the
                    // window leaves the screen after the current close request has finished.
                    args.Cancel = true;
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Windows.Threading.DispatcherOperationCallback(delegate
                    {
                        Hide();
                        return null;
                    }), null);
                }
                else
                {
                    // On a real close, idle detection stops and the tray icon is hidden, so
                    // neither outlives the window.
                    IdleTimeRefresh.Stop();
                    NotifyIcon.Visibility = Visibility.Hidden;
                    // A bubble is closed only if it still has a live presentation source; calling
                    // Close on one already closed is skipped.
                    if (taskbarNotifier != null)
                    {
                        if (PresentationSource.FromVisual(taskbarNotifier) != null)
                        {
                            if (!PresentationSource.FromVisual(taskbarNotifier).IsDisposed)
                            {
                                taskbarNotifier.Close();
                            }
                        }
                    }
                    if (taskbarNotifier_newchat != null)
                    {
                        if (PresentationSource.FromVisual(taskbarNotifier_newchat) != null)
                        {
                            if (!PresentationSource.FromVisual(taskbarNotifier_newchat).IsDisposed)
                            {
                                taskbarNotifier_newchat.Close();
                            }
                        }
                    }
                }
            }
            catch
            {
                // Any failure during this cleanup leads to closing the application's main window.
                System.Windows.Application.Current.MainWindow.Close();
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread every second until the layout is bound. Ticks can queue
        /// several UpdateFrameLayout calls; only the first one finds contentborder.Child empty and
        /// builds, and later ones just set isBindControls.
        /// </summary>
        private void ts_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                // Once binding is done, the timer that raised this event stops and disposes
                // itself.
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
                // contentborder comes from the window's markup; until it exists the tick does
                // nothing and waits for the next second.
                if (contentborder != null)
                {
                    if (!isBindControls)
                    {
                        // UpdateFrameLayout itself queues its work on the Dispatcher, so the new
                        // thread only posts the build request.
                        new Thread(new ThreadStart(delegate()
                        {
                            UpdateFrameLayout();
                        })).Start();
                    }
                }
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "ts_Elapsed");
                System.Windows.Forms.MessageBox.Show(GetDynamicString("Error_InitControl"));
            }
        }
        /// <summary>
        /// 服务器断开
        /// </summary>
        void UserMessageProcessor_OnDisconnectedServer(object sender, MessageEventArgs e)
        {
        }

        /// <summary>
        /// 收到被注销通知
        /// </summary>
        void UserMessageProcessor_OnLogoutService(object sender, UserEventArgs e)
        {
            // Server-side logout: on the UI thread it sets isLogout, hides the tray icon and
            // returns to the logon form with a localized notice.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(delegate
            {
                isLogout = true;
                NotifyIcon.Visibility = Visibility.Hidden;
                loading.BackToLogonForm();
                loading.LogonWindow.mg.ShowMessageBox(GetDynamicString("S_Exit_ExitUser"));
            }));
        }

        /// <summary>
        /// 提示框点击后退出登录界面
        /// </summary>
        void UserMessageProcessor_OnLiveChatMessage(object sender, DefaultEventArgs e)
        {
            // Only the LiveChatLogoutMessage code acts; any other code is ignored.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(delegate
            {
                // Logs out like the server-side logout above, but shows the message carried in the
                // event, and nothing if it is empty.
                if (e.Code == "LiveChatLogoutMessage")
                {
                    isLogout = true;
                    NotifyIcon.Visibility = Visibility.Hidden;
                    loading.BackToLogonForm();
                    if (!String.IsNullOrEmpty(e.MyMessage))
                    {
                        loading.LogonWindow.mg.ShowMessageBox(e.MyMessage);
                    }
                }
            }));
        }

        /// <summary>
        /// Reacts only to DisableService when it targets this user's AutoUserId. isLogout is set
        /// right away on the calling thread, and the UI steps are queued.
        /// </summary>
        void UserMessageProcessor_OnUserEvent(object sender, UserEventArgs e)
        {
            //特殊处理
            if (e.MessageCode == "DisableService" && e.TargetAutoUserId == LCUser.AutoUserId)
            {
                isLogout = true;
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(delegate
                {
                    NotifyIcon.Visibility = Visibility.Hidden;
                    loading.BackToLogonForm();
                    loading.LogonWindow.mg.ShowMessageBox(GetDynamicString("S_Exit_DisableUser"));
                }));

            }
        }

        //menu item event
        private void item_knowledge_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Toggle for the knowledge item: a visible knowledge window is hidden, otherwise it is
            // shown on tab 0 with that tab selected. The general-word and link items below do the
            // same with tabs 1 and 2.
            if (mg != null)
            {
                mg.HideMenu();
            }
            if (KnowledgeWindow != null && KnowledgeWindow.Visibility == Visibility.Visible)
            {
                KnowledgeWindow.Hide();
                KnowledgeWindow.OnHide();
            }
            else
            {
                ShowKnowledgeBaseWin(0, true);

            }
        }
        //menu item event
        private void item_generalword_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (mg != null)
            {
                mg.HideMenu();
            }
            if (KnowledgeWindow != null && KnowledgeWindow.Visibility == Visibility.Visible)
            {
                KnowledgeWindow.Hide();
                KnowledgeWindow.OnHide();
            }
            else
            {
                ShowKnowledgeBaseWin(1, true);
            }
        }
        //menu item event
        private void item_links_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (mg != null)
            {
                mg.HideMenu();
            }
            if (KnowledgeWindow != null && KnowledgeWindow.Visibility == Visibility.Visible)
            {
                KnowledgeWindow.Hide();
                KnowledgeWindow.OnHide();
            }
            else
            {
                ShowKnowledgeBaseWin(2, true);
            }
        }

        /// <summary>
        /// Opens the internal chat window, then selects OutlookBar.Sections[0], so the same section
        /// can be picked again and raise the change once more.
        /// </summary>
        private void InternalChatButton_Click(object sender, RoutedEventArgs e)
        {
            if (InternalChatWindow != null)
            {

                InternalChatWindow.Show();
                OutlookBar.SelectedSection = OutlookBar.Sections[0];
            }
        }

        private void ViewPageButton_Click(object sender, RoutedEventArgs e)
        {
            if (ViewPageWindow != null)
            {
                ViewPageWindow.Show();
                OutlookBar.SelectedSection = OutlookBar.Sections[0];
            }
        }

        //侧边栏的浏览访客、内部交互按钮
        void OutlookBar_SelectedSectionChanged(object sender, RoutedPropertyChangedEventArgs<OutlookSection> e)
        {
            // Sections act as buttons: choosing one opens its window and the selection is moved
            // back to Sections[0]. The change event raised by that reset matches neither branch
            // unless Sections[0] is one of these two sections.
            if (e.NewValue == ViewPageButton)
            {
                ViewPageButton_Click(sender, e);
            }
            else if (e.NewValue == InternalChatButton)
            {
                InternalChatButton_Click(sender, e);
            }
        }

        /// <summary>
        /// IsHideAllMenu works as a one-shot flag: if it was cleared before this mouse-up, the
        /// menus stay open this time, and the flag is set again for the next click.
        /// </summary>
        private void CustomWindow_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (mg.FindName("MenuBar1") != null)
            {
                LCServiceMenuBar menu = mg.FindName("MenuBar1") as LCServiceMenuBar;
                if (menu.IsHideAllMenu)
                {
                    menu.HiddenAllMenu();
                }
                menu.IsHideAllMenu = true;
            }
        }

        /// <summary>
        /// 根据层次实例化各个控件，绑定控件事件。
        /// </summary>
        void UpdateFrameLayout()
        {
            // Builds the content once on the UI thread. It creates the grid, finds the named
            // parts, wires their events, loads settings and registers the hotkey, then reveals the
            // window.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(delegate()
            {
                // Only the first call builds; a later queued call finds the child already set and
                // only marks the layout as bound.
                if (contentborder.Child == null)
                {
                    try
                    {
                        // mg is set here and given a reference back to this window before any of
                        // its events are wired.
                        contentborder.Child = new LCServiceMainGrid_New();
                        mg = contentborder.Child as LCServiceMainGrid_New;
                        mg.serviceMainWindow = this;
                        ContainerPanel chatlist = mg.FindName("chatlist") as ContainerPanel;
                        ContainerGrid rootgrid = mg.FindName("LayoutRoot") as ContainerGrid;
                        // The OutlookBar is used without a null check, so a missing
                        // OutlookBarNavigator element ends in the catch below, which exits the
                        // process.
                        OutlookBar = mg.FindName("OutlookBarNavigator") as OutlookBar;
                        ViewPageButton = mg.FindName("OS_ViewPage") as OutlookSection;
                        InternalChatButton = mg.FindName("OS_InternalChat") as OutlookSection;
                        OutlookBar.SelectedSectionChanged += new RoutedPropertyChangedEventHandler<OutlookSection>(OutlookBar_SelectedSectionChanged);
                        Menubar = mg.FindName("MenuBar") as LCServiceMenuBar;
                        Toolbar = mg.FindName("ChatToolBar1") as LCChatToolBar;
                        // The toolbar's knowledge button checks and unchecks the knowledge window,
                        // in step with ShowKnowledgeBaseWin, which sets IsChecked.
                        if (Toolbar != null)
                        {
                            Toolbar.KnowledgeBaseButton.Checked += new RoutedEventHandler(KnowledgeBaseButton_Checked);
                            Toolbar.KnowledgeBaseButton.Unchecked += new RoutedEventHandler(KnowledgeBaseButton_Unchecked);
                        }
                        if (Menubar != null)
                        {
                            // Children 1, 2 and 3 of MenuMainGrid are taken as the knowledge,
                            // general-word and link items; a child of another type becomes null
                            // and is not wired.
                            Grid grid = Menubar.Menu_Operation.FindName("MenuMainGrid") as Grid;
                            if (grid != null)
                            {
                                item_knowledge = grid.Children[1] as LCMenuItem;
                                item_generalword = grid.Children[2] as LCMenuItem;
                                item_links = grid.Children[3] as LCMenuItem;
                                if (item_knowledge != null)
                                {
                                    item_knowledge.MouseLeftButtonUp += new MouseButtonEventHandler(item_knowledge_MouseLeftButtonUp);
                                }
                                if (item_generalword != null)
                                {
                                    item_generalword.MouseLeftButtonUp += new MouseButtonEventHandler(item_generalword_MouseLeftButtonUp);
                                }
                                if (item_links != null)
                                {
                                    item_links.MouseLeftButtonUp += new MouseButtonEventHandler(item_links_MouseLeftButtonUp);
                                }

                            }
                        }
                        //set resources layout
                        List<ContainerPanel> childpanels = new List<ContainerPanel> { chatlist };
                        // The root grid is given the chat list as its only child panel.
                        rootgrid.ChildPanels = childpanels;
                        //system events
                        mg.OnLogout += new DefaultEvent(mg_OnLogout);
                        // mg's events are routed to this window's handlers: quitting, logout,
                        // hotkeys, status, disconnects, transfers, visitors, language, knowledge
                        // window placement and chat messages.
                        mg.OnQuit += new DefaultEvent(mg_OnQuit);
                        mg.OnUnRegisterHotKey += new DefaultEvent(mg_OnUnRegisterHotKey);
                        mg.OnRegisterHotKey += new DefaultEvent(mg_OnRegisterHotKey);
                        mg.OnClickInternalChatSection += new DefaultEvent(mg_OnClickInternalChatSection);
                        mg.OnChangeStatus += new UserEvent(mg_OnChangeStatus);
                        mg.OnServerDisconnect += new DefaultEvent(mg_OnServerDisconnect);
                        mg.OnSendTransfer += new DefaultEvent(mg_OnSendTransfer);
                        mg.OnReceiveTransfer += new DefaultEvent(mg_OnReceiveTransfer);
                        mg.OnJoinVisitor += new MessageEvent(mg_OnJoinVisitor);
                        mg.OnRefreshLang += new DefaultEvent(mg_OnRefreshLang);
                        mg.OnRefreshKnowledgeWin += new DefaultEvent(mg_OnRefreshKnowledgeWin);
                        mg.OnChatSubWindowClose += new DefaultEvent(mg_OnChatSubWindowClose);
                        mg.OnReceiveVisitorChatMessage += new UserMessageEvent(mg_OnReceiveVisitorChatMessage);
                        //注册hotkey
                        InitRelationResources();
                        // InitRelationResources, called just before, has loaded the hotkey,
                        // prompting and setting files and registered the message hotkey; the menu
                        // bar is initialized after that.
                        mg.Menubar.Init();
                        // The window is revealed only when loading is set: the loading screen is
                        // hidden, opacity goes to 1 and the window appears in the taskbar.
                        if (loading != null)
                        {
                            loading.Hide();
                            Opacity = 1;
                            ShowInTaskbar = true;
                        }
                        RefreshNotifyMenu();
                        // Marks the layout as bound so ts_Elapsed stops polling.
                        isBindControls = true;
                        ////解決最大化遮掩底部任務欄的問題
                        WindowState = WindowState.Maximized;
                        WindowState = WindowState.Normal;
                    }
                    catch (Exception ex)
                    {
                        // isBindControls is set before the process exits, so the polling timer
                        // stops even if Exit is delayed.
                        isBindControls = true;
                        UserErrorLog.Log(ex, "UpdateFrameLayout()");
                        System.Windows.Forms.MessageBox.Show(GetDynamicString("Error_InitControl"));
                        Environment.Exit(0);
                    }
                }
                else
                {
                    // Another queued build found the child already present; it only marks the
                    // layout as bound.
                    isBindControls = true;
                }
            }));
        }

        /// <summary>
        /// 刷新界面语言
        /// </summary>
        void mg_OnRefreshLang(object sender, DefaultEventArgs e)
        {
            // After a language switch, the tooltip, the tray menu headers and any live bubbles are
            // refreshed; the headers repeat RefreshNotifyMenu.
            try
            {
                UpdateNotifyTip();
                notifymenu_showmain.Header = GetDynamicString("Notifier_Menu_ShowMainWin"); ;//显示主窗口
                notifymenu_online.Header = GetDynamicString("Notifier_Menu_Online"); ;//在线
                notifymenu_away.Header = GetDynamicString("Notifier_Menu_Away"); ;//离开
                notifymenu_busy.Header = GetDynamicString("Notifier_Menu_Busy"); ;//忙碌
                notifymenu_invisible.Header = GetDynamicString("Notifier_Menu_Invisible"); ;//隐身
                notifymenu_logout.Header = GetDynamicString("Notifier_Menu_Logout"); ;//注销
                notifymenu_exit.Header = GetDynamicString("Notifier_Menu_Exit"); ;//退出
                // Only bubbles whose presentation source is still live are refreshed; closed ones
                // pick up the language when they are created again.
                if (taskbarNotifier != null)
                {
                    if (PresentationSource.FromVisual(taskbarNotifier) != null)
                    {
                        if (!PresentationSource.FromVisual(taskbarNotifier).IsDisposed)
                        {
                            taskbarNotifier.RefreshforLanguage();
                        }
                    }
                }
                if (taskbarNotifier_newchat != null)
                {
                    if (PresentationSource.FromVisual(taskbarNotifier_newchat) != null)
                    {
                        if (!PresentationSource.FromVisual(taskbarNotifier_newchat).IsDisposed)
                        {
                            taskbarNotifier_newchat.RefreshforLanguage();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "mg_OnRefreshLang");
            }
        }

        /// <summary>
        /// 收到转接request消息
        /// </summary>
        void mg_OnReceiveTransfer(object sender, DefaultEventArgs e)
        {
            // Transfer request: the sender is the TransferEventArgs, which is attached to the
            // bubble content.
            try
            {
                String title = GetDynamicString("Notifier_Transfer");
                String message = e.MyMessage;
                // as gives null when the sender is of another type, and the bubble is then built
                // without transfer details.
                TransferEventArgs trans = sender as TransferEventArgs;
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(delegate
                {
                    if (taskbarNotifier == null || PresentationSource.FromVisual(taskbarNotifier) == null || PresentationSource.FromVisual(taskbarNotifier).IsDisposed)
                    {
                        taskbarNotifier = new ExampleTaskbarNotifier();
                        taskbarNotifier.OnClickLink += new BubbleClickEvent(taskbarNotifier_OnClickLink);
                        taskbarNotifier.ShowInTaskbar = false;
                    }
                    // MyId 0 makes the bubble type 6, where a click accepts the transfer; any
                    // other value gives type 5, which only dismisses.
                    taskbarNotifier.contenttype = e.MyId == 0 ? 6 : 5;
                    taskbarNotifier.NotifyContent.Clear();
                    taskbarNotifier.NotifyContent.Add(new NotifyObject(message, title, false, trans));
                    taskbarNotifier.Show();
                    taskbarNotifier.Notify();
                    taskbarNotifier.Activate();
                }));
            }
            catch (Exception ex)
            {
                ErrorLoger.Log(ex, "Class:SeriveMainWindow.cs\r\n Method:mg_OnReceiveTransfer\r\n");
            }
        }

        /// <summary>
        /// 转接成功
        /// </summary>
        void mg_OnSendTransfer(object sender, DefaultEventArgs e)
        {
            // Transfer result: shows the message as a type 5 bubble, which a click only dismisses.
            try
            {
                String title = GetDynamicString("Notifier_Transfer");
                String message = e.MyMessage;
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(delegate
                {
                    if (taskbarNotifier == null || PresentationSource.FromVisual(taskbarNotifier) == null || PresentationSource.FromVisual(taskbarNotifier).IsDisposed)
                    {
                        taskbarNotifier = new ExampleTaskbarNotifier();
                        taskbarNotifier.OnClickLink += new BubbleClickEvent(taskbarNotifier_OnClickLink);
                        taskbarNotifier.ShowInTaskbar = false;

                    }
                    taskbarNotifier.contenttype = 5;
                    taskbarNotifier.NotifyContent.Clear();
                    taskbarNotifier.NotifyContent.Add(new NotifyObject(message, title, false));
                    taskbarNotifier.Show();
                    taskbarNotifier.Notify();
                    taskbarNotifier.Activate();
                }));
            }
            catch (Exception ex)
            {
                ErrorLoger.Log(ex, "Class:SeriveMainWindow.cs\r\n Method:mg_OnSendTransfer\r\n");
            }
        }

        /// <summary>
        /// 服务器断开处理
        /// </summary>
        void mg_OnServerDisconnect(object sender, DefaultEventArgs e)
        {
            // Connection loss reported by mg. On the UI thread it marks logout, hides the tray
            // icon, queues the child windows to close and returns to the logon form showing the
            // event's message.
            try
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(delegate
                {
                    isLogout = true;
                    NotifyIcon.Visibility = Visibility.Hidden;
                    closeChildWindows();
                    loading.BackToLogonForm();
                    loading.LogonWindow.mg.ShowMessageBox(e.MyMessage);
                }));
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 改变客服状态
        /// </summary>
        void mg_OnChangeStatus(object sender, UserEventArgs e)
        {
            // Status change from mg: picks the tray icon for the new status and refreshes the
            // tooltip.
            try
            {
                switch (e.Status)
                {
                    case UserStastus.Online:
                        currentNotifyIconSource = new BitmapImage(new Uri("pack://application:,,,/LiveChat;component/Resources/online.ico", UriKind.RelativeOrAbsolute));
                        break;
                    case UserStastus.Offline:
                    // Offline and Invisible share the offline icon.
                    case UserStastus.Invisible:
                        currentNotifyIconSource = new BitmapImage(new Uri("pack://application:,,,/LiveChat;component/Resources/offline.ico", UriKind.RelativeOrAbsolute));
                        break;
                    case UserStastus.Away:
                        currentNotifyIconSource = new BitmapImage(new Uri("pack://application:,,,/LiveChat;component/Resources/away.ico", UriKind.RelativeOrAbsolute));
                        break;
                    case UserStastus.Busy:
                        currentNotifyIconSource = new BitmapImage(new Uri("pack://application:,,,/LiveChat;component/Resources/busy.ico", UriKind.RelativeOrAbsolute));
                        break;
                }
                // An unmatched status leaves currentNotifyIconSource, and so the icon, unchanged.
                NotifyIcon.Icon = currentNotifyIconSource;
                UpdateNotifyTip();
            }
            catch (Exception ex)
            {
                ErrorLoger.Log(ex, "Class:SeriveMainWindow.cs\r\n Method:mg_OnChangeStatus\r\n");
            }
        }


        //截屏快捷键
        void mg_OnScrrenSnap(object sender, DefaultEventArgs e)
        {
            mg.StartScreenClip();
        }

        /// <summary>
        /// 点击内部交互按钮
        /// </summary>
        void mg_OnClickInternalChatSection(object sender, DefaultEventArgs e)
        {
            // Passes mg to the internal chat window each time before showing it.
            if (InternalChatWindow != null)
            {
                InternalChatWindow.serviceMainGrid = mg;
                InternalChatWindow.Show();
            }
        }

        /// <summary>
        /// 获取文件绝对路径
        /// </summary>
        /// <param name="file">文件名</param>
        /// <returns></returns>
        string GetFileAbsoluteUrl(string file)
        {
            // Builds a path beside the running executable. For C:\App\LiveChat.exe and file
            // x\Hotkey.dat it returns C:\App\x\Hotkey.dat.
            String commandline = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
            // Cuts at the last backslash, which drops the executable's file name.
            commandline = commandline.Substring(0, commandline.LastIndexOf("\\"));
            return commandline + "\\" + file;
        }

        //静态变量Url
        string promptingFileUrl
        {
            get
            {
                // Each user's files sit in a folder named by SpecialSymbolTranslater.Translate of
                // LCUser.UserId, so the path changes when a different user logs in.
                return GetFileAbsoluteUrl(SpecialSymbolTranslater.Translate(LiveChat.Entities.LCUser.UserId) + "\\Prompting.dat");

            }
        }

        string hotkeyFileUrl
        {
            get
            {
                return GetFileAbsoluteUrl(SpecialSymbolTranslater.Translate(LiveChat.Entities.LCUser.UserId) + "\\Hotkey.dat");
            }
        }

        string settingFileUrl
        {
            get
            {
                return GetFileAbsoluteUrl(SpecialSymbolTranslater.Translate(LiveChat.Entities.LCUser.UserId) + "\\Setting.dat");
            }
        }


        //初始化各种设置项
        private void InitRelationResources()
        {
            // Hotkeys are loaded first because InitializeHotkeySetting also registers the message
            // hotkey; the Prompting and Setting tables that the event handlers index must be in
            // place before those events arrive.
            InitializeHotkeySetting();
            InitializePrompting();
            InitializeSetting();
            // Called after InitializeSetting, so mg can read the loaded settings.
            allowautostatus = mg.GetAllowAutoStatus;
        }

        #region====热键设置====

        /// <summary>
        /// Loads Hotkey.dat into LCUser.HotketData, or falls back to the defaults when the file is
        /// missing or cannot be read, then registers the message hotkey.
        /// </summary>
        void InitializeHotkeySetting()
        {
            if (File.Exists(hotkeyFileUrl))
            {
                try
                {
                    if (LiveChat.Entities.LCUser.HotketData == null)
                    {
                        LiveChat.Entities.LCUser.HotketData = new DataSet();
                    }
                    // Reads into the DataSet already held, when there is one, rather than a fresh
                    // one.
                    LiveChat.Entities.LCUser.HotketData.ReadXml(hotkeyFileUrl);
                }
                catch
                {
                    LiveChat.Entities.LCUser.HotketData = GetDefaultHotkeyData();
                }

            }
            else
            {
                LiveChat.Entities.LCUser.HotketData = GetDefaultHotkeyData();
            }
            try
            {
                // Registration errors, such as an unknown key name or a null mg, are swallowed, so
                // the client runs without the hotkey.
                mg_OnRegisterHotKey(null, new DefaultEventArgs());
            }
            catch { }
        }

        //读取热键数据
        public DataSet GetDefaultHotkeyData()
        {
            // Default hotkey table with a single row; mg_OnRegisterHotKey reads GetMessageKey from
            // row 0.
            DataSet ds = new DataSet();
            DataTable dt = ds.Tables.Add("Hotkey");
            dt.Columns.Add("GetMessageByDefault", typeof(bool));
            dt.Columns.Add("GetMessageKey", typeof(string));
            dt.Columns.Add("SendMessage", typeof(string));
            // CTRL + ALT + Z is parsed into Control and Alt modifiers with key Z.
            dt.Rows.Add(new object[] { true, "CTRL + ALT + Z", "ENTER" });
            return ds;
        }

        #endregion
        #region====提示默认值====

        /// <summary>
        /// Loads Prompting.dat into LCUser.PromptingData, or uses the defaults when the file is
        /// missing or cannot be read.
        /// </summary>
        public void InitializePrompting()
        {
            if (File.Exists(promptingFileUrl))
            {
                try
                {
                    if (LiveChat.Entities.LCUser.PromptingData == null)
                    {
                        LiveChat.Entities.LCUser.PromptingData = new DataSet();
                    }
                    // The file is read only when the DataSet has no tables yet, so a Prompting
                    // table already in memory is kept.
                    if (LiveChat.Entities.LCUser.PromptingData.Tables.Count == 0)
                    {
                        LiveChat.Entities.LCUser.PromptingData.ReadXml(promptingFileUrl);
                    }
                }
                catch
                {
                    LiveChat.Entities.LCUser.PromptingData = GetDefaultPromptingData();
                }

            }
            else
            {
                LiveChat.Entities.LCUser.PromptingData = GetDefaultPromptingData();
            }
        }

        //提示默认值
        public DataSet GetDefaultPromptingData()
        {
            // Row order matters: handlers read rows by index, and column 2 (Window) decides
            // whether a bubble shows. Rows 0, 1, 2 and 5 gate new visitors, requests, invitation
            // results and messages.
            DataSet ds = new DataSet();
            DataTable dt = ds.Tables.Add("Prompting");
            dt.Columns.Add("Name", typeof(String));
            dt.Columns.Add("Sound", typeof(bool));
            dt.Columns.Add("Window", typeof(bool));
            dt.Rows.Add(new object[] { "NewVisitor", true, true });
            dt.Rows.Add(new object[] { "NewRequest", true, true });
            dt.Rows.Add(new object[] { "InvitationResult", true, true });
            dt.Rows.Add(new object[] { "TransferResult", true, true });
            dt.Rows.Add(new object[] { "NewTransfer", true, true });
            dt.Rows.Add(new object[] { "NewMessage", true, true });
            return ds;
        }

        #endregion

        #region====设置项====

        /// <summary>
        /// 联机配置中心初始值
        /// </summary>
        public void InitializeSetting()
        {
            // Loads Setting.dat into LCUser.SettingData, then adds a default row for each of the
            // six known names missing from the file.
            if (File.Exists(settingFileUrl))
            {
                try
                {
                    if (LiveChat.Entities.LCUser.SettingData == null)
                    {
                        LiveChat.Entities.LCUser.SettingData = new DataSet();
                    }

                    // Reads into the DataSet already held, when there is one.
                    LiveChat.Entities.LCUser.SettingData.ReadXml(settingFileUrl);

                    Boolean isExsitAutoAcceptRequest = false,
                            isExsitIgnoreVisitor = false,
                            isExsitPromUnreplyMessageCount = false,
                            isExsitAllowAutoStatus = false,
                            isExsitIdleMinutes = false,
                            isExsitChatCellType = false;
                    // Names are compared trimmed and lower-cased, so IdleMinutes, idleminutes and
                    // similar spellings all count as present.
                    foreach (DataRow dr in LiveChat.Entities.LCUser.SettingData.Tables[0].Rows)
                    {
                        if (dr["Name"].ToString().Trim().ToLower() == "autoacceptrequest")
                        {
                            isExsitAutoAcceptRequest = true;
                        }
                        if (dr["Name"].ToString().Trim().ToLower() == "ignorevisitor")
                        {
                            isExsitIgnoreVisitor = true;
                        }
                        if (dr["Name"].ToString().Trim().ToLower() == "promunreplymessagecount")
                        {
                            isExsitPromUnreplyMessageCount = true;
                        }
                        if (dr["Name"].ToString().Trim().ToLower() == "allowautostatus")
                        {
                            isExsitAllowAutoStatus = true;
                        }
                        if (dr["Name"].ToString().Trim().ToLower() == "idleminutes")
                        {
                            isExsitIdleMinutes = true;
                        }
                        if (dr["Name"].ToString().Trim().ToLower() == "chatcelltype")
                        {
                            isExsitChatCellType = true;
                        }
                    }
                    // Missing rows are appended after the file's rows. For a file holding only
                    // AutoAcceptRequest = 0, that row keeps 0 and the other five are added with
                    // their default values.
                    if (!isExsitAutoAcceptRequest)
                    {
                        LiveChat.Entities.LCUser.SettingData.Tables[0].Rows.Add(new object[] { "AutoAcceptRequest", "1" });
                    }
                    if (!isExsitIgnoreVisitor)
                    {
                        LiveChat.Entities.LCUser.SettingData.Tables[0].Rows.Add(new object[] { "IgnoreVisitor", "0" });
                    }
                    if (!isExsitPromUnreplyMessageCount)
                    {
                        LiveChat.Entities.LCUser.SettingData.Tables[0].Rows.Add(new object[] { "PromUnreplyMessageCount", "1" });
                    }
                    if (!isExsitAllowAutoStatus)
                    {
                        LiveChat.Entities.LCUser.SettingData.Tables[0].Rows.Add(new object[] { "AllowAutoStatus", "1" });
                    }
                    if (!isExsitIdleMinutes)
                    {
                        LiveChat.Entities.LCUser.SettingData.Tables[0].Rows.Add(new object[] { "IdleMinutes", "5" });
                    }
                    if (!isExsitChatCellType)
                    {
                        LiveChat.Entities.LCUser.SettingData.Tables[0].Rows.Add(new object[] { "ChatCellType", "6" });
                    }
                }
                catch
                {
                    // Any read or format error replaces all settings with the defaults.
                    LiveChat.Entities.LCUser.SettingData = GetDefaultSettingData();
                }
            }
            else
            {
                LiveChat.Entities.LCUser.SettingData = GetDefaultSettingData();
            }
        }

        /// <summary>
        /// 联机配置中心设置值约束
        /// </summary>
        public DataSet GetDefaultSettingData()
        {
            //获取默认提示列表文件
            DataSet ds = new DataSet();
            // Default settings as name and value strings. The idle tick reads row index 4,
            // IdleMinutes, here 5 minutes, which is 300 seconds.
            DataTable dt = ds.Tables.Add("Setting");
            dt.Columns.Add("Name", typeof(String));
            dt.Columns.Add("Value", typeof(String));
            dt.Rows.Add(new object[] { "AutoAcceptRequest", "1" });
            dt.Rows.Add(new object[] { "IgnoreVisitor", "0" });
            dt.Rows.Add(new object[] { "PromUnreplyMessageCount", "1" });
            dt.Rows.Add(new object[] { "AllowAutoStatus", "1" });
            dt.Rows.Add(new object[] { "IdleMinutes", "5" });
            dt.Rows.Add(new object[] { "ChatCellType", "6" });
            return ds;
        }

        #endregion
        #region 知识库
        //知识库展示
        private void KnowledgeBaseButton_Unchecked(object sender, RoutedEventArgs e)
        {
            // Unchecking the toolbar button hides the knowledge window and calls its OnHide.
            if (KnowledgeWindow != null)
            {
                KnowledgeWindow.OnHide();
                KnowledgeWindow.Hide();
            }
        }

        /// <summary>
        /// Checking the button shows the knowledge window without changing its current tab.
        /// </summary>
        private void KnowledgeBaseButton_Checked(object sender, RoutedEventArgs e)
        {
            ShowKnowledgeBaseWin(0, false);
        }
        #endregion

        #region 关闭系统

        /// <summary>
        /// mg's quit event and the override below both go through the confirmation dialog.
        /// </summary>
        void mg_OnQuit(object sender, DefaultEventArgs e)
        {
            ConfirmQuit();
        }
        public override void OnConformClose()
        {
            ConfirmQuit();
        }
        /// <summary>
        /// 确认关闭系统
        /// </summary>
        private void ConfirmQuit()
        {
            // Runs on the UI thread and asks once before quitting; a yes logs out and ends the
            // process.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(delegate()
            {
                // A confirmation already open turns later quit requests into no-ops.
                if (confirmQuitShow)
                {
                    return;
                }
                // Set before the dialog opens, so repeated clicks cannot stack dialogs.
                confirmQuitShow = true;
                ShowWindow();
                // With mg still null there is nobody to ask, so the quit goes ahead without a
                // dialog.
                if (mg == null || mg.ShowConfirmBox(this, mg.GetDynamicString("Window_OnQuit"), mg.GetDynamicString("Window_OnQuit"), TaskDialogIcon.QuestionIcon, TaskDialogButton.OKCancel) == TaskDialogResult.OK)
                {
                    // Sets isLogout before anything else so any close during shutdown is not
                    // cancelled; then logs the user out and exits with code 0.
                    isLogout = true;
                    NotifyIcon.Visibility = Visibility.Hidden;
                    closeChildWindows();
                    LCUser.Logout();
                    Environment.Exit(0);
                }
                else
                {
                    // Cancelling clears the flag so a later quit can ask again.
                    confirmQuitShow = false;
                }
            }));
        }
        void mg_OnLogout(object sender, DefaultEventArgs e)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(delegate()
            {
                // Logout chosen in mg: marks logout, queues the child windows to close, logs the
                // user out, hides the tray icon, closes live bubbles and returns to the logon
                // form.
                isLogout = true;
                closeChildWindows();
                LCUser.Logout();
                NotifyIcon.Visibility = Visibility.Hidden;
                if (taskbarNotifier != null)
                {
                    if (PresentationSource.FromVisual(taskbarNotifier) != null)
                    {
                        if (!PresentationSource.FromVisual(taskbarNotifier).IsDisposed)
                        {
                            taskbarNotifier.Close();
                        }
                    }
                }
                if (taskbarNotifier_newchat != null)
                {
                    if (PresentationSource.FromVisual(taskbarNotifier_newchat) != null)
                    {
                        if (!PresentationSource.FromVisual(taskbarNotifier_newchat).IsDisposed)
                        {
                            taskbarNotifier_newchat.Close();
                        }
                    }
                }
                loading.BackToLogonForm();
            }));
        }

        /// <summary>
        /// 关闭系统所有子窗口
        /// </summary>
        private void closeChildWindows()
        {
            // Queued at ContextIdle, so it runs after the current dispatcher work finishes; it
            // stops the tray flash and unregisters the hotkey through mg first.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(delegate()
            {
                try
                {
                    SetNotifyIconFlash(false);
                    if (mg != null)
                    {
                        mg.UnRegisterHotKey(mg, new DefaultEventArgs());
                    }
                    if (System.Windows.Application.Current.Windows.Count > 0)//关闭所有打开的窗口
                    {
                        // Walks the window collection from the end, so closing a window does not
                        // shift the indexes still to be visited.
                        for (int i = System.Windows.Application.Current.Windows.Count - 1; i >= 0; i--)
                        {
                            Window w = System.Windows.Application.Current.Windows[i];
                            try
                            {
                                // Keeps this window, the loading window, the logon window and
                                // message boxes open, matching by type; a failing Close on one
                                // window does not stop the others.
                                if (GetType() != w.GetType() && w.GetType() != loading.GetType() && w.GetType() != loading.LogonWindow.GetType() && w.GetType() != typeof(LCMessageBoxWindow))
                                {
                                    w.Close();
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
                catch { }
            }));
        }

        #endregion

        #region 知识库窗口匹配

        void mg_OnRefreshKnowledgeWin(object sender, DefaultEventArgs e)
        {
            if (sender != null)
            {
                // Only a sender whose type's grandparent base type is exactly Window is treated as
                // a window to fit the knowledge window to.
                if (sender.GetType().BaseType.BaseType == typeof(Window))
                {
                    AdjustKnowledgeWinSize(sender as Window);
                    AdjustKnowledgeWinPosition(sender as Window);
                }
            }
        }
        /// <summary>
        /// 展示知识库窗口
        /// </summary>
        /// <param name="selectindex">默认选中列表项 从0开始</param>
        public void ShowKnowledgeBaseWin(int selectindex, bool needsettabindex)
        {
            // Creates the knowledge window when it has never existed or has been closed, opening
            // it on selectindex; an existing one is reused.
            if (KnowledgeWindow == null || PresentationSource.FromVisual(KnowledgeWindow) == null || PresentationSource.FromVisual(KnowledgeWindow).IsDisposed)
            {
                KnowledgeWindow = new ServiceKnowledgeBaseWindow(mg, selectindex);
            }
            KnowledgeWindow.Show();
            // The tab is switched only when asked, so opening from the toolbar keeps the tab that
            // was last used.
            if (needsettabindex)
            {
                KnowledgeWindow.SetCurrentTabitem(selectindex);
            }
            // Fits and places the knowledge window beside this window; the resize step may shrink
            // this window to make room.
            AdjustKnowledgeWinSize(this);
            AdjustKnowledgeWinPosition(this);
            if (item_knowledge != null)
            {
                item_knowledge.showicon();
            }
            if (item_generalword != null)
            {
                item_generalword.showicon();
            }
            if (item_links != null)
            {
                item_links.showicon();
            }
            // Setting IsChecked raises Checked when the button was unchecked. That calls this
            // method once more with tab selection off, and the second call finds the button
            // already checked, so it stops there.
            if (Toolbar != null && Toolbar.KnowledgeBaseButton != null)
            {
                Toolbar.KnowledgeBaseButton.IsChecked = true;
            }
        }


        /// <summary>
        /// When a LCServiceSubWindow closes while the knowledge window is visible, ownership moves
        /// back to this window.
        /// </summary>
        void mg_OnChatSubWindowClose(object sender, DefaultEventArgs e)
        {
            try
            {
                if (KnowledgeWindow == null || PresentationSource.FromVisual(KnowledgeWindow) == null || PresentationSource.FromVisual(KnowledgeWindow).IsDisposed || KnowledgeWindow.Visibility == System.Windows.Visibility.Hidden)
                {
                    return;
                }
                // WPF closes owned windows together with their owner, so without this reassignment
                // the knowledge window would close along with the sub-window.
                if (sender != null && sender.GetType() == typeof(LCServiceSubWindow))
                {
                    if (KnowledgeWindow.Owner == null)
                    {
                        KnowledgeWindow.Owner = this;
                    }
                    else if (KnowledgeWindow.Owner == sender as Window)
                    {
                        KnowledgeWindow.Owner = this;
                    }
                }
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "mg_OnChatSubWindowClose 子窗口关闭，触发了知识库窗口Owner的改变");
            }
        }
        /// <summary>
        /// 调整知识库窗口大小
        /// </summary>
        /// <param name="win"></param>
        private void AdjustKnowledgeWinSize(Window win)
        {
            // Caps the given window at the work area and focuses it, even when no knowledge window
            // is shown.
            win.MaxWidth = System.Windows.SystemParameters.WorkArea.Width;
            win.MaxHeight = System.Windows.SystemParameters.WorkArea.Height;
            win.Focus();
            // Nothing more happens when the knowledge window is absent, closed or hidden.
            if (KnowledgeWindow == null || PresentationSource.FromVisual(KnowledgeWindow) == null || PresentationSource.FromVisual(KnowledgeWindow).IsDisposed || KnowledgeWindow.Visibility == System.Windows.Visibility.Hidden)
            {
                return;
            }
            // The knowledge window is owned by the window it sits beside, and TestWindow is set to
            // the same window.
            KnowledgeWindow.Owner = win;
            KnowledgeWindow.TestWindow = win;
            if (KnowledgeWindow.KnowledgeMainGrid != null)
            {
                // Matching is done by type name; any window that is not a LCServiceSubWindow
                // clears ChatSubWindow.
                if (win.GetType().Name == typeof(LCServiceSubWindow).Name)
                {
                    KnowledgeWindow.KnowledgeMainGrid.ChatSubWindow = win as LCServiceSubWindow;
                }
                else
                {
                    KnowledgeWindow.KnowledgeMainGrid.ChatSubWindow = null;
                }
            }
            KnowledgeWindow.Height = win.Height;
            // A maximized window is turned into a normal one that fills the work area except for
            // the knowledge window's width. With a 1920 work area and a 400 knowledge window it
            // becomes 1520 wide at 0,0, but never narrower than MinWidth.
            if (win.WindowState == WindowState.Maximized)
            {
                win.WindowState = WindowState.Normal;
                win.Left = 0;
                win.Top = 0;
                win.Width = System.Windows.SystemParameters.WorkArea.Width - KnowledgeWindow.Width;
                win.Height = System.Windows.SystemParameters.WorkArea.Height;
                if (win.Width < win.MinWidth)
                {
                    win.Width = win.MinWidth;
                }
            }
            // The knowledge window is hidden while its window is minimized and visible otherwise.
            if (win.WindowState == WindowState.Minimized)
            {
                KnowledgeWindow.Visibility = System.Windows.Visibility.Hidden;

            }
            else
            {
                KnowledgeWindow.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// 摆放知识库窗口位置
        /// </summary>
        /// <param name="win"></param>
        private void AdjustKnowledgeWinPosition(Window win)
        {
            // Skips placement when the knowledge window is absent, closed or hidden.
            if (KnowledgeWindow == null || PresentationSource.FromVisual(KnowledgeWindow) == null || PresentationSource.FromVisual(KnowledgeWindow).IsDisposed || KnowledgeWindow.Visibility == System.Windows.Visibility.Hidden)
            {
                return;
            }
            // Shrinks the window when the pair would be wider than the work area. With a 1920 work
            // area, a 1600 window and a 400 knowledge window, the window becomes 1520, but never
            // narrower than MinWidth.
            if ((win.Width + KnowledgeWindow.Width) > System.Windows.SystemParameters.WorkArea.Width)
            {
                win.Width = System.Windows.SystemParameters.WorkArea.Width - KnowledgeWindow.Width;
                if (win.Width < win.MinWidth)
                {
                    win.Width = win.MinWidth;
                }
            }
            double right = win.Left + win.Width + KnowledgeWindow.Width;//知识库窗口右侧外侧距离
            double screemwidth = System.Windows.SystemParameters.WorkArea.Width;//屏幕宽度
            // The knowledge window is placed flush against the window's right edge, at the same
            // top and height.
            KnowledgeWindow.Left = win.Left + win.Width;
            KnowledgeWindow.Top = win.Top;
            KnowledgeWindow.Height = win.Height;
            //调整知识库窗口显示状态
            if (this.IsActive && KnowledgeWindow.Visibility == System.Windows.Visibility.Collapsed)
            {
                // A collapsed knowledge window is shown again only while this window is active.
                KnowledgeWindow.Visibility = System.Windows.Visibility.Visible;
            }
        }

        //聊天窗口改变判断
        private void CustomWindow_LocationChanged(object sender, EventArgs e)
        {
            // Moving or resizing the window moves the knowledge window with it, and mg repositions
            // its new-message tooltip.
            AdjustKnowledgeWinSize(this);
            AdjustKnowledgeWinPosition(this);
            if (mg != null)
            {
                mg.MoveNewMessageToolTip();
            }
        }

        private void CustomWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            AdjustKnowledgeWinSize(this);
            AdjustKnowledgeWinPosition(this);
            if (mg != null)
            {
                mg.MoveNewMessageToolTip();
            }
        }

        private void CustomWindow_StateChanged(object sender, EventArgs e)
        {
            // Minimizing removes the window from the taskbar, leaving the tray icon as the way
            // back; any other state shows it in the taskbar again.
            if (this.WindowState == WindowState.Minimized)
            {
                this.ShowInTaskbar = false;
            }
            else
            {
                this.ShowInTaskbar = true;
            }

            AdjustKnowledgeWinSize(this);
            AdjustKnowledgeWinPosition(this);

            //最大化处理，窗口边缘限制
            if (KnowledgeWindow == null || KnowledgeWindow.Visibility == System.Windows.Visibility.Hidden)
            {
                // When no knowledge window is shown and the state becomes Normal, the window is
                // clamped inside the work area. For example, Left -20 becomes 0, and an 800-wide
                // window at Left 1300 on a 1920 work area moves to 1120.
                if (WindowState == WindowState.Normal)
                {
                    try
                    {

                        if (this.Left <= 0)
                        {
                            this.Left = 0;
                        }
                        if (this.Top <= 0)
                        {
                            this.Top = 0;
                        }
                        if ((this.Left + this.Width) > System.Windows.SystemParameters.WorkArea.Width)
                        {
                            this.Left = System.Windows.SystemParameters.WorkArea.Width - this.Width;
                        }
                        if ((this.Top + this.Height) > System.Windows.SystemParameters.WorkArea.Height)
                        {
                            this.Top = System.Windows.SystemParameters.WorkArea.Height - this.Height;
                        }

                    }
                    catch (Exception ex)
                    {
                        UserErrorLog.Log(ex, "CustomWindow_StateChanged");
                    }
                }
            }
            //聊天界面适应改变
            if (mg != null)
            {
                mg.MoveNewMessageToolTip();
            }
        }

        //软件界面被单击
        private void CustomWindow_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Each click inside the window passes the face, transfer and general-words popups to
            // mg's Switch_ and Reset methods, except clicks on the controls that open those
            // popups. Errors are ignored.
            try
            {
                //隐藏所有弹出的小窗口
                if (mg != null)
                {
                    // Clicks on the face, transfer or knowledge-items icons return at once, so
                    // their own toggle logic is not undone here.
                    if (e.OriginalSource.GetType() == typeof(Image))
                    {
                        if ((e.OriginalSource as Image).Name == "Img_FaceBtn")
                        {
                            return;
                        }
                        if ((e.OriginalSource as Image).Name == "Img_ChatTransfer")
                        {
                            return;
                        }
                        if ((e.OriginalSource as Image).Name == "Img_KnowledgeItems")
                        {
                            return;
                        }
                        // Any other Image or TextBlock click handles the popups and returns
                        // without calling Activate.
                        mg.Switch_FacePanel(true, mg.Pop_face, mg.Panel_face);
                        mg.ResetFaceToggleButton(mg.Chattoolbar);
                        mg.Switch_ChatTransferPanel(true, mg.Pop_trasfer, mg.Panel_transfer);
                        mg.ResetChatTransferToggleButton(mg.Panel_transfer.IsMouseOverChatTransferPanel, mg.Chattoolbar);
                        mg.ResetKnowledgeItemsToggleButton(mg.Panel_GeneralWords.IsMouseOverKnowledgeItemsPanel, mg.Chattoolbar);
                        mg.Switch_KnowledgeItemsPanel(true, mg.Pop_GeneralWords, mg.Panel_GeneralWords);
                        return;
                    }
                    else if (e.OriginalSource.GetType() == typeof(TextBlock))
                    {
                        if ((e.OriginalSource as TextBlock).Name == "Tb_ChatTransfer")
                        {
                            return;
                        }
                        if ((e.OriginalSource as TextBlock).Name == "Tb_KnowledgeItems")
                        {
                            return;
                        }
                        mg.Switch_FacePanel(true, mg.Pop_face, mg.Panel_face);
                        mg.ResetFaceToggleButton(mg.Chattoolbar);
                        mg.Switch_ChatTransferPanel(true, mg.Pop_trasfer, mg.Panel_transfer);
                        mg.ResetChatTransferToggleButton(mg.Panel_transfer.IsMouseOverChatTransferPanel, mg.Chattoolbar);
                        mg.ResetKnowledgeItemsToggleButton(mg.Panel_GeneralWords.IsMouseOverKnowledgeItemsPanel, mg.Chattoolbar);
                        mg.Switch_KnowledgeItemsPanel(true, mg.Pop_GeneralWords, mg.Panel_GeneralWords);
                        return;
                    }
                    else
                    {
                        // Clicks on any other element handle the popups and then fall through to
                        // Activate.
                        mg.Switch_FacePanel(true, mg.Pop_face, mg.Panel_face);
                        mg.ResetFaceToggleButton(mg.Chattoolbar);
                        mg.Switch_ChatTransferPanel(true, mg.Pop_trasfer, mg.Panel_transfer);
                        mg.ResetChatTransferToggleButton(mg.Panel_transfer.IsMouseOverChatTransferPanel, mg.Chattoolbar);
                        mg.ResetKnowledgeItemsToggleButton(mg.Panel_GeneralWords.IsMouseOverKnowledgeItemsPanel, mg.Chattoolbar);
                        mg.Switch_KnowledgeItemsPanel(true, mg.Pop_GeneralWords, mg.Panel_GeneralWords);
                    }
                }
                this.Activate();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Losing activation hides every popup of mg.
        /// </summary>
        private void CustomWindow_Deactivated(object sender, EventArgs e)
        {
            if (mg != null)
            {
                mg.HideAllPopUp();
            }
        }

        #endregion

        /// <summary>
        /// Alt plus a digit from 1 to 9 jumps to the chat cell whose number matches.
        /// Keyboard.Modifiers must equal Alt exactly, so Ctrl+Alt+1 does not match.
        /// </summary>
        private void CustomWindow_KeyDown_1(object sender, KeyEventArgs e)
        {
            if (mg == null)
            {
                return;
            }
            // Each digit branch allows switching, selects the cell, hides the hint, focuses the
            // edit box and shows the chat list grid; only the number differs.
            if (e.KeyStates == Keyboard.GetKeyStates(Key.D1) && Keyboard.Modifiers == ModifierKeys.Alt)
            {
                mg.AllowSwitchCurrent = true;
                SwitchCurrentCell(1);
                mg.ShowHideHotkeyHint(false);
                mg.FocusOnEditBox();
                mg.ShowChatListGrid();
            }
            else if (e.KeyStates == Keyboard.GetKeyStates(Key.D2) && Keyboard.Modifiers == ModifierKeys.Alt)
            {
                mg.AllowSwitchCurrent = true;
                SwitchCurrentCell(2);
                mg.ShowHideHotkeyHint(false);
                mg.FocusOnEditBox();
                mg.ShowChatListGrid();
            }
            else if (e.KeyStates == Keyboard.GetKeyStates(Key.D3) && Keyboard.Modifiers == ModifierKeys.Alt)
            {
                mg.AllowSwitchCurrent = true;
                SwitchCurrentCell(3);
                mg.ShowHideHotkeyHint(false);
                mg.FocusOnEditBox();
                mg.ShowChatListGrid();
            }
            else if (e.KeyStates == Keyboard.GetKeyStates(Key.D4) && Keyboard.Modifiers == ModifierKeys.Alt)
            {
                mg.AllowSwitchCurrent = true;
                SwitchCurrentCell(4);
                mg.ShowHideHotkeyHint(false);
                mg.FocusOnEditBox();
                mg.ShowChatListGrid();
            }
            else if (e.KeyStates == Keyboard.GetKeyStates(Key.D5) && Keyboard.Modifiers == ModifierKeys.Alt)
            {
                mg.AllowSwitchCurrent = true;
                SwitchCurrentCell(5);
                mg.ShowHideHotkeyHint(false);
                mg.FocusOnEditBox();
                mg.ShowChatListGrid();
            }
            else if (e.KeyStates == Keyboard.GetKeyStates(Key.D6) && Keyboard.Modifiers == ModifierKeys.Alt)
            {
                mg.AllowSwitchCurrent = true;
                SwitchCurrentCell(6);
                mg.ShowHideHotkeyHint(false);
                mg.FocusOnEditBox();
                mg.ShowChatListGrid();
            }
            else if (e.KeyStates == Keyboard.GetKeyStates(Key.D7) && Keyboard.Modifiers == ModifierKeys.Alt)
            {
                mg.AllowSwitchCurrent = true;
                SwitchCurrentCell(7);
                mg.ShowHideHotkeyHint(false);
                mg.FocusOnEditBox();
                mg.ShowChatListGrid();
            }
            else if (e.KeyStates == Keyboard.GetKeyStates(Key.D8) && Keyboard.Modifiers == ModifierKeys.Alt)
            {
                mg.AllowSwitchCurrent = true;
                SwitchCurrentCell(8);
                mg.ShowHideHotkeyHint(false);
                mg.FocusOnEditBox();
                mg.ShowChatListGrid();
            }
            else if (e.KeyStates == Keyboard.GetKeyStates(Key.D9) && Keyboard.Modifiers == ModifierKeys.Alt)
            {
                mg.AllowSwitchCurrent = true;
                SwitchCurrentCell(9);
                mg.ShowHideHotkeyHint(false);
                mg.FocusOnEditBox();
                mg.ShowChatListGrid();
            }
            else if (e.Key == Key.LeftCtrl)
            {
                // Holding left Ctrl lets several cells be current at once until the key is
                // released in CustomWindow_KeyUp_1.
                if (mg != null)
                {
                    mg.AllowMultiCurrentCellWindow = true;
                }
            }
            else if (e.Key == Key.System)
            {
                // WPF reports Alt presses as Key.System, so pressing Alt shows the hotkey hint and
                // releasing it hides the hint again.
                if (mg != null)
                {
                    mg.ShowHideHotkeyHint(true);
                }
            }
        }

        /// <summary>
        /// Undoes what the key-down handler turned on for left Ctrl and Alt.
        /// </summary>
        private void CustomWindow_KeyUp_1(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.LeftCtrl)
            {
                if (mg != null)
                {
                    mg.AllowMultiCurrentCellWindow = false;
                }
            }
            else if (e.Key == Key.System)
            {
                if (mg != null)
                {
                    mg.ShowHideHotkeyHint(false);
                }
            }
        }

        /// <summary>
        /// Tray menu item that shows the main window: a minimized window is restored before it is
        /// shown and activated.
        /// </summary>
        private void OpenMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (WindowState == WindowState.Minimized)
                WindowState = WindowState.Normal;
            Show();
            Activate();
        }

        /// <summary>
        /// Tray Exit raises OnQuitClick, which leads to ConfirmQuit.
        /// </summary>
        private void ExitMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (OnQuitClick != null)
            {
                OnQuitClick(sender, new DefaultEventArgs());
            }
        }

        /// <summary>
        /// Tray Logout raises OnLogoutClick, which passes the logout to mg on the UI thread.
        /// </summary>
        private void LogoutMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (OnLogoutClick != null)
            {
                OnLogoutClick(sender, new DefaultEventArgs());
            }
        }

        #region Notifier Icons Event


        /// <summary>
        /// Double-clicking the tray icon restores and activates the window; if that throws, the
        /// icon hides itself.
        /// </summary>
        private void NotifyIcon_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (WindowState == WindowState.Minimized)
                    WindowState = WindowState.Normal;
                Show();
                Activate();
            }
            catch (Exception)
            {
                (sender as NotifyIcon).Visibility = Visibility.Hidden;
            }
        }
        #endregion

        #region   客服在线状态处理

        /// <summary>
        /// Idle threshold in seconds; the idle tick overwrites it on every run from the settings.
        /// </summary>
        public int Idle_Sec
        {
            get
            {
                return idle_sec;
            }
            set
            {
                idle_sec = value;
            }
        }

        public bool AllowAutoStatus
        {
            get
            {
                return allowautostatus;
            }
            set
            {
                allowautostatus = value;
            }
        }

        #region 取得用户最后一次操作

        /// <summary>
        /// Layout for the Win32 GetLastInputInfo call: cbSize is the structure size and dwTime is
        /// the tick count of the last input.
        /// </summary>
        public struct LASTINPUTINFO
        {
            [MarshalAs(UnmanagedType.U4)] // ensure this is the right size for the platform
            public int cbSize;
            [MarshalAs(UnmanagedType.U4)]
            public uint dwTime;
        }

        /// <summary>
        /// Fills dwTime with the system tick count of the last keyboard or mouse input in the
        /// session; cbSize must be set first.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool GetLastInputInfo(ref LASTINPUTINFO plii);

        /// <summary>
        /// Returns milliseconds since the last input, or 0 when the call fails, which the idle tick
        /// treats as not idle.
        /// </summary>
        public long getIdleTick()
        {
            LASTINPUTINFO vLastInputInfo = new LASTINPUTINFO();
            // Win32 rejects the call unless cbSize holds the structure size, 8 bytes here.
            vLastInputInfo.cbSize = Marshal.SizeOf(vLastInputInfo);
            // If we have a value from the function
            if (!GetLastInputInfo(ref vLastInputInfo))
                return 0;
            // Both values are taken as unsigned, so the difference stays right across tick-count
            // wraparound: a tick count of 50000 and a dwTime of 20000 give 30000 ms.
            return ((uint)Environment.TickCount - vLastInputInfo.dwTime);
        }

        #endregion



        /// <summary>
        /// 键盘鼠标检测计时改变
        /// </summary>
        void IdleTimeRefresh_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Runs on a thread-pool thread; the timer is stopped until this run finishes, so slow
            // runs do not overlap.
            IdleTimeRefresh.Stop();
            long IdleTime = getIdleTick();
            if (LiveChat.Entities.LCUser.SettingData != null && LiveChat.Entities.LCUser.SettingData.Tables.Count > 0)
            {
                try
                {
                    // Reads the fifth row of the first settings table, which is IdleMinutes in the
                    // default table, and turns minutes into seconds: 5 gives 300.
                    idle_sec = int.Parse(LiveChat.Entities.LCUser.SettingData.Tables[0].Rows[4]["Value"].ToString()) * 60;
                }
                catch
                {
                    // An unreadable value falls back to 600 seconds, ten minutes.
                    idle_sec = 600;
                }
            }
            // Compares milliseconds with seconds times 1000: with 300 seconds, more than 300000 ms
            // without input counts as idle.
            if (IdleTime > (idle_sec * 1000))
            {
                // Only an Online user is switched; NewRecoverStatus records the switch so Recover
                // can restore Online later.
                if (LiveChat.Entities.LCUser.Status == UserStastus.Online)
                {
                    NewRecoverStatus = true;
                    if (mg != null)
                    {
                        if (mg.GetAllowAutoStatus)
                        {
                            Change();
                        }
                    }
                }
            }
            else
            {
                // Any input inside the threshold queues Recover, which only changes the status
                // when NewRecoverStatus is set, but refreshes the tooltip each time.
                Recover();
            }
            // The timer restarts only when this run has finished; nothing here catches an
            // exception, and one thrown before this line leaves the timer stopped.
            IdleTimeRefresh.Start();
        }




        /// <summary>
        /// Set when idle time moved an Online user; cleared once Recover has run after input
        /// returns.
        /// </summary>
        private bool NewRecoverStatus;

        /// <summary>
        /// 恢复在线
        /// </summary>
        private void Recover()
        {
            // On the UI thread, returns an automatically away user to Online, with the online
            // icon, once input is seen again.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(delegate()
            {
                if (NewRecoverStatus)
                {
                    // The status is only reset if it is no longer Online.
                    if (LiveChat.Entities.LCUser.Status != UserStastus.Online)
                    {
                        if (mg != null)
                        {
                            mg.GetServiceUserStatusProcess(UserStastus.Online, true);
                        }
                        currentNotifyIconSource = new BitmapImage(new Uri("pack://application:,,,/LiveChat;component/Resources/online.ico", UriKind.RelativeOrAbsolute));
                        NotifyIcon.Icon = currentNotifyIconSource;
                    }
                    NewRecoverStatus = false;
                }
                UpdateNotifyTip();
            }));
        }

        private bool isautostatus = false;
        /// <summary>
        /// 自动离开
        /// </summary>
        private void Change()
        {
            // On the UI thread, sets Away through mg and shows the away icon; isautostatus records
            // that this came from idle time.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(delegate()
            {
                if (mg != null)
                {
                    mg.GetServiceUserStatusProcess(UserStastus.Away, true);
                }
                currentNotifyIconSource = new BitmapImage(new Uri("pack://application:,,,/LiveChat;component/Resources/away.ico", UriKind.RelativeOrAbsolute));
                NotifyIcon.Icon = currentNotifyIconSource;
                isautostatus = true;
                UpdateNotifyTip();
            }));
        }

        #endregion


        /// <summary>
        /// Opens mg's language menu when the window's options are requested.
        /// </summary>
        public override void OnDisplayOptions()
        {
            if (mg != null)
            {
                mg.ShowLangMenu();
            }
        }

        #region onlinestatus

        /// <summary>
        /// 手动上线
        /// </summary>
        void OnlineMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Tray status items Online, Away and Busy set the status through mg and update the
            // icon and tooltip here; with mg still null they do nothing.
            if (mg != null)
            {
                mg.GetServiceUserStatusProcess(UserStastus.Online, true);
                currentNotifyIconSource = new BitmapImage(new Uri("pack://application:,,,/LiveChat;component/Resources/online.ico", UriKind.RelativeOrAbsolute));
                NotifyIcon.Icon = currentNotifyIconSource;
                UpdateNotifyTip();
            }
        }

        /// <summary>
        /// 手动离开
        /// </summary>
        void AwayMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (mg != null)
            {
                mg.GetServiceUserStatusProcess(UserStastus.Away, true);
                currentNotifyIconSource = new BitmapImage(new Uri("pack://application:,,,/LiveChat;component/Resources/away.ico", UriKind.RelativeOrAbsolute));
                NotifyIcon.Icon = currentNotifyIconSource;
                UpdateNotifyTip();
            }
        }
        /// <summary>
        /// 手动繁忙
        /// </summary>
        void BusyMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (mg != null)
            {
                mg.GetServiceUserStatusProcess(UserStastus.Busy, true);
                currentNotifyIconSource = new BitmapImage(new Uri("pack://application:,,,/LiveChat;component/Resources/busy.ico", UriKind.RelativeOrAbsolute));
                NotifyIcon.Icon = currentNotifyIconSource;
                UpdateNotifyTip();
            }
        }
        /// <summary>
        /// 手动隐身
        /// </summary>
        void InvisibleMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (mg != null)
            {
                // Invisible goes through mg's menu-bar status handler instead, and no icon is set
                // here.
                mg.MenuBar_OnChangeStatus(this, new UserEventArgs { Status = UserStastus.Invisible });
            }
        }

        #endregion

        #region Language

        /// <summary>
        /// Applies the saved language to this window; the constructor calls it before
        /// InitializeComponent.
        /// </summary>
        private void InitLanguage()
        {
            LCUserLanguage.InitLanguageBySetting(this);
        }
        /// <summary>
        /// Looks up a localized string by key through LCUserLanguage.
        /// </summary>
        private string GetDynamicString(string key)
        {
            return LCUserLanguage.GetDynamicString(key);
        }

        #endregion

        #region Action

        /// <summary>
        /// 注销成功
        /// </summary>
        public override void OnClose()
        {
            // Runs the base close action, then logs the user out.
            base.OnClose();
            LCUser.Logout();

        }

        /// <summary>
        /// 刷新Notify菜单
        /// </summary>
        public void RefreshNotifyMenu()
        {
            // Sets the tray menu headers to the current language; called once the layout is built.
            try
            {
                notifymenu_showmain.Header = GetDynamicString("Notifier_Menu_ShowMainWin"); ;//显示主窗口
                notifymenu_online.Header = GetDynamicString("Notifier_Menu_Online"); ;//在线
                notifymenu_away.Header = GetDynamicString("Notifier_Menu_Away"); ;//离开
                notifymenu_busy.Header = GetDynamicString("Notifier_Menu_Busy"); ;//忙碌
                notifymenu_invisible.Header = GetDynamicString("Notifier_Menu_Invisible"); ;//隐身
                notifymenu_logout.Header = GetDynamicString("Notifier_Menu_Logout"); ;//注销
                notifymenu_exit.Header = GetDynamicString("Notifier_Menu_Exit"); ;//退出
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "RefreshNotifyMenu");
            }
        }
        #endregion

        private void ThisWindow_FocusableChanged(object sender, DependencyPropertyChangedEventArgs e)
        {

        }

        /// <summary>
        /// When the tray menu opens, its own native window is brought to the foreground through
        /// SetForegroundWindow; errors are ignored.
        /// </summary>
        private void adminNotifyIconMenu_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                if (e.NewValue != null && (bool)e.NewValue)
                {
                    // The cast assumes the menu's presentation source is an HwndSource; if it is
                    // not, the cast throws into the empty catch.
                    HwndSource source = (HwndSource)PresentationSource.FromVisual(adminNotifyIconMenu);

                    IntPtr ptr = source.Handle;
                    SetForegroundWindow(ptr);
                }
            }
            catch { }
        }
        [DllImport("USER32.DLL")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// While not logged out, this close is cancelled and the quit confirmation is opened unless
        /// one is already showing.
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

        #region 托盘图标处理
        /// <summary>
        /// Which of the two icons the flash timer showed last: true for the flash icon, false for
        /// the status icon.
        /// </summary>
        private bool isNotifyIcon = false;
        /// <summary>
        /// The status icon the tray falls back to when flashing stops or toggles back.
        /// </summary>
        System.Windows.Media.ImageSource currentNotifyIconSource;
        /// <summary>
        /// Created on first use by SetNotifyIconFlash and then reused, with a one-second interval.
        /// </summary>
        System.Timers.Timer NotifyIconTimer;
        /// <summary>
        /// Flashes only while the window is inactive; an event that arrives while it is active
        /// stops any flashing instead.
        /// </summary>
        private void CheckNotifyIconFlash()
        {
            if (!IsActivateWin)
            {
                SetNotifyIconFlash(true);
            }
            else
            {
                SetNotifyIconFlash(false);
            }

        }

        #region 客服注册热键

        /// <summary>
        /// Unregisters the message hotkey. The id is rebuilt from the same atom name used at
        /// registration, so both refer to one hotkey.
        /// </summary>
        void mg_OnUnRegisterHotKey(object sender, DefaultEventArgs e)
        {
            String key = e.MyMessage;
            int w_param = GlobalAddAtom("LiveChat.Client.ServiceMainWindow.GetMessage");
            UnregisterHotKey(new WindowInteropHelper(this).Handle, w_param);
        }
        /// <summary>
        /// Parses the GetMessageKey text from the first hotkey row and registers it as a system
        /// hotkey for this window, storing the id and result on mg.
        /// </summary>
        void mg_OnRegisterHotKey(object sender, DefaultEventArgs e)
        {
            String key = (String)LiveChat.Entities.LCUser.HotketData.Tables[0].Rows[0]["GetMessageKey"];
            // Splitting CTRL + ALT + Z on the plus sign gives three parts; all but the last are
            // modifiers, and the last names the key.
            String[] Keys = key.Split('+');
            // The key name is parsed into System.Windows.Forms.Keys, whose member is spelled
            // Oemplus; the parse is case sensitive, so OemPlus is renamed first.
            if (Keys[Keys.Length - 1].Trim() == "OemPlus")
            {
                Keys[Keys.Length - 1] = "Oemplus";
            }
            // For CTRL + ALT + Z this yields Control | Alt, 3; unknown modifier words are ignored.
            KeyModifiers m_Mod = KeyModifiers.None;
            for (int i = 0; i < Keys.Length - 1; i++)
            {
                switch (Keys[i].Trim())
                {
                    case "CTRL":
                        {
                            m_Mod = m_Mod | KeyModifiers.Control;
                        } break;
                    case "ALT":
                        {
                            m_Mod = m_Mod | KeyModifiers.Alt;
                        } break;
                    case "SHIFT":
                        {
                            m_Mod = m_Mod | KeyModifiers.Shift;
                        } break;
                }
            }
            // A string without a plus sign registers nothing.
            if (Keys != null && Keys.Length > 1)
            {
                try
                {
                    System.Windows.Forms.Keys k = (System.Windows.Forms.Keys)Enum.Parse(typeof(System.Windows.Forms.Keys), Keys[Keys.Length - 1]);
                    //输入法HotKey
                    mg.GetMessageHotkeyId = GlobalAddAtom("LiveChat.Client.ServiceMainWindow.GetMessage");
                    // RegisterHotKey returns false when another program already holds the
                    // combination, and that result is stored in mg.HotkeyRegistered.
                    mg.HotkeyRegistered = RegisterHotKey(new WindowInteropHelper(this).Handle, mg.GetMessageHotkeyId, m_Mod, k);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Message hook added in CustomWindow_Loaded; it turns WM_HOTKEY into the message and
        /// screen-snap actions.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            try
            {
                if (msg == WM_HOTKEY)
                {
                    // wParam is the id passed to RegisterHotKey, so it is compared with the ids
                    // stored on mg.
                    if (wParam.ToInt32() == mg.GetMessageHotkeyId)
                    {
                        GetMessageShowWindow();
                        handled = true;
                    }
                    if (wParam.ToInt32() == mg.ScreenSnapHotkeyId)
                    {
                        ScreenSnap();
                        handled = true;
                    }

                }
                // Zero is returned in every case; handled is set only for a matched hotkey, so
                // other messages go on to normal processing.
                return IntPtr.Zero;
            }
            catch
            {
                return IntPtr.Zero;
            }
        }

        #endregion

        #region 截屏功能

        /// <summary>
        /// Raises OnScreenSnap, whose handler starts the screen clip through mg.
        /// </summary>
        private void ScreenSnap()
        {
            if (OnScreenSnap != null)
            {
                OnScreenSnap(this, new DefaultEventArgs());
            }
        }
        #endregion
        /// <summary>
        /// Adds WndProc as a hook on the window's HwndSource; WM_HOTKEY messages reach the window
        /// only once this hook is in place.
        /// </summary>
        private void CustomWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.SourceInitialized += new EventHandler(ServiceMainWindow_SourceInitialized);
                HwndSource source = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
                source.AddHook(new HwndSourceHook(WndProc));
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "CustomWindow_Loaded");
                System.Windows.Forms.MessageBox.Show(GetDynamicString("Error_InitControl"));
            }
        }

        /// <summary>
        /// Shows and activates the window and restores it if minimized; used before acting on
        /// bubble clicks and the quit dialog.
        /// </summary>
        private void ShowWindow()
        {
            Show();
            Activate();
            if (WindowState == WindowState.Minimized)
            {
                WindowState = WindowState.Normal;
            }
        }

        /// <summary>
        /// Same as ShowWindow, then raises OnServiceMainWindow, which calls mg.GetTabControl.
        /// </summary>
        private void GetMessageShowWindow()
        {
            Show();
            Activate();
            if (WindowState == WindowState.Minimized)
            {
                WindowState = WindowState.Normal;
            }
            if (OnServiceMainWindow != null)
            {
                OnServiceMainWindow(this, new DefaultEventArgs());
            }
        }

        /// <summary>
        /// Opens the chat cell for a visitor id taken from a message bubble. It needs the visitor,
        /// an open chat session from MyChatVisitorLists, and mg.
        /// </summary>
        private void ShowCell(Guid id)
        {
            if (id != Guid.Empty)//客服上线测试气泡使用id=0
            {
                if (mg != null)
                {
                    Guid visitorid = id;
                    Guid chatsessionid = Guid.Empty;
                    TestVisitor visitor = LCUser.FindVisitorById(visitorid);
                    // The session id is looked up only for visitors in LCUser.MyChatVisitorLists;
                    // for others it stays empty and nothing happens.
                    if (LCUser.MyChatVisitorLists.ContainsKey(visitorid))
                    {
                        chatsessionid = mg.GetChatSessionId(visitorid);
                    }
                    if (chatsessionid != Guid.Empty && visitor != null)
                    {
                        // A cell in CellWindowsDict is brought into the layout at position
                        // cellwindowscount + 1; a hidden cell only shows the chat list grid.
                        if (mg.CellWindowsDict.ContainsKey(chatsessionid))
                        {
                            ShowWindow();
                            mg.ShowChatListGrid();
                            mg.UpdateChatWindowsLayout(visitor, chatsessionid, mg.cellwindowscount + 1);
                        }
                        else if (mg.HiddenCellWindowsDict.ContainsKey(chatsessionid))
                        {
                            ShowWindow();
                            mg.ShowChatListGrid();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles a click on a chat request. An id no longer in VisitorChatRequestList has already
        /// been dealt with, so the view just switches to that visitor's chat.
        /// </summary>
        private void ShowNewChat(Guid id)
        {
            if (id != Guid.Empty)
            {
                if (mg != null)
                {
                    if (!LCUser.VisitorChatRequestList.ContainsKey(id))
                    {
                        mg.SwitchToVisitorChat(id);
                        return;
                    }
                    else
                    {
                        // When CheckAllowStartChat fails, the user sees the
                        // over-maximum-connections warning and nothing is accepted.
                        if (!mg.CheckAllowStartChat())
                        {
                            mg.ShowAlertBox(mg.GetDynamicString("Exception_StartChatOverMaxConn"), mg.GetDynamicString("Exception_StartChatOverMaxConn_Desc"), AlertType.Warning);
                        }
                        else
                        {
                            // Acceptance happens here only when auto-accept is off; with
                            // auto-accept on, this path only shows the chat list.
                            if (!mg.GetUserAutoAcceptRequest)
                            {
                                Guid visitorid = id;
                                Guid chatsessionid = Guid.Empty;
                                TestVisitor visitor = LCUser.FindVisitorById(visitorid);
                                if (LCUser.VisitorChatRequestList.ContainsKey(visitorid))
                                {
                                    chatsessionid = LCUser.VisitorChatRequestList[visitorid];
                                }
                                if (chatsessionid != Guid.Empty && visitor != null)
                                {
                                    // AcceptChatRequest runs on a new thread and gets the chat id
                                    // from VisitorChatIDList, or the session Guid as a string when
                                    // there is no mapping.
                                    new Thread(new ThreadStart(delegate()
                                    {
                                        mg.AcceptChatRequest(visitor, chatsessionid, LCUser.VisitorChatIDList.ContainsKey(chatsessionid) ? LCUser.VisitorChatIDList[chatsessionid] : chatsessionid.ToString());
                                    })).Start();
                                    // The request is removed right away on the calling thread, so
                                    // a second click takes the switch-to-chat branch instead of
                                    // accepting again.
                                    LCUser.VisitorChatRequestList.Remove(visitorid);
                                }
                            }
                        }
                    }
                    // Every path that did not return above ends by showing the chat list grid.
                    mg.ShowChatListGrid();
                }
            }
        }
        /// <summary>
        /// Makes the cell whose _winNO equals the Alt digit current, first among the shown cells,
        /// then among the hidden ones.
        /// </summary>
        private void SwitchCurrentCell(int hotkeyno)
        {
            if (mg != null)
            {
                foreach (LCCellChatWinDow chatwin in mg.CellWindowsList)
                {
                    if (chatwin._winNO == hotkeyno)
                    {
                        mg.CurrentCellWindow = chatwin;
                        mg.SwitchCurrent();
                        mg.UpdateCurrentVisitorInfo(chatwin.Visitor);
                        break;
                    }
                }
                // The hidden list is searched even when a shown cell matched; a hidden match is
                // also laid out at position cellwindowscount + 1.
                foreach (LCCellChatWinDow chatwin in mg.HiddenCellWindowsList)
                {
                    if (chatwin._winNO == hotkeyno)
                    {
                        mg.CurrentCellWindow = chatwin;
                        mg.SwitchCurrent();
                        mg.UpdateChatWindowsLayout(chatwin.Visitor, chatwin.winid, mg.cellwindowscount + 1);
                        mg.UpdateCurrentVisitorInfo(chatwin.Visitor);
                        break;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Starts or stops the tray flash and records the state in LCUser.NotifyIconFlash, which
        /// the timer and the tray click handler read. Stopping also puts the status icon back.
        /// </summary>
        private void SetNotifyIconFlash(bool isFlash)
        {
            try
            {
                LCUser.NotifyIconFlash = isFlash;
                if (isFlash)//要闪动
                {
                    // The timer is built once and reused; starting it again while running has no
                    // further effect.
                    if (NotifyIconTimer == null)
                    {
                        NotifyIconTimer = new System.Timers.Timer();
                        NotifyIconTimer.Interval = 1000;
                        NotifyIconTimer.Elapsed += new ElapsedEventHandler(NotifyIconTimer_Elapsed);
                    }
                    NotifyIconTimer.Start();
                }
                else//要消失
                {
                    if (NotifyIconTimer != null)
                    {
                        NotifyIconTimer.Stop();
                    }
                    SetNotifyIcon(false);
                }
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "SetNotifyIconFlash");
            }

        }

        /// <summary>
        /// A click on a flashing tray icon opens the window on the chat list and stops the flash; a
        /// click on a still icon does nothing.
        /// </summary>
        private void NotifyIcon_MouseClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (LCUser.NotifyIconFlash)
                {
                    ShowWindow();
                    mg.ShowChatListGrid();
                    LCUser.NotifyIconFlash = false;
                    SetNotifyIconFlash(false);
                }
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "NotifyIcon_MouseClick");
            }
        }

        /// <summary>
        /// Each second while flashing, swaps between the flash icon and the status icon; the timer
        /// is stopped while the swap is queued.
        /// </summary>
        void NotifyIconTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (LCUser.NotifyIconFlash)
            {
                NotifyIconTimer.Stop();
                SetNotifyIcon(!isNotifyIcon);
                NotifyIconTimer.Start();
            }
        }

        /// <summary>
        /// Sets the tray icon on the UI thread and records which one is shown, so the flash timer
        /// can swap to the other on its next tick.
        /// </summary>
        private void SetNotifyIcon(bool isNotify)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(delegate
            {
                try
                {
                    isNotifyIcon = isNotify;
                    if (isNotify)
                    {
                        // The flash icon is a fixed resource; when flashing stops, the icon
                        // returns to currentNotifyIconSource, the last status icon.
                        NotifyIcon.Icon = new BitmapImage(new Uri("pack://application:,,,/LiveChat;component/Resources/hi.ico", UriKind.RelativeOrAbsolute));
                    }
                    else
                    {
                        NotifyIcon.Icon = currentNotifyIconSource;
                    }
                }
                catch (Exception ex)
                {
                    UserErrorLog.Log(ex, "SetNotifyIcon");
                }
            }));
        }
    }
}
