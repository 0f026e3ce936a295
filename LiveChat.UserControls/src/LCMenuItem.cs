/*
 * One row of an LCMenu: an icon (a tick, a status picture) and a text. The menu bars place the
 * items in the menu's grid and handle MouseLeftButtonUp themselves; the item under the mouse is
 * its menu's current item and is highlighted.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace LiveChat.UserControls
{
    /// <summary>
    /// 菜单项
    /// </summary>
    public class LCMenuItem : UserControl
    {
        public Border IconBorder;
        public Image MenuIcon;
        private TextBlock MenuText;
        private Border ItemBorder;
        /// <summary>
        /// 所属菜单
        /// </summary>
        public LCMenu ParentMenu;
        public bool HasSubMenu;
        public bool IsSubMenuShow;
        public LCMenu SubMenu;
        public LCAdminMainGrid AdminMainGrid;
        public LCMonitorMainGrid MonitorMainGrid;
        public LCServiceMainGrid_New ServiceMainGrid;

        /// <summary>
        /// 菜单项
        /// </summary>
        /// <param name="name">名称</param>
        /// <param name="text">显示文字</param>
        /// <param name="hasSubMenu">是否有子菜单</param>
        /// <param name="parent">所属菜单</param>
        /// <param name="iconUrl">图标地址</param>
        public LCMenuItem(string name, string text, bool hasSubMenu, LCMenu parent, string iconUrl)
        {
            Name = name;
            HasSubMenu = hasSubMenu;
            ParentMenu = parent;
            MenuIcon = new Image() { Width = 12, Height = 12, Stretch = Stretch.Uniform };
            if (!string.IsNullOrEmpty(iconUrl))
            {
                MenuIcon.Source = new BitmapImage(new Uri(iconUrl, UriKind.RelativeOrAbsolute));
            }
            IconBorder = new Border() { Width = 20, Margin = new Thickness(4, 2, 4, 2), Child = MenuIcon };
            MenuText = new TextBlock() { Text = text, VerticalAlignment = VerticalAlignment.Center };
            DockPanel panel = new DockPanel();
            panel.Children.Add(IconBorder);
            panel.Children.Add(MenuText);
            ItemBorder = new Border() { Background = Brushes.Transparent, Child = panel, Cursor = Cursors.Hand };
            Content = ItemBorder;
            MouseEnter += delegate { if (ParentMenu != null) { ParentMenu.SwitchCurrentItem(this); } else { SwitchStyle(true); } };
            MouseLeave += delegate { SwitchStyle(false); };
        }

        /// <summary>
        /// 菜单显示文字
        /// </summary>
        public string MenuTextString
        {
            get { return MenuText.Text; }
            set { MenuText.Text = value; }
        }

        /// <summary>
        /// 选中或取消选中的样式
        /// </summary>
        public void SwitchStyle(bool selected)
        {
            ItemBorder.Background = selected ? SystemColors.HighlightBrush : Brushes.Transparent;
            MenuText.Foreground = selected ? SystemColors.HighlightTextBrush : SystemColors.ControlTextBrush;
        }

        public void showicon()
        {
            MenuIcon.Visibility = Visibility.Visible;
        }

        public void hideicon()
        {
            MenuIcon.Visibility = Visibility.Hidden;
        }
    }
}
