using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.ServiceModel;
using LiveChat.CustomControls;
using LiveChat.Entities;
using LiveChat.UserControls.LCUserService;

namespace LiveChat.UserControls
{
    /// <summary>
    /// 监控端主界面: 菜单栏, 监控(坐席与会话树), 数据中心, 聊天记录
    /// </summary>
    public partial class LCMonitorMainGrid : UserControl
    {
        private int LastActivate = -1;

        public Window monitorMainWindow;
        public LCMonitorMonitoring Monitoring;
        public LCMonitorDataCenter DataCenter;
        public LCMonitorHistory MonitorHistory;
        public LCMonitorInternalChat UserChatForm;

        /// <summary>
        /// 监控页左侧的坐席列表
        /// </summary>
        private TreeView TV_AllService;
        private bool ShowAllService = false;
        private string TempLoadedOnlineUser = string.Empty;

        #region 事件
        public event DefaultEvent WindowLoaded;//窗口加载事件
        public event DefaultEvent OnLoadingMessage;//窗口消息事件
        public event DefaultEvent OnLogout;//注销事件
        public event DefaultEvent OnQuit;//退出事件
        public event DefaultEvent OnClickInternalChatSection;//内部聊天
        public event DefaultEvent OnServerDisconnect;//服务器断开连接
        public event DefaultEvent OnChangeLanguage;//更改语言事件
        public event SearchEvent OnSearchChat;//查询聊天记录

        System.Timers.Timer sysTimeRefresh;
        #endregion 事件

        LiveChatServiceSoapClient m_LCService = null;

        #region 构造函数
        public LCMonitorMainGrid()
        {
            try
            {
                InitLanguage();
                InitializeComponent();

                ShowLoadingMesasge(GetDynamicString("Loading_Window"));

                Menubar1.MainGrid = this;
                Menubar1.Init();
                Menubar1.OnLogoutClick += new DefaultEvent(Menubar1_OnLogoutClick);
                Menubar1.OnQuitClick += new DefaultEvent(Menubar1_OnQuitClick);

                Monitoring = new LCMonitorMonitoring(this, out TV_AllService);
                Gd_Monitoring.Children.Add(Monitoring);
                UserChatForm = new LCMonitorInternalChat();
                UserChatForm.monitorMainGrid = this;

                UserMessageProcessor.OnDisconnectedServer += new MessageEvent(UserMessageProcessor_OnDisconnectedServer);
                UserMessageProcessor.OnReceivedWebRoot += new MessageEvent(UserMessageProcessor_OnReceivedWebRoot);
                UserMessageProcessor.OnChatStart += new ChatSessionEvent(UserMessageProcessor_OnChatStart);
                UserMessageProcessor.OnChatEnd += new ChatSessionEvent(UserMessageProcessor_OnChatEnd);
                UserMessageProcessor.OnAddToBlackList += new ChatSessionEvent(UserMessageProcessor_OnAddToBlackList);
                UserMessageProcessor.OnTransferChat += new TransferEvent(UserMessageProcessor_OnTransferChat);
                UserMessageProcessor.OnUserMessage += new UserMessageEvent(UserMessageProcessor_OnUserMessage);
                UserMessageProcessor.OnReceiveVisitorChatMessage += new UserMessageEvent(UserMessageProcessor_OnReceiveVisitorChatMessage);
                UserMessageProcessor.OnServiceConnected += new ServiceConnectedEvent(UserMessageProcessor_OnServiceConnected);
                UserMessageProcessor.OnServiceLogout += new ServiceLogoutEvent(UserMessageProcessor_OnServiceLogout);
                UserMessageProcessor.OnLogoutService += new UserEvent(UserMessageProcessor_OnLogoutService);
                UserMessageProcessor.OnUserEvent += new UserEvent(UserMessageProcessor_OnUserEvent);

                sysTimeRefresh = new System.Timers.Timer();
                sysTimeRefresh.Interval = 1000;
                sysTimeRefresh.Elapsed += new System.Timers.ElapsedEventHandler(sysTimeRefresh_Elapsed);
                sysTimeRefresh.Start();

                LCUser.IsMainFormReady = true;

                LoadLangMenu("LangMenu");
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "LCMonitorMainGrid 构造函数");
            }
        }
        #endregion 构造函数

        #region 初始界面，获取数据
        /// <summary>
        /// 收到服务地址后加载坐席, 分组与会话数据
        /// </summary>
        private void Init()
        {
            bool IsSuccess = false;
            try
            {
                if (LCUser.WebRoot == "" || LCUser.WebRoot.Length < 5)
                {
                    ShowAlertBox(GetDynamicString("A_GetPathFail"), GetDynamicString("A_GetPathFail"), AlertType.Error);
                }
                else
                {
                    ShowLoadingMesasge(GetDynamicString("A_LoadData"));
                    try
                    {
                        LC_GetCompany();
                    }
                    catch (Exception ex)
                    {
                        ShowAlertBox("LCMonitorMainGrid", "Init", GetDynamicString("A_GetCompanyInofFail"), GetDynamicString("A_GetCompanyInofFail"), ex, AlertType.Error);
                    }
                    LC_GetData();
                    foreach (DataRow user in GetMyServices())
                    {
                        if (IsOnline(user))
                        {
                            LC_GetChatList(Convert.ToInt32(user["AutoUserId"]));
                        }
                    }
                    IsSuccess = true;
                }
                ShowLoadingMesasge(GetDynamicString("A_Complete"));
            }
            catch (Exception ex)
            {
                ShowAlertBox("LCMonitorMainGrid", "Init", GetDynamicString("A_GetUserListErr"), GetDynamicString("A_GetUserListErr"), ex, AlertType.Error);
            }
            LCUser.IsMainFormOpened = true;
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(delegate()
            {
                BindServiceTree();
            }));
            if (WindowLoaded != null)
            {
                WindowLoaded(this, new DefaultEventArgs(IsSuccess));
            }
        }

        private LiveChatServiceSoapClient LCService
        {
            get
            {
                if (m_LCService == null)
                {
                    try
                    {
                        m_LCService = new LiveChatServiceSoapClient("LiveChatServiceSoap"
                                , new EndpointAddress(LCUser.WebRoot + "LiveChatService.asmx"));
                    }
                    catch (Exception ex)
                    {
                        ShowAlertBox("LCMonitorMainGrid", "LCService", GetDynamicString("ExceptionTitle_WebService2"),
                            GetDynamicString("ExceptionDescription_WebService2"), ex, AlertType.Warning);
                    }
                }
                return m_LCService;
            }
        }

        /// <summary>
        /// 获取企业信息
        /// </summary>
        private void LC_GetCompany()
        {
            if (LCService != null)
            {
                string strxmlCompany = m_LCService.LC_GetCompany(LCUser.AuthCode, LCUser.CompanyId, LCUser.AutoUserId);
                LCUser.CompanyEntity = Serializer.ConvertToObject(strxmlCompany, typeof(TestCompany)) as TestCompany;
            }
        }

        /// <summary>
        /// 获取分组与坐席列表
        /// </summary>
        private void LC_GetData()
        {
            if (LCService != null)
            {
                string onlines;
                string returnValue = m_LCService.LC_MonitorGetGroupUsers(out onlines,
                    LCUser.AuthCode, LCUser.CompanyId, LCUser.AutoUserId, 0);
                if (!string.IsNullOrEmpty(returnValue))
                {
                    DataSet userstatus = Serializer.ConvertToObject(returnValue, typeof(DataSet)) as DataSet;
                    LCUser.GroupsList = userstatus.Tables.Contains("GroupListEntity") ? userstatus.Tables["GroupListEntity"] : null;
                    LCUser.UsersList = userstatus.Tables.Contains("UserListEntity") ? userstatus.Tables["UserListEntity"] : null;
                }
                TempLoadedOnlineUser = string.IsNullOrEmpty(onlines) ? string.Empty : "," + onlines + ",";
            }
        }

        /// <summary>
        /// 获取某坐席的会话列表, 放入LCUser.MonitorChatList
        /// </summary>
        private void LC_GetChatList(int serviceid)
        {
            try
            {
                if (LCService == null)
                {
                    return;
                }
                string returnValue = m_LCService.LC_MonitorGetChatList(LCUser.AuthCode, LCUser.CompanyId, LCUser.AutoUserId, serviceid);
                lock (this)
                {
                    DataTable chats = ChatTable;
                    if (chats != null)
                    {
                        foreach (DataRow row in chats.Select("ServiceId='" + serviceid.ToString() + "'"))
                        {
                            chats.Rows.Remove(row);
                        }
                    }
                    if (!string.IsNullOrEmpty(returnValue))
                    {
                        DataSet ds = Serializer.ConvertToObject(returnValue, typeof(DataSet)) as DataSet;
                        if (ds != null && ds.Tables.Count > 0)
                        {
                            if (chats == null)
                            {
                                LCUser.MonitorChatList = ds;
                            }
                            else
                            {
                                chats.Merge(ds.Tables[0]);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "LC_GetChatList");
            }
        }

        private DataTable ChatTable
        {
            get
            {
                if (LCUser.MonitorChatList == null || LCUser.MonitorChatList.Tables.Count == 0)
                {
                    return null;
                }
                return LCUser.MonitorChatList.Tables[0];
            }
        }

        /// <summary>
        /// 获取会话记录
        /// </summary>
        public DataSet LC_GetChatLog(Guid chatsessionid)
        {
            try
            {
                if (LCService != null)
                {
                    string returnValue = m_LCService.LC_MonitorGetChatLogs(LCUser.AuthCode, LCUser.CompanyId, LCUser.AutoUserId, chatsessionid, true);
                    if (!string.IsNullOrEmpty(returnValue))
                    {
                        return Serializer.ConvertToObject(returnValue, typeof(DataSet)) as DataSet;
                    }
                }
            }
            catch (Exception ex)
            {
                ShowAlertBox("LCMonitorMainGrid", "LC_GetChatLog", GetDynamicString("ExceptionTitle_Default"),
                    GetDynamicString("ExceptionDescription_Default"), ex);
            }
            return null;
        }
        #endregion

        #region 发送消息
        public bool LC_SendMessage(string message)
        {
            try
            {
                LCUser.Send(message);
                return true;
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "LC_SendMessage");
                return false;
            }
        }

        /// <summary>
        /// 开始监控会话
        /// </summary>
        public void LC_SendStartMonitor(Guid chatsessionid, int serviceid)
        {
            LC_SendMessage(MessageClass.GetStartMonitorMessage(LCUser.CompanyId, serviceid, chatsessionid, LCUser.AutoUserId));
        }

        /// <summary>
        /// 中断会话
        /// </summary>
        public void LC_SendBreakChat(Guid chatsessionid)
        {
            LC_SendMessage(MessageClass.GetBreakChatMessage(LCUser.CompanyId, LCUser.AutoUserId, chatsessionid));
        }
        #endregion

        #region 坐席与会话树
        private DataRow[] GetMyServices()
        {
            List<DataRow> result = new List<DataRow>();
            if (LCUser.UsersList == null)
            {
                return result.ToArray();
            }
            foreach (DataRow user in LCUser.UsersList.Rows)
            {
                if (user["RoleId"].ToString() == "4")
                {
                    result.Add(user);
                }
            }
            return result.ToArray();
        }

        private bool IsOnline(DataRow user)
        {
            if (TempLoadedOnlineUser != string.Empty)
            {
                return TempLoadedOnlineUser.Contains("," + user["AutoUserId"].ToString() + ",");
            }
            return user["LogonStatus"].ToString() != "0";
        }

        /// <summary>
        /// 绑定坐席树: 分组 - 坐席 - 会话
        /// </summary>
        private void BindServiceTree()
        {
            if (TV_AllService == null)
            {
                return;
            }
            lock (this)
            {
                BindServiceTree(TV_AllService);
            }
        }

        private void BindServiceTree(TreeView tree)
        {
            tree.Items.Clear();
            int onlineCount = 0;
            int chatCount = 0;
            if (LCUser.GroupsList != null && LCUser.UsersList != null && LCUser.User != null && LCUser.User.UserGroups != null)
            {
                List<int> myGroups = new List<int>(LCUser.User.UserGroups);
                List<string> countedServices = new List<string>();
                foreach (DataRow group in LCUser.GroupsList.Rows)
                {
                    string groupid = group["GroupId"].ToString();
                    if (!myGroups.Contains(Convert.ToInt32(groupid)))
                    {
                        continue;
                    }
                    TreeViewItem groupItem = new TreeViewItem();
                    groupItem.Name = "Group_" + groupid;
                    groupItem.Header = LCUser.GetLanguageStringForRead(group["GroupName"].ToString());
                    groupItem.Tag = group;
                    groupItem.IsExpanded = true;
                    tree.Items.Add(groupItem);

                    foreach (DataRow user in LCUser.UsersList.Select("RoleId='4' and ','+ GroupIdList + ',' like '%,' + " + groupid + " + ',%'"))
                    {
                        bool online = IsOnline(user);
                        if (!online && !ShowAllService)
                        {
                            continue;
                        }
                        string serviceid = user["AutoUserId"].ToString();
                        TreeViewItem serviceItem = new TreeViewItem();
                        serviceItem.Name = "Service_" + serviceid;
                        serviceItem.Header = user["UserId"].ToString() + "(" + LCUser.GetLanguageStringForRead(user["UserName"].ToString()) + ")";
                        serviceItem.Tag = user;
                        serviceItem.IsExpanded = true;
                        serviceItem.ContextMenu = new ContextMenu();
                        MenuItem history = new MenuItem();
                        history.Header = GetDynamicString("HistoryTab");
                        string userid = user["UserId"].ToString();
                        history.Click += delegate(object sender, RoutedEventArgs e) { SearchChat("userid", userid); };
                        serviceItem.ContextMenu.Items.Add(history);
                        groupItem.Items.Add(serviceItem);

                        bool counted = countedServices.Contains(serviceid);
                        if (online && !counted)
                        {
                            onlineCount++;
                        }
                        if (ChatTable == null)
                        {
                            continue;
                        }
                        foreach (DataRow chat in ChatTable.Select("ServiceId='" + serviceid + "'"))
                        {
                            TreeViewItem chatItem = new TreeViewItem();
                            chatItem.Name = "Chat_" + new Guid(chat["ChatSessionId"].ToString()).ToString().ToLower().Replace("-", "");
                            chatItem.Header = GetVisitorName(chat);
                            chatItem.Tag = chat;
                            serviceItem.Items.Add(chatItem);
                            if (!counted)
                            {
                                chatCount++;
                            }
                        }
                        countedServices.Add(serviceid);
                    }
                }
            }
            Monitoring.SetStartPageCounter(onlineCount, chatCount);
        }

        private string GetVisitorName(DataRow chat)
        {
            if (chat.Table.Columns.Contains("VisitorName") && chat["VisitorName"].ToString().Trim() != "")
            {
                return chat["VisitorName"].ToString();
            }
            return chat["VisitorId"].ToString();
        }

        /// <summary>
        /// 显示全部坐席或只显示在线坐席
        /// </summary>
        public void SelectServiceList(bool showAll)
        {
            ShowAllService = showAll;
            BindServiceTree();
        }

        /// <summary>
        /// 查找树中名称为name的所有节点
        /// </summary>
        public TreeViewItem[] SearchTreeViewItem(TreeView tree, string name)
        {
            List<TreeViewItem> result = new List<TreeViewItem>();
            SearchTreeViewItem(tree.Items, name, result);
            return result.ToArray();
        }

        private void SearchTreeViewItem(ItemCollection items, string name, List<TreeViewItem> result)
        {
            foreach (object obj in items)
            {
                TreeViewItem item = obj as TreeViewItem;
                if (item == null)
                {
                    continue;
                }
                if (item.Name == name)
                {
                    result.Add(item);
                }
                SearchTreeViewItem(item.Items, name, result);
            }
        }

        /// <summary>
        /// 打开某会话的监控页
        /// </summary>
        public void MonitorChat(TreeView tree, Guid chatsessionid)
        {
            string name = "Chat_" + chatsessionid.ToString().ToLower().Replace("-", "");
            TreeViewItem[] items = SearchTreeViewItem(tree, name);
            if (items.Length == 0 && ChatTable != null)
            {
                DataRow[] chats = ChatTable.Select("ChatSessionId='" + chatsessionid.ToString() + "'");
                if (chats.Length == 0)
                {
                    return;
                }
                BindServiceTree();
                items = SearchTreeViewItem(tree, name);
            }
            if (items.Length > 0)
            {
                tabControl1.SelectedIndex = 0;
                Monitoring.ShowMonitorZone(items[0]);
            }
        }

        /// <summary>
        /// 会话结束: 通知监控页, 并从会话列表中移除未打开的会话
        /// </summary>
        public void ProcessChatEnd(ChatSessionEventArgs e)
        {
            switch (e.Tag)
            {
                case "BreakChat":
                    Monitoring.ProcessBreakChat(e);
                    break;
                case "AcceptTransfer":
                    Monitoring.ProcessEndChatForAcceptTransfer(e);
                    break;
                case "AddToBlackList":
                    Monitoring.ProcessAddtoBlacklist(e);
                    break;
                default:
                    Monitoring.ProcessEndChat(e);
                    break;
            }
            RemoveChatFromList(e.ChatSessionId);
        }

        private void RemoveChatFromList(Guid chatsessionid)
        {
            if (ChatTable != null)
            {
                lock (this)
                {
                    foreach (DataRow row in ChatTable.Select("ChatSessionId='" + chatsessionid.ToString() + "'"))
                    {
                        ChatTable.Rows.Remove(row);
                    }
                }
            }
            if (!Monitoring.MonitorZoneDic.ContainsKey(chatsessionid))
            {
                BindServiceTree();
            }
        }

        /// <summary>
        /// 坐席的所有会话
        /// </summary>
        private List<Guid> GetServiceChats(int serviceid)
        {
            List<Guid> result = new List<Guid>();
            if (ChatTable != null)
            {
                foreach (DataRow row in ChatTable.Select("ServiceId='" + serviceid.ToString() + "'"))
                {
                    result.Add(new Guid(row["ChatSessionId"].ToString()));
                }
            }
            return result;
        }

        /// <summary>
        /// 修改坐席的某一列并刷新树
        /// </summary>
        private void SetServiceValue(int serviceid, string column, object value)
        {
            if (LCUser.UsersList != null)
            {
                foreach (DataRow row in LCUser.UsersList.Select("AutoUserId='" + serviceid.ToString() + "'"))
                {
                    row[column] = value;
                }
            }
            TempLoadedOnlineUser = string.Empty;
        }
        #endregion

        #region 接收消息
        private void InvokeUI(ThreadStart action)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(delegate()
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    UserErrorLog.Log(ex, "LCMonitorMainGrid");
                }
            }));
        }

        void UserMessageProcessor_OnReceivedWebRoot(object sender, MessageEventArgs e)
        {
            Init();
        }

        void UserMessageProcessor_OnDisconnectedServer(object sender, MessageEventArgs e)
        {
            sysTimeRefresh.Stop();
            if (OnServerDisconnect != null)
            {
                OnServerDisconnect(this, new DefaultEventArgs(GetDynamicString("A_ServerDisconnected")));
            }
        }

        void UserMessageProcessor_OnChatStart(object sender, ChatSessionEventArgs e)
        {
            LC_GetChatList(e.AutoUserId);
            InvokeUI(delegate() { BindServiceTree(); });
        }

        void UserMessageProcessor_OnChatEnd(object sender, ChatSessionEventArgs e)
        {
            InvokeUI(delegate() { ProcessChatEnd(e); });
        }

        void UserMessageProcessor_OnAddToBlackList(object sender, ChatSessionEventArgs e)
        {
            InvokeUI(delegate() { ProcessChatEnd(e); });
        }

        void UserMessageProcessor_OnTransferChat(object sender, TransferEventArgs e)
        {
            if (e.TransferType == "AcceptTransfer")
            {
                LC_GetChatList(e.TargetAutoUserId);
                LC_GetChatList(e.AutoUserId);
            }
            InvokeUI(delegate()
            {
                Monitoring.ProcessTransferMessage(e);
                if (e.TransferType == "AcceptTransfer")
                {
                    BindServiceTree();
                }
            });
        }

        void UserMessageProcessor_OnUserMessage(object sender, UserMessageEventArgs e)
        {
            if (e.IsUserChat)
            {
                if (UserChatForm != null)
                {
                    UserChatForm.ReceiveUserMessage(e);
                }
                return;
            }
            InvokeUI(delegate() { Monitoring.ReceiveUserMessage(e); });
        }

        void UserMessageProcessor_OnReceiveVisitorChatMessage(object sender, UserMessageEventArgs e)
        {
            InvokeUI(delegate() { Monitoring.ReceivedVisitorMessage(e); });
        }

        void UserMessageProcessor_OnServiceConnected(object sender, DefaultEventArgs e)
        {
            SetServiceValue(e.MyId, "LogonStatus", 1);
            LC_GetChatList(e.MyId);
            InvokeUI(delegate() { BindServiceTree(); });
        }

        void UserMessageProcessor_OnServiceLogout(object sender, DefaultEventArgs e)
        {
            ServiceLogout(e.MyId);
        }

        void UserMessageProcessor_OnLogoutService(object sender, UserEventArgs e)
        {
            ServiceLogout(e.TargetAutoUserId);
        }

        private void ServiceLogout(int serviceid)
        {
            SetServiceValue(serviceid, "LogonStatus", 0);
            InvokeUI(delegate()
            {
                foreach (Guid chatsessionid in GetServiceChats(serviceid))
                {
                    Monitoring.ProcessServiceLogou(new ChatSessionEventArgs(chatsessionid, serviceid, Guid.Empty, ChatStatus.Ended, "ServiceLogout"));
                    RemoveChatFromList(chatsessionid);
                }
                BindServiceTree();
            });
        }

        void UserMessageProcessor_OnUserEvent(object sender, UserEventArgs e)
        {
            if (e.MessageCode == "EnableUserResult")
            {
                SetServiceValue(e.TargetAutoUserId, "Enabled", e.Enable);
                InvokeUI(delegate() { BindServiceTree(); });
            }
            if (e.MessageCode != "DisableService")
            {
                return;
            }
            SetServiceValue(e.TargetAutoUserId, "Enabled", false);
            InvokeUI(delegate()
            {
                foreach (Guid chatsessionid in GetServiceChats(e.TargetAutoUserId))
                {
                    Monitoring.ProcessServiceDisable(new ChatSessionEventArgs(chatsessionid, e.TargetAutoUserId, Guid.Empty, ChatStatus.Ended, "DisableService"));
                    RemoveChatFromList(chatsessionid);
                }
                BindServiceTree();
            });
        }

        /// <summary>
        /// 系统检测: 服务到期与每分钟一次的在线激活
        /// </summary>
        private void sysTimeRefresh_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            sysTimeRefresh.Stop();
            if ((LCUser.CompanyEntity != null) && (LCUser.curWinSystemDateTime >= LCUser.CompanyEntity.ExpiredDate))
            {
                //服务到期
                LCUser.ExecuteAlertLogout(this, new DefaultEventArgs(GetDynamicString("Prompt_ServiceExpired_Now")));
                return;
            }
            try
            {
                if (LastActivate == -1 || LastActivate != LCUser.curWinSystemDateTime.Minute)
                {
                    LCUser.SendActivate();
                    LastActivate = LCUser.curWinSystemDateTime.Minute;
                }
            }
            catch (Exception ex)
            {
                LastActivate = -1;
                UserErrorLog.Log(ex, "sysTimeRefresh_Elapsed");
            }
            sysTimeRefresh.Start();
        }
        #endregion

        #region 菜单与页面
        void Menubar1_OnLogoutClick(object sender, DefaultEventArgs e)
        {
            sysTimeRefresh.Stop();
            if (OnLogout != null)
            {
                OnLogout(sender, e);
            }
        }

        void Menubar1_OnQuitClick(object sender, DefaultEventArgs e)
        {
            if (OnQuit != null)
            {
                OnQuit(sender, e);
            }
            else
            {
                Environment.Exit(0);
            }
        }

        public void GetMonitoring()
        {
            tabControl1.SelectedIndex = 0;
        }

        public void GetMonitorDataCenter()
        {
            tabControl1.SelectedIndex = 1;
        }

        private void tabControl1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.OriginalSource != tabControl1)
            {
                return;
            }
            if (tabControl1.SelectedIndex == 1 && DataCenter == null)
            {
                DataCenter = new LCMonitorDataCenter();
                DataCenter.monitorMainGrid = this;
                DataCenter.InitSelection();
                Gd_DataCenter.Children.Add(DataCenter);
            }
            else if (tabControl1.SelectedIndex == 2 && MonitorHistory == null)
            {
                MonitorHistory = new LCMonitorHistory();
                MonitorHistory.monitorMaingrid = this;
                Gd_History.Children.Add(MonitorHistory);
                MonitorHistory.Init();
                MonitorHistory.BindData(MonitorHistory.TV_AllService, true);
            }
        }

        /// <summary>
        /// 查询聊天记录, 由窗口打开聊天记录查询
        /// </summary>
        private void SearchChat(string key, string value)
        {
            if (OnSearchChat != null)
            {
                SearchEventArgs e = new SearchEventArgs();
                e.SearchKey = key;
                e.SearchValue = value;
                e.StartTime = LCUser.curWinSystemDateTime.Date;
                e.EndTime = LCUser.curWinSystemDateTime;
                OnSearchChat(this, e);
            }
        }

        private void Btn_InternalChat_Click(object sender, RoutedEventArgs e)
        {
            if (OnClickInternalChatSection != null)
            {
                OnClickInternalChatSection(this, new DefaultEventArgs());
            }
        }

        private void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Menubar1.HiddenAllMenu();
        }

        private void ShowLoadingMesasge(string message)
        {
            if (OnLoadingMessage != null)
            {
                OnLoadingMessage(this, new DefaultEventArgs(message));
            }
        }
        #endregion

        #region 提示框
        public void ShowAlertBox(string msg_short, string msg_long, AlertType type)
        {
            ShowAlertBox(null, "", "", msg_short, msg_long, null, type);
        }

        public void ShowAlertBox(Window win, string msg_short, string msg_long, AlertType type)
        {
            ShowAlertBox(win, "", "", msg_short, msg_long, null, type);
        }

        public void ShowAlertBox(string classname, string methodname, string title_forUser, string description_forUser, Exception ex)
        {
            ShowAlertBox(null, classname, methodname, title_forUser, description_forUser, ex, AlertType.Error);
        }

        public void ShowAlertBox(string classname, string methodname, string title_forUser, string description_forUser, Exception ex, AlertType type)
        {
            ShowAlertBox(null, classname, methodname, title_forUser, description_forUser, ex, type);
        }

        public void ShowAlertBox(Window win, string classname, string methodname, string title_forUser, string description_forUser, Exception ex, AlertType type)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(delegate()
            {
                AlertEventArgs AEA = new AlertEventArgs();
                AEA.win = win ?? monitorMainWindow;
                AEA.classname = classname;
                AEA.methodname = methodname;
                AEA.title_forUser = title_forUser;
                AEA.description_forUser = description_forUser;
                AEA.ex = ex;
                AEA.type = type;
                LCUser.ShowAlert(monitorMainWindow, AEA);
            }));
        }

        public TaskDialogResult ShowConfirmBox(Window win, string title, string descript, TaskDialogIcon icon, TaskDialogButton buts)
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
        #endregion

        #region 语言
        public LCMenu LangMenu;
        private List<LCMenuItem> LangItems = new List<LCMenuItem>();

        public void ShowLangMenu()
        {
            Pop_LangMenu.IsOpen = true;
        }

        private void LoadLangMenu(string menuname)
        {
            LangMenu = new LCMenu(menuname);
            LangMenu.MenuMainGrid.RowDefinitions.Clear();
            LangMenu.MenuMainGrid.ColumnDefinitions.Clear();
            string[] ids = { "statusbutton_online", "statusbutton_absent", "statusbutton_busy" };
            string[] texts = { " 简体中文", " 繁体中文", " English" };
            for (int i = 0; i < ids.Length; i++)
            {
                int language = i;
                LangMenu.MenuMainGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(20) });
                LCMenuItem item = new LCMenuItem(ids[i], texts[i], false, LangMenu, "/LiveChat.UserControls;component/Images/tick.png");
                item.MenuIcon.Visibility = Visibility.Hidden;
                item.MouseLeftButtonUp += delegate(object sender, MouseButtonEventArgs e)
                {
                    SetLang(language, true);
                    Pop_LangMenu.IsOpen = false;
                };
                LangMenu.MenuMainGrid.Children.Add(item);
                item.SetValue(Grid.RowProperty, i);
                LangItems.Add(item);
            }
            LangMenu.MenuMainGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(10) });
            LangMenu.MenuBorder.SetValue(Grid.RowSpanProperty, 10);
            GD_LangMenu.Children.Add(LangMenu);
            GD_LangMenu.RegisterName(menuname, LangMenu);
            SetLang(LCUser.ClientLanugage, false);
        }

        /// <summary>
        /// 切换语言, save为true时保存到服务器
        /// </summary>
        public void SetLang(int language, bool save)
        {
            LCUserLanguage.SetLanguage(language, save);
            if (save)
            {
                InitLanguage();
            }
            for (int i = 0; i < LangItems.Count; i++)
            {
                if (i == language)
                {
                    LangItems[i].showicon();
                }
                else
                {
                    LangItems[i].hideicon();
                }
            }
            RefreshForLanguage();
        }

        public void InitLanguage()
        {
            LCUserLanguage.InitLanguageBySetting(this);
        }

        private void RefreshForLanguage()
        {
            Menubar1.RefreshLang();
            Monitoring.RefreshForLanguage();
            if (DataCenter != null)
            {
                DataCenter.RefreshForLanguage();
            }
            if (MonitorHistory != null)
            {
                MonitorHistory.RefreshForLanguage();
            }
            if (UserChatForm != null)
            {
                UserChatForm.RefreshForLanguage();
            }
            if (OnChangeLanguage != null)
            {
                OnChangeLanguage(this, new DefaultEventArgs());
            }
        }

        public string GetDynamicString(string key)
        {
            return LCUserLanguage.GetDynamicString(key);
        }
        #endregion
    }
}
