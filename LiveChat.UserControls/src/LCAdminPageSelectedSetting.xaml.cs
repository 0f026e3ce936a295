/*
 * The "page selection" tab of the system settings: the colour style of the visitor's chat page
 * (TestSystemSetting.WebStyle) and the online link icon shown on the company's web pages
 * (TestPageSetting.LinkIcon). Like the other setting tabs, Init loads the stored values, every
 * edit marks the tab as changed through the parent LCAdminSystemSetting, and the parent reads
 * intColor and NewPicture0 when it saves. The icon is chosen in the shared web-icon sub-window
 * (type 0), which hands it back through SetImage.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using LiveChat.CustomControls;
using LiveChat.Entities;

namespace LiveChat.UserControls
{
    /// <summary>
    /// LCAdminPageSelectedSetting.xaml 的交互逻辑
    /// </summary>
    public partial class LCAdminPageSelectedSetting : UserControl
    {
        /// <summary>
        /// 所在父容器
        /// </summary>
        public LCAdminMainGrid MainGrid;
        /// <summary>
        /// LCAdmin修改网站Icon窗体
        /// </summary>
        public LCAdminSubWindow WebIconEditWindow;
        /// <summary>
        /// 页面风格
        /// </summary>
        public int intColor = 0;
        /// <summary>
        /// 更改后的页面连接在线提示图片
        /// </summary>
        public byte[] NewPicture0;
        bool m_settingChanged;

        public LCAdminPageSelectedSetting()
        {
            InitializeComponent();
            Cb_WebStyle.SelectionChanged += new SelectionChangedEventHandler(Cb_WebStyle_SelectionChanged);
        }

        /// <summary>
        /// 当前是否已被修改
        /// </summary>
        public bool SettingChanged
        {
            get { return m_settingChanged; }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            BindData();
        }

        /// <summary>
        /// 绑定数据
        /// </summary>
        public void BindData()
        {
            NewPicture0 = null;
            intColor = (LCUser.Setting != null && LCUser.Setting.WebStyle.HasValue) ? LCUser.Setting.WebStyle.Value : 0;
            Cb_WebStyle.SelectionChanged -= new SelectionChangedEventHandler(Cb_WebStyle_SelectionChanged);
            foreach (ComboBoxItem item in Cb_WebStyle.Items)
            {
                if (item.Tag.ToString() == intColor.ToString())
                {
                    Cb_WebStyle.SelectedItem = item;
                    break;
                }
            }
            Cb_WebStyle.SelectionChanged += new SelectionChangedEventHandler(Cb_WebStyle_SelectionChanged);
            if (LCUser.PageSetting != null)
            {
                BindPicture(Img_WebIconCHS, LCUser.PageSetting.LinkIcon, "CUR0");
            }
            SetChangeStatus(false);
        }

        /// <summary>
        /// 设置图片数据(0:页面连接在线提示图片)
        /// </summary>
        public void SetImage(int type, byte[] image, string Tag)
        {
            if (type == 0)
            {
                NewPicture0 = image;
                BindPicture(Img_WebIconCHS, image, Tag);
            }
            SetChangeStatus(true);
        }

        private void SetChangeStatus(bool ischange)
        {
            m_settingChanged = ischange;
            if (MainGrid != null && MainGrid.SystemSetting != null)
            {
                MainGrid.SystemSetting.SetChangeStatus(ischange);
            }
        }

        private void BindPicture(Image img, byte[] bytes, string Tag)
        {
            if (bytes == null || bytes.Length == 0)
            {
                img.Source = null;
                return;
            }
            try
            {
                BitmapImage bi = new BitmapImage();
                bi.BeginInit();
                bi.StreamSource = new MemoryStream(bytes);
                bi.EndInit();
                img.Source = bi;
                img.Tag = Tag;
            }
            catch (Exception ex)
            {
                MainGrid.ShowAlertBox("LCAdminPageSelectedSetting", "BindPicture", MainGrid.GetDynamicString("A_SetImageFail"), MainGrid.GetDynamicString("A_SetImageFailInfo"), ex, AlertType.Error);
            }
        }

        private void Cb_WebStyle_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxItem item = Cb_WebStyle.SelectedItem as ComboBoxItem;
            if (item != null)
            {
                intColor = int.Parse(item.Tag.ToString());
                SetChangeStatus(true);
            }
        }

        /// <summary>
        /// 浏览页面连接在线提示图片
        /// </summary>
        private void Btn_WebIconCHSBrowse_Click(object sender, RoutedEventArgs e)
        {
            if (WebIconEditWindow == null || PresentationSource.FromVisual((Visual)WebIconEditWindow) == null || PresentationSource.FromVisual((Visual)WebIconEditWindow).IsDisposed == true)
            {
                WebIconEditWindow = new LCAdminSubWindow(OperationType.AdminEditWebIcon, MainGrid, 0);
                WebIconEditWindow.MyObject1 = Img_WebIconCHS;
                WebIconEditWindow.Height = 600;
                WebIconEditWindow.Width = 460;
                WebIconEditWindow.ShowDialog();
                return;
            }
            WebIconEditWindow.Operate = OperationType.AdminEditWebIcon;
            WebIconEditWindow.MyObject1 = Img_WebIconCHS;
            WebIconEditWindow.Init(0);
            WebIconEditWindow.ShowDialog();
        }

        /// <summary>
        /// 页面连接在线提示图片的恢复默认
        /// </summary>
        private void Btn_WebIconCHSDefaul_Click(object sender, RoutedEventArgs e)
        {
            if (LCUser.DefaultPageSetting != null)
            {
                BindPicture(Img_WebIconCHS, LCUser.DefaultPageSetting.LinkIcon, "DEF0");
                NewPicture0 = LCUser.DefaultPageSetting.LinkIcon;
                SetChangeStatus(true);
            }
        }
    }
}
