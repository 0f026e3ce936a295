/*
 * Keeps track of one selected menu item and moves the selection between items. Switching turns off
 * the old item's highlight and hides its submenu, then highlights the new item and shows its
 * submenu. Each item's IsSubMenuShow flag is kept in step with its submenu's Visibility.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LiveChat.UserControls
{
    /// <summary>
    /// Interaction logic for LCMenu.xaml
    /// </summary>
    public partial class LCMenu : UserControl
    {
        /// <summary>
        /// 当前选中菜单项
        /// </summary>
        public LCMenuItem CurrentItem;
        public LCMenu()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 菜单命名方法
        /// </summary>
        /// <param name="MenuName">菜单名称</param>
        public LCMenu(string MenuName)
        {
            InitializeComponent();
            // InitializeComponent runs first, so the XAML elements exist before the control's Name
            // is set.
            this.SetValue(LCMenu.NameProperty, MenuName);
        }
        /// <summary>
        /// 切换菜单项
        /// </summary>
        /// <param name="newitem">新选中菜单项</param>
        public void SwitchCurrentItem(LCMenuItem newitem)
        {
            // On the first selection there is no old item to turn off. newitem must not be null,
            // because its members are used right away.
            if (CurrentItem == null)
            {
                CurrentItem = newitem;
                CurrentItem.SwitchStyle(true);
                if (CurrentItem.HasSubMenu && !CurrentItem.IsSubMenuShow && CurrentItem.SubMenu != null)
                { CurrentItem.SubMenu.Visibility = Visibility.Visible; CurrentItem.IsSubMenuShow = true; }
            }
            else
            {
                CurrentItem.SwitchStyle(false);
                // Hidden keeps the submenu's layout space, unlike Collapsed.
                if (CurrentItem.HasSubMenu && CurrentItem.IsSubMenuShow && CurrentItem.SubMenu != null)
                { CurrentItem.SubMenu.Visibility = Visibility.Hidden; CurrentItem.IsSubMenuShow = false; }
                // If newitem is the current item, it is turned off and then on again, so it ends
                // up as it was.
                CurrentItem = newitem;
                CurrentItem.SwitchStyle(true);
                if (CurrentItem.HasSubMenu && !CurrentItem.IsSubMenuShow && CurrentItem.SubMenu != null)
                { CurrentItem.SubMenu.Visibility = Visibility.Visible; CurrentItem.IsSubMenuShow = true; }
            }
        }
        /// <summary>
        /// 菜单上点击鼠标
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">事件参数</param>
        private void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

        }
    }
}
