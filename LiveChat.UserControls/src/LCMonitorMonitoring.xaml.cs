/*
 * Hosts the monitoring view: a tree of services, groups and chats beside a tab control that opens
 * one tab per chosen tree node. A node name starting with "Service_", "Group_" or "Chat_" decides
 * which content control its tab gets. Each new tab copies the node's Name and Tag, and later
 * lookups find the tab by matching Name. Chat-session events passed to the Process and Receive
 * methods go to the monitor zone stored under the session Guid in MonitorZoneDic, and are ignored
 * if no zone is stored there. Closing a chat tab or calling RemoveChat drops the dictionary entry,
 * and RemoveChat also removes the tab and the tree nodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using LiveChat.Entities;

namespace LiveChat.UserControls
{
    public partial class LCMonitorMonitoring : UserControl
    {
        /// <summary>
        /// Owner grid that supplies localized strings, alert boxes, tree search and the
        /// service-list filter; most methods here dereference it without a null check.
        /// </summary>
        public LCMonitorMainGrid MonitorMainGrid = null;
        /// <summary>
        /// Kept after construction so ShowStartPage can put the start tab back after it has been
        /// closed.
        /// </summary>
        public LiveChat.CustomControls.TabItem StartPage = null;
        /// <summary>
        /// Chat session id to monitor zone; only sessions with an entry here receive forwarded
        /// events.
        /// </summary>
        public Dictionary<Guid, LCMonitorMonitorZone> MonitorZoneDic = new Dictionary<Guid, LCMonitorMonitorZone>();
        /// <summary>
        /// Stores the grid before InitializeComponent and returns the service tree through the out
        /// parameter, so the caller holds the tree this control shows.
        /// </summary>
        public LCMonitorMonitoring(LCMonitorMainGrid maingrid,out TreeView tv)
        {
            MonitorMainGrid = maingrid;
            InitializeComponent();
            StartPage = Tbi_StartPage;
            this.TC_Monitoring.AllowAddNew = false;
            tv = this.TV_AllService;
            ChangeMenuItemLang();
        }

        /// <summary>
        /// Every Process and Receive method follows this pattern: look up the zone by
        /// e.ChatSessionId, call the matching zone method, and do nothing for an unknown session.
        /// </summary>
        public void ProcessTransferMessage(TransferEventArgs e)
        {
            if (MonitorZoneDic.ContainsKey(e.ChatSessionId))
            {
                MonitorZoneDic[e.ChatSessionId].ProcessTransfer(e);
            }
        }

        public void ProcessServiceDisable(ChatSessionEventArgs e)
        {
            if (MonitorZoneDic.ContainsKey(e.ChatSessionId))
            {
                MonitorZoneDic[e.ChatSessionId].ServiceDisableEndChat();
            }
        }

        public void ProcessServiceLogou(ChatSessionEventArgs e)
        {
            if (MonitorZoneDic.ContainsKey(e.ChatSessionId))
            {
                MonitorZoneDic[e.ChatSessionId].ServiceLogoutEndChat();
            }
        }

        public void ProcessEndChatForAcceptTransfer(ChatSessionEventArgs e)
        {
            if (MonitorZoneDic.ContainsKey(e.ChatSessionId))
            {
                MonitorZoneDic[e.ChatSessionId].TransferEndChat(e);
            }
        }

        public void ProcessEndChat(ChatSessionEventArgs e)
        {
            if (MonitorZoneDic.ContainsKey(e.ChatSessionId))
            {
                MonitorZoneDic[e.ChatSessionId].VisitorEndChat(e);
            }
        }

        public void ProcessAddtoBlacklist(ChatSessionEventArgs e)
        {
            if (MonitorZoneDic.ContainsKey(e.ChatSessionId))
            {
                MonitorZoneDic[e.ChatSessionId].AddToBlacklist(e);
            }
        }

        public void ProcessBreakChat(ChatSessionEventArgs e)
        {
            if (MonitorZoneDic.ContainsKey(e.ChatSessionId))
            {
                MonitorZoneDic[e.ChatSessionId].BreakChat(e);
            }
        }

        public void ReceiveUserMessage(UserMessageEventArgs e)
        {
            if (MonitorZoneDic.ContainsKey(e.ChatSessionId))
            {
                MonitorZoneDic[e.ChatSessionId].ReceiveUserMessage(e);
            }
        }

        public void ReceivedVisitorMessage(UserMessageEventArgs e)
        {
            if (MonitorZoneDic.ContainsKey(e.ChatSessionId))
            {
                MonitorZoneDic[e.ChatSessionId].ReceiveVisitorMessage(e);
            }
        }
        
        /// <summary>
        /// Rebuilds each tab header in the current language. This assumes the header is a
        /// StackPanel whose first child is a TextBlock. Content is matched by exact type, so
        /// subclasses of these controls are skipped.
        /// </summary>
        public void RefreshForLanguage()
        {
            foreach (TabItem item in TC_Monitoring.Items)
            {
                // Group header becomes the "M_Group_Title" string plus the stored group name; the
                // content is then refreshed so its own text follows the new language.
                if (item.Content.GetType() == typeof(LCMonitorGroupInfo))
                {
                    ((TextBlock)((StackPanel)item.Header).Children[0]).Text = MonitorMainGrid.GetDynamicString("M_Group_Title") + LCUser.GetLanguageStringForRead(((LCMonitorGroupInfo)item.Content).GroupName);
                    ((LCMonitorGroupInfo)item.Content).Refresh();
                }
                else if (item.Content.GetType() == typeof(LCMonitorServiceInfo))
                {
                    ((TextBlock)((StackPanel)item.Header).Children[0]).Text = MonitorMainGrid.GetDynamicString("M_Service_Title") + LCUser.GetLanguageStringForRead(((LCMonitorServiceInfo)item.Content).UserName) + "(" + ((LCMonitorServiceInfo)item.Content).UserId + ") ";
                    ((LCMonitorServiceInfo)item.Content).Refresh();
                }
                else if (item.Content.GetType() == typeof(LCMonitorMonitorZone))
                {
                    ((TextBlock)((StackPanel)item.Header).Children[0]).Text = MonitorMainGrid.GetDynamicString("M_Chat_Title") + ((LCMonitorMonitorZone)item.Content).VisitorNameDisp;
                    ((LCMonitorMonitorZone)item.Content).Refresh();
                }
            }
            // The label update is queued at ContextIdle priority, so it runs after higher-priority
            // dispatcher work, and it always sets the all-service text.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle,
                new System.Threading.ThreadStart(delegate
                {
                    if (lbDisplayName != null)
                    {
                        lbDisplayName.Content = MonitorMainGrid.GetDynamicString("M_DisplayAllService");
                    }
                }));
        }

        /// <summary>
        /// 刷新TAG
        /// </summary>
        /// <returns>已存在返回true，不存在返回false</returns>
        public bool RefreshTagPage(TreeViewItem item)
        {
            bool isexsit = false;
            TabItem tmptabitem = null;
            foreach (TabItem titem in TC_Monitoring.Items)
            {
                if (titem.Name == item.Name)
                {
                    isexsit = true;
                    tmptabitem = titem;
                    break;
                }
            }

            string itemheader = item.Header.ToString();

            if (item.Name.StartsWith("Service_"))
            {
                if (isexsit && tmptabitem != null)
                {
                    ((LCMonitorServiceInfo)tmptabitem.Content).Init(item.Tag);
                }
            }
            else if (item.Name.StartsWith("Group_"))
            {
                if (isexsit && tmptabitem != null)
                {
                    ((LCMonitorGroupInfo)tmptabitem.Content).Init(item.Tag,MonitorMainGrid);
                }
            }
            else if (item.Name.StartsWith("Chat_"))
            {
                if (isexsit && tmptabitem != null)
                {
                    ((LCMonitorMonitorZone)tmptabitem.Content).Refresh(item.Tag);
                }
            }

            return isexsit;

        }

        /// <summary>
        /// Either refreshes and selects the existing tab for the node or creates a new one; a node
        /// with none of the three prefixes does nothing.
        /// </summary>
        public void ShowMonitorZone(TreeViewItem item)
        {
            bool isexsit = false;
            isexsit = RefreshTagPage(item);
            if (!isexsit)
            {
                string itemheader = item.Header.ToString();
                if (item.Name.StartsWith("Service_"))
                {
                    itemheader = MonitorMainGrid.GetDynamicString("M_Service_Title") + itemheader;
                    // AddTabItem is assumed to append the new tab, so the last item in Items is
                    // read back as the tab just created.
                    TC_Monitoring.AddTabItem(itemheader);
                    LCMonitorServiceInfo monServive = new LCMonitorServiceInfo(MonitorMainGrid);
                    TabItem tmptabitem = TC_Monitoring.Items[TC_Monitoring.Items.Count - 1] as TabItem;
                    tmptabitem.Name = item.Name;
                    tmptabitem.Tag = item.Tag;
                    // Content is attached before Init, so the tab already shows the control while
                    // it loads data from the Tag.
                    tmptabitem.Content = monServive;
                    monServive.Init(item.Tag);

                }
                else if (item.Name.StartsWith("Group_"))
                {
                    itemheader = MonitorMainGrid.GetDynamicString("M_Group_Title") + itemheader;
                    TC_Monitoring.AddTabItem(itemheader);
                    LCMonitorGroupInfo moncgroup = new LCMonitorGroupInfo();
                    TabItem tmptabitem = TC_Monitoring.Items[TC_Monitoring.Items.Count - 1] as TabItem;
                    tmptabitem.Name = item.Name;
                    tmptabitem.Tag = item.Tag;
                    tmptabitem.Content = moncgroup;
                    moncgroup.Init(item.Tag,MonitorMainGrid);
                }
                else if (item.Name.StartsWith("Chat_"))
                {
                    //增加检测
                    if (!CheckAllowMonitoring())
                    {
                        MonitorMainGrid.ShowAlertBox(MonitorMainGrid.GetDynamicString("Exception_PremiumUser_Monitoring"),
                            MonitorMainGrid.GetDynamicString("Exception_PremiumUser_Monitoring_Desc"), AlertType.Info);
                        return;
                    }

                    LCMonitorMonitorZone monZone = new LCMonitorMonitorZone();
                    // Set from the raw node header before the title prefix is added, so that
                    // RefreshForLanguage can rebuild the header later.
                    monZone.VisitorNameDisp = itemheader;

                    itemheader = MonitorMainGrid.GetDynamicString("M_Chat_Title") + itemheader;

                    TC_Monitoring.AddTabItem(itemheader);

                    // The zone gets the grid before Init runs.
                    monZone.monitorMainGrid = MonitorMainGrid;

                    TabItem tmptabitem = TC_Monitoring.Items[TC_Monitoring.Items.Count - 1] as TabItem;
                    tmptabitem.Name = item.Name;
                    tmptabitem.Tag = item.Tag;
                    tmptabitem.Content = monZone;

                    monZone.Init(item.Tag);
                }
            }
            else
            {
                // The tab already existed and RefreshTagPage has updated it; this loop only brings
                // it to the front.
                foreach (TabItem titem in TC_Monitoring.Items)
                {
                    if (titem.Name == item.Name)
                    {
                        TC_Monitoring.SelectedItem = titem;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// If the start tab was closed, it is put back in first position but not selected; if it is
        /// still open, it is selected.
        /// </summary>
        public void ShowStartPage()
        {
            if (StartPage != null)
            {
                if (!this.TC_Monitoring.Items.Contains(StartPage))
                {
                    this.TC_Monitoring.Items.Insert(0, StartPage);
                }
                else
                {
                    this.TC_Monitoring.SelectedItem = StartPage;
                }
            }
        }

        /// <summary>
        /// Passes the online service count and chat count to the start page; nothing happens if
        /// that control is not present.
        /// </summary>
        public void SetStartPageCounter(int onlineService, int chatCount)
        {
            if (LCStartPage != null)
            {
                LCStartPage.SetState(onlineService, chatCount);
            }
        }

        public void AddTabItem()
        {
        }

        private void outlookBar1_Collapsed(object sender, RoutedEventArgs e)
        {
        }

        private void outlookBar1_Expanded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// A selection change opens only service and chat nodes; group nodes open only through the
        /// mouse-up handler below. If both handlers fire for one click, the second call finds the
        /// existing tab and just refreshes and selects it.
        /// </summary>
        private void TV_AllService_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (e.NewValue != null)
            {
                if ((e.NewValue as TreeViewItem).Name.StartsWith("Service_") || (e.NewValue as TreeViewItem).Name.StartsWith("Chat_"))
                {
                    ShowMonitorZone(e.NewValue as TreeViewItem);
                }
            }
        }

        private void LeafLabel_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void ClosetabitemCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
        }

        private void TC_Monitoring_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Opens a tab for the selected node of any of the three kinds when the mouse button is
        /// released over the tree.
        /// </summary>
        private void TV_AllService_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (sender != null)
            {
                TreeViewItem item = (sender as TreeView).SelectedItem as TreeViewItem;
                if (item != null)
                {
                    if (item.Name.StartsWith("Service_") || item.Name.StartsWith("Chat_") || item.Name.StartsWith("Group_"))
                    {
                        ShowMonitorZone(item);
                    }
                }
            }
        }

        /// <summary>
        /// Raises OnTabItemSelectionChange with the selected tab's Name, which matches the tree
        /// node name. It does nothing when there is no subscriber, no selected tab, or the tab has
        /// an empty Name.
        /// </summary>
        private void TC_Monitoring_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (OnTabItemSelectionChange != null)
            {
                TabItem item = TC_Monitoring.SelectedItem as TabItem;
                if (item == null)
                {
                    return;
                }
                if (!string.IsNullOrEmpty(item.Name))
                {
                    OnTabItemSelectionChange(this,new DefaultEventArgs(item.Name));
                }
            }
        }

        public Entities.DefaultEvent OnTabItemSelectionChange;

        /// <summary>
        /// When a chat tab closes, its Tag row gives the session id, and the zone is removed from
        /// MonitorZoneDic so later events for that session are ignored. A ChatSessionId value that
        /// is not a Guid string makes the Guid constructor throw.
        /// </summary>
        private void TC_Monitoring_TabItemClosing(object sender, LiveChat.CustomControls.TabItemCancelEventArgs e)
        {
            if (e.TabItem.Name.StartsWith("Chat_"))
            {
                System.Data.DataRow value = e.TabItem.Tag as System.Data.DataRow;
                if (value != null)
                {
                    // Tags are stored as DataRows, and their ChatSessionId column is parsed into
                    // the Guid key.
                    Guid chatsessionid = new Guid(value["ChatSessionId"].ToString());
                    if (MonitorZoneDic.ContainsKey(chatsessionid))
                    {
                        MonitorZoneDic.Remove(chatsessionid);
                    }
                }
            }
            else if (e.TabItem.Name.StartsWith("Service_"))
            {
            }
            else if (e.TabItem.Name.StartsWith("Group_"))
            {
            }
        }

        private void Mi_ShowAll_Checked(object sender, RoutedEventArgs e)
        {
            ShowAllServiceList(true);
        }

        private void Mi_ShowAll_Unchecked(object sender, RoutedEventArgs e)
        {
            ShowAllServiceList(false);
        }

        public void ChangeMenuItemLang()
        {
        }

        /// <summary>
        /// Passes the show-all flag to the grid's service-list filter; does nothing if there is no
        /// grid.
        /// </summary>
        private void ShowAllServiceList(bool showAll)
        {
            if (MonitorMainGrid != null)
            {
                MonitorMainGrid.SelectServiceList(showAll);
            }
        }

        /// <summary>
        /// Removes everything linked to one chat: its dictionary entry, its tab, and the matching
        /// nodes in the service tree. Removing a missing key from the dictionary just returns
        /// false.
        /// </summary>
        public void RemoveChat(Guid chatsessionid)
        {
            //移除会话记录数据源
            MonitorZoneDic.Remove(chatsessionid);

            //移除标签页
            string guidstr = "Chat_" + chatsessionid.ToString().ToLower().Replace("-", "");

            TabItem delitem = null;
            foreach (TabItem item in TC_Monitoring.Items)
            {
                if (item.Name == guidstr)
                {
                    delitem = item;
                    break;
                }
            }


            TC_Monitoring.Items.Remove(delitem);

            //移除坐席列表服务树中该项
            TreeViewItem[] tmptreeitems = this.MonitorMainGrid.SearchTreeViewItem(this.TV_AllService, guidstr);
            // Nodes are removed through their parent TreeViewItem; a match with no parent is left
            // in the tree.
            if (tmptreeitems != null && tmptreeitems.Length > 0)
            {
                foreach (TreeViewItem item in tmptreeitems)
                {
                    if (item.Parent != null)
                    {
                        ((TreeViewItem)(item.Parent)).Items.Remove(item);                                
                    }
                }
            }
        }

        /// <summary>
        /// 检查是否允许监控请求
        /// </summary>
        /// <returns></returns>
        private bool CheckAllowMonitoring()
        {
            if (LCUser.CompanyEntity != null && LCUser.CompanyEntity.ServiceType == 0)
            {
                if (GetCurrentMonitoring() > 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 获取当前正在监控的数量
        /// </summary>
        /// <returns></returns>
        private int GetCurrentMonitoring()
        {
            int result = 0;
            LCMonitorMonitorZone tmpmond;
            foreach (TabItem item in TC_Monitoring.Items)
            {
                if (item.Content.GetType() == typeof(LCMonitorMonitorZone))
                {   
                    tmpmond = (LCMonitorMonitorZone)item.Content;
                    if (!tmpmond.IsChatEnded)
                    {
                        result++;
                    }
                }
            }

            return result;
        }

        private void Tbtn_PanelExpand_Checked(object sender, RoutedEventArgs e)
        {
            ExpandLeftPanel();
        }

        private void Tbtn_PanelExpand_Unchecked(object sender, RoutedEventArgs e)
        {
            CollapseLeftPanel();
        }

        /// <summary>
        /// The expanded left column is 200 wide and the narrow strip sp_left is hidden; each
        /// element is checked for null before use.
        /// </summary>
        private void ExpandLeftPanel()
        {

                if (LeftColumn != null)
                {
                    LeftColumn.Width = new GridLength(200);
                }
                if (sp_left != null)
                {
                    sp_left.Visibility = Visibility.Hidden;
                }
                if (Btn_UnCheck != null)
                {
                    Btn_UnCheck.Visibility = Visibility.Visible;
                }
        }

        /// <summary>
        /// Collapsing shrinks the column to 40 and shows the narrow strip. Unlike expanding, this
        /// uses LeftColumn and sp_left without null checks.
        /// </summary>
        private void CollapseLeftPanel()
        {
            this.LeftColumn.Width = new GridLength(40);
            this.sp_left.Visibility = Visibility.Visible;
            if (Btn_UnCheck != null)
            {
                this.Btn_UnCheck.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// When checked, the full service list is requested and the label is set to the
        /// online-service text, queued at ContextIdle priority.
        /// </summary>
        private void Btn_UnCheck_Checked(object sender, RoutedEventArgs e)
        {
            ShowAllServiceList(true);
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle,
                new System.Threading.ThreadStart(delegate
                {
                    if (lbDisplayName != null)
                    {
                        lbDisplayName.Content = MonitorMainGrid.GetDynamicString("M_DisplayOnlineService");
                    }
                }));
        }

        /// <summary>
        /// When unchecked, the filter is switched back and the label is set to the all-service
        /// text, the same text RefreshForLanguage writes.
        /// </summary>
        private void Btn_UnCheck_Unchecked(object sender, RoutedEventArgs e)
        {
            ShowAllServiceList(false);
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle,
                new System.Threading.ThreadStart(delegate
                {
                    lbDisplayName.Content = MonitorMainGrid.GetDynamicString("M_DisplayAllService");
                }));
        }
    }
}
