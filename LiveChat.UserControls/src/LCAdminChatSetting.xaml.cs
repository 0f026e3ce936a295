/*
 * Shows and edits the chat settings held in LCUser: the agent and invitation pictures, the
 * invitation interval and time, the greeting switch, and the invitation and greeting texts in
 * three language slots. Init loads the stored values into the controls with the change handlers
 * detached, then attaches them, so only later edits by the admin reach SetChangeStatus.
 * SetChangeStatus is the one place that records the dirty flag and passes it on to
 * AdminMainGrid.SystemSetting, which enables saving. Picture edits go through reusable modal
 * sub-windows; they report the chosen bytes back through SetImage, and these are kept in
 * NewPicture1 and NewPicture2.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using LiveChat.ToolKit;
using LiveChat.CustomControls;
using LiveChat.Entities;

namespace LiveChat.UserControls
{
    /// <summary>
    /// LCAdminChatSetting.xaml 的交互逻辑
    /// </summary>
    public partial class LCAdminChatSetting : UserControl
    {
        /// <summary>
        /// 所在父容器
        /// </summary>
        public LCAdminMainGrid AdminMainGrid;
        /// <summary>
        /// LCAdmin修改网站Icon窗体
        /// </summary>
        public LCAdminSubWindow WebIconEditWindow;


        /// <summary>
        /// Kept between openings so ShowAdvancedSetting_Invite can reuse the same window while its
        /// presentation source is still alive, and so RefreshForLanguage can reach it.
        /// </summary>
        public LCAdminSubWindow InviteAdvancedSettingWindow;

        /// <summary>
        /// 初始化
        /// </summary>
        public LCAdminChatSetting()
        {
            // InitializeComponent must run first, because Init reads and sets the named controls.
            // AdminMainGrid is still null here, so the SetChangeStatus calls made during Init
            // never reach a parent.
            InitializeComponent();
            // Called from the constructor only; a caller must set AdminMainGrid afterwards for
            // later changes to be reported.
            Init();
        }
        /// <summary>
        /// 修改标识
        /// </summary>
        bool m_settingChanged;
        /// <summary>
        /// 当前是否已被修改
        /// </summary>
        public bool SettingChanged
        {
            get
            {
                // Reads the flag without side effects; the flag is also written directly by
                // SetChangeStatus.
                return m_settingChanged;
            }
            // Routes through SetChangeStatus, which writes m_settingChanged again and tells the
            // parent page. Setting false therefore clears the parent's save state as well.
            set
            {
                m_settingChanged = value;
                //通知所在页面已被修改，允许保存
                SetChangeStatus(value);
            }
        }

        /// <summary>
        /// 设置图片数据(1:ServicePic   2:InvitePic)
        /// </summary>
        public void SetImage(int type, byte[] image, string Tag)
        {
            // Type 1 is the agent picture and type 2 is the invitation picture. Any other type
            // changes no picture but still marks the page as changed.
            switch (type)
            {
                case 1:
                    // NewPicture1 and NewPicture2 hold the latest chosen bytes, so saving can
                    // compare them against the stored pictures.
                    NewPicture1 = image;
                    BindPicture(Img_ServiceFaceCHS, image, Tag);
                    break;
                case 2:
                    NewPicture2 = image;
                    BindPicture(Img_InvitePicCHS, image, Tag);
                    break;
            }                       
            // Marks the page as changed even when the new bytes equal the old ones.
            SetChangeStatus(true);
        }

        //记住更改后的图片数据,用于保存时进行对比
        public byte[] NewPicture0, NewPicture1, NewPicture2, NewPicture3;
        /// <summary>
        /// 邀请对话盒的高级设置修改
        /// </summary>
        public bool InviteAdvChanged = false;
        public int[] InviteAdvSetting = new int[4];///0：缓入方向   1：缓入持续时间（秒）   2：缓出持续时间（秒）   3：停留时间（秒）
        public int intColor = 0;
        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {            
            // Setting the index fires Cb_Language_SelectionChanged, which is wired in the XAML.
            // Only the index-0 prompt boxes are then visible before the data is bound.
            Cb_Language.SelectedIndex = 0;
            // InitPicture reads LCUser.PageSetting without a null check, unlike BindData.
            InitPicture();
            //绑定前台修改结果
            BindData();
            // Runs last, so the page starts clean after all the programmatic assignments above.
            SetChangeStatus(false);
        }

        /// <summary>
        /// Every edit path ends here, including picture choice, reset, combo, checkbox and text
        /// changes. A true value only enables saving on the parent. A false value is sent only by
        /// Init and by the SettingChanged setter.
        /// </summary>
        private void SetChangeStatus(bool ischange)
        {
            m_settingChanged = ischange;
            //通知所在页面已被修改，允许保存
            try
            {
                // Both links may be null, for example during construction; the flag is then stored
                // locally and not forwarded.
                if (AdminMainGrid != null && AdminMainGrid.SystemSetting != null)
                {
                    AdminMainGrid.SystemSetting.SetChangeStatus(ischange);
                }
            }
            catch (Exception ex)
            {
                // Any failure in the parent's handler is logged under the label "Init" and does
                // not escape into the edit event that caused it.
                UserErrorLog.Log(ex, "Init");
            }
        }
        /// <summary>
        /// 绑定数据改变事件
        /// </summary>
        private void BindEvent()
        {
            //访客邀请
            Chk_EnableAutoGreeting.Checked += new RoutedEventHandler(Chk_EnableAutoGreeting_Checked);
            // Unchecked has no XAML wiring, so this line alone makes clearing the checkbox disable
            // the greeting boxes and mark the page as changed.
            Chk_EnableAutoGreeting.Unchecked += new RoutedEventHandler(Chk_EnableAutoGreeting_Unchecked);
            //自动发送邀请语间隔时间
            Cb_InviteInterval.SelectionChanged += new SelectionChangedEventHandler(Cb_InviteInterval_SelectionChanged);
            //自动邀请发送邀请时间
            Cb_InviteTime.SelectionChanged += new SelectionChangedEventHandler(Cb_InviteTime_SelectionChanged);            
            // All six text boxes share one handler, because any keystroke in any language slot
            // only needs to mark the page as changed.
            Rtb_GreetingPrompt.TextChanged += new TextChangedEventHandler(TEXTBOX_TextChanged);
            Rtb_GreetingPrompt_CHT.TextChanged += new TextChangedEventHandler(TEXTBOX_TextChanged);
            Rtb_GreetingPrompt_EN.TextChanged += new TextChangedEventHandler(TEXTBOX_TextChanged);
            Rtb_InvitePrompt.TextChanged += new TextChangedEventHandler(TEXTBOX_TextChanged);
            Rtb_InvitePrompt_CHT.TextChanged += new TextChangedEventHandler(TEXTBOX_TextChanged);
            Rtb_InvitePrompt_EN.TextChanged += new TextChangedEventHandler(TEXTBOX_TextChanged);
        }

        /// <summary>
        /// 暂停绑定改变事件
        /// </summary>
        private void ClearEvent()
        {
            //访客邀请
            Chk_EnableAutoGreeting.Checked -= new RoutedEventHandler(Chk_EnableAutoGreeting_Checked);
            // Removing a newly created delegate works because delegates compare equal when their
            // target and method match. This pairs each removal with its addition in BindEvent.
            Chk_EnableAutoGreeting.Unchecked -= new RoutedEventHandler(Chk_EnableAutoGreeting_Unchecked);
            //自动发送邀请语间隔时间
            Cb_InviteInterval.SelectionChanged -= new SelectionChangedEventHandler(Cb_InviteInterval_SelectionChanged);
            //自动邀请发送邀请时间
            Cb_InviteTime.SelectionChanged -= new SelectionChangedEventHandler(Cb_InviteTime_SelectionChanged);            
            // Must mirror BindEvent exactly; a handler left attached would fire during BindData
            // and mark freshly loaded data as changed.
            Rtb_GreetingPrompt.TextChanged -= new TextChangedEventHandler(TEXTBOX_TextChanged);
            Rtb_GreetingPrompt_CHT.TextChanged -= new TextChangedEventHandler(TEXTBOX_TextChanged);
            Rtb_GreetingPrompt_EN.TextChanged -= new TextChangedEventHandler(TEXTBOX_TextChanged);
            Rtb_InvitePrompt.TextChanged -= new TextChangedEventHandler(TEXTBOX_TextChanged);
            Rtb_InvitePrompt_CHT.TextChanged -= new TextChangedEventHandler(TEXTBOX_TextChanged);
            Rtb_InvitePrompt_EN.TextChanged -= new TextChangedEventHandler(TEXTBOX_TextChanged);
        }

        /// <summary>
        /// 绑定数据
        /// </summary>
        private void BindData()
        {
            // Any exception in the loading below lands in the catch, and BindEvent still runs
            // after it, so handlers are attached even when loading fails.
            try
            {
                //暂停绑定改变事件
                ClearEvent();
                // With no Setting loaded, the controls keep their XAML defaults and only the event
                // wiring happens.
                if (LCUser.Setting != null)
                {
                    //邀请语间隔时间
                    int intTime = LCUser.Setting.AutoSendRequest.Value;
                    // Matching compares item Tag text with the stored number as text. For example,
                    // a stored value of 30 selects the item whose Tag is "30". When nothing
                    // matches, the loop ends and the current selection stays.
                    foreach (ComboBoxItem p in Cb_InviteInterval.Items)
                    {
                        if (p.Tag.ToString() == intTime.ToString())
                        {
                            Cb_InviteInterval.SelectedItem = p;
                            break;
                        }
                    }
                    // The same int variable is reused for the second setting, so the invitation
                    // time is matched against Cb_InviteTime in the same way.
                    intTime = LCUser.Setting.AutoSendRequestTimeSpan.Value;
                    //自动邀请发送邀请时间
                    foreach (ComboBoxItem p in Cb_InviteTime.Items)
                    {
                        if (p.Tag.ToString() == intTime.ToString())
                        {
                            Cb_InviteTime.SelectedItem = p;
                            break;
                        }
                    }
                    //自动欢迎语              
                    Chk_EnableAutoGreeting.IsChecked = LCUser.Setting.AutoResponsion.Value;
                    // GetLanguageString is called with slots 0, 1 and 2 for the plain, _CHT and
                    // _EN boxes. The same slot order is used for both the greeting and the
                    // invitation texts.
                    Rtb_GreetingPrompt.Text = LiveChat.Entities.CommonClass.GetLanguageString(LCUser.Setting.AutoResponsionGreeting, 0);
                    Rtb_GreetingPrompt_CHT.Text = LiveChat.Entities.CommonClass.GetLanguageString(LCUser.Setting.AutoResponsionGreeting, 1);
                    Rtb_GreetingPrompt_EN.Text = LiveChat.Entities.CommonClass.GetLanguageString(LCUser.Setting.AutoResponsionGreeting, 2);
                    // Applied here by hand, because the Checked and Unchecked handlers are
                    // detached while the checkbox is set above.
                    Check_Use_Greeting(Chk_EnableAutoGreeting.IsChecked.Value);                  
                    // PageSetting is checked separately, so the greeting fields can load even when
                    // no page setting exists.
                    if (LCUser.PageSetting != null)
                    {                        
                        Rtb_InvitePrompt.Text = LiveChat.Entities.CommonClass.GetLanguageString(LCUser.PageSetting.RequestText, 0);
                        Rtb_InvitePrompt_CHT.Text = LiveChat.Entities.CommonClass.GetLanguageString(LCUser.PageSetting.RequestText, 1);
                        Rtb_InvitePrompt_EN.Text = LiveChat.Entities.CommonClass.GetLanguageString(LCUser.PageSetting.RequestText, 2);                        
                    }
                    // An interval Tag of "0" loads with Cb_InviteTime disabled. If no interval
                    // item is selected, SelectedItem is null and this cast throws into the catch
                    // below.
                    Check_Use_Invite(((ComboBoxItem)Cb_InviteInterval.SelectedItem).Tag.ToString() == "0" ? false : true);
                }
            }
            catch (Exception ex)
            {
                //设置失败
                if (AdminMainGrid != null)
                    AdminMainGrid.ShowAlertBox("LCAdminChatSetting", "BindData", AdminMainGrid.GetDynamicString("A_InitDataFail"), AdminMainGrid.GetDynamicString("A_InitDataFailInfo"), ex, AlertType.Error);
                else
                    UserErrorLog.Log(ex, "BindData");
            }
            //事件绑定
            BindEvent();
        }

        /// <summary>
        /// Only the enabled state of the three greeting boxes changes; their text is kept whether
        /// or not greeting is on.
        /// </summary>
        private void Check_Use_Greeting(bool enable)
        {
            Rtb_GreetingPrompt.IsEnabled = enable;
            Rtb_GreetingPrompt_CHT.IsEnabled = enable;
            Rtb_GreetingPrompt_EN.IsEnabled = enable;
        }

        /// <summary>
        /// 是否启用自动邀请
        /// </summary>
        /// <param name="enable"></param>
        private void Check_Use_Invite(bool enable)
        {
            // The three invitation text boxes are set enabled on every call, whatever enable is;
            // only Cb_InviteTime follows the flag.
            Rtb_InvitePrompt.IsEnabled = true;
            Rtb_InvitePrompt_CHT.IsEnabled = true;
            Rtb_InvitePrompt_EN.IsEnabled = true;
            Cb_InviteTime.IsEnabled = enable;
        }

        /// <summary>
        /// 初始化图片
        /// </summary>
        private void InitPicture()
        {
            // The "CUR" tags mark pictures loaded from the current page setting. The reset buttons
            // use "DEF" tags for the default pictures instead.
            BindPicture(Img_ServiceFaceCHS, LCUser.PageSetting.ChatPicture, "CUR1");
            BindPicture(Img_InvitePicCHS, LCUser.PageSetting.RequestPicture, "CUR2");
        }

        /// <summary>
        /// 设置图片
        /// </summary>
        /// <param name="img"></param>
        /// <param name="bytes"></param>
        /// <param name="Tag"></param>
        private void BindPicture(Image img, byte[] bytes, string Tag)
        {
            //图片是否为空
            if (bytes == null || bytes.Length == 0)
            {
                // Empty or null bytes clear the displayed picture but leave the Image's previous
                // Tag in place.
                img.Source = null;
                return;
            }
            //设置图片
            try
            {
                // The BitmapImage decodes from this stream when EndInit runs. Bytes that are not a
                // valid image throw there and land in the alert below.
                MemoryStream ms = new MemoryStream(bytes);
                BitmapImage bi = new BitmapImage();
                bi.BeginInit();
                bi.StreamSource = ms;
                bi.EndInit();
                img.Source = bi;

                // The Tag is set only after decoding succeeds, so a failed picture leaves the old
                // Tag.
                img.Tag = Tag;                

                // Clears only the local variable; img.Source still holds the bitmap.
                bi = null;
            }
            catch (Exception ex)
            {
                //设置失败
                if (AdminMainGrid != null)
                    AdminMainGrid.ShowAlertBox("LCAdminChatSetting", "BindPicture", AdminMainGrid.GetDynamicString("A_SetImageFail"), AdminMainGrid.GetDynamicString("A_SetImageFailInfo"), ex, AlertType.Error);
                else
                    UserErrorLog.Log(ex, "BindPicture");
            }
        }
        /// <summary>
        /// 浏览访客端Icon图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_WebIconCHSBrowse_Click(object sender, RoutedEventArgs e)
        {
            // Types 0 and 3 fall outside the switch in ShowImageBrowser, so the browser opens with
            // MyObject1 left null.
            ShowImageBrowser(0);
            
        }
        /// <summary>
        /// 浏览客服形象图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_ServiceFaceCHSBrowse_Click(object sender, RoutedEventArgs e)
        {
            ShowImageBrowser(1);            
        }
        /// <summary>
        /// 浏览邀请图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_InvitePicCHSBrowse_Click(object sender, RoutedEventArgs e)
        {
            ShowImageBrowser(2);            
        }
        /// <summary>
        /// 对话框背景图片设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_DialogBGCHSBrowse_Click(object sender, RoutedEventArgs e)
        {
            ShowImageBrowser(3);
        }
        /// <summary>
        /// Picks which Image the sub-window will update, marks the page as changed, then opens the
        /// shared WebIconEditWindow modally with type passed on as the picture kind.
        /// </summary>
        private void ShowImageBrowser(int type)
        {
            object PictureBox = null;            
            switch (type)
            {
                case 1:
                    PictureBox = Img_ServiceFaceCHS;
                    break;
                case 2:
                    PictureBox = Img_InvitePicCHS;
                    break;
            }
            //更改标志设置
            SetChangeStatus(true);
            //首次启动
            if (this.WebIconEditWindow == null || PresentationSource.FromVisual((Visual)WebIconEditWindow) == null || PresentationSource.FromVisual((Visual)WebIconEditWindow).IsDisposed == true)
            {
                // On first creation the window gets a fixed size and is shown at once; the
                // centering code below runs only for reused windows.
                this.WebIconEditWindow = new LCAdminSubWindow(OperationType.AdminEditWebIcon, this.AdminMainGrid, type);
                this.WebIconEditWindow.MyObject1 = PictureBox;
                WebIconEditWindow.Height = 600;
                WebIconEditWindow.Width = 460;
                WebIconEditWindow.ShowDialog();
                return;
            }

            //非首次启动
            if (this.AdminMainGrid.ParentWindow != null)
            {
                // Centers horizontally on the parent. For example, a parent at Left 100 and Width
                // 900 with a sub-window ActualWidth of 460 gives 100 + (900 - 460) / 2 = 320.
                this.WebIconEditWindow.Left =
                    this.AdminMainGrid.ParentWindow.Left +
                    (this.AdminMainGrid.ParentWindow.Width - this.WebIconEditWindow.ActualWidth) / 2;
                //窗体大小小于父级窗体大小时自动窗体显示在父级窗体的中央
                if (WebIconEditWindow.Height < this.AdminMainGrid.ParentWindow.Height)
                {
                    // Parent Top 50 and Height 700 with a window Height of 600 gives 50 + (700 -
                    // 600) / 2 = 100.
                    this.WebIconEditWindow.Top = this.AdminMainGrid.ParentWindow.Top + (this.AdminMainGrid.ParentWindow.Height - this.WebIconEditWindow.Height) / 2;
                }
                else
                {
                    // A taller window overhangs the parent equally above and below. With parent
                    // Top 50, parent Height 500 and window Height 600, this gives 50 - (600 - 500)
                    // / 2 = 0.
                    this.WebIconEditWindow.Top = this.AdminMainGrid.ParentWindow.Top - (this.WebIconEditWindow.Height - this.AdminMainGrid.ParentWindow.Height) / 2;
                }
            }
            //设置属性
            this.WebIconEditWindow.Operate = OperationType.AdminEditWebIcon;
            this.WebIconEditWindow.MyObject1 = PictureBox;
            this.WebIconEditWindow.Init(type);
            this.WebIconEditWindow.ShowDialog();                                     
        }      
        /// <summary>
        /// 显示对话盒邀请其他操作高级设置窗体
        /// </summary>
        private void ShowAdvancedSetting_Invite()
        {
            //首次启动
            if (this.InviteAdvancedSettingWindow == null || PresentationSource.FromVisual((Visual)InviteAdvancedSettingWindow) == null || PresentationSource.FromVisual((Visual)InviteAdvancedSettingWindow).IsDisposed == true)
            {
                // Built with the same first-time and reuse rules as the picture browser, but
                // without a type argument or a target picture.
                this.InviteAdvancedSettingWindow = new LCAdminSubWindow(OperationType.LCAdminInviteOtherSetting, this.AdminMainGrid);
                InviteAdvancedSettingWindow.Height = 153;
                InviteAdvancedSettingWindow.Width = 400;
                InviteAdvancedSettingWindow.ShowDialog();
                return;
            }

            //非首次启动
            if (this.AdminMainGrid.ParentWindow != null)
            {
                // Uses the same centering arithmetic as ShowImageBrowser, based on this window's
                // ActualWidth and Height.
                this.InviteAdvancedSettingWindow.Left =
                    this.AdminMainGrid.ParentWindow.Left +
                    (this.AdminMainGrid.ParentWindow.Width - this.InviteAdvancedSettingWindow.ActualWidth) / 2;
                //窗体大小小于父级窗体大小时自动窗体显示在父级窗体的中央
                if (InviteAdvancedSettingWindow.Height < this.AdminMainGrid.ParentWindow.Height)
                {
                    this.InviteAdvancedSettingWindow.Top = this.AdminMainGrid.ParentWindow.Top + (this.AdminMainGrid.ParentWindow.Height - this.InviteAdvancedSettingWindow.Height) / 2;
                }
                else
                {
                    this.InviteAdvancedSettingWindow.Top = this.AdminMainGrid.ParentWindow.Top - (this.InviteAdvancedSettingWindow.Height - this.AdminMainGrid.ParentWindow.Height) / 2;
                }
            }
            //设置属性
            this.InviteAdvancedSettingWindow.Operate = OperationType.LCAdminInviteOtherSetting;
            // Re-initializes the reused window before it is shown again.
            this.InviteAdvancedSettingWindow.Init();
            this.InviteAdvancedSettingWindow.ShowDialog();
        }
        /// <summary>
        /// 服务形象图片的恢复默认
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_ServiceFaceCHSDefaul_Click(object sender, RoutedEventArgs e)
        {
            // Shows the default picture with a "DEF1" tag and records it in NewPicture1, so a
            // later save sees it as the new agent picture.
            BindPicture(Img_ServiceFaceCHS, LCUser.DefaultPageSetting.ChatPicture, "DEF1");
            NewPicture1 = LCUser.DefaultPageSetting.ChatPicture;
            SetChangeStatus(true);
        }
        /// <summary>
        /// 邀请图片的恢复默认
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_InvitePicCHSDefaul_Click(object sender, RoutedEventArgs e)
        {
            // Same as the agent reset, using RequestPicture from the defaults with the "DEF2" tag
            // and NewPicture2.
            BindPicture(Img_InvitePicCHS, LCUser.DefaultPageSetting.RequestPicture, "DEF2");
            NewPicture2 = LCUser.DefaultPageSetting.RequestPicture;
            SetChangeStatus(true);
        }

        /// <summary>
        /// 邀请图片的其他设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_InvitePicCHSOther_Click(object sender, RoutedEventArgs e)
        {
            // Opening the options window does not change the dirty flag here.
            ShowAdvancedSetting_Invite();
        }
        /// <summary>
        /// 对话框背景色选择处理
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">事件参数</param>
        private void Btn_ColorPreview_Click(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// 预览邀请按钮图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_InvitePicCHSPreview_Click(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// 预览服务形象图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_ServiceFaceCHSPreview_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 自动发送邀请语间隔时间发生改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cb_InviteInterval_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An item Tag of "0" turns automatic invitation off, so the invitation time combo is
            // disabled; any other Tag enables it. The cast assumes a ComboBoxItem is selected.
            if (((ComboBoxItem)(Cb_InviteInterval.SelectedItem)).Tag.ToString() == "0")
            {
                Check_Use_Invite(false);
            }
            else
            {
                Check_Use_Invite(true);
            }
            SetChangeStatus(true);
            // Marking the event handled stops the bubbling SelectionChanged from reaching handlers
            // on ancestor elements.
            e.Handled = true;//解决繁简体显示问题
        }
        /// <summary>
        /// 自动发送邀请语时间间隔
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cb_InviteTime_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Any new time selection only marks the page as changed; the value is read from the
            // combo later.
            SetChangeStatus(true);
            e.Handled = true; //解决繁简体显示问题
        }
        /// <summary>
        /// 启用自动欢迎语
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Chk_EnableAutoGreeting_Checked(object sender, RoutedEventArgs e)
        {
            // The greeting boxes become editable again with the text they held before.
            Check_Use_Greeting(true);
            SetChangeStatus(true);
        }
        /// <summary>
        /// 禁用自动欢迎语
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Chk_EnableAutoGreeting_Unchecked(object sender, RoutedEventArgs e)
        {
            // The greeting texts are kept while disabled, so turning greeting back on restores
            // them.
            Check_Use_Greeting(false);
            SetChangeStatus(true);
        }

        /// <summary>
        /// 邀请语或欢迎语发生改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TEXTBOX_TextChanged(object sender, TextChangedEventArgs e)
        {
                // Fires for each edit in any of the six prompt boxes once BindEvent has run, but
                // not while BindData fills them.
                SetChangeStatus(true);
        }
        /// <summary>
        /// 改变语言显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cb_Language_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only one language slot's pair of boxes is shown at a time. Index 0 shows the plain
            // boxes, 1 shows the _CHT boxes, and any other index, including -1, shows the _EN
            // boxes. Hidden boxes keep their text.
            switch (Cb_Language.SelectedIndex)
            {
                case 0:
                    Rtb_InvitePrompt.Visibility = Visibility.Visible;
                    Rtb_InvitePrompt_CHT.Visibility = Visibility.Collapsed;
                    Rtb_InvitePrompt_EN.Visibility = Visibility.Collapsed;
                    Rtb_GreetingPrompt.Visibility = Visibility.Visible;
                    Rtb_GreetingPrompt_CHT.Visibility = Visibility.Collapsed;
                    Rtb_GreetingPrompt_EN.Visibility = Visibility.Collapsed;
                    break;
                case 1:
                    Rtb_InvitePrompt.Visibility = Visibility.Collapsed;
                    Rtb_InvitePrompt_CHT.Visibility = Visibility.Visible;
                    Rtb_InvitePrompt_EN.Visibility = Visibility.Collapsed;
                    Rtb_GreetingPrompt.Visibility = Visibility.Collapsed;
                    Rtb_GreetingPrompt_CHT.Visibility = Visibility.Visible;
                    Rtb_GreetingPrompt_EN.Visibility = Visibility.Collapsed;
                    break;
                default:
                    Rtb_InvitePrompt.Visibility = Visibility.Collapsed;
                    Rtb_InvitePrompt_CHT.Visibility = Visibility.Collapsed;
                    Rtb_InvitePrompt_EN.Visibility = Visibility.Visible;
                    Rtb_GreetingPrompt.Visibility = Visibility.Collapsed;
                    Rtb_GreetingPrompt_CHT.Visibility = Visibility.Collapsed;
                    Rtb_GreetingPrompt_EN.Visibility = Visibility.Visible;
                    break;
            }
            // Handled for the same reason as the other combo handlers, so the selection change
            // does not bubble up to parent pages.
            e.Handled = true; //解决繁简体显示问题
        }

        /// <summary>
        /// 关联图片移入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Img_InvitePicCHS_MouseMove(object sender, MouseEventArgs e)
        {
            // MouseMove fires repeatedly while hovering, and each time it reloads the sample
            // picture from the assembly resource and reopens the popup.
            imgShow1.Width = 565;
            imgShow1.Height = 331; ;
            imgShow1.Source = new BitmapImage(new Uri(@"/LiveChat.UserControls;component/Images/invite.png", UriKind.Relative));
            ImageShowPop.IsOpen = true;
        }
        /// <summary>
        /// 关联图片移除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Img_InvitePicCHS_MouseLeave(object sender, MouseEventArgs e)
        {
            // Closes the shared popup, which both hover previews use.
            ImageShowPop.IsOpen = false;
        }
        /// <summary>
        /// 关联图片移入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Img_ServiceFaceCHS_MouseMove(object sender, MouseEventArgs e)
        {
            // Reuses the same popup image as the invitation preview, with its own size and sample
            // picture.
            imgShow1.Width = 473;
            imgShow1.Height = 399;
            imgShow1.Source = new BitmapImage(new Uri(@"/LiveChat.UserControls;component/Images/server.png", UriKind.Relative));
            ImageShowPop.IsOpen = true;
        }
        /// <summary>
        /// 关联图片移除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Img_ServiceFaceCHS_MouseLeave(object sender, MouseEventArgs e)
        {
            // Closes the popup when the pointer leaves the agent picture.
            ImageShowPop.IsOpen = false;
        }

        /// <summary>
        /// 刷新当前语言
        /// </summary>
        public void RefreshForLanguage()
        {
            //对话盒高级设置
            if (InviteAdvancedSettingWindow != null && PresentationSource.FromVisual((Visual)InviteAdvancedSettingWindow) != null && PresentationSource.FromVisual((Visual)InviteAdvancedSettingWindow).IsDisposed == false)
            {
                ((LCAdminInviteOtherSetting)this.InviteAdvancedSettingWindow.mg).RefreshForLanguage();//设置静态
            }
        }
    }
}
