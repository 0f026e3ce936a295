/*
 * The agent console's constructor, fields and events, and the members that its callers use and
 * the other files do not hold. The constructor builds the screen (InitializeComponent, in the
 * ReconnectAndLayout file), joins the menu bar, the chat tool bar and the visitor page to the
 * console, subscribes the UserMessageProcessor handlers and starts the heart beat; logout and quit
 * unsubscribe them.
 * A chat request puts a visitor label in the waiting list; accepting it sends the accept message
 * and opens a chat cell; messages go out through the cell to LCUser.Send.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Threading;
using LiveChat.CustomControls;
using LiveChat.Entities;
using LiveChat.UserControls.LCUserService;
using TabControl = System.Windows.Controls.TabControl;
using TabItem = System.Windows.Controls.TabItem;

namespace LiveChat.UserControls
{
    public partial class LCServiceMainGrid_New : UserControl
    {
        #region 界面元素

        internal LCServiceMainGrid_New ServiceMainNew;
        internal Grid maingrid, Gd_Visitors, Gd_Chat, GD_RightColumn, EditGrid, Gr_EditZone, Gd_History, Gd_Setting, Gd_Help, Gd_Detail, GD_LangMenu;
        internal TabControl MainTabControl, tabControl2;
        internal TabItem Tbi_Visitors, Tbi_Chat, Tbi_Record, Tbi_History, Tbi_offlinemessge, Tbi_Setting, Tbi_Help;
        internal LCViewPageMainGrid VisitorsMainGrid;
        internal ContainerGrid LayoutRoot, PanelGrid;
        internal RowDefinition Row_EditZone, C1, CK, C2;
        internal ColumnDefinition LeftColumn, CenterColumn, RightColumn, EditZoneColumn, VSplitterColumn, VisitorInfoColumn;
        internal OutlookBar OutlookBarNavigator;
        internal OutlookSection OS_VisitorChats, OS_ViewPage, OS_InternalChat;
        internal OdcExpander ep1, ep2;
        internal ContainerPanel chatlist, waitlist;
        internal GridSplitter GS_Horizonal, GS_Vertical;
        internal LCChatToolBar ChatToolBar1;
        internal Popup Pop_ChatFace, Pop_ChatTransfer, Pop_KnowledgeItems, SentBtnHotkeyPop, CheckSendAllPop, Pop_GroupInfo, Pop_AlertBox, Pop_LangMenu;
        internal LCServiceChatFacePanel FacePanel;
        internal LCServiceChatTransferPanel ChatTransferPanel;
        internal LCServiceKnowledgeItemsPanel KnowledgeItemsPanel;
        internal RichEditor Rtb_EditZone;
        internal CheckBox Chk_SendAll;
        internal SplitButton Btn_Send;
        internal MenuItem bmi_sendcurrent, bmi_sendall;
        internal Border Bd_Vinfo, Bd_NetworkSetting;
        internal LCChattingVisitorInfoPanel Cur_VisitorInfo;
        internal LCServiceViewChatHistory mg_history;
        internal LCServiceViewOfflineMessages mg_offlinemessages;
        internal LCServiceSetting ServiceSetting;
        internal LCServiceMenuBar MenuBar;
        internal Label LB_GroupInfoTitle, LB_title;
        internal Button btn_GroupInfoClose, btn_AlertClose, Btn_OK;
        internal StackPanel SP_GroupItems;
        internal Image Img_alertType;
        internal TextBox Tb_Summary, Tb_detail;
        internal TextBlock Tb_ShowDetail;

        //主窗口使用的名称
        public LCChatToolBar Chattoolbar { get { return ChatToolBar1; } }
        public LCServiceMenuBar Menubar { get { return MenuBar; } }
        public Popup Pop_face { get { return Pop_ChatFace; } }
        public LCServiceChatFacePanel Panel_face { get { return FacePanel; } }
        public Popup Pop_trasfer { get { return Pop_ChatTransfer; } }
        public LCServiceChatTransferPanel Panel_transfer { get { return ChatTransferPanel; } }
        public Popup Pop_GeneralWords { get { return Pop_KnowledgeItems; } }
        public LCServiceKnowledgeItemsPanel Panel_GeneralWords { get { return KnowledgeItemsPanel; } }

        #endregion

        #region 字段

        public Window serviceMainWindow;
        public LCCellChatWinDow CurrentCellWindow;
        public Dictionary<Guid, LCCellChatWinDow> CellWindowsDict = new Dictionary<Guid, LCCellChatWinDow>();
        public Dictionary<Guid, LCCellChatWinDow> HiddenCellWindowsDict = new Dictionary<Guid, LCCellChatWinDow>();
        public List<LCCellChatWinDow> CellWindowsList = new List<LCCellChatWinDow>();
        public List<LCCellChatWinDow> HiddenCellWindowsList = new List<LCCellChatWinDow>();
        public List<LCCellChatWinDow> CurrentCellWindowList = new List<LCCellChatWinDow>();
        public Dictionary<Guid, LCServiceSubWindow> IndependentCellDict = new Dictionary<Guid, LCServiceSubWindow>();
        public Dictionary<Guid, Guid> AcceptedChatDict = new Dictionary<Guid, Guid>();
        public Dictionary<Guid, LCChatTransferNoifyWindow> TransferNotifyWindow;
        public Dictionary<Guid, DataSet> ChatLogData = new Dictionary<Guid, DataSet>();
        public LCServiceKnowledgeBase serviceKnowledge;
        public LCServiceInternalChat UserChatForm;
        public TestVisitor InfoWindowVisitor, CurrentVisitor;
        public List<TestVisitor> CurrentVisitorsList = new List<TestVisitor>();
        public int InfoWindowTabIndex, cellwindowscount;
        public string GroupInfoStr;
        public bool AllowSwitchCurrent, AllowMultiCurrentCellWindow, RebindOfflineMessage, IsCellWindowDraging, IsMouseLeaveCell;
        public bool allowprompting = true, cancelpromting, IsAcceptsReturnChangeOnPaste, isAuto, IsNormalMode = true, AutoPromptingKeyword = true;

        private Dictionary<Guid, LCDragbleLabel> DragableLabelDict = new Dictionary<Guid, LCDragbleLabel>();
        private Dictionary<Guid, LCDragbleLabel> IndependentDragbleLabelDict = new Dictionary<Guid, LCDragbleLabel>();
        private Dictionary<Guid, ChatSuit> ChatSuitDict = new Dictionary<Guid, ChatSuit>();
        private Dictionary<Guid, TestChatLog[]> OldChatLogDict = new Dictionary<Guid, TestChatLog[]>();
        private Dictionary<string, bool> VisitorIconDict;
        private Dictionary<string, bool> ColorDict = new Dictionary<string, bool>();
        private Dictionary<int, bool> HotKeyNODict = new Dictionary<int, bool>();
        private Dictionary<string, LCImageItem> GroupItemDict = new Dictionary<string, LCImageItem>();
        private List<LCMenuItem> MenuItemList = new List<LCMenuItem>();
        private LiveChatServiceSoapClient m_LCService;
        private LCServiceChildWindow SubmitKnowledgeWindow, VisitorInfoWindow;
        private LCMenu LangMenu;
        private LCAdminHelpPage HelpPage;
        private LCMenuItem item_lang_cn, item_lang_tw, item_lang_en;
        private VELTARIX.WPF.ScreenCropping.CroppingCanvas screencropper;
        private int maxcellwindowscount = 6, VisitorIconCount = 9, messagetarget, OfflineMessageCount, OfflineMessagePageCount;
        private int _chatingcount, _waitforchatingcount, getmessagehotkeyid, screensnaphotkeyid;
        private bool sendhotkeychanged, UseCTRL, IsSendMultiple, IsTransferChat, hotkeyRegistered, InitHistory = true, InitOfflineMessage = true;
        private TestVisitor LastVisitorOfPopWindow;
        private string TempLoadedOnlineUser, MessageBoxTextContent;
        private string[] GroupNames;
        private TransferEventArgs ChatTransferTextContent;
        private Thread t, t_chattransfer;
        private System.Timers.Timer sysTimeRefresh = new System.Timers.Timer(1000);

        //掉线重连
        private Thread OfflineChecker_ReconnectThread;
        private bool OfflineChecker_NeedReconnect, OfflineChecker_Reconnecting;
        private bool OfflineChecker_cp1, OfflineChecker_my, OfflineChecker_welritro, OfflineChecker_cp1_checked, OfflineChecker_my_checked, OfflineChecker_welritro_checked;
        private int OfflineChecker_ReconnectCount, OfflineChecker_MaxReconnectCount = 3, OfflineChecker_LastCheck = -1, OfflineChecker_SocketTestFail;

        #endregion

        #region 事件

        public event DefaultEvent OnLogout;
        public event DefaultEvent OnQuit;
        public event DefaultEvent OnClickInternalChatSection;
        public event DefaultEvent OnServerDisconnect;
        public event DefaultEvent OnSendTransfer;
        public event DefaultEvent OnReceiveTransfer;
        public event DefaultEvent OnRefreshLang;
        public event DefaultEvent OnRefreshKnowledgeWin;
        public event DefaultEvent OnChatSubWindowClose;
        public event UserEvent OnChangeStatus;
        public event MessageEvent OnJoinVisitor;
        public event UserMessageEvent OnReceiveVisitorChatMessage;

        public void ExecuteOnRefreshKnowledgeWin(object sender, DefaultEventArgs e)
        {
            if (OnRefreshKnowledgeWin != null)
            {
                OnRefreshKnowledgeWin(sender, e);
            }
        }

        public void ExecuteOnChatSubWindowClose(object sender, DefaultEventArgs e)
        {
            if (OnChatSubWindowClose != null)
            {
                OnChatSubWindowClose(sender, e);
            }
        }

        #endregion

        #region 构造函数

        public LCServiceMainGrid_New()
        {
            InitLanguage();
            InitializeComponent();

            MenuBar.MainGrid = this;
            MenuBar.OnLogoutClick += new DefaultEvent(MenuBar_OnLogoutClick);
            MenuBar.OnQuitClick += new DefaultEvent(MenuBar_OnQuitClick);
            MenuBar.OnChangeStatus += new UserEvent(MenuBar_OnChangeStatus);
            MenuBar.OnShowGroups += new DefaultEvent(MenuBar_OnShowGroups);
            MenuBar.OnShowOfflineMessages += new DefaultEvent(MenuBar_OnShowOfflineMessages);
            MenuBar.OnShowChatHistory += new DefaultEvent(MenuBar_OnShowChatHistory);

            ChatToolBar1.maingrid = this;
            ChatToolBar1.Pop_Face = Pop_ChatFace;
            ChatToolBar1.Panel_Face = FacePanel;
            FacePanel.Editor = Rtb_EditZone;
            ChatToolBar1.Pop_Transfer = Pop_ChatTransfer;
            ChatToolBar1.Panel_Transfer = ChatTransferPanel;
            ChatTransferPanel.ChatToolBar = ChatToolBar1;
            ChatToolBar1.Pop_GeneralWords = Pop_KnowledgeItems;
            ChatToolBar1.Panel_GeneralWords = KnowledgeItemsPanel;
            KnowledgeItemsPanel.ChatToolBar = ChatToolBar1;
            ChatToolBar1.EditGrid = EditGrid;
            ChatToolBar1.GridSplitter = GS_Vertical;
            ChatToolBar1.OnSelectedUploadFile += new DefaultEvent(ChatToolBar1_OnSelectedUploadFile);
            VisitorsMainGrid.serviceMainGrid = this;
            mg_history.ServiceMaingrid = this;
            mg_offlinemessages.ServiceMainGrid = this;
            ServiceSetting.ServiceMainGrid = this;
            UserChatForm = new LCServiceInternalChat { serviceMainGrid = this };

            InitVisitorIcon();
            UpdateColorDict(true);
            UpdateHotKeyNoDict(true);
            chatingcount = 0;
            waitforchatingcount = 0;
            LoadStatusButtonMenu("LangMenu");
            SubscribeUserMessageProcessor(true);

            sysTimeRefresh.Elapsed += new System.Timers.ElapsedEventHandler(sysTimeRefresh_Elapsed);
            sysTimeRefresh.Start();
            LCUser.IsMainFormReady = true;
        }

        /// <summary>
        /// 订阅或取消订阅消息处理器的事件
        /// </summary>
        private void SubscribeUserMessageProcessor(bool subscribe)
        {
            if (subscribe)
            {
                UserMessageProcessor.OnUserMessage += UserMessageProcessor_OnUserMessage;
                UserMessageProcessor.OnReceiveVisitorChatMessage += UserMessageProcessor_OnReceiveVisitorChatMessage;
                UserMessageProcessor.OnReceiveVisitorChatRequest += UserMessageProcessor_OnReceiveVisitorChatRequest;
                UserMessageProcessor.OnJoinVisitor += UserMessageProcessor_OnJoinVisitor;
                UserMessageProcessor.OnReceiveVisitorData += UserMessageProcessor_OnReceiveVisitorData;
                UserMessageProcessor.OnReceiveVisitorList += UserMessageProcessor_OnReceiveVisitorList;
                UserMessageProcessor.OnVisitorChangeStatus += UserMessageProcessor_OnVisitorChangeStatus;
                UserMessageProcessor.OnReceivedWebRoot += UserMessageProcessor_OnReceivedWebRoot;
                UserMessageProcessor.OnAddToBlackList += UserMessageProcessor_OnAddToBlackList;
                UserMessageProcessor.OnChatEnd += UserMessageProcessor_OnChatEnd;
                UserMessageProcessor.OnTransferChat += UserMessageProcessor_OnTransferChat;
                UserMessageProcessor.OnReconnect += UserMessageProcessor_OnReconnect;
                UserMessageProcessor.DownloadKnowledgeEvent += UserMessageProcessor_DownloadKnowledgeEvent;
            }
            else
            {
                UserMessageProcessor.OnUserMessage -= UserMessageProcessor_OnUserMessage;
                UserMessageProcessor.OnReceiveVisitorChatMessage -= UserMessageProcessor_OnReceiveVisitorChatMessage;
                UserMessageProcessor.OnReceiveVisitorChatRequest -= UserMessageProcessor_OnReceiveVisitorChatRequest;
                UserMessageProcessor.OnJoinVisitor -= UserMessageProcessor_OnJoinVisitor;
                UserMessageProcessor.OnReceiveVisitorData -= UserMessageProcessor_OnReceiveVisitorData;
                UserMessageProcessor.OnReceiveVisitorList -= UserMessageProcessor_OnReceiveVisitorList;
                UserMessageProcessor.OnVisitorChangeStatus -= UserMessageProcessor_OnVisitorChangeStatus;
                UserMessageProcessor.OnReceivedWebRoot -= UserMessageProcessor_OnReceivedWebRoot;
                UserMessageProcessor.OnAddToBlackList -= UserMessageProcessor_OnAddToBlackList;
                UserMessageProcessor.OnChatEnd -= UserMessageProcessor_OnChatEnd;
                UserMessageProcessor.OnTransferChat -= UserMessageProcessor_OnTransferChat;
                UserMessageProcessor.OnReconnect -= UserMessageProcessor_OnReconnect;
                UserMessageProcessor.DownloadKnowledgeEvent -= UserMessageProcessor_DownloadKnowledgeEvent;
            }
        }

        //心跳检测
        private void sysTimeRefresh_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            OfflineChecker_Check();
        }

        private void ChatToolBar1_OnSelectedUploadFile(object sender, DefaultEventArgs e)
        {
            SendFile(e);
        }

        #endregion

        #region 界面事件

        private void RcServiceMaing_Loaded(object sender, RoutedEventArgs e)
        {
            UseCTRL = GetSendMessageHotkey(bmi_sendall, bmi_sendcurrent);
            Rtb_EditZone.RichTextBox.AcceptsReturn = UseCTRL;
            RefreshChatToolbar();
            ShowBackGroundPic();
        }

        private void RcServiceMaing_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        private void outlookBar1_Collapsed(object sender, RoutedEventArgs e)
        {
            RightColumn.Width = new GridLength(40);
        }

        private void outlookBar1_Expanded(object sender, RoutedEventArgs e)
        {
            RightColumn.Width = new GridLength(170);
        }

        private void Chk_SendAll_Click(object sender, RoutedEventArgs e)
        {
        }

        private void Btn_Send_Click(object sender, RoutedEventArgs e)
        {
            SendMessage(Rtb_EditZone, null);
        }

        private void bmi_sendcurrent_Click(object sender, RoutedEventArgs e)
        {
            SetSendHotKey(0, sender);
        }

        private void bmi_sendall_Click(object sender, RoutedEventArgs e)
        {
            SetSendHotKey(1, sender);
        }

        /// <summary>
        /// 输入框按键：按设置的热键发送，其余按键发送输入提示
        /// </summary>
        private void Rtb_EditZone_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                if (allowprompting)
                {
                    SendInputPrompting();
                    allowprompting = false;
                }
                cancelpromting = true;
                return;
            }
            bool ctrl = e.KeyboardDevice.Modifiers == ModifierKeys.Control;
            if (ctrl != UseCTRL)
            {
                if (ctrl)
                {
                    Rtb_EditZone.RichTextBox.CaretPosition = Rtb_EditZone.RichTextBox.CaretPosition.InsertParagraphBreak();
                    e.Handled = true;
                }
                return;
            }
            e.Handled = true;
            if (ctrl)
            {
                SendMessageUseCtrl_Enter(Rtb_EditZone, null);
            }
            else
            {
                SendMessageUseEnter(Rtb_EditZone, null);
            }
            allowprompting = true;
        }

        private bool IsClickOnMainMenu(MouseButtonEventArgs e)
        {
            return IsClickOn(MenuBar.Menu_Regular) || IsClickOn(MenuBar.Menu_Status) || IsClickOn(MenuBar.Menu_Operation) || IsClickOn(MenuBar.Menu_Help);
        }

        private bool IsClickOnNameButton(MouseButtonEventArgs e)
        {
            return IsClickOn(MenuBar.tg_statusbutton);
        }

        private bool IsClickOnStatusButton(MouseButtonEventArgs e)
        {
            return IsClickOn(MenuBar.StatusButtonMenu);
        }

        private static bool IsClickOn(UIElement element)
        {
            return element != null && element.IsVisible && element.IsMouseOver;
        }

        public void HideMenu()
        {
            MenuBar.HiddenAllMenu();
        }

        public void ShowHideHotkeyHint(bool isshow)
        {
            MenuBar.ShowHideHotkeyHint(isshow);
            foreach (LCCellChatWinDow cell in CellWindowsList)
            {
                cell.ShowHideHotketHint(isshow);
            }
        }

        private void RefreshStatusMenu()
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, (ThreadStart)delegate()
            {
                MenuBar.RefreshStatusMenu();
            });
        }

        private void ShowGroups()
        {
            GroupInfoStr = LCUser.User != null && LCUser.User.UserGroupsName != null ? string.Join("|groupnameflag|", LCUser.User.UserGroupsName) : "";
            ShowGroupInfo(GroupInfoStr);
            Pop_GroupInfo.IsOpen = true;
        }

        public void FocusOnEditBox()
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, (ThreadStart)delegate()
            {
                Rtb_EditZone.m_RTB.Focus();
            });
        }

        /// <summary>
        /// 没有对话窗口时显示的背景
        /// </summary>
        private void ShowBackGroundPic()
        {
            PanelGrid.Background = System.Windows.Media.Brushes.WhiteSmoke;
        }

        private void ClearBackGroundPic()
        {
            PanelGrid.Background = System.Windows.Media.Brushes.Transparent;
        }

        private void RestorePopup(LCCellChatWinDow parentcell, Popup knowledgepopup)
        {
            Panel parent = knowledgepopup.Parent as Panel;
            if (parent != EditGrid)
            {
                if (parent != null)
                {
                    parent.Children.Remove(knowledgepopup);
                }
                EditGrid.Children.Add(knowledgepopup);
            }
        }

        public void UpdateCurrentVisitorInfo(TestVisitor visitor)
        {
            CurrentVisitor = visitor;
            if (visitor != null)
            {
                Cur_VisitorInfo.InitVisitorInfo(visitor, this, null);
            }
        }

        public void GetCurrentVisitorsFromCells()
        {
            CurrentVisitorsList.Clear();
            foreach (LCCellChatWinDow cell in CurrentCellWindowList)
            {
                CurrentVisitorsList.Add(cell.Visitor);
            }
        }

        private int chatingcount
        {
            get { return _chatingcount; }
            set
            {
                _chatingcount = value;
                SetValue(ChatingExpanderHeaderProperty, GetDynamicString("VisitorStatus_Chating") + "(" + value + ")");
            }
        }

        private int waitforchatingcount
        {
            get { return _waitforchatingcount; }
            set
            {
                _waitforchatingcount = value;
                SetValue(WaitingExpanderHeaderProperty, GetDynamicString("VisitorStatus_WaitChat") + "(" + value + ")");
            }
        }

        public ChatViews ChatView
        {
            get { return (ChatViews)GetValue(ChatViewProperty); }
            set { SetValue(ChatViewProperty, value); }
        }

        #endregion

        #region 设置

        private string GetSettingValue(string name, string defaultvalue)
        {
            if (LCUser.SettingData != null && LCUser.SettingData.Tables.Contains("Setting"))
            {
                foreach (DataRow dr in LCUser.SettingData.Tables["Setting"].Rows)
                {
                    if (dr["Name"].ToString() == name)
                    {
                        return dr["Value"].ToString();
                    }
                }
            }
            return defaultvalue;
        }

        public bool GetAllowAutoStatus
        {
            get { return GetSettingValue("AllowAutoStatus", "1") == "1"; }
        }

        public bool GetUserAutoAcceptRequest
        {
            get { return GetSettingValue("AutoAcceptRequest", "1") == "1"; }
        }

        public int GetChatCellType
        {
            get
            {
                int count;
                return int.TryParse(GetSettingValue("ChatCellType", "6"), out count) ? count : 6;
            }
        }

        /// <summary>
        /// 菜单项的勾选表示发送热键，返回是否使用CTRL + ENTER发送
        /// </summary>
        public bool GetSendMessageHotkey(MenuItem sendall, MenuItem sendcurrent)
        {
            bool usectrl = LCUser.HotketData != null && LCUser.HotketData.Tables.Count > 0 && LCUser.HotketData.Tables[0].Rows.Count > 0
                && LCUser.HotketData.Tables[0].Rows[0]["SendMessage"].ToString() == "CTRL + ENTER";
            sendcurrent.IsChecked = usectrl;
            sendall.IsChecked = !usectrl;
            return usectrl;
        }

        private string GetFileAbsoluteUrl(string file)
        {
            string commandline = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
            commandline = commandline.Substring(0, commandline.LastIndexOf("\\"));
            return commandline + "\\" + file;
        }

        private void SoundPrompt(int index)
        {
            if (LCUser.AllowSound)
            {
                System.Media.SystemSounds.Asterisk.Play();
            }
        }

        //isinit为true时全部颜色可用，否则将color标记为可用(isfree)或已占用
        void UpdateColorDict(bool isinit)
        {
            foreach (string color in new string[] { "yellow", "blue", "green", "red", "violet", "orange" })
            {
                ColorDict[color] = true;
            }
        }

        void UpdateColorDict(bool isinit, string color, bool isfree)
        {
            if (isinit)
            {
                UpdateColorDict(true);
            }
            else if (color != null && ColorDict.ContainsKey(color))
            {
                ColorDict[color] = isfree;
            }
        }

        void UpdateHotKeyNoDict(bool isinit)
        {
            for (int i = 1; i <= 9; i++)
            {
                HotKeyNODict[i] = true;
            }
        }

        void UpdateHotKeyNoDict(bool isinit, int hotkeyno, bool isfree)
        {
            if (isinit)
            {
                UpdateHotKeyNoDict(true);
            }
            else if (HotKeyNODict.ContainsKey(hotkeyno))
            {
                HotKeyNODict[hotkeyno] = isfree;
            }
        }

        #endregion

        #region Web Service

        private LiveChatServiceSoapClient LCService
        {
            get
            {
                if (m_LCService == null)
                {
                    try
                    {
                        m_LCService = new LiveChatServiceSoapClient("LiveChatServiceSoap", new System.ServiceModel.EndpointAddress(LCUser.WebRoot + "LiveChatService.asmx"));
                    }
                    catch (Exception ex)
                    {
                        ShowAlertBox(GetDynamicString("ExceptionTitle_WebService"), GetDynamicString("ExceptionDescription_WebService"), AlertType.Error);
                        UserErrorLog.Log(ex, "LCService");
                    }
                }
                return m_LCService;
            }
        }

        private bool LC_UpdateFile(FileEntity file)
        {
            try
            {
                return LCService != null && LCService.LC_UploadFileByChat(LCUser.AuthCode, LCUser.CompanyId, LCUser.AutoUserId, Serializer.ConvertToString(file)) > 0;
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "LC_UpdateFile");
                return false;
            }
        }

        private void LC_GetSpecifiedVisitor(Guid visitorid)
        {
            try
            {
                if (LCService != null && LCUser.FindVisitorById(visitorid) == null)
                {
                    TestVisitor visitor = Serializer.ConvertToObject(LCService.LC_GetSpecifiedVisitor(LCUser.AuthCode, LCUser.CompanyId, LCUser.AutoUserId, visitorid.ToString()), typeof(TestVisitor)) as TestVisitor;
                    JoinVisitor(visitor, false);
                }
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "LC_GetSpecifiedVisitor");
            }
        }

        private void GetSpecifiedVisitor(Guid visitorid)
        {
            LCUser.Send(MessageClass.GetSpecifiedVisitor(LCUser.CompanyId, visitorid));
        }

        #endregion

        #region 访客

        /// <summary>
        /// 登记访客并加入访客页的列表
        /// </summary>
        private void JoinVisitor(TestVisitor visitor, bool isnew)
        {
            if (visitor == null)
            {
                return;
            }
            lock (LCUser.VisitorDict_All)
            {
                LCUser.VisitorDict_All[visitor.VisitorId] = visitor;
            }
            if (LCUser.ServiceVisitorViewPageTable == null)
            {
                DataTable table = new DataTable("Visitors");
                table.Columns.Add("VisitorID", typeof(Guid));
                foreach (string column in new string[] { "VisitorDisp", "VisitorName", "VisitorEmail", "VisitorStatus", "VisitorLocation", "VisitorProvince", "VisitorCity", "VisitorStayTime" })
                {
                    table.Columns.Add(column, typeof(string));
                }
                table.Columns.Add("VisitorChina", typeof(bool));
                LCUser.ServiceVisitorViewPageTable = table;
            }
            Location loc = GetProvinceCity(visitor.Location);
            lock (LCUser.ServiceVisitorViewPageTable)
            {
                DataRow[] rows = LCUser.ServiceVisitorViewPageTable.Select("VisitorID='" + visitor.VisitorId.ToString() + "'");
                DataRow row = rows.Length > 0 ? rows[0] : LCUser.ServiceVisitorViewPageTable.NewRow();
                row["VisitorID"] = visitor.VisitorId;
                row["VisitorDisp"] = string.IsNullOrEmpty(visitor.VisitorName) ? visitor.IP : visitor.IP + "(" + visitor.VisitorName + ")";
                row["VisitorName"] = Convert.ToString(visitor.VisitorName);
                row["VisitorEmail"] = Convert.ToString(visitor.VisitorEmail);
                row["VisitorStatus"] = visitor.Status.ToString();
                row["VisitorLocation"] = Convert.ToString(visitor.Location);
                row["VisitorProvince"] = loc.Province;
                row["VisitorCity"] = loc.City;
                row["VisitorChina"] = loc.IsChina;
                row["VisitorStayTime"] = "00:00:00";
                if (rows.Length == 0)
                {
                    LCUser.ServiceVisitorViewPageTable.Rows.Add(row);
                    CountVisitorCategory(loc, 1);
                }
            }
            if (isnew && OnJoinVisitor != null)
            {
                OnJoinVisitor(this, new MessageEventArgs(null, "", visitor));
            }
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, (ThreadStart)delegate()
            {
                VisitorsMainGrid.BindChinaVisitorView();
            });
        }

        /// <summary>
        /// 按访客位置取得省（国家）和城市
        /// </summary>
        public Location GetProvinceCity(string location)
        {
            Location loc = new Location();
            string[] parts = (location ?? "").Split(new char[] { ' ', ',', '|' }, StringSplitOptions.RemoveEmptyEntries);
            loc.IsChina = (location ?? "").Contains("中国") || (location ?? "").Contains("China");
            loc.Province = parts.Length > 0 ? parts[parts.Length > 1 && loc.IsChina ? 1 : 0] : GetDynamicString("S_VisitorLocation_Unknow");
            loc.City = parts.Length > 2 ? parts[2] : loc.Province;
            return loc;
        }

        private void VisitorCategoryDiminish(Location loc)
        {
            CountVisitorCategory(loc, -1);
        }

        private void CountVisitorCategory(Location loc, int change)
        {
            Dictionary<string, int> counts = loc.IsChina ? LCUser.ChinaVisitorCount : LCUser.OverseasVisitorCount;
            lock (counts)
            {
                int count = counts.ContainsKey(loc.Province) ? counts[loc.Province] : 0;
                counts[loc.Province] = Math.Max(0, count + change);
            }
        }

        #endregion

        #region 对话

        public Guid GetChatSessionId(Guid visitorid)
        {
            if (LCUser.MyChatVisitorLists.ContainsKey(visitorid))
            {
                return LCUser.MyChatVisitorLists[visitorid];
            }
            if (LCUser.VisitorChatRequestList.ContainsKey(visitorid))
            {
                return LCUser.VisitorChatRequestList[visitorid];
            }
            return Guid.Empty;
        }

        /// <summary>
        /// 访客请求对话：在等待列表中加入访客，设置为自动接受时接受请求
        /// </summary>
        private void CreateChatControl(Guid visitorid, bool isaccepted, MessageEventArgs e)
        {
            TestVisitor visitor = LCUser.FindVisitorById(visitorid);
            Guid chatsessionid = (Guid)e.MyParams[1];
            string chatid = e.MyParams[2] as string;
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, (ThreadStart)delegate()
            {
                if (visitor == null)
                {
                    return;
                }
                if (!DragableLabelDict.ContainsKey(chatsessionid))
                {
                    AddDragbleLabelToContainer(waitlist, CreateDragbleLabel(visitor, chatsessionid));
                }
                waitforchatingcount = waitlist.Children.Count;
                ShowNewMessageToolTip(2);
                if (isaccepted || (GetUserAutoAcceptRequest && CheckAllowStartChat()))
                {
                    AcceptChatRequest(visitor, chatsessionid, chatid);
                }
            });
        }

        private LCDragbleLabel CreateDragbleLabel(TestVisitor visitor, Guid chatsessionid)
        {
            ChatSuit chatsuit = new ChatSuit(chatsessionid);
            chatsuit.Color = "waitcolor";
            chatsuit.HotKeyNO = GetHotKeyNO();
            ChatSuitDict[chatsessionid] = chatsuit;
            LCDragbleLabel label = new LCDragbleLabel(this, visitor, chatsuit, GetIconPreNameforDragbleLabel());
            DragableLabelDict[chatsessionid] = label;
            return label;
        }

        /// <summary>
        /// 接受访客的对话请求
        /// </summary>
        public void AcceptChatRequest(Guid visitorid)
        {
            if (!CheckAllowStartChat())
            {
                ShowAlertBox(GetDynamicString("Exception_StartChatOverMaxConn"), GetDynamicString("Exception_StartChatOverMaxConn_Desc"), AlertType.Warning);
                return;
            }
            TestVisitor visitor = LCUser.FindVisitorById(visitorid);
            if (visitor != null && LCUser.VisitorChatRequestList.ContainsKey(visitorid))
            {
                Guid chatsessionid = LCUser.VisitorChatRequestList[visitorid];
                AcceptChatRequest(visitor, chatsessionid, LCUser.VisitorChatIDList.ContainsKey(chatsessionid) ? LCUser.VisitorChatIDList[chatsessionid] : chatsessionid.ToString());
            }
        }

        public void AcceptChatRequest(TestVisitor visitor, Guid chatsessionid, string chatid)
        {
            LCUser.Send(MessageClass.GetAcceptRequestMessage(LCUser.CompanyId, LCUser.AutoUserId, visitor.VisitorId));
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, (ThreadStart)delegate()
            {
                StartChatWithVisitorAcception(chatid, chatsessionid, visitor.VisitorId);
            });
        }

        /// <summary>
        /// 开始与访客对话：访客移入对话列表，打开对话窗口
        /// </summary>
        private void StartChatWithVisitorAcception(string chatid, Guid chatsessionid, Guid visitorid)
        {
            TestVisitor visitor = LCUser.FindVisitorById(visitorid);
            if (visitor == null)
            {
                return;
            }
            LCUser.VisitorChatRequestList.Remove(visitorid);
            LCUser.MyChatVisitorLists[visitorid] = chatsessionid;
            LCUser.VisitorChatIDList[chatsessionid] = chatid;
            LCDragbleLabel label = DragableLabelDict.ContainsKey(chatsessionid) ? DragableLabelDict[chatsessionid] : CreateDragbleLabel(visitor, chatsessionid);
            label.IsChatStarted = true;
            label.ChatSuit.ChatStart = LCUser.curWinSystemDateTime;
            RemoveDragbleLabelParent(label);
            AddDragbleLabelToContainer(chatlist, label);
            waitforchatingcount = waitlist.Children.Count;
            chatingcount = chatlist.Children.Count;
            if (cellwindowscount < maxcellwindowscount)
            {
                UpdateChatWindowsLayout(visitor, chatsessionid, cellwindowscount + 1);
            }
            else
            {
                CreateHiddenCell(visitor);
            }
            ShowNewMessageToolTip(3);
            SortByDifferentCondition();
        }

        /// <summary>
        /// 收到消息（访客、监控或客服间）
        /// </summary>
        private void ReceiveMessage(UserMessageEventArgs e)
        {
            if (e.IsUserChat)
            {
                if (UserChatForm != null)
                {
                    UserChatForm.ReceiveUserMessage(e);
                }
                //由主窗口打开内部聊天窗口
                this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, (ThreadStart)delegate()
                {
                    if (OnClickInternalChatSection != null)
                    {
                        OnClickInternalChatSection(this, new DefaultEventArgs());
                    }
                });
                return;
            }
            string sendertitle = GetDynamicString("Role_Visitor");
            TestVisitor visitor = LCUser.FindVisitorById(e.VisitorId);
            if (e.Sender != null && e.Sender.ToLower() == "m")
            {
                sendertitle = GetDynamicString("Role_Monitor");
            }
            else if (visitor != null && !string.IsNullOrEmpty(visitor.VisitorName))
            {
                sendertitle = visitor.VisitorName;
            }
            ReceiveVisitorMessage(sendertitle, e);
        }

        public void SendPromptMessage(int companyid, Guid chatsessionid, string fontcolor, int fontsize, bool isAutoReply, string message)
        {
            LCUser.Send(MessageClass.GetServiceChatMessage(companyid, LCUser.AutoUserId, chatsessionid, isAutoReply, fontcolor, fontsize, message));
        }

        /// <summary>
        /// 发送对象：指定的窗口，或群发列表，或当前窗口
        /// </summary>
        private List<LCCellChatWinDow> GetSendTargets(LCCellChatWinDow cell)
        {
            List<LCCellChatWinDow> targets = new List<LCCellChatWinDow>();
            if (cell != null)
            {
                targets.Add(cell);
            }
            else if (CurrentCellWindowList.Count > 0)
            {
                targets.AddRange(CurrentCellWindowList);
            }
            else if (CurrentCellWindow != null)
            {
                targets.Add(CurrentCellWindow);
            }
            return targets;
        }

        public void SendMessage(RichEditor editor, LCCellChatWinDow cell)
        {
            string message = editor.SimpleHTML;
            List<LCCellChatWinDow> targets = GetSendTargets(cell);
            bool sent = message != "" && targets.Exists(delegate(LCCellChatWinDow target) { return !target.IsChatEnded; });
            foreach (LCCellChatWinDow target in targets)
            {
                Block[] blocks = new Block[editor.m_RTB.Document.Blocks.Count];
                int i = 0;
                foreach (Block block in editor.m_RTB.Document.Blocks)
                {
                    blocks[i++] = (Block)XamlReader.Parse(XamlWriter.Save(block));
                }
                target.SendMessage("black", 12, message, blocks, cell == null);
            }
            if (sent)
            {
                editor.m_RTB.Document.Blocks.Clear();
            }
        }

        public void SendMessageUseEnter(RichEditor editor, LCCellChatWinDow cell)
        {
            SendMessage(editor, cell);
        }

        public void SendMessageUseCtrl_Enter(RichEditor editor, LCCellChatWinDow cell)
        {
            SendMessage(editor, cell);
        }

        /// <summary>
        /// 通知访客客服正在输入
        /// </summary>
        public void SendInputPrompting()
        {
            foreach (LCCellChatWinDow cell in GetSendTargets(null))
            {
                if (!cell.IsChatEnded)
                {
                    LCUser.Send(MessageClass.GetServiceInputPromptingMessage(cell.winid, LCUser.AutoUserId, MessageType.InputPrompting));
                }
            }
        }

        public void JoinAllToCurrent()
        {
            foreach (LCCellChatWinDow cell in CellWindowsList)
            {
                JoinToCurrent(cell);
            }
        }

        /// <summary>
        /// 结束对话：对话窗口和访客头像变为结束状态
        /// </summary>
        private void EndChatOfSession(Guid chatsessionid)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, (ThreadStart)delegate()
            {
                LCCellChatWinDow cell = GetCellByChatSessionId(chatsessionid) ?? GetHiddenCellByChatSessionId(chatsessionid);
                if (cell == null && IndependentCellDict.ContainsKey(chatsessionid))
                {
                    cell = IndependentCellDict[chatsessionid].Cell;
                }
                if (cell != null && !cell.IsChatEnded)
                {
                    cell.EndChat();
                    cell.GrayFaceIcon();
                }
                LCDragbleLabel label = GetDragbleLabelFromDict(DragableLabelDict, chatsessionid) ?? GetDragbleLabelFromDict(IndependentDragbleLabelDict, chatsessionid);
                if (label != null)
                {
                    label.EndChat();
                    label.GrayFaceIcon(CellWindowsDict.ContainsKey(chatsessionid));
                }
                RefreshChatToolbar();
                SortByDifferentCondition();
            });
        }

        private void ReceiveAddBlack(ChatSessionEventArgs e)
        {
            TestVisitor visitor = LCUser.FindVisitorById(e.VisitorId);
            if (visitor != null)
            {
                visitor.Status = VisitorStatus.BlackList;
            }
            EndChatOfSession(e.ChatSessionId);
        }

        //访客结束对话时，消息中的ChatSessionId为访客编号
        private void UserMessageProcessor_OnChatEnd(object sender, ChatSessionEventArgs e)
        {
            EndChatOfSession(LCUser.MyChatVisitorLists.ContainsKey(e.ChatSessionId) ? LCUser.MyChatVisitorLists[e.ChatSessionId] : e.ChatSessionId);
        }

        public void AddToBlackList(Guid visitorid)
        {
            TestVisitor visitor = LCUser.FindVisitorById(visitorid);
            if (visitor != null)
            {
                AddToBlackList(visitor);
            }
        }

        public void AddToBlackList(TestVisitor visitor)
        {
            AddToBlackList(visitor, serviceMainWindow);
        }

        public void AddToBlackList(TestVisitor visitor, Window owner)
        {
            string confirm = string.Format(GetDynamicString("AddVisitorToBlacklistComfirmText"), string.IsNullOrEmpty(visitor.VisitorName) ? visitor.IP : visitor.VisitorName);
            if (ShowConfirmBox(owner, confirm, confirm, TaskDialogIcon.QuestionIcon, TaskDialogButton.YesNo) == TaskDialogResult.Yes)
            {
                LCUser.Send(MessageClass.AddToBlackList(LCUser.CompanyId, LCUser.UserType, LCUser.UserId, LCUser.AutoUserId, visitor.VisitorId, GetChatSessionId(visitor.VisitorId)));
            }
        }

        #endregion

        #region 转接

        public void SendAcceptTransfer(Guid chatsessionid, Guid newchatsessionid, Guid visitorid, int groupid, int fromuserid, string logonname)
        {
            AcceptedChatDict[newchatsessionid] = chatsessionid;
            LCUser.ReceivedTransferList[newchatsessionid] = LCUser.curWinSystemDateTime;
            LCUser.Send(MessageClass.GetServiceAcceptTransfer(LCUser.CompanyId, LCUser.AutoUserId, chatsessionid, fromuserid, visitorid, newchatsessionid, logonname, groupid));
        }

        public void SendRejectTransfer(Guid chatsessionid, Guid newchatsessionid, Guid visitorid, int fromuserid, bool istimeout)
        {
            LCUser.Send(MessageClass.GetServiceRejectTransfer(LCUser.CompanyId, LCUser.AutoUserId, chatsessionid, fromuserid, visitorid, newchatsessionid, istimeout));
        }

        /// <summary>
        /// 转接给本客服的请求显示通知窗口；本客服发出的转接被接受或拒绝时通知主窗口
        /// </summary>
        private void UserMessageProcessor_OnTransferChat(object sender, TransferEventArgs e)
        {
            if (e.TargetAutoUserId != LCUser.AutoUserId)
            {
                return;
            }
            if (e.TransferType == "SendTransfer")
            {
                e.TempMessage = string.Format(GetDynamicString("M_TransferToSB"), GetDynamicString("Role_Service"), e.UserName);
                ShowChatTransferNotify(e);
                if (OnReceiveTransfer != null)
                {
                    OnReceiveTransfer(e, new DefaultEventArgs(e.TempMessage));
                }
            }
            else if (OnSendTransfer != null)
            {
                OnSendTransfer(e, new DefaultEventArgs(string.Format(GetDynamicString(e.TransferType == "AcceptTransfer" ? "M_AcceptTransferFromSB" : "M_RejectTransferFromSB"), GetDynamicString("Role_Service"), e.TargetUserName)));
            }
        }

        #endregion

        #region 状态

        public void GetServiceUserStatusProcess(UserStastus status, bool islog)
        {
            LCUser.Status = status;
            LCUser.Send(MessageClass.GetUserStatusChangeMessage(LCUser.CompanyId, LCUser.AutoUserId, status, islog));
            RefreshStatusMenu();
        }

        #endregion
    }
}
