/*
 * Builds and drives a menu bar for the service-agent window: four dropdown menus (general, staff
 * status, operations, help) plus a status-button menu, all created in code and hosted in
 * MenuBarMainGrid. The constructor builds every menu and collects each item into MenuItemList; the
 * owner then assigns MainGrid, calls BindMenuItem to hand that grid to every item, and calls Init
 * to pick the chat layout mode. Clicks on the bar open one menu at a time through OpenMenu,
 * HiddenAllMenu and SwitchMenu, and IsMenuVisible lets hovering switch between open menus. Status,
 * logout, quit and list choices are passed out as events, while layout and settings choices call
 * MainGrid directly.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using LiveChat.Entities;
using LiveChat.CustomControls;
using System.Threading;

namespace LiveChat.UserControls
{
    /// <summary>
    /// LCServiceMenuBar.xaml 的交互逻辑
    /// </summary>
    public partial class LCServiceMenuBar : UserControl
    {
        /// <summary>
        /// True while one of the four dropdown menus is shown; only SwitchMenu sets it, and the
        /// status-button menu never changes it, so hover-to-switch works only between the four
        /// dropdowns.
        /// </summary>
        private bool IsMenuVisible = false;   //判断菜单是否显示
        /// <summary>
        /// Mirrors CellNumber: false for the single tabbed layout (CellNumber 1), true for any
        /// multi-cell layout; SwitchMode passes both values to MainGrid together.
        /// </summary>
        private bool IsCellMode = false;//是否是平铺模式
        /// <summary>
        /// Cell count of the chat layout. The mode handlers set it to 1, 2 or 6, while Init copies
        /// whatever MainGrid.GetChatCellType returns, so other values can appear here until a mode
        /// handler runs.
        /// </summary>
        private int CellNumber = 6;//判断平铺模式的行数

        public bool IsHideAllMenu = false;
        public bool IsStatusMenu1Visible = false;//判断Greeting的菜单是否显示

        /// <summary>
        /// Must be assigned by the owner after construction and before Init, BindMenuItem, the
        /// layout handlers, the settings handlers or an error alert in RefreshStatusMenu use it;
        /// nothing in this control assigns it.
        /// </summary>
        public LCServiceMainGrid_New MainGrid;
        public LCMenu Menu_Regular;     //通用菜单
        /// <summary>
        /// Popup opened from the tg_statusbutton toggle button. Unlike the four dropdowns it is not
        /// added to MenuList, and showing it does not change IsMenuVisible.
        /// </summary>
        public LCMenu StatusButtonMenu;     //状态菜单
        public LCMenu Menu_Operation;   //操作菜单
        public LCMenu Menu_Help; //帮助菜单
        public LCMenu Menu_Status; //员工状态菜单
        public event DefaultEvent OnLogoutClick;    //Menu状态改变Event
        public event DefaultEvent OnQuitClick;    //Menu状态改变Event
        /// <summary>
        /// Raised by ChangeStatus with the chosen status; this control does not change
        /// LCUser.Status itself, so the tick icons only move when RefreshStatusMenu runs
        /// afterwards.
        /// </summary>
        public event UserEvent OnChangeStatus;    //状态改变
        public event DefaultEvent OnShowGroups;    //显示员工所参加的组
        public event DefaultEvent OnShowOfflineMessages;   //显示离线消息
        public event DefaultEvent OnShowChatHistory;//显示聊天记录

        /// <summary>
        /// Every item created by the Load methods, including those held only in locals, is added
        /// here so that BindMenuItem can give each one MainGrid and HiddenAllMenu can clear each
        /// one's hover style.
        /// </summary>
        public List<LCMenuItem> MenuItemList = new List<LCMenuItem>();  //菜单项列表
        /// <summary>
        /// Receives the four dropdown menus in construction order; the status-button menu is not
        /// added.
        /// </summary>
        public List<LCMenu> MenuList = new List<LCMenu>();  //菜单列表

        #region 菜单文件
        //Online/busy Start
        public LCMenuItem item_showgroups_statusbutton;
        /// <summary>
        /// Status-button menu entries, created in LoadStatusButtonMenu. RefreshStatusMenu
        /// null-checks these before hiding or showing ticks, but writes the menu text of the
        /// show-groups, online, away, busy and invisible entries without a check.
        /// </summary>
        public LCMenuItem item_online_statusbutton;
        public LCMenuItem item_absent_statusbutton;
        public LCMenuItem item_busy_statusbutton;
        public LCMenuItem item_invisible_statusbutton;
        public LCMenuItem item_offline_statusbutton;
        //Online/busy End

        #region 通用菜单
        private LCMenuItem item_Logout;//退出登陆
        /// <summary>
        /// This field and item_Logout hold the status-button menu's exit and logout entries;
        /// LoadMenu_Status creates its own entries in locals of the same names, so these fields
        /// never point at the staff status menu's items.
        /// </summary>
        private LCMenuItem item_exit;//退出
        /// <summary>
        /// Its tick icon mirrors LCUser.AllowSound: it is set from the flag when created and
        /// flipped together with the flag in item_sound_MouseLeftButtonUp.
        /// </summary>
        private LCMenuItem item_sound;//声音
        #endregion

        #region 状态菜单
        public LCMenuItem item_showgroup;//显示员工所参加的组
        /// <summary>
        /// Staff status menu entries; RefreshStatusMenu hides all their ticks and then shows the
        /// one matching LCUser.Status, in step with the matching status-button entries.
        /// </summary>
        public LCMenuItem item_online;//开始提供服务
        public LCMenuItem item_absent;//暂时离位
        public LCMenuItem item_busy;//不愿接受新会话
        public LCMenuItem item_invisible;//暂停提供服务
        #endregion

        #region 操作菜单
        /// <summary>
        /// Operations menu entries. The first three carry a tick icon that is hidden when they are
        /// created; the offline-message entry has no icon.
        /// </summary>
        public LCMenuItem item_knowledge;//知识库
        public LCMenuItem item_generalword;//快捷回复
        public LCMenuItem item_popularlinks;//常用链接
        public LCMenuItem item_offlinemessage;//访客留言
        #endregion
        #endregion

        /// <summary>
        /// Builds the whole bar, but MainGrid is still null at this point, so anything that needs
        /// the main grid is left until the owner assigns it.
        /// </summary>
        public LCServiceMenuBar()
        {
            InitializeComponent();
            InitLanguage();
            // Each Load call registers its menu under the given name in MenuBarMainGrid's name
            // scope; registering a name twice throws, so the Load methods must run only once per
            // instance.
            LoadMenu_Regular("menu_regular");
            LoadMenu_Status("menu_status");
            LoadMenu_Operation("menu_operation");
            LoadMenu_Help("menu_help");
            LoadStatusButtonMenu("statusbuttonmenu");
            // MainGrid has not been assigned yet here, so this call skips its loop; the items get
            // their ServiceMainGrid only when BindMenuItem is called again after MainGrid is set.
            BindMenuItem();
            // Shows only the shortened user name until RefreshStatusMenu appends the status text
            // in brackets.
            if (!String.IsNullOrEmpty(LCUser.UserName))
            {
                tg_statusbutton.Content = GetUserName();
            }
        }

        /// <summary>
        /// Syncs the layout selector with the main grid's current cell type. It dereferences
        /// MainGrid, so MainGrid must be assigned first.
        /// </summary>
        public void Init()
        {
            // For example GetChatCellType returning 4 gives CellNumber 4 and IsCellMode true, and
            // the switch below then checks the six-row selector.
            CellNumber = MainGrid.GetChatCellType;
            IsCellMode = CellNumber > 1;
            // 1 selects tabs, 2 the two-row layout, and any other value the six-row layout.
            // Setting IsChecked on a radio button that was unchecked raises its Checked handler,
            // which overwrites CellNumber with 1, 2 or 6 and calls SwitchMode and the sort on
            // MainGrid.
            switch (CellNumber)
            {
                case 1:
                    ModeSelector_Tab.IsChecked = true;
                    break;
                case 2:
                    ModeSelector_Two.IsChecked = true;
                    break;
                default:
                    ModeSelector_Six.IsChecked = true;
                    break;
            }

        }
        /// <summary>
        /// 获得用户的名字，根据语言类型（要截去一部分）
        /// </summary>
        /// <returns></returns>
        private string GetUserName()
        {
            // Converts the stored user name through the language helper, then passes a limit of 20
            // to CommonClass.GetShortString; RefreshStatusMenu appends the bracketed status text
            // after this result.
            return CommonClass.GetShortString(LCUser.GetLanguageStringForRead(LCUser.UserName), 20);
        }

        /// <summary>
        /// 提醒客服注意hotkeyhint功能
        /// </summary>
        /// <param name="isshow"></param>
        public void ShowHideHotkeyHint(bool isshow)//提醒客服注意hotkeyhint功能
        {
            // Opening or closing the hint popup only toggles IsOpen; the popup's content and
            // placement come from the markup.
            HotkeyPop.IsOpen = isshow;
        }
        /// <summary>
        /// 改变状态
        /// </summary>
        /// <param name="status"></param>
        void ChangeStatus(UserStastus status)
        {
            // Raises the event only when it has subscribers, so with no handler attached a status
            // click does nothing.
            if (OnChangeStatus != null)
            {
                UserEventArgs arg = new UserEventArgs();
                arg.Status = status;
                OnChangeStatus(this, arg);
            }
        }
        /// <summary>
        /// 显示员工所参加的组
        /// </summary>
        void ShowGroup()
        {
            // Same pattern as ChangeStatus, with empty DefaultEventArgs: with no subscriber the
            // request is dropped.
            if (OnShowGroups != null)
            {
                OnShowGroups(this, new DefaultEventArgs());
            }
        }
        /// <summary>
        /// 显示离线消息
        /// </summary>
        void ShowOfflineMessage()
        {
            if (OnShowOfflineMessages != null)
            {
                OnShowOfflineMessages(this, new DefaultEventArgs());
            }
        }
        /// <summary>
        /// 显示聊天记录
        /// </summary>
        void ShowChatHistory()
        {
            if (OnShowChatHistory != null)
            {
                OnShowChatHistory(this, new DefaultEventArgs());
            }
        }
        /// <summary>
        /// 刷新状态菜单
        /// </summary>
        public void RefreshStatusMenu()
        {

            // Queued on the control's dispatcher at ContextIdle priority, so it can be called from
            // any thread and runs later on the UI thread, after higher-priority work such as
            // layout and input. The caller returns before any text or icon has changed.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(delegate()//异步更新UI
                {
                    try
                    {

                        // Reapplies the language setting to the control before the dynamic strings
                        // below are looked up, so a language change also shows up in the menu
                        // texts.
                        InitLanguage();
                        // All ticks are cleared first so that exactly one status per menu is
                        // ticked after the switch below; without this, the previous status would
                        // stay ticked next to the new one.
                        if (item_online != null)
                        {
                            item_online.hideicon();
                        }
                        if (item_absent != null)
                        {
                            item_absent.hideicon();
                        }
                        if (item_invisible != null)
                        {
                            item_invisible.hideicon();
                        }
                        if (item_busy != null)
                        {
                            item_busy.hideicon();
                        }
                        if (item_online_statusbutton != null)
                        {
                            item_online_statusbutton.hideicon();
                        }
                        if (item_absent_statusbutton != null)
                        {
                            item_absent_statusbutton.hideicon();
                        }
                        if (item_invisible_statusbutton != null)
                        {
                            item_invisible_statusbutton.hideicon();
                        }
                        if (item_busy_statusbutton != null)
                        {
                            item_busy_statusbutton.hideicon();
                        }
                        if (item_offline_statusbutton != null)
                        {
                            item_offline_statusbutton.hideicon();
                        }

                        // Only entries whose text comes from GetDynamicString are refreshed here;
                        // items built with fixed text in the general, operations and help menus
                        // keep their original captions.
                        item_showgroups_statusbutton.MenuTextString = GetDynamicString("S_Str_ViewMyGroups");
                        item_online_statusbutton.MenuTextString = GetDynamicString("S_Str_ServiceStatusOnline");
                        item_absent_statusbutton.MenuTextString = GetDynamicString("S_Str_ServiceStatusAway");
                        item_busy_statusbutton.MenuTextString = GetDynamicString("S_Str_ServiceStatusBusy");
                        item_invisible_statusbutton.MenuTextString = GetDynamicString("S_Str_ServiceStatusInvisible");
                        item_Logout.MenuTextString = GetDynamicString("S_Mi_ServiceStatusLogout");
                        item_exit.MenuTextString = GetDynamicString("S_Mi_ServiceStatusExit");
                        // For example with LCUser.Status Away the toggle button shows the short
                        // name followed by the away text in brackets, and both away entries get
                        // their tick back.
                        switch (LCUser.Status)
                        {
                            case UserStastus.Away:
                                tg_statusbutton.Content = GetUserName() + "(" + GetDynamicString("S_Str_ServiceStatusAway") + ")";
                                if (item_absent_statusbutton != null)
                                {
                                    item_absent_statusbutton.showicon();
                                }
                                if (item_absent != null)
                                {
                                    item_absent.showicon();
                                }
                                break;
                            case UserStastus.Busy:
                                tg_statusbutton.Content = GetUserName() + "(" + GetDynamicString("S_Str_ServiceStatusBusy") + ")";
                                if (item_busy_statusbutton != null)
                                {
                                    item_busy_statusbutton.showicon();
                                }
                                if (item_busy != null)
                                {
                                    item_busy.showicon();
                                }
                                break;
                            case UserStastus.Invisible:
                                tg_statusbutton.Content = GetUserName() + "(" + GetDynamicString("S_Str_ServiceStatusInvisible") + ")";
                                if (item_invisible_statusbutton != null)
                                {
                                    item_invisible_statusbutton.showicon();
                                }
                                if (item_invisible != null)
                                {
                                    item_invisible.showicon();
                                }
                                break;
                            // Online and any status not listed above fall here, so an unexpected
                            // status value still shows as online with the online ticks set.
                            default:
                                tg_statusbutton.Content = GetUserName() + "(" + GetDynamicString("S_Str_ServiceStatusOnline") + ")";
                                if (item_online_statusbutton != null)
                                {
                                    item_online_statusbutton.showicon();
                                }
                                if (item_online != null)
                                {
                                    item_online.showicon();
                                }
                                break;
                        }

                    }
                    catch (Exception ex)
                    {
                        // Any failure while refreshing is reported through MainGrid's alert box,
                        // with this class and method name and localized error texts, instead of
                        // escaping from the dispatcher callback.
                        MainGrid.ShowAlertBox("LCServiceMenuBar", "RefreshStatusMenu", GetDynamicString("Error_InitControl"), GetDynamicString("Error_InitControl_Desc"), ex, AlertType.Error);
                    }
                }));
        }
        /// <summary>
        /// 绑定菜单Item到MainGrid
        /// </summary>
        public void BindMenuItem()
        {
            // Does nothing while MainGrid is null, and assigning the same grid again is harmless,
            // so the owner can call this after setting MainGrid no matter what ran before.
            if (MainGrid != null)
            {
                foreach (LCMenuItem Item in MenuItemList)
                {
                    Item.ServiceMainGrid = this.MainGrid;
                }
            }
        }
        #region 菜单代码
        /// <summary>
        /// 加载状态按钮菜单
        /// </summary>
        /// <param name="menuname"></param>
        private void LoadStatusButtonMenu(string menuname)
        {
            // Builds the popup opened by the status toggle button: seven 20-pixel rows for
            // show-groups, the four statuses, logout and exit, plus a 5-pixel bottom row.
            StatusButtonMenu = new LCMenu(menuname);
            // The existing rows and columns of the menu's grid are removed so the item rows set
            // below start at index 0.
            StatusButtonMenu.MenuMainGrid.RowDefinitions.Clear();
            StatusButtonMenu.MenuMainGrid.ColumnDefinitions.Clear();

            // Each Insert(0) pushes the earlier rows down, so the names end up in reverse order;
            // all seven rows are 20 pixels high, so this makes no visible difference and items are
            // placed by index 0 to 6.
            StatusButtonMenu.MenuMainGrid.RowDefinitions.Insert(0, new RowDefinition() { Name = "NewRow1", Height = new GridLength(20) });//新加行
            StatusButtonMenu.MenuMainGrid.RowDefinitions.Insert(0, new RowDefinition() { Name = "NewRow2", Height = new GridLength(20) });//新加行
            StatusButtonMenu.MenuMainGrid.RowDefinitions.Insert(0, new RowDefinition() { Name = "NewRow3", Height = new GridLength(20) });//新加行
            StatusButtonMenu.MenuMainGrid.RowDefinitions.Insert(0, new RowDefinition() { Name = "NewRow4", Height = new GridLength(20) });//新加行
            StatusButtonMenu.MenuMainGrid.RowDefinitions.Insert(0, new RowDefinition() { Name = "NewRow5", Height = new GridLength(20) });//新加行
            StatusButtonMenu.MenuMainGrid.RowDefinitions.Insert(0, new RowDefinition() { Name = "NewRow6", Height = new GridLength(20) });//新加行
            StatusButtonMenu.MenuMainGrid.RowDefinitions.Insert(0, new RowDefinition() { Name = "NewRow7", Height = new GridLength(20) });//新加行
            // Added after the seven inserted rows, this 5-pixel row ends up last, at index 7, as
            // padding below the exit item.
            StatusButtonMenu.MenuMainGrid.RowDefinitions.Add(new RowDefinition() { Name = "NewRow8", Height = new GridLength(5) });//新加行  

            // The grid has only eight rows; WPF limits a span to the rows that exist, so the
            // border covers all of them.
            StatusButtonMenu.MenuBorder.SetValue(Grid.RowSpanProperty, 10);

            string IconUrl = "/LiveChat.UserControls;component/Images/tick.png";

            // Show-groups entry, row 0. It has no icon, and it shares its click handler with the
            // staff status menu's show-groups item.
            item_showgroups_statusbutton = new LCMenuItem("statusbutton_showgroups", GetDynamicString("S_Mi_ViewMyGroups"), false, StatusButtonMenu, null);
            // Status ticks start hidden; RefreshStatusMenu shows the one matching the current
            // status.
            item_showgroups_statusbutton.MenuIcon.Visibility = System.Windows.Visibility.Hidden;
            item_showgroups_statusbutton.MouseLeftButtonUp += new MouseButtonEventHandler(item_showgroup_MouseLeftButtonUp);
            StatusButtonMenu.MenuMainGrid.Children.Add(item_showgroups_statusbutton);
            item_showgroups_statusbutton.SetValue(Grid.RowProperty, 0);
            MenuItemList.Add(item_showgroups_statusbutton);

            // Each status entry reuses the click handler of its staff status menu counterpart, so
            // both menus raise the same ChangeStatus call.
            item_online_statusbutton = new LCMenuItem("statusbutton_online", GetDynamicString("S_Str_ServiceStatusOnline"), false, StatusButtonMenu, IconUrl);
            item_online_statusbutton.MenuIcon.Visibility = System.Windows.Visibility.Hidden;
            item_online_statusbutton.MouseLeftButtonUp += new MouseButtonEventHandler(item_online_MouseLeftButtonUp);
            StatusButtonMenu.MenuMainGrid.Children.Add(item_online_statusbutton);
            item_online_statusbutton.SetValue(Grid.RowProperty, 1);
            MenuItemList.Add(item_online_statusbutton);


            item_absent_statusbutton = new LCMenuItem("statusbutton_absent", GetDynamicString("S_Str_ServiceStatusAway"), false, StatusButtonMenu, IconUrl);
            item_absent_statusbutton.MenuIcon.Visibility = System.Windows.Visibility.Hidden;
            item_absent_statusbutton.MouseLeftButtonUp += new MouseButtonEventHandler(item_absent_MouseLeftButtonUp);
            StatusButtonMenu.MenuMainGrid.Children.Add(item_absent_statusbutton);
            item_absent_statusbutton.SetValue(Grid.RowProperty, 2);
            MenuItemList.Add(item_absent_statusbutton);

            item_busy_statusbutton = new LCMenuItem("statusbutton_busy", GetDynamicString("S_Str_ServiceStatusBusy"), false, StatusButtonMenu, IconUrl);
            item_busy_statusbutton.MenuIcon.Visibility = System.Windows.Visibility.Hidden;
            item_busy_statusbutton.MouseLeftButtonUp += new MouseButtonEventHandler(item_busy_MouseLeftButtonUp);
            StatusButtonMenu.MenuMainGrid.Children.Add(item_busy_statusbutton);
            item_busy_statusbutton.SetValue(Grid.RowProperty, 3);
            MenuItemList.Add(item_busy_statusbutton);

            item_invisible_statusbutton = new LCMenuItem("statusbutton_invisible", GetDynamicString("S_Str_ServiceStatusInvisible"), false, StatusButtonMenu, IconUrl);
            item_invisible_statusbutton.MenuIcon.Visibility = System.Windows.Visibility.Hidden;
            item_invisible_statusbutton.MouseLeftButtonUp += new MouseButtonEventHandler(item_invisible_MouseLeftButtonUp);
            StatusButtonMenu.MenuMainGrid.Children.Add(item_invisible_statusbutton);
            item_invisible_statusbutton.SetValue(Grid.RowProperty, 4);
            MenuItemList.Add(item_invisible_statusbutton);

            string MenuLogoutIconUrl = "/LiveChat.UserControls;component/Images/Status.Logout.png";
            // Logout and exit use their own 16-by-16 icons with a 1-pixel border margin instead of
            // the tick image; these two fields are the references RefreshStatusMenu retitles.
            item_Logout = new LCMenuItem("Logout", GetDynamicString("S_Mi_ServiceStatusLogout"), false, StatusButtonMenu, MenuLogoutIconUrl);
            item_Logout.MenuIcon.Height = 16;
            item_Logout.MenuIcon.Width = 16;
            item_Logout.IconBorder.Margin = new Thickness(1, 1, 1, 1);
            item_Logout.MouseLeftButtonUp += new MouseButtonEventHandler(item_Logout_MouseLeftButtonUp);
            StatusButtonMenu.MenuMainGrid.Children.Add(item_Logout);
            item_Logout.SetValue(Grid.RowProperty, 5);
            MenuItemList.Add(item_Logout);

            string MenuExitIconUrl = "/LiveChat.UserControls;component/Images/Status_Exit.png";
            item_exit = new LCMenuItem("exit", GetDynamicString("S_Mi_ServiceStatusExit"), false, StatusButtonMenu, MenuExitIconUrl);
            item_exit.MenuIcon.Height = 16;
            item_exit.MenuIcon.Width = 16;
            item_exit.IconBorder.Margin = new Thickness(1, 1, 1, 1);
            StatusButtonMenu.MenuMainGrid.Children.Add(item_exit);
            item_exit.MouseLeftButtonUp += new MouseButtonEventHandler(item_exit_MouseLeftButtonUp);
            item_exit.SetValue(Grid.RowProperty, 6);
            MenuItemList.Add(item_exit);

            // The popup lives inside the bar's own grid, not in a separate window, so its position
            // comes from the grid cell and margin set below.
            MenuBarMainGrid.Children.Add(StatusButtonMenu);
            // Registers the popup under its menu name in the grid's name scope; a second
            // registration of the same name throws.
            MenuBarMainGrid.RegisterName(menuname, StatusButtonMenu);
            StatusButtonMenu.SetValue(Grid.RowProperty, 1);  //菜单上面的控件
            // Placed in column 17 of row 1, under the status toggle; the negative margins pull it
            // 150 pixels left and let it extend 200 pixels below the bar's row.
            StatusButtonMenu.SetValue(Grid.ColumnProperty, 17);
            StatusButtonMenu.Margin = new Thickness(-150, -6, 10, -200);
            // Starts hidden; the toggle button's Checked and Unchecked handlers and the MouseDown
            // handlers switch it.
            StatusButtonMenu.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 隐藏所有的弹出菜单
        /// </summary>
        public void HiddenAllMenu()
        {
            //隐藏原来的Menu_Regular
            if (Menu_Regular != null)
            {
                // Each hide goes through SwitchMenu so the menu's CurrentItem is cleared and
                // IsMenuVisible is reset to false.
                SwitchMenu("menu_regular", false);
            }
            //隐藏原来的Menu_State
            if (Menu_Status != null)
            {
                SwitchMenu("menu_status", false);
            }
            //隐藏原来的Menu_Operation
            if (Menu_Operation != null)
            {
                SwitchMenu("menu_operation", false);
            }
            //隐藏原来的Menu_Help
            if (Menu_Help != null)
            {
                SwitchMenu("menu_help", false);
            }
            //隐藏原来的StatusButtonMenu
            if (StatusButtonMenu != null)
            {
                SwitchMenu("statusbuttonmenu", false);
                // Unchecking the toggle raises its Unchecked handler when it was checked, which
                // keeps the toggle in step with the popup that was just hidden.
                tg_statusbutton.IsChecked = false;
            }

            //隐藏所有Menu下面的MenuItem鼠标滑过效果
            foreach (LCMenuItem Item in MenuItemList)
            {
                // Clears the hover highlight on every item in every menu, so a menu that opens
                // again starts without a leftover highlight.
                Item.SwitchStyle(false);
            }
        }


        /// <summary>
        /// 切换菜单的显示与隐藏
        /// </summary>
        /// <param name="menuid"></param>
        /// <param name="IsShow"></param>
        private void SwitchMenu(string menuid, bool IsShow)
        {
            // Menus are picked by name; an unknown name matches no case and changes nothing, and a
            // null menu field is skipped.
            switch (menuid)
            {
                case "menu_regular":
                    {
                        if (Menu_Regular != null)
                        {
                            if (IsShow)
                            {
                                Menu_Regular.Visibility = Visibility.Visible;
                                // Showing any dropdown sets the flag that lets hovering over
                                // another menu header switch straight to that menu.
                                IsMenuVisible = true;
                            }
                            else
                            {
                                Menu_Regular.Visibility = Visibility.Hidden;
                                IsMenuVisible = false;
                                // Hiding also clears the menu's current item, so the menu does not
                                // keep a selection from its last use.
                                Menu_Regular.CurrentItem = null;
                            }
                        }
                        break;
                    }
                case "menu_status":
                    {
                        if (Menu_Status != null)
                        {
                            if (IsShow)
                            {
                                Menu_Status.Visibility = Visibility.Visible;
                                IsMenuVisible = true;
                            }
                            else
                            {
                                Menu_Status.Visibility = Visibility.Hidden;
                                IsMenuVisible = false;
                                Menu_Status.CurrentItem = null;
                            }
                        }
                        break;
                    }
                case "menu_operation":
                    {
                        if (Menu_Operation != null)
                        {
                            if (IsShow)
                            {
                                Menu_Operation.Visibility = Visibility.Visible;
                                IsMenuVisible = true;
                            }
                            else
                            {
                                Menu_Operation.Visibility = Visibility.Hidden;
                                IsMenuVisible = false;
                                Menu_Operation.CurrentItem = null;
                            }
                        }
                        break;
                    }
                case "menu_help":
                    {
                        if (Menu_Help != null)
                        {
                            if (IsShow)
                            {
                                Menu_Help.Visibility = Visibility.Visible;
                                IsMenuVisible = true;
                            }
                            else
                            {
                                Menu_Help.Visibility = Visibility.Hidden;
                                IsMenuVisible = false;
                                Menu_Help.CurrentItem = null;
                            }
                        }
                        break;
                    }
                // The status-button popup is shown and hidden here without touching IsMenuVisible,
                // so hovering over menu headers never opens it.
                case "statusbuttonmenu":
                    {
                        if (StatusButtonMenu != null)
                        {
                            if (IsShow)
                            {
                                StatusButtonMenu.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                StatusButtonMenu.Visibility = Visibility.Hidden;
                                StatusButtonMenu.CurrentItem = null;
                            }
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// 加载通用菜单
        /// </summary>
        /// <param name="menuname">菜单名</param>
        private void LoadMenu_Regular(string menuname)
        {
            // General menu: five 20-pixel item rows (sound, screenshot, split window, password,
            // settings) and a 5-pixel padding row, built the same way as the status-button menu.
            Menu_Regular = new LCMenu(menuname);
            MenuList.Add(Menu_Regular);
            Menu_Regular.MenuMainGrid.RowDefinitions.Clear();
            Menu_Regular.MenuMainGrid.ColumnDefinitions.Clear();

            Menu_Regular.MenuMainGrid.RowDefinitions.Insert(0, new RowDefinition() { Name = "NewRow1", Height = new GridLength(20) });//新加行
            Menu_Regular.MenuMainGrid.RowDefinitions.Insert(0, new RowDefinition() { Name = "NewRow2", Height = new GridLength(20) });//新加行
            Menu_Regular.MenuMainGrid.RowDefinitions.Insert(0, new RowDefinition() { Name = "NewRow3", Height = new GridLength(20) });//新加行
            Menu_Regular.MenuMainGrid.RowDefinitions.Insert(0, new RowDefinition() { Name = "NewRow4", Height = new GridLength(20) });//新加行
            Menu_Regular.MenuMainGrid.RowDefinitions.Insert(0, new RowDefinition() { Name = "NewRow5", Height = new GridLength(20) });//新加行
            // Added after the five inserted rows, so it becomes the last row, index 5.
            Menu_Regular.MenuMainGrid.RowDefinitions.Add(new RowDefinition() { Name = "NewRow7", Height = new GridLength(5) });//新加行  

            // Spans 9 rows in a grid of six; WPF limits it to the six rows that exist.
            Menu_Regular.MenuBorder.SetValue(Grid.RowSpanProperty, 9);

            string IconUrl = "/LiveChat.UserControls;component/Images/tick.png";
            item_sound = new LCMenuItem("sound", " 打开声音", false, Menu_Regular, IconUrl);
            // The tick starts in step with the saved sound setting, so an enabled setting shows
            // ticked from the start.
            item_sound.MenuIcon.Visibility = LCUser.AllowSound ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
            item_sound.MouseLeftButtonUp += new MouseButtonEventHandler(item_sound_MouseLeftButtonUp);
            Menu_Regular.MenuMainGrid.Children.Add(item_sound);
            item_sound.SetValue(Grid.RowProperty, 0);
            MenuItemList.Add(item_sound);

            // Items that nothing else needs to reach are kept only in locals; MenuItemList and the
            // grid hold the remaining references.
            LCMenuItem item_clipscreen = new LCMenuItem("clipscreen", " 屏幕截图", false, Menu_Regular, null);
            item_clipscreen.MouseLeftButtonUp += new MouseButtonEventHandler(item_clipscreen_MouseLeftButtonUp);
            Menu_Regular.MenuMainGrid.Children.Add(item_clipscreen);
            item_clipscreen.SetValue(Grid.RowProperty, 1);
            MenuItemList.Add(item_clipscreen);

            LCMenuItem item_splitchatwindow = new LCMenuItem("splitchatwindow", " 拆分对话窗口", false, Menu_Regular, null);
            item_splitchatwindow.MouseLeftButtonUp += new MouseButtonEventHandler(item_splitchatwindow_MouseLeftButtonUp);
            Menu_Regular.MenuMainGrid.Children.Add(item_splitchatwindow);
            item_splitchatwindow.SetValue(Grid.RowProperty, 2);
            MenuItemList.Add(item_splitchatwindow);

            LCMenuItem item_modifypassword = new LCMenuItem("modifypassword", " 修改密码", false, Menu_Regular, null);
            item_modifypassword.MouseLeftButtonUp += new MouseButtonEventHandler(item_modifypassword_MouseLeftButtonUp);
            Menu_Regular.MenuMainGrid.Children.Add(item_modifypassword);
            item_modifypassword.SetValue(Grid.RowProperty, 3);
            MenuItemList.Add(item_modifypassword);

            LCMenuItem item_systemsetting = new LCMenuItem("systemsetting", " 系统设置", false, Menu_Regular, null);
            item_systemsetting.MouseLeftButtonUp += new MouseButtonEventHandler(item_systemsetting_MouseLeftButtonUp);
            Menu_Regular.MenuMainGrid.Children.Add(item_systemsetting);
            item_systemsetting.SetValue(Grid.RowProperty, 4);
            MenuItemList.Add(item_systemsetting);



            MenuBarMainGrid.Children.Add(Menu_Regular);
            MenuBarMainGrid.RegisterName(menuname, Menu_Regular);
            Menu_Regular.SetValue(Grid.RowProperty, 1);  //菜单上面的控件
            Menu_Regular.SetValue(Grid.ColumnSpanProperty, 1);
            // The four dropdowns share row 1 and differ only in margin: the left margin grows by
            // 60 per menu (15, 75, 135, 195) while the right one shrinks by 60 (-120 to -300), so
            // each menu keeps the same width and sits 60 pixels further right, under its header.
            Menu_Regular.Margin = new Thickness(15, -3, -120, -180);
            Menu_Regular.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// 加载员工状态菜单
        /// </summary>
        /// <param name="menuname">菜单名</param>
        private void LoadMenu_Status(string menuname)
        {
            // Staff status menu: the same seven-row layout as the status-button menu, holding
            // show-groups, the four statuses, logout and exit.
            Menu_Status = new LCMenu(menuname);
            MenuList.Add(Menu_Status);
            Menu_Status.MenuMainGrid.RowDefinitions.Clear();
            Menu_Status.MenuMainGrid.ColumnDefinitions.Clear();

            Menu_Status.MenuMainGrid.RowDefinitions.Insert(0, new RowDefinition() { Name = "NewRow1", Height = new GridLength(20) });//新加行
            Menu_Status.MenuMainGrid.RowDefinitions.Insert(0, new RowDefinition() { Name = "NewRow2", Height = new GridLength(20) });//新加行
            Menu_Status.MenuMainGrid.RowDefinitions.Insert(0, new RowDefinition() { Name = "NewRow3", Height = new GridLength(20) });//新加行
            Menu_Status.MenuMainGrid.RowDefinitions.Insert(0, new RowDefinition() { Name = "NewRow4", Height = new GridLength(20) });//新加行
            Menu_Status.MenuMainGrid.RowDefinitions.Insert(0, new RowDefinition() { Name = "NewRow5", Height = new GridLength(20) });//新加行
            Menu_Status.MenuMainGrid.RowDefinitions.Insert(0, new RowDefinition() { Name = "NewRow6", Height = new GridLength(20) });//新加行
            Menu_Status.MenuMainGrid.RowDefinitions.Insert(0, new RowDefinition() { Name = "NewRow7", Height = new GridLength(20) });//新加行
            Menu_Status.MenuMainGrid.RowDefinitions.Add(new RowDefinition() { Name = "NewRow8", Height = new GridLength(5) });//新加行  

            Menu_Status.MenuBorder.SetValue(Grid.RowSpanProperty, 10);

            string IconUrl = "/LiveChat.UserControls;component/Images/tick.png";

            // Show-groups comes first in row 0; it is created with the same item name as the
            // online entry below.
            item_showgroup = new LCMenuItem("online", GetDynamicString("S_Str_ViewMyGroups"), false, Menu_Status, null);
            item_showgroup.MenuIcon.Visibility = System.Windows.Visibility.Hidden;
            item_showgroup.MouseLeftButtonUp += new MouseButtonEventHandler(item_showgroup_MouseLeftButtonUp);
            Menu_Status.MenuMainGrid.Children.Add(item_showgroup);
            item_showgroup.SetValue(Grid.RowProperty, 0);
            MenuItemList.Add(item_showgroup);

            item_online = new LCMenuItem("online", GetDynamicString("S_Mi_ServiceStatusOnline"), false, Menu_Status, IconUrl);
            item_online.MenuIcon.Visibility = System.Windows.Visibility.Hidden;
            item_online.MouseLeftButtonUp += new MouseButtonEventHandler(item_online_MouseLeftButtonUp);
            Menu_Status.MenuMainGrid.Children.Add(item_online);
            item_online.SetValue(Grid.RowProperty, 1);
            MenuItemList.Add(item_online);


            item_absent = new LCMenuItem("absent", GetDynamicString("S_Mi_ServiceStatusAway"), false, Menu_Status, IconUrl);
            item_absent.MenuIcon.Visibility = System.Windows.Visibility.Hidden;
            item_absent.MouseLeftButtonUp += new MouseButtonEventHandler(item_absent_MouseLeftButtonUp);
            Menu_Status.MenuMainGrid.Children.Add(item_absent);
            item_absent.SetValue(Grid.RowProperty, 2);
            MenuItemList.Add(item_absent);

            item_busy = new LCMenuItem("busy", GetDynamicString("S_Mi_ServiceStatusBusy"), false, Menu_Status, IconUrl);
            item_busy.MenuIcon.Visibility = System.Windows.Visibility.Hidden;
            item_busy.MouseLeftButtonUp += new MouseButtonEventHandler(item_busy_MouseLeftButtonUp);
            Menu_Status.MenuMainGrid.Children.Add(item_busy);
            item_busy.SetValue(Grid.RowProperty, 3);
            MenuItemList.Add(item_busy);

            item_invisible = new LCMenuItem("invisible", GetDynamicString("S_Mi_ServiceStatusInvisible"), false, Menu_Status, IconUrl);
            item_invisible.MenuIcon.Visibility = System.Windows.Visibility.Hidden;
            item_invisible.MouseLeftButtonUp += new MouseButtonEventHandler(item_invisible_MouseLeftButtonUp);
            Menu_Status.MenuMainGrid.Children.Add(item_invisible);
            item_invisible.SetValue(Grid.RowProperty, 4);
            MenuItemList.Add(item_invisible);


            string MenuLogoutIconUrl = "/LiveChat.UserControls;component/Images/Status.Logout.png";
            // Local variables with the same names as the item_Logout and item_exit fields; the
            // fields keep pointing at the status-button menu's entries, and these items are
            // reached only through the grid and MenuItemList.
            LCMenuItem item_Logout = new LCMenuItem("Logout", GetDynamicString("S_Mi_ServiceStatusLogout"), false, Menu_Status, MenuLogoutIconUrl);
            item_Logout.MenuIcon.Height = 16;
            item_Logout.MenuIcon.Width = 16;
            item_Logout.IconBorder.Margin = new Thickness(1, 1, 1, 1);
            item_Logout.MouseLeftButtonUp += new MouseButtonEventHandler(item_Logout_MouseLeftButtonUp);
            Menu_Status.MenuMainGrid.Children.Add(item_Logout);
            item_Logout.SetValue(Grid.RowProperty, 5);
            MenuItemList.Add(item_Logout);

            string MenuExitIconUrl = "/LiveChat.UserControls;component/Images/Status_Exit.png";
            LCMenuItem item_exit = new LCMenuItem("exit", GetDynamicString("S_Mi_ServiceStatusExit"), false, Menu_Status, MenuExitIconUrl);
            item_exit.MenuIcon.Height = 16;
            item_exit.MenuIcon.Width = 16;
            item_exit.IconBorder.Margin = new Thickness(1, 1, 1, 1);
            Menu_Status.MenuMainGrid.Children.Add(item_exit);
            item_exit.MouseLeftButtonUp += new MouseButtonEventHandler(item_exit_MouseLeftButtonUp);
            item_exit.SetValue(Grid.RowProperty, 6);
            MenuItemList.Add(item_exit);

            MenuBarMainGrid.Children.Add(Menu_Status);
            MenuBarMainGrid.RegisterName(menuname, Menu_Status);
            Menu_Status.SetValue(Grid.RowProperty, 1);  //菜单上面的控件
            Menu_Status.SetValue(Grid.ColumnSpanProperty, 1);
            // Second header position: 60 pixels right of the general menu, with its right margin
            // 60 pixels more negative to keep the same width.
            Menu_Status.Margin = new Thickness(75, -3, -180, -180);
            Menu_Status.Visibility = Visibility.Hidden;

        }
        /// <summary>
        /// 加载操作菜单
        /// </summary>
        /// <param name="menuname">菜单名</param>
        private void LoadMenu_Operation(string menuname)
        {
            // Operations menu: five item rows plus a padding row, the same layout as the general
            // menu.
            Menu_Operation = new LCMenu(menuname);
            MenuList.Add(Menu_Operation);
            Menu_Operation.MenuMainGrid.RowDefinitions.Clear();
            Menu_Operation.MenuMainGrid.ColumnDefinitions.Clear();

            Menu_Operation.MenuMainGrid.RowDefinitions.Insert(0, new RowDefinition() { Name = "NewRow1", Height = new GridLength(20) });//新加行
            Menu_Operation.MenuMainGrid.RowDefinitions.Insert(0, new RowDefinition() { Name = "NewRow2", Height = new GridLength(20) });//新加行
            Menu_Operation.MenuMainGrid.RowDefinitions.Insert(0, new RowDefinition() { Name = "NewRow3", Height = new GridLength(20) });//新加行
            Menu_Operation.MenuMainGrid.RowDefinitions.Insert(0, new RowDefinition() { Name = "NewRow4", Height = new GridLength(20) });//新加行
            Menu_Operation.MenuMainGrid.RowDefinitions.Insert(0, new RowDefinition() { Name = "NewRow5", Height = new GridLength(20) });//新加行
            Menu_Operation.MenuMainGrid.RowDefinitions.Add(new RowDefinition() { Name = "NewRow6", Height = new GridLength(5) });//新加行  

            // Spans 8 rows in a grid of six; WPF limits it to the rows that exist.
            Menu_Operation.MenuBorder.SetValue(Grid.RowSpanProperty, 8);

            string IconUrl = "/LiveChat.UserControls;component/Images/tick.png";
            // The first three operation items carry the tick image but start with it hidden; this
            // control never shows those ticks.
            item_knowledge = new LCMenuItem("knowledge", " 知识库", false, Menu_Operation, IconUrl);
            item_knowledge.MenuIcon.Visibility = System.Windows.Visibility.Hidden;
            item_knowledge.MouseLeftButtonUp += new MouseButtonEventHandler(item_knowledge_MouseLeftButtonUp);
            Menu_Operation.MenuMainGrid.Children.Add(item_knowledge);
            item_knowledge.SetValue(Grid.RowProperty, 0);
            MenuItemList.Add(item_knowledge);

            item_generalword = new LCMenuItem("generalword", " 常用语", false, Menu_Operation, IconUrl);
            item_generalword.MenuIcon.Visibility = System.Windows.Visibility.Hidden;
            item_generalword.MouseLeftButtonUp += new MouseButtonEventHandler(item_generalword_MouseLeftButtonUp);
            Menu_Operation.MenuMainGrid.Children.Add(item_generalword);
            item_generalword.SetValue(Grid.RowProperty, 1);
            MenuItemList.Add(item_generalword);

            item_popularlinks = new LCMenuItem("popularlinks", " 常用链接", false, Menu_Operation, IconUrl);
            item_popularlinks.MenuIcon.Visibility = System.Windows.Visibility.Hidden;
            item_popularlinks.MouseLeftButtonUp += new MouseButtonEventHandler(item_popularlinks_MouseLeftButtonUp);
            Menu_Operation.MenuMainGrid.Children.Add(item_popularlinks);
            item_popularlinks.SetValue(Grid.RowProperty, 2);
            MenuItemList.Add(item_popularlinks);

            // Offline messages and chat history raise OnShowOfflineMessages and OnShowChatHistory,
            // leaving the work to the subscriber.
            item_offlinemessage = new LCMenuItem("offlinemessage", " 访客留言", false, Menu_Operation, null);
            item_offlinemessage.MouseLeftButtonUp += new MouseButtonEventHandler(item_offlinemessage_MouseLeftButtonUp);
            Menu_Operation.MenuMainGrid.Children.Add(item_offlinemessage);
            item_offlinemessage.SetValue(Grid.RowProperty, 3);
            MenuItemList.Add(item_offlinemessage);

            LCMenuItem item_chathistory = new LCMenuItem("chathistory", " 历史记录", false, Menu_Operation, null);
            item_chathistory.MouseLeftButtonUp += new MouseButtonEventHandler(item_chathistory_MouseLeftButtonUp);
            Menu_Operation.MenuMainGrid.Children.Add(item_chathistory);
            item_chathistory.SetValue(Grid.RowProperty, 4);
            MenuItemList.Add(item_chathistory);


            MenuBarMainGrid.Children.Add(Menu_Operation);
            MenuBarMainGrid.RegisterName(menuname, Menu_Operation);
            Menu_Operation.SetValue(Grid.RowProperty, 1);  //菜单上面的控件
            Menu_Operation.SetValue(Grid.ColumnSpanProperty, 1);
            // Third header position: left 135, right -240.
            Menu_Operation.Margin = new Thickness(135, -3, -240, -180);
            Menu_Operation.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// 加载帮助菜单
        /// </summary>
        /// <param name="menuname">菜单名</param>
        private void LoadMenu_Help(string menuname)
        {
            // Help menu: five item rows plus a padding row, with no icons on any item.
            Menu_Help = new LCMenu(menuname);
            MenuList.Add(Menu_Help);
            Menu_Help.MenuMainGrid.RowDefinitions.Clear();
            Menu_Help.MenuMainGrid.ColumnDefinitions.Clear();

            Menu_Help.MenuMainGrid.RowDefinitions.Insert(0, new RowDefinition() { Name = "NewRow1", Height = new GridLength(20) });//新加行
            Menu_Help.MenuMainGrid.RowDefinitions.Insert(0, new RowDefinition() { Name = "NewRow2", Height = new GridLength(20) });//新加行
            Menu_Help.MenuMainGrid.RowDefinitions.Insert(0, new RowDefinition() { Name = "NewRow3", Height = new GridLength(20) });//新加行
            Menu_Help.MenuMainGrid.RowDefinitions.Insert(0, new RowDefinition() { Name = "NewRow4", Height = new GridLength(20) });//新加行
            Menu_Help.MenuMainGrid.RowDefinitions.Insert(0, new RowDefinition() { Name = "NewRow5", Height = new GridLength(20) });//新加行
            Menu_Help.MenuMainGrid.RowDefinitions.Add(new RowDefinition() { Name = "NewRow6", Height = new GridLength(5) });//新加行  

            // Spans 8 rows in a grid of six; WPF limits it to the rows that exist.
            Menu_Help.MenuBorder.SetValue(Grid.RowSpanProperty, 8);

            // Help items are built like the others and added to MenuItemList, so BindMenuItem and
            // HiddenAllMenu reach them too.
            LCMenuItem item_manual = new LCMenuItem("manual", " 用户手册", false, Menu_Help, null);
            item_manual.MouseLeftButtonUp += new MouseButtonEventHandler(item_manual_MouseLeftButtonUp);
            Menu_Help.MenuMainGrid.Children.Add(item_manual);
            item_manual.SetValue(Grid.RowProperty, 0);
            MenuItemList.Add(item_manual);

            LCMenuItem item_webpage = new LCMenuItem("webpage", " 产品主页", false, Menu_Help, null);
            item_webpage.MouseLeftButtonUp += new MouseButtonEventHandler(item_webpage_MouseLeftButtonUp);
            Menu_Help.MenuMainGrid.Children.Add(item_webpage);
            item_webpage.SetValue(Grid.RowProperty, 1);
            MenuItemList.Add(item_webpage);

            LCMenuItem item_blog = new LCMenuItem("blog", " 团队博客", false, Menu_Help, null);
            item_blog.MouseLeftButtonUp += new MouseButtonEventHandler(item_blog_MouseLeftButtonUp);
            Menu_Help.MenuMainGrid.Children.Add(item_blog);
            item_blog.SetValue(Grid.RowProperty, 2);
            MenuItemList.Add(item_blog);

            LCMenuItem item_onlineupdate = new LCMenuItem("onlineupdate", " 在线升级", false, Menu_Help, null);
            item_onlineupdate.MouseLeftButtonUp += new MouseButtonEventHandler(item_onlineupdate_MouseLeftButtonUp);
            Menu_Help.MenuMainGrid.Children.Add(item_onlineupdate);
            item_onlineupdate.SetValue(Grid.RowProperty, 3);
            MenuItemList.Add(item_onlineupdate);

            LCMenuItem item_about = new LCMenuItem("about", " 关 于(A)", false, Menu_Help, null);
            item_about.MouseLeftButtonUp += new MouseButtonEventHandler(item_about_MouseLeftButtonUp);
            Menu_Help.MenuMainGrid.Children.Add(item_about);
            item_about.SetValue(Grid.RowProperty, 4);
            MenuItemList.Add(item_about);

            MenuBarMainGrid.Children.Add(Menu_Help);
            MenuBarMainGrid.RegisterName(menuname, Menu_Help);
            Menu_Help.SetValue(Grid.RowProperty, 1);  //菜单上面的控件
            Menu_Help.SetValue(Grid.ColumnSpanProperty, 1);
            // Fourth and last header position: left 195, right -300, keeping the same width as the
            // other three menus.
            Menu_Help.Margin = new Thickness(195, -3, -300, -180);
            Menu_Help.Visibility = Visibility.Hidden;
        }
        #endregion

        #region MenuBar

        /// <summary>
        /// 当前菜单的鼠标事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Lb_Menu_Current_MouseEnter(object sender, MouseEventArgs e)
        {
            // Hover opens a menu only when another dropdown is already open, like a classic menu
            // bar; with all menus closed, moving over a header does nothing.
            if (IsMenuVisible)
            {
                OpenMenu("menu_regular", Menu_Regular, false);
            }
        }

        private void Lb_Menu_Current_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        private void Lb_Menu_Current_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// 员工状态下拉菜单的鼠标事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Lb_Menu_State_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }



        /// <summary>
        /// 操作下拉菜单的鼠标点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Lb_Menu_Operation_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Help下拉菜单的鼠标点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Lb_Menu_Help_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// 员工状态下拉菜单的鼠标离开事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Lb_Menu_State_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        private void Lb_Menu_Operation_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        private void Lb_Menu_Help_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// 员工状态下拉菜单的鼠标移动事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Lb_Menu_State_MouseEnter(object sender, MouseEventArgs e)
        {
            if (IsMenuVisible)
            {
                // Passing false for toggle always opens this menu, whether or not it is visible
                // already, and closes the others.
                OpenMenu("menu_status", Menu_Status, false);
            }
        }

        private void Lb_Menu_Operation_MouseEnter(object sender, MouseEventArgs e)
        {
            if (IsMenuVisible)
            {
                OpenMenu("menu_operation", Menu_Operation, false);
            }
        }

        private void Lb_Menu_Help_MouseEnter(object sender, MouseEventArgs e)
        {
            if (IsMenuVisible)
            {
                OpenMenu("menu_help", Menu_Help, false);
            }
        }
        #endregion

        /// <summary>
        /// 打开菜单并隐藏其他菜单；toggle时再点一次则关闭
        /// </summary>
        private void OpenMenu(string menuid, LCMenu menu, bool toggle)
        {
            // Must be worked out before HiddenAllMenu hides everything. For example a click
            // (toggle true) on an open menu gives show false, so the menu stays closed; a click on
            // a closed menu, or any hover (toggle false), gives show true.
            bool show = !toggle || menu.Visibility != Visibility.Visible;
            // Closes all menus first, including the status-button popup, so at most one menu is
            // visible afterwards.
            HiddenAllMenu();
            // Reopens only the requested menu and sets IsMenuVisible for the hover logic.
            SwitchMenu(menuid, show);
        }

        private void SwitchMode()
        {
            // Reads both fields, so the mode handlers must set IsCellMode and CellNumber before
            // calling this.
            MainGrid.SwitchMode(IsCellMode, CellNumber);
        }

        private void Lb_Menu_Current_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Clicking a header toggles its menu: it opens the menu when the menu is closed and
            // closes it when it is open.
            OpenMenu("menu_regular", Menu_Regular, true);
            // Marks the event handled so the mouse-up does not keep bubbling to the elements that
            // contain the header.
            e.Handled = true;
        }

        private void Lb_Menu_State_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            OpenMenu("menu_status", Menu_Status, true);
            e.Handled = true;
        }

        private void Lb_Menu_Operation_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            OpenMenu("menu_operation", Menu_Operation, true);
            e.Handled = true;
        }

        private void Lb_Menu_Help_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            OpenMenu("menu_help", Menu_Help, true);
            e.Handled = true;
        }

        /// <summary>
        /// 状态按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Img_StatusButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Flips the popup's visibility directly without changing tg_statusbutton.IsChecked;
            // the service-name MouseDown handler below does the same.
            if (StatusButtonMenu != null)
            {
                if (StatusButtonMenu.Visibility == Visibility.Hidden)
                {
                    StatusButtonMenu.Visibility = Visibility.Visible;
                }
                else
                {
                    StatusButtonMenu.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// 状态按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Lb_ServiceName_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (StatusButtonMenu != null)
            {
                if (StatusButtonMenu.Visibility == Visibility.Hidden)
                {
                    StatusButtonMenu.Visibility = Visibility.Visible;
                }
                else
                {
                    StatusButtonMenu.Visibility = Visibility.Hidden;
                }
            }
        }

        #region 菜单点击事件初始化

        //通用菜单

        #region 通用菜单

        /// <summary>
        /// 声音设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void item_sound_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Closes all menus, then flips both the saved sound flag and the tick so they stay the
            // same; for example true becomes false with the tick hidden.
            HiddenAllMenu();
            if (LCUser.AllowSound)
            {
                item_sound.MenuIcon.Visibility = System.Windows.Visibility.Hidden;
                LCUser.AllowSound = false;
            }
            else
            {
                item_sound.MenuIcon.Visibility = System.Windows.Visibility.Visible;
                LCUser.AllowSound = true;
            }
        }

        /// <summary>
        /// 屏幕截图
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void item_clipscreen_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// 拆分聊天窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void item_splitchatwindow_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            HiddenAllMenu();
            // Menus are hidden before the main grid reorganizes its chat windows, so no dropdown
            // is left open over the new layout.
            MainGrid.SplitChatWindowIntoCells();
        }
        /// <summary>
        /// 修改密码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void item_modifypassword_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            HiddenAllMenu();
            MainGrid.ModifyPassword();
        }
        /// <summary>
        /// 打开系统设置的窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void item_systemsetting_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            HiddenAllMenu();
            MainGrid.Setting();
        }
        #endregion

        //员工状态菜单

        #region 员工状态菜单
        /// <summary>
        /// 显示员工所在的组别
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void item_showgroup_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Used by both show-groups entries; the menus are not hidden here, so the menu stays
            // as it is unless the subscriber closes it.
            ShowGroup();
        }

        /// <summary>
        /// 退出登陆
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void item_offline_statusbutton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// 状态按钮菜单的显示组
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void item_showgroups_statusbutton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }
        /// <summary>
        /// 开始提供服务
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void item_online_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Shared by the staff status menu and status-button entries for online; the status
            // entries below work the same way for away, busy and invisible.
            ChangeStatus(UserStastus.Online);
        }

        /// <summary>
        /// 暂时离位
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void item_absent_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ChangeStatus(UserStastus.Away);
        }

        /// <summary>
        /// 不愿接受新会话
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void item_busy_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ChangeStatus(UserStastus.Busy);
        }
        /// <summary>
        /// 暂停提供服务
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void item_invisible_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ChangeStatus(UserStastus.Invisible);
        }
        /// <summary>
        /// 退出登陆
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void item_Logout_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Shared by both logout entries; with no subscriber the click does nothing.
            if (OnLogoutClick != null)
            {
                // Passes the clicked menu item as sender rather than this control, unlike the
                // other events raised here.
                OnLogoutClick(sender, new DefaultEventArgs());
            }
        }
        /// <summary>
        /// 退出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void item_exit_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (OnQuitClick != null)
            {
                OnQuitClick(sender, new DefaultEventArgs());
            }
        }
        #endregion

        //操作菜单

        #region 操作菜单
        /// <summary>
        /// 知识库
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void item_knowledge_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// 快捷回复
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void item_generalword_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// 常用链接
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void item_popularlinks_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// 离线消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void item_offlinemessage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ShowOfflineMessage();
        }
        private void item_chathistory_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ShowChatHistory();
        }
        #endregion

        //帮助菜单

        #region 帮助菜单

        #region Help菜单
        /// <summary>
        /// 用户手册
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void item_manual_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// 产品主页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void item_webpage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// 团队博客
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void item_blog_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// 在线升级
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void item_onlineupdate_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// 关于
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void item_about_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }
        #endregion
        #endregion

        #endregion

        private void tg_statusbutton_Checked(object sender, RoutedEventArgs e)
        {
            // Opens the popup when the toggle is checked; the visibility check makes a repeated
            // call harmless.
            if (StatusButtonMenu != null)
            {
                if (StatusButtonMenu.Visibility == Visibility.Hidden)
                {
                    StatusButtonMenu.Visibility = Visibility.Visible;
                }
            }
        }

        private void tg_statusbutton_Unchecked(object sender, RoutedEventArgs e)
        {
            if (StatusButtonMenu != null)
            {
                // Hides the popup only if it is visible. This also runs when HiddenAllMenu
                // unchecks the toggle, after SwitchMenu has already hidden the popup.
                if (StatusButtonMenu.Visibility == Visibility.Visible)
                {
                    StatusButtonMenu.Visibility = Visibility.Hidden;
                }
            }
        }
        #region 多语言支持
        public void InitLanguage()
        {
            // Applies the language set in the user's settings to this control; called at
            // construction and again on every RefreshStatusMenu.
            LCUserLanguage.InitLanguageBySetting(this);
        }

        public string GetDynamicString(string key)
        {
            // Every localized caption in this control goes through this lookup, so changing the
            // key here changes all menu texts at once.
            return LCUserLanguage.GetDynamicString(key);
        }
        #endregion

        #region 判断模式的切换方式
        /// <summary>
        /// 客户使用选项卡
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ModeSelector_Tab_Checked(object sender, RoutedEventArgs e)
        {
            //需要进行切换
            IsCellMode = false;
            // Tabbed mode uses one cell with cell mode off; both values are set before SwitchMode
            // reads them.
            CellNumber = 1;
            SwitchMode();
            // After the layout change the main grid re-sorts its chats for the new arrangement;
            // each mode handler runs the same two calls in the same order.
            MainGrid.SortByDifferentCondition();
        }

        /// <summary>
        /// 客户使用了2行模式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ModeSelector_Two_Checked(object sender, RoutedEventArgs e)
        {
            IsCellMode = true;
            CellNumber = 2;
            SwitchMode();
            MainGrid.SortByDifferentCondition();
        }

        /// <summary>
        /// 客户使用6行模式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ModeSelector_Six_Checked(object sender, RoutedEventArgs e)
        {
            // Six-row mode: cell mode on with six cells, the same value Init falls back to for any
            // cell type other than 1 or 2.
            IsCellMode = true;
            CellNumber = 6;
            SwitchMode();
            MainGrid.SortByDifferentCondition();
        }
        #endregion
    }
}
