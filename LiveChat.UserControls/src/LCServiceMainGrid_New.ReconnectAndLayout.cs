/*
 * Checks whether three hosts can be reached after a connection drop, then either retries the
 * connection on a background thread or logs the agent out; it also builds the main agent window in
 * code. OfflineChecker_CheckNetwork resets six shared flags, starts three asynchronous pings and
 * starts OfflineChecker_Result on a new thread. Each ping handler sets one result flag and one
 * checked flag, and the waiting thread polls those flags to choose between
 * OfflineChecker_TryReconnect and a logout message. A successful reconnect event clears
 * OfflineChecker_NeedReconnect and aborts that thread.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Media;

using LiveChat.Entities;
using System.Net.NetworkInformation;
using LiveChat.CustomControls;
using TabControl = System.Windows.Controls.TabControl;
using TabItem = System.Windows.Controls.TabItem;

namespace LiveChat.UserControls
{
    /// <summary>
    /// 客服端修改版本主界面
    /// </summary>
    public partial class LCServiceMainGrid_New : UserControl
    {
        public static DependencyProperty ChatViewProperty = DependencyProperty.Register("ChatView", typeof(ChatViews), typeof(LCServiceMainGrid_New), new FrameworkPropertyMetadata(ChatViews.Cell));

        private delegate void CreateChatControlDelegate(TestVisitor tv, MessageEventArgs e);

        #region 掉线重连

        private void OfflineChecker_CheckNetwork()
        {
            // All six flags are reset before any ping starts, otherwise OfflineChecker_Result
            // could act at once on results left from an earlier check.
            OfflineChecker_cp1_checked = false;
            OfflineChecker_my_checked = false;
            OfflineChecker_welritro_checked = false;
            OfflineChecker_cp1 = false;
            OfflineChecker_my = false;
            OfflineChecker_welritro = false;

            Ping pingSender = new Ping();
            string target = System.Configuration.ConfigurationManager.AppSettings["ReconnectCheckHost"] ?? "cp1.chat-host.example";

            pingSender.PingCompleted += new PingCompletedEventHandler(p1_PingCompleted);

            // The host name is passed as the user state so the completion handler can log which
            // host it reports on.
            pingSender.SendAsync(target, target);

            Ping pingMy = new Ping();
            string targetMy = LCUser.ServerIP;

            pingMy.PingCompleted += new PingCompletedEventHandler(p2_PingCompleted);


            pingMy.SendAsync(targetMy, targetMy);

            Ping pingCom = new Ping();

            string targetCom = System.Configuration.ConfigurationManager.AppSettings["ReconnectCheckPublicHost"] ?? "www.vendor-site.example";
            pingCom.PingCompleted += new PingCompletedEventHandler(p3_PingCompleted);
            pingCom.SendAsync(targetCom, targetCom);


            // The pings and this thread run independently and meet only through the flags, so the
            // caller returns without waiting.
            OfflineChecker_ReconnectThread = new Thread(OfflineChecker_Result);
            OfflineChecker_ReconnectThread.IsBackground = true;
            OfflineChecker_ReconnectThread.Start();
        }

        private void OfflineChecker_StopThread()
        {
            try
            {
                if (OfflineChecker_ReconnectThread != null)
                {
                    // Any exception from the abort is swallowed, so calling this when no thread
                    // was started does nothing.
                    OfflineChecker_ReconnectThread.Abort();
                }
            }
            catch (ThreadAbortException tae) { }
            catch (Exception exc) { }
        }

        private void OfflineChecker_Result()
        {
            // Polls once a second, up to 120 times (about two minutes), for all three handlers to
            // report. On timeout it goes on with the flags as they are, and a host that never
            // reported counts as unreachable because its flag was reset to false.
            int checkTimes = 120;
            while (!OfflineChecker_cp1_checked || !OfflineChecker_my_checked || !OfflineChecker_welritro_checked)
            {
                Thread.Sleep(1000);
                checkTimes--;
                if (checkTimes <= 0) { UserErrorLog.Log("[LC掉线重连] 检查超时了", "OfflineChecker_Result"); break; }
            }

            UserErrorLog.Log("[LC掉线重连] 网络检查完成", "OfflineChecker_Result");

            // The public host's result alone never blocks a reconnect: with cp1 true, my true and
            // welritro false, the else branch still reaches the reconnect below.
            if (OfflineChecker_cp1 && OfflineChecker_my && OfflineChecker_welritro)
            {
                //全部OK，尝试重连
                OfflineChecker_TryReconnect();
            }
            else
            {
                UserErrorLog.Log("[LC掉线重连] 发现无法连接的网络", "OfflineChecker_Result");
                if (OfflineChecker_cp1 && OfflineChecker_my)
                {
                    //cp1和自己服务器正常，继续重连
                    UserErrorLog.Log("[LC掉线重连] cp1与我的服务器可用，执行重连", "OfflineChecker_Result");
                    OfflineChecker_TryReconnect();
                }
                else
                {
                    //cp1或自己服务器还有异常，放弃重连
                    UserErrorLog.Log("[LC掉线重连] cp1与我的服务器有不可用，放弃重连", "OfflineChecker_Result");
                    // One of the first two hosts is unreachable, so instead of retrying, a logout
                    // message with the localized network error text is raised and the thread ends.
                    DefaultEventArgs de = new DefaultEventArgs();
                    de.Code = "LiveChatLogoutMessage";
                    de.MyMessage = GetDynamicString("Error_Network_Desc");
                    UserMessageProcessor.ExecuteLiveChatMessage(this, de);
                    return;
                }
            }
        }

        private void OfflineChecker_TryReconnect()
        {
            // Runs until the retry limit is passed or the thread is aborted by the reconnect
            // handler, trying once per 30-second pass only while OfflineChecker_NeedReconnect is
            // set.
            while (true)
            {
                if (OfflineChecker_NeedReconnect)
                {
                    // Because the test is <=, a limit of 3 with the count starting at 0 gives
                    // attempts 1 to 4, and the fifth pass logs and returns.
                    if (OfflineChecker_ReconnectCount <= OfflineChecker_MaxReconnectCount)
                    {
                        OfflineChecker_ReconnectCount++;
                        UserMessageProcessor.Reconnect();
                        UserErrorLog.Log("[LC掉线重连] 重连", "第 " + OfflineChecker_ReconnectCount + " 次重连");
                    }
                    else
                    {
                        //terminate this loop
                        ErrorLoger.Log("[LC掉线重连] 尝试重新连接" + OfflineChecker_ReconnectCount + "次失败后，退出！",
                            "LastServerFeedback=" + LCUser.LastServerFeeback + "|| curWinSystemDateTime=" + LCUser.curWinSystemDateTime);
                        if (OnServerDisconnect != null) { OnServerDisconnect(this, new DefaultEventArgs(GetDynamicString("Error_Network_Desc"))); }
                        return;
                    }
                }
                Thread.Sleep(30000);
            }
        }
        //处理重连事件
        private void UserMessageProcessor_OnReconnect(object sender, DefaultEventArgs e)
        {
            // On success, stores the new auth code, clears both reconnect flags so the retry loop
            // stops sending, records the current minute and aborts the retry thread. A false or
            // null result is only logged, which leaves the flags set so the loop tries again after
            // its next sleep.
            if (e != null)
            {
                if (e.IsSuccess)
                {
                    LCUser.AuthCode = e.MyGuid;
                    OfflineChecker_NeedReconnect = false;
                    OfflineChecker_Reconnecting = false;
                    OfflineChecker_LastCheck = LCUser.curWinSystemDateTime.Minute;
                    UserErrorLog.Log("[LC掉线重连] 重连成功", "UserMessageProcessor_OnReconnect");
                    try
                    {
                        if (OfflineChecker_ReconnectThread != null)
                        {
                            OfflineChecker_ReconnectThread.Abort();
                        }
                    }
                    catch (ThreadAbortException tae) { }
                    catch (Exception exc) { }
                }
                else
                {
                    UserErrorLog.Log("[LC掉线重连] 错误！！重连事件结果为false", "UserMessageProcessor_OnReconnect");
                    return;
                }
            }
            else
            {
                UserErrorLog.Log("[LC掉线重连] 错误！！重连事件结果为null", "UserMessageProcessor_OnReconnect");
            }
        }

        //这个是处理后台服务的
        private void p1_PingCompleted(object sender, PingCompletedEventArgs e)
        {
            ((Ping)sender).Dispose();
            // A null Reply means the ping failed outright. The host counts as unreachable, but the
            // checked flag is still set so the waiting loop does not have to run to its timeout.
            if (e.Reply == null) { OfflineChecker_cp1 = false; OfflineChecker_cp1_checked = true; UserErrorLog.Log("[LC掉线重连] 网络环境检查：" + e.UserState, e.Error.GetBaseException().Message); }
            else
            {
                // Only IPStatus.Success counts as reachable; a timeout or any other status gives
                // false.
                OfflineChecker_cp1 = e.Reply.Status == IPStatus.Success;
                UserErrorLog.Log("[LC掉线重连] 网络环境检查：" + e.Reply.Address + "(" + e.UserState + ")", e.Reply.Status.ToString());
                OfflineChecker_cp1_checked = true;
            }
        }

        //检测用户指定的服务器，看能不能通到Ping
        private void p2_PingCompleted(object sender, PingCompletedEventArgs e)
        {
            ((Ping)sender).Dispose();
            // Same handling for the LCUser.ServerIP host, one of the two hosts a reconnect
            // requires.
            if (e.Reply == null) { OfflineChecker_my = false; OfflineChecker_my_checked = true; UserErrorLog.Log("[LC掉线重连] 网络环境检查：" + e.UserState, e.Error.GetBaseException().Message); }
            else
            {
                OfflineChecker_my = e.Reply.Status == IPStatus.Success;
                UserErrorLog.Log("[LC掉线重连] 网络环境检查：" + e.Reply.Address + "(" + e.UserState + ")", e.Reply.Status.ToString());
                OfflineChecker_my_checked = true;
            }
        }

        //检测普通的公网服务器
        private void p3_PingCompleted(object sender, PingCompletedEventArgs e)
        {
            ((Ping)sender).Dispose();
            // Same handling for the public host, whose result only picks which branch logs the
            // outcome.
            if (e.Reply == null) { OfflineChecker_welritro = false; OfflineChecker_welritro_checked = true; UserErrorLog.Log("[LC掉线重连] 网络环境检查：" + e.UserState, e.Error.GetBaseException().Message); }
            else
            {
                OfflineChecker_welritro = e.Reply.Status == IPStatus.Success;
                UserErrorLog.Log("[LC掉线重连] 网络环境检查：" + e.Reply.Address + "(" + e.UserState + ")", e.Reply.Status.ToString());
                OfflineChecker_welritro_checked = true;
            }
        }
        #endregion

        #region 界面布局

        /// <summary>
        /// Builds the visual tree and attaches each handler as its element is created. The tree is
        /// a menu bar and a tab control holding visitor, chat, record, setting and help pages, plus
        /// popups for group info, alerts and the language menu. The chat page puts the chat cells above
        /// the editing grid (toolbar, editor and send controls, visitor info), beside an outlook bar
        /// that holds the chatting and waiting lists.
        /// </summary>
        public void InitializeComponent()
        {
            ServiceMainNew = this;
            ServiceMainNew.PreviewMouseDown += new MouseButtonEventHandler(UserControl_PreviewMouseDown);
            ServiceMainNew.MouseDown += new MouseButtonEventHandler(UserControl_MouseDown);
            ServiceMainNew.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(UserControl_PreviewMouseLeftButtonUp);
            ServiceMainNew.MouseLeftButtonUp += new MouseButtonEventHandler(UserControl_MouseLeftButtonUp);
            ServiceMainNew.Loaded += new RoutedEventHandler(RcServiceMaing_Loaded);
            ServiceMainNew.MouseDoubleClick += new MouseButtonEventHandler(RcServiceMaing_MouseDoubleClick);
            ServiceMainNew.LostFocus += new RoutedEventHandler(ServiceMainNew_LostFocus);
            ServiceMainNew.IsVisibleChanged += new DependencyPropertyChangedEventHandler(ServiceMainNew_IsVisibleChanged);
            ServiceMainNew.IsEnabledChanged += new DependencyPropertyChangedEventHandler(ServiceMainNew_IsEnabledChanged);

            maingrid = new Grid();
            this.Content = maingrid;

            MainTabControl = new TabControl();
            MainTabControl.SelectionChanged += new SelectionChangedEventHandler(tabControl1_SelectionChanged);
            maingrid.Children.Add(MainTabControl);

            // 访客页
            Tbi_Visitors = new TabItem();
            Tbi_Visitors.SetResourceReference(HeaderedContentControl.HeaderProperty, "S_Tab_Visitors");
            Gd_Visitors = new Grid();
            VisitorsMainGrid = new LCViewPageMainGrid();
            Gd_Visitors.Children.Add(VisitorsMainGrid);
            Tbi_Visitors.Content = Gd_Visitors;
            MainTabControl.Items.Add(Tbi_Visitors);

            // 对话页，及其标签上的新消息提醒的样式（点击时打开对话页）
            Style newMessageToolTip = new Style(typeof(ToolTip));
            newMessageToolTip.Setters.Add(new Setter(Control.BackgroundProperty, Brushes.LightYellow));
            newMessageToolTip.Setters.Add(new Setter(FrameworkElement.CursorProperty, Cursors.Hand));
            newMessageToolTip.Setters.Add(new EventSetter(UIElement.MouseLeftButtonUpEvent, new MouseButtonEventHandler(NewMessageToolTip_Click)));
            Resources.Add("NewMessageToolTip", newMessageToolTip);
            Tbi_Chat = new TabItem();
            Tbi_Chat.SetResourceReference(HeaderedContentControl.HeaderProperty, "S_Tab_Chat");
            Gd_Chat = new Grid();
            LayoutRoot = new ContainerGrid();
            Row_EditZone = new RowDefinition { Height = new GridLength(150) };
            LayoutRoot.RowDefinitions.Add(new RowDefinition());
            LayoutRoot.RowDefinitions.Add(Row_EditZone);
            LeftColumn = new ColumnDefinition();
            CenterColumn = new ColumnDefinition { Width = GridLength.Auto };
            RightColumn = new ColumnDefinition { Width = GridLength.Auto };
            LayoutRoot.ColumnDefinitions.Add(LeftColumn);
            LayoutRoot.ColumnDefinitions.Add(CenterColumn);
            LayoutRoot.ColumnDefinitions.Add(RightColumn);

            GD_RightColumn = new Grid();
            Grid.SetColumn(GD_RightColumn, 2);
            Grid.SetRowSpan(GD_RightColumn, 2);
            LayoutRoot.Children.Add(GD_RightColumn);

            OutlookBarNavigator = new OutlookBar();
            OutlookBarNavigator.Collapsed += new RoutedEventHandler(outlookBar1_Collapsed);
            OutlookBarNavigator.Expanded += new RoutedEventHandler(outlookBar1_Expanded);
            OutlookBarNavigator.SelectedSectionChanged += new RoutedPropertyChangedEventHandler<OutlookSection>(OutlookBarNavigator_SelectedSectionChanged);
            GD_RightColumn.Children.Add(OutlookBarNavigator);

            OS_VisitorChats = new OutlookSection();
            OS_VisitorChats.SetResourceReference(HeaderedContentControl.HeaderProperty, "S_OS_VisitorChats");
            StackPanel sectionPanel = new StackPanel();
            ep1 = new OdcExpander();
            chatlist = new ContainerPanel();
            AddLayoutChild(ep1, chatlist);
            ep1.SetBinding(HeaderedContentControl.HeaderProperty, new System.Windows.Data.Binding { Path = new PropertyPath(ChatingExpanderHeaderProperty), Source = this });
            sectionPanel.Children.Add(ep1);
            ep2 = new OdcExpander();
            waitlist = new ContainerPanel();
            AddLayoutChild(ep2, waitlist);
            ep2.SetBinding(HeaderedContentControl.HeaderProperty, new System.Windows.Data.Binding { Path = new PropertyPath(WaitingExpanderHeaderProperty), Source = this });
            sectionPanel.Children.Add(ep2);
            AddLayoutChild(OS_VisitorChats, sectionPanel);
            AddLayoutChild(OutlookBarNavigator, OS_VisitorChats);
            OS_ViewPage = new OutlookSection();
            OS_ViewPage.SetResourceReference(HeaderedContentControl.HeaderProperty, "S_OS_ViewPage");
            AddLayoutChild(OutlookBarNavigator, OS_ViewPage);
            OS_InternalChat = new OutlookSection();
            OS_InternalChat.SetResourceReference(HeaderedContentControl.HeaderProperty, "S_OS_InternalChat");
            AddLayoutChild(OutlookBarNavigator, OS_InternalChat);

            GS_Horizonal = new GridSplitter();
            GS_Horizonal.HorizontalAlignment = HorizontalAlignment.Stretch;
            Grid.SetColumn(GS_Horizonal, 1);
            Grid.SetRowSpan(GS_Horizonal, 2);
            LayoutRoot.Children.Add(GS_Horizonal);

            EditGrid = new Grid();
            C1 = new RowDefinition { Height = GridLength.Auto };
            CK = new RowDefinition { Height = GridLength.Auto };
            C2 = new RowDefinition();
            EditGrid.RowDefinitions.Add(C1);
            EditGrid.RowDefinitions.Add(CK);
            EditGrid.RowDefinitions.Add(C2);
            EditZoneColumn = new ColumnDefinition();
            VSplitterColumn = new ColumnDefinition { Width = GridLength.Auto };
            VisitorInfoColumn = new ColumnDefinition { Width = GridLength.Auto };
            EditGrid.ColumnDefinitions.Add(EditZoneColumn);
            EditGrid.ColumnDefinitions.Add(VSplitterColumn);
            EditGrid.ColumnDefinitions.Add(VisitorInfoColumn);
            Grid.SetColumn(EditGrid, 0);
            Grid.SetRow(EditGrid, 1);
            LayoutRoot.Children.Add(EditGrid);

            ChatToolBar1 = new LCChatToolBar();
            Grid.SetRow(ChatToolBar1, 0);
            EditGrid.Children.Add(ChatToolBar1);

            Pop_ChatFace = new Popup();
            FacePanel = new LCServiceChatFacePanel();
            Pop_ChatFace.Child = FacePanel;
            EditGrid.Children.Add(Pop_ChatFace);

            Pop_ChatTransfer = new Popup();
            Pop_ChatTransfer.MouseEnter += new MouseEventHandler(Pop_ChatTransfer_MouseEnter);
            Pop_ChatTransfer.MouseLeave += new MouseEventHandler(Pop_ChatTransfer_MouseLeave);
            ChatTransferPanel = new LCServiceChatTransferPanel();
            Pop_ChatTransfer.Child = ChatTransferPanel;
            EditGrid.Children.Add(Pop_ChatTransfer);

            Pop_KnowledgeItems = new Popup();
            Pop_KnowledgeItems.MouseEnter += new MouseEventHandler(Pop_KnowledgeItems_MouseEnter);
            Pop_KnowledgeItems.MouseLeave += new MouseEventHandler(Pop_KnowledgeItems_MouseLeave);
            KnowledgeItemsPanel = new LCServiceKnowledgeItemsPanel();
            Pop_KnowledgeItems.Child = KnowledgeItemsPanel;
            EditGrid.Children.Add(Pop_KnowledgeItems);

            GS_Vertical = new GridSplitter();
            GS_Vertical.HorizontalAlignment = HorizontalAlignment.Stretch;
            Grid.SetColumn(GS_Vertical, 1);
            Grid.SetRowSpan(GS_Vertical, 3);
            EditGrid.Children.Add(GS_Vertical);

            Gr_EditZone = new Grid();
            Gr_EditZone.RowDefinitions.Add(new RowDefinition());
            Gr_EditZone.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            Grid.SetRow(Gr_EditZone, 2);
            EditGrid.Children.Add(Gr_EditZone);

            Rtb_EditZone = new RichEditor();
            Rtb_EditZone.RichTextBox.TextChanged += new TextChangedEventHandler(Rtb_EditZone_TextChanged);
            Rtb_EditZone.PreviewKeyDown += new KeyEventHandler(Rtb_EditZone_PreviewKeyDown);
            Gr_EditZone.Children.Add(Rtb_EditZone);

            StackPanel sendPanel = new StackPanel();
            sendPanel.Orientation = Orientation.Horizontal;
            sendPanel.HorizontalAlignment = HorizontalAlignment.Right;
            Grid.SetRow(sendPanel, 1);
            Gr_EditZone.Children.Add(sendPanel);

            Chk_SendAll = new CheckBox();
            Chk_SendAll.SetResourceReference(ContentControl.ContentProperty, "S_Chk_SendAll");
            Chk_SendAll.Click += new RoutedEventHandler(Chk_SendAll_Click);
            Chk_SendAll.Checked += new RoutedEventHandler(Chk_SendAll_Checked);
            Chk_SendAll.Unchecked += new RoutedEventHandler(Chk_SendAll_Unchecked);
            sendPanel.Children.Add(Chk_SendAll);

            Btn_Send = new SplitButton();
            Btn_Send.SetResourceReference(ContentControl.ContentProperty, "S_Btn_Send");
            ((ButtonBase)Btn_Send).Click += new RoutedEventHandler(Btn_Send_Click);
            ContextMenu sendMenu = new ContextMenu();
            bmi_sendcurrent = new MenuItem();
            bmi_sendcurrent.SetResourceReference(MenuItem.HeaderProperty, "S_Mi_SendCtrlEnter");
            bmi_sendcurrent.Click += new RoutedEventHandler(bmi_sendcurrent_Click);
            sendMenu.Items.Add(bmi_sendcurrent);
            bmi_sendall = new MenuItem();
            bmi_sendall.SetResourceReference(MenuItem.HeaderProperty, "S_Mi_SendEnter");
            bmi_sendall.Click += new RoutedEventHandler(bmi_sendall_Click);
            sendMenu.Items.Add(bmi_sendall);
            Btn_Send.ContextMenu = sendMenu;
            sendPanel.Children.Add(Btn_Send);

            SentBtnHotkeyPop = new Popup();
            Gr_EditZone.Children.Add(SentBtnHotkeyPop);
            CheckSendAllPop = new Popup();
            Gr_EditZone.Children.Add(CheckSendAllPop);

            Bd_Vinfo = new Border();
            Cur_VisitorInfo = new LCChattingVisitorInfoPanel();
            Bd_Vinfo.Child = Cur_VisitorInfo;
            Grid.SetColumn(Bd_Vinfo, 2);
            Grid.SetRowSpan(Bd_Vinfo, 3);
            EditGrid.Children.Add(Bd_Vinfo);

            PanelGrid = new ContainerGrid();
            Grid.SetRow(PanelGrid, 0);
            LayoutRoot.Children.Add(PanelGrid);

            Gd_Chat.Children.Add(LayoutRoot);
            Tbi_Chat.Content = Gd_Chat;
            MainTabControl.Items.Add(Tbi_Chat);

            // 记录页
            Tbi_Record = new TabItem();
            Tbi_Record.SetResourceReference(HeaderedContentControl.HeaderProperty, "S_Tab_Record");
            Gd_History = new Grid();
            tabControl2 = new TabControl();
            tabControl2.SelectionChanged += new SelectionChangedEventHandler(tabControl2_SelectionChanged);
            Tbi_History = new TabItem();
            Tbi_History.SetResourceReference(HeaderedContentControl.HeaderProperty, "HistoryTab");
            mg_history = new LCServiceViewChatHistory();
            Tbi_History.Content = mg_history;
            tabControl2.Items.Add(Tbi_History);
            Tbi_offlinemessge = new TabItem();
            Tbi_offlinemessge.SetResourceReference(HeaderedContentControl.HeaderProperty, "S_Tab_OfflineMessages");
            mg_offlinemessages = new LCServiceViewOfflineMessages();
            Tbi_offlinemessge.Content = mg_offlinemessages;
            tabControl2.Items.Add(Tbi_offlinemessge);
            Gd_History.Children.Add(tabControl2);
            Tbi_Record.Content = Gd_History;
            MainTabControl.Items.Add(Tbi_Record);

            // 设置页
            Tbi_Setting = new TabItem();
            Tbi_Setting.SetResourceReference(HeaderedContentControl.HeaderProperty, "S_Tab_Setting");
            Gd_Setting = new Grid();
            ServiceSetting = new LCServiceSetting();
            Gd_Setting.Children.Add(ServiceSetting);
            Tbi_Setting.Content = Gd_Setting;
            MainTabControl.Items.Add(Tbi_Setting);

            // 帮助页
            Tbi_Help = new TabItem();
            Tbi_Help.SetResourceReference(HeaderedContentControl.HeaderProperty, "S_Menu_Help");
            Gd_Help = new Grid();
            Tbi_Help.Content = Gd_Help;
            MainTabControl.Items.Add(Tbi_Help);

            MenuBar = new LCServiceMenuBar();
            maingrid.Children.Add(MenuBar);

            // 分组信息
            Pop_GroupInfo = new Popup();
            Bd_NetworkSetting = new Border();
            Grid groupGrid = new Grid();
            groupGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            groupGrid.RowDefinitions.Add(new RowDefinition());
            LB_GroupInfoTitle = new Label();
            groupGrid.Children.Add(LB_GroupInfoTitle);
            btn_GroupInfoClose = new Button();
            btn_GroupInfoClose.HorizontalAlignment = HorizontalAlignment.Right;
            btn_GroupInfoClose.Click += new RoutedEventHandler(btn_GroupInfoClose_Click);
            groupGrid.Children.Add(btn_GroupInfoClose);
            SP_GroupItems = new StackPanel();
            Grid.SetRow(SP_GroupItems, 1);
            groupGrid.Children.Add(SP_GroupItems);
            Bd_NetworkSetting.Child = groupGrid;
            Pop_GroupInfo.Child = Bd_NetworkSetting;
            maingrid.Children.Add(Pop_GroupInfo);

            // 提示框
            Pop_AlertBox = new Popup();
            Border alertBorder = new Border();
            StackPanel alertPanel = new StackPanel();
            StackPanel alertHeader = new StackPanel();
            alertHeader.Orientation = Orientation.Horizontal;
            Img_alertType = new Image();
            alertHeader.Children.Add(Img_alertType);
            LB_title = new Label();
            alertHeader.Children.Add(LB_title);
            btn_AlertClose = new Button();
            btn_AlertClose.Click += new RoutedEventHandler(btn_AlertClose_Click);
            alertHeader.Children.Add(btn_AlertClose);
            alertPanel.Children.Add(alertHeader);
            Tb_Summary = new TextBox();
            alertPanel.Children.Add(Tb_Summary);
            Gd_Detail = new Grid();
            Tb_detail = new TextBox();
            Gd_Detail.Children.Add(Tb_detail);
            alertPanel.Children.Add(Gd_Detail);
            Tb_ShowDetail = new TextBlock();
            Tb_ShowDetail.MouseLeftButtonDown += new MouseButtonEventHandler(Tb_ShowDetail_MouseLeftButtonDown);
            alertPanel.Children.Add(Tb_ShowDetail);
            Btn_OK = new Button();
            Btn_OK.SetResourceReference(ContentControl.ContentProperty, "TaskDialog_OK");
            Btn_OK.Click += new RoutedEventHandler(Btn_OK_Click);
            alertPanel.Children.Add(Btn_OK);
            alertBorder.Child = alertPanel;
            Pop_AlertBox.Child = alertBorder;
            maingrid.Children.Add(Pop_AlertBox);

            // 语言菜单
            Pop_LangMenu = new Popup();
            GD_LangMenu = new Grid();
            Pop_LangMenu.Child = GD_LangMenu;
            maingrid.Children.Add(Pop_LangMenu);

            // 主窗口用FindName取得的元素
            NameScope.SetNameScope(this, new NameScope());
            RegisterName("chatlist", chatlist);
            RegisterName("LayoutRoot", LayoutRoot);
            RegisterName("OutlookBarNavigator", OutlookBarNavigator);
            RegisterName("OS_ViewPage", OS_ViewPage);
            RegisterName("OS_InternalChat", OS_InternalChat);
            RegisterName("MenuBar", MenuBar);
            RegisterName("MenuBar1", MenuBar);
            RegisterName("ChatToolBar1", ChatToolBar1);
            RegisterName("mg_offlinemessages", mg_offlinemessages);
        }

        /// <summary>
        /// Adds content through IAddChild in the same way XAML does; the cast throws if the parent
        /// does not implement it.
        /// </summary>
        private static void AddLayoutChild(object parent, object child)
        {
            ((IAddChild)parent).AddChild(child);
        }

        #endregion

        public static DependencyProperty ChatingExpanderHeaderProperty = DependencyProperty.Register("ChatingExpanderHeader", typeof(string), typeof(LCServiceMainGrid_New), new FrameworkPropertyMetadata(""));

        public static DependencyProperty WaitingExpanderHeaderProperty = DependencyProperty.Register("WaitingExpanderHeader", typeof(string), typeof(LCServiceMainGrid_New), new FrameworkPropertyMetadata(""));

        private delegate void ShowChatTransferNotifyDelegate(TransferEventArgs e);

        private delegate void ShowMessageBoxDelegate(string message);

    }
}
