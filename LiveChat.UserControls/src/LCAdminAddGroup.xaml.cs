/*
 * WPF control for adding or editing one group in the admin area. It loads a group row from the
 * shared LCUser.AdminGroupDataSet into several parts of the form: name and summary boxes for three
 * languages, mail settings, a timeout choice, and two visitor filters (chosen provinces and chosen
 * service tabs). It then validates the input and hands a finished DataRow to the main grid's
 * UpdateGroupRow. The constructors and Init fill the province and service lists before calling
 * BindData, because restoring a saved filter moves items out of those lists. Saving runs
 * ValidateData, then ValidateFilterData, which snapshots the province bitmask and service text
 * into fields, then Add or Edit depending on whether MyDataId is positive. Both filter lists move
 * items by hiding the original and adding a copy, and a separate template window is tied to the
 * Greeting and Sign texts kept here.
 */
using LiveChat.CustomControls;
using LiveChat.Entities;
using LiveChat.ToolKit;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LiveChat.UserControls
{
    /// <summary>
    /// Interaction logic for LCAdminAddGroup.xaml
    /// </summary>
    public partial class LCAdminAddGroup : UserControl
    {
        /// <summary>
        /// Main admin grid that supplies the alert boxes, the language strings, the province table
        /// in LocationChina and UpdateGroupRow, through which every save from this control goes;
        /// both constructors set it before BindProvince reads LocationChina.
        /// </summary>
        public LCAdminMainGrid AdminMainGrid;
        #region 私有变量
        /// <summary>
        /// 是否已判断是否需要重新绑定过控件数据标志
        /// </summary>
        bool isBindControls = false;
        /// <summary>
        /// 是否新对话章
        /// </summary>
        private bool isNew = true;
        /// <summary>
        /// 数据ID
        /// </summary>
        private int MyDataId = -1;
        /// <summary>
        /// 所属的对话框
        /// </summary>
        public LCAdminSubWindow ParentWindow;
        /// <summary>
        /// 自动回复邮件模板窗口
        /// </summary>
        public LCAdminSubWindow EmailTemplateWindow;
        /// <summary>
        /// 分组数据行
        /// </summary>
        public DataRow MyRow;
        /// <summary>
        /// 问候语
        /// </summary>
        public string Greeting = "";
        /// <summary>
        /// 结束语
        /// </summary>
        public string Sign = "";
        /// <summary>
        /// 地区的编码值
        /// </summary>
        private long ProvinceValue = 0L;

        /// <summary>
        /// 页签名称
        /// </summary>
        private string ServiceValue = string.Empty;

        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parentwindow">当前窗口</param>
        /// <param name="adminmg">后台的MainGrid</param>
        public LCAdminAddGroup(LCAdminSubWindow parentwindow, LCAdminMainGrid adminmg)
        {
            #region 初始化多语言
            // Language setup runs before InitializeComponent in both constructors; Init and
            // RefreshForLanguage call it again later on a control that is already built.
            InitLanguage();
            #endregion

            InitializeComponent();

            ParentWindow = parentwindow;
            // The template window is created up front with a fixed 290 by 500 size;
            // ShowEmailTemplateWindow replaces it with a new window of the same size once this one
            // has been closed.
            EmailTemplateWindow = new LCAdminSubWindow(OperationType.AdminEmailTemplate, adminmg);
            EmailTemplateWindow.Height = 290;
            EmailTemplateWindow.Width = 500;


            // With MyDataId at -1, SubmitData takes the Add path, because it only edits when
            // MyDataId is above zero; this constructor makes no BindData call, so the inputs keep
            // their XAML defaults.
            isNew = true;
            MyDataId = -1;
            
            AdminMainGrid = adminmg;
            // The province list must exist before any saved filter is restored, since
            // InitProvinceFilterSetting looks up the items created here by name; the service list
            // is built from all groups in the shared group table.
            BindProvince();
            BindServiceSubject();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parentwindow">当前窗口</param>
        /// <param name="adminmg">后台的MainGrid</param>
        /// <param name="dataId">数据ID</param>
        public LCAdminAddGroup(LCAdminSubWindow parentwindow, LCAdminMainGrid adminmg, int dataId)
        {
            #region 初始化多语言
            InitLanguage();
            #endregion

            InitializeComponent();

            ParentWindow = parentwindow;
            EmailTemplateWindow = new LCAdminSubWindow(OperationType.AdminEmailTemplate, adminmg);
            EmailTemplateWindow.Height = 290;
            EmailTemplateWindow.Width = 500;

            // A positive dataId makes BindData load that row and makes SubmitData call Edit; a
            // zero or negative value makes BindData clear the form and SubmitData call Add.
            isNew = false;
            MyDataId = dataId;

            AdminMainGrid = adminmg;
            BindProvince();
            BindServiceSubject();
            // BindData must come after both Bind calls, because restoring the saved filter moves
            // items out of the lists those calls fill.
            BindData();
        }

        /// <summary>
        /// 为AdminMainGrid界面上调用
        /// </summary>
        /// <param name="dataId">数据ID</param>
        public void Init(int dataId)
        {
            #region 初始化多语言
            // Reuses an existing control for another group. It refreshes the language strings,
            // resets the timeout, language and tab selections to their first entries, rebuilds
            // both filter lists from scratch, and then loads the row for dataId.
            InitLanguage();
            #endregion

            isNew = false;
            MyDataId = dataId;

            Cb_Timeout.SelectedIndex = 0;
            Cb_Language_Group.SelectedIndex = 0;
            TabControl1.SelectedIndex = 0;
            BindProvince();
            BindServiceSubject();
            BindData();
        }

        /// <summary>
        /// 清除输入框
        /// </summary>
        public void ClearInput()
        {
            // Resets every name, summary and mail field, plus the in-memory Greeting and Sign; the
            // province and service list boxes are not touched here and are rebuilt only by
            // BindProvince and BindServiceSubject.
            Tb_GroupName.Text = "";
            Tb_GroupName_CHT.Text = "";
            Tb_GroupName_EN.Text = "";
            Tb_GroupSummary.Text = "";
            Tb_GroupSummary_CHT.Text = "";
            Tb_GroupSummary_EN.Text = "";
            Cb_Timeout.SelectedIndex = 0;
            Cb_Timeout.SelectedIndex = 0;

            Tb_Email.Text = "";

            Tb_UserName.Text = "";
            Tb_Password.Password = "";
            Tb_SMTP.Text = "";
            Tb_Port.Text = "";
            Greeting = "";
            Sign = "";

            // Tb_Service only holds text typed for new tabs; tabs already in Lb_SelectedService
            // stay selected.
            Tb_Service.Text = "";
            Rb_EnableMemberFilter.IsChecked = false;
            Rb_EnableProvinceFilter.IsChecked = false;
        }
        /// <summary>
        /// 绑定数据
        /// </summary>
        private void BindData()
        {
            // Only positive ids load a row; any other id clears the form so the control acts as a
            // blank add form.
            if (MyDataId > 0)
            {
                try
                {
                    // Rows come from the shared LCUser.AdminGroupDataSet, not from a new query, so
                    // the group must already be in its first table; otherwise an alert is shown
                    // and the inputs keep whatever they held before.
                    if (Entities.LCUser.AdminGroupDataSet == null || Entities.LCUser.AdminGroupDataSet.Tables.Count == 0)
                    {
                        AdminMainGrid.ShowAlertBox(ParentWindow, AdminMainGrid.GetDynamicString("A_AddGroup_Ex1"), AdminMainGrid.GetDynamicString("A_AddGroup_Ex2"),
                            AlertType.Shield);
                        return;
                    }
                    // The row filter compares GroupId with a quoted text value, so id 5 gives
                    // GroupId='5'; only the first match is used, and it is kept in MyRow for Edit
                    // to copy later.
                    DataRow[] dataRows = Entities.LCUser.AdminGroupDataSet.Tables[0].Select("GroupId='" + MyDataId.ToString() + "'");
                    if (dataRows == null || dataRows.Length == 0)
                    {
                        AdminMainGrid.ShowAlertBox(ParentWindow, AdminMainGrid.GetDynamicString("A_AddGroup_Ex3"), AdminMainGrid.GetDynamicString("A_AddGroup_Ex4"),
                            AlertType.Shield);
                        return;
                    }
                    MyRow = dataRows[0];
                    // GroupName and GroupMemo each hold all three languages in one string, which
                    // GetLanguageString splits per language; Add and Edit build that string again
                    // with AssembleLanguageString.
                    Tb_GroupName.Text = MyRow["GroupName"].ToString().GetLanguageString(Languages.CN);
                    Tb_GroupName_CHT.Text = MyRow["GroupName"].ToString().GetLanguageString(Languages.TW);
                    Tb_GroupName_EN.Text = MyRow["GroupName"].ToString().GetLanguageString(Languages.EN);
                    Tb_GroupSummary.Text = MyRow["GroupMemo"].ToString().GetLanguageString(Languages.CN);
                    Tb_GroupSummary_CHT.Text = MyRow["GroupMemo"].ToString().GetLanguageString(Languages.TW);
                    Tb_GroupSummary_EN.Text = MyRow["GroupMemo"].ToString().GetLanguageString(Languages.EN);

                    // The timeout is restored by matching each item's Tag text against the stored
                    // value; if no item matches, the current selection is kept.
                    foreach (ComboBoxItem item in Cb_Timeout.Items)
                    {
                        if (item.Tag.ToString() == MyRow["Timeout"].ToString())
                        {
                            item.IsSelected = true;
                            break;
                        }
                    }

                    Tb_Email.Text = MyRow["Email"].ToString();

                    Tb_UserName.Text = MyRow["EmailUserName"].ToString();
                    Tb_Password.Password = MyRow["EmailPassword"].ToString();
                    // SmtpServer stores the host and an optional port as host:port, the form Add,
                    // Edit and TestEmail build. A stored host h with port 25 fills Tb_SMTP with h
                    // and Tb_Port with 25. A value without a colon goes whole into Tb_SMTP and
                    // leaves the port empty, and any further colon-separated parts are dropped.
                    string emaiServer = MyRow["SmtpServer"].ToString();
                    string ip = "";
                    string port = "";
                    if (emaiServer.IndexOf(':') > -1)
                    {
                        string[] smtpArr = emaiServer.Split(new char[] { ':' });
                        if (smtpArr.Length >= 2)
                        {
                            ip = smtpArr[0];
                            port = smtpArr[1];
                        }
                        else
                        {
                            ip = smtpArr[0];
                            port = "";
                        }
                    }
                    else
                    {
                        ip = emaiServer;
                    }
                    Tb_SMTP.Text = ip;
                    Tb_Port.Text = port;
                    // Greeting and Sign are kept in fields rather than in boxes on this control;
                    // ValidateData checks them and Add and Edit write them back as they stand.
                    Greeting = MyRow["Greeting"].ToString();
                    Sign = MyRow["Sign"].ToString();
                    string subject = MyRow["ServiceSubject"].ToString();
                    // VisitorFilter holds the encoded text GetFilterDescription writes, such as
                    // 3,5; InitFilterSetting decodes it after restoring the selected services from
                    // ServiceSubject.
                    string vistorFilter = MyRow["VisitorFilter"].ToString();
                    //初始化对访客过滤的设置
                    InitFilterSetting(subject, vistorFilter);
                }
                catch (Exception ex)
                {
                    // Any error while reading the row is reported with the class name, the method
                    // name and the exception; the form may be left partly filled.
                    AdminMainGrid.ShowAlertBox(ParentWindow, "LCAdminAddGroup", "BindData", AdminMainGrid.GetDynamicString("A_AddGroup_Ex5"), AdminMainGrid.GetDynamicString("A_AddGroup_Ex6"),
                        ex, AlertType.Warning);
                    return;
                }
            }
            else
            {
                ClearInput();
            }
        }

        /// <summary>
        /// 提交操作实现
        /// </summary>
        private void SubmitData()
        {
            // The order matters. The general fields are checked first, and a failure switches to
            // the first tab, where those boxes are. Only then does the filter step run, and that
            // step also captures the ProvinceValue and ServiceValue that Add and Edit store.
            if (ValidateData(true) == false)
            {
                TabControl1.SelectedIndex = 0;
                return;
            }

            //过滤设置校验不通过时切换到第二个页面
            if (ValidateFilterData() == false)
            {
                TabControl1.SelectedIndex = 1;
                return;
            }

            //执行操作
            if (MyDataId > 0)
            {
                // A positive id edits the loaded MyRow; otherwise a new row is built and passed to
                // UpdateGroupRow with id 0.
                Edit();
            }
            else
            {
                Add();
            }

        }

        /// <summary>
        /// 取消操作实现
        /// </summary>
        private void Cancel()
        {
            // Cancel only hides the owning window, so this control and its field values stay alive
            // until Init or BindData refills them on the next use.
            ParentWindow.Hide();
        }

        /// <summary>
        /// 显示邮件模板窗口
        /// </summary>
        private void ShowEmailTemplateWindow()
        {
            // A window that was never shown has no presentation source, and a closed one has a
            // disposed source. In either case a new 290 by 500 window is created and shown
            // modally, without positioning and without Init.
            if (EmailTemplateWindow == null || PresentationSource.FromVisual(EmailTemplateWindow) == null || PresentationSource.FromVisual(EmailTemplateWindow).IsDisposed)
            {
                EmailTemplateWindow = new LCAdminSubWindow(OperationType.AdminEmailTemplate, AdminMainGrid);
                EmailTemplateWindow.Height = 290;
                EmailTemplateWindow.Width = 500;
                EmailTemplateWindow.ShowDialog();
            }
            else
            {
                // A template window that is already on screen is not shown a second time.
                if (EmailTemplateWindow.IsVisible == true)
                {
                    return;
                }
                #region 屏幕跳动
                if (ParentWindow != null)
                {
                    // Centers the window horizontally over ParentWindow using the template's
                    // ActualWidth; Left 100, Width 800 and ActualWidth 500 give Left 250. Vertical
                    // centering uses the main grid's window instead.
                    EmailTemplateWindow.Left = ParentWindow.Left + (ParentWindow.Width - EmailTemplateWindow.ActualWidth) / 2;
                    // Both branches give the same centered Top. A main window Height of 600 and a
                    // template Height of 290 place the Top 155 below the main window's Top; for a
                    // taller template the negative offset is written as a subtraction.
                    if (EmailTemplateWindow.Height < AdminMainGrid.ParentWindow.Height)
                    {
                        EmailTemplateWindow.Top = AdminMainGrid.ParentWindow.Top + (AdminMainGrid.ParentWindow.Height - EmailTemplateWindow.Height) / 2;
                    }
                    else
                    {
                        EmailTemplateWindow.Top = AdminMainGrid.ParentWindow.Top - (EmailTemplateWindow.Height - AdminMainGrid.ParentWindow.Height) / 2;
                    }
                }
                #endregion

                // Init runs on a reused window before ShowDialog, which blocks until the template
                // window closes.
                EmailTemplateWindow.Init();
                EmailTemplateWindow.ShowDialog();
            }
        }


        #endregion
        #region 触发事件
        /// <summary>
        /// 点击确定按钮触发
        /// </summary>
        /// <param name="sender">触发者</param>
        /// <param name="e">事件</param>
        private void Btn_OK_Click(object sender, RoutedEventArgs e)
        {
            // OK runs the full check-and-save path; pressing Enter in the port box does the same.
            SubmitData();
        }
        /// <summary>
        /// 点击取消按钮触发
        /// </summary>
        /// <param name="sender">触发者</param>
        /// <param name="e">事件</param>
        private void Btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            Cancel();
        }

        /// <summary>
        /// 点击自动回复邮件模板按钮触发
        /// </summary>
        /// <param name="sender">触发者</param>
        /// <param name="e">事件</param>
        private void Btn_EmailTemplate_Click(object sender, RoutedEventArgs e)
        {
            ShowEmailTemplateWindow();
        }

        /// <summary>
        /// 点击邮件发送测试按钮触发
        /// </summary>
        /// <param name="sender">触发者</param>
        /// <param name="e">事件</param>
        private void Btn_TestSMTP_Click(object sender, RoutedEventArgs e)
        {
            // The test mail checks only the mail settings, through ValidateData with false, and
            // saves nothing.
            TestEmail();
        }

        /// <summary>
        /// 输入的语言类型改变触发
        /// </summary>
        /// <param name="sender">触发者</param>
        /// <param name="e">事件</param>
        private void Cb_Language_Group_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Changing the input language jumps to the first tab and shows only that language's
            // name and summary boxes; the text in all three languages is kept. ValidateData sets
            // this index itself to reveal the box it is about to focus.
            TabControl1.SelectedIndex = 0;
            switch (Cb_Language_Group.SelectedIndex)
            {
                case 0:     //简体中文
                    Tb_GroupName.Visibility = Visibility.Visible;
                    Tb_GroupName_CHT.Visibility = Visibility.Hidden;
                    Tb_GroupName_EN.Visibility = Visibility.Hidden;
                    Tb_GroupSummary.Visibility = Visibility.Visible;
                    Tb_GroupSummary_CHT.Visibility = Visibility.Hidden;
                    Tb_GroupSummary_EN.Visibility = Visibility.Hidden;
                    break;
                case 1:     //繁体中文
                    Tb_GroupName.Visibility = Visibility.Hidden;
                    Tb_GroupName_CHT.Visibility = Visibility.Visible;
                    Tb_GroupName_EN.Visibility = Visibility.Hidden;
                    Tb_GroupSummary.Visibility = Visibility.Hidden;
                    Tb_GroupSummary_CHT.Visibility = Visibility.Visible;
                    Tb_GroupSummary_EN.Visibility = Visibility.Hidden;
                    break;
                default:     //英语
                    Tb_GroupName.Visibility = Visibility.Hidden;
                    Tb_GroupName_CHT.Visibility = Visibility.Hidden;
                    Tb_GroupName_EN.Visibility = Visibility.Visible;
                    Tb_GroupSummary.Visibility = Visibility.Hidden;
                    Tb_GroupSummary_CHT.Visibility = Visibility.Hidden;
                    Tb_GroupSummary_EN.Visibility = Visibility.Visible;
                    break;
            }
        }

        #endregion
        #region 数据校验操作
        /// <summary>
        /// 过滤设置数据校验
        /// </summary>
        /// <returns>校验通过返回true,否则返回false</returns>
        private bool ValidateFilterData()
        {
            // Always returns true. Its job is to snapshot the current province bitmask and the
            // selected-service text into the fields that Add and Edit save, so SubmitData must
            // call it before either of them.
            this.ProvinceValue = GetProvinceValue();
            this.ServiceValue = GetServiceValue();
            return true;
        }

        /// <summary>
        /// 数据校验
        /// </summary>
        /// <param name="all">若表示全部校验,默认值:true</param>
        /// <returns>校验通过返回true,否则返回false</returns>

        private bool ValidateData(bool all)
        {
            // With all false (the test mail), only the mail block at the end runs. With all true,
            // the names, summaries, mail texts, Greeting and Sign are checked first. Each check
            // shows one alert, moves focus to the failing box (changing the language selector
            // where needed) and returns false at the first failure.
            Regex regex = new Regex(@"^[1-9]\d*$");
            //验证所有数据，包括名称，简介等
            if (all)
            {
                #region 验证内容
                //验证分组名称简体中文
                if (Tb_GroupName.Text.Trim() == "")
                {
                    // The simplified Chinese name must be non-blank after trimming; the other two
                    // names may be empty.
                    AdminMainGrid.ShowAlertBox(ParentWindow, AdminMainGrid.GetDynamicString("A_AddGroup_Ex7"),AdminMainGrid.GetDynamicString("A_AddGroup_Ex8"),
                        AlertType.Shield);
                    if (Tb_GroupName.Text.Trim() == "")
                    {
                        Tb_GroupName.Focus();
                    }
                    return false;
                }
                //验证名称
                if (LiveChat.Entities.CommonClass.ContainInvalidTextForWeb(Tb_GroupName.Text))
                {

                    // ContainInvalidTextForWeb is applied to every free-text field in turn. Only
                    // one language's boxes are visible at a time, so the language selector is
                    // moved to make the failing box visible before it gets focus.
                    AdminMainGrid.ShowAlertBox(ParentWindow, AdminMainGrid.GetDynamicString("A_AddGroup_Ex9"), AdminMainGrid.GetDynamicString("A_AddGroup_Ex10"),
                        AlertType.Shield);
                    Cb_Language_Group.SelectedIndex = 0;
                    Tb_GroupName.Focus();
                    return false;
                }
                //验证繁体名称
                if (LiveChat.Entities.CommonClass.ContainInvalidTextForWeb(Tb_GroupName_CHT.Text))
                {

                    AdminMainGrid.ShowAlertBox(ParentWindow, AdminMainGrid.GetDynamicString("A_AddGroup_Ex9"), AdminMainGrid.GetDynamicString("A_AddGroup_Ex10"),
                        AlertType.Shield);
                    Cb_Language_Group.SelectedIndex = 1;
                    Tb_GroupName_CHT.Focus();
                    return false;
                }
                //验证英文名称
                if (LiveChat.Entities.CommonClass.ContainInvalidTextForWeb(Tb_GroupName_EN.Text))
                {

                    AdminMainGrid.ShowAlertBox(ParentWindow, AdminMainGrid.GetDynamicString("A_AddGroup_Ex9"), AdminMainGrid.GetDynamicString("A_AddGroup_Ex10"),
                        AlertType.Shield);
                    Cb_Language_Group.SelectedIndex = 2;
                    Tb_GroupName_EN.Focus();
                    return false;
                }

                //验证简介
                if (LiveChat.Entities.CommonClass.ContainInvalidTextForWeb(Tb_GroupSummary.Text))
                {

                    AdminMainGrid.ShowAlertBox(ParentWindow, AdminMainGrid.GetDynamicString("A_AddGroup_Ex9"), AdminMainGrid.GetDynamicString("A_AddGroup_Ex10"),
                        AlertType.Shield);
                    Cb_Language_Group.SelectedIndex = 0;
                    Tb_GroupSummary.Focus();
                    return false;
                }
                //验证繁体简介
                if (LiveChat.Entities.CommonClass.ContainInvalidTextForWeb(Tb_GroupSummary_CHT.Text))
                {

                    AdminMainGrid.ShowAlertBox(ParentWindow, AdminMainGrid.GetDynamicString("A_AddGroup_Ex9"), AdminMainGrid.GetDynamicString("A_AddGroup_Ex10"),
                        AlertType.Shield);
                    Cb_Language_Group.SelectedIndex = 1;
                    Tb_GroupSummary_CHT.Focus();
                    return false;
                }
                //验证英文简介
                if (LiveChat.Entities.CommonClass.ContainInvalidTextForWeb(Tb_GroupSummary_EN.Text))
                {

                    AdminMainGrid.ShowAlertBox(ParentWindow, AdminMainGrid.GetDynamicString("A_AddGroup_Ex9"), AdminMainGrid.GetDynamicString("A_AddGroup_Ex10"),
                        AlertType.Shield);
                    Cb_Language_Group.SelectedIndex = 2;
                    Tb_GroupSummary_EN.Focus();
                    return false;
                }

                //验证Email
                if (LiveChat.Entities.CommonClass.ContainInvalidTextForWeb(Tb_Email.Text))
                {

                    // The mail address, user name and password go through the same text check
                    // before the format checks further down.
                    AdminMainGrid.ShowAlertBox(ParentWindow, AdminMainGrid.GetDynamicString("A_AddGroup_Ex9"), AdminMainGrid.GetDynamicString("A_AddGroup_Ex10"),
                        AlertType.Shield);
                    Tb_Email.Focus();
                    return false;
                }
                //验证用户名
                if (LiveChat.Entities.CommonClass.ContainInvalidTextForWeb(Tb_UserName.Text))
                {

                    AdminMainGrid.ShowAlertBox(ParentWindow, AdminMainGrid.GetDynamicString("A_AddGroup_Ex9"), AdminMainGrid.GetDynamicString("A_AddGroup_Ex10"),
                        AlertType.Shield);
                    Tb_UserName.Focus();
                    return false;
                }
                //验证密码
                if (LiveChat.Entities.CommonClass.ContainInvalidTextForWeb(Tb_Password.Password))
                {

                    AdminMainGrid.ShowAlertBox(ParentWindow, AdminMainGrid.GetDynamicString("A_AddGroup_Ex9"), AdminMainGrid.GetDynamicString("A_AddGroup_Ex10"),
                        AlertType.Shield);
                    Tb_Password.Focus();
                    return false;
                }
                //验证问候语
                if (LiveChat.Entities.CommonClass.ContainInvalidTextForWeb(Greeting))
                {

                    AdminMainGrid.ShowAlertBox(ParentWindow, AdminMainGrid.GetDynamicString("A_AddGroup_Ex9"), AdminMainGrid.GetDynamicString("A_AddGroup_Ex10"),
                        AlertType.Shield);
                    // Greeting and Sign have no box here, so a failure opens the template window
                    // modelessly with Show and tries to focus its box through the mg property.
                    // Errors from that cast or from the focus call are ignored, but false is still
                    // returned.
                    if (EmailTemplateWindow != null)
                    {
                        EmailTemplateWindow.Show();
                        try
                        {
                            ((LCAdminEmailTemplate)EmailTemplateWindow.mg).Tb_Greeting.Focus();
                        }
                        catch
                        { }
                    }
                    return false;
                }
                //验证结束语
                if (LiveChat.Entities.CommonClass.ContainInvalidTextForWeb(Sign))
                {

                    AdminMainGrid.ShowAlertBox(ParentWindow, AdminMainGrid.GetDynamicString("A_AddGroup_Ex9"), AdminMainGrid.GetDynamicString("A_AddGroup_Ex10"),
                        AlertType.Shield);
                    if (EmailTemplateWindow != null)
                    {
                        EmailTemplateWindow.Show();
                        try
                        {
                            ((LCAdminEmailTemplate)EmailTemplateWindow.mg).Rtb_Signature.Focus();
                        }
                        catch
                        { }

                    }
                    return false;
                }

                //至少需要一个语言的内容
                if ( Tb_GroupName.Text.Trim() == "" && Tb_GroupName_CHT.Text.Trim() == "" && Tb_GroupName_EN.Text.Trim() == "")
                {
                    Cb_Language_Group.SelectedIndex = 0;
                    Tb_GroupName.Focus();
                    AdminMainGrid.ShowAlertBox(ParentWindow, AdminMainGrid.GetDynamicString("A_DifLangInfo"), AdminMainGrid.GetDynamicString("A_DifLangInfo_EX"),
                        AlertType.Shield);
                    return false;
                }

                //如果组名长度太长
                if ( Tb_GroupName.Text.CheckStrTooLong(100) == true)
                {
                    // CheckStrTooLong limits each name to 100 and each summary to 200, by that
                    // helper's own measure; the language selector again follows the failing box.
                    Cb_Language_Group.SelectedIndex = 0;
                    Tb_GroupName.Focus();
                    AdminMainGrid.ShowAlertBox(ParentWindow, AdminMainGrid.GetDynamicString("A_GroupNameLength"),AdminMainGrid.GetDynamicString("A_GroupNameLength_CN"),
                        AlertType.Shield);
                    return false;
                }

                if ( Tb_GroupName_CHT.Text.CheckStrTooLong(100) == true)
                {
                    Cb_Language_Group.SelectedIndex = 1;
                    Tb_GroupName_CHT.Focus();
                    AdminMainGrid.ShowAlertBox(ParentWindow, AdminMainGrid.GetDynamicString("A_GroupNameLength"), AdminMainGrid.GetDynamicString("A_GroupNameLength_CHT"),
                        AlertType.Shield);
                    return false;
                }
                
                if ( Tb_GroupName_EN.Text.CheckStrTooLong(100) == true)
                {
                    Cb_Language_Group.SelectedIndex = 2;
                    Tb_GroupName_EN.Focus();
                    AdminMainGrid.ShowAlertBox(ParentWindow, AdminMainGrid.GetDynamicString("A_GroupNameLength"), AdminMainGrid.GetDynamicString("A_GroupNameLength_EN"),
                        AlertType.Shield);
                    return false;
                }

                //如果简介长度太长
                if ( Tb_GroupSummary.Text.CheckStrTooLong(200) == true)
                {
                    Cb_Language_Group.SelectedIndex = 0;
                    Tb_GroupSummary.Focus();
                    AdminMainGrid.ShowAlertBox(ParentWindow, AdminMainGrid.GetDynamicString("A_GroupInfoLength"), AdminMainGrid.GetDynamicString("A_GroupInfoLength_CN"),
                        AlertType.Shield);
                    return false;
                }

                if ( Tb_GroupSummary_CHT.Text.CheckStrTooLong(200) == true)
                {
                    Cb_Language_Group.SelectedIndex = 1;
                    Tb_GroupSummary_CHT.Focus();
                    AdminMainGrid.ShowAlertBox(ParentWindow, AdminMainGrid.GetDynamicString("A_GroupInfoLength"), AdminMainGrid.GetDynamicString("A_GroupInfoLength_CHT"),
                        AlertType.Shield);
                    return false;
                }


                if ( Tb_GroupSummary_EN.Text.CheckStrTooLong(200) == true)
                {
                    Cb_Language_Group.SelectedIndex = 2;
                    Tb_GroupSummary_EN.Focus();
                    AdminMainGrid.ShowAlertBox(ParentWindow, AdminMainGrid.GetDynamicString("A_GroupInfoLength"), AdminMainGrid.GetDynamicString("A_GroupInfoLength_EN"),
                        AlertType.Shield);
                    return false;
                }
                #endregion
            }
            // These checks run in both modes: the address, user name, password and SMTP host must
            // all be non-blank after trimming, while the port may be empty.
            if (Tb_Email.Text.Trim() == "" || Tb_UserName.Text.Trim() == "" || Tb_Password.Password.Trim() == "" || Tb_SMTP.Text.Trim() == "")
            {
                AdminMainGrid.ShowAlertBox(ParentWindow, AdminMainGrid.GetDynamicString("A_EmailErr"), AdminMainGrid.GetDynamicString("A_EmailErrSet"),
                    AlertType.Shield);
                Tb_Email.Focus();
                return false;
            }
            // A non-empty port must be a plain positive integer with no sign and no leading zero
            // that also fits an int. For example, 587 passes, 0 and 0587 fail the pattern, and
            // 70000 parses but is above IPEndPoint.MaxPort (65535). A number too large for int
            // fails TryParse and gets the input-format alert rather than the range alert.
            if (Tb_Port.Text.Trim() != "")
            {
                regex = new Regex(@"^[1-9]\d*$");
                int num = 0;
                if (regex.IsMatch(Tb_Port.Text.Trim()) && int.TryParse(Tb_Port.Text.Trim(), out num))
                {
                    if (num < 1 || num > System.Net.IPEndPoint.MaxPort)
                    {
                        AdminMainGrid.ShowAlertBox(ParentWindow, AdminMainGrid.GetDynamicString("A_RangePortErr"), AdminMainGrid.GetDynamicString("A_RangePortSet"),
                            AlertType.Shield);
                        Tb_Port.Focus();
                        return false;
                    }
                }
                else
                {
                    AdminMainGrid.ShowAlertBox(ParentWindow, AdminMainGrid.GetDynamicString("A_PortInputErr"), AdminMainGrid.GetDynamicString("A_PortInputErrSet"),
                        AlertType.Shield);
                    Tb_Port.Focus();
                    return false;
                }
            }
            // The address needs word characters, an @, and at least one dot-separated part after
            // it, so a host name without a dot fails; the untrimmed text is tested, so leading or
            // trailing spaces also fail.
            regex = new Regex(@"^\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$");
            if (!regex.IsMatch(Tb_Email.Text))
            {
                AdminMainGrid.ShowAlertBox(ParentWindow, AdminMainGrid.GetDynamicString("A_EmailInputErr"), AdminMainGrid.GetDynamicString("A_EmailInputErrSet"),
                        AlertType.Shield);
                Tb_Email.Focus();
                return false;
            }
            return true;
        }
        #endregion

        #region 数据操作
        /// <summary>
        /// 添加数据
        /// </summary>
        private void Add()
        {
            try
            {
                // Builds a detached one-row table holding the columns BindData reads plus the id,
                // company, flag and user-count columns, so UpdateGroupRow can read the row by
                // column name; GroupId is left empty.
                DataTable dataTable = new DataTable();
                dataTable.Columns.Add("GroupId", typeof(int));
                dataTable.Columns.Add("GroupName", typeof(string));
                dataTable.Columns.Add("GroupMemo", typeof(string));
                dataTable.Columns.Add("CompanyId", typeof(int));
                dataTable.Columns.Add("Deleted", typeof(bool));
                dataTable.Columns.Add("IsDefault", typeof(bool));
                dataTable.Columns.Add("Timeout", typeof(int));
                dataTable.Columns.Add("Email", typeof(string));
                dataTable.Columns.Add("EmailUserName", typeof(string));
                dataTable.Columns.Add("EmailPassword", typeof(string));
                dataTable.Columns.Add("SmtpServer", typeof(string));
                dataTable.Columns.Add("Greeting", typeof(string));
                dataTable.Columns.Add("Sign", typeof(string));
                dataTable.Columns.Add("ServiceSubject", typeof(string));
                dataTable.Columns.Add("VisitorFilter", typeof(string));
                dataTable.Columns.Add("UserCount", typeof(int));
                MyRow = dataTable.NewRow();
                // A new group belongs to the signed-in company and starts as not deleted and not
                // default, with a user count of zero.
                MyRow["CompanyId"] = LCUser.CompanyId;
                MyRow["GroupName"] = CommonClass.AssembleLanguageString(Tb_GroupName.Text.Trim(), Tb_GroupName_CHT.Text.Trim(), Tb_GroupName_EN.Text.Trim());
                // Line breaks are stripped from each summary before the three languages are
                // joined, so a two-line summary is stored as one line; the names are only trimmed.
                MyRow["GroupMemo"] = CommonClass.AssembleLanguageString(Tb_GroupSummary.Text.Trim().Replace("\r\n", "").Replace("\n", ""), Tb_GroupSummary_CHT.Text.Trim().Replace("\r\n", "").Replace("\n", ""),
                    Tb_GroupSummary_EN.Text.Trim().Replace("\r\n", "").Replace("\n", ""));
                MyRow["Deleted"] = false;
                MyRow["IsDefault"] = false;
                // The timeout falls back to 30 when nothing is selected or when the selected
                // item's Tag does not parse as an int.
                int timeout = 30;
                if (Cb_Timeout.SelectedItem != null)
                {
                    try
                    {
                        timeout = int.Parse(((ComboBoxItem)Cb_Timeout.SelectedItem).Tag.ToString());
                    }
                    catch { }
                }
                MyRow["Timeout"] = timeout;
                // The address is stored as typed while the other mail fields are trimmed;
                // ValidateData has already rejected surrounding spaces in it through its pattern.
                MyRow["Email"] = Tb_Email.Text;
                MyRow["EmailUserName"] = Tb_UserName.Text.Trim();
                MyRow["EmailPassword"] = Tb_Password.Password.Trim();
                // Host and port are joined as host:port only when a port is given, the same form
                // BindData splits again.
                if (Tb_Port.Text.Trim() == "")
                {
                    MyRow["SmtpServer"] = Tb_SMTP.Text.Trim();
                }
                else
                {
                    MyRow["SmtpServer"] = Tb_SMTP.Text.Trim() + ":" + Tb_Port.Text.Trim();
                }
                MyRow["Greeting"] = this.Greeting;
                MyRow["Sign"] = this.Sign;
                // ServiceValue and the province part of VisitorFilter come from the snapshot
                // ValidateFilterData took, while the two filter switches are read from the radio
                // buttons at this moment.
                MyRow["ServiceSubject"] = this.ServiceValue;
                MyRow["VisitorFilter"] = GetFilterDescription();
                MyRow["UserCount"] = 0;
                dataTable.Rows.Add(MyRow);
                // The row goes to the main grid with id 0; Edit passes MyDataId in the same
                // position.
                AdminMainGrid.UpdateGroupRow(0, MyRow);
            }
            catch (Exception ex)
            {
                AdminMainGrid.ShowAlertBox(ParentWindow, "LCAdminAddGroup", "Add", AdminMainGrid.GetDynamicString("A_AddGroupFail"), AdminMainGrid.GetDynamicString("A_AddGroupErr"),
                    ex, AlertType.Warning);
            }
        }


        /// <summary>
        /// 修改数据
        /// </summary>
        private void Edit()
        {
            try
            {
                // Edit starts from a copy of the loaded row. NewRow on MyRow's table gives a
                // detached row with the same columns, and copying ItemArray carries over every
                // column this form does not set. MyRow itself is not changed here.
                DataRow dr = MyRow.Table.NewRow();
                dr.ItemArray = MyRow.ItemArray;
                dr["GroupName"] = CommonClass.AssembleLanguageString(Tb_GroupName.Text.Trim(), Tb_GroupName_CHT.Text.Trim(), Tb_GroupName_EN.Text.Trim());
                dr["GroupMemo"] = CommonClass.AssembleLanguageString(Tb_GroupSummary.Text.Trim().Replace("\r\n", "").Replace("\n", ""), Tb_GroupSummary_CHT.Text.Trim().Replace("\r\n", "").Replace("\n", ""),
                    Tb_GroupSummary_EN.Text.Trim().Replace("\r\n", "").Replace("\n", ""));
                // Deleted is reset to false on every edit, while the columns not set below keep
                // the values copied from MyRow.
                dr["Deleted"] = false;
                int timeout = 30;
                if (Cb_Timeout.SelectedItem != null)
                {
                    try
                    {
                        timeout = int.Parse(((ComboBoxItem)Cb_Timeout.SelectedItem).Tag.ToString());
                    }
                    catch { }
                }
                dr["Timeout"] = timeout;
                dr["Email"] = Tb_Email.Text;
                dr["EmailUserName"] = Tb_UserName.Text.Trim();
                dr["EmailPassword"] = Tb_Password.Password.Trim();
                if (Tb_Port.Text.Trim() == "")
                {
                    dr["SmtpServer"] = Tb_SMTP.Text.Trim();
                }
                else
                {
                    dr["SmtpServer"] = Tb_SMTP.Text.Trim() + ":" + Tb_Port.Text.Trim();
                }
                dr["Greeting"] = this.Greeting;
                dr["Sign"] = this.Sign;
                dr["ServiceSubject"] = this.ServiceValue;
                dr["VisitorFilter"] = GetFilterDescription();
                // The edited copy goes to the main grid together with MyDataId, which is the id
                // BindData used to find MyRow.
                AdminMainGrid.UpdateGroupRow(MyDataId, dr);
            }
            catch (Exception ex)
            {
                AdminMainGrid.ShowAlertBox(ParentWindow, "LCAdminAddGroup", "Add", AdminMainGrid.GetDynamicString("A_UpdateGroupFail"), AdminMainGrid.GetDynamicString("A_UpdateGroupErr"),
                    ex, AlertType.Warning);
            }
        }

        /// <summary>
        /// 发送测试邮件
        /// </summary>
        private void TestEmail()
        {
            // Only the mail block of ValidateData runs here; on failure the first tab, which holds
            // those boxes, is shown.
            if (ValidateData(false) == false)
            {
                TabControl1.SelectedIndex = 0;
                return;
            }
            // Host and port are joined the same way Add and Edit store them, so the test uses
            // exactly the value that would be saved.
            string smtp;
            if (Tb_Port.Text.Trim() == "")
            {
                smtp = Tb_SMTP.Text.Trim();
            }
            else
            {
                smtp = Tb_SMTP.Text.Trim() + ":" + Tb_Port.Text.Trim();
            }
            // The test message is sent from and to the configured address, with the configured
            // user name and password and with a subject and body taken from the language strings.
            Mail testMailObj = new Mail(smtp, Tb_UserName.Text.Trim(), Tb_Password.Password.Trim(), Tb_Email.Text.Trim(), new string[] { Tb_Email.Text.Trim() }, AdminMainGrid.GetDynamicString("A_EmailTitleTest"), AdminMainGrid.GetDynamicString("A_EmailTitleTestInfo"));
            try
            {
                // Any exception raised while sending is shown as a warning that includes the
                // exception; a successful send shows an information box.
                MailPoster mailPoster = new MailPoster();
                mailPoster.Send(testMailObj);
                AdminMainGrid.ShowAlertBox(ParentWindow, AdminMainGrid.GetDynamicString("A_EmailSendSuccess"), AdminMainGrid.GetDynamicString("A_EmailSendSuccessYes"),
                         AlertType.Information);
            }
            catch (Exception ex)
            {
                AdminMainGrid.ShowAlertBox(ParentWindow, "LCAdminAddGroup", "TestEmail", AdminMainGrid.GetDynamicString("A_EmailSendFail"), AdminMainGrid.GetDynamicString("A_EmailSendFailInfo"),
                    ex, AlertType.Warning);
            }
        }
        #endregion
        #region 对话分组访客过滤
        /// <summary>
        /// 获取设置的过滤描述编码
        /// </summary>
        /// <returns></returns>
        private string GetFilterDescription()
        {
            // The VisitorFilter text has the form mode,provinces. Bit 1 of mode is the province
            // switch, bit 2 is the member switch, and provinces is the ProvinceValue bitmask. Both
            // switches on with the first and third province chosen gives 3,5; no switches and no
            // provinces gives 0,0.
            string fileterEncrypt = "" ;
            int enableType = 0;

            if (this.Rb_EnableProvinceFilter.IsChecked == true)
                enableType++;

            if (this.Rb_EnableMemberFilter.IsChecked == true)
                enableType += 2;

            fileterEncrypt = enableType.ToString() + "," + this.ProvinceValue;

            
            return fileterEncrypt;
        }
        /// <summary>
        /// 设置初始设置情况
        /// 若设置过滤后,修改设置再进入
        /// 无法记录上次的情况
        /// </summary>
        /// <param name="subject"></param>
        /// <param name="filter"></param>
        private void InitFilterSetting(string subject,string filter)
        {
            // Services are restored first, even when filter is empty; an empty filter turns both
            // switches off and leaves the province list as BindProvince built it.
            InitService(subject);
            if (string.IsNullOrEmpty(filter))
            {
                Rb_EnableMemberFilter.IsChecked = false;
                Rb_EnableProvinceFilter.IsChecked = false;
                return;
            }
            // Empty parts are dropped, so a stored value such as 3 followed by a comma with
            // nothing after it has one part, and the method returns without touching the switches
            // or the provinces.
            string[] filterArr = filter.Split(new char[]{','},StringSplitOptions.RemoveEmptyEntries);
            if (filterArr != null)
            {
                if (filterArr.Length < 2)
                    return;
                int enableType = 0;
                // Decodes the mode bits written by GetFilterDescription: 3 turns both switches on,
                // 1 only the province switch, 2 only the member switch. A mode that does not parse
                // leaves the switches as they are, but the province part is still applied.
                if (int.TryParse(filterArr[0],out enableType))
                {
                    Rb_EnableProvinceFilter.IsChecked = (((enableType & 1) != 0)) ;
                    Rb_EnableMemberFilter.IsChecked = ((enableType & 2) != 0);
                }
                InitProvinceFilterSetting(filterArr[1]);
            }
        }
        /// <summary>
        /// 设置页签
        /// </summary>
        /// <param name="services"></param>
        private void InitService(string services)
        {
            // Clears the selected list, then adds each stored name again. Commas, semicolons and
            // spaces all separate names here, while GetServiceValue joins with commas only. A
            // repeated name raises the already-selected alert from AddSelectedService.
            this.Lb_SelectedService.Items.Clear();
            if (string.IsNullOrEmpty(services))
                return;
            string[] serviceArr = services.Split(new char[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (serviceArr != null && serviceArr.Length > 0)
            {
                foreach (string s in serviceArr)
                {
                    AddSelectedService(s, false);
                }
            }
        }
        /// <summary>
        /// 设置地区
        /// </summary>
        /// <param name="p_value"></param>
        private void InitProvinceFilterSetting(string p_value)
        {
            // Blank or non-numeric province values are ignored and leave the filter list empty.
            if(string.IsNullOrEmpty (p_value))
                return ;
            long num = 0 ;
            if(!long.TryParse (p_value,out num))
                return ;
            // Walks the LocationChina keys in the same order BindProvince used, so key number n
            // maps to bit 2^n and to the item whose name is Province_ followed by that value. For
            // example, 5 selects the items named Province_1 and Province_4. This only matches
            // while the key order stays the same between the two walks.
            if (this.AdminMainGrid.LocationChina != null)
            {
                int index = 0;
                long power;
                string aName;
                foreach (string province in this.AdminMainGrid.LocationChina.Keys)
                {
                    power = (Int64)(Math.Pow(2, index));
                    if ((num & power) != 0)
                    {
                        aName = string.Format("Province_{0}",power);
                        SelectProvinceByName(aName);
                    }
                    index++;
                }
            }
        }
        #endregion
        #region 地区过滤
        /// <summary>
        /// 绑定地区
        /// </summary>
        private void BindProvince()
        {
            try
            {
                // Both province lists are emptied, so any chosen filter provinces are dropped;
                // when BindData runs afterwards it refills them from the stored row.
                this.Lb_AllProvince.Items.Clear();
                this.Lb_FilterProvince.Items.Clear();
                if (this.AdminMainGrid.LocationChina != null)
                {
                    int index = 0;
                    long power;
                    ListBoxItem item;
                    foreach (string province in this.AdminMainGrid.LocationChina.Keys)
                    {
                        // Each key gets the next power of two as its Tag and in its Name
                        // (Province_1, Province_2, Province_4, and so on), so every set of chosen
                        // provinces sums to a distinct long as long as the position stays below
                        // 63. Content is the key passed through GetLanguageStringSimple for
                        // display.
                        power = (long)(Math.Pow(2, index));
                        item = new ListBoxItem();
                        item.Name = string.Format ("Province_{0}",power);
                        item.Tag = power;
                        item.Content = LCUser.GetLanguageStringSimple (province);
                        this.Lb_AllProvince.Items.Add(item);
                        index++;
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged; the lists keep whatever items had been added before
                // the error.
                UserErrorLog.Log(ex, "BindProvince");
            }
        }
        /// <summary>
        /// 返回选择的地区
        /// </summary>
        /// <returns></returns>
        private long GetProvinceValue()
        {
            // Adds up the Tag of every item in the filter list. Each province owns one power of
            // two, so the sum is the bitmask; tags 1 and 4 give 5. An item whose Tag does not
            // parse as a long adds nothing.
            long value = 0 ;
            long temp = 0 ;
            foreach (ListBoxItem aItem in this.Lb_FilterProvince.Items)
            {
                temp = 0 ;
                if (long.TryParse(aItem.Tag.ToString(), out temp))
                {
                    value += temp;
                }
            }
            return value;
        }
        /// <summary>
        /// 选取项时触发
        /// </summary>
        /// <param name="sender">触发者</param>
        /// <param name="e"></param>
        private void Lb_AllProvince_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-clicking either list moves the selected province to the other list, the same
            // as the add and remove buttons do.
            MoveProvince(true);
        }

        private void Lb_FilterProvince_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            MoveProvince(false);
        }

        /// <summary>
        /// 触发
        /// </summary>
        /// <param name="sender">触发者</param>
        /// <param name="e">触发事件</param>
        private void Bt_AddProvince_Click(object sender, RoutedEventArgs e)
        {
            MoveProvince(true);
        }

        private void Bt_RemoveProvince_Click(object sender, RoutedEventArgs e)
        {
            MoveProvince(false);
        }

        /// <summary>
        /// 移动选择项
        /// </summary>
        /// <param name="add"><c>true</c> :
        /// 从 <see cref="Lb_AllProvince"/> 到 <see cref="Lb_FilterProvince"/> 
        /// <c>false</c>: 反之</param>
        private void MoveProvince(bool add)
        {
            // The move is queued at ContextIdle instead of running inline, so it runs after
            // pending input and layout work and reads SelectedItem once the triggering click has
            // been processed.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle,
                            (ThreadStart)delegate
                            {
                                if (add)
                                {
                                    // Adding hides the source item with Collapsed instead of
                                    // removing it, so the item BindProvince created stays in
                                    // Lb_AllProvince for SelectItemFormAllProvinceByName to find
                                    // later; a copy with the same Name, Tag and Content goes into
                                    // the filter list.
                                    ListBoxItem item = Lb_AllProvince.SelectedItem as ListBoxItem;
                                    if (item != null)
                                    {
                                        item.Visibility = Visibility.Collapsed;
                                        item.IsSelected = false;
                                        AddProvinceItem(item.Name,item.Tag ,item.Content );
                                    }
                                }
                                
                                else
                                {
                                    // Removing deletes the copy from the filter list, then finds
                                    // the hidden original by its Name, shows and selects it again,
                                    // and scrolls to it if it is not on screen.
                                    ListBoxItem item = Lb_FilterProvince.SelectedItem as ListBoxItem;
                                    string name = "";
                                    if (item != null)
                                    {
                                        name = item.Name ;
                                        Lb_FilterProvince.Items.Remove(item);
                                    }
                                    if (name != "")
                                    {
                                        ListBoxItem aItem = this.SelectItemFormAllProvinceByName(name);
                                        if (aItem != null)
                                        {
                                            aItem.Visibility = Visibility.Visible;
                                            aItem.FontWeight = FontWeights.Normal;
                                            aItem.IsSelected = true;
                                            if (!aItem.IsVisible)
                                                Lb_AllProvince.ScrollIntoView(aItem);
                                        }
                                    }
                                }
                            });
        }
        /// <summary>
        /// 设置地区
        /// </summary>
        /// <param name="name">地址代码</param>
        private void SelectProvinceByName(string name)
        {
            try
            {
                
                // Used when a saved filter is restored. It does the same hide-and-copy step as the
                // add branch of MoveProvince, but immediately rather than queued, and it does
                // nothing when no item has the given name.
                ListBoxItem item = SelectItemFormAllProvinceByName(name);
                if (item != null)
                {
                    item.Visibility = Visibility.Collapsed;
                    item.IsSelected = false;
                    AddProvinceItem(item.Name, item.Tag, item.Content);
                }
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "SelectProvinceByName");
            }
        }

        /// <summary>
        /// 添加地区
        /// </summary>
        /// <param name="name">名称</param>
        /// <param name="tag">编码值</param>
        /// <param name="content">内容</param>
        private void AddProvinceItem(string name, object tag, object content) 
        {
            try
            {
                // The copy is selected when inserted and scrolled into view if it is not yet
                // visible; its Tag is what GetProvinceValue sums.
                ListBoxItem item = new ListBoxItem();
                item.FontWeight = FontWeights.Normal;
                item.Name = name;
                item.Tag = tag;
                item.Content = content;
                item.IsSelected = true;
                this.Lb_FilterProvince.Items.Add(item);
                if (!item.IsVisible)
                    this.Lb_FilterProvince.ScrollIntoView(item);
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "AddProvinceItem");
            }
        }

        /// <summary>
        /// 根据名称查找地区选择项
        /// </summary>
        /// <param name="name">名称</param>
        private ListBoxItem SelectItemFormAllProvinceByName(string name)
        {
            // Returns the first item in Lb_AllProvince whose Name matches, whether hidden or not,
            // or null when the list is empty or nothing matches.
            if (Lb_AllProvince != null && Lb_AllProvince.Items != null && Lb_AllProvince.Items.Count > 0)
            {
                foreach (ListBoxItem item in Lb_AllProvince.Items)
                {
                    if (item.Name == name )
                        return item;
                }
            }
            return null;
        }
        #endregion

        #region 页签过滤
        /// <summary>
        /// 获取页签过滤字符串
        /// </summary>
        /// <returns></returns>
        private string GetServiceValue()
        {
            // Joins the Content of every selected service with commas and drops the final comma,
            // so A and B give A,B and an empty list gives an empty string; this is the
            // ServiceSubject value that gets saved.
            string str = string.Empty;
            foreach (ListBoxItem item in this.Lb_SelectedService.Items)
            {
                str += item.Content.ToString() + ",";
            }
            if (str.Length > 0)
            {
                str = str.Substring(0, str.Length - 1);
            }
            return str;
        }

        /// <summary>
        /// 绑定页签
        /// </summary>
        private void BindServiceSubject()
        {
            // Offers every service name already used by any group in the shared group table; the
            // selected list starts empty, and BindData fills it from the row.
            List<string> list = GetAllService();
            Lb_AllService.Items.Clear();
            Lb_SelectedService.Items.Clear();
            if (list != null && list.Count > 0)
            {
                ListBoxItem item;
                foreach (string s in list)
                {
                    item = new ListBoxItem();
                    item.Content = s;
                    Lb_AllService.Items.Add(item);
                }
            }
        }

        /// <summary>
        /// 获取全部页签信息
        /// </summary>
        /// <returns></returns>
        private List<string> GetAllService()
        {
            List<string> result = new List<string>();
            // Splits each group's ServiceSubject on commas only and keeps each name once, in the
            // order first seen, so rows A,B and B,C give A, B, C. A missing or empty table gives
            // an empty list.
            if (LCUser.AdminGroupDataSet != null && LCUser.AdminGroupDataSet.Tables.Count > 0 && LCUser.AdminGroupDataSet.Tables[0].Rows.Count > 0)
            {
                string serviceString;
                string[] serviceArray;
                foreach (DataRow dataRow in LCUser.AdminGroupDataSet.Tables[0].Rows)
                {
                    serviceString = Convert.ToString(dataRow["ServiceSubject"]);
                    if (!string.IsNullOrEmpty(serviceString))
                    {
                        serviceArray = serviceString.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (string s in serviceArray)
                        {
                            if (!result.Contains(s))
                            {
                                result.Add(s);
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 选取页签
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Lb_AllService_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-clicking either service list moves the selected entry to the other list, the
            // same as the add and remove buttons do.
            MoveService(true);
        }

        private void Lb_SelectedService_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            MoveService(false);
        }

        /// <summary>
        /// 添加页签
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Bt_AddService_Click(object sender, RoutedEventArgs e)
        {
            MoveService(true);
        }

        private void Bt_RemoveService_Click(object sender, RoutedEventArgs e)
        {
            MoveService(false);
        }

        private void Tb_AddService_Click(object sender, RoutedEventArgs e)
        {
            // This button adds the services typed into Tb_Service rather than moving an existing
            // entry.
            AddService();
        }
        /// <summary>
        /// 增加页签内容
        /// </summary>
        private void AddService()
        {
            // Blank input is rejected. Otherwise the text is split on commas, semicolons and
            // spaces and each part is checked on its own, so one entry can add several services.
            if (Tb_Service.Text.Trim() == "")
            {
                AdminMainGrid.ShowAlertBox(ParentWindow, AdminMainGrid.GetDynamicString("A_NewTitleInput"), AdminMainGrid.GetDynamicString("A_NewTitleInput"),
                    AlertType.Shield);
                Tb_Service.Focus();
                return;
            }
            string[] testArray = Tb_Service.Text.Trim().Split(new char[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (testArray == null || testArray.Length == 0)
            {
                AdminMainGrid.ShowAlertBox(ParentWindow, AdminMainGrid.GetDynamicString("A_TitleNull"), AdminMainGrid.GetDynamicString("A_TitleNull"),
                    AlertType.Shield);
                Tb_Service.Focus();
                return;
            }
            // Each part must match the LCRegex.ConventionalString pattern and pass CheckStrTooLong
            // with a limit of 30. Parts that fail the pattern collect in strnew, parts that are
            // too long collect in strnotChinese, and every other part is added at once. A mixed
            // entry therefore adds its good parts and reports the rest in one alert.
            string pattern = LCRegex.ConventionalString;
            string strnew = "";
            string strnotChinese = "";
            foreach (string s in testArray)
            {
                if (!Regex.IsMatch(s, pattern))
                {
                    strnew += s + "\r\n";
                }
                else if (CommonClass.CheckStrTooLong(s, 30))
                {
                    strnotChinese += s + "\r\n";
                }
                else
                {
                    AddSelectedService(s, false);
                }
            }
            if (strnew.Trim() != "" || strnotChinese.Trim() != "")
            {
                AdminMainGrid.ShowAlertBox(ParentWindow, GetDynamicString("Error_InvalidService"),
                    GetDynamicString("Error_InvalidService_Desc") + (strnew.Trim() != "" ? GetDynamicString("Error_InvalidService_Desc2") + strnew : "") + (strnotChinese.Trim() != "" ? GetDynamicString("Error_InvalidService_Desc3") + strnotChinese : ""),
                    AlertType.Shield);
            }
            // After any non-blank entry the box is cleared and refocused, even when some parts
            // were rejected.
            Tb_Service.Text = "";
            Tb_Service.Focus();
        }
        /// <summary>
        /// 添加已选页签
        /// </summary>
        /// <param name="content"></param>
        /// <param name="setselect"></param>
        private void AddSelectedService(object content, bool setselect)
        {
            try
            {
                // A name already in the selected list only raises an alert and is not added twice;
                // names are compared by their Content text.
                foreach (ListBoxItem item in Lb_SelectedService.Items)
                {
                    if (item.Content.ToString() == content.ToString())
                    {
                        AdminMainGrid.ShowAlertBox(ParentWindow, AdminMainGrid.GetDynamicString("A_TitleHas"), string.Format(AdminMainGrid.GetDynamicString("A_AddTitleHas"), content.ToString()),
                            AlertType.Shield);
                        return;
                    }
                }
                // Every entry in the full list with the same text is hidden, so it cannot be
                // picked again while it is selected.
                foreach (ListBoxItem item in Lb_AllService.Items)
                {
                    if (item.Content.ToString() == content.ToString())
                    {
                        item.Visibility = Visibility.Collapsed;
                        item.IsSelected = false;
                    }
                }

                // The new item is selected when added; it is scrolled into view only when
                // setselect is true, which only MoveService passes.
                ListBoxItem itemNew = new ListBoxItem();
                itemNew.FontWeight = FontWeights.Normal;
                itemNew.Content = content;
                itemNew.IsSelected = true;
                this.Lb_SelectedService.Items.Add(itemNew);
                //列表框滚动到对应的位置，并且需要显示
                if (setselect && !itemNew.IsVisible)
                    this.Lb_SelectedService.ScrollIntoView(itemNew);
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "AddSelectedService");
            }
        }

        /// <summary>
        /// 移动页签
        /// </summary>
        /// <param name="add"></param>
        private void MoveService(bool add)
        {
            // Queued at ContextIdle like MoveProvince, so the move reads the list's SelectedItem
            // after the triggering input has been handled.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle,
                            (ThreadStart)delegate
                            {
                                if (add)
                                {
                                    // Adding hides the source item and adds a selected copy
                                    // through AddSelectedService, which also hides any other entry
                                    // with the same text.
                                    ListBoxItem item = Lb_AllService.SelectedItem as ListBoxItem;
                                    if (item != null)
                                    {
                                        item.Visibility = Visibility.Collapsed;
                                        item.IsSelected = false;
                                        AddSelectedService(item.Content, true);
                                    }
                                }
                                else
                                {
                                    // Removing looks for an entry with the same text in the full
                                    // list. A service with no such entry, such as one typed into
                                    // Tb_Service, would be lost entirely, so the user must first
                                    // confirm with Yes; any other answer leaves both lists
                                    // unchanged.
                                    ListBoxItem item = Lb_SelectedService.SelectedItem as ListBoxItem;
                                    string content = "";
                                    if (item != null)
                                    {
                                        content = item.Content.ToString();
                                    }
                                    ListBoxItem dItem = null;
                                    if (content != "")
                                    {
                                        foreach (ListBoxItem aItem in Lb_AllService.Items)
                                        {
                                            if (aItem.Content.ToString() == content)
                                            {
                                                dItem = aItem;
                                                break;
                                            }
                                        }

                                    }
                                    //如果是从已选择页签删除的页签后在页签表中是未出现的
                                    //这个时候需要提醒用户
                                    if (item != null && dItem == null)
                                    {
                                        if (AdminMainGrid.ShowConfirmBox(this.ParentWindow,
                                        GetDynamicString("Confirm_DeleteService"), GetDynamicString("Confirm_DeleteService"),
                                            TaskDialogIcon.ShieldQuestion, TaskDialogButton.YesNo) != TaskDialogResult.Yes)
                                            return;
                                    }
                                    if (item != null)
                                    {
                                        Lb_SelectedService.Items.Remove(item);
                                    }
                                    // The matching entry in the full list is shown and selected
                                    // again so it can be added back.
                                    if (dItem != null)
                                    {
                                        dItem.Visibility = Visibility.Visible;
                                        dItem.FontWeight = FontWeights.Normal;
                                        dItem.IsSelected = true;
                                        if (!dItem.IsVisible)
                                            Lb_AllService.ScrollIntoView(dItem);
                                    }
                                }
                            });
        }
        #endregion
        #region 实现控件自身接口
        /// <summary>
        /// 刷新多语言
        /// </summary>
        public void RefreshForLanguage()
        {
            // Reapplies the language strings, rebuilds the province list so its Content is in the
            // new language, then reloads the row; BindData restores the chosen provinces but also
            // replaces any unsaved edits with the stored values.
            InitLanguage();
            BindProvince();
            BindData();
        }
        /// <summary>
        /// 初始化窗口中的所有控件的多语言
        /// </summary>
        public void InitLanguage()
        {
            LCUserLanguage.InitLanguageBySetting(this);
        }
        /// <summary>
        /// 获取界面上控件以及返回信息数据的多语言
        /// </summary>
        /// <param name="key">多语言key</param>
        /// <returns>返回信息</returns>
        public string GetDynamicString(string key)
        {
            // AddService and MoveService read their alert texts through this method; the other
            // messages use AdminMainGrid.GetDynamicString.
            return LCUserLanguage.GetDynamicString(key);
        }

        /// <summary>
        /// 端口KeyUp的事件输出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Tb_Port_KeyUp(object sender, KeyEventArgs e)
        {
            // Pressing Enter in the port box submits the whole form, running the same validation
            // and save as the OK button.
            if (e.Key == Key.Return)
            {
                SubmitData();
            }
        }
        /// <summary>
        /// 已选页签文本框回车
        /// </summary>
        /// <param name="sender">触发者</param>
        /// <param name="e">事件</param>
        private void Tb_Service_KeyUp(object sender, KeyEventArgs e)
        {
            // Pressing Enter in the service box adds the typed services, the same as the add
            // button.
            if (e.Key == Key.Return)
            {
                AddService();
            }
        }
        #endregion



    }
}
