/*
 * Loads visitor settings from LCUser into checkboxes, a duration combo box and two wrap panels of
 * removable labels, then tracks whether the admin has edited any of them. Init decodes bit flags
 * into checkboxes and selects the combo item whose Tag equals the stored blacklist timeout. It
 * then rebuilds the keyword and IP labels from LCUser's lists and clears the changed flag. Every
 * later toggle, selection, add or remove calls SetChangeStatus(true), which forwards the flag to
 * AdminMainGrid.SystemSetting so the parent screen can show unsaved state. AdminMainGrid supplies
 * alerts and localized text, so it must be assigned before the add buttons are used.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Text.RegularExpressions;
using LiveChat.Entities;

namespace LiveChat.UserControls
{
    public partial class LCAdminVisitorSetting : UserControl
    {
        /// <summary>
        /// 禁用关键字数
        /// </summary>
        public int keywordcount = 0;
        /// <summary>
        /// 禁用IP数
        /// </summary>
        public int ipcount = 0;
        /// <summary>
        /// 设置是否更改
        /// </summary>
        private bool m_settingChanged;

        /// <summary>
        /// 后台主界面
        /// </summary>
        public LCAdminMainGrid AdminMainGrid;

        /// <summary>
        /// 设置是否更改
        /// </summary>
        public bool SettingChanged
        {
            // Returns only the local flag; the parent's state is pushed by the setter, not read
            // back here.
            get { return m_settingChanged; }
            set 
            { 
                m_settingChanged = value;
                // Assigning the property both stores the value and notifies the parent screen
                // through SetChangeStatus.
                SetChangeStatus(value);
            }
        }



        public LCAdminVisitorSetting()
        {
            // Named controls exist only after InitializeComponent, so it must run before Init
            // reads or writes them.
            InitializeComponent();
            Init();
            // Handlers are attached after Init, so the IsChecked assignments made during
            // construction raise no change events.
            BindEvent();
        }
        /// <summary>
        /// 设置更改状态
        /// </summary>
        /// <param name="ischange"></param>
        private void SetChangeStatus(bool ischange)
        {
            m_settingChanged = ischange;

            try
            {
                // AdminMainGrid is still null while the constructor runs Init, so this guard skips
                // forwarding at that point.
                if (AdminMainGrid != null && AdminMainGrid.SystemSetting != null)
                {
                    AdminMainGrid.SystemSetting.SetChangeStatus(ischange);
                }
            }
            catch (Exception ex)
            {
                // A failure in the parent is logged under the tag "Init" and swallowed, so the
                // local flag keeps the new value.
                UserErrorLog.Log(ex, "Init");
            }
        }
        /// <summary>
        /// 初始化方法
        /// </summary>
        public void Init()
        {
            // Clearing both input boxes discards any text typed but not yet added.
            Tb_KeyWords.Text = "";
            Tb_IP.Text = "";
            if (LCUser.Setting != null)
            {
                // A null value counts as 0. Example: 5 = 1|4 checks name and telephone and
                // unchecks the other three.
                int info = LCUser.Setting.VisitorInfomation ?? 0;
                Chk_VisitorName.IsChecked = (info & (int)CustomControls.EnumVisitorInfomation.VisitorName) != 0;
                Chk_VisitorEmail.IsChecked = (info & (int)CustomControls.EnumVisitorInfomation.VisitorEmail) != 0;
                Chk_Telephone.IsChecked = (info & (int)CustomControls.EnumVisitorInfomation.VisitorTelephone) != 0;
                Chk_CompanyName.IsChecked = (info & (int)CustomControls.EnumVisitorInfomation.VisitorCopany) != 0;
                Chk_QQ.IsChecked = (info & (int)CustomControls.EnumVisitorInfomation.VisitorQQ) != 0;
            }


            // RequiredOMExp is numeric text, and an empty string means 0. Example: "3" = 1|2
            // checks both the telephone and member-number boxes.
            int result = LCUser.PageSetting.RequiredOMExp == "" ? 0 : int.Parse(LCUser.PageSetting.RequiredOMExp.ToString());
            chk_Tel.IsChecked = (result & 1) != 0;
            chk_MenberNum.IsChecked = (result & 2) != 0;




            // Bits 1, 2, 4 and 8 map to vibrate, FAQ robot, comment and group selection. Example:
            // 10 = 2|8 checks the FAQ robot and group selection.
            int functions = LCUser.Setting != null ? (LCUser.Setting.VisitorFunctions ?? 0) : 0;
            Chk_VisitorVibrate.IsChecked = (functions & 1) != 0;
            Chk_VisitorFAQRobot.IsChecked = (functions & 2) != 0;
            Chk_VisitorComment.IsChecked = (functions & 4) != 0;
            Chk_VisitorSelectGroup.IsChecked = (functions & 8) != 0;

            // Detached so that selecting the stored item does not mark the settings as changed; it
            // is reattached once the loop ends.
            Cb_BlackListDuration.SelectionChanged -= Cb_BlackListDuration_SelectionChanged;
            if (LCUser.Setting != null)
            {
                // The timeout is matched as text against each item's Tag ("1", "7", "30", "0").
                // Example: 30 selects the 30-day item. If no Tag matches, the current selection is
                // left as it is.
                string timeout = LCUser.Setting.BlacklistTimeout.Value.ToString();
                foreach (ComboBoxItem cbi in Cb_BlackListDuration.Items)
                {
                    if (cbi.Tag.ToString() == timeout)
                    {
                        Cb_BlackListDuration.SelectedItem = cbi;
                        break;
                    }
                }
            }
            Cb_BlackListDuration.SelectionChanged += Cb_BlackListDuration_SelectionChanged;

            // Clearing the panel and resetting the counter before rebinding keeps repeated Init
            // calls from duplicating labels.
            SP_Keywords.Children.Clear();
            keywordcount = 0;
            BindRejecterWords();

            SP_RejectedIPs.Children.Clear();
            ipcount = 0;
            BindRejectedIPs();

            // Runs last so that any checkbox events raised by reloading in a later Init call are
            // overridden and the screen starts unchanged.
            SetChangeStatus(false);
        }

        /// <summary>
        /// 绑定禁用关键字
        /// </summary>
        private void BindRejecterWords()
        {
            // Each stored word becomes a Label drawn with LabelControlTemplate1, whose remove icon
            // is wired to Image_MouseLeftButtonUp.
            if (LCUser.RejectedWords != null && LCUser.RejectedWords.Count > 0)
            {
                foreach (var item in LCUser.RejectedWords)
                {
                    keywordcount++;
                    var label = new Label();
                    label.Content = item;
                    label.Name = "LB_Keywords" + keywordcount;
                    label.Template = FindResource("LabelControlTemplate1") as ControlTemplate;
                    SP_Keywords.Children.Add(label);
                }
            }
        }

        /// <summary>
        /// 绑定禁用IP
        /// </summary>
        private void BindRejectedIPs()
        {
            // Same as the keyword binding, but uses LabelControlTemplate2, whose remove icon is
            // wired to ImageIP_MouseLeftButtonUp.
            if (LCUser.RejectedIPs != null && LCUser.RejectedIPs.Count > 0)
            {
                foreach (var item in LCUser.RejectedIPs)
                {
                    ipcount++;
                    var label = new Label();
                    label.Content = item;
                    label.Name = "LB_Keywords" + ipcount;
                    label.Template = FindResource("LabelControlTemplate2") as ControlTemplate;
                    SP_RejectedIPs.Children.Add(label);
                }
            }
        }

        /// <summary>
        /// 绑定事件
        /// </summary>
        private void BindEvent()
        {
            // Checked and Unchecked share one handler, so any toggle marks the settings changed,
            // even one that restores the original state.
            Chk_VisitorName.Checked += CheckBoxChecked;
            Chk_VisitorEmail.Checked += CheckBoxChecked;
            Chk_Telephone.Checked += CheckBoxChecked;
            Chk_CompanyName.Checked += CheckBoxChecked;
            Chk_QQ.Checked += CheckBoxChecked;
            chk_MenberNum.Checked += CheckBoxChecked;
            chk_Tel.Checked += CheckBoxChecked;
            Chk_VisitorVibrate.Checked += CheckBoxChecked;
            Chk_VisitorFAQRobot.Checked += CheckBoxChecked;
            Chk_VisitorComment.Checked += CheckBoxChecked;
            Chk_VisitorSelectGroup.Checked += CheckBoxChecked;
            Chk_VisitorName.Unchecked += CheckBoxChecked;
            Chk_VisitorEmail.Unchecked += CheckBoxChecked;
            Chk_Telephone.Unchecked += CheckBoxChecked;
            Chk_CompanyName.Unchecked += CheckBoxChecked;
            Chk_QQ.Unchecked += CheckBoxChecked;
            chk_MenberNum.Unchecked += CheckBoxChecked;
            chk_Tel.Unchecked += CheckBoxChecked;
            Chk_VisitorVibrate.Unchecked += CheckBoxChecked;
            Chk_VisitorFAQRobot.Unchecked += CheckBoxChecked;
            Chk_VisitorComment.Unchecked += CheckBoxChecked;
            Chk_VisitorSelectGroup.Unchecked += CheckBoxChecked;
        }

        /// <summary>
        /// 添加过滤关键字
        /// </summary>
        private void AddKeywords()
        {
            // Whitespace-only input shows an alert and returns without touching the panel or the
            // changed flag.
            if (Tb_KeyWords.Text.Trim() == "")
            {
                AdminMainGrid.ShowAlertBox(GetDynamicString("A_VisitorSetting_MustInputKeyword"), GetDynamicString("A_VisitorSetting_MustInputKeyword_Desc"), AlertType.Fail);
                Tb_KeyWords.Focus();
                return;
            }

            string TbAddKeyWord = Tb_KeyWords.Text.Trim(); ;

            // Example: "spam, ads;spam" splits into "spam", "ads", "spam". The second "spam"
            // counts as existing because the first was already added to the panel inside this
            // loop.
            string[] items = TbAddKeyWord.Split(new string[] { " ", ",", ";" }, StringSplitOptions.RemoveEmptyEntries);

            string existkeyword = "";
            string toolongKeywords = "";
            string invalidKeywords = "";
            string _wordsformat = LCRegex.ConventionalString;

            foreach (string keyword in items)
            {
                if (keyword == "")
                    continue;

                // The checks run in this order: length limit 20, then format, then duplicate. A
                // rejected word therefore lands in only one of the three lists.
                if (CommonClass.CheckStrTooLong(keyword.Trim(), 20))
                {
                    toolongKeywords += keyword.Trim() + ",";
                    continue;
                }
                // Words must match the LCRegex.ConventionalString pattern to be added.
                if (!Regex.IsMatch(keyword, _wordsformat))
                {
                    invalidKeywords += keyword.Trim() + ",";
                    continue;
                }

                bool flag = false;
                if (SP_Keywords.Children.Count > 0)
                {
                    foreach (UIElement item in SP_Keywords.Children)
                    {
                        if (item.GetType() == typeof(Label))
                        {
                            Label settinglabel = item as Label;
                            // The comparison lowercases both sides, so "Spam" is treated as a
                            // duplicate of "spam".
                            if (settinglabel.Content.ToString().ToLower() == keyword.Trim().ToLower())
                            {
                                flag = true;
                                existkeyword += keyword.Trim() + ",";
                                break;
                            }
                        }
                    }
                }

                if (!flag)
                {
                    // The running counter supplies a distinct name suffix for each new label.
                    keywordcount++;
                    var label = new Label();
                    label.Content = keyword.Trim();
                    label.Name = "LB_Keywords" + keywordcount;
                    label.Template = FindResource("LabelControlTemplate1") as ControlTemplate;
                    SP_Keywords.Children.Add(label);
                }
            }

            // The alert holds only localized category lines joined by "\r\n". The collected word
            // lists decide which lines appear but are not shown themselves.
            string msgString = "";
            if (existkeyword.Length > 0)
            {
                existkeyword = existkeyword.Substring(0, existkeyword.Length - 1);
                msgString += GetDynamicString("A_VisitorSetting_ExistedKeywords");
            }
            if (toolongKeywords.Length > 0)
            {
                toolongKeywords = GetDynamicString("A_VisitorSetting_TooLongKeywords");
                msgString += (msgString.Length > 0 ? "\r\n" : "") + toolongKeywords;
            }
            if (invalidKeywords.Length > 0)
            {
                msgString += (msgString.Length > 0 ? "\r\n" : "") + GetDynamicString("A_VisitorSetting_InvalidKeywords");
            }
            if (msgString.Length > 0)
            {
                // The same combined text is passed as both the alert's title and its description.
                AdminMainGrid.ShowAlertBox(msgString, msgString, AlertType.Fail);
            }

            Tb_KeyWords.Text = "";
            Tb_KeyWords.Focus();
            // The settings are marked changed even when every entered word was rejected.
            SetChangeStatus(true);
        }


        #region 关键字过滤
        /// <summary>
        /// 删除关键字
        /// </summary>
        /// <param name="item"></param>
        private void RemoveKeywords(Label item)
        {
            // Removes the clicked label and lowers the count of displayed keywords.
            SP_Keywords.Children.Remove(item);
            keywordcount--;
            SetChangeStatus(true);
        }


        #endregion
        #region IP过滤

        /// <summary>
        /// Ip格式化验证
        /// </summary>
        /// <param name="ipaddress"></param>
        /// <returns></returns>
        private bool CheckIpFormat(string ipaddress)
        {
            // Each character outside \x00–\xFF becomes "aa". In .NET, \d also matches non-ASCII
            // Unicode digits, so this replacement makes addresses written with them fail the
            // pattern below.
            Regex reg = new Regex("[^\x00-\xff]");
            ipaddress = reg.Replace(ipaddress, "aa");
            Regex r = new Regex(@"^(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])\.(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])\.(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])\.(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])$");
            return r.IsMatch(ipaddress);
        }
        /// <summary>
        /// 添加IP过滤
        /// </summary>
        private void AddIPs()
        {
            if (Tb_IP.Text.Trim() == "")
            {
                AdminMainGrid.ShowAlertBox(GetDynamicString("A_VisitorSetting_MustInputIP"), GetDynamicString("A_VisitorSetting_MustInputIP_Desc"), AlertType.Fail);
                Tb_IP.Focus();
                return;
            }

            string TbAddKeyWord = Tb_IP.Text.Trim(); ;

            string[] items = TbAddKeyWord.Split(new string[] { " ", ",", ";" }, StringSplitOptions.RemoveEmptyEntries);

            string existkeyword = "";
            string invalidKeywords = "";

            foreach (string keyword in items)
            {
                if (keyword == "")
                    continue;

                // Entries that fail the format check are collected for the alert and skipped.
                if (!CheckIpFormat(keyword))
                {
                    invalidKeywords += keyword.Trim() + ",";
                    continue;
                }

                bool flag = false;
                if (SP_RejectedIPs.Children.Count > 0)
                {
                    foreach (UIElement item in SP_RejectedIPs.Children)
                    {
                        if (item.GetType() == typeof(Label))
                        {
                            Label settinglabel = item as Label;
                            if (settinglabel.Content.ToString() == keyword.Trim())
                            {
                                flag = true;
                                existkeyword += keyword.Trim() + ",";
                                break;
                            }
                        }
                    }
                }

                if (!flag)
                {
                    ipcount++;
                    var label = new Label();
                    label.Content = keyword.Trim();
                    label.Name = "LB_Keywords" + ipcount;
                    label.Template = FindResource("LabelControlTemplate2") as ControlTemplate;
                    SP_RejectedIPs.Children.Add(label);
                }

            }

            string msgString = "";
            if (existkeyword.Length > 0)
            {
                existkeyword = existkeyword.Substring(0, existkeyword.Length - 1);
                msgString += GetDynamicString("A_VisitorSetting_ExistedIPs");
            }
            if (invalidKeywords.Length > 0)
            {
                // The collected invalid list is replaced by the localized message, so the entered
                // text never reaches the alert.
                invalidKeywords = GetDynamicString("A_VisitorSetting_InvalidIPs");
                msgString += (msgString.Length > 0 ? "\r\n" : "") + invalidKeywords;
            }

            if (msgString.Length > 0)
            {
                AdminMainGrid.ShowAlertBox(msgString, msgString, AlertType.Fail);
            }

            Tb_IP.Text = "";
            Tb_IP.Focus();
            // As with keywords, the settings are marked changed even if nothing was added.
            SetChangeStatus(true);
        }
        /// <summary>
        /// 删除IP地址
        /// </summary>
        /// <param name="item"></param>
        private void RemoveIPKeywords(Label item)
        {
            // Removes the clicked IP label and lowers the count of displayed IPs.
            SP_RejectedIPs.Children.Remove(item);
            ipcount--;
            SetChangeStatus(true);
        }

        #endregion

        #region 事件
        private void Btn_KeyWords_Click(object sender, RoutedEventArgs e)
        {
            AddKeywords();
        }
        #region 删除
        private void Image_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Image tbc = sender as Image;
            // The icon sits inside the label's control template, so its TemplatedParent is the
            // Label to remove.
            Label item = tbc.TemplatedParent as Label;
            RemoveKeywords(item);
        }
        #endregion
        #region IP 过滤
        /// <summary>
        /// 添加IP
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_AddRejectedIP_Click(object sender, RoutedEventArgs e)
        {
            AddIPs();
        }
        /// <summary>
        /// 删除IP地址
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImageIP_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Image tbc = sender as Image;
            // Same lookup as for keywords: the icon's TemplatedParent is the IP label that was
            // clicked.
            Label item = tbc.TemplatedParent as Label;
            RemoveIPKeywords(item);
        }

        #endregion
        private void CheckBoxChecked(object sender, RoutedEventArgs e)
        {
            SetChangeStatus(true);
        }

        /// <summary>
        /// 黑名单时长更改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cb_BlackListDuration_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetChangeStatus(true);
            // Marking the routed event handled stops the selection change from bubbling to
            // enclosing elements.
            e.Handled = true;
        }
        #endregion

        private void Tb_KeyWords_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        private void Tb_IP_TextChanged(object sender, TextChangedEventArgs e)
        {

        }
        private string GetDynamicString(string key)
        {
            // All localized text comes from AdminMainGrid, so it must be set before the add
            // handlers call this.
            return AdminMainGrid.GetDynamicString(key);
        }
    }
}
