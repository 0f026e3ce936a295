/*
 * Loads the admin system settings from LCUser.PageSetting and LCUser.Setting into combo boxes,
 * text boxes and check boxes, and marks the page as changed when the user edits any of them.
 * BindData detaches the change handlers, fills the controls, then reattaches them through
 * BindEvent, so only user edits raise the changed flag. That flag is kept in m_settingChanged and
 * passed on to AdminMainGrid.SystemSetting when a grid is set. Two purge buttons build WHERE
 * clauses from a cutoff date and from the users or groups loaded in LCUser, and hand them to
 * AdminMainGrid for deletion. The click handlers use AdminMainGrid without a null check, so it
 * must be assigned before they run.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;


using LiveChat.Entities;
using LiveChat.CustomControls;
using System.Data;
using System.Windows.Controls.Primitives;
using System.ServiceModel;
using System.Globalization;
namespace LiveChat.UserControls
{
    /// <summary>
    /// 系统管理-系统设置
    /// </summary>
    public partial class LCAdminServiceSetting : UserControl
    {
        #region Fields
        /// <summary>
        /// Public field set by the owner after construction, so it is still null while the
        /// constructor runs Init.
        /// </summary>
        public LCAdminMainGrid AdminMainGrid;
        /// <summary>
        /// Changed flag; SetChangeStatus is the single place that writes it.
        /// </summary>
        private bool m_settingChanged = false;
        #endregion Fields

        #region Properties
        /// <summary>
        /// Setting this does more than store a bool: SetChangeStatus also pushes the new state to
        /// AdminMainGrid.SystemSetting.
        /// </summary>
        public bool SettingChanged
        {
            get { return m_settingChanged; }
            set
            {
                // SetChangeStatus writes m_settingChanged as well, so the first assignment here is
                // repeated but harmless.
                m_settingChanged = value; SetChangeStatus(value);
            }
        }
        #endregion Properties

        #region Methods

        public LCAdminServiceSetting()
        {
            InitializeComponent();
            // AdminMainGrid is still null at this point, so any load error is written to
            // UserErrorLog instead of an alert box, and the changed state stays local.
            Init();

        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            // Starts on the first language, so the Simplified Chinese title box is the one shown.
            Cb_OtherLanguage.SelectedIndex = 0;
            BindData();
            // Reset after BindData so the freshly loaded values count as unchanged.
            SetChangeStatus(false);
        }

        /// <summary>
        /// 设置是否有改变
        /// </summary>
        /// <param name="ischange"></param>
        private void SetChangeStatus(bool ischange)
        {
            m_settingChanged = ischange;
            try
            {
                // With no grid attached only the local flag changes; any exception from the grid
                // is logged rather than thrown.
                if (AdminMainGrid != null)
                {
                    AdminMainGrid.SystemSetting.SetChangeStatus(ischange);
                }
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "Init");
            }
        }

        /// <summary>
        /// 数据绑定
        /// </summary>
        private void BindData()
        {
            try
            {
                // Handlers are removed first so the selections and text set below do not call
                // SetChangeStatus(true); because ClearEvent and BindEvent run in pairs, repeated
                // calls do not stack handlers.
                ClearEvent();
                if (LCUser.PageSetting != null)
                {
                    // Picks the first item whose Tag string equals the stored value; if none
                    // matches, the current selection is left unchanged.
                    foreach (ComboBoxItem item in Cb_ShowServerGroup.Items)
                    {
                        if (item.Tag.ToString() == LCUser.PageSetting.ShowGroupType)
                        {
                            item.IsSelected = true;
                            break;
                        }
                    }
                    foreach (ComboBoxItem item in Cb_ShowType.Items)
                    {
                        if (item.Tag.ToString() == LCUser.PageSetting.SelectionShowType)
                        {
                            item.IsSelected = true;
                            break;
                        }
                    }
                }
                if (LCUser.Setting != null)
                {
                    //服务商名称
                    Chk_UniqueTitle.IsChecked = LCUser.Setting.DisplayCompanyTitle.Value;
                    // All three boxes read the same CompanyTitle value, each asking
                    // CommonClass.GetLanguageString for one language.
                    Tb_UniqueTitle.Text = CommonClass.GetLanguageString(LCUser.Setting.CompanyTitle, (int)LiveChat.Entities.Language.ChineseSimplified);
                    Tb_UniqueTitle_CHT.Text = CommonClass.GetLanguageString(LCUser.Setting.CompanyTitle, (int)LiveChat.Entities.Language.ChineseTraditional);
                    Tb_UniqueTitle_EN.Text = CommonClass.GetLanguageString(LCUser.Setting.CompanyTitle, (int)LiveChat.Entities.Language.English);
                    //客服名称
                    string suffix = LCUser.Setting.ServiceUserTitle;
                    int nSelected = 0;
                    // Only the exact string "1" selects the second suffix; null or any other value
                    // falls back to index 0.
                    nSelected = suffix == "1" ? 1 : 0;
                    Cb_ServiceTitleSuffix.SelectedIndex = nSelected;
                    //功能
                    int serviceFunctions = LCUser.Setting.ServiceFunctions == null ? 0 : LCUser.Setting.ServiceFunctions.Value;
                    // ServiceFunctions is a bit mask: 1 file transfer, 2 screen, 4 robot, 8
                    // auto-reply prompt; for example 5 checks file transfer and robot only, and
                    // null counts as 0.
                    Chk_ServiceFileTransfer.IsChecked = !((serviceFunctions & 1) == 0);
                    Chk_ServiceScreen.IsChecked = !((serviceFunctions & 2) == 0);
                    Chk_ServiceRobot.IsChecked = !((serviceFunctions & 4) == 0);
                    Chk_ServiceAutoReplayPrompt.IsChecked = !((serviceFunctions & 8) == 0);
                    //客服信息
                    if (LCUser.Setting.ServiceInfomation != null)
                    {
                        string serviceInfo = LCUser.Setting.ServiceInfomation;
                        // Trailing pipes are trimmed so an ending separator does not produce an
                        // empty last entry, and a value made only of pipes is skipped.
                        if (serviceInfo.TrimEnd('|') != "")
                        {
                            string[] ary;
                            string strSrive = serviceInfo.TrimEnd('|');
                            ary = strSrive.Split('|');
                            if (ary != null && ary.Length > 0)
                            {
                                for (int i = 0; i < ary.Length; i++)
                                {
                                    // Each position i drives combo Cb_ServiceSet{i+1}; for example
                                    // "2|-1|0|" selects index 2 in set 1, clears set 2 and selects
                                    // index 0 in set 3. Entries outside -1 to 4 are ignored.
                                    if (ary[i] == "-1" || ary[i] == "0" || ary[i] == "1" 
                                        || ary[i] == "2" || ary[i] == "3" || ary[i] == "4")
                                    {
                                        string strComboBoxName = string.Format("Cb_ServiceSet{0}", (i + 1));
                                        ComboBox cb = gb_serviceSet.FindName(strComboBoxName) as ComboBox;
                                        // FindName returns null for positions with no matching
                                        // combo, so extra entries are skipped.
                                        if (cb != null)
                                        {
                                            if (ary[i] == "-1")
                                                cb.SelectedIndex = -1;
                                            else if (ary[i] == "0")
                                                cb.SelectedIndex = 0;
                                            else
                                                cb.SelectedIndex = int.Parse(ary[i].ToString());
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are shown in the grid's alert box when a grid is attached, otherwise only
                // logged.
                if (AdminMainGrid != null)
                    AdminMainGrid.ShowAlertBox(this.GetType().Name, "BindData", AdminMainGrid.GetDynamicString("A_InitDataFail"), AdminMainGrid.GetDynamicString("A_InitDataFailInfo"), ex, AlertType.Error);
                else
                    UserErrorLog.Log(ex, "BindData");
            }
            // Placed after the catch so the handlers are reattached even when binding fails.
            BindEvent();
        }

        /// <summary>
        /// Only these controls mark the page as changed; the language selector and the purge combos
        /// are not wired here.
        /// </summary>
        private void BindEvent()
        {
            Cb_ServiceSet1.SelectionChanged += SelectionChanged;
            Cb_ServiceSet2.SelectionChanged += SelectionChanged;
            Cb_ServiceSet3.SelectionChanged += SelectionChanged;
            Cb_ServiceSet4.SelectionChanged += SelectionChanged;
            Tb_UniqueTitle.TextChanged += TEXTBOX_TextChanged;
            Tb_UniqueTitle_CHT.TextChanged += TEXTBOX_TextChanged;
            Tb_UniqueTitle_EN.TextChanged += TEXTBOX_TextChanged;
            Cb_ServiceTitleSuffix.SelectionChanged += SelectionChanged;
            Cb_ShowServerGroup.SelectionChanged += SelectionChanged;
            Cb_ShowType.SelectionChanged +=SelectionChanged;
            Chk_ServiceFileTransfer.Checked +=Chk_Checked;
            Chk_ServiceFileTransfer.Unchecked += Chk_Checked;
            Chk_ServiceScreen.Checked += Chk_Checked;
            Chk_ServiceScreen.Unchecked += Chk_Checked;
            Chk_ServiceRobot.Checked += Chk_Checked;
            Chk_ServiceRobot.Unchecked += Chk_Checked;
            Chk_ServiceAutoReplayPrompt.Checked += Chk_Checked;
            Chk_ServiceAutoReplayPrompt.Unchecked += Chk_Checked;
        }

        /// <summary>
        /// Must remove exactly what BindEvent adds, so the two methods have to be edited together.
        /// </summary>
        private void ClearEvent()
        {
            Cb_ServiceSet1.SelectionChanged -= SelectionChanged;
            Cb_ServiceSet2.SelectionChanged -= SelectionChanged;
            Cb_ServiceSet3.SelectionChanged -= SelectionChanged;
            Cb_ServiceSet4.SelectionChanged -= SelectionChanged;
            Tb_UniqueTitle.TextChanged -= TEXTBOX_TextChanged;
            Tb_UniqueTitle_CHT.TextChanged -= TEXTBOX_TextChanged;
            Tb_UniqueTitle_EN.TextChanged -= TEXTBOX_TextChanged;
            Cb_ServiceTitleSuffix.SelectionChanged -= SelectionChanged;
            Cb_ShowServerGroup.SelectionChanged -= SelectionChanged;
            Cb_ShowType.SelectionChanged -= SelectionChanged;
            Chk_ServiceFileTransfer.Checked -= Chk_Checked;
            Chk_ServiceFileTransfer.Unchecked -= Chk_Checked;
            Chk_ServiceScreen.Checked -= Chk_Checked;
            Chk_ServiceScreen.Unchecked -= Chk_Checked;
            Chk_ServiceRobot.Checked -= Chk_Checked;
            Chk_ServiceRobot.Unchecked -= Chk_Checked;
            Chk_ServiceAutoReplayPrompt.Checked -= Chk_Checked;
            Chk_ServiceAutoReplayPrompt.Unchecked -= Chk_Checked;
        }

        /// <summary>
        /// 清除聊天记录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_DeleteChatHistory_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (AdminMainGrid.ShowConfirmBox(AdminMainGrid.ParentWindow, AdminMainGrid.GetDynamicString("A_MessageDelete_Confirm")
                    , AdminMainGrid.GetDynamicString("A_MessageDelete_Confirm"), TaskDialogIcon.Information
                    , TaskDialogButton.YesNo) == TaskDialogResult.Yes)
                {
                    // The selected item's Tag holds the period code: 0 one month, 1 three months,
                    // 2 six months, anything else twelve months before now.
                    int time = int.Parse(((ComboBoxItem)Cb_DeleteChatHistory.SelectedItem).Tag.ToString());
                    DateTime dt;
                    switch (time)
                    {
                        case 0:
                            dt = DateTime.Now.AddMonths(-1);
                            break;

                        case 1:
                            dt = DateTime.Now.AddMonths(-3);
                            break;
                        case 2:
                            dt = DateTime.Now.AddMonths(-6);
                            break;
                        default:
                            dt = DateTime.Now.AddMonths(-12);
                            break;
                    }
                    string strWhere = "";
                    string strDelWhere = "";

                    // Without a loaded user table nothing is deleted, but the success message is
                    // still shown.
                    if (LCUser.AdminUserDataSet == null
                        || LCUser.AdminUserDataSet.Tables.Count == 0)
                    {
                        AdminMainGrid.ShowAlertBox(AdminMainGrid.GetDynamicString("A_MessageDelete_Succeed"), AdminMainGrid.GetDynamicString("A_MessageDelete_Succeed"), AlertType.Info);
                        return;
                    }
                    // Builds an OR list over every loaded user, e.g. users a and b give
                    // "AutoUserId='a' or AutoUserId='b' or "; single quotes inside IDs are
                    // doubled.
                    DataRow[] dr = LCUser.AdminUserDataSet.Tables[0].Select();
                    foreach (DataRow item in dr)
                    {
                        strWhere += "AutoUserId='" + item["AutoUserId"].ToString().Replace("'", "''") + "' or ";
                    }
                    // The "s" format with the invariant culture writes the cutoff in the sortable
                    // yyyy-MM-ddTHH:mm:ss form, whatever the machine culture.
                    strDelWhere = " WHERE CreateTime<'" + dt.ToString("s", CultureInfo.InvariantCulture) + "'";
                    // The dr.Length check comes first so Remove is never called on an empty
                    // string; trimming then removing two characters drops the final "or".
                    if (dr.Length > 0 && strWhere.Trim().Remove(strWhere.Trim().Length - 2, 2) != "")
                    {
                        strDelWhere = strDelWhere + " and (" + strWhere.Trim().Remove(strWhere.Trim().Length - 2, 2) + ")";
                    }
                    string autoId = "";
                    // Session rows matching the cutoff and user filter are then read back from
                    // LCUser.ServiceChatHistoryDataSet to collect their session IDs.
                    if (AdminMainGrid.GetChatSessionHistory(strDelWhere))
                    {
                        if (LCUser.ServiceChatHistoryDataSet != null)
                        {
                            DataRow[] drNew = LCUser.ServiceChatHistoryDataSet.Tables[0].Select();
                            foreach (DataRow item in drNew)
                            {
                                autoId += "Sessionid='" + item["SESSIONID"].ToString().Replace("'", "''") + "' or ";
                            }
                            // Joins the session IDs with OR the same way; when no rows exist
                            // autoId stays empty and is passed to DeleteChatHistory as it is.
                            if (autoId.Length > 0 && autoId.Trim().Remove(autoId.Trim().Length - 2, 2) != "")
                            {
                                // Remove works on the untrimmed string with the trimmed length,
                                // which still cuts the final "or" and leaves only trailing spaces.
                                autoId = " WHERE (" + autoId.Remove(autoId.Trim().Length - 2, 2) + ")";
                            }
                            if (AdminMainGrid.DeleteChatHistory(autoId))
                            {
                                AdminMainGrid.ShowAlertBox(AdminMainGrid.GetDynamicString("A_MessageDelete_Succeed"), AdminMainGrid.GetDynamicString("A_MessageDelete_Succeed"), AlertType.Info);
                            }
                        }
                        else
                        {
                            AdminMainGrid.ShowAlertBox(AdminMainGrid.GetDynamicString("A_MessageDelete_IsSucceed"), AdminMainGrid.GetDynamicString("A_MessageDelete_IsSucceed"), AlertType.Info);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AdminMainGrid.ShowAlertBox(this.GetType().Name, "Btn_DeleteChatHistory_Click",
                    AdminMainGrid.GetDynamicString("Error_MessageDelete_Failed"),
                    AdminMainGrid.GetDynamicString("Error_MessageDelete_Failed_Desc"), ex, AlertType.Error);
            }
        }
        /// <summary>
        /// 清除留言
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_DeleteSayingHistory_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (AdminMainGrid.ShowConfirmBox(AdminMainGrid.ParentWindow, AdminMainGrid.GetDynamicString("A_MessageDelete_Confirm")
                    , AdminMainGrid.GetDynamicString("A_MessageDelete_Confirm"), TaskDialogIcon.Information
                    , TaskDialogButton.YesNo) == TaskDialogResult.Yes)
                {
                    // Same period codes as the chat history purge: 0, 1, 2 map to one, three and
                    // six months, and any other value to twelve.
                    int time = int.Parse(((ComboBoxItem)Cb_DeleteSayingHistory.SelectedItem).Tag.ToString());
                    DateTime dt;
                    switch (time)
                    {
                        case 0:
                            dt = DateTime.Now.AddMonths(-1);
                            break;

                        case 1:
                            dt = DateTime.Now.AddMonths(-3);
                            break;
                        case 2:
                            dt = DateTime.Now.AddMonths(-6);
                            break;
                        default:
                            dt = DateTime.Now.AddMonths(-12);
                            break;
                    }
                    string strWhere = "";
                    string strDelWhere = "";
                    // Offline messages are filtered by the loaded groups; with no group table the
                    // success message is shown and nothing is deleted.
                    if (LCUser.AdminGroupDataSet == null
                        || LCUser.AdminGroupDataSet.Tables.Count == 0)
                    {
                        AdminMainGrid.ShowAlertBox(AdminMainGrid.GetDynamicString("A_MessageDelete_Succeed"), AdminMainGrid.GetDynamicString("A_MessageDelete_Succeed"), AlertType.Info);
                        return;
                    }
                    // Builds "GroupId='x' or ..." over every loaded group, doubling any single
                    // quotes in the IDs.
                    DataRow[] dr = LCUser.AdminGroupDataSet.Tables[0].Select();
                    foreach (DataRow item in dr)
                    {
                        strWhere += "GroupId='" + item["GroupId"].ToString().Replace("'", "''") + "' or ";
                    }

                    // Only messages created before the cutoff are selected, and the group filter
                    // is added only when at least one group exists.
                    strDelWhere = " WHERE CreateTime<'" + dt.ToString("s", CultureInfo.InvariantCulture) + "'";
                    if (dr.Length > 0 && strWhere.Trim().Remove(strWhere.Trim().Length - 2, 2) != "")
                    {
                        strDelWhere = strDelWhere + " and (" + strWhere.Trim().Remove(strWhere.Trim().Length - 2, 2) + ")";
                    }
                    // A single delete call here; the success alert appears only when
                    // DeleteOfflineMessage returns true.
                    if (AdminMainGrid.DeleteOfflineMessage(strDelWhere))
                    {
                        AdminMainGrid.ShowAlertBox(AdminMainGrid.GetDynamicString("A_MessageDelete_Succeed"), AdminMainGrid.GetDynamicString("A_MessageDelete_Succeed"), AlertType.Info);
                    }
                }
            }
            catch (Exception ex)
            {
                AdminMainGrid.ShowAlertBox(this.GetType().Name, "Btn_DeleteChatHistory_Click",
                    AdminMainGrid.GetDynamicString("Error_MessageDelete_Failed"),
                    AdminMainGrid.GetDynamicString("Error_MessageDelete_Failed_Desc"), ex, AlertType.Error);
            }
        }
        /// <summary>
        /// 服务商名称
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cb_OtherLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 shows the Simplified Chinese box, 1 the Traditional Chinese box, and any
            // other index the English box; Hidden keeps the layout space so the boxes share one
            // slot.
            switch (Cb_OtherLanguage.SelectedIndex)
            {
                case 0:
                    Tb_UniqueTitle.Visibility = Visibility.Visible;
                    Tb_UniqueTitle_CHT.Visibility = Visibility.Hidden;
                    Tb_UniqueTitle_EN.Visibility = Visibility.Hidden;
                    break;
                case 1:
                    Tb_UniqueTitle.Visibility = Visibility.Hidden;
                    Tb_UniqueTitle_CHT.Visibility = Visibility.Visible;
                    Tb_UniqueTitle_EN.Visibility = Visibility.Hidden;
                    break;
                default:
                    Tb_UniqueTitle.Visibility = Visibility.Hidden;
                    Tb_UniqueTitle_CHT.Visibility = Visibility.Hidden;
                    Tb_UniqueTitle_EN.Visibility = Visibility.Visible;
                    break;
            }
            // Marked handled so the routed SelectionChanged event does not bubble to selector
            // controls further up the tree.
            e.Handled = true;
        }


        /// <summary>
        /// Any typing in a title box marks the page as changed; there is no comparison with the
        /// stored value.
        /// </summary>
        private void TEXTBOX_TextChanged(object sender, RoutedEventArgs e)
        {
            SetChangeStatus(true);
        }

        /// <summary>
        /// Wired to both Checked and Unchecked, so toggling a box back to its first state still
        /// counts as a change.
        /// </summary>
        private void Chk_Checked(object sender, RoutedEventArgs e)
        {
            SetChangeStatus(true);
        }

        private void SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetChangeStatus(true);
            // Stops the bubbling SelectionChanged from reaching ancestor selectors after the
            // change has been recorded.
            e.Handled = true;
        }

        /// <summary>
        /// Only stops the event from bubbling; it does not mark the page as changed.
        /// </summary>
        private void All_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            e.Handled = true;
        }

        #endregion Methods
    }
}
