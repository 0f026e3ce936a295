/*
 * Builds and drives a monitor window's menu bar: top-level text entries with hover highlighting,
 * plus a drop-down status menu holding Logout and Exit items. Init must run once after
 * construction. It queues a language refresh, creates the status menu and its items, hands each
 * item the assigned MainGrid, and shows the current user name on the status toggle button. The
 * toggle button and a status image open and close the drop-down. Clicking Logout or Exit raises
 * OnLogoutClick or OnQuitClick, and HiddenAllMenu closes the drop-down and resets item styles.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Drawing.Imaging;
using LiveChat.Entities;
using LiveChat.ToolKit;
using System.Windows.Controls.Primitives;
using System.Threading;
using System.Windows.Threading;
using LiveChat.CustomControls;


namespace LiveChat.UserControls
{
    /// <summary>
    /// LCMonitorMenuBar.xaml 的交互逻辑
    /// </summary>
    public partial class LCMonitorMenuBar : UserControl
    {
        /// <summary>
        /// Holds every item that LoadStatusMenu creates, so that BindMenuItem and HiddenAllMenu can
        /// reach all of them without naming each one.
        /// </summary>
        List<LCMenuItem> MenuItemList = new List<LCMenuItem>();
        /// <summary>
        /// Must be set before Init for BindMenuItem to pass it to the items; if it is set later,
        /// BindMenuItem has to be called again. The Monitoring and DataCenter entries do nothing
        /// while it is null.
        /// </summary>
        public LCMonitorMainGrid MainGrid;
        /// <summary>
        /// Created by LoadStatusMenu and null until Init runs, which is why every handler that
        /// touches it checks for null first.
        /// </summary>
        public LCMenu Menu_Status;
        /// <summary>
        /// The three status items below are only read by the status-click handlers, which
        /// null-check each one, so clicks act only on the items that exist.
        /// </summary>
        private LCMenuItem item_online;
        private LCMenuItem item_absent;
        private LCMenuItem item_invisible;
        private LCMenuItem item_Logout;
        private LCMenuItem item_exit;
        /// <summary>
        /// Backing delegate for OnLogoutClick; the custom add/remove accessors forward
        /// subscriptions here so item_Logout_MouseLeftButtonUp can invoke it directly.
        /// </summary>
        private DefaultEvent OnLogoutDelegate;
        public event DefaultEvent OnLogoutClick
        {
            add { OnLogoutDelegate += value; }
            remove { OnLogoutDelegate -= value; }
        }

        private DefaultEvent onExitDelegate;
        /// <summary>
        /// Raised when the Exit item is clicked; subscriptions go to onExitDelegate.
        /// </summary>
        public event DefaultEvent OnQuitClick
        {
            add { onExitDelegate += value; }
            remove { onExitDelegate -= value; }
        }

        #region 构造函数
        public LCMonitorMenuBar()
        {
            InitializeComponent();
        }
        #endregion

        /// <summary>
        /// The order matters for BindMenuItem, which needs the items that LoadStatusMenu has just
        /// added to MenuItemList. RefreshLang is only queued here and runs later, after the items
        /// exist.
        /// </summary>
        public void Init()
        {
            RefreshLang();
            LoadStatusMenu("menu_status");
            BindMenuItem();
            // An empty or null user name leaves the toggle button's content as declared in the
            // markup.
            if (!string.IsNullOrEmpty(LCUser.UserName))
            {
                this.tg_statusbutton.Content = GetUserName();
            }
        }

        /// <summary>
        /// Converts the stored user name with GetLanguageStringForRead, then passes it to
        /// GetShortString with a length of 20 so a long name fits on the toggle button.
        /// </summary>
        private string GetUserName()
        {
            return CommonClass.GetShortString(LCUser.GetLanguageStringForRead(LCUser.UserName), 20);
        }

        /// <summary>
        /// Copies MainGrid into each item in MenuItemList. Nothing happens if MainGrid is null, and
        /// items added later do not get it unless this runs again.
        /// </summary>
        public void BindMenuItem()
        {
            if (MainGrid != null)
            {
                foreach (LCMenuItem item in MenuItemList)
                {
                    item.MonitorMainGrid = MainGrid;
                }
            }
        }

        #region 装载状态菜单

        /// <summary>
        /// Replaces the menu grid's rows with a fixed layout, adds the Logout item at row 0 and the
        /// Exit item at row 1, then places the menu hidden in column 17 of the bar.
        /// </summary>
        private void LoadStatusMenu(string menuname)
        {
            Menu_Status = new LCMenu(menuname);
            Menu_Status.MenuMainGrid.RowDefinitions.Clear();
            Menu_Status.MenuMainGrid.ColumnDefinitions.Clear();

            // Both rows are inserted at index 0, so NewRow5 ends up first and NewRow4 second,
            // giving two 20-pixel item rows followed by the 5-pixel bottom row.
            Menu_Status.MenuMainGrid.RowDefinitions.Insert(0, new RowDefinition() { Name = "NewRow4", Height = new GridLength(20) });
            Menu_Status.MenuMainGrid.RowDefinitions.Insert(0, new RowDefinition() { Name = "NewRow5", Height = new GridLength(20) });
            Menu_Status.MenuMainGrid.RowDefinitions.Add(new RowDefinition() { Name = "NewRow6", Height = new GridLength(5) });

            // Lets the menu border stretch down through all the item rows instead of sitting in
            // one cell.
            Menu_Status.MenuBorder.SetValue(Grid.RowSpanProperty, 8);

            string MenuLogoutIconUrl = @"/LiveChat.UserControls;component/Images/Status.Logout.png";
            // The caption comes from the language table and is set again by RefreshLang when the
            // language changes. The icon is a pack URI into this assembly's Images folder.
            this.item_Logout = new LCMenuItem("Logout", GetDynamicString("S_Mi_ServiceStatusLogout"), false , Menu_Status, MenuLogoutIconUrl);
            this.item_Logout.MenuIcon.Height = 16;
            this.item_Logout.MenuIcon.Width = 16;
            this.item_Logout.IconBorder.Margin = new Thickness(1, 1, 1, 1);
            this.item_Logout.MouseLeftButtonUp += new MouseButtonEventHandler(item_Logout_MouseLeftButtonUp);
            Menu_Status.MenuMainGrid.Children.Add(this.item_Logout);
            // Each item's row must match the row layout above; a new item needs its own row
            // definition and index.
            this.item_Logout.SetValue(Grid.RowProperty, 0);
            this.MenuItemList.Add(this.item_Logout);

            string MenuExitIconUrl = "/LiveChat.UserControls;component/Images/Status_Exit.png";
            this.item_exit = new LCMenuItem("exit", GetDynamicString("S_Mi_ServiceStatusExit"), false, Menu_Status, MenuExitIconUrl);
            this.item_exit.MenuIcon.Height = 16;
            this.item_exit.MenuIcon.Width = 16;
            this.item_exit.IconBorder.Margin = new Thickness(1, 1, 1, 1);
            Menu_Status.MenuMainGrid.Children.Add(this.item_exit);
            this.item_exit.MouseLeftButtonUp += new MouseButtonEventHandler(item_exit_MouseLeftButtonUp);
            this.item_exit.SetValue(Grid.RowProperty, 1);
            this.MenuItemList.Add(this.item_exit);

            // Registering the name lets code find the menu with FindName on MenuBarMainGrid using
            // the same string passed to this method.
            this.MenuBarMainGrid.Children.Add(Menu_Status);
            this.MenuBarMainGrid.RegisterName(menuname, Menu_Status);
            Menu_Status.SetValue(Grid.RowProperty, 1);
            Menu_Status.SetValue(Grid.ColumnProperty, 17);
            // The negative margins shift the menu 100 pixels left and 6 up and let it extend 110
            // pixels below its cell, so it drops down over the content instead of being clipped to
            // the bar row.
            Menu_Status.Margin = new Thickness(-100, -6, 10, -110);
            // Starts closed; the toggle button, the status image, and HiddenAllMenu change it
            // later.
            Menu_Status.Visibility = Visibility.Hidden;
        }

        #endregion

        /// <summary>
        /// Closes the drop-down and clears its current item. Unchecking the toggle keeps it in step
        /// with the closed menu, and the Unchecked handler finds the menu already hidden. Every
        /// item's highlight is then reset, even if the menu was never built.
        /// </summary>
        public void HiddenAllMenu()
        {
            if (Menu_Status != null)
            {
                Menu_Status.Visibility = Visibility.Hidden;
                Menu_Status.CurrentItem = null;
                tg_statusbutton.IsChecked = false;
            }

            foreach (LCMenuItem item in MenuItemList)
            {
                item.SwitchStyle(false);
            }
        }

        /// <summary>
        /// Asks MainGrid to show the monitoring view; clicks do nothing until MainGrid is assigned.
        /// </summary>
        private void Lb_Menu_Monitoring_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (MainGrid != null)
            {
                this.MainGrid.GetMonitoring();
            }
        }

        private void Lb_Menu_DataCenter_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (MainGrid != null)
            {
                this.MainGrid.GetMonitorDataCenter();
            }
        }

        private void Lb_Menu_ChatHistory_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void Lb_Menu_SystemSetting_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            
        }

        private void Lb_Menu_Help_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
           
        }

        /// <summary>
        /// Flips the drop-down between hidden and visible without touching the toggle button's
        /// IsChecked, so the two can disagree after a click here.
        /// </summary>
        private void Img_StatusButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (Menu_Status != null)
            {
                if (this.Menu_Status.Visibility == Visibility.Hidden)
                {
                    this.Menu_Status.Visibility = Visibility.Visible;
                }
                else { this.Menu_Status.Visibility = Visibility.Hidden; }
            }
        }

        /// <summary>
        /// Each entry's MouseEnter clears the background image and sets black text on every other
        /// entry before highlighting its own. This way only one entry is highlighted even if a
        /// MouseLeave was missed.
        /// </summary>
        private void Lb_Menu_Monitoring_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Img_Menu_Monitoring.Source = new BitmapImage(new Uri("/LiveChat.UserControls;component/Images/MenuItemBackground.png", UriKind.Relative));
            this.Img_Menu_DataCenter.Source = null;
            this.Img_Menu_ChatHistory.Source = null;
            this.Img_Menu_SystemSetting.Source = null;
            this.Img_Menu_Help.Source = null;
            this.Lb_Menu_Monitoring.Foreground = new SolidColorBrush(Colors.White);
            this.Lb_Menu_DataCenter.Foreground = new SolidColorBrush(Colors.Black);
            this.Lb_Menu_ChatHistory.Foreground = new SolidColorBrush(Colors.Black);
            this.Lb_Menu_SystemSetting.Foreground = new SolidColorBrush(Colors.Black);
            this.Lb_Menu_Help.Foreground = new SolidColorBrush(Colors.Black);
        }

        /// <summary>
        /// Each MouseLeave clears only its own entry; the next MouseEnter handles the others.
        /// </summary>
        private void Lb_Menu_Monitoring_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Img_Menu_Monitoring.Source = null;
            this.Lb_Menu_Monitoring.Foreground = new SolidColorBrush(Colors.Black);
        }

        private void Lb_Menu_DataCenter_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Img_Menu_Monitoring.Source = null; 
            this.Img_Menu_DataCenter.Source = new BitmapImage(new Uri("/LiveChat.UserControls;component/Images/MenuItemBackground.png", UriKind.Relative));
            this.Img_Menu_ChatHistory.Source = null;
            this.Img_Menu_SystemSetting.Source = null;
            this.Img_Menu_Help.Source = null;
            this.Lb_Menu_Monitoring.Foreground = new SolidColorBrush(Colors.Black);
            this.Lb_Menu_DataCenter.Foreground = new SolidColorBrush(Colors.White);
            this.Lb_Menu_ChatHistory.Foreground = new SolidColorBrush(Colors.Black);
            this.Lb_Menu_SystemSetting.Foreground = new SolidColorBrush(Colors.Black);
            this.Lb_Menu_Help.Foreground = new SolidColorBrush(Colors.Black);
        }

        private void Lb_Menu_DataCenter_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Img_Menu_DataCenter.Source = null;
            this.Lb_Menu_DataCenter.Foreground = new SolidColorBrush(Colors.Black);
        }

        private void Lb_Menu_ChatHistory_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Img_Menu_Monitoring.Source = null;
            this.Img_Menu_DataCenter.Source = null;
            this.Img_Menu_ChatHistory.Source = new BitmapImage(new Uri("/LiveChat.UserControls;component/Images/MenuItemBackground.png", UriKind.Relative));
            this.Img_Menu_SystemSetting.Source = null;
            this.Img_Menu_Help.Source = null;
            this.Lb_Menu_Monitoring.Foreground = new SolidColorBrush(Colors.Black);
            this.Lb_Menu_DataCenter.Foreground = new SolidColorBrush(Colors.Black);
            this.Lb_Menu_ChatHistory.Foreground = new SolidColorBrush(Colors.White);
            this.Lb_Menu_SystemSetting.Foreground = new SolidColorBrush(Colors.Black);
            this.Lb_Menu_Help.Foreground = new SolidColorBrush(Colors.Black);
        }

        private void Lb_Menu_ChatHistory_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Img_Menu_ChatHistory.Source = null;
            this.Lb_Menu_ChatHistory.Foreground = new SolidColorBrush(Colors.Black);
        }

        private void Lb_Menu_SystemSetting_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Img_Menu_Monitoring.Source = null;
            this.Img_Menu_DataCenter.Source = null;
            this.Img_Menu_ChatHistory.Source = null;
            this.Img_Menu_SystemSetting.Source = new BitmapImage(new Uri("/LiveChat.UserControls;component/Images/MenuItemBackground.png", UriKind.Relative));
            this.Img_Menu_Help.Source = null;
            this.Lb_Menu_Monitoring.Foreground = new SolidColorBrush(Colors.Black);
            this.Lb_Menu_DataCenter.Foreground = new SolidColorBrush(Colors.Black);
            this.Lb_Menu_ChatHistory.Foreground = new SolidColorBrush(Colors.Black);
            this.Lb_Menu_SystemSetting.Foreground = new SolidColorBrush(Colors.White);
            this.Lb_Menu_Help.Foreground = new SolidColorBrush(Colors.Black);
        }

        private void Lb_Menu_SystemSetting_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Img_Menu_SystemSetting.Source = null;
            this.Lb_Menu_SystemSetting.Foreground = new SolidColorBrush(Colors.Black);
        }

        private void Lb_Menu_Help_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Img_Menu_Monitoring.Source = null;
            this.Img_Menu_DataCenter.Source = null;
            this.Img_Menu_ChatHistory.Source = null;
            this.Img_Menu_SystemSetting.Source = null;
            this.Img_Menu_Help.Source = new BitmapImage(new Uri("/LiveChat.UserControls;component/Images/MenuItemBackground.png", UriKind.Relative));
            this.Lb_Menu_Monitoring.Foreground = new SolidColorBrush(Colors.Black);
            this.Lb_Menu_DataCenter.Foreground = new SolidColorBrush(Colors.Black);
            this.Lb_Menu_ChatHistory.Foreground = new SolidColorBrush(Colors.Black);
            this.Lb_Menu_SystemSetting.Foreground = new SolidColorBrush(Colors.Black);
            this.Lb_Menu_Help.Foreground = new SolidColorBrush(Colors.White);
        }

        private void Lb_Menu_Help_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Img_Menu_Help.Source = null;
            this.Lb_Menu_Help.Foreground = new SolidColorBrush(Colors.Black);
        }

        /// <summary>
        /// The three status handlers act like radio buttons: the clicked status shows its icon and
        /// the other two hide theirs.
        /// </summary>
        private void item_online_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (item_online != null)
            {
                item_online.showicon();
            }
            if (item_absent != null)
            {
                item_absent.hideicon();
            }
            if (item_invisible != null)
            {
                item_invisible.hideicon();
            }
        }

        private void item_absent_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (item_online != null)
            {
                item_online.hideicon();
            }
            if (item_absent != null)
            {
                item_absent.showicon();
            }
            if (item_invisible != null)
            {
                item_invisible.hideicon();
            }
        }

        private void item_invisible_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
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
                item_invisible.showicon();
            }
        }

        /// <summary>
        /// The clicked menu item is passed as sender with fresh DefaultEventArgs; the null check
        /// skips the call when nobody has subscribed.
        /// </summary>
        private void item_Logout_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.OnLogoutDelegate != null)
            {
                this.OnLogoutDelegate(sender, new DefaultEventArgs());
            }
        }

        private void item_exit_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.onExitDelegate != null)
            {
                this.onExitDelegate(sender, new DefaultEventArgs());
            }
        }

        /// <summary>
        /// Opens the drop-down only if it is hidden, so checking the toggle while the menu is
        /// already visible does nothing.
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
        /// Closes the drop-down only if it is visible.
        /// </summary>
        private void tg_statusbutton_Unchecked(object sender, RoutedEventArgs e)
        {
            if (this.Menu_Status != null)
            {
                if (this.Menu_Status.Visibility== Visibility.Visible)
                {
                    this.Menu_Status.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// 刷新语言
        /// </summary>
        public void RefreshLang()
        {
            // Queued at ContextIdle rather than run inline, so the work happens after the current
            // layout and input work. When Init calls this, it runs after LoadStatusMenu has
            // created the items.
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new ThreadStart(delegate
            {
                try
                {
                    // Errors here, such as running before item_Logout or item_exit exist, are
                    // swallowed by the empty catch, and the captions keep their old text.
                    LCUserLanguage.SetLanguage(LCUser.ClientLanugage, false);
                    item_Logout.MenuTextString = GetDynamicString("S_Mi_ServiceStatusLogout");
                    item_exit.MenuTextString = GetDynamicString("S_Mi_ServiceStatusExit");
                }
                catch { }
            }));
        }

        /// <summary>
        /// 初始化语言
        /// </summary>
        public void InitLanguage()
        {
            // Applies the client language the same deferred way as RefreshLang but refreshes no
            // captions and has no try/catch, so an exception would go to the dispatcher.
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new ThreadStart(delegate
            {
                LCUserLanguage.SetLanguage(LCUser.ClientLanugage, false);
            }));
        }

        /// <summary>
        /// 获取界面上的多语言
        /// </summary>
        public string GetDynamicString(string key)
        {
            // Looks up a localized string by key in the current language table; LoadStatusMenu and
            // RefreshLang use it to caption the menu items.
            return LCUserLanguage.GetDynamicString(key);
        }
    }
}
