/*
 * Hosts the admin system-settings page. It places five child setting panels (page style, visitor,
 * chat, service and other) behind one OK button and one Cancel button. The constructor gives the
 * shared LCAdminMainGrid to every panel. Each panel's SettingChanged flag then decides which
 * buttons are enabled, which panels Cancel reloads and which sections Save reads. Saving goes
 * section by section: each changed section is validated, then its control values are packed into
 * the setting, page-setting, company and block-list objects taken from LCUser. Nothing is sent
 * through AdminMainGrid until every changed section has passed.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using LiveChat.CustomControls;
using LiveChat.Entities;
using System.Text.RegularExpressions;

namespace LiveChat.UserControls
{
    /// <summary>
    /// LCAdminSystemSetting.xaml 的交互逻辑
    /// </summary>
    public partial class LCAdminSystemSetting
    {
        /// <summary>
        /// Shared main grid for this page. It supplies localized strings, the alert and confirm
        /// dialogs, and every persistence call used here, so nothing on the page works before it is
        /// set.
        /// </summary>
        public LCAdminMainGrid AdminMainGrid;

        /// <summary>
        /// The grid is assigned to every panel before PageSelectSetting.BindData runs, so that call
        /// already sees its MainGrid. SetChangeStatus then sets the OK and Cancel buttons from the
        /// panels' current SettingChanged flags. Both buttons end up disabled unless a panel
        /// already reports a change.
        /// </summary>
        public LCAdminSystemSetting(LCAdminMainGrid adminMainGrid)
        {
            InitializeComponent();
            AdminMainGrid = adminMainGrid;
            ServiceSetting.AdminMainGrid = adminMainGrid;
            VisitorSetting.AdminMainGrid = adminMainGrid;
            PageSelectSetting.MainGrid = adminMainGrid;
            ChatSetting.AdminMainGrid = adminMainGrid;
            OtherSetting.AdminMainGrid = adminMainGrid;
            PageSelectSetting.BindData();
            SetChangeStatus(false);
        }

        #region Public Methods

        /// <summary>
        /// Only the chat panel is refreshed when the language changes. The other four panels are
        /// not touched by this method.
        /// </summary>
        public void RefreshForLanguage()
        {
            if (ChatSetting != null)
            {
                ChatSetting.RefreshForLanguage();
            }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// 获取动态资源
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private string GetDynamicString(string key)
        {
            // Resolves a resource key through the main grid for the check and save methods. It
            // dereferences AdminMainGrid, so it must not run before the constructor has set that
            // field.
            return AdminMainGrid.GetDynamicString(key);
        }

        #region Restore&Save

        /// <summary>
        /// Handles Cancel. After the user confirms, it calls Init only on the panels whose
        /// SettingChanged is set and leaves unchanged panels as they are. The same resource key
        /// fills both the caption and the message of the confirm box.
        /// </summary>
        private void RestoreSetting()
        {
            if (AdminMainGrid.ShowConfirmBox(AdminMainGrid.ParentWindow, GetDynamicString("A_SystemSetting_RestoreConfirm"), GetDynamicString("A_SystemSetting_RestoreConfirm"), TaskDialogIcon.Exclamation, TaskDialogButton.OKCancel) == TaskDialogResult.RESULT_OK)
            {
                if (PageSelectSetting != null && PageSelectSetting.SettingChanged)
                {
                    PageSelectSetting.Init();
                }
                if (VisitorSetting != null && VisitorSetting.SettingChanged)
                {
                    VisitorSetting.Init();
                }

                if (ChatSetting != null && ChatSetting.SettingChanged)
                {
                    ChatSetting.Init();
                }

                if (ServiceSetting != null && ServiceSetting.SettingChanged)
                {
                    ServiceSetting.Init();
                }

                if (OtherSetting != null && OtherSetting.SettingChanged)
                {
                    OtherSetting.Init();
                }
            }
            // Runs whether the dialog was confirmed or dismissed, so the buttons always resync
            // with the panels' flags. If a panel's Init clears its flag, a confirmed restore
            // leaves both buttons disabled.
            SetChangeStatus(false);
        }

        /// <summary>
        /// Validates and persists every changed panel. A failed check or a rejected password
        /// returns early, and all five save calls at the end are then skipped for this run.
        /// </summary>
        private void SaveSetting()
        {
            // The locals start from LCUser's current setting, page-setting, block-list and company
            // values. Each section overwrites only the fields its own panel owns, so fields of
            // unchanged sections are passed to the save calls as they already are.
            TestSystemSetting tempSetting = LCUser.Setting;
            TestPageSetting tempPageSetting = LCUser.PageSetting;
            List<string> tempRejectedWords = LCUser.RejectedWords;
            List<string> tempRejectedIPs = LCUser.RejectedIPs;
            TestCompany tempCompany = LCUser.CompanyEntity;
            // These flags record which of the five save calls at the end must run. A section that
            // is unchanged, or absent, leaves its flags false, and the matching save is skipped.
            bool savedSystemSetting = false;
            bool savedPageSetting = false;
            bool savedRejectedWords = false;
            bool savedRejectedIPs = false;
            bool savedCompany = false;
            // The block lists are kept as comma-joined text because SaveRejectedWords and
            // SaveRejectedIPs take the joined string. The List copies are assigned to LCUser only
            // after the matching save reports no error.
            string strWords = "";
            string strIPs = "";
            #region PageSelectSetting

            if (PageSelectSetting != null && PageSelectSetting.SettingChanged)
            {
                // Page style: intColor goes into the system setting. A new link icon replaces the
                // stored one only when the panel holds a picture; a null NewPicture0 keeps the
                // current icon.
                tempSetting.WebStyle = PageSelectSetting.intColor; //用户显示风格
                if (PageSelectSetting.NewPicture0 != null)
                {
                    tempPageSetting.LinkIcon = PageSelectSetting.NewPicture0;//页面连接在线提示图片
                }

                savedSystemSetting = true;
                savedPageSetting = true;
            }
            #endregion

            #region VisitorSetting

            if (VisitorSetting != null && VisitorSetting.SettingChanged)
            {
                // Each checked visitor-info box adds its EnumVisitorInfomation value to one
                // integer, and that sum is stored as VisitorInfomation. Unchecked boxes add 0, so
                // with nothing ticked the value is 0.
                int VisitorInfomation = 0;
                VisitorInfomation += (VisitorSetting.Chk_VisitorName.IsChecked.Value ? (int)EnumVisitorInfomation.VisitorName : 0);
                VisitorInfomation += (VisitorSetting.Chk_VisitorEmail.IsChecked.Value ? (int)EnumVisitorInfomation.VisitorEmail : 0);
                VisitorInfomation += (VisitorSetting.Chk_Telephone.IsChecked.Value ? (int)EnumVisitorInfomation.VisitorTelephone : 0);
                VisitorInfomation += (VisitorSetting.Chk_CompanyName.IsChecked.Value ? (int)EnumVisitorInfomation.VisitorCopany : 0);
                VisitorInfomation += (VisitorSetting.Chk_QQ.IsChecked.Value ? (int)EnumVisitorInfomation.VisitorQQ : 0);
                tempSetting.VisitorInfomation = VisitorInfomation;

                // RequiredOMExp holds two required member fields as a number in text. Telephone
                // adds 1 and member number adds 2, so "0" means neither, "1" telephone only, "2"
                // member number only and "3" both.
                string temRequiredOMExp = "0";
                int temp = 0;
                temp += (VisitorSetting.chk_Tel.IsChecked.Value ? 1 : 0);
                temp += (VisitorSetting.chk_MenberNum.IsChecked.Value ? 2 : 0);
                temRequiredOMExp = temp.ToString();
                tempPageSetting.RequiredOMExp = temRequiredOMExp;//页面会员必添
                // The field labels are not typed by the user. They are the three language versions
                // (indexes 0, 1 and 2) of fixed resource keys, joined into one value by
                // AssembleLanguageString.
                tempPageSetting.OMExpName = CommonClass.AssembleLanguageString(AdminMainGrid.GetDynamicString(0, "A_Telephone"),AdminMainGrid.GetDynamicString(1, "A_Telephone"),AdminMainGrid.GetDynamicString(2, "A_Telephone"));
                tempPageSetting.OMExpName2 = CommonClass.AssembleLanguageString(AdminMainGrid.GetDynamicString(0, "A_VisitorSetting_MenberNum"), AdminMainGrid.GetDynamicString(1, "A_VisitorSetting_MenberNum"), AdminMainGrid.GetDynamicString(2, "A_VisitorSetting_MenberNum"));//设置编号显示
                // The same values are also written straight onto LCUser.PageSetting. They
                // therefore change in memory before the later sections are validated, and an early
                // return further down does not undo them.
                LCUser.PageSetting.RequiredOMExp = temRequiredOMExp;
                LCUser.PageSetting.OMExpName = CommonClass.AssembleLanguageString(AdminMainGrid.GetDynamicString(0, "A_Telephone"), AdminMainGrid.GetDynamicString(1, "A_Telephone"), AdminMainGrid.GetDynamicString(2, "A_Telephone"));
                LCUser.PageSetting.OMExpName2 = CommonClass.AssembleLanguageString(AdminMainGrid.GetDynamicString(0, "A_VisitorSetting_MenberNum"), AdminMainGrid.GetDynamicString(1, "A_VisitorSetting_MenberNum"), AdminMainGrid.GetDynamicString(2, "A_VisitorSetting_MenberNum"));//设置编号显示
                savedSystemSetting = true;
                savedPageSetting = true;

                // Visitor function bitmask: vibrate 1, FAQ robot 2, comment 4, select group 8. For
                // example, vibrate plus comment gives 1 + 4 = 5. The value is written directly to
                // LCUser.Setting rather than to tempSetting.
                int VisitorFunctions = 0;
                VisitorFunctions += (VisitorSetting.Chk_VisitorVibrate.IsChecked.Value ? 1 : 0);
                VisitorFunctions += (VisitorSetting.Chk_VisitorFAQRobot.IsChecked.Value ? 2 : 0);
                VisitorFunctions += (VisitorSetting.Chk_VisitorComment.IsChecked.Value ? 4 : 0);
                VisitorFunctions += (VisitorSetting.Chk_VisitorSelectGroup.IsChecked.Value ? 8 : 0);
                LCUser.Setting.VisitorFunctions = VisitorFunctions;


                // The blacklist duration comes from the selected item's Tag. A Tag that does not
                // parse as an integer falls back to LCUser.DefaultSetting.BlacklistTimeout. The
                // selected item is cast and dereferenced without a null check, so the combo must
                // have a selection when this runs.
                int BlacklistTimeout;
                ComboBoxItem itemSelected = (ComboBoxItem)VisitorSetting.Cb_BlackListDuration.SelectedItem;
                if (!int.TryParse(itemSelected.Tag.ToString(), out BlacklistTimeout))
                {
                    BlacklistTimeout = LCUser.DefaultSetting.BlacklistTimeout.Value;
                }
                tempSetting.BlacklistTimeout = BlacklistTimeout;

                // Only Label children of SP_Keywords carry words; any other child element is
                // skipped. For example, labels "spam" and "ads" build "spam,ads,", and the
                // trailing comma is then cut to give "spam,ads".
                if (VisitorSetting.SP_Keywords.Children.Count > 0)
                {
                    foreach (UIElement item in VisitorSetting.SP_Keywords.Children)
                    {
                        if (item.GetType() != typeof(Label)) continue;
                        strWords = strWords + ((Label)item).Content + ",";
                    }
                }
                if (strWords.Length > 0)
                {
                    strWords = strWords.Substring(0, strWords.Length - 1);
                }

                // Splitting with RemoveEmptyEntries gives an empty list when there are no labels.
                // A label whose content itself contains a comma becomes two separate entries.
                tempRejectedWords = new List<string>(strWords.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries));
                // The list is marked for saving even when it is empty, so an empty panel still
                // sends an empty string to SaveRejectedWords.
                savedRejectedWords = true;


                // Blocked IPs use the same join-and-trim steps as the keywords, reading the Label
                // children of SP_RejectedIPs.
                if (VisitorSetting.SP_RejectedIPs.Children.Count > 0)
                {
                    foreach (UIElement item in VisitorSetting.SP_RejectedIPs.Children)
                    {
                        if (item.GetType() != typeof(Label)) continue;
                        strIPs = strIPs + ((Label)item).Content + ",";
                    }
                }
                if (strIPs.Length > 0)
                {
                    strIPs = strIPs.Substring(0, strIPs.Length - 1);
                }

                tempRejectedIPs = new List<string>(strIPs.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries));
                savedRejectedIPs = true;
            }
            #endregion

            #region ChatSetting

            // Chat settings are checked before any of them are copied. On failure the method
            // returns, which skips the service and other sections and every save call. Values
            // already packed by the page and visitor sections stay in the local objects.
            if (ChatSetting != null && ChatSetting.SettingChanged)
            {
                if (CheckChatSetting())
                {
                    // A null picture means nothing new was chosen, so the stored chat background
                    // and invite background are kept.
                    if (ChatSetting.NewPicture1 != null)
                    {
                        tempPageSetting.ChatPicture = ChatSetting.NewPicture1;  //聊天背景
                    }

                    if (ChatSetting.NewPicture2 != null)
                    {
                        tempPageSetting.RequestPicture = ChatSetting.NewPicture2;//主动邀请对话框背景图片
                    }

                    // InviteAdvSetting is read by position: 0 is top, 1 left, 2 width and 3 height
                    // of the invite-dialog watermark. These values are copied only when the panel
                    // reports InviteAdvChanged.
                    if (ChatSetting.InviteAdvChanged)
                    {
                        tempPageSetting.RequestPictureTop = ChatSetting.InviteAdvSetting[0];//主动邀请对话框广告水印Top
                        tempPageSetting.RequestPictureLeft = ChatSetting.InviteAdvSetting[1];//主动邀请对话框广告水印Left
                        tempPageSetting.RequestPictureWidth = ChatSetting.InviteAdvSetting[2];//主动邀请对话框广告水印Width
                        tempPageSetting.RequestPictureHeight = ChatSetting.InviteAdvSetting[3];//主动邀请对话框广告水印Height
                    }


                    // The invite interval comes from the combo item's Tag. No selection stores 0,
                    // while a Tag that is not an integer makes int.Parse throw.
                    ComboBoxItem cbi = (ComboBoxItem)ChatSetting.Cb_InviteInterval.SelectedItem;

                    if (cbi != null)
                    {
                        tempSetting.AutoSendRequest = (int.Parse(cbi.Tag.ToString())); //主动邀请时间间隔
                    }
                    else
                    {
                        tempSetting.AutoSendRequest = 0;
                    }

                    // The invite time span is read the same way from Cb_InviteTime: no selection
                    // stores 0.
                    cbi = (ComboBoxItem)ChatSetting.Cb_InviteTime.SelectedItem;

                    if (cbi != null)
                    {
                        tempSetting.AutoSendRequestTimeSpan = (int.Parse(cbi.Tag.ToString())); //主动邀请时间段控制
                    }
                    else
                    {
                        tempSetting.AutoSendRequestTimeSpan = 0;
                    }
                    // Each localized text is stored as one string assembled from the trimmed boxes
                    // in the order that CheckChatSetting labels ZH_CN, ZH_CHT and EN_US. This
                    // matches the language indexes 0, 1 and 2 used elsewhere on the page.
                    tempPageSetting.RequestText = CommonClass.AssembleLanguageString(ChatSetting.Rtb_InvitePrompt.Text.Trim(), ChatSetting.Rtb_InvitePrompt_CHT.Text.Trim(), ChatSetting.Rtb_InvitePrompt_EN.Text.Trim());//主动邀请对话框文字
                    tempSetting.AutoResponsion = ChatSetting.Chk_EnableAutoGreeting.IsChecked; //自动问候
                    tempSetting.AutoResponsionGreeting = CommonClass.AssembleLanguageString(ChatSetting.Rtb_GreetingPrompt.Text.Trim(), ChatSetting.Rtb_GreetingPrompt_CHT.Text.Trim(), ChatSetting.Rtb_GreetingPrompt_EN.Text.Trim()); //自动问候 
                    savedSystemSetting = true;
                    savedPageSetting = true;
                }
                else
                {
                    return;
                }
            }
            #endregion

            #region ServiceSetting

            // Service settings are checked before any of them are copied. A failure returns before
            // the other section and before all saves.
            if (ServiceSetting != null && ServiceSetting.SettingChanged)
            {
                if (CheckServiceSetting())
                {
                    //接受客户请求默认显示设置
                    string temp = "";
                    // The group-display mode comes from the selected item's Tag string. With no
                    // selection, the current LCUser.PageSetting value is kept.
                    ComboBoxItem serverCbi = (ComboBoxItem)ServiceSetting.Cb_ShowServerGroup.SelectedItem;
                    if (serverCbi != null)
                    {
                        temp = serverCbi.Tag.ToString();
                    }
                    else
                    {
                        temp = LCUser.PageSetting.ShowGroupType.ToString();
                    }
                    tempPageSetting.ShowGroupType = temp; //Online,Busy,OnlineBusy


                    // The selection mode follows the same rule: the Tag of the selected item, or
                    // else the current LCUser.PageSetting value.
                    serverCbi = (ComboBoxItem)ServiceSetting.Cb_ShowType.SelectedItem;
                    if (serverCbi != null)
                    {
                        temp = serverCbi.Tag.ToString();
                    }
                    else
                    {
                        temp = LCUser.PageSetting.SelectionShowType.ToString();
                    }
                    tempPageSetting.SelectionShowType = temp; //MostFree,Random,FirstName

                    tempSetting.DisplayCompanyTitle = ServiceSetting.Chk_UniqueTitle.IsChecked;
                    tempSetting.CompanyTitle = CommonClass.AssembleLanguageString(ServiceSetting.Tb_UniqueTitle.Text, ServiceSetting.Tb_UniqueTitle_CHT.Text, ServiceSetting.Tb_UniqueTitle_EN.Text);
                    // DisplayServiceUserTitle is set to true whatever the panel shows.
                    tempSetting.DisplayServiceUserTitle = true;

                    //部分信息特殊设置需要将组合内容与显示勾选分开
                    int tempSys = Int32.Parse(((ComboBoxItem)ServiceSetting.Cb_ServiceTitleSuffix.SelectedItem).Tag.ToString());//原单位? 超管/管理员
                    // The title suffix is parsed from the selected item's Tag and stored back as
                    // text. This assumes an item is selected and that its Tag is numeric.
                    tempSetting.ServiceUserTitle = tempSys.ToString();

                    // ServiceInfomation stores the four combo indexes joined by '|'. For example,
                    // selections 0, 2, 1 and 3 give "0|2|1|3", and a combo with no selection
                    // contributes -1.
                    int tempSys1 = ServiceSetting.Cb_ServiceSet1.SelectedIndex;
                    string varTemp1 = tempSys1.ToString();
                    int tempSys2 = ServiceSetting.Cb_ServiceSet2.SelectedIndex;
                    string varTemp2 = tempSys2.ToString();
                    int tempSys3 = ServiceSetting.Cb_ServiceSet3.SelectedIndex;
                    string varTemp3 = tempSys3.ToString();
                    int tempSys4 = ServiceSetting.Cb_ServiceSet4.SelectedIndex;
                    string varTemp4 = tempSys4.ToString();
                    string varTemp = varTemp1 + "|" + varTemp2 + "|" + varTemp3 + "|" + varTemp4;
                    tempSetting.ServiceInfomation = varTemp; //独立公司客服人员组合

                    // Service function bitmask: file transfer 1, screen 2, robot 4, auto-reply
                    // prompt 8. For example, file transfer plus robot gives 5. The value goes to
                    // both LCUser.Setting and tempSetting.
                    int ServiceFunctions = 0;
                    ServiceFunctions += (ServiceSetting.Chk_ServiceFileTransfer.IsChecked.Value ? 1 : 0);
                    ServiceFunctions += (ServiceSetting.Chk_ServiceScreen.IsChecked.Value ? 2 : 0);
                    ServiceFunctions += (ServiceSetting.Chk_ServiceRobot.IsChecked.Value ? 4 : 0);
                    ServiceFunctions += (ServiceSetting.Chk_ServiceAutoReplayPrompt.IsChecked.Value ? 8 : 0);
                    LCUser.Setting.ServiceFunctions = ServiceFunctions;
                    tempSetting.ServiceFunctions = ServiceFunctions;
                    savedSystemSetting = true;
                    savedPageSetting = true;
                }
                else
                {
                    return;
                }
            }
            #endregion

            #region OtherSetting

            // The other section needs both the password-field check and the company-profile check
            // to pass. The password check runs first, so its alert is the one shown when both
            // would fail.
            if (OtherSetting != null && OtherSetting.SettingChanged)
            {
                if (CheckLangAndPassInput() && CheckCompanyProfile())
                {
                    // Index 1 of the knowledge-check combo turns verification off. Any other
                    // index, including -1 for no selection, turns it on.
                    tempSetting.EnableKnowledgeVerify = OtherSetting.cb_KnowledgeCheck.SelectedIndex == 1 ? false : true;

                    // The password request is made here, before any save call at the end, with
                    // both boxes lowercased. It is made even when every password box is empty, and
                    // the reply strings below decide what happens next.
                    string resultString = AdminMainGrid.GetChangePassWordInfo(OtherSetting.Tb_OldPassword.Password.ToLower(), OtherSetting.Tb_NewPassword.Password.ToLower());
                    // An invalid-user reply stops the whole save, so no company, setting, page or
                    // block-list data is persisted in this run.
                    if (resultString == "INVALIDUSER")
                    {
                        AdminMainGrid.ShowAlertBox(GetDynamicString("Exception_InvalidUser"), GetDynamicString("Exception_InvalidUser_Desc"), AlertType.Error);
                        return;
                    }
                    // An invalid-password reply also ends the save before any data is persisted.
                    if (resultString == "INVALIDPASSWORD")
                    {
                        AdminMainGrid.ShowAlertBox(GetDynamicString("Exception_INVALIDPASSWORD"), GetDynamicString("Exception_INVALIDPASSWORD"), AlertType.Warning);
                        return;
                    }
                    // On success the three password boxes are cleared and focus returns to the
                    // old-password box. Any reply not tested here falls through, and the save
                    // continues.
                    if (resultString == "UPDATEPASSWORDSUCCEED")
                    {
                        OtherSetting.Tb_OldPassword.Password = "";
                        OtherSetting.Tb_NewPassword.Password = "";
                        OtherSetting.Tb_NewPasswordConfirm.Password = "";
                        OtherSetting.Tb_OldPassword.Focus();
                    }
                    // Company fields are stored trimmed. CheckCompanyProfile matched the untrimmed
                    // name and contact against its patterns.
                    tempCompany.CompanyName = OtherSetting.Tb_CompanyName.Text.Trim();
                    tempCompany.ContactName = OtherSetting.Tb_Contact.Text.Trim();
                    tempCompany.ContactEmail = OtherSetting.Tb_Email.Text.Trim();
                    savedCompany = true;
                    savedSystemSetting = true;
                }
                else
                {
                    return;
                }
            }
            #endregion

            // Persistence order is company, system setting, page setting, then the rejected words
            // and the rejected IPs. Each call runs only when a section has set its flag.
            if (savedCompany)
            {
                AdminMainGrid.LC_SaveCompany(tempCompany);
            }

            if (savedSystemSetting)
            {
                AdminMainGrid.SaveSystemSetting(tempSetting);
            }

            if (savedPageSetting)
            {
                AdminMainGrid.SavePageSetting(tempPageSetting);
            }

            // saveError holds the words result. An IP failure overwrites it, so when both fail the
            // alert shows the IP message. LCUser's lists are replaced only when a call returns an
            // empty string.
            string saveError = "";
            if (savedRejectedWords)
            {
                saveError = AdminMainGrid.SaveRejectedWords(strWords);
                if (saveError == "")
                {
                    LCUser.RejectedWords = tempRejectedWords;
                }
            }

            if (savedRejectedIPs)
            {
                string ipError = AdminMainGrid.SaveRejectedIPs(strIPs);
                if (ipError == "")
                {
                    LCUser.RejectedIPs = tempRejectedIPs;
                }
                else
                {
                    saveError = ipError;
                }
            }

            // Any block-list error shows one error alert and returns before the success alert,
            // leaving the buttons in their current state.
            if (saveError != "")
            {
                AdminMainGrid.ShowAlertBox(GetDynamicString("Error_SaveSetting"), saveError, AlertType.Error);
                return;
            }

            // After the success alert, both buttons are disabled directly, without reading the
            // panels' SettingChanged flags.
            AdminMainGrid.ShowAlertBox(GetDynamicString("SaveSucceed"), GetDynamicString("SaveSucceed"), AlertType.Right);
            setButton(false, false);
        }

        #endregion

        /// <summary>
        ///  修改密码。首先输入原始密码，然后输入新密码，确定即可
        /// </summary>
        /// <param name="newPassword">新密码</param>
        /// <param name="oldPassword">原始密码</param>
        public ChangePasswordResult LiveChatChangePassword(string newPassword, string oldPassword)
        {
            // The result reflects only whether LCUser.Send threw. UPDATEPASSWORDSUCCEED is
            // returned as soon as Send returns, any reply is not read here, and any exception maps
            // to EXCEPTION.
            try
            {
                LCUser.Send(MessageClass.Get_UpdatePassMessage(LCUser.CompanyId, LCUser.AutoUserId, oldPassword, newPassword));
                return ChangePasswordResult.UPDATEPASSWORDSUCCEED;
            }
            catch (Exception)
            {
                return ChangePasswordResult.EXCEPTION;
            }
        }

        #region Check Method

        /// <summary>
        /// Validates company name, contact and email in that order. The first failure shows an
        /// alert, focuses the offending box and returns false; all three must pass for the method
        /// to return true.
        /// </summary>
        private bool CheckCompanyProfile()
        {
            int companyMaxLength = 100;
            int contatcMaxLength = 50;
            int emailMaxLength = 100;
            string regStr_Name = @"^[\u4e00-\u9fa5a-zA-Z0-9\-_.,()，。（）\s]{1,50}$";
            string regStr_Contact = @"^[\u4e00-\u9fa5a-zA-Z0-9\-_.,()，。（）\s]{1,20}$";
            if (OtherSetting.Tb_CompanyName.Text.Trim() == "" || !Regex.IsMatch(OtherSetting.Tb_CompanyName.Text, regStr_Name))
            {
                AdminMainGrid.ShowAlertBox(GetDynamicString("Regex_CompanyName"), GetDynamicString("Regex_CompanyName"), AlertType.Error);
                OtherSetting.Tb_CompanyName.Focus();
                return false;
            }

            // After the pattern passes, CommonClass.ContainInvalidText gets a separate veto over
            // the raw name text.
            if (CommonClass.ContainInvalidText(OtherSetting.Tb_CompanyName.Text))
            {
                AdminMainGrid.ShowAlertBox(GetDynamicString("Regex_InvalidString"), GetDynamicString("Regex_InvalidString"), AlertType.Error);
                OtherSetting.Tb_CompanyName.Focus();
                return false;
            }

            // CheckStrTooLong is given the trimmed text with a limit of 100 for the name, and 50
            // for the contact below. The pattern already caps the character count, so this is a
            // second limit measured by that helper.
            if (CommonClass.CheckStrTooLong(OtherSetting.Tb_CompanyName.Text.Trim(), companyMaxLength))
            {
                AdminMainGrid.ShowAlertBox(GetDynamicString("Regex_CompanyName"), GetDynamicString("Regex_CompanyName"), AlertType.Error);
                OtherSetting.Tb_CompanyName.Focus();
                return false;
            }
            if (!Regex.IsMatch(OtherSetting.Tb_Contact.Text, regStr_Contact) || OtherSetting.Tb_Contact.Text.Trim() == "")
            {
                AdminMainGrid.ShowAlertBox(GetDynamicString("Regex_ContactName"), GetDynamicString("Regex_ContactName"), AlertType.Error);
                OtherSetting.Tb_Contact.Focus();
                return false;
            }

            if (CommonClass.ContainInvalidText(OtherSetting.Tb_Contact.Text))
            {
                AdminMainGrid.ShowAlertBox(GetDynamicString("Regex_InvalidString"), GetDynamicString("Regex_InvalidString"), AlertType.Error);
                OtherSetting.Tb_Contact.Focus();
                return false;
            }

            if (CommonClass.CheckStrTooLong(OtherSetting.Tb_Contact.Text.Trim(), contatcMaxLength))
            {
                AdminMainGrid.ShowAlertBox(GetDynamicString("Regex_ContactName"), GetDynamicString("Regex_ContactName"), AlertType.Error);
                OtherSetting.Tb_Contact.Focus();
                return false;
            }



            // Email has no emptiness test of its own. An empty box passes these two checks and
            // then fails the format regex.
            if (CommonClass.ContainInvalidText(OtherSetting.Tb_Email.Text))
            {
                AdminMainGrid.ShowAlertBox(GetDynamicString("Regex_InvalidString"), GetDynamicString("Regex_InvalidString"), AlertType.Error);
                OtherSetting.Tb_Email.Focus();
                return false;
            }
            if (CommonClass.CheckStrTooLong(OtherSetting.Tb_Email.Text.Trim(), emailMaxLength))
            {
                // Regex_EmailLength is a format string, and emailMaxLength (100) fills its
                // placeholder in both the caption and the message.
                AdminMainGrid.ShowAlertBox(string.Format(GetDynamicString("Regex_EmailLength"), emailMaxLength), string.Format(GetDynamicString("Regex_EmailLength"), emailMaxLength), AlertType.Error);
                OtherSetting.Tb_Email.Focus();
                return false;
            }

            string emailFormat = @"^\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$";
            if (!Regex.IsMatch(OtherSetting.Tb_Email.Text, emailFormat))
            {
                AdminMainGrid.ShowAlertBox(GetDynamicString("Regex_EmailFormat"), GetDynamicString("Regex_EmailFormat"), AlertType.Error);
                OtherSetting.Tb_Email.Focus();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks the invite prompt and then the greeting. Each must have at least one non-blank
        /// language version, and each non-blank version must pass the invalid-text and length
        /// checks. cbLanguage is switched to index 0, 1 or 2 so the failing box is the one on
        /// screen when it takes focus.
        /// </summary>
        private bool CheckChatSetting()
        {
            int length = 0;
            TextBox TbInvitePromptZH_CN = ChatSetting.Rtb_InvitePrompt;
            TextBox TbInvitePromptZH_CHT = ChatSetting.Rtb_InvitePrompt_CHT;
            TextBox TbInvitePromptEN_US = ChatSetting.Rtb_InvitePrompt_EN;
            ComboBox cbLanguage = ChatSetting.Cb_Language;

            if (TbInvitePromptZH_CN.Text.Trim() == "" && TbInvitePromptZH_CHT.Text.Trim() == "" && TbInvitePromptEN_US.Text.Trim() == "")
            {
                AdminMainGrid.ShowAlertBox(GetDynamicString("A_Setting_Invite_NewAVersion"), GetDynamicString("A_Setting_Invite_NewAVersion"), AlertType.Error);
                cbLanguage.SelectedIndex = 0;
                TbInvitePromptZH_CN.Focus();
                return false;
            }

            if (TbInvitePromptZH_CN.Text.Trim() != "")
            {
                if (CommonClass.ContainInvalidText(TbInvitePromptZH_CN.Text))
                {
                    AdminMainGrid.ShowAlertBox(GetDynamicString("Regex_InvalidString"), GetDynamicString("Regex_InvalidString"), AlertType.Error);
                    cbLanguage.SelectedIndex = 0;
                    TbInvitePromptZH_CN.Focus();
                    return false;
                }
                // Invite prompts are limited to 200 as measured by ValidateStringLength on the
                // trimmed text; greetings below are limited to 100.
                if (!CommonClass.ValidateStringLength(TbInvitePromptZH_CN.Text.Trim(), 200, out length))
                {
                    AdminMainGrid.ShowAlertBox(GetDynamicString("A_Setting_Invite_TooLong"), GetDynamicString("A_Setting_Invite_TooLong"), AlertType.Error);
                    cbLanguage.SelectedIndex = 0;
                    TbInvitePromptZH_CN.Focus();
                    return false;
                }
            }

            if (TbInvitePromptZH_CHT.Text.Trim() != "")
            {
                if (CommonClass.ContainInvalidText(TbInvitePromptZH_CHT.Text))
                {
                    AdminMainGrid.ShowAlertBox(GetDynamicString("Regex_InvalidString"), GetDynamicString("Regex_InvalidString"), AlertType.Error);
                    cbLanguage.SelectedIndex = 1;
                    TbInvitePromptZH_CHT.Focus();
                    return false;
                }
                if (!CommonClass.ValidateStringLength(TbInvitePromptZH_CHT.Text.Trim(), 200, out length))
                {
                    AdminMainGrid.ShowAlertBox(GetDynamicString("A_Setting_Invite_TooLong"), GetDynamicString("A_Setting_Invite_TooLong"), AlertType.Error);
                    cbLanguage.SelectedIndex = 1;
                    TbInvitePromptZH_CHT.Focus();
                    return false;
                }
            }

            if (TbInvitePromptEN_US.Text.Trim() != "")
            {
                if (CommonClass.ContainInvalidText(TbInvitePromptEN_US.Text))
                {
                    AdminMainGrid.ShowAlertBox(GetDynamicString("Regex_InvalidString"), GetDynamicString("Regex_InvalidString"), AlertType.Error);
                    cbLanguage.SelectedIndex = 2;
                    TbInvitePromptEN_US.Focus();
                    return false;
                }
                if (!CommonClass.ValidateStringLength(TbInvitePromptEN_US.Text.Trim(), 200, out length))
                {
                    AdminMainGrid.ShowAlertBox(GetDynamicString("A_Setting_Invite_TooLong"), GetDynamicString("A_Setting_Invite_TooLong"), AlertType.Error);
                    cbLanguage.SelectedIndex = 2;
                    TbInvitePromptEN_US.Focus();
                    return false;
                }

            }

            // Greeting checks follow the invite pattern, but the trimmed text is passed to
            // ContainInvalidText and the limit is 100.
            TextBox TbEnableAutoGreetingZH_CN = ChatSetting.Rtb_GreetingPrompt;
            TextBox TbEnableAutoGreetingZH_CHT = ChatSetting.Rtb_GreetingPrompt_CHT;
            TextBox TbEnableAutoGreetingEN_US = ChatSetting.Rtb_GreetingPrompt_EN;
            cbLanguage = ChatSetting.Cb_Language;
            if (TbEnableAutoGreetingZH_CN.Text.Trim() == "" && TbEnableAutoGreetingZH_CHT.Text.Trim() == "" && TbEnableAutoGreetingEN_US.Text.Trim() == "")
            {
                AdminMainGrid.ShowAlertBox(GetDynamicString("A_Setting_Greeting_NewAVersion"), GetDynamicString("A_Setting_Greeting_NewAVersion"), AlertType.Error);
                cbLanguage.SelectedIndex = 0;
                TbEnableAutoGreetingZH_CN.Focus();
                return false;
            }
            if (TbEnableAutoGreetingZH_CN.Text.Trim() != "" && CommonClass.ContainInvalidText(TbEnableAutoGreetingZH_CN.Text.Trim()))
            {
                AdminMainGrid.ShowAlertBox(GetDynamicString("Regex_InvalidString"), GetDynamicString("Regex_InvalidString"), AlertType.Error);
                cbLanguage.SelectedIndex = 0;
                TbEnableAutoGreetingZH_CN.Focus();
                return false;
            }
            if (TbEnableAutoGreetingZH_CN.Text.Trim() != "" && !CommonClass.ValidateStringLength(TbEnableAutoGreetingZH_CN.Text.Trim(), 100, out length))
            {
                AdminMainGrid.ShowAlertBox(GetDynamicString("A_Setting_Greeting_TooLong"), GetDynamicString("A_Setting_Greeting_TooLong"), AlertType.Error);
                cbLanguage.SelectedIndex = 0;
                TbEnableAutoGreetingZH_CN.Focus();
                return false;
            }

            if (TbEnableAutoGreetingZH_CHT.Text.Trim() != "" && CommonClass.ContainInvalidText(TbEnableAutoGreetingZH_CHT.Text.Trim()))
            {
                AdminMainGrid.ShowAlertBox(GetDynamicString("Regex_InvalidString"), GetDynamicString("Regex_InvalidString"), AlertType.Error);
                cbLanguage.SelectedIndex = 1;
                TbEnableAutoGreetingZH_CHT.Focus();
                return false;
            }
            if (TbEnableAutoGreetingZH_CHT.Text.Trim() != "" && !CommonClass.ValidateStringLength(TbEnableAutoGreetingZH_CHT.Text.Trim(), 100, out length))
            {
                AdminMainGrid.ShowAlertBox(GetDynamicString("A_Setting_Greeting_TooLong"), GetDynamicString("A_Setting_Greeting_TooLong"), AlertType.Error);
                cbLanguage.SelectedIndex = 1;
                TbEnableAutoGreetingZH_CHT.Focus();
                return false;
            }

            if (TbEnableAutoGreetingEN_US.Text.Trim() != "" && CommonClass.ContainInvalidText(TbEnableAutoGreetingEN_US.Text.Trim()))
            {
                AdminMainGrid.ShowAlertBox(GetDynamicString("Regex_InvalidString"), GetDynamicString("Regex_InvalidString"), AlertType.Error);
                cbLanguage.SelectedIndex = 2;
                TbEnableAutoGreetingEN_US.Focus();
                return false;
            }
            if (TbEnableAutoGreetingEN_US.Text.Trim() != "" && !CommonClass.ValidateStringLength(TbEnableAutoGreetingEN_US.Text.Trim(), 100, out length))
            {
                AdminMainGrid.ShowAlertBox(GetDynamicString("A_Setting_Greeting_TooLong"), GetDynamicString("A_Setting_Greeting_TooLong"), AlertType.Error);
                cbLanguage.SelectedIndex = 2;
                TbEnableAutoGreetingEN_US.Focus();
                return false;
            }

            return true;
        }

        /// <summary>
        /// The unique-title box must be ticked; if it is unticked the method fails at once with the
        /// NeedInput alert. When it is ticked, at least one title version must be non-blank. Every
        /// non-blank version must match LCRegex.ConventionalString and then fit a length of 20.
        /// </summary>
        private bool CheckServiceSetting()
        {
            int length = 0;
            #region ComboBox Title 

            CheckBox ChkUniqueTitle = ServiceSetting.Chk_UniqueTitle;

            if (ChkUniqueTitle.IsChecked == false)
            {
                AdminMainGrid.ShowAlertBox(GetDynamicString("A_Setting_ComTitle_NeedInput"), GetDynamicString("A_Setting_ComTitle_NeedInput_Desc"), AlertType.Error);
                ChkUniqueTitle.Focus();
                return false;
            }

            TextBox TbUniqueTitleZH_CN = ServiceSetting.Tb_UniqueTitle;
            TextBox TbUniqueTitleZH_CHT = ServiceSetting.Tb_UniqueTitle_CHT;
            TextBox TbUniqueTitleEN_US = ServiceSetting.Tb_UniqueTitle_EN;
            ComboBox cbLanguage = ServiceSetting.Cb_OtherLanguage;

            if (ChkUniqueTitle.IsChecked == true)
            {

                if (TbUniqueTitleZH_CN.Text.Trim() == "" && TbUniqueTitleZH_CHT.Text.Trim() == "" && TbUniqueTitleEN_US.Text.Trim() == "")
                {
                    AdminMainGrid.ShowAlertBox(GetDynamicString("A_Setting_ComTitle_NeedAVersion"), GetDynamicString("A_Setting_ComTitle_NeedAVersion"), AlertType.Error);
                    cbLanguage.SelectedIndex = 0;
                    TbUniqueTitleZH_CN.Focus();
                    return false;
                }

                // All three pattern checks run before any length check, so a pattern error in the
                // EN_US box is reported ahead of a length error in the ZH_CN box.
                string reg = LCRegex.ConventionalString;

                // The ZH_CN box is matched untrimmed, while the other two are trimmed before
                // matching.
                if (TbUniqueTitleZH_CN.Text.Trim() != "" && !Regex.IsMatch(TbUniqueTitleZH_CN.Text, reg))
                {
                    AdminMainGrid.ShowAlertBox(GetDynamicString("Error_ConventionalString"), GetDynamicString("Error_ConventionalString_Desc"), AlertType.Error);
                    cbLanguage.SelectedIndex = 0;
                    TbUniqueTitleZH_CN.Focus();
                    return false;
                }
                if (TbUniqueTitleZH_CHT.Text.Trim() != "" && !Regex.IsMatch(TbUniqueTitleZH_CHT.Text.Trim(), reg))
                {
                    AdminMainGrid.ShowAlertBox(GetDynamicString("Error_ConventionalString"), GetDynamicString("Error_ConventionalString_Desc"), AlertType.Error);
                    cbLanguage.SelectedIndex = 1;
                    TbUniqueTitleZH_CHT.Focus();
                    return false;
                }
                if (TbUniqueTitleEN_US.Text.Trim() != "" && !Regex.IsMatch(TbUniqueTitleEN_US.Text.Trim(), reg))
                {
                    AdminMainGrid.ShowAlertBox(GetDynamicString("Error_ConventionalString"), GetDynamicString("Error_ConventionalString_Desc"), AlertType.Error);
                    cbLanguage.SelectedIndex = 2;
                    TbUniqueTitleEN_US.Focus();
                    return false;
                }

                if (TbUniqueTitleZH_CN.Text.Trim() != "" && !CommonClass.ValidateStringLength(TbUniqueTitleZH_CN.Text.Trim(), 20, out length))
                {
                    AdminMainGrid.ShowAlertBox(GetDynamicString("A_Setting_ComTitle_TooLongAndMustInput"), GetDynamicString("A_Setting_ComTitle_TooLongAndMustInput_Desc"), AlertType.Error);
                    cbLanguage.SelectedIndex = 0;
                    TbUniqueTitleZH_CN.Focus();
                    return false;
                }
                if (TbUniqueTitleZH_CHT.Text.Trim() != "" && !CommonClass.ValidateStringLength(TbUniqueTitleZH_CHT.Text.Trim(), 20, out length))
                {
                    AdminMainGrid.ShowAlertBox(GetDynamicString("A_Setting_ComTitle_TooLongAndMustInput"), GetDynamicString("A_Setting_ComTitle_TooLongAndMustInput_Desc"), AlertType.Error);
                    cbLanguage.SelectedIndex = 1;
                    TbUniqueTitleZH_CHT.Focus();
                    return false;
                }
                if (TbUniqueTitleEN_US.Text.Trim() != "" && !CommonClass.ValidateStringLength(TbUniqueTitleEN_US.Text.Trim(), 20, out length))
                {
                    AdminMainGrid.ShowAlertBox(GetDynamicString("A_Setting_ComTitle_TooLongAndMustInput"), GetDynamicString("A_Setting_ComTitle_TooLongAndMustInput_Desc"), AlertType.Error);
                    cbLanguage.SelectedIndex = 2;
                    TbUniqueTitleEN_US.Focus();
                    return false;
                }

            }
            else
            {
                TbUniqueTitleZH_CN.Text = CommonClass.GetLanguageString(LCUser.DefaultSetting.CompanyTitle, 0);
                TbUniqueTitleZH_CHT.Text = CommonClass.GetLanguageString(LCUser.DefaultSetting.CompanyTitle, 1);
                TbUniqueTitleEN_US.Text = CommonClass.GetLanguageString(LCUser.DefaultSetting.CompanyTitle, 2);
            }

            #endregion
            return true;
        }

        /// <summary>
        /// Changing the password is optional: with all three boxes empty, this check passes. Once
        /// an old password is typed, both new fields are required, they must be equal, and the new
        /// one must be 6 to 14 ASCII letters or digits. Comparisons run after ToLower, so "Abc123"
        /// and "abc123" count as equal.
        /// </summary>
        private bool CheckLangAndPassInput()
        {
            if (OtherSetting.Tb_OldPassword.Password.ToLower() != "")
            {
                if (OtherSetting.Tb_NewPassword.Password.ToLower() == "" || OtherSetting.Tb_NewPasswordConfirm.Password.ToLower() == "")
                {
                    AdminMainGrid.ShowAlertBox(GetDynamicString("A_Setting_NewPassword_Need"), GetDynamicString("A_Setting_NewPassword_Need_Desc"), AlertType.Error);
                    OtherSetting.Tb_NewPassword.Focus();
                    return false;
                }

                if (OtherSetting.Tb_NewPasswordConfirm.Password.ToLower() != OtherSetting.Tb_NewPassword.Password.ToLower())
                {
                    AdminMainGrid.ShowAlertBox(GetDynamicString("A_Setting_NewPassword_Mismatch"), GetDynamicString("A_Setting_NewPassword_Mismatch_Desc"), AlertType.Error);
                    OtherSetting.Tb_NewPassword.Focus();
                    return false;
                }

                // The pattern is applied to lowercased text, so uppercase input is accepted. For
                // example, "Secret12" becomes "secret12", which has 8 characters and passes, while
                // "abc12" has 5 characters and fails.
                string reg = @"^[a-zA-Z0-9]{6,14}$";

                if (!Regex.IsMatch(OtherSetting.Tb_NewPassword.Password.ToLower(), reg))
                {
                    AdminMainGrid.ShowAlertBox(GetDynamicString("A_Setting_Password_Regulation"), GetDynamicString("A_Setting_Password_Regulation_Desc"), AlertType.Error);
                    OtherSetting.Tb_NewPassword.Focus();
                    return false;
                }

            }

            // Catches a new or confirm password typed without the old one. That case skips the
            // first block entirely.
            if (OtherSetting.Tb_NewPassword.Password.ToLower() != "" || OtherSetting.Tb_NewPasswordConfirm.Password.ToLower() != "")
            {
                if (OtherSetting.Tb_OldPassword.Password.ToLower() == "")
                {
                    AdminMainGrid.ShowAlertBox(GetDynamicString("Exception_OldPasswordNullErr"), GetDynamicString("Exception_OldPasswordNullErr"), AlertType.Error);
                    OtherSetting.Tb_OldPassword.Focus();
                    return false;
                }
            }
            return true;
        }

        #endregion

        #endregion

        /// <summary>
        /// OK runs the full validate-and-save path. Button state is updated inside SaveSetting only
        /// on a successful save.
        /// </summary>
        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            SaveSetting();
        }

        /// <summary> 
        /// 取消按钮 
        /// </summary>
        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            RestoreSetting();
        }

        /// <summary>
        /// Enables OK and Cancel together when any of the five panels reports SettingChanged, and
        /// disables both otherwise. A null panel counts as unchanged.
        /// </summary>
        public void SetChangeStatus(bool isChange)
        {
            bool ok = false;
            if (PageSelectSetting != null && PageSelectSetting.SettingChanged)
            {
                ok = true;
            }
            if (VisitorSetting != null && VisitorSetting.SettingChanged)
            {
                ok = true;
            }
            if (ChatSetting != null && ChatSetting.SettingChanged)
            {
                ok = true;
            }
            if (ServiceSetting != null && ServiceSetting.SettingChanged)
            {
                ok = true;
            }
            if (OtherSetting != null && OtherSetting.SettingChanged)
            {
                ok = true;
            }
            setButton(ok, ok);
        }

        /// <summary>
        /// 按钮激活跟状态设置
        /// </summary>
        /// <param name="ok"></param> 
        /// <param name="cancel"></param> 
        private void setButton(bool ok, bool cancel)
        {
            // Each button is updated only when it is not null; enabled buttons get full opacity
            // and disabled ones 0.5. Exceptions are logged under "setButton" and not rethrown.
            try
            {
                if (btn_ok != null)
                {
                    btn_ok.IsEnabled = ok;
                    btn_ok.Opacity = (ok == true ? 1 : 0.5);
                }
                if (btn_cancel != null)
                {
                    btn_cancel.IsEnabled = cancel;
                    btn_cancel.Opacity = (ok == true ? 1 : 0.5);
                }
            }
            catch (Exception exp)
            {
                UserErrorLog.Log(exp, "setButton");
            }
        }

        private void tabControl1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Setting Handled stops this SelectionChanged routed event from reaching handlers
            // higher in the element tree that do not listen for handled events.
            e.Handled = true;
        }
    }
}
