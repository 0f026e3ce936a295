/*
 * Drives the main service panel's menus, popups, alerts, language switching and chat-toolbar
 * state. Mouse handlers close popups and menus unless the click landed on a menu or one of a few
 * exempt labels. Menu actions run a shared confirmation before logout or going hidden. Alert and
 * confirm helpers route messages to the main window. The language menu, a set of per-child refresh
 * calls and the chat counters all read the same cell dictionaries: visible, hidden and independent
 * chats.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Timers;

using System.Drawing;
using System.Windows;
using System.Windows.Media.Animation;
using LiveChat.ToolKit;
using LiveChat.CustomControls;
using LiveChat.Entities;

namespace LiveChat.UserControls
{
    public partial class LCServiceMainGrid_New : System.Windows.Controls.UserControl
    {
        #region all pop hidden function

        /// <summary>
        /// 在用户控件区域弹出不是菜单的时候，需要关闭弹出的菜单
        /// </summary>
        private void UserControl_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A preview handler runs before child elements see the press. So any press that did
            // not start on one of the three exempt TextBlocks closes the visitor info popups
            // first, including presses on non-TextBlock elements.
            if (e.OriginalSource.GetType() == typeof(System.Windows.Controls.TextBlock))
            {
                if ((e.OriginalSource as System.Windows.Controls.TextBlock).Name == "HistorytextBlock"
                        || (e.OriginalSource as System.Windows.Controls.TextBlock).Name == "NameInofTextBlock"
                        || (e.OriginalSource as System.Windows.Controls.TextBlock).Name == "VistorInfoTextBlock"
                        )
                {
                    // A press on one of these named labels leaves the visitor info popups as they
                    // are. Closing them here would hide them in the same press that targets these
                    // labels.
                    return;
                }

            }
            HideAllVisitorInfoPop();

        }
        
        private void UserControl_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }
        
        private void UserControl_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// Runs after the button is released, once the click has reached this control, so a click
        /// that lands anywhere else in the control closes the menu.
        /// </summary>
        private void UserControl_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            //当用户点击区域为菜单的时候才退出菜单
            if (IsClickOnMainMenu(e) || IsClickOnNameButton(e) || IsClickOnStatusButton(e))
            {
                // Marking the event handled stops it from bubbling further, so the menu stays open
                // while the user works inside it or on its opening buttons.
                e.Handled = true;
                return;//若点在菜单上，则不应隐藏菜单
            }
            HideMenu();
        }

        #endregion

        #region Service Menu


        public void MenuBar_OnLogoutClick(object sender, DefaultEventArgs e)
        {
            // The user gets a chance to cancel first, so a declined prompt leaves the checker,
            // subscriptions and clock timer running untouched.
            if (!Confirm_CheckHasChatingOrRequesting(true))
            {
                return;
            }

            // Background work is stopped and message subscriptions are dropped before OnLogout is
            // raised, so the logout handler runs with no further incoming messages for this
            // control.
            OfflineChecker_StopThread();
            SubscribeUserMessageProcessor(false);
            CloseAllPop();
            sysTimeRefresh.Stop();

            if (t != null && t.IsAlive)
            {
                t.Abort();
            }
            
            if (OnLogout != null)
            {
                OnLogout(sender, e);
            }
        }

        public void MenuBar_OnQuitClick(object sender, DefaultEventArgs e)
        {
            // A subscriber to OnQuit takes over quitting entirely, and none of the local cleanup
            // below runs in that case.
            if (OnQuit != null)
            {
                OnQuit(sender, e);
            }
            else
            {
                // With no subscriber, the control stops its own background work and then ends the
                // whole process with exit code 0, without the chat confirmation that logout uses.
                OfflineChecker_StopThread();
                SubscribeUserMessageProcessor(false);
                sysTimeRefresh.Stop();
                System.Environment.Exit(0);
            }
        }

        public void MenuBar_OnChangeStatus(object sender, UserEventArgs e)
        {
            // Only the Hidden status needs confirmation and ends open work. Any other status goes
            // straight to GetServiceUserStatusProcess.
            if (e.Status == UserStastus.Hidden)
            {
                //若有对话则提醒
                if (!Confirm_CheckHasChatingOrRequesting(true))
                {
                    return;
                }
                // Ends all chats and drops all waiting requests only after the user confirmed. If
                // the user declines, the method returns and the status stays unchanged.
                ServiceEndAllChatAndRequest();
            }
            GetServiceUserStatusProcess(e.Status, true);

            // Subscribers receive this control as sender once the status has been applied locally.
            if (OnChangeStatus != null)
            {
                UserEventArgs args = new UserEventArgs();
                args.Status = e.Status;
                OnChangeStatus(this, e);
            }
        }

        /// <summary>
        /// 在有状态变更为隐身且有聊天确认后，即中断所有对话和请求
        /// </summary>
        private void ServiceEndAllChatAndRequest()
        {
            LCDragbleLabel lcLabel;
            // Chats in the visible cell dictionary get their labels greyed with true. Hidden and
            // independent chats below use false, so the flag differs by which collection the chat
            // lives in.
            foreach (LCCellChatWinDow cell in CellWindowsDict.Values)
            {
                // Cells whose chat has already ended are skipped, so calling this again does not
                // end a chat twice.
                if (!cell.IsChatEnded)
                {
                    cell.EndChatByService();
                    lcLabel = DragableLabelDict[cell.winid];
                    if (lcLabel != null)
                    {
                        lcLabel.EndChat();
                        lcLabel.GrayFaceIcon(true);
                    }
                }
            }
            foreach (LCCellChatWinDow cell in HiddenCellWindowsDict.Values)
            {
                if (!cell.IsChatEnded)
                {
                    cell.EndChatByService();
                    lcLabel = DragableLabelDict[cell.winid];
                    if (lcLabel != null)
                    {
                        lcLabel.EndChat();
                        lcLabel.GrayFaceIcon(false);
                    }
                }
            }
            // Independent chat windows keep their cell on the Cell property and their label in a
            // separate dictionary keyed by ChatSessionId rather than winid.
            foreach (LCServiceSubWindow i in IndependentCellDict.Values)
            {
                if (!i.Cell.IsChatEnded)
                {
                    i.Cell.EndChatByService();
                    // The window title image is refreshed after the chat ends so it reflects the
                    // ended state.
                    i.SetTitleImage();
                    lcLabel = IndependentDragbleLabelDict[i.ChatSessionId];
                    if (lcLabel != null)
                    {
                        lcLabel.EndChat();
                        lcLabel.GrayFaceIcon(false);
                    }
                }
            }
            Guid chatSessionId;
            LCDragbleLabel label;
            // Each waiting request maps a visitor key to the chat session id, and that id is used
            // to find the waiting label to remove.
            if (LCUser.VisitorChatRequestList != null && LCUser.VisitorChatRequestList.Count > 0)
            {//对于有等待请求的访客， 全部删除
                foreach (System.Guid footid in LCUser.VisitorChatRequestList.Keys)
                {
                    try
                    {
                        chatSessionId = (System.Guid)LCUser.VisitorChatRequestList[footid];
                        if (DragableLabelDict.ContainsKey(chatSessionId))
                        {
                            label = DragableLabelDict[chatSessionId];
                            // After each removal the waiting counter is set from the remaining
                            // children of waitlist, so it tracks what is still shown. For example,
                            // 3 waiting labels with 2 removed leaves a count of 1.
                            waitlist.Children.Remove(label);
                            waitforchatingcount = waitlist.Children.Count;
                        }
                    }
                    catch { }
                }
                // Exceptions for single entries are swallowed so one bad entry does not stop the
                // rest. The whole request list is then cleared in one step, whatever happened
                // inside the loop.
                LCUser.VisitorChatRequestList.Clear();
            }
        }

        private void MenuBar_OnShowGroups(object sender, DefaultEventArgs e)
        {
            ShowGroups();
        }

        private void MenuBar_OnShowOfflineMessages(object sender, DefaultEventArgs e)
        {
            ShowOfflineMessages();
        }

        private void MenuBar_OnShowChatHistory(object sender, DefaultEventArgs e)
        {
            // An empty string is passed as the argument to ShowChatHistory.
            ShowChatHistory("");
        }

        #region 客服历史 客服待分配访客

        /// <summary>
        /// 查看 客服历史 的方法
        /// </summary>
        public void InitServiceViewChatHistory()
        {
                // The work is queued at ContextIdle, so it runs after pending input and rendering
                // rather than inside the caller's event.
                this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new System.Threading.ThreadStart(delegate
                {
                    // On the first call, when the history view has no back-reference, it is only
                    // given this control. Init then runs on a later call, once the reference is
                    // set.
                    if (mg_history.ServiceMaingrid != null)
                    {
                        try
                        {
                            // InitHistory makes Init run once. After success it is cleared, so
                            // later tab visits skip reloading.
                            if (InitHistory)
                            {
                                mg_history.Init();
                                InitHistory = false;
                            }
                        }
                        catch (Exception ex)
                        {
                            UserErrorLog.Log(ex, "初始化对话历史出错");
                            // On failure the flag is set back to true, so the next visit to the
                            // history tab tries Init again.
                            InitHistory = true;
                        }
                    }
                    else
                    {
                        mg_history.ServiceMaingrid = this;
                    }
                }));
        }

        #endregion

        #endregion
        
        #region　关于离线消息

        private void tabControl2_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            //访客留言为离线消息
            if (Tbi_offlinemessge.Visibility == System.Windows.Visibility.Visible && tabControl2.SelectedIndex == 1)
            {
                    // This follows the same two-step pattern as the history view. The first pass
                    // sets the back-reference, and a later pass loads data once, guarded by
                    // InitOfflineMessage.
                    if (mg_offlinemessages.ServiceMainGrid != null)
                    {
                        try
                        {
                            if (InitOfflineMessage)
                            {
                                mg_offlinemessages.RefreshData();
                                mg_offlinemessages.InitBottoms();
                                InitOfflineMessage = false;                                
                            }
                        }
                        catch { InitOfflineMessage = true; }
                    }
                    else
                    {
                        mg_offlinemessages.ServiceMainGrid = this;
                    }
            }
            // SelectionChanged is a bubbling routed event, so marking it handled keeps it from
            // reaching handlers on ancestor elements.
            e.Handled = true;
        }

        #endregion 
        
        #region servicesetting

        /// <summary>
        /// 查看服务器设置的方法
        /// </summary>
        public void InitServiceSettingPage()
        {
            // Setting data is reloaded at ContextIdle each time the settings tab is selected, and
            // nothing happens if the settings page does not exist.
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new System.Threading.ThreadStart(delegate
            {
                if (ServiceSetting != null)
                {
                    ServiceSetting.InitData();
                }
            }));
        }

        #endregion
        
        #region 关于帮助页面

        /// <summary>
        /// 公开Help的方法
        /// </summary>
        public void GetHelp()
        {
                // The help page is built once and reused. Later calls return without touching it.
                if (HelpPage == null)
                {
                    HelpPage = new LCAdminHelpPage();
                    // Inserted at index 0 of the grid's children and placed in grid row 1.
                    Gd_Help.Children.Insert(0, HelpPage);
                    HelpPage.SetValue(Grid.RowProperty, 1);
                    HelpPage.Init();
                }
        }

        #endregion

        #region 关于主工作区域

        /// <summary>
        ///  MainTabControl的切换事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tabControl1_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The tab indices map as follows: 0 search, 1 chat, 2 history, 3 settings and 4 help.
            // Index 0 and any unknown index do nothing.
            switch (MainTabControl.SelectedIndex)
            {
                case 1://主界面
                        HideNewMessageToolTip();
                        // Toolbar state is recomputed whenever the chat tab is shown, because
                        // chats may have started or ended while another tab was active.
                        RefreshChatToolbar();
                        ///保证输入框的光标显示
                        Tbi_Chat.Focus();
                        // Focus moves down through the tab, the edit control and its inner rich
                        // text box, so the caret ends up visible in the text area.
                        Rtb_EditZone.Focus();
                        Rtb_EditZone.m_RTB.Focus();
                    break;
                case 2://访问历史
                        InitServiceViewChatHistory();//访问历史的主界面
                    break;
                case 3://配置
                        InitServiceSettingPage();
                    break;
                case 4://帮助
                        GetHelp();
                    break;
                case 0://客服搜索
                    break;
                default: break;

            }
            // Handled stops this SelectionChanged from bubbling further up the tree.
            e.Handled = true;
        }
        #endregion

        #region Alert tip问题
        /// <summary>
        /// 关闭所有的弹出    CloseAllPop()
        /// </summary>
        private void CloseAllPop()
        {
            // Closes the six popups owned by this control; nothing else is reset here.
            Pop_GroupInfo.IsOpen = false;
            Pop_LangMenu.IsOpen = false;
            Pop_ChatTransfer.IsOpen = false;
            Pop_ChatFace.IsOpen = false;
            Pop_AlertBox.IsOpen = false;
            Pop_KnowledgeItems.IsOpen = false;

        }

        /// <summary>
        /// 显示警告提示对话框
        /// </summary>
        /// <param name="msg_short"></param>
        public void ShowAlertBox(string msg_short)
        {
            // Fills in empty class and method names, no long text and no exception, and uses the
            // InformationOk type.
            ShowAlertBox("", "", msg_short, "", null, AlertType.InformationOk);
        }

        public void ShowAlertBox(Window win, string msg_short, string msg_long, AlertType type)
        {
            // Defers to the seven-argument overload on the dispatcher with empty class and method
            // names and no exception.
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new System.Threading.ThreadStart(delegate
            {
                ShowAlertBox(win, "", "", msg_short, msg_long, null, type);
            }));
        }

        public void ShowAlertBox(string msg_short, string msg_long, AlertType type)
        {
            ShowAlertBox("", "", msg_short, msg_long, null, type);
        }

        public void ShowAlertBox(string msg_short, Exception ex, AlertType type)
        {
            ShowAlertBox("", "", msg_short, "", ex, type);
        }

        public void ShowAlertBox(string classname, string methodname, string title_forUser, string description_forUser, Exception ex, AlertType type)
        {
            // The main window is picked on the dispatcher thread when the queued work runs, and
            // the call then queues once more through the overload that takes a window.
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new System.Threading.ThreadStart(delegate
            {
                System.Windows.Window win = null;
                if (serviceMainWindow != null)
                {
                    win = serviceMainWindow;
                }
                ShowAlertBox(win, classname, methodname, title_forUser, description_forUser, ex, type);
            }));
        }

        public void ShowAlertBox(System.Windows.Window win, string classname, string methodname, string title_forUser, string description_forUser, Exception ex, AlertType type)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new System.Threading.ThreadStart(delegate
            {
                // A null window falls back to the main service window when one exists.
                if (win == null && serviceMainWindow != null)
                {
                    win = serviceMainWindow;
                }
                // Every caller's details are packed into AlertEventArgs. LCUser.ShowAlert receives
                // serviceMainWindow directly and the chosen window through args.win.
                AlertEventArgs args = new AlertEventArgs();
                args.win = win;
                args.classname = classname;
                args.methodname = methodname; ;
                args.title_forUser = title_forUser;
                args.description_forUser = description_forUser;
                args.ex = ex;
                args.type = type;
                LCUser.ShowAlert(serviceMainWindow, args);
            }));
        }

        /// <summary>
        /// 显示确认提示框ShowConfirmBox(System.Windows.Window win, string title, string descript, TaskDialogIcon icon, TaskDialogButton buts)
        /// </summary>
        /// <param name="title"></param>
        /// <param name="descript"></param>
        /// <param name="icon"></param>
        /// <param name="buts"></param>
        /// <returns></returns>
        public LiveChat.CustomControls.TaskDialogResult ShowConfirmBox(System.Windows.Window win, string title, string descript, TaskDialogIcon icon, TaskDialogButton buts)
        {
            // Unlike the alert overloads, this runs synchronously and blocks until the dialog
            // returns a result, so it must be called on the UI thread.
            LiveChat.CustomControls.TaskDialog alert = new LiveChat.CustomControls.TaskDialog();
            if (win != null)
            {
                alert.ParentWindow = win;
            }
            // The window title always comes from the language resources, so it follows the current
            // client language. The caller's title becomes the header.
            alert.TaskDialogWindow.Title = GetDynamicString("S_Str_SystemWarningInfo");
            alert.HeaderIcon = icon;
            alert.TaskDialogButton = buts;// 按钮类型 
            // Yes is the default result, so accepting the dialog's default confirms the action.
            alert.DefaultResult = TaskDialogResult.Yes;
            alert.Header = title;
            alert.HeaderBackground = System.Windows.Media.Brushes.White;
            alert.HeaderForeground = System.Windows.Media.Brushes.Navy;
            alert.Content = descript;
            alert.Detail = null;
            return alert.Show();
        }

        private void Btn_OK_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Closing the alert also collapses the detail area and resets Height to NaN, so the
            // next alert opens at its automatic height rather than the 380 used for expanded
            // details.
            Pop_AlertBox.IsOpen = false;        //关闭Alert的窗口
            Gd_Detail.Visibility = System.Windows.Visibility.Collapsed;
            Pop_AlertBox.Height = double.NaN;
            Pop_AlertBox.UpdateLayout();
        }

        private void btn_AlertClose_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Same reset as the OK button, so both ways of closing leave the popup in its
            // collapsed, auto-sized state.
            Pop_AlertBox.IsOpen = false;        //关闭Alert的窗口
            Gd_Detail.Visibility = System.Windows.Visibility.Collapsed;
            Pop_AlertBox.Height = double.NaN;
            Pop_AlertBox.UpdateLayout();
        }

        private void Tb_ShowDetail_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            Gd_Detail.Visibility = System.Windows.Visibility.Visible;
            // With details shown the popup gets a fixed height of 380. Collapsing it sets NaN
            // again, which gives automatic sizing.
            Pop_AlertBox.Height = 380;
            Pop_AlertBox.UpdateLayout();
        }

        private void Tb_ShowDetail_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            Gd_Detail.Visibility = System.Windows.Visibility.Collapsed;
            Pop_AlertBox.Height = double.NaN;
            Pop_AlertBox.UpdateLayout();
        }

        private void Tb_ShowDetail_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Toggles between the two states by reading the current detail visibility, using the
            // same 380 and NaN heights as the toggle button handlers.
            if (Gd_Detail.Visibility == System.Windows.Visibility.Collapsed)
            {
                Gd_Detail.Visibility = System.Windows.Visibility.Visible;
                Pop_AlertBox.Height = 380;
                Pop_AlertBox.UpdateLayout();
            }
            else if (Gd_Detail.Visibility == System.Windows.Visibility.Visible)
            {
                Gd_Detail.Visibility = System.Windows.Visibility.Collapsed;
                Pop_AlertBox.Height = double.NaN;
                Pop_AlertBox.UpdateLayout();
            }
        }

        #endregion

        #region base knowledge

        /// <summary>
        /// 传入是否要显示，并且设定显示到第几个
        /// </summary>
        /// <param name="isShow"></param>
        /// <param name="selectindex"></param>
        public void SetSBKnowledge(bool isShow, int selectindex, bool needsettabindex)
        {
            // Hiding sets both width limits of the right column to 0, which collapses it without
            // removing its content.
            if (!isShow)
            {
                RightColumn.MaxWidth = 0;
                RightColumn.MinWidth = 0;
                return;
            }
            // Showing fixes the column at 270 by setting both limits to the same value.
            RightColumn.MaxWidth = 270;
            RightColumn.MinWidth = 270;

            // The knowledge panel is created only when the grid is empty. selectindex therefore
            // reaches the panel only on that first call, and later calls just resize the column.
            if (GD_RightColumn.Children.Count == 0)
            {
                GD_RightColumn.Margin = new Thickness(0, 0, 0, 0);
                LCServiceKnowledgeBase serviceKnowledge = new LCServiceKnowledgeBase(this, selectindex);
                serviceKnowledge.Margin = new Thickness(0, 0, 0, 0);
                GD_RightColumn.Children.Add(serviceKnowledge);
            }
        }

        #endregion

        #region status button

        /// <summary>
        /// 点击语言按钮时弹出语言菜单
        /// </summary>
        public void ShowLangMenu()
        {
            Pop_LangMenu.IsOpen = true;
        }

        /// <summary>
        /// 加载状态按钮菜单
        /// </summary>
        private void LoadStatusButtonMenu(string menuname)
        {
            // A new menu is created and assigned to LangMenu. Its grid is rebuilt from scratch so
            // only the rows added here exist.
            LangMenu = new LCMenu(menuname);
            LangMenu.MenuMainGrid.RowDefinitions.Clear();
            LangMenu.MenuMainGrid.ColumnDefinitions.Clear();
            // Each Insert at index 0 pushes earlier rows down, so from top to bottom the order
            // ends up NewRow3, NewRow2, NewRow1, each 20 high. The 10-high NewRow8 is appended
            // last as the fourth row.
            LangMenu.MenuMainGrid.RowDefinitions.Insert(0, new RowDefinition() { Name = "NewRow1", Height = new GridLength(20) });
            LangMenu.MenuMainGrid.RowDefinitions.Insert(0, new RowDefinition() { Name = "NewRow2", Height = new GridLength(20) });
            LangMenu.MenuMainGrid.RowDefinitions.Insert(0, new RowDefinition() { Name = "NewRow3", Height = new GridLength(20) });
            LangMenu.MenuMainGrid.RowDefinitions.Add(new RowDefinition() { Name = "NewRow8", Height = new GridLength(10) });

            // The border spans 10 rows, more than the four defined. Grid clamps a span to the rows
            // that exist, so it covers the whole menu.
            LangMenu.MenuBorder.SetValue(Grid.RowSpanProperty, 10);

            string menuicon = @"/LiveChat.UserControls;component/Images/tick.png";

            // Each language item starts with its tick icon hidden. The tick is shown later by the
            // SetLang_ method for the active language.
            item_lang_cn = new LCMenuItem("statusbutton_online", GetDynamicString("Lang_zhcn"), false, LangMenu, menuicon);
            item_lang_cn.MenuIcon.Visibility = System.Windows.Visibility.Hidden;
            item_lang_cn.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(item_lang_cn_MouseLeftButtonUp);
            LangMenu.MenuMainGrid.Children.Add(item_lang_cn);
            item_lang_cn.SetValue(Grid.RowProperty, 0);
            // Each item is added to MenuItemList as well as to the menu grid.
            MenuItemList.Add(item_lang_cn);

            item_lang_tw = new LCMenuItem("statusbutton_absent", GetDynamicString("Lang_zhtw"), false, LangMenu, menuicon);
            item_lang_tw.MenuIcon.Visibility = System.Windows.Visibility.Hidden;
            item_lang_tw.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(item_lang_tw_MouseLeftButtonUp);
            LangMenu.MenuMainGrid.Children.Add(item_lang_tw);
            item_lang_tw.SetValue(Grid.RowProperty, 1);
            MenuItemList.Add(item_lang_tw);

            item_lang_en = new LCMenuItem("statusbutton_busy", GetDynamicString("Lang_en"), false, LangMenu, menuicon);
            item_lang_en.MenuIcon.Visibility = System.Windows.Visibility.Hidden;
            item_lang_en.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(item_lang_en_MouseLeftButtonUp);
            LangMenu.MenuMainGrid.Children.Add(item_lang_en);
            item_lang_en.SetValue(Grid.RowProperty, 2);
            MenuItemList.Add(item_lang_en);

            GD_LangMenu.Children.Add(LangMenu);
            // The menu is registered under menuname in GD_LangMenu's name scope, so it can be
            // found by that name.
            GD_LangMenu.RegisterName(menuname, LangMenu);

            LangMenu.Visibility = System.Windows.Visibility.Visible;

            // Ticks the stored client language without saving it. Value 0 picks simplified
            // Chinese, 1 picks traditional Chinese, and any other value falls back to English, so
            // for example 5 gives English.
            switch (LCUser.ClientLanugage)
            {
                case 0://简体中文
                    SetLang_CN(false);
                    break;
                case 1://繁体中文
                    SetLang_TW(false);
                    break;
                default:
                    SetLang_EN(false);
                    break;
            }
        }


        public void SaveLang(int newLangID, bool sendtoserver)
        {
            // The language is always set locally. When sendtoserver is false, as during menu
            // loading, InitLanguage is not called.
            LCUserLanguage.SetLanguage(newLangID, sendtoserver);
            if (sendtoserver)
            {
                // InitLanguage runs only after a user-initiated change, to apply the new setting
                // through LCUserLanguage.
                InitLanguage();
            }
        }

        public void InitLanguage()
        {
            // Passes this control so LCUserLanguage can apply the setting to it.
            LCUserLanguage.InitLanguageBySetting(this);
        }

        /// <summary>
        /// 切换到中文状态
        /// </summary>
        public void SetLang_CN(bool save)
        {
            //设置语言标志
            SaveLang(ClientLanguageType.Simplified_Chinese,save);
            //设置界面中控件绑定的文字标签
            RefreshForLanguage();

            //界面程序中动态绑定的文字标签
            UpdateControlLang();
            
            //语言菜单中被选中状态的图片标记
            if (item_lang_cn != null)
            {
                // The item fields stay null until LoadStatusButtonMenu has built the menu, so each
                // tick update is guarded and the language change itself still works without a
                // menu.
                item_lang_cn.showicon();
            }
            if (item_lang_tw != null)
            {
                item_lang_tw.hideicon();
            }
            if (item_lang_en != null)
            {
                item_lang_en.hideicon();
            }
        }

        /// <summary>
        /// 切换到繁体
        /// </summary>
        public void SetLang_TW(bool save)
        {
            //设置语言标志
            SaveLang(ClientLanguageType.Traditional_Chinese, save);
            //设置界面中控件绑定的文字标签
            RefreshForLanguage();

            //界面程序中动态绑定的文字标签
            UpdateControlLang();

            //语言菜单中被选中状态的图片标记
            if (item_lang_tw != null)
            {
                // Exactly one item shows its tick. The other two are hidden, so switching from
                // simplified to traditional Chinese moves the tick.
                item_lang_tw.showicon();
            }
            if (item_lang_cn != null)
            {
                item_lang_cn.hideicon();
            }
            if (item_lang_en != null)
            {
                item_lang_en.hideicon();
            }
        }

        /// <summary>
        /// 切换到英文状态
        /// </summary>
        public void SetLang_EN(bool save)
        {
            //设置语言标志
            SaveLang(ClientLanguageType.English, save);
            //设置界面中控件绑定的文字标签
            RefreshForLanguage();

            //界面程序中动态绑定的文字标签
            UpdateControlLang();

            //语言菜单中被选中状态的图片标记
            if (item_lang_en != null)
            {
                // Same tick handling as the other two language methods, with English as the
                // selected item.
                item_lang_en.showicon();
            }
            if (item_lang_cn != null)
            {
                item_lang_cn.hideicon();
            }
            if (item_lang_tw != null)
            {
                item_lang_tw.hideicon();
            }
        }

        /// <summary>
        /// 当字符换变化后，需要刷新界面控件绑定的文字标签
        /// </summary>
        public void RefreshForLanguage()
        {
            // Each child refreshes its own labels. A null child is skipped, so refreshing before a
            // part exists is harmless.
            if (VisitorsMainGrid != null)
            {
                VisitorsMainGrid.RefreshForLanguage();
            }

            if (serviceKnowledge != null)
            {
                serviceKnowledge.RefreshForLanguage();
            }
            //service setting
            if (ServiceSetting != null)
            {
                ServiceSetting.RefreshLangOfGridView();
            }

            //offlinemessage
            if (mg_offlinemessages != null && !InitOfflineMessage)
            {
                mg_offlinemessages.RefreshForLanguage();
            }

            //onrefreshlanguageofchildcontrols
            if (OnRefreshLang != null)
            {
                OnRefreshLang(this, new DefaultEventArgs());
            }
            //对话历史
            if (mg_history != null)
            {
                mg_history.RefreshForLanguage();
            }
            //访客信息
            if (VisitorInfoWindow != null && System.Windows.PresentationSource.FromVisual(VisitorInfoWindow) != null && !System.Windows.PresentationSource.FromVisual(VisitorInfoWindow).IsDisposed)
            {
                // The localized title is a format string, and the visitor's name fills its
                // placeholder on both the window title and the custom title text.
                VisitorInfoWindow.Title = string.Format(GetDynamicString("S_SubWinTitle_VInfo"), InfoWindowVisitor.VisitorName);
                VisitorInfoWindow.subwintitletext.Text = string.Format(GetDynamicString("S_SubWinTitle_VInfo"), InfoWindowVisitor.VisitorName);
                ((LCServiceVisitorInfo)VisitorInfoWindow.mg).RefreshForLanguage();
            }
            //提交知识库
            if (SubmitKnowledgeWindow != null && System.Windows.PresentationSource.FromVisual(SubmitKnowledgeWindow) != null && !System.Windows.PresentationSource.FromVisual(SubmitKnowledgeWindow).IsDisposed)
            {
                SubmitKnowledgeWindow.Title = GetDynamicString("S_SubWinTitle_SubmitKnow");
                SubmitKnowledgeWindow.subwintitletext.Text = GetDynamicString("S_SubWinTitle_SubmitKnow");
                ((LCServiceSubmitKnowledge)SubmitKnowledgeWindow.mg).RefreshForLanguage();
            }
            //访客信息面板
            RefreshVisitorInfo();
            //独立窗体
            RefreshForIndependentWin();
        }

        /// <summary>
        /// 更新控件的语言描述
        /// </summary>
        public void UpdateControlLang()
        {
            //刷新Calendar的语言
            mg_history.UpdateCalendarLang();
            //刷新状态加载菜单选中状态
            RefreshStatusMenu();
            //刷新outlook的语言
            RefreshOutlookLang();
            //刷新聊天窗口的语言
            RefreshCell();
        }

        #region 关于OutLook 的语言更新

        /// <summary>
        /// 这里已经有outlook的语言刷新按钮快捷语言
        /// </summary>
        private void RefreshOutlookLang()
        {
            waitforchatingcount = waitforchatingcount;
            chatingcount = chatingcount;
        }

        #endregion

        void RefreshCell()
        {
            // Only visible and hidden cells are refreshed here. Cells in independent windows are
            // refreshed through RefreshForIndependentWin.
            foreach (LCCellChatWinDow winDow in CellWindowsDict.Values)
            {
                winDow.RefreshForLanguage();
            }
            foreach (LCCellChatWinDow winDow in HiddenCellWindowsDict.Values)
            {
                winDow.RefreshForLanguage();
            }
        }

        #region 状态切换相关操作
        //English
        private void item_lang_en_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A click on a menu item saves and sends the choice with true, then closes the popup.
            SetLang_EN(true);
            Pop_LangMenu.IsOpen = false;
        }

        //Taiwan
        private void item_lang_tw_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            SetLang_TW(true);
            Pop_LangMenu.IsOpen = false;
        }

        //Chinese
        private void item_lang_cn_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            SetLang_CN(true);
            Pop_LangMenu.IsOpen = false;
        }

        #endregion


        /// <summary>
        /// 获取语言字符串资源的方法
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string GetDynamicString(string key)
        {
            // Every localized text in this control goes through this call, so the current language
            // setting decides all of it.
            return LCUserLanguage.GetDynamicString(key);
        }
        #endregion

        #region　Text Change
        /// <summary>
        /// 开启回车发送的时候TextChange时要做的动作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Rtb_EditZone_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // This flag is one-shot: it is cleared on the first text change after being set, so
            // the hotkey check below runs once per setting.
            if (IsAcceptsReturnChangeOnPaste) //应对粘贴时候触发修改当前行
            {
                IsAcceptsReturnChangeOnPaste = false;
                //针对发现键变化而触发的修改
                if (sendhotkeychanged)
                {
                    // The send hotkey is read again only after it has changed. UseCTRL keeps the
                    // last value between changes.
                    UseCTRL = GetSendMessageHotkey(bmi_sendall, bmi_sendcurrent);
                    sendhotkeychanged = false;
                }

                if (!UseCTRL)
                {
                    // When Ctrl is not the send modifier, Return must not add a new line, so
                    // AcceptsReturn is turned off and Enter is left for sending.
                    Rtb_EditZone.RichTextBox.AcceptsReturn = false;
                }
            }
            bool IsEnable = false;
            // Without any visible chat cell, IsEnable stays false and sending is disabled whatever
            // the text.
            if (CellWindowsDict.Count > 0)
            { 
                // messagetarget 0 with more than one selected cell means group sending, and one
                // active chat among the selected is enough. For example, two selected cells with
                // one ended still enable sending.
                if (messagetarget == 0 && CurrentCellWindowList.Count > 1)
                {
                    foreach (LCCellChatWinDow cell in CurrentCellWindowList)
                    {
                        if (!cell.IsChatEnded)
                        {
                            IsEnable = true;
                            break;
                        }
                    }
                }
                else if (messagetarget == 1 && CellWindowsList.Count > 0)
                {
                    foreach (LCCellChatWinDow cell in CellWindowsList)
                    {
                        if (!cell.IsChatEnded)
                        {
                            IsEnable = true;
                            break;
                        }
                    }
                }
                else if (CurrentCellWindow != null)
                {
                    // In every other case only the current cell decides, and an ended chat
                    // disables sending.
                    IsEnable = !CurrentCellWindow.IsChatEnded;
                }
            }
            // The document must also contain at least one block before Send is enabled.
            Btn_Send.IsEnabled = IsEnable && Rtb_EditZone.m_RTB.Document.Blocks.Count > 0;
        }

        #endregion


        /// <summary>
        /// 根据聊天编号返回该聊天的Cell
        /// </summary>
        /// <param name="ChatSessionId"></param>
        /// <returns></returns>
        public LCCellChatWinDow GetCellByChatSessionId(Guid ChatSessionId)
        {
            // A linear search over visible cells by winid. It returns null when there is no match,
            // and hidden cells must be searched with GetHiddenCellByChatSessionId.
            foreach (LCCellChatWinDow cell in CellWindowsDict.Values)
            {
                if (ChatSessionId == cell.winid)
                {
                    return cell;
                }
            }
            return null;
        }


        /// <summary>
        /// 根据聊天编号返回该聊天的Cell
        /// </summary>
        /// <param name="ChatSessionId"></param>
        /// <returns></returns>
        public LCCellChatWinDow GetHiddenCellByChatSessionId(Guid ChatSessionId)
        {
            // Same search over hidden cells only. A visible cell with the id is not found here.
            foreach (LCCellChatWinDow cell in HiddenCellWindowsDict.Values)
            {
                if (ChatSessionId == cell.winid)
                {
                    return cell;
                }
            }
            return null;
        }


        /// <summary>
        /// 刷新聊天工具条的状态
        /// </summary>
        private void RefreshChatToolbar()
        {
            // Queued at ContextIdle so toolbar state is worked out after pending layout and input.
            // Any error is logged rather than thrown to the caller.
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new System.Threading.ThreadStart(delegate
            {
                try
                {
                    if (CellWindowsDict == null || ChatToolBar1 == null) return;
                    // 至少有一个聊天
                    if (CellWindowsDict.Count > 0)
                    {
                        // 非同时聊天
                        bool IsSingleChatCell = false;

                        // A single chat means exactly one selected cell, or none selected while a
                        // current cell exists. For example, 0 selected with a current cell gives
                        // true, and 2 selected gives false.
                        IsSingleChatCell = (CurrentCellWindowList.Count == 1 || (CurrentCellWindowList.Count == 0 && CurrentCellWindow != null));

                        bool IsEnable = false;
                          //当正在群发的时候
                          if (messagetarget == 0 && CurrentCellWindowList.Count > 1)
                          {
                              foreach (LCCellChatWinDow cell in CurrentCellWindowList)
                              {
                                  if (!(cell.IsChatEnded))
                                  {
                                      IsEnable = true;
                                      break;
                                  }
                              }

                              if (ChatToolBar1 != null)
                              {
                                  // Single|AllowFaceShot
                                  ChatToolBar1.SetButtonStyle(IsEnable, IsEnable && CurrentCellWindowList.Count == 1, true, IsSingleChatCell);
                              }

                              Btn_Send.IsEnabled = IsEnable && Rtb_EditZone.m_RTB.Document.Blocks.Count > 0;
                          }
                          //以下为当正常发送的时候
                          else if (messagetarget == 1 && CellWindowsList.Count > 0)
                          {
                              foreach (LCCellChatWinDow cell in CellWindowsList)
                              {
                                  if (!(cell.IsChatEnded))
                                  {
                                      IsEnable = true;
                                      break;
                                  }
                              }
                              // In this branch the second flag depends only on the current cell
                              // still being active, even when other cells enable sending.
                              bool IsAllowFaceShot = CurrentCellWindow != null && !CurrentCellWindow.IsChatEnded;
                              if (ChatToolBar1 != null)
                              {
                                  ChatToolBar1.SetButtonStyle(IsEnable, IsAllowFaceShot, true, IsSingleChatCell);
                              }
                              Btn_Send.IsEnabled = IsEnable && Rtb_EditZone.m_RTB.Document.Blocks.Count > 0;
                          }
                          //当只有当前会话的时候
                          else
                          {
                              IsEnable = (CurrentCellWindow != null && !CurrentCellWindow.IsChatEnded);
                              if (ChatToolBar1 != null)
                              {
                                  // With only the current chat in play, the first two flags both
                                  // follow whether that chat is still open.
                                  ChatToolBar1.SetButtonStyle(IsEnable, IsEnable, true, IsSingleChatCell);
                              }
                              Btn_Send.IsEnabled = IsEnable && Rtb_EditZone.m_RTB.Document.Blocks.Count > 0;
                          }
                    }
                    else
                    {
                        if (ChatToolBar1 != null)
                        {
                            // Without any chat the visitor info toggle is unchecked and every
                            // toolbar flag is set false.
                            ChatToolBar1.Btn_VisitorinfoChat.IsChecked = false;
                            ChatToolBar1.SetButtonStyle(false, false, false, false);
                        }
                        Btn_Send.IsEnabled = false;
                    }
                }
                catch (Exception ex)
                {
                    UserErrorLog.Log(ex, "刷新聊天工具栏出错");
                }
            }));
        }

        #region Group
        /// <summary>
        /// 显示组的消息
        /// </summary>
        /// <param name="textcontent"></param>
        public void ShowGroupInfo(string textcontent)
        {
            // Names are split on a literal separator. StringSplitOptions.None keeps empty pieces,
            // which CreateItems skips.
            GroupNames = textcontent.Split(new string[] { "|groupnameflag|" }, StringSplitOptions.None);
            ShowGroupsItems();
        }
        public void ShowGroupsItems()
        {
            // The dictionary and the panel are both cleared before rebuilding, so they hold the
            // same set of items.
            GroupItemDict.Clear();
            SP_GroupItems.Children.Clear();

            CreateItems();
        }

        private void CreateItems()
        {
            foreach (string groupname in GroupNames)
            {
                if (!string.IsNullOrEmpty(groupname))
                {
                    LCImageItem item = new LCImageItem(groupname);
                    // Each non-empty name becomes one item, stored in GroupItemDict under that
                    // name and shown in the panel in list order.
                    GroupItemDict.Add(groupname, item);
                    SP_GroupItems.Children.Add(item);
                }
            }
        }
        private void btn_GroupInfoClose_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Pop_GroupInfo.IsOpen = false;
        }
        #endregion

        private void OutlookBarNavigator_SelectedSectionChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<LiveChat.CustomControls.OutlookSection> e)
        {
            // Only a change to the internal chat section raises OnClickInternalChatSection. Other
            // sections are ignored here.
            if (e.NewValue == OS_InternalChat && OnClickInternalChatSection != null)
            {
                OnClickInternalChatSection(this, new DefaultEventArgs());
            }
        }



        #region 判断是否可以发起聊天

        public bool CheckAllowStartChat()
        {
            // The check is strict. With MaxChatingCount 3, two active chats allow another, and
            // three do not.
            return (GetCurrentChatingCount() < LCUser.User.MaxChatingCount);
        }

        public int GetCurrentChatingCount()
        {
            try
            {
                // Counts chats not yet ended across visible, hidden and independent windows. Ended
                // chats that are still on screen do not count against the limit.
                int count = 0;
                foreach (LCCellChatWinDow cell in CellWindowsDict.Values)
                {
                    if (!cell.IsChatEnded)
                    {
                        count++;
                    }
                }
                foreach (LCCellChatWinDow cell in HiddenCellWindowsDict.Values)
                {
                    if (!cell.IsChatEnded)
                    {
                        count++;
                    }
                }
                foreach (LCServiceSubWindow lc in IndependentCellDict.Values)
                {
                    if (!lc.Cell.IsChatEnded)
                    {
                        count++;
                    }
                }
                return count;
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "GetCurrentChatingCount");
                // On error it logs and returns 0, which CheckAllowStartChat then reads as no
                // active chats.
                return 0;
            }
        }

        public int GetCurrentWaitingCount()
        {
            return 0;
        }

        #endregion

        private void ServiceMainNew_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void ServiceMainNew_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        private void ServiceMainNew_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// 分配色彩和快捷键用于区分Tab以及会话
        /// </summary>
        /// <returns></returns>
        public ChatSuit GetChatSuit(Guid chatsessionid)
        {
            try
            {
                // The colour and hotkey number are both taken from their free pools and marked as
                // used when the suit is built.
                return new ChatSuit(chatsessionid){ Color = GetColor(), HotKeyNO = GetHotKeyNO()};
            }
            catch (Exception)
            {
                // Any failure returns null, so callers must be ready for a missing suit.
                return null;
            }
        }

        /// <summary>
        /// 获取颜色    ColorDict
        /// </summary>
        public string GetColor()
        {
            try
            {
                // The first key in enumeration order whose flag is true is taken. UpdateColorDict
                // is called with false for that key before the key is returned.
                foreach (string key in ColorDict.Keys)
                {
                    if (ColorDict[key])
                    {
                        UpdateColorDict(false, key, false);
                        return key;
                    }
                }
                // When no colour has its flag set, "gray" is returned.
                return "gray";
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 获取快捷键 HotKeyNODict
        /// </summary>
        /// <returns></returns>
        public int GetHotKeyNO()
        {
            try
            {
                // The same first-free lookup as GetColor, applied to hotkey numbers through
                // UpdateHotKeyNoDict.
                foreach (int key in HotKeyNODict.Keys)
                {
                    if (HotKeyNODict[key])
                    {
                        UpdateHotKeyNoDict(false, key, false);
                        return key;
                    }
                }
                // 999 is returned when no number in HotKeyNODict has its flag set.
                return 999;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 隐藏所有的弹出菜单
        /// </summary>
        public void HideAllPopUp()
        {
            // Number hints are hidden on every cell in CellWindowsList before the popups are
            // switched.
            foreach (LCCellChatWinDow cell in CellWindowsList)
            {
                cell.ShowNumHint(false);
            }
            // Each switch helper gets true together with its popup and panel. The knowledge items
            // toggle button is reset afterwards.
            Switch_ChatTransferPanel(true, Pop_ChatTransfer, Panel_transfer);
            Switch_FacePanel(true, Pop_ChatFace, FacePanel);
            Switch_KnowledgeItemsPanel(true, Pop_KnowledgeItems, Panel_GeneralWords);
            ResetKnowledgeItemsToggleButton(false, Chattoolbar);
        }

        /// <summary>
        /// 检查是否有正在对话中的访客或者正在请求中的访客
        /// </summary>
        /// <returns></returns>
        private bool Confirm_CheckHasChatingOrRequesting(bool showConfrim)
        {
            // Active chats and waiting requests are both counted. A null request list counts as
            // zero waiting.
            int chatingcount = GetCurrentChatingCount();
            int waitingcount = LCUser.VisitorChatRequestList != null ? LCUser.VisitorChatRequestList.Count : 0;
            if (chatingcount > 0 || waitingcount > 0)
            {
                if (showConfrim)
                {
                    // The same localized string is used for both the header and the body of the
                    // prompt. Only an explicit Yes lets the caller go on.
                    if (ShowConfirmBox(serviceMainWindow, GetDynamicString("Confirm_ServiceEndChat"), GetDynamicString("Confirm_ServiceEndChat"), TaskDialogIcon.None, TaskDialogButton.YesNo) == TaskDialogResult.Yes)
                    {
                        return true;
                    }                    
                    return false;
                }                
            }
            // With no active chats and no waiting requests, the caller may proceed without a
            // prompt. With activity and showConfrim false, it returns false.
            if (chatingcount == 0 && waitingcount == 0)
            {
                return true;
            }           
            return false;
        }
    }
}
