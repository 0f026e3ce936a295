/*
 * Hosts an administration screen as a WPF UserControl with tab pages for groups, users, knowledge
 * base, system log, system settings and help, creating each page the first time its tab is
 * selected. Data comes from a SOAP client created lazily from LCUser.WebRoot: replies are mostly
 * XML strings deserialized into DataSets or setting objects, cached on shared LCUser members and
 * bound to the child pages. Push notifications from UserMessageProcessor patch those cached
 * tables, and the handlers that touch pages queue their work on the Dispatcher. Startup runs in
 * order: the constructor subscribes to notifications and starts a one-second timer. Receiving the
 * web root then triggers Init, which loads settings, queues the group page load and raises
 * WindowLoaded. A small popup menu switches the client language and refreshes every page that has
 * been created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using LiveChat.CustomControls;
using LiveChat.Entities;
using System.Threading;
using System.Data;
using System.Web;
using System.ServiceModel;
using LiveChat.UserControls.LCUserService;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
namespace LiveChat.UserControls
{
    public partial class LCAdminMainGrid : UserControl
    {
        /// <summary>
        /// Minute value of LCUser.curWinSystemDateTime at which the last activation was sent. -1
        /// means nothing has been sent yet or the last send failed, so the next timer tick sends
        /// again.
        /// </summary>
        private int LastActivate = -1;
        /// <summary>
        /// Receives the data part of a ReturnSystemLog reply when the server marks it as XML;
        /// ProcessASYNCMessage writes it through strXmlPath.
        /// </summary>
        private string strXml = "";
        /// <summary>
        /// Plain accessor with no checks. An unfiltered export sets it before
        /// Get_SystemLogDataForExport returns; a filtered export sets it later, from the
        /// dispatcher.
        /// </summary>
        public string strXmlPath
        {
            get { return strXml; }
            set { strXml = value; }
        }

        /// <summary>
        /// Child pages stay null until their tab is first selected, when GetGroupManage,
        /// GetUserManage and the other GetXxx methods build them. Handlers that bind to a page need
        /// it to exist.
        /// </summary>
        public LCAdminGroupManage GroupManage;
        public LCAdminUserManage UserManage;
        public LCAdminSystemSetting SystemSetting;
        public LCAdminKnowledgeBase KnowledgeBase;
        public LCAdminSystemLog SystemLog;
        public LCAdminSystemLogExport SystemLogExport;
        /// <summary>
        /// Set by each GetXxx method. The values do not match tabControl1 indexes for the middle
        /// tabs: the knowledge base is 3 here but tab 2, the system log is 4 but tab 3, and
        /// settings is 2 but tab 4.
        /// </summary>
        public int CurrentSelected = 0;
        /// <summary>
        /// When true, the next display of the group page fetches groups from the service.
        /// GetGroupManage clears it once the cache is non-null and sets it again if the fetch
        /// throws.
        /// </summary>
        public bool GetGroupData = true;
        /// <summary>
        /// Same role for the user page: GetUserManage clears it after LC_GetUsers returns and sets
        /// it again if LC_GetUsers throws, so the next visit retries.
        /// </summary>
        public bool GetUserData = true;

        #region 事件

        #region WindowLoaded
        /// <summary>
        /// Raised at the end of Init with IsSuccess, which is true only when the web root passed
        /// validation.
        /// </summary>
        public event DefaultEvent WindowLoaded;//窗口加载事件
        #endregion

        /// <summary>
        /// Carries progress text such as loading-stage messages; ShowLoadingMesasge raises it only
        /// when a handler is attached.
        /// </summary>
        public event DefaultEvent OnLoadingMessage;//窗口消息事件
        /// <summary>
        /// Raised from the menu bar's logout click after the timer has been stopped.
        /// </summary>
        public event DefaultEvent OnLogout;//退出事件
        /// <summary>
        /// Raised from the menu bar's quit click; if nothing is attached, the quit handler ends the
        /// process instead.
        /// </summary>
        public event DefaultEvent OnQuit;//退出事件
        public event DefaultEvent OnChangeLanguage;//更改语言事件
        /// <summary>
        /// Raised when UserMessageProcessor reports that the server dropped the connection, with a
        /// localized message.
        /// </summary>
        public event DefaultEvent OnServerDisconnect;//服务器断开连接

        #region System.Timers.Timer sysTimeRefresh
        /// <summary>
        /// Fires on a thread-pool thread. Its handler stops it on entry and restarts it on exit, so
        /// two ticks never run at once, and it leaves it stopped once the service has expired.
        /// </summary>
        System.Timers.Timer sysTimeRefresh;
        #endregion
        #endregion 事件

        #region CustomWindow
        /// <summary>
        /// Owner window for alert boxes. When non-null it replaces a null window argument in
        /// ShowAlertBox.
        /// </summary>
        public CustomWindow ParentWindow;
        #endregion

        #region 客户端连接Service

        /// <summary>
        /// Backing field for the LCService property. Methods that test LCService for null and then
        /// call m_LCService rely on the property having filled this field.
        /// </summary>
        LiveChatServiceSoapClient m_LCService = null;

        #endregion

        #region 帮助页面
        /// <summary>
        /// Created once by GetHelp.
        /// </summary>
        LCAdminHelpPage HelpPage;
        #endregion

        #region 弹出框线程
        /// <summary>
        /// Worker thread started by ShowMessageBox; DoShow aborts it if it is still alive.
        /// </summary>
        Thread t = null;
        #endregion

        #region 省CPC地图
        /// <summary>
        /// Filled on first read of LocationChina by InitCPC. It stays null if loading fails, and
        /// each later read then tries to load again.
        /// </summary>
        private Dictionary<string, string[]> Location_China = null;
        /// <summary>
        /// Lazy accessor. It can still return null when InitCPC fails, so callers must check the
        /// result.
        /// </summary>
        public Dictionary<string, string[]> LocationChina
        {
            get
            {
                if (Location_China == null)
                {
                    InitCPC();
                }
                return Location_China;
            }
        }
        #endregion


        #region 构造函数
        /// <summary>
        /// The whole body sits in one try, so any failure is only logged and leaves the control
        /// partly set up. For example, the timer may not be started and IsMainFormReady may stay
        /// unset.
        /// </summary>
        public LCAdminMainGrid(CustomWindow parent)
        {
            try
            {
                // Language setup is called before InitializeComponent, which creates the XAML
                // elements.
                InitLanguage();
                InitializeComponent();
                ParentWindow = parent;

                // Looks up the localized loading text through LCUserLanguage and hands it to
                // ShowLoadingMesasge.
                ShowLoadingMesasge(GetDynamicString("Loading_Window"));

                // The menu bar is initialised first and then given a back reference to this grid.
                MenuBar1.Init();
                MenuBar1.MainGrid = this;

                // Logout and quit from the menu bar both stop the timer before handing off to this
                // control's own events.
                MenuBar1.OnLogoutClick += new DefaultEvent(MenuBar1_OnLogoutClick);
                MenuBar1.OnQuitClick += new DefaultEvent(MenuBar1_OnQuitClick);

                // Server notifications: the web root reply starts the data load through Init; the
                // others patch the cached user and group tables or show result alerts.
                UserMessageProcessor.OnDisconnectedServer += new MessageEvent(UserMessageProcessor_OnDisconnectedServer);
                UserMessageProcessor.OnReceivedWebRoot += new MessageEvent(UserMessageProcessor_OnReceivedWebRoot);
                UserMessageProcessor.OnDeleteGroup += new DeleteGroupEvent(UserMessageProcessor_OnDeleteGroup);
                UserMessageProcessor.OnSetDefaultGroup += new DefaultEvent(UserMessageProcessor_OnSetDefaultGroup);
                UserMessageProcessor.OnUserEvent += new UserEvent(UserMessageProcessor_OnUserEvent);
                UserMessageProcessor.OnKnowledgeOperate += new DefaultEvent(UserMessageProcessor_OnKnowledgeOperate);
                UserMessageProcessor.OnServiceConnected += new ServiceConnectedEvent(UserMessageProcessor_OnServiceConnected);
                UserMessageProcessor.OnServiceLogout += new ServiceLogoutEvent(UserMessageProcessor_OnServiceLogout);
                UserMessageProcessor.OnLogoutService += new UserEvent(UserMessageProcessor_OnLogoutService);

                #region sysTimeRefresh
                // One-second tick used for the expiry check and the once-per-minute activation.
                sysTimeRefresh = new System.Timers.Timer();
                sysTimeRefresh.Interval = 1000;
                sysTimeRefresh.Elapsed += new System.Timers.ElapsedEventHandler(sysTimeRefresh_Elapsed);
                sysTimeRefresh.Start();
                #endregion

                // Set only if every earlier step succeeded, because an exception jumps straight to
                // the catch.
                LCUser.IsMainFormReady = true;

                // Builds the language popup and applies the current LCUser.ClientLanugage without
                // sending it to the server.
                LoadStatusButtonMenu("LangMenu");

            }
            catch (Exception ex)
            {
                // Failures are logged, not rethrown, so the caller always gets an instance.
                UserErrorLog.Log(ex, "LCAdminMainGrid 构造函数");
            }
        }
        #endregion 构造函数

        #region Eventprocess


        /// <summary>
        /// 服务注销通知，修改列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void UserMessageProcessor_OnLogoutService(object sender, UserEventArgs e)
        {
            // Uses TargetAutoUserId, while the service-logout notification uses MyId. This path
            // marks the user offline but does not refresh the user page.
            ServiceLogout(e.TargetAutoUserId);
        }

        /// <summary>
        /// 服务登录通知，修改列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void UserMessageProcessor_OnServiceConnected(object sender, DefaultEventArgs e)
        {
            // Marks the user's cached rows as online; e.IsSuccess is handed to ServiceLogon along
            // with the id.
            ServiceLogon(e.MyId, e.IsSuccess);

            //States
            if (UserManage != null)
            {
                // UserManage is null until the user tab has been opened, so the refresh is skipped
                // before then.
                UserManage.RefreshInfo();
            }
        }

        /// <summary>
        /// 服务登出通知，修改列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void UserMessageProcessor_OnServiceLogout(object sender, DefaultEventArgs e)
        {
            // Marks the user's cached rows as offline, then refreshes the user page if it exists.
            ServiceLogout(e.MyId);
            //States
            if (UserManage != null)
            {
                UserManage.RefreshInfo();
            }
        }

        /// <summary>
        /// Sets LogonStatus to 0 on each cached user row whose AutoUserId matches. The filter
        /// compares the id as a quoted literal, for example AutoUserId='42'.
        /// </summary>
        private void ServiceLogout(int serviceid)
        {
            // Returns without any change when the user cache is missing, has no tables or has no
            // rows.
            if (LCUser.AdminUserDataSet == null || LCUser.AdminUserDataSet.Tables.Count == 0 || LCUser.AdminUserDataSet.Tables[0].Rows.Count == 0) return;
            DataRow[] drs = LCUser.AdminUserDataSet.Tables[0].Select("AutoUserId='" + serviceid.ToString() + "'");
            if (drs == null) return;
            foreach (DataRow dr in drs)
            {
                dr["LogonStatus"] = 0;
            }
        }

        /// <summary>
        /// Mirror of ServiceLogout that writes LogonStatus 1 on matching rows. It also returns
        /// early on an empty or missing cache.
        /// </summary>
        private void ServiceLogon(int serviceid, bool isinv)
        {
            if (LCUser.AdminUserDataSet == null || LCUser.AdminUserDataSet.Tables.Count == 0 || LCUser.AdminUserDataSet.Tables[0].Rows.Count == 0) return;
            DataRow[] drs = LCUser.AdminUserDataSet.Tables[0].Select("AutoUserId='" + serviceid.ToString() + "'");
            if (drs == null) return;
            foreach (DataRow dr in drs)
            {
                dr["LogonStatus"] = 1;
            }
        }

        /// <summary>
        ///  知识管理操作通知
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void UserMessageProcessor_OnKnowledgeOperate(object sender, DefaultEventArgs e)
        {
            // Passes the notification to ProcessKnowledgeOperate, which shows the result on the UI
            // thread.
            ProcessKnowledgeOperate(e);
        }
        /// <summary>
        /// 用户信息通知
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void UserMessageProcessor_OnUserEvent(object sender, UserEventArgs e)
        {
            // Passes the notification to ProcessUser, which updates the cached row on the UI
            // thread.
            ProcessUser(e);
        }

        /// <summary>
        /// 系统检测
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sysTimeRefresh_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {

            // Stopping first keeps a slow SendActivate from overlapping the next tick; the Start
            // at the end re-arms the timer.
            sysTimeRefresh.Stop();
            // Once the local clock reaches the company's ExpiredDate, a logout alert is raised and
            // the method returns without restarting the timer, so no further checks or activations
            // happen.
            if ((LCUser.CompanyEntity != null) && (LCUser.curWinSystemDateTime >= LCUser.CompanyEntity.ExpiredDate))
            {
                //服务到期
                LCUser.ExecuteAlertLogout(this, new DefaultEventArgs(GetDynamicString("Prompt_ServiceExpired_Now")));
                return;
            }
            try
            {
                // Sends at most once per distinct minute value. For example, after a send at
                // 10:05:20, ticks until 10:05:59 skip, and the tick at 10:06:00 sends and stores
                // 6.
                if (LastActivate == -1 || LastActivate != LCUser.curWinSystemDateTime.Minute)
                {
                    LCUser.SendActivate();
                    LastActivate = LCUser.curWinSystemDateTime.Minute;
                }
            }
            catch (Exception ex)
            {
                // Resetting to -1 makes the next tick try the activation again instead of waiting
                // for the minute to change.
                LastActivate = -1;
                UserErrorLog.Log(ex, "sysTimeRefresh_Elapsed");
            }
            // Re-arms the timer after both a successful and a failed activation.
            sysTimeRefresh.Start();
        }
        #region SetDeafult Group
        /// <summary>
        /// Handles the server's reply to a default-group change. MyId above 0 is the new default
        /// group; anything else is a failure alert. The single Select returns the target row
        /// together with every row currently marked default.
        /// </summary>
        void UserMessageProcessor_OnSetDefaultGroup(object sender, DefaultEventArgs e)
        {
            try
            {
                if (e == null) return;
                if (e.MyId > 0)
                {
                    if (LCUser.AdminGroupDataSet != null && LCUser.AdminGroupDataSet.Tables.Count > 0 && LCUser.AdminGroupDataSet.Tables[0].Rows.Count > 0)
                    {
                        // Example: the old default is GroupId 3 and the new one is 7. Rows 3 and 7
                        // come back; row 3 is cleared and row 7 is set.
                        DataRow[] drs = LCUser.AdminGroupDataSet.Tables[0].Select("GroupId='" + e.MyId.ToString() + "' or IsDefault='true'");
                        if (drs != null && drs.Length > 0)
                        {
                            foreach (DataRow dr in drs)
                            {
                                // Compares through ToString().ToLower() so both bool and text
                                // values of "true" match.
                                if (dr["IsDefault"].ToString().ToLower() == "true")
                                {
                                    dr["IsDefault"] = false;
                                }
                                // Runs after the clear in the same pass, so a target that was
                                // already default ends up true again.
                                if (dr["GroupId"].ToString() == e.MyId.ToString())
                                {
                                    dr["IsDefault"] = true;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // The same localized text is used for both the title and the description.
                    ShowAlertBox(GetDynamicString("A_Ex_DefaultFalse"), GetDynamicString("A_Ex_DefaultFalse"), AlertType.Error);
                }

            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "UserMessageProcessor_OnSetDefaultGroup");
            }
        }
        #endregion

        #region delete group 
        /// <summary>
        /// On success the group page is rebound from the existing cache, not re-fetched, and the
        /// user table is fetched again from the service.
        /// </summary>
        void UserMessageProcessor_OnDeleteGroup(object sender, DeleteGroupEventArgs e)
        {
            try
            {
                if (e == null) return;
                if (e.Result)
                {
                    Bind_GroupData(0);
                    LC_GetUsers();
                 }
                else
                {
                    // The failure text joins two localized fragments with the group id and the
                    // server's message; it is built twice for title and description.
                    ShowAlertBox(GetDynamicString("A_Ex_DeleteGroup") + e.ID.ToString() + GetDynamicString("A_Ex_BackToResults") + e.Message, GetDynamicString("A_Ex_DeleteGroup") + e.ID.ToString() + GetDynamicString("A_Ex_BackToResults") + e.Message, AlertType.Error);
                }
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "UserMessageProcessor_OnDeleteGroup");
            }
        }
        #endregion

        /// <summary>
        /// Stops the timer first. With no OnQuit handler attached, Environment.Exit(0) ends the
        /// process at once.
        /// </summary>
        void MenuBar1_OnQuitClick(object sender, DefaultEventArgs e)
        {

            sysTimeRefresh.Stop();
            if (OnQuit != null)
            {
                OnQuit(sender, e);
            }
            else
            {
                Environment.Exit(0);
            }

        }

        #region MenuBar1 事件
        /// <summary>
        /// Stops the timer even when no OnLogout handler is attached, so activations stop either
        /// way.
        /// </summary>
        void MenuBar1_OnLogoutClick(object sender, DefaultEventArgs e)
        {

            sysTimeRefresh.Stop();
            if (OnLogout != null)
            {
                OnLogout(sender, e);
            }
        }




        #endregion 菜单栏

        /// <summary>
        /// 发送登录等待信息
        /// </summary>
        /// <param name="message"></param>
        private void ShowLoadingMesasge(string message)
        {
            // No handler means the message is dropped.
            if (OnLoadingMessage != null)
            {
                OnLoadingMessage(this, new DefaultEventArgs(message));
            }
        }

        #region Receive NetMessage

        /// <summary>
        /// 收到服务地址
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void UserMessageProcessor_OnReceivedWebRoot(object sender, MessageEventArgs e)
        {
            // Init runs on whichever thread raised this notification and blocks it, including a
            // one-second sleep.
            ShowLoadingMesasge(GetDynamicString("A_LoadData"));
            Init();
        }

        /// <summary>
        /// 服务器通知断开连接
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void UserMessageProcessor_OnDisconnectedServer(object sender, MessageEventArgs e)
        {
            // Only forwards the notification; this control does not stop its timer here.
            if (OnServerDisconnect != null)
            {
                OnServerDisconnect(this, new DefaultEventArgs(GetDynamicString("A_ServerDisconnected")));
            }
        }
        #endregion 接收消息
        #endregion Eventprocess

        #region 初始界面，获取数据
        /// <summary>
        /// Loads the startup data and reports the result through WindowLoaded. It always reaches
        /// the completion message and IsMainFormOpened, even when the web root check fails.
        /// </summary>
        private void Init()
        {
            try
            {
                bool IsSuccess = false;

                // Anything shorter than five characters counts as missing, for example "" or
                // "http". A null WebRoot throws on .Length, and the catch below logs it, so
                // WindowLoaded is not raised.
                if (LCUser.WebRoot == "" || LCUser.WebRoot.Length < 5)
                {
                    ShowAlertBox(GetDynamicString("A_GetPathFail"), GetDynamicString("A_GetPathFail"), AlertType.Error);
                }
                else
                {
                    IsSuccess = true;
                    ShowLoadingMesasge(GetDynamicString("A_LoadSystemData"));
                    GetAllSetting();
                    ShowLoadingMesasge(GetDynamicString("A_LoadWindowData"));
                    // GetGroupManage only queues the group page load on the Dispatcher, so it may
                    // still be pending when WindowLoaded fires.
                    GetGroupManage();
                }
                ShowLoadingMesasge(GetDynamicString("A_Complete"));
                // Blocks the calling thread for one second between the completion message and
                // WindowLoaded.
                Thread.Sleep(1000);
                if (WindowLoaded != null)
                {
                    WindowLoaded(this, new DefaultEventArgs(IsSuccess));
                }

                // Marks the main form as open after WindowLoaded handlers have run.
                LCUser.IsMainFormOpened = true;

            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "Init");
            }
        }

        /// <summary>
        /// 获取所有系统配置信息
        /// </summary>
        private void GetAllSetting()
        {
            // Each fetch has its own try, so one failure shows its alert and the remaining fetches
            // still run. Order: company, system settings, page settings, defaults, then word, IP
            // and news lists.
            try
            {
                // Also shows an expiry warning when the company has seven days or less left.
                LC_GetCompany();
            }
            catch (Exception ex)
            {
                ShowAlertBox("LCAdminMainGrid", "GetAllSetting", GetDynamicString("A_GetCompanyInofFail"), GetDynamicString("A_GetCompanyInofFail"), ex, AlertType.Error);
            }

            try
            {
                LC_GetSetting();
            }
            catch (Exception ex)
            {
                ShowAlertBox("LCAdminMainGrid", "GetAllSetting", GetDynamicString("A_GetSysSetInfoFail"), GetDynamicString("A_GetSysSetInfoFail"), ex, AlertType.Error);
            }

            try
            {
                LC_GetPageSetting();
            }
            catch (Exception ex)
            {
                ShowAlertBox("LCAdminMainGrid", "GetAllSetting", GetDynamicString("A_GetPageSetInfoFail"), GetDynamicString("A_GetPageSetInfoFail"), ex, AlertType.Error);
            }

            try
            {
                LC_GetDefaultSetting();
            }
            catch (Exception ex)
            {
                ShowAlertBox("LCAdminMainGrid", "GetAllSetting", GetDynamicString("A_GetDefaultInfoFail"), GetDynamicString("A_GetDefaultInfoFail"), ex, AlertType.Error);
            }

            // These three share one try, but each catches its own errors internally and only logs
            // them.
            try
            {
                LC_GetRejectedWords();
                LC_GetRejectedIPs();
                LC_GetCompanyNews();
            }
            catch (Exception ex)
            {
                ShowAlertBox("LCAdminMainGrid", "GetAllSetting", GetDynamicString("A_GetDataFail"), GetDynamicString("A_GetDataFail"), ex, AlertType.Error);
            }

        }
        #endregion 初始界面，获取数据

        #region 服务器接口 调用

        #region LC_UpdateKnowledge
        /// <summary>
        /// 审核知识
        /// </summary>
        /// <param name="knowledgeid"></param>
        /// <param name="blnUpdate">true审核，false取消审核</param>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool LC_UpdateKnowledge(int knowledgeid, bool blnUpdate, out string message)
        {
            // Returns the service's bool. With no client it returns false with a localized
            // message; an exception returns false with the exception text.
            message = "";
            try
            {
                if (LCService == null)
                {
                    message = GetDynamicString("A_InitFail"); return false;
                }
                else
                {
                    return m_LCService.LC_ServiceUpdateKnowledge(LCUser.AuthCode, LCUser.CompanyId, LCUser.AutoUserId, knowledgeid, blnUpdate);
                }
            }
            catch (Exception ex)
            {
                message = ex.Message; return false;
            }
        }
        #endregion

        #region LC_SaveKnowledgeOperation
        /// <summary>
        /// 添加或编辑知识
        /// </summary>
        /// <param name="myclass"></param>
        /// <param name="message"></param>
        /// <param name="operation"></param>
        /// <returns></returns>
        public bool LC_SaveKnowledgeOperation(KnowledgeClass myclass, out string message,
            out string operation)
        {
            // Sends the knowledge item as a serialized string. On success it refreshes the
            // knowledge page: a search result view re-runs the search, otherwise the current
            // directory is reloaded.
            message = "";
            operation = "";
            try
            {
                if (LCService == null)
                {
                    message = GetDynamicString("A_InitFail"); return false;
                }
                else
                {
                    string strmessage = "";
                    bool blnResult = m_LCService.LC_ServiceSubmitKnowledge(out strmessage,
                        out operation, LCUser.AuthCode, LCUser.CompanyId, LCUser.AutoUserId,
                        Serializer.ConvertToString(myclass));
                    message = strmessage;
                    if (blnResult)
                    {
                        // KnowledgeBase must already exist, which GetKnowledgeBase ensures once
                        // the knowledge tab has been shown.
                        if (KnowledgeBase.IsSearch)
                        {
                            KnowledgeBase.Get_KnowledgeSearchData();
                        }
                        else
                        {
                            int node = 0;
                            int efpage = 0;
                            // Chooses what to highlight after reload. MyId 12 on a directory gives
                            // node 12 and efpage 0; MyId 12 on an item gives node 0 and efpage 12;
                            // a MyId of 0 or less leaves both 0.
                            if (myclass.MyId > 0)
                            {
                                if (myclass.IsDirectory)
                                {
                                    node = myclass.MyId;
                                }
                                else
                                {
                                    efpage = myclass.MyId;
                                }
                            }
                            // Refreshes the unchecked count before reloading the directory
                            // contents.
                            KnowledgeBase.GetUncheckCount();
                            KnowledgeBase.Get_KnowledgeData(KnowledgeBase.CurrentDirectoryId, node, efpage);
                        }
                    }
                    // On failure, message holds the server text and operation whatever the service
                    // returned.
                    return blnResult;
                }
            }
            catch (Exception ex)
            {
                message = ex.Message; return false;
            }
        }
        #endregion

        #region LC_GetKnowledge

        /// <summary>
        /// Fetches knowledge rows and binds them straight to the knowledge page. seleDir and
        /// seleItem are accepted but not forwarded to the service.
        /// </summary>
        public void LC_GetKnowledge(int companyid, int userid, int directoryid, bool isSearch,
            DateTime startdate, DateTime enddate, string filter, string keyword,
            int seleDir, int seleItem)
        {
            try
            {
                if (this.LCService == null) return;

                string strxmlNode = this.LCService.LC_GetKnowledge(LCUser.AuthCode, companyid,
                    userid, directoryid, isSearch, startdate, enddate, filter, keyword);
                DataSet ds_node = Serializer.ConvertToObject(strxmlNode, typeof(DataSet)) as DataSet;
                 this.KnowledgeBase.BindData(ds_node);
            }
            catch (Exception ex)
            {
                // Chooses the alert by text: a message containing the SqlException type name gets
                // the SQL search alert, any other failure the generic data alert.
                if (ex.Message.IndexOf("System.Data.SqlClient.SqlException") > -1)
                {
                    ShowAlertBox("LCAdminMainGrid", "LC_GetKnowledge", GetDynamicString("Error_SQLDataSearch"),
                        GetDynamicString("Error_SQLDataSearch_Desc"), ex, AlertType.Error);
                }
                else
                {
                    ShowAlertBox("LCAdminMainGrid", "LC_GetKnowledge", GetDynamicString("Error_KnowManage_GetData"),
                        GetDynamicString("Error_KnowManage_GetData_Desc"), ex, AlertType.Error);
                }
            }
        }

        //页面调用
        public DataSet LC_GetKnowledgeData(int companyid, int userid, int directoryid, bool isSearch,
            DateTime startdate, DateTime enddate, string filter, string keyword, int seleDir,
            int seleItem)
        {
            try
            {
                if (this.LCService == null) return null;
                string strxmlNode = this.LCService.LC_GetKnowledge(LCUser.AuthCode, companyid,
                    userid, directoryid, isSearch, startdate, enddate, filter, keyword);

                DataSet ds_node = Serializer.ConvertToObject(strxmlNode, typeof(DataSet)) as DataSet;
                return ds_node;
            }
            catch (Exception ex)
            {

                ShowAlertBox("LCAdminMainGrid", "LC_GetKnowledge", GetDynamicString("Error_KnowManage_GetData"),
                    GetDynamicString("Error_KnowManage_GetData_Desc"), ex, AlertType.Error);
                return null;
            }
        }

        #endregion

        #region LC_GetSystemLog


        /// <summary>
        /// With forExport the reply is a tagged message handed to ProcessASYNCMessage; otherwise it
        /// is a serialized DataSet bound to the log page. Exceptions show an alert and are then
        /// rethrown to the caller.
        /// </summary>
        public void LC_GetSystemLog(int companyid, int userid, bool forExport, int pagesize,
            int currentpage, DateTime startdate, DateTime enddate, string filter, string keyword)
        {
            try
            {
                if (LCService != null)
                {
                    string strResult = LCService.LC_GetSystemLog(LCUser.AuthCode, companyid,
                        userid, forExport, pagesize, currentpage, startdate, enddate, filter, keyword);

                        if (forExport)
                        {
                            ProcessASYNCMessage(strResult);
                        }
                        else
                        {

                        DataSet ds_node = Serializer.ConvertToObject(strResult, typeof(DataSet)) as DataSet;
                            SystemLog.BindData(ds_node);

                        }

                }

            }
            catch (Exception ex)
            {
                ShowAlertBox("LCAdminMainGrid", "LC_GetKnowledge", GetDynamicString("Error_SystemLog_GetData"), GetDynamicString("Error_SystemLog_GetData_Desc"), ex, AlertType.Error);
                // LC_GetSystemLogSearchData catches and logs this rethrow;
                // Get_SystemLogDataForExport's unfiltered path passes it on to its own caller.
                throw ex;
            }


        }

        /// <summary>
        /// 处理异步返回的消息
        /// </summary>
        /// <param name="mess"></param>
        private void ProcessASYNCMessage(string mess)
        {
            // Expected reply: code, result flag, XML flag and data, separated by
            // MessageClass.MessageSplitTag. Input without the tag, or with any code other than
            // ReturnSystemLog, is ignored.
            string[] Messages;
            if (mess.IndexOf(MessageClass.MessageSplitTag) > -1)
            {
                Messages = mess.Split(new string[] { MessageClass.MessageSplitTag }, StringSplitOptions.None);
                string code = Messages[0].ToString();
                switch (code)
                {
                    #region ReturnSystemLog
                    case "ReturnSystemLog":
                        // The second split is capped at four parts, so any further split tags stay
                        // inside the data field.
                        Messages = mess.Split(new string[] { MessageClass.MessageSplitTag }, 4, StringSplitOptions.None);
                        // bool.Parse accepts only true or false, in any letter case; any other
                        // text throws to the caller.
                        bool result = bool.Parse(Messages[1]);
                        bool isXml = bool.Parse(Messages[2]);
                        string data = Messages[3].ToString();
                        // Cuts the data at the first MessageClass.MessageEnd. For example,
                        // "ReturnSystemLog<tag>True<tag>False<tag>X<end>" gives result true, isXml
                        // false and data X, which is then deserialized and bound.
                        Messages = data.Split(new string[] { MessageClass.MessageEnd }, StringSplitOptions.None);
                        data = Messages[0].ToString();

                        if (result)
                        {
                            if (isXml)
                            {
                                // XML data is stored for the export path instead of being bound to
                                // the grid.
                                strXmlPath = data;
                            }
                            else
                            {
                                DataSet ds_node = Serializer.ConvertToObject(data, typeof(DataSet)) as DataSet;
                                SystemLog.BindData(ds_node);
                            }
                        }
                        break;
                    #endregion
                }
            }

        }

        #region delegate LC_GetSystemLogSearchData
        /// <summary>
        /// Signature matches Get_SystemLogDataForExport.
        /// </summary>
        private delegate void DelegateGetForExport(bool iSsearch, int pagesize, int currentpage);
        #endregion

        /// <summary>
        /// Builds a log query from the system log page's controls, so it must run on the UI thread.
        /// A culture-aware keyword lookup runs first, then the date range is checked, and
        /// LC_GetSystemLog does the actual query.
        /// </summary>
        public void LC_GetSystemLogSearchData(int pagesize, int currentpage, bool isdownload)
        {
            try
            {
                // The current thread's culture is passed to the keyword lookups.
                System.Globalization.CultureInfo ci = System.Threading.Thread.CurrentThread.CurrentCulture;

                string oldKeyword = SystemLog.Tb_KeyWord.Text.Trim();
                string keyword = SystemLog.Tb_KeyWord.Text.Trim();
                // Throws if nothing is selected in the search type box; the catch below logs it.
                string typetag = ((ComboBoxItem)(SystemLog.Cb_SearchType.SelectedItem)).Tag.ToString();
                // The keyword is split on commas for the lookups. The unsplit keyword is what gets
                // sent when no lookup applies.
                string[] keywordsplit = keyword.Split(',');
                switch (typetag)
                {
                    case "Module":
                        if (keyword != "")
                        {
                            // Module, SubModule and Operation searches translate display text into
                            // keys. When no key is found, the grid is cleared and the query still
                            // goes out with the original text.
                            string key = CommonClass.SearchModuleKeyByValue(ci, keywordsplit);
                            if (string.IsNullOrEmpty(key))
                            {
                                SystemLog.BindData(null);
                                keyword = oldKeyword;
                            }
                            else
                            {
                                keyword = key;
                            }
                        }
                        break;
                    case "SubModule":
                        if (keyword != "")
                        {
                            string key = CommonClass.SearchSubModuleKeyByValue(ci, keywordsplit);

                            if (string.IsNullOrEmpty(key))
                            {
                                SystemLog.BindData(null);
                                keyword = oldKeyword;
                            }
                            else
                            {
                                keyword = key;
                            }
                        }
                        break;
                    case "Operation":
                        if (keyword != "")
                        {
                            string key = CommonClass.SearchOperationKeyByValue(ci, keywordsplit);

                            if (string.IsNullOrEmpty(key))
                            {
                                SystemLog.BindData(null);
                                keyword = oldKeyword;
                            }
                            else
                            {
                                keyword = key;
                            }
                        }
                        break;
                    default:
                        break;
                }

                DateTime startdate = new DateTime(1900, 1, 1, 0, 0, 0);
                DateTime enddate = new DateTime(2199, 12, 31, 23, 59, 59);
                // Empty pickers give an open range: DateTime.MinValue.Date for the start and
                // DateTime.MaxValue.Date (9999-12-31 00:00) for the end.
                startdate = SystemLog.DP_From.SelectedDateTime.HasValue ? SystemLog.DP_From.SelectedDateTime.Value : DateTime.MinValue.Date;
                enddate = SystemLog.DP_To.SelectedDateTime.HasValue ? SystemLog.DP_To.SelectedDateTime.Value : DateTime.MaxValue.Date;
                // A start after the end shows an info alert and sends no query.
                if (startdate > enddate)
                {
                    ShowAlertBox(GetDynamicString("Error_KnowManage_DateOrder"),
                        GetDynamicString("Error_KnowManage_DateOrder_Desc"), AlertType.Info);
                    return;
                }
                // The search type tag is sent as the filter, and the keyword passes through
                // CommonClass.TrimSpecialChar3 first.
                LC_GetSystemLog(LCUser.CompanyId, LCUser.AutoUserId, isdownload, pagesize,
                    currentpage, startdate, enddate, typetag, CommonClass
                    .TrimSpecialChar3(keyword));
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "LC_GetSystemLogSearchData");
            }

        }

        /// <summary>
        /// Without a search, export runs at once over the whole date range with no filter. With a
        /// search, the query is queued on the Dispatcher because it reads the page's controls, so
        /// this method returns before strXmlPath is filled.
        /// </summary>
        public void Get_SystemLogDataForExport(bool iSsearch, int pagesize, int currentpage)
        {

            if (iSsearch == false)
            {
                LC_GetSystemLog(LCUser.CompanyId, LCUser.AutoUserId, true, pagesize,
                    currentpage, DateTime.MinValue, DateTime.MaxValue, "", "");
            }

            else
            {
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(delegate()
                {
                    LC_GetSystemLogSearchData(pagesize, currentpage, true);
                }));
            }

        }



        #endregion LC_GetSystemLog

        #region LC_GetGroups
        /// <summary>
        /// 获取坐席组信息
        /// </summary>
        /// <param name="sdgr_gid"></param>
        public void LC_GetGroups(int sdgr_gid)
        {

            // Stores the fetched groups in LCUser.AdminGroupDataSet. A failed fetch shows an alert
            // and still rebinds, showing whatever was cached before.
            if (LCService != null)
            {
                try
                {
                    string strxmlGroup = m_LCService.LC_GetGroups(LCUser.AuthCode, LCUser.CompanyId, LCUser.AutoUserId);
                    LCUser.AdminGroupDataSet = Serializer.ConvertToObject(strxmlGroup, typeof(DataSet)) as DataSet;
                }
                catch (Exception ex)
                {
                    ShowAlertBox("LCAdminMainGrid", "LC_GetGroups", GetDynamicString("A_GetUserListErr"), GetDynamicString("A_GetUserListErr"), ex, AlertType.Error);
                }

                // Runs after both a successful and a failed fetch.
                Bind_GroupData(sdgr_gid);

            }
        }

        /// <summary>
        /// 坐席组信息数据绑定
        /// </summary>
        /// <param name="gid"></param>
        private void Bind_GroupData(int gid)
        {
            // Binds the first table to the group page. GroupManage must exist; gid is not used in
            // the bind.
            if (LCUser.AdminGroupDataSet != null && LCUser.AdminGroupDataSet.Tables.Count > 0)
            {
                GroupManage.BindData(LCUser.AdminGroupDataSet.Tables[0]);
            }
        }
        #endregion

        #region LC_GetUsers
        /// <summary>
        /// 获取坐席组下的坐席信息
        /// </summary>
        public void LC_GetUsers()
        {
            // Has no try, so service or deserialization errors reach the caller. GetUserManage
            // relies on this to keep its reload flag set.
            if (LCService != null)
            {
                string strxml = m_LCService.LC_GetUsers(LCUser.AuthCode, LCUser.CompanyId, LCUser.AutoUserId);
                LCUser.AdminUserDataSet = Serializer.ConvertToObject(strxml, typeof(DataSet)) as DataSet;
                // Rebinds with filtering off.
                Bind_UserData(false, 0, "", 0);
            }
        }

        /// <summary>
        /// 获取坐席组下的坐席信息, 在工具栏上修改设置等不需界面更新的功能调用这个方法
        /// </summary>
        public void LC_GetAdminUserDataSet()
        {
            // Refreshes only the shared cache and leaves the user page as it is.
            if (LCService != null)
            {
                string strxml = m_LCService.LC_GetUsers(LCUser.AuthCode, LCUser.CompanyId, LCUser.AutoUserId);
                LCUser.AdminUserDataSet = Serializer.ConvertToObject(strxml, typeof(DataSet)) as DataSet;
            }
        }

        /// <summary>
        /// Skipped when the user page has not been created or the cache is empty.
        /// </summary>
        private void Bind_UserData(bool filter, int filtertype, string filterstr, int testid)
        {
            if (UserManage != null && LCUser.AdminUserDataSet != null && LCUser.AdminUserDataSet.Tables.Count > 0)
            {
                UserManage.BindData(LCUser.AdminUserDataSet.Tables[0], filter, filtertype, filterstr, testid);
            }
        }
        #endregion

        #region LC_ChangePassWord
        /// <summary>
        /// Returns the service's reply text unchanged, or "" when there is no client.
        /// </summary>
        public string GetChangePassWordInfo(string oldPassword, string newPassword)
        {
            if (LCService != null)
            {
                return m_LCService.LC_ChangePassWord(LCUser.AuthCode, LCUser.CompanyId, LCUser.AutoUserId, oldPassword, newPassword);

            }
            return "";
        }
        #endregion

        #region LC_GetCompanyNews
        /// <summary>
        /// 获取公司公告
        /// </summary>
        private void LC_GetCompanyNews()
        {
            try
            {
                if (LCService != null)
                {
                    string strxmlNews = LCService.LC_GetCompanyNews(LCUser.AuthCode,
                        LCUser.CompanyId, LCUser.AutoUserId);
                    // A null reply, or one of 50 characters or fewer, is stored as an empty
                    // DataSet rather than deserialized.
                    if (strxmlNews != null && strxmlNews.Length > 50)
                    {
                        LCUser.CompanyNews = Serializer.ConvertToObject(strxmlNews, typeof(DataSet)) as DataSet;
                    }
                    else
                    {
                        LCUser.CompanyNews = new DataSet();
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure the previous LCUser.CompanyNews is kept.
                UserErrorLog.Log(ex, "LC_GetCompanyNews");
            }
        }
        #endregion

        #region LC_DeleteCompanyNews
        /// <summary>
        /// 删除公司公告
        /// </summary>
        /// <param name="newsid"></param>
        private bool LC_DeleteCompanyNews(Guid newsid)
        {
            // Returns the service result. With no client or on an exception it returns false.
            try
            {
                if (LCService != null)
                {
                    return LCService.LC_DeleteCompanyNews(LCUser.AuthCode,
                        LCUser.CompanyId, LCUser.AutoUserId, newsid);

                }
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "LC_DeleteCompanyNews");
            }
            return false;
        }
        #endregion

        #region LC_AddOrEditCompanyNews
        /// <summary>
        /// 添加或编辑公司公告
        /// </summary>
        /// <param name="isNew"></param>
        /// <param name="newsid"></param>
        /// <param name="title"></param>
        /// <param name="url"></param>
        private bool LC_AddOrEditCompanyNews(bool isNew, Guid newsid, string title, string url)
        {
            // isNew chooses add or edit on the server. With no client or on an exception it
            // returns false.
            try
            {
                if (LCService != null)
                {
                    return LCService.LC_AddOrEditCompanyNews(LCUser.AuthCode, isNew,
                        LCUser.CompanyId, LCUser.AutoUserId, newsid, title, url);

                }
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "LC_AddOrEditCompanyNews");
            }

            return false;
        }
        #endregion

        #region LC_GetRejectedWords
        /// <summary>
        /// 获取聊天屏蔽词
        /// </summary>
        private void LC_GetRejectedWords()
        {
            try
            {
                if (LCService != null)
                {
                    string strResultList = LCService.LC_GetRejectedWords(LCUser.AuthCode,
                        LCUser.CompanyId, LCUser.AutoUserId);
                    // The list is reset only after the call returns, so a thrown call leaves the
                    // previous list. A null reply gives an empty list.
                    LCUser.RejectedWords = new List<string>();
                    if (strResultList != null)
                    {
                        // Empty entries are dropped; for example "a,,b," becomes ["a","b"].
                        LCUser.RejectedWords = new List<string>(strResultList.Split(new char[] { ',' },//去除空的子项
                            StringSplitOptions.RemoveEmptyEntries));
                    }
                }
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "LC_GetRejectedWords");
            }
        }

        private void LC_GetRejectedIPs()
        {
            try
            {
                if (LCService != null)
                {
                    string strResultList = LCService.LC_GetRejectedIPs(LCUser.AuthCode,
                        LCUser.CompanyId, LCUser.AutoUserId);
                    // Same handling as the word list: reset after a successful call, empty on a
                    // null reply, blank entries removed.
                    LCUser.RejectedIPs = new List<string>();
                    if (strResultList != null)
                    {
                        LCUser.RejectedIPs = new List<string>(strResultList.Split(new char[] { ',' },//去除空的子项
                            StringSplitOptions.RemoveEmptyEntries));
                    }
                }
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "LC_GetRejectedIPs");
            }
        }
        #endregion

        #region LC_GetCompany
        /// <summary>
        /// 获取企业信息
        /// </summary>
        private void LC_GetCompany()
        {
            // Has no try, so failures reach GetAllSetting. A reply that does not deserialize to
            // TestCompany leaves CompanyEntity null, and the next line throws.
            if (LCService != null)
            {
                string strxmlCompany = m_LCService.LC_GetCompany(LCUser.AuthCode, LCUser.CompanyId, LCUser.AutoUserId);
                LCUser.CompanyEntity = Serializer.ConvertToObject(strxmlCompany, typeof(TestCompany)) as TestCompany;
                // Time left is measured against the same clock the timer uses for its expiry
                // check.
                TimeSpan ts = LCUser.CompanyEntity.ExpiredDate - LCUser.curWinSystemDateTime;
                // Warns only when expiry is ahead and seven days or less away. 3 days 5 hours left
                // gives Days=3 and the day-count message; 10 hours left gives Days=0 and a message
                // with the expiry time as HH:mm.
                if (ts.Ticks > 0 && ts.Days <= 7)
                {
                    if (ts.Days > 0)
                    {
                        ShowAlertBox(string.Format(GetDynamicString("Prompt_ServiceExpired_Day"), ts.Days), "", AlertType.Warning);
                    }
                    else
                    {
                        ShowAlertBox(string.Format(GetDynamicString("Prompt_ServiceExpired_ToDay"), LCUser.CompanyEntity.ExpiredDate.ToString("HH:mm")), "", AlertType.Warning);
                    }
                }
            }
        }
        #endregion

        #region LC_..GetSetting
        /// <summary>
        /// 获取普通系统配置
        /// </summary>
        private void LC_GetSetting()
        {
            if (LCService != null)
            {
                string strxmlCompany = m_LCService.LC_GetSetting(LCUser.AuthCode, LCUser.CompanyId, LCUser.AutoUserId);
               // Replaces LCUser.Setting with the server copy; a reply of the wrong type leaves
               // null.
               LCUser.Setting = Serializer.ConvertToObject(strxmlCompany, typeof(TestSystemSetting)) as TestSystemSetting;
            }

        }

        /// <summary>
        /// 获取聊天页面设定
        /// </summary>
        private void LC_GetPageSetting()
        {
            if (LCService != null)
            {
                string strxmlCompany = m_LCService.LC_GetPageSetting(LCUser.AuthCode, 
                    LCUser.CompanyId, LCUser.AutoUserId);
                // Replaces LCUser.PageSetting the same way; a reply of the wrong type leaves null.
                LCUser.PageSetting = 
                    Serializer.ConvertToObject(strxmlCompany, typeof(TestPageSetting)) as TestPageSetting;
            }
        }

        /// <summary>
        /// 获取默认配置
        /// </summary>
        private void LC_GetDefaultSetting()
        {
            if (LCService != null)
            {
                //普通设置
                string strxmlCompany = m_LCService.LC_GetDefaultSetting();
               LCUser.DefaultSetting = Serializer.ConvertToObject(strxmlCompany, typeof(TestSystemSetting)) as TestSystemSetting;
                //界面设置
                strxmlCompany = LCService.LC_GetDefaultPageSetting();
                LCUser.DefaultPageSetting = Serializer.ConvertToObject(strxmlCompany, typeof(TestPageSetting)) as TestPageSetting;
            }
        }
        #endregion

       

        /// <summary>
        /// 清除系统日志
        /// </summary>
        /// <param name="deltype"></param>
        /// <param name="condition"></param>
        public void LC_DeleteSystemLog(int deltype,string condition)
        {

            // The service returns a count: 0 means nothing matched, a negative value means
            // failure, a positive value is the number of deleted rows shown in the message. All
            // three use a warning alert.
            if (this.LCService != null)
            {
                try
                {
                    int result = this.LCService.DeleteSystemLog(LCUser.AuthCode, LCUser.CompanyId, LCUser.AutoUserId,deltype,condition);
                    if (result == 0)
                    {
                        ShowAlertBox(GetDynamicString("A_SystemLog_DelNothing"), GetDynamicString("A_SystemLog_DelNothing"), AlertType.Warning);


                    }
                    if (result < 0)
                    {
                        ShowAlertBox(GetDynamicString("A_SystemLog_DelFailed"), GetDynamicString("A_SystemLog_DelFailed"), AlertType.Warning);


                    }
                    if (result > 0)
                    {
                        ShowAlertBox(string.Format(GetDynamicString("A_SystemLog_DelCount"),result), string.Format(GetDynamicString("A_SystemLog_DelCount"), result), AlertType.Warning);


                    }
                }
                catch (Exception ex)
                {
                    // Exceptions show their raw message to the user and are also logged.
                    ShowAlertBox(ex.Message, ex.Message, AlertType.Error);
                    UserErrorLog.Log(ex, "LC_DeleteSystemLog");
                }
            }
        }

        #region my_service
        /// <summary>
        /// Creates the SOAP client on first use with the "LiveChatServiceSoap" endpoint
        /// configuration and LCUser.WebRoot joined directly to "LiveChatService.asmx", so WebRoot
        /// must end with a path separator.
        /// </summary>
        private LiveChatServiceSoapClient LCService
        {
            get
            {
                if (m_LCService == null)
                {
                    try
                    {
                        m_LCService = new LiveChatServiceSoapClient("LiveChatServiceSoap",
           new EndpointAddress(LCUser.WebRoot + "LiveChatService.asmx"));
                    }
                    catch (WebException ex)
                    {
                        // On failure an alert is shown and null is returned; the field stays null,
                        // so the next access tries again.
                        ShowAlertBox(GetDynamicString("ExceptionTitle_WebService"),
                            GetDynamicString("ExceptionDescription_WebService"), AlertType.Error);
                    }
                    catch (Exception ex)
                    {
                        ShowAlertBox(GetDynamicString("ExceptionTitle_WebService2"),
                            GetDynamicString("ExceptionDescription_WebService2"), AlertType.Error);
                    }
                }
                return m_LCService;
            }
        }
        #endregion

        #region 修改知识库
        /// <summary>
        /// 检查知识完整性
        /// </summary>
        /// <param name="idList">Guid(id1,id2)</param>
        /// <returns></returns>
        public bool LC_CheckKnowledge(string idList)
        {

            // Returns true when there is no client. Service exceptions are not caught here.
            if (LCService != null)
            {

                return LCService.LC_CheckKnowledge(LCUser.AuthCode, LCUser.CompanyId, LCUser.AutoUserId, idList);
            }
            else
            {
                return true;
            }

        }

        public void LC_GetUncheckKnowledgeList()
        {
            if (this.LCService != null)
            {
                try
                {
                    string strxml = LCService.LC_GetUncheckKnowledge(LCUser.AuthCode,
                        LCUser.CompanyId, LCUser.AutoUserId);
                    // An empty reply clears the page; any other reply is deserialized and bound.
                    if (strxml != "")
                    {
                        DataSet ds = Serializer.ConvertToObject(strxml, typeof(DataSet))
                            as DataSet;
                        KnowledgeBase.BindData(ds);
                    }
                    else
                    {
                        KnowledgeBase.BindData(null);
                    }

                }
                catch (Exception ex)
                {
                    ShowAlertBox("LCAdminMainGrid", "LC_GetUncheckKnowledgeList", GetDynamicString("A_GetRecordsErr"), GetDynamicString("A_GetRecordsErr"), ex, AlertType.Error);
                    UserErrorLog.Log(ex, "LC_GetUncheckKnowledgeList");
                }

            }
        }

        /// <summary>
        /// Returns -1 when there is no client or the call fails, so callers can tell it apart from
        /// a real count of 0.
        /// </summary>
        public int LC_GetUncheckKnowledgeCount()
        {
            if (this.LCService != null)
            {
                try
                {
                    return LCService.LC_GetUncheckKnowledgeCount(LCUser.AuthCode, LCUser.CompanyId, LCUser.AutoUserId);

                }
                catch (Exception ex)
                {
                    ShowAlertBox("LCAdminMainGrid", "LC_GetUncheckKnowledgeCount", GetDynamicString("Error_GetUnVerifyCount"), GetDynamicString("Error_GetUnVerifyCount"), ex, AlertType.Error);
                    UserErrorLog.Log(ex, "LC_GetUncheckKnowledgeCount");
                }
            }
            return -1;
        }

        /// <summary>
        /// 获取目录列表
        /// </summary>
        public bool LC_GetKnowledgeTree()
        {
            // Stores the directory list in LCUser.KnowledgeDirectoryList. It returns true only
            // after a successful fetch; with no client or on an exception it returns false.
            try
            {
                if (LCService != null)
                {
                     string  strxml = m_LCService.LC_GetKnowledgeMoveDirectory(LCUser.AuthCode, LCUser.CompanyId,
                        LCUser.AutoUserId);
                    LCUser.KnowledgeDirectoryList =
                        Serializer.ConvertToObject(strxml, typeof(DataSet)) as DataSet;
                    return true;
                }
                return false;

            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "LC_GetKnowledgeTree");
                return false;
            }
        }
        #endregion

        #region LC_SaveCompany
        /// <summary>
        /// An empty reply means success, and the cache then points at the passed object itself. Any
        /// other reply is the error text shown as the alert description.
        /// </summary>
        public void LC_SaveCompany(TestCompany company)
        {
            try
            {
                if (LCService != null)
                {
                    string strxml = Serializer.ConvertToString(company);
                    string strResult = LCService.LC_SaveCompany(LCUser.AuthCode, LCUser.CompanyId, LCUser.AutoUserId, strxml);
                    if (strResult != "")
                    {
                        ShowAlertBox(GetDynamicString("A_SaveCompanyFail"), strResult, AlertType.Error);
                    }
                    else
                    {
                        LCUser.CompanyEntity = company;

                    }
                }
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "LC_SaveCompany()");
                ShowAlertBox("LCAdminMainGrid", "LC_SaveCompany", GetDynamicString("A_SaveCompanyFail"), GetDynamicString("A_SaveCompanyFail"), ex, AlertType.Error);
            }
        }
        #endregion

        #region LC_DeleteGroup
        /// <summary>
        /// Goes through the message channel rather than SOAP; the outcome arrives later through the
        /// OnDeleteGroup notification.
        /// </summary>
        public void LC_DeleteGroup(int modifyId)
        {
            LCUser.Send(MessageClass.Get_DeleteGroupMessage(LCUser.CompanyId, LCUser.AutoUserId, modifyId.ToString()));
        }
        #endregion

        #region LC_SaveRejectedWord
        /// <summary>
        /// 保存屏蔽词
        /// </summary>
        /// <returns>返回错误信息</returns>
        private string LC_SaveRejectedWord(string words)
        {
            // Returns the service's error text; the public SaveRejectedWords wrapper passes it
            // back unchanged.
            if (LCService != null)
            {
                return LCService.LC_SaveRejectedWord(LCUser.AuthCode, LCUser.CompanyId, LCUser.AutoUserId, words);
            }

            return "";
        }

        /// <summary>
        /// Returns the service's error text for the IP list, like LC_SaveRejectedWord.
        /// </summary>
        private string LC_SaveRejectedIP(string ips)
        {
            if (LCService != null)
            {
                return LCService.LC_SaveRejectedIP(LCUser.AuthCode, LCUser.CompanyId, LCUser.AutoUserId, ips);
            }

            return "";
        }
        #endregion

        #region LC_SaveGroup
        /// <summary>
        /// Saves one group row. On success the server returns isAdd and the saved row as XML in
        /// strxmlErrorcode; on failure the same out parameter holds an error code. The local cache
        /// is then patched, the add window closed, groups rebound and users re-fetched.
        /// </summary>
        private void LC_SaveGroup(int rowindex, DataSet ds)
        {
            try
            {
                if (LCService != null)
                {
                    bool isAdd;
                    string strxmlErrorcode;
                    bool result = m_LCService.LC_SaveGroup(out isAdd, out strxmlErrorcode,
                        LCUser.AuthCode, LCUser.CompanyId, LCUser.AutoUserId, rowindex, Serializer.ConvertToString(ds));
                    if (result)
                    {
                        DataSet ds_New = Serializer.ConvertToObject(strxmlErrorcode, typeof(DataSet)) as DataSet;
                        // The server reply must hold at least one row; otherwise this throws and
                        // the outer catch logs it.
                        DataRow dr_add = ds_New.Tables[0].Rows[0];


                        if (!isAdd)
                        {
                            //修改
                            DataRow dr_find =
                                LCUser.AdminGroupDataSet.Tables[0].Select("GroupId='" + dr_add["GroupId"].ToString() + "'")[0];
                            LCUser.AdminGroupDataSet.Tables[0].Rows.Remove(dr_find);

                        }

                        // The removal above can empty the table; for example, editing the only
                        // group leads here and replaces the whole cache with a copy of the
                        // server's table.
                        if (LCUser.AdminGroupDataSet == null || LCUser.AdminGroupDataSet.Tables.Count == 0 ||
                            LCUser.AdminGroupDataSet.Tables[0].Rows.Count == 0)
                        {
                            LCUser.AdminGroupDataSet = new DataSet();
                            if (isAdd)
                            {
                                // A new group may come back without a UserCount column, so one is
                                // added and set to 0 before the table is copied.
                                if (!ds_New.Tables[0].Columns.Contains("UserCount"))
                                {
                                    ds_New.Tables[0].Columns.Add("UserCount", typeof(int));
                                }
                                dr_add["UserCount"] = 0;

                            }
                            LCUser.AdminGroupDataSet.Tables.Add(ds_New.Tables[0].Copy());
                        }
                        else
                        {
                            // NewRow only supplies the cached table's schema. Its values are
                            // copied column by column, and Rows.Add(ItemArray) then inserts a
                            // separate row built from them.
                            DataRow dr_add_New = LCUser.AdminGroupDataSet.Tables[0].NewRow();
                            dr_add_New["GroupId"]=dr_add["GroupId"] ;
                            dr_add_New["GroupName"]=dr_add["GroupName"] ;
                            dr_add_New["GroupMemo"]=dr_add["GroupMemo"] ;
                            dr_add_New["CompanyId"]=dr_add["CompanyId"] ;
                            dr_add_New["Deleted"]=dr_add["Deleted"] ;
                            dr_add_New["IsDefault"]=dr_add["IsDefault"] ;
                            dr_add_New["Timeout"]=dr_add["Timeout"];
                            dr_add_New["Email"] = dr_add["Email"];
                            dr_add_New["EmailUserName"] = dr_add["EmailUserName"];
                            dr_add_New["EmailPassword"] = dr_add["EmailPassword"];
                            dr_add_New["SmtpServer"] = dr_add["SmtpServer"];
                            dr_add_New["Greeting"] = dr_add["Greeting"];
                            dr_add_New["ServiceSubject"] = dr_add["ServiceSubject"];
                            dr_add_New["VisitorFilter"] = dr_add["VisitorFilter"];
                            dr_add_New["Sign"] = dr_add["Sign"];
                            if (isAdd)
                            {
                                dr_add_New["UserCount"] = 0;
                            }
                            else
                            {
                                dr_add_New["UserCount"] = dr_add["UserCount"];
                            }
                            LCUser.AdminGroupDataSet.Tables[0].Rows.Add(dr_add_New.ItemArray);

                        }

                        // A rowindex above 0 shows the update message and anything else the add
                        // message; both close the group page's add window.
                        if (rowindex > 0)
                        {
                            ShowAlertBox(GetDynamicString("A_UpdateSuccess"), GetDynamicString("A_UpdateSuccess"), AlertType.Warning);
                            GroupManage.AddGroupWindow.Close();
                        }
                        else
                        {

                            ShowAlertBox(GetDynamicString("A_AddSuccess"), GetDynamicString("A_AddSuccess"), AlertType.Warning);
                            GroupManage.AddGroupWindow.Close();
                        }
                        // Rebinds from the patched cache, then LC_GetUsers re-fetches every user
                        // from the service.
                        Bind_GroupData(Convert.ToInt32(dr_add["GroupId"]));
                        LC_GetUsers();


                    }
                    else
                    {
                        // "REPEATNAME" means the group name already exists and gets an info alert;
                        // any other code gets the generic failure alert.
                        if (strxmlErrorcode == "REPEATNAME")
                        {
                            ShowAlertBox(GetDynamicString("A_NameRepeat"), GetDynamicString("A_NameRepeat"), AlertType.Info);

                        }
                        else
                        {
                            ShowAlertBox(GetDynamicString("A_AddOrUpdateFail"), GetDynamicString("A_AddOrUpdateFail"), AlertType.Error);
                        }
                    }
                }
            }
            catch (Exception ex) { UserErrorLog.Log(ex, GetDynamicString("A_SaveUserGroupErr")); }
        }
        #endregion

        #region LC_SaveUser
        /// <summary>
        /// 添加或修改坐席
        /// </summary>
        /// <param name="userDataSet"></param>
        /// <param name="uid"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        private bool LC_SaveUser(DataSet userDataSet, int uid, out string message)
        {
            // Saves one user. On success the server returns the saved row as XML in
            // strxmlErrorcode, and newUid when a new id was assigned; the cache is patched and
            // then fully reloaded. On failure the error code becomes message and the users are
            // still re-fetched.
            message = "";
            try
            {
                if (LCService != null)
                {
                    string strxmlErrorcode;
                    int newUid;
                    bool isAdd;
                    bool result = m_LCService.LC_SaveUser(out isAdd, out strxmlErrorcode, out newUid,
                        LCUser.AuthCode, LCUser.CompanyId, LCUser.AutoUserId, uid, userDataSet);
                    if (result)
                    {

                        DataSet ds_Original = Serializer.ConvertToObject(strxmlErrorcode, typeof(DataSet)) as DataSet;
                        // A positive newUid replaces uid before both the cached-row lookup and the
                        // AutoUserId stamp.
                        if (newUid > 0)
                        {
                            uid = newUid;
                        }
                        DataRow dataRow = ds_Original.Tables[0].Rows[0];
                        // An edit removes the old cached row first; indexing [0] throws when the
                        // id is not cached, and the catch returns false.
                        if (!isAdd)
                        {
                            //修改
                            DataRow dr_find =
                                LCUser.AdminUserDataSet.Tables[0].Select("AutoUserId='" + uid.ToString() + "'")[0];
                            LCUser.AdminUserDataSet.Tables[0].Rows.Remove(dr_find);

                        }

                        // The returned row gets the final id, so the cached copy is keyed
                        // correctly.
                        dataRow["AutoUserId"] = uid;

                        if (LCUser.AdminUserDataSet == null || LCUser.AdminUserDataSet.Tables.Count == 0 || LCUser.AdminUserDataSet.Tables[0].Rows.Count == 0)
                        {
                            LCUser.AdminUserDataSet = new DataSet();
                            LCUser.AdminUserDataSet.Tables.Add(ds_Original.Tables[0].Copy());
                        }
                        else
                        {
                            LCUser.AdminUserDataSet.Tables[0].Rows.Add(dataRow.ItemArray);
                        }
                        #region 刷新数据
                        // Re-fetches the full user list, replacing the patch just made, then
                        // rebinds groups from the group cache.
                        LC_GetUsers();
                        Bind_GroupData(0);
                        #endregion
                    }
                    else
                    {
                        message = strxmlErrorcode;
                        LC_GetUsers();
                        return false;
                    }
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "LC_SaveUser " + GetDynamicString("A_Error"));
                message = ex.Message;
                return false;
            }
        }

        #endregion

        #region LC_..SaveSetting
        /// <summary>
        /// 保存常规设置
        /// </summary>
        /// <param name="setting"></param>
        private void LC_SaveSetting(TestSystemSetting setting)
        {
            // An empty reply means success and caches the passed object. Any other reply, or an
            // exception, shows the save-failed alert.
            try
            {
                if (this.LCService != null)
                {
                    string xml = Serializer.ConvertToString(setting);
                    string result = this.LCService.LC_SaveSetting(LCUser.AuthCode,
                        LCUser.CompanyId, LCUser.AutoUserId, xml);
                    if (result != "")
                    {
                        ShowAlertBox(GetDynamicString("Error_SaveSetting"), GetDynamicString("Error_SaveSetting"), AlertType.Error);

                    }
                    else
                    {
                        LCUser.Setting = setting;

                    }
                }
            }
            catch (Exception ex)
            {
                ShowAlertBox("LCAdminMainGrid", "LC_SaveSetting", GetDynamicString("Error_SaveSetting"), GetDynamicString("Error_SaveSetting"), ex, AlertType.Error);
            }




        }

        /// <summary>
        /// 保存聊天页面设置
        /// </summary>
        /// <param name="pagesetting"></param>
        private bool LC_SavePageSetting(TestPageSetting pagesetting)
        {
            // Returns true only for an empty reply. "UPDATEPAGESETTINGERROR" shows an alert; any
            // other non-empty reply returns false with no alert.
            try
            {
                if (LCService != null)
                {
                    string xml = Serializer.ConvertToString(pagesetting);
                    string result = LCService.LC_SavePageSetting(LCUser.AuthCode,
                        LCUser.CompanyId, LCUser.AutoUserId, xml);
                    if (result == "")
                    {
                        LCUser.PageSetting = pagesetting;
                        return true;
                    }
                    else if (result == "UPDATEPAGESETTINGERROR")
                    {
                        ShowAlertBox(GetDynamicString("Error_SavePageSetting"), GetDynamicString("Error_SavePageSetting"), AlertType.Error);

                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                ShowAlertBox("LCAdminMainGrid", "LC_SavePageSetting", GetDynamicString("Error_SavePageSetting"), GetDynamicString("Error_SavePageSetting"), ex, AlertType.Error);
                return false;
            }




        }
        #endregion

        #region DeleteChatHistory
        /// <summary>
        ///  删除历史会话记录
        /// </summary>
        /// <param name="strCondition">删除条件</param>
        /// <returns></returns>
        public bool DeleteChatHistory(string strCondition)
        {
            // Passes the condition text to the service unchanged. With no client or on an
            // exception it returns false, and the exception is logged under a localized label.
            try
            {
                if (LCService != null)
                {
                    return LCService.DeleteChatHistory(LCUser.AuthCode, LCUser.CompanyId, LCUser.AutoUserId,
                        strCondition);

                }
            }
            catch (Exception ex) { UserErrorLog.Log(ex, GetDynamicString("A_Deletefailed")); }
            return false;
        }
        #endregion

        #region DeleteOfflineMessage
        /// <summary>
        /// 删除留言记录
        /// </summary>
        /// <param name="strCondition">删除条件</param>
        /// <returns></returns>
        public bool DeleteOfflineMessage(string strCondition)
        {
            // Same pattern as DeleteChatHistory, for offline messages.
            try
            {
                if (LCService != null)
                {
                    return LCService.DeleteOfflineMessage(LCUser.AuthCode, LCUser.CompanyId, LCUser.AutoUserId,
                        strCondition);

                }
            }
            catch (Exception ex) { UserErrorLog.Log(ex, GetDynamicString("A_Deletefailed") + "！"); }
            return false;
        }
        #endregion

        #region GetChatSessionHistory
        public bool GetChatSessionHistory(string condition)
        {
            try
            {
                if (LCService != null)
                {
                    // This call returns a DataSet directly rather than a serialized string, and it
                    // is stored as is.
                    DataSet ds = LCService.LC_GetChatSessionHistory(LCUser.AuthCode, LCUser.CompanyId, LCUser.AutoUserId, condition);
                    LCUser.ServiceChatHistoryDataSet = ds;
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                ShowAlertBox("LCAdminMainGrid", "GetChatSessionHistory", GetDynamicString("Error_GetChatSessionHistory"),
                    GetDynamicString("Error_GetChatSessionHistory"), ex, AlertType.Error);
                return false;
            }
        }
        #endregion

        #endregion 服务器接口 调用

        #region 通知事件触发

        /// <summary>
        /// 显示知识管理通知
        /// </summary>
        private void ProcessKnowledgeOperate(DefaultEventArgs e)
        {
            // Queued at ContextIdle so the alerts and the page refresh run on the UI thread;
            // KnowledgeBase must exist by then.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new
                ThreadStart(delegate()
            {
                #region DeleteKnowledgeResult
                if (e.Code == "DeleteKnowledgeResult")
                {
                    if (e.IsSuccess)
                    {
                        ShowAlertBox(GetDynamicString("A_DeleteSuccess"), GetDynamicString("A_DeleteSuccess"), AlertType.Warning);
                        KnowledgeBase.Refresh();
                    }
                    else
                    {
                        ShowAlertBox(GetDynamicString("A_Deletefailed"), e.MyMessage, AlertType.Info);
                    }
                }
                #endregion
                #region MoveKnowledgeResult
                else if (e.Code == "MoveKnowledgeResult")
                {
                    if (e.IsSuccess)
                    {
                        // A successful move with a non-empty message shows the move-error alert
                        // instead of success, and the page is still refreshed.
                        if (e.MyMessage == "")
                        {
                            ShowAlertBox(GetDynamicString("A_MoveSuccess"), GetDynamicString("A_MoveSuccess"), AlertType.Warning);
                        }
                        else
                        {
                            ShowAlertBox(GetDynamicString("A_Knowledge_MoveError"), GetDynamicString("A_Knowledge_MoveError_Desc"), AlertType.Info);
                        }
                        KnowledgeBase.Refresh();
                    }
                    else
                    {
                        ShowAlertBox(GetDynamicString("A_Movefailed"),
                             e.MyMessage, AlertType.Info);
                    }
                }
                #endregion
                else
                {
                    // Any other code shows the unknown-error alert with the server's message.
                    ShowAlertBox(GetDynamicString("Error_Unknow"),
                         e.MyMessage, AlertType.Info);
                }
 
            }));
        }
        /// <summary>
        /// 显示坐席通知
        /// </summary>
        private void ProcessUser(UserEventArgs e)
        {
            // Runs on the UI thread. It returns early when the user cache is empty or holds no row
            // for the target id, so the user page is not refreshed in those cases.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new
                ThreadStart(delegate()
            {
                if (LCUser.AdminUserDataSet == null || LCUser.AdminUserDataSet.Tables.Count == 0
                    || LCUser.AdminUserDataSet.Tables[0].Rows.Count == 0)
                {
                    return;
                }
                DataRow[] drs = LCUser.AdminUserDataSet.Tables[0].Select("AutoUserId='" + e.TargetAutoUserId.ToString() + "'");
                if (drs == null || drs.Length == 0)
                {
                    return;
                }
                #region DisableService || EnableUserResult
                // Enable or disable results copy the new flag onto every matching row. Disabling
                // also sets LogonStatus to 0.
                if (e.MessageCode == "DisableService" || e.MessageCode == "EnableUserResult"
                    )
                {
                    foreach (DataRow dr in drs)
                    {
                        dr["Enabled"] = e.Enable;
                        if (e.Enable == false)
                        {
                            dr["LogonStatus"] = 0;
                        }
                    }
                }
                #endregion
                #region DeleteUserResult
                else if (e.MessageCode == "DeleteUserResult")
                {
                    // Only the first matching row is removed.
                    LCUser.AdminUserDataSet.Tables[0].Rows.Remove(drs[0]);


                    // Re-fetches groups through a blocking service call on the UI thread.
                    LC_GetGroups(0);


                }
                #endregion
                // Runs for every code that reaches here, including codes that changed nothing.
                if (UserManage != null)
                {
                    UserManage.RefreshData(LCUser.AdminUserDataSet.Tables[0]);
                }
            }));
        }
        #endregion

        #region 方法

        /// <summary>
        /// Wraps one group row in its own DataSet. Copying the table and then clearing it keeps the
        /// columns but drops the rows, and only this row's values are added back.
        /// </summary>
        public void UpdateGroupRow(int rowIndex, DataRow row)
        {
            DataSet ds = new DataSet();
            ds.Tables.Add(row.Table.Copy());
            ds.Tables[0].Rows.Clear();
            ds.Tables[0].Rows.Add(row.ItemArray);
            // A negative index is sent as 0.
            if (rowIndex > -1)
            {
                LC_SaveGroup(rowIndex, ds);
            }
            else
            {
                LC_SaveGroup(0, ds);

            }
        }

        public void GetCompanyNews()
        {
            LC_GetCompanyNews();
        }

        public bool SaveUser(DataSet userSet, int uid, out string message)
        {
            // message is set here and then overwritten by LC_SaveUser.
            message = "";
            return LC_SaveUser(userSet, uid, out message);
        }

        public void SaveSystemSetting(TestSystemSetting setting)
        {
            LC_SaveSetting(setting);
        }

        /// <summary>
        /// 保存屏蔽词
        /// </summary>
        /// <returns>返回错误信息</returns>
        public string SaveRejectedWords(string words)
        {
            return LC_SaveRejectedWord(words);
        }

        /// <summary>
        /// 保存拒绝IP
        /// </summary>
        /// <param name="ips"></param>
        /// <returns></returns>
        public string SaveRejectedIPs(string ips)
        {

            return LC_SaveRejectedIP(ips);
        }

        public void SavePersonalSetting()
        {
        }

        /// <summary>
        /// 保存公司公告
        /// </summary>
        /// <param name="isNew"></param>
        /// <param name="newsid"></param>
        /// <param name="title"></param>
        /// <param name="url"></param>
        /// <returns></returns>
        public bool SaveCompanyNews(bool isNew, Guid newsid, string title, string url)
        {
            return LC_AddOrEditCompanyNews(isNew, newsid, title, url);
        }

        /// <summary>
        /// 删除公司公告
        /// </summary>
        /// <param name="newsid"></param>
        /// <returns></returns>
        public bool DeleteCompanyNews(Guid newsid)
        {

            return LC_DeleteCompanyNews(newsid);
        }

        public void SavePageSetting(TestPageSetting pagesetting)
        {

            // The bool result of LC_SavePageSetting is discarded; failures show up only as alerts.
            LC_SavePageSetting(pagesetting);
        }

        #endregion

        /// <summary>
        /// 坐席组管理
        /// </summary>
        public void GetGroupManage()
        {
            // Queued on the Dispatcher, so Init can call it from a non-UI thread. The page is
            // built once, put at the front of its grid's children and placed in row 1.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new
                ThreadStart(delegate()
            {

                if (GroupManage == null)
                {
                    GroupManage = new LCAdminGroupManage(this);
                    Gd_GroupManage.Children.Insert(0, GroupManage);
                    GroupManage.SetValue(Grid.RowProperty, 1);
                }
                CurrentSelected = 0;
                // Fetches only while the flag is set. It stays set if the group cache is still
                // null afterwards, for example when the first fetch failed.
                if (GetGroupData)
                {
                    try
                    {
                        LC_GetGroups(0);

                        GetGroupData = LCUser.AdminGroupDataSet == null;
                    }
                    catch
                    {
                        GetGroupData = true;
                    }
                }

            }));
        }

        /// <summary>
        /// 坐席控件
        /// </summary>
        public void GetUserManage()
        {
            // Runs directly with no Dispatcher hop, so it must be called on the UI thread.
            if (UserManage == null)
            {
                UserManage = new LCAdminUserManage(this);
                Gd_UserManage.Children.Insert(0, UserManage);
                UserManage.SetValue(Grid.RowProperty, 1);
            }
            CurrentSelected = 1;
            if (GetUserData)
            {
                try
                {
                    // LC_GetUsers does not catch its own errors, so a failure lands in the catch
                    // and keeps the flag set for the next visit.
                    LC_GetUsers();
                    GetUserData = false;
                }
                catch
                {
                    GetUserData = true;
                }
            }
        }

        /// <summary>
        /// 系统设置
        /// </summary>
        public void GetSystemSetting()
        {
            if (SystemSetting == null)
            {
                // Besides the constructor argument, the grid is also assigned to the page and to
                // its ChatSetting section.
                SystemSetting = new LCAdminSystemSetting(this);
                SystemSetting.AdminMainGrid = this;
                SystemSetting.ChatSetting.AdminMainGrid = this;
                Gd_Setting.Children.Insert(0, SystemSetting);
                SystemSetting.SetValue(Grid.RowProperty, 1);
            }
            CurrentSelected = 2;
        }

        /// <summary>
        /// 知识管理
        /// </summary>
        public void GetKnowledgeBase()
        {
            if (KnowledgeBase == null)
            {
                // Built once; Init runs only after the page has been inserted into its grid.
                KnowledgeBase = new LCAdminKnowledgeBase(this);
                Gd_KnowledgeBase.Children.Insert(0, KnowledgeBase);
                KnowledgeBase.SetValue(Grid.RowProperty, 1);
                KnowledgeBase.Init();
            }
            CurrentSelected = 3;
        }

        /// <summary>
        /// 系统日志
        /// </summary>
        public void GetSystemLog()
        {
            if (SystemLog == null)
            {
                // Same one-time build and Init as the knowledge page.
                SystemLog = new LCAdminSystemLog(this);
                Gd_SystemLog.Children.Insert(0, SystemLog);
                SystemLog.SetValue(Grid.RowProperty, 1);
                SystemLog.Init();
            }
            CurrentSelected = 4;
        }

        /// <summary>
        /// 帮助
        /// </summary>
        public void GetHelp()
        {
            if (HelpPage == null)
            {
                // The help page does not take a reference to this grid.
                HelpPage = new LCAdminHelpPage();
                Gd_Help.Children.Insert(0, HelpPage);
                HelpPage.SetValue(Grid.RowProperty, 1);
                HelpPage.Init();
            }
            CurrentSelected = 5;
        }

        private void ShowMessageBox(string message)
        {
            try
            {
                // The text goes through a field, because Start reads MessageBoxTextContent when
                // the new thread runs.
                MessageBoxTextContent = message;
                t = new Thread(new ThreadStart(Start));
                t.Start();
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception)
            {
            }
        }

        private string MessageBoxTextContent = string.Empty;

        /// <summary>
        /// The worker thread only makes a blocking Invoke that runs DoShow on the UI thread.
        /// </summary>
        private void Start()
        {
            this.Dispatcher.
                Invoke(System.Windows.Threading.DispatcherPriority.Background,
                new ShowMessageBoxDelegate(this.DoShow), MessageBoxTextContent);
        }

        private delegate void ShowMessageBoxDelegate(string message);

        /// <summary>
        /// 显示提示
        /// </summary>
        private void DoShow(string message)
        {
            // Aborts the worker thread if it is still alive before opening a topmost
            // LCMessageBoxWindow.
            if (t != null)
            {
                if (t.IsAlive)
                {
                    t.Abort();
                }
            }
            LCMessageBoxWindow window = new LCMessageBoxWindow(message);
            window.Topmost = true;
            window.Show();
        }

        public void HideMenu()
        {
            if (MenuBar1 != null)
            {
                MenuBar1.HiddenAllMenu();
            }
        }

        private void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            HideMenu();
        }

        private void InitCPC()
        {
            try
            {
                // Deserializes a Dictionary<string, string[]> with BinaryFormatter from
                // config\China.dat under the executable's folder. A missing or unreadable file is
                // logged and Location_China stays null.
                IFormatter formatter = new BinaryFormatter();
                using (Stream stream = new FileStream(GetFileAbsoluteUrl(@"\config\China.dat"), FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    Location_China = (Dictionary<string, string[]>)formatter.Deserialize(stream);
                    stream.Close();
                }
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "InitCPC()");
            }
        }

        /// <summary>
        /// 获取文件路径
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public string GetFileAbsoluteUrl(string file)
        {
            // The running executable's full path; cutting at the last backslash gives its folder.
            // For example, "C:\App\client.exe" with file "a.txt" gives "C:\App\a.txt". A path with
            // no backslash makes Substring throw.
            string path = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;//路径
            path = path.Substring(0, path.LastIndexOf(@"\"));
            return path + @"\" + file;
        }

        private void tabControl1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Tab index to page: 0 groups, 1 users, 2 knowledge base, 3 system log, 4 settings, 5
            // help; any other index does nothing.
            switch (tabControl1.SelectedIndex)
            {
                case 0:
                    GetGroupManage();
                    break;
                case 1:
                    GetUserManage();

                    break;
                case 2:
                    GetKnowledgeBase();
                    break;
                case 3:
                    GetSystemLog();
                    break;
                case 4:
                    GetSystemSetting();
                    break;
                case 5:
                    GetHelp();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Every ShowAlertBox overload ends in the seven-argument version. This one uses a warning
        /// type with no title text or exception.
        /// </summary>
        public void ShowAlertBox(string msg_short)
        {
            ShowAlertBox("", "", msg_short, "", null, AlertType.Warning);
        }

        /// <summary>
        /// 弹出提示窗口
        /// </summary>
        /// <param name="win"></param>
        /// <param name="msg_short"></param>
        /// <param name="msg_long"></param>
        /// <param name="type"></param>
        public void ShowAlertBox(System.Windows.Window win, string msg_short, string msg_long, AlertType type)
        {
            // Queues a call to the seven-argument version, which queues again, so the alert shows
            // after two dispatcher passes.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new
                ThreadStart(delegate()
         {
             ShowAlertBox(win, "", "", msg_short, msg_long, null, type);
         }));
        }

        /// <summary>
        /// 弹出提示窗口
        /// </summary>
        /// <param name="msg_short"></param>
        /// <param name="msg_long"></param>
        /// <param name="type"></param>
        public void ShowAlertBox(string msg_short, string msg_long, AlertType type)
        {
            ShowAlertBox("", "", msg_short, msg_long, null, type);
        }

        /// <summary>
        /// 弹出提示窗口
        /// </summary>
        /// <param name="msg_short"></param>
        /// <param name="ex"></param>
        /// <param name="type"></param>
        public void ShowAlertBox(string msg_short, Exception ex, AlertType type)
        {
            ShowAlertBox("", "", msg_short, "", ex, type);
        }

        /// <summary>
        /// 弹出提示窗口
        /// </summary>
        /// <param name="classname"></param>
        /// <param name="methodname"></param>
        /// <param name="title_forUser"></param>
        /// <param name="description_forUser"></param>
        /// <param name="ex"></param>
        /// <param name="type"></param>
        public void ShowAlertBox(string classname, string methodname, string title_forUser, string description_forUser, Exception ex, AlertType type)
        {
            // Uses ParentWindow as the window, then hands off to the seven-argument overload.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new
                    ThreadStart(delegate()
            {
                System.Windows.Window win = null;
                if (ParentWindow != null)
                {
                    win = ParentWindow;
                }
                ShowAlertBox(win, classname, methodname, title_forUser, description_forUser, ex, type);
            }));



        }

        /// <summary>
        /// Packs the arguments into AlertEventArgs on the UI thread. LCUser.ShowAlert always
        /// receives ParentWindow as its first argument; the chosen window only travels in AEA.win.
        /// </summary>
        public void ShowAlertBox(System.Windows.Window win, string classname, string methodname, string title_forUser, string description_forUser, Exception ex, AlertType type)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new
                    ThreadStart(delegate()
            {
                if (win == null && ParentWindow != null)
                {
                    win = ParentWindow;
                }

                AlertEventArgs AEA = new AlertEventArgs();
                AEA.win = win;
                AEA.classname = classname;
                AEA.methodname = methodname;
                AEA.title_forUser = title_forUser;
                AEA.description_forUser = description_forUser;
                AEA.ex = ex;
                AEA.type = type;
                LCUser.ShowAlert(ParentWindow, AEA);
            }));
        }

        /// <summary>
        /// Runs on the caller's thread and returns the button the user picked. The default result
        /// is Cancel, and the caption is always the localized system-warning text.
        /// </summary>
        public TaskDialogResult ShowConfirmBox(System.Windows.Window win, string title, string descript, TaskDialogIcon icon, TaskDialogButton buts)
        {
            TaskDialog window = new TaskDialog();
            if (win != null)
            {
                window.ParentWindow = win;
            }
            window.TaskDialogWindow.Title = GetDynamicString("S_Str_SystemWarningInfo");
            window.HeaderIcon = icon;
            window.TaskDialogButton = buts;
            window.DefaultResult = TaskDialogResult.Cancel;
            window.Header = title;
            window.HeaderBackground = Brushes.White;
            window.HeaderForeground = Brushes.Navy;
            window.Content = descript;
            window.Detail = null;
            return window.Show();
        }

        private void Btn_OK_Click(object sender, RoutedEventArgs e)
        {
            // Closes the popup and collapses the detail area; a NaN height lets the next opening
            // size to its content.
            Pop_AlertBox.IsOpen = false;
            Gd_Detail.Visibility = Visibility.Collapsed;
            Pop_AlertBox.Height = double.NaN;//弹出窗单显
            Pop_AlertBox.UpdateLayout();
        }

        private void btn_AlertClose_Click(object sender, RoutedEventArgs e)
        {
            // Same reset as the OK button.
            Pop_AlertBox.IsOpen = false;
            Gd_Detail.Visibility = Visibility.Collapsed;
            Pop_AlertBox.Height = double.NaN;//弹出窗单显
            Pop_AlertBox.UpdateLayout();
        }

        private void Tb_ShowDetail_Checked(object sender, RoutedEventArgs e)
        {
            // The popup uses a fixed 380-pixel height while details are shown.
            Gd_Detail.Visibility = Visibility.Visible;
            Pop_AlertBox.Height = 380;
            Pop_AlertBox.UpdateLayout();
        }

        private void Tb_ShowDetail_Unchecked(object sender, RoutedEventArgs e)
        {
            // Collapses the details and returns the popup to content-sized height.
            Gd_Detail.Visibility = Visibility.Collapsed;
            Pop_AlertBox.Height = double.NaN;//弹出窗单显
            Pop_AlertBox.UpdateLayout();
        }

        private void Tb_ShowDetail_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Toggles between the detail view at 380 pixels and the content-sized view.
            if (Gd_Detail.Visibility == Visibility.Collapsed)
            {
                Gd_Detail.Visibility = Visibility.Visible;
                Pop_AlertBox.Height = 380;
                Pop_AlertBox.UpdateLayout();
            }
            else if (Gd_Detail.Visibility == Visibility.Visible)
            {
                Gd_Detail.Visibility = Visibility.Collapsed;
                Pop_AlertBox.Height = double.NaN;//弹出窗单显
                Pop_AlertBox.UpdateLayout();
            }
        }
 

        public void ShowLangMenu()
        {
            Pop_LangMenu.IsOpen = true;
        }

        /// <summary>
        /// Language menu and its three items, built by LoadStatusButtonMenu. The items stay null
        /// until it runs.
        /// </summary>
        public LCMenu LangMenu;
        public LCMenuItem item_lang_cn;
        public LCMenuItem item_lang_tw;
        public LCMenuItem item_lang_en;

        public List<LCMenuItem> MenuItemList = new List<LCMenuItem>();
        private void LoadStatusButtonMenu(string menuname)
        {
            // Clears the menu grid, then inserts three 20-pixel rows at index 0 and appends one
            // 10-pixel row, giving four rows in all. The three items sit in rows 0 to 2.
            LangMenu = new LCMenu(menuname);
            LangMenu.MenuMainGrid.RowDefinitions.Clear();
            LangMenu.MenuMainGrid.ColumnDefinitions.Clear();
            LangMenu.MenuMainGrid.RowDefinitions.Insert(0, new RowDefinition()
            {
                Name = "NewRow1",
                Height = new GridLength(20)
            });
            LangMenu.MenuMainGrid.RowDefinitions.Insert(0, new RowDefinition()
            {
                Name = "NewRow2",
                Height = new GridLength(20)
            });
            LangMenu.MenuMainGrid.RowDefinitions.Insert(0, new RowDefinition()
            {
                Name = "NewRow3",
                Height = new GridLength(20)
            });
            //fix the height
            LangMenu.MenuMainGrid.RowDefinitions.Add(new RowDefinition()
            {
                Name = "NewRow8",
                Height = new GridLength(10)
            });
            // The border's span of 10 is larger than the four rows; WPF limits a span to the rows
            // that exist.
            LangMenu.MenuBorder.SetValue(Grid.RowSpanProperty, 10);
            string imageuri = "/LiveChat.UserControls;component/Images/tick.png";
            item_lang_cn = new LCMenuItem("statusbutton_online",
                                       " 简体中文", false,
                                        LangMenu, imageuri);
            item_lang_cn.MenuIcon.Visibility = Visibility.Hidden;
            item_lang_cn.MouseLeftButtonUp += new MouseButtonEventHandler(item_lang_cn_MouseLeftButtonUp);
            LangMenu.MenuMainGrid.Children.Add(item_lang_cn);
            item_lang_cn.SetValue(Grid.RowProperty, 0);
            MenuItemList.Add(item_lang_cn);
            item_lang_tw = new LCMenuItem("statusbutton_absent",
                                       " 繁体中文", false,
                                        LangMenu, imageuri);
            item_lang_tw.MenuIcon.Visibility = Visibility.Hidden;
            item_lang_tw.MouseLeftButtonUp += new MouseButtonEventHandler(item_lang_tw_MouseLeftButtonUp);
            LangMenu.MenuMainGrid.Children.Add(item_lang_tw);
            item_lang_tw.SetValue(Grid.RowProperty, 1);
            MenuItemList.Add(item_lang_tw);
            item_lang_en = new LCMenuItem("statusbutton_busy",
                                        " English", false,
                                        LangMenu, imageuri);
            item_lang_en.MenuIcon.Visibility = Visibility.Hidden;
            item_lang_en.MouseLeftButtonUp += new MouseButtonEventHandler(item_lang_en_MouseLeftButtonUp);
            LangMenu.MenuMainGrid.Children.Add(item_lang_en);
            item_lang_en.SetValue(Grid.RowProperty, 2);
            MenuItemList.Add(item_lang_en);
            // Registered by name so the menu can be looked up under menuname in GD_LangMenu's name
            // scope.
            GD_LangMenu.Children.Add(LangMenu); GD_LangMenu.RegisterName(menuname, LangMenu);
            LangMenu.Visibility = Visibility.Visible;
            // Applies the stored language without saving: 0 is simplified Chinese, 1 traditional
            // Chinese, any other value English.
            switch (LCUser.ClientLanugage)
            {
                case 0:
                    SetLang_CN(false);
                    break;
                case 1:
                    SetLang_TW(false);
                    break;
                default:
                    SetLang_EN(false);
                    break;
            }
        }



        /// <summary>
        /// 显示哪个语言
        /// </summary>
        /// <param name="newLangID"></param>
        /// <param name="sendtoserver"></param>
        public void SaveLang(int newLangID,bool sendtoserver)
        {
            // Only a user choice (sendtoserver true) re-runs InitLanguage. In both cases every
            // created page is then refreshed.
            LCUserLanguage.SetLanguage(newLangID,sendtoserver);
            if (sendtoserver==true)
            {
                InitLanguage();
            }
            RefreshForLanguage();
        }

        public void InitLanguage()
        {
            // Delegates to LCUserLanguage with this control as the argument.
            LCUserLanguage.InitLanguageBySetting(this);
        }

        public void SetLang_CN(bool save)
        {

            // Switches language, ticks the simplified Chinese item and hides the other ticks. The
            // null checks cover calls made before LoadStatusButtonMenu.
            SaveLang(ClientLanguageType.Simplified_Chinese,save);
            if (item_lang_cn != null) item_lang_cn.showicon();
            if (item_lang_tw != null) item_lang_tw.hideicon();
            if (item_lang_en != null)
            item_lang_en.hideicon();
            UpdateControlsLang();
        }

        public void SetLang_TW(bool save)
        {

            // Same sequence for traditional Chinese.
            SaveLang(ClientLanguageType.Traditional_Chinese,save);
            if (item_lang_tw != null) item_lang_tw.showicon();
            if (item_lang_cn != null) item_lang_cn.hideicon();
            if (item_lang_en != null)
            item_lang_en.hideicon();
            UpdateControlsLang();
        }

        public void SetLang_EN(bool save)
        {


            // Same sequence for English.
            SaveLang(ClientLanguageType.English, save);
            if (item_lang_en != null)
            item_lang_en.showicon();
            if (item_lang_cn != null) item_lang_cn.hideicon();
            if (item_lang_tw != null) item_lang_tw.hideicon();
            UpdateControlsLang();
        }

        public void UpdateControlsLang()
        {
           
            // Only the menu bar is refreshed here; the pages are handled by RefreshForLanguage.
            MenuBar1.RefreshLang();
            
        }

        void item_lang_en_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A menu click saves the choice to the server and closes the language popup.
            SetLang_EN(true);
            Pop_LangMenu.IsOpen = false;
        }

        void item_lang_tw_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            SetLang_TW(true);
            Pop_LangMenu.IsOpen = false;
        }

        void item_lang_cn_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            SetLang_CN(true);
            Pop_LangMenu.IsOpen = false;
        }

        public string GetDynamicString(string key)
        {
            // Looks up the localized text for the key in LCUserLanguage's current language.
            return LCUserLanguage.GetDynamicString(key);
        }

        public string GetDynamicString(int language,string key)
        {
            // Same lookup for an explicit language id.
            return LCUserLanguage.GetDynamicString(language, key);
        }

        private void RefreshForLanguage()
        {
            // Only pages created so far are refreshed. The export page uses InitLanguage instead,
            // and OnChangeLanguage is raised last.
            if (GroupManage != null)
                GroupManage.RefreshForLanguage();
            if (UserManage != null)
                UserManage.RefreshForLanguage();
            if (SystemSetting != null)
                SystemSetting.RefreshForLanguage();
            if (KnowledgeBase != null)
                KnowledgeBase.RefreshForLanguage();
            if (SystemLog != null)
                SystemLog.RefreshForLanguage();
            if (SystemLogExport != null)
                SystemLogExport.InitLanguage();
            if (HelpPage != null)
                HelpPage.RefreshForLanguage();

                if (OnChangeLanguage != null)
                {
                    OnChangeLanguage(this, new DefaultEventArgs());
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
