/*
 * Admin menu bar control. Init builds a hidden status drop-down in code with Logout and Exit
 * items, whose clicks raise OnLogoutClick and OnQuitClick. It then gives those items the MainGrid
 * reference. The top-level menu labels switch MainGrid to a tab and highlight themselves on hover.
 * The toggle button opens and closes the status drop-down. Language text is filled in by an action
 * queued on the Dispatcher, which runs after the calling UI-thread code has finished.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using System.Threading;
using LiveChat.CustomControls;
using LiveChat.Entities;

namespace LiveChat.UserControls
{
    /// <summary>
    /// LCAdminMenuBar.xaml 的交互逻辑
    /// </summary>
    public partial class LCAdminMenuBar : UserControl
    {
        /// <summary>
        /// Host grid that the menu labels drive. It may be null, and every handler that uses it
        /// checks first. Assign it before Init so BindMenuItem can pass it to the status items.
        /// </summary>
        public LCAdminMainGrid MainGrid;
        /// <summary>
        /// Created by LoadStatusMenu, so it stays null until Init runs. Handlers that touch it
        /// check for null.
        /// </summary>
        public LCMenu Menu_Status;

        /// <summary>
        /// The online, absent and invisible items are only read by the status handlers below, and
        /// each use is null-checked.
        /// </summary>
        private LCMenuItem item_online;
        private LCMenuItem item_absent;
        private LCMenuItem item_invisible;
        private LCMenuItem item_Logout;
        private LCMenuItem item_exit;

        /// <summary>
        /// Holds the items that LoadStatusMenu creates, in order Logout then exit. BindMenuItem and
        /// HiddenAllMenu act on every entry.
        /// </summary>
        private List<LCMenuItem> MenuItemList = new List<LCMenuItem>();

        public LCAdminMenuBar()
        {
            InitializeComponent();
        }

        #region 公开的事件
        /// <summary>
        /// 注销按钮
        /// </summary>
        public event DefaultEvent OnLogoutClick;

        //退出事件
        public event DefaultEvent OnQuitClick;
        #endregion

        #region 公开的方法
        /// <summary>
        /// Setup order matters. RefreshLang only queues work, so it is safe to call before the
        /// items exist. LoadStatusMenu creates the items. BindMenuItem needs the list that
        /// LoadStatusMenu fills. Call Init once: a second call would build and register a second
        /// menu.
        /// </summary>
        public void Init()
        {
            // Queued at ContextIdle. When Init runs on the UI thread, the queued text update runs
            // after Init returns, by which point item_Logout and item_exit already exist.
            RefreshLang();

            LoadStatusMenu("menu_status");

            BindMenuItem();

            // Shows just the shortened name right away. The queued RefreshLang action later
            // replaces it with the name plus the localized online status in parentheses.
            if (!string.IsNullOrEmpty(LCUser.UserName))
            {
                tg_statusbutton.Content = GetUserName();
            }
        }
        /// <summary>
        /// Passes the user name through the language conversion, then through
        /// CommonClass.GetShortString with 20 as the length argument.
        /// </summary>
        string GetUserName()
        { 
            return CommonClass.GetShortString(LCUser.GetLanguageStringForRead(LCUser.UserName), 20);
        }

        /// <summary>
        /// With a null MainGrid this does nothing, and the items keep whatever AdminMainGrid they
        /// had before. It is public so it can be called again after MainGrid is assigned later.
        /// </summary>
        public void BindMenuItem()
        {
            if (this.MainGrid != null)
            {
                foreach (LCMenuItem item in MenuItemList)
                {
                    item.AdminMainGrid = this.MainGrid;
                }
            }
        }

        //装载前端状态菜单
        private void LoadStatusMenu(string menuname)
        {
            // Builds the drop-down in code. The name is also used to register it in the bar's name
            // scope. Registering the same name twice makes RegisterName throw, so this must run
            // only once per control.
            Menu_Status = new LCMenu(menuname);

            // Removes the rows and columns that LCMenu sets up itself, so the layout below starts
            // from an empty grid.
            Menu_Status.MenuMainGrid.RowDefinitions.Clear();
            Menu_Status.MenuMainGrid.ColumnDefinitions.Clear();

            // Both 20-pixel rows are inserted at index 0, so NewRow5 ends up above NewRow4. The
            // 5-pixel row added next goes to the bottom, giving three rows: 20, 20 and 5.
            Menu_Status.MenuMainGrid.RowDefinitions.Insert(0, new RowDefinition() { Name = "NewRow4", Height = new GridLength(20) });
            Menu_Status.MenuMainGrid.RowDefinitions.Insert(0, new RowDefinition() { Name = "NewRow5", Height = new GridLength(20) });
            Menu_Status.MenuMainGrid.RowDefinitions.Add(new RowDefinition() { Name = "NewRow6", Height = new GridLength(5) });
            Menu_Status.MenuBorder.SetValue(Grid.RowSpanProperty, 8);

            // A pack-style URI resolved against the LiveChat.UserControls assembly's embedded
            // resources.
            string MenuLogoutIconUrl = "/LiveChat.UserControls;component/Images/Status.Logout.png";

            // The item text comes from the language table, and RefreshLang sets it again whenever
            // the language is refreshed.
            item_Logout = new LCMenuItem("Logout", GetDynamicString("S_Mi_ServiceStatusLogout"), false, Menu_Status, MenuLogoutIconUrl);
            item_Logout.MenuIcon.Height = 16;
            item_Logout.MenuIcon.Width = 16;
            item_Logout.IconBorder.Margin = new Thickness(1, 1, 1, 1);
            // Clicking Logout ends up raising OnLogoutClick through item_Logout_MouseLeftButtonUp.
            item_Logout.MouseLeftButtonUp += new MouseButtonEventHandler(item_Logout_MouseLeftButtonUp);
            Menu_Status.MenuMainGrid.Children.Add(item_Logout);
            // Row 0, the first 20-pixel row, so Logout sits at the top.
            item_Logout.SetValue(Grid.RowProperty, 0);
            // Listing the item lets BindMenuItem give it MainGrid and lets HiddenAllMenu reset its
            // style.
            this.MenuItemList.Add(item_Logout);

            string MenuExitIconUrl = "/LiveChat.UserControls;component/Images/Status_Exit.png";

            // Built the same way as Logout, but placed in row 1 and wired to raise OnQuitClick.
            item_exit = new LCMenuItem("exit", GetDynamicString("S_Mi_ServiceStatusExit"), false, Menu_Status, MenuExitIconUrl);
            item_exit.MenuIcon.Height = 16;
            item_exit.MenuIcon.Width = 16;
            item_exit.IconBorder.Margin = new Thickness(1, 1, 1, 1);
            Menu_Status.MenuMainGrid.Children.Add(item_exit);
            item_exit.MouseLeftButtonUp += new MouseButtonEventHandler(item_exit_MouseLeftButtonUp);
            item_exit.SetValue(Grid.RowProperty, 1);
            this.MenuItemList.Add(item_exit);

            // The menu is hosted in the bar's own grid and registered by name so it can be looked
            // up with FindName.
            this.MenuBarMainGrid.Children.Add(Menu_Status);
            this.MenuBarMainGrid.RegisterName(menuname, Menu_Status);
            // Row 1, column 18. The negative margins let it spill outside its cell; the -110
            // bottom margin lets it hang 110 pixels below the cell.
            Menu_Status.SetValue(Grid.RowProperty, 1);
            Menu_Status.SetValue(Grid.ColumnProperty, 18);
            Menu_Status.Margin = new Thickness(-30, -6, 10, -110);
            // Starts hidden. The toggle button or the status image makes it visible.
            Menu_Status.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Closes the drop-down and clears its current item. Setting IsChecked to false raises the
        /// Unchecked handler, which finds the menu already Hidden and does nothing. Each listed
        /// item is then switched back to its normal style, even when the menu was never built (the
        /// list is empty in that case).
        /// </summary>
        public void HiddenAllMenu()
        {
            if (this.Menu_Status != null)
            {
                this.Menu_Status.Visibility = Visibility.Hidden;
                this.Menu_Status.CurrentItem = null;
                this.tg_statusbutton.IsChecked = false;
            }
            foreach (LCMenuItem item in MenuItemList)
            {
                item.SwitchStyle(false);
            }
        }

        public void Logout()
        {
        }

        public void ShowOnline()
        {
        }

        public void ShowAbsent()
        {
        }
        #endregion

        #region 设置好友状态
        /// <summary>
        /// Shows the icon on the online item and hides it on absent and invisible, so afterwards
        /// only online shows its icon. Each item is null-checked because any of them may be
        /// unassigned.
        /// </summary>
        private void item_online_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.item_online != null)
            {
                this.item_online.showicon();
            }

            if (this.item_absent != null)
            {
                this.item_absent.hideicon();
            }

            if (this.item_invisible != null)
            {
                this.item_invisible.hideicon();
            }
        }

        /// <summary>
        /// Same pattern as the online handler, leaving only the absent item's icon shown.
        /// </summary>
        private void item_absent_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.item_online != null)
            {
                this.item_online.hideicon();
            }

            if (this.item_absent != null)
            {
                this.item_absent.showicon();
            }

            if (this.item_invisible != null)
            {
                this.item_invisible.hideicon();
            }
        }

        /// <summary>
        /// Same pattern again, leaving only the invisible item's icon shown.
        /// </summary>
        private void item_invisible_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.item_online != null)
            {
                this.item_online.hideicon();
            }

            if (this.item_absent != null)
            {
                this.item_absent.hideicon();
            }

            if (this.item_invisible != null)
            {
                this.item_invisible.showicon();
            }
        }
        #endregion

        #region 设置Logout状态
        /// <summary>
        /// Forwards the click to subscribers, with the menu item as sender and a new
        /// DefaultEventArgs. With no subscribers nothing happens.
        /// </summary>
        private void item_Logout_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.OnLogoutClick != null)
            {
                this.OnLogoutClick(sender, new DefaultEventArgs());
            }
        }

        #endregion

        #region 退出系统
        /// <summary>
        /// Forwards the Exit click as OnQuitClick, again with the item as sender. With no
        /// subscribers nothing happens.
        /// </summary>
        private void item_exit_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.OnQuitClick != null)
            {
                this.OnQuitClick(sender, new DefaultEventArgs());
            }
        }
        #endregion

        /// <summary>
        /// Each menu-label click handler follows this pattern. It calls the matching load method on
        /// MainGrid, then selects the matching tab in tabControl1. While MainGrid is null the click
        /// does nothing.
        /// </summary>
        private void Lb_Menu_GroupManage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.MainGrid != null)
            {
                this.MainGrid.GetGroupManage();
                this.MainGrid.tabControl1.SelectedItem = this.MainGrid.Tbi_GroupManage;
            }
        }

        private void Lb_Menu_UserManage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.MainGrid != null)
            {
                this.MainGrid.GetUserManage();
                this.MainGrid.tabControl1.SelectedItem = this.MainGrid.Tbi_UserManage;
            }
        }

        private void Lb_Menu_SystemSetting_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.MainGrid != null)
            {
                this.MainGrid.GetSystemSetting();
                this.MainGrid.tabControl1.SelectedItem = this.MainGrid.Tbi_Setting;
            }
        }

        private void Lb_Menu_KnowledgeBase_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.MainGrid != null)
            {
                this.MainGrid.GetKnowledgeBase();
                this.MainGrid.tabControl1.SelectedItem = this.MainGrid.Tbi_KnowledgeBase;
            }
        }

        private void Lb_Menu_LogSystem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.MainGrid != null)
            {
                this.MainGrid.GetSystemLog();
                this.MainGrid.tabControl1.SelectedItem = this.MainGrid.Tbi_SystemLog;
            }
        }

        private void Lb_Menu_Help_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.MainGrid != null)
            {
                this.MainGrid.GetHelp();
                this.MainGrid.tabControl1.SelectedItem = this.MainGrid.Tbi_Help;
            }
        }

        /// <summary>
        /// Flips the drop-down between Hidden and Visible without changing
        /// tg_statusbutton.IsChecked. A Collapsed menu is not Hidden, so a click sets it to Hidden
        /// rather than showing it.
        /// </summary>
        private void Img_StatusButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.Menu_Status != null)
            {
                if (this.Menu_Status.Visibility == Visibility.Hidden)
                {
                    this.Menu_Status.Visibility = Visibility.Visible;
                }
                else
                {
                    this.Menu_Status.Visibility = Visibility.Hidden;
                }
            }
        }
        #region 菜单栏加高亮
        /// <summary>
        /// Every MouseEnter handler in this region puts the shared background image on its own
        /// label's image and clears all the others. It makes its own text white and the rest black,
        /// so only the hovered label looks highlighted.
        /// </summary>
        private void Lb_Menu_GroupManage_MouseEnter(object sender, MouseEventArgs e)
        {
            Img_Menu_GroupManage.Source = new BitmapImage(new Uri("/LiveChat.UserControls;component/Images/MenuItemBackground.png", UriKind.Relative));
            Img_Menu_UserManage.Source = null;
            Img_Menu_KnowledgeBase.Source = null;
            Img_Menu_LogSystem.Source = null;
            Img_Menu_SystemSetting.Source = null;
            Img_Menu_Help.Source = null;

            Lb_Menu_GroupManage.Foreground = new SolidColorBrush(Colors.White);
            Lb_Menu_UserManage.Foreground = new SolidColorBrush(Colors.Black);
            Lb_Menu_KnowledgeBase.Foreground = new SolidColorBrush(Colors.Black);
            Lb_Menu_LogSystem.Foreground = new SolidColorBrush(Colors.Black);
            Lb_Menu_SystemSetting.Foreground = new SolidColorBrush(Colors.Black);
            Lb_Menu_Help.Foreground = new SolidColorBrush(Colors.Black);
        }

        /// <summary>
        /// MouseLeave resets only its own label's image and text color. The others were already
        /// reset by the MouseEnter of whichever label was highlighted.
        /// </summary>
        private void Lb_Menu_GroupManage_MouseLeave(object sender, MouseEventArgs e)
        {
            Img_Menu_GroupManage.Source = null;
            Lb_Menu_GroupManage.Foreground = new SolidColorBrush(Colors.Black);
        }

        private void Lb_Menu_UserManage_MouseEnter(object sender, MouseEventArgs e)
        {
            Img_Menu_GroupManage.Source = null;
            Img_Menu_UserManage.Source = new BitmapImage(new Uri("/LiveChat.UserControls;component/Images/MenuItemBackground.png", UriKind.Relative));
            Img_Menu_KnowledgeBase.Source = null;
            Img_Menu_LogSystem.Source = null;
            Img_Menu_SystemSetting.Source = null;
            Img_Menu_Help.Source = null;

            Lb_Menu_GroupManage.Foreground = new SolidColorBrush(Colors.Black);
            Lb_Menu_UserManage.Foreground = new SolidColorBrush(Colors.White);
            Lb_Menu_KnowledgeBase.Foreground = new SolidColorBrush(Colors.Black);
            Lb_Menu_LogSystem.Foreground = new SolidColorBrush(Colors.Black);
            Lb_Menu_SystemSetting.Foreground = new SolidColorBrush(Colors.Black);
            Lb_Menu_Help.Foreground = new SolidColorBrush(Colors.Black);
        }

        private void Lb_Menu_UserManage_MouseLeave(object sender, MouseEventArgs e)
        {
            Img_Menu_UserManage.Source = null;
            Lb_Menu_UserManage.Foreground = new SolidColorBrush(Colors.Black);
        }

        private void Lb_Menu_KnowledgeBase_MouseEnter(object sender, MouseEventArgs e)
        {
            Img_Menu_GroupManage.Source = null;
            Img_Menu_UserManage.Source = null;
            Img_Menu_KnowledgeBase.Source = new BitmapImage(new Uri("/LiveChat.UserControls;component/Images/MenuItemBackground.png", UriKind.Relative));
            Img_Menu_LogSystem.Source = null;
            Img_Menu_SystemSetting.Source = null;
            Img_Menu_Help.Source = null;

            Lb_Menu_GroupManage.Foreground = new SolidColorBrush(Colors.Black);
            Lb_Menu_UserManage.Foreground = new SolidColorBrush(Colors.Black);
            Lb_Menu_KnowledgeBase.Foreground = new SolidColorBrush(Colors.White);
            Lb_Menu_LogSystem.Foreground = new SolidColorBrush(Colors.Black);
            Lb_Menu_SystemSetting.Foreground = new SolidColorBrush(Colors.Black);
            Lb_Menu_Help.Foreground = new SolidColorBrush(Colors.Black);
        }

        private void Lb_Menu_KnowledgeBase_MouseLeave(object sender, MouseEventArgs e)
        {
            Img_Menu_KnowledgeBase.Source = null;
            Lb_Menu_KnowledgeBase.Foreground = new SolidColorBrush(Colors.Black);
        }

        private void Lb_Menu_LogSystem_MouseEnter(object sender, MouseEventArgs e)
        {
            Img_Menu_GroupManage.Source = null;
            Img_Menu_UserManage.Source = null;
            Img_Menu_KnowledgeBase.Source = null;
            Img_Menu_LogSystem.Source = new BitmapImage(new Uri("/LiveChat.UserControls;component/Images/MenuItemBackground.png", UriKind.Relative));
            Img_Menu_SystemSetting.Source = null;
            Img_Menu_Help.Source = null;

            Lb_Menu_GroupManage.Foreground = new SolidColorBrush(Colors.Black);
            Lb_Menu_UserManage.Foreground = new SolidColorBrush(Colors.Black);
            Lb_Menu_KnowledgeBase.Foreground = new SolidColorBrush(Colors.Black);
            Lb_Menu_LogSystem.Foreground = new SolidColorBrush(Colors.White);
            Lb_Menu_SystemSetting.Foreground = new SolidColorBrush(Colors.Black);
            Lb_Menu_Help.Foreground = new SolidColorBrush(Colors.Black);
        }

        private void Lb_Menu_LogSystem_MouseLeave(object sender, MouseEventArgs e)
        {
            Img_Menu_LogSystem.Source = null;
            Lb_Menu_LogSystem.Foreground = new SolidColorBrush(Colors.Black);
        }

        /// <summary>
        /// Unlike the other MouseEnter handlers, this one clears every highlight and highlights
        /// nothing.
        /// </summary>
        private void Lb_Menu_PageSetting_MouseEnter(object sender, MouseEventArgs e)
        {
            Img_Menu_GroupManage.Source = null;
            Img_Menu_UserManage.Source = null;
            Img_Menu_KnowledgeBase.Source = null;
            Img_Menu_LogSystem.Source = null;
            Img_Menu_SystemSetting.Source = null;
            Img_Menu_Help.Source = null;

            Lb_Menu_GroupManage.Foreground = new SolidColorBrush(Colors.Black);
            Lb_Menu_UserManage.Foreground = new SolidColorBrush(Colors.Black);
            Lb_Menu_KnowledgeBase.Foreground = new SolidColorBrush(Colors.Black);
            Lb_Menu_LogSystem.Foreground = new SolidColorBrush(Colors.Black);
            Lb_Menu_SystemSetting.Foreground = new SolidColorBrush(Colors.Black);
            Lb_Menu_Help.Foreground = new SolidColorBrush(Colors.Black);
        }

        private void Lb_Menu_PageSetting_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        private void Lb_Menu_SystemSetting_MouseEnter(object sender, MouseEventArgs e)
        {
            Img_Menu_GroupManage.Source = null;
            Img_Menu_UserManage.Source = null;
            Img_Menu_KnowledgeBase.Source = null;
            Img_Menu_LogSystem.Source = null;
            Img_Menu_SystemSetting.Source = new BitmapImage(new Uri("/LiveChat.UserControls;component/Images/MenuItemBackground.png", UriKind.Relative));
            Img_Menu_Help.Source = null;

            Lb_Menu_GroupManage.Foreground = new SolidColorBrush(Colors.Black);
            Lb_Menu_UserManage.Foreground = new SolidColorBrush(Colors.Black);
            Lb_Menu_KnowledgeBase.Foreground = new SolidColorBrush(Colors.Black);
            Lb_Menu_LogSystem.Foreground = new SolidColorBrush(Colors.Black);
            Lb_Menu_SystemSetting.Foreground = new SolidColorBrush(Colors.White);
            Lb_Menu_Help.Foreground = new SolidColorBrush(Colors.Black);
        }

        private void Lb_Menu_SystemSetting_MouseLeave(object sender, MouseEventArgs e)
        {
            Img_Menu_SystemSetting.Source = null;
            Lb_Menu_SystemSetting.Foreground = new SolidColorBrush(Colors.Black);
        }

        private void Lb_Menu_Help_MouseEnter(object sender, MouseEventArgs e)
        {
            Img_Menu_GroupManage.Source = null;
            Img_Menu_UserManage.Source = null;
            Img_Menu_KnowledgeBase.Source = null;
            Img_Menu_LogSystem.Source = null;
            Img_Menu_SystemSetting.Source = null;
            Img_Menu_Help.Source = new BitmapImage(new Uri("/LiveChat.UserControls;component/Images/MenuItemBackground.png", UriKind.Relative));

            Lb_Menu_GroupManage.Foreground = new SolidColorBrush(Colors.Black);
            Lb_Menu_UserManage.Foreground = new SolidColorBrush(Colors.Black);
            Lb_Menu_KnowledgeBase.Foreground = new SolidColorBrush(Colors.Black);
            Lb_Menu_LogSystem.Foreground = new SolidColorBrush(Colors.Black);
            Lb_Menu_SystemSetting.Foreground = new SolidColorBrush(Colors.Black);
            Lb_Menu_Help.Foreground = new SolidColorBrush(Colors.White);
        }

        private void Lb_Menu_Help_MouseLeave(object sender, MouseEventArgs e)
        {
            Img_Menu_Help.Source = null;
            Lb_Menu_Help.Foreground = new SolidColorBrush(Colors.Black);
        }
        #endregion

        /// <summary>
        /// Shows the drop-down only if it is exactly Hidden. A Collapsed menu stays collapsed.
        /// </summary>
        private void tg_statusbutton_Checked(object sender, RoutedEventArgs e)
        {
            if (this.Menu_Status != null)
            {
                if (this.Menu_Status.Visibility == Visibility.Hidden)
                {
                    this.Menu_Status.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Hides the drop-down only if it is Visible. This makes the Unchecked event raised from
        /// HiddenAllMenu harmless.
        /// </summary>
        private void tg_statusbutton_Unchecked(object sender, RoutedEventArgs e)
        {
            if (this.Menu_Status != null)
            {
                if (this.Menu_Status.Visibility == Visibility.Visible)
                {
                    this.Menu_Status.Visibility = Visibility.Hidden;
                }
            }
        }

        #region 多语言支持
        /// <summary>
        /// 刷新界面
        /// </summary>
        public void RefreshLang()
        {
            // Queued at ContextIdle, so the work runs later on the UI thread, after pending layout
            // and input work. It applies the client language, then rewrites the button caption and
            // both item texts. If it runs before LoadStatusMenu, item_Logout is still null. The
            // caption update then succeeds, but the item updates throw, and the empty catch
            // swallows the error.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle,
                   new ThreadStart(() =>
                   {
                       try
                       {
                           LCUserLanguage.SetLanguage(LCUser.ClientLanugage, false);

                           if (!string.IsNullOrEmpty(LCUser.UserName))
                           {
                               tg_statusbutton.Content = GetUserName()  + "(" + GetDynamicString("S_Mi_ServiceStatusOnline") + ")";
                           }

                           this.item_Logout.MenuTextString = GetDynamicString("S_Mi_ServiceStatusLogout");
                           this.item_exit.MenuTextString = GetDynamicString("S_Mi_ServiceStatusExit");
                       }
                       catch
                       {
                       }
                   }));
        }

        /// <summary>
        /// Also queued at ContextIdle. It only applies the client language and refreshes no text,
        /// so visible captions keep their old strings until RefreshLang runs.
        /// </summary>
        public void InitLanguage()
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle,
                   new ThreadStart(() =>
                   {
                       LCUserLanguage.SetLanguage(LCUser.ClientLanugage, false);
                   }));
        }

        /// <summary>
        /// 获取多语言的字符串
        /// </summary>
        public string GetDynamicString(string key)
        {
            // Looks up the localized string for the key through LCUserLanguage, which holds the
            // language set by SetLanguage.
            return LCUserLanguage.GetDynamicString(key);
        }
        #endregion
    }
}
