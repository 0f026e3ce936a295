// 监控端的系统设置: 界面语言

using System.Windows;
using System.Windows.Controls;
using LiveChat.Entities;

namespace LiveChat.UserControls
{
    public partial class LCMonitorSystemSetting : UserControl
    {
        private LCMonitorSubWindow parentWindow;
        private LCMonitorMainGrid monitorMainGrid;

        public LCMonitorSystemSetting(LCMonitorSubWindow parent, LCMonitorMainGrid maingrid)
        {
            InitializeComponent();
            parentWindow = parent;
            monitorMainGrid = maingrid;
            InitData();
        }

        /// <summary>
        /// 显示当前设置
        /// </summary>
        public void InitData()
        {
            Cb_Language.SelectedIndex = LCUser.ClientLanugage;
        }

        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            if (Cb_Language.SelectedIndex >= 0 && Cb_Language.SelectedIndex != LCUser.ClientLanugage)
            {
                monitorMainGrid.SetLang(Cb_Language.SelectedIndex, true);
            }
            parentWindow.Close();
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            parentWindow.Close();
        }
    }
}
