/*
 * Drives a WPF form for adding or editing one user account. Add mode (the two-argument
 * constructor, or Init with an id of zero or less) resets the inputs to defaults. Edit mode (the
 * id constructor, or a positive id) makes BindData copy the matching row of
 * LCUser.AdminUserDataSet into the boxes. SubmitData runs CheckInput, which stops at the first bad
 * field with an alert, then packs the inputs into a one-row DataSet for SaveUser on the admin main
 * grid. Groups are check boxes over a private copy of the shared group table, and five service
 * card rows hold text in three languages, shown one language at a time.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using LiveChat.Entities;
using LiveChat.CustomControls;
using System.Text.RegularExpressions;
using LiveChat.ToolKit;

#endregion

namespace LiveChat.UserControls
{
    /// <summary>
    /// Interaction logic for LCAdminAddUser.xaml
    /// </summary>
    public partial class LCAdminAddUser : System.Windows.Controls.UserControl
    {
        #region 变量声明
        private bool isBindControls;
        /// <summary>
        /// Host window: alerts are owned by it, Cancel hides it, and a successful OK save closes
        /// it.
        /// </summary>
        public LCAdminSubWindow ParentWindow;
        /// <summary>
        /// Row being edited. In edit mode BindData points it at a row of LCUser.AdminUserDataSet,
        /// so SubmitData's BeginEdit, EndEdit and CancelEdit act on that shared row. In add mode
        /// SubmitData replaces it with a new detached row of userDataSet.
        /// </summary>
        public DataRow MyRow;

        //数据集
        DataSet userDataSet;						//用户数据集
        /// <summary>
        /// Main admin grid that supplies localized strings, alert boxes, and the ParentWindow that
        /// gets focus back after the form closes.
        /// </summary>
        LCAdminMainGrid adminMainGrid;
        /// <summary>
        /// True in add mode. BindGroupView reads it to choose between ticking the default groups
        /// and ticking the given ids. Rb_SingleSelect_Unchecked resets the limits and card settings
        /// only when it is true.
        /// </summary>
        bool isNew = true;
        /// <summary>
        /// Any value of zero or less, such as the initial -1, means add. A positive value is the
        /// AutoUserId of the row being edited, and SubmitData passes it to SaveUser unchanged.
        /// </summary>
        int MyDataId = -1;
        /// <summary>
        /// Private copy of the group table, plus an IsUserGroup column bound to the list's check
        /// boxes; GetSelectGroups reads the ticks back from it.
        /// </summary>
        DataTable Temp_dt;

        /// <summary>
        /// Set by the button that starts a save: OK sets it false, so the window closes on success,
        /// and add-continue sets it true, so the window stays open. Enter in the serve-count box
        /// submits with whatever value is left here, which starts as true.
        /// </summary>
        bool isAddContinu = true;
        string strGroup="";
        #endregion

        /// <summary>
        /// Opens the form in add mode. It builds the payload schema, ticks the default groups and
        /// locks the preset service card labels. It then checks the single-select radio, which
        /// raises Rb_SingleSelect_Checked if the radio was not already checked.
        /// </summary>
        public LCAdminAddUser(LCAdminSubWindow parentwindow, LCAdminMainGrid adminmg)
        {
            InitLanguage();
            InitializeComponent();
            InitDataSet();
            adminMainGrid = adminmg;
            ParentWindow = parentwindow;
            isNew = true;
            this.btn_AddContinue.Visibility = Visibility.Visible;
            MyDataId = -1;
            BindGroupView(null);
            InitServiceInfo();
            this.Rb_SingleSelect.IsChecked = true;
        }

        #region 重置列表Header

        /// <summary>
        /// Re-applies the fixed column widths whenever the user finishes dragging a header gripper,
        /// so hand-resized columns snap back.
        /// </summary>
        private void PART_HeaderGripper_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            ResizeListView();
        }

        /// <summary>
        /// Pins the group list columns to a total of 190: the id column is hidden at 0, the check
        /// box column gets 35, and the name column gets the rest, 190 - 0 - 35 = 155. Any exception
        /// while setting the widths is swallowed.
        /// </summary>
        private void ResizeListView()
        {
            try
            {
                this.idname.Width = 0.0;
                this.chk.Width = 35.0;
                this.groupname.Width = 190.0 - this.idname.Width - this.chk.Width;
            }
            catch
            {
            }
        }
        #endregion

        /// <summary>
        /// Reads the pipe-separated ServiceInfomation setting. For each tag from 1 to 4, in order,
        /// it fills the next service card slot's three name boxes with that card's localized label
        /// and makes them read-only. Example: "2|-1|4|" is trimmed to "2|-1|4"; slot 1 gets card
        /// 2's label, -1 is skipped, and slot 2 gets card 4's label, while later slots stay
        /// editable. Nothing happens when the setting is null or holds only pipes.
        /// </summary>
        private void InitServiceInfo()
        {
            if (LCUser.Setting != null)
            {
                string strService = LCUser.Setting == null || LCUser.Setting.ServiceInfomation == null ? "" : LCUser.Setting.ServiceInfomation.ToString();
                if ((strService.TrimEnd('|') != ""))
                {
                    string tag = strService.TrimEnd('|');
                    string[] tags = tag.Split('|');
                    if ((tags != null) && (tags.Length > 0))
                    {
                        int count = 1;
                        for (int x = 0; x < tags.Length; x++)
                        {
                            // Only the exact strings "1" to "4" claim a slot. count advances only
                            // on a match, so skipped tags leave no gap between filled slots.
                            if (tags[x].ToString() != "-1" && tags[x].ToString() != "0" && (tags[x] == "1" || tags[x] == "2" || tags[x] == "3" || tags[x] =="4"))
                            {
                                // Box names follow the pattern Tb_ServiceCardCol{n}, with _CHT and
                                // _EN suffixes for the other two languages. A name with no
                                // matching element makes FindName return null, and that box is
                                // skipped.
                                string ColName_CN = string.Format("Tb_ServiceCardCol{0}", count);
                                string ColName_CHT = string.Format("Tb_ServiceCardCol{0}_CHT", count);
                                string ColName_EN = string.Format("Tb_ServiceCardCol{0}_EN", count);
                                TextBox Name_CN = this.GB_ServiceAddtionalSetting.FindName(ColName_CN) as TextBox;
                                if (Name_CN != null)
                                {
                                    // The same localized label goes into all three language boxes
                                    // of the slot.
                                    Name_CN.Text = GetAndSetCard(tags[x].ToString());
                                    Name_CN.IsReadOnly = true;
                                }
                                TextBox Name_CHT = this.GB_ServiceAddtionalSetting.FindName(ColName_CHT) as TextBox;
                                if (Name_CHT != null)
                                {
                                    Name_CHT.Text = GetAndSetCard(tags[x].ToString());
                                    Name_CHT.IsReadOnly = true;
                                }
                                TextBox Name_EN = this.GB_ServiceAddtionalSetting.FindName(ColName_EN) as TextBox;
                                if (Name_EN != null)
                                {
                                    Name_EN.Text = GetAndSetCard(tags[x].ToString());
                                    Name_EN.IsReadOnly = true;
                                }
                                count++;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps a tag to its localized card label. "1" to "3" each pick their own key, and every
        /// other value, including "4", falls to the card 4 key; InitServiceInfo only passes "1" to
        /// "4".
        /// </summary>
        string GetAndSetCard(string strTag)
        {
            string name = "";
            switch (strTag)
            {
                case "1": 
                    name = adminMainGrid.GetDynamicString("A_ServiceSetting_Card1");
                    break;
                case "2":
                    name = adminMainGrid.GetDynamicString("A_ServiceSetting_Card2");
                    break;
                case "3":
                    name = adminMainGrid.GetDynamicString("A_ServiceSetting_Card3");
                    break;
                default:
                    name = adminMainGrid.GetDynamicString("A_ServiceSetting_Card4");
                    break;
            }
            return name;
        }

        /// <summary>
        /// Opens the form in edit mode for the given AutoUserId: add-continue is hidden and
        /// BindData locks the user id box and loads the row. Neither the role radio nor Cb_Language
        /// is set here; BindData sets the radio from the row's RoleId.
        /// </summary>
        public LCAdminAddUser(LCAdminSubWindow parentwindow, LCAdminMainGrid adminmg, int dataId)
        {
           InitLanguage();
            InitializeComponent();
            InitDataSet();
           adminMainGrid = adminmg;
            ParentWindow = parentwindow;

            isNew = false;
            MyDataId = dataId;
            this.btn_AddContinue.Visibility = Visibility.Collapsed;
           BindData();

        }

        /// <summary>
        /// Reuses an existing control for another record, as RefreshForLanguage does; a dataId of
        /// zero or less means add mode and a positive one means edit mode. It rebuilds the payload
        /// schema and returns the language combo to the first language. The required markers on
        /// both password boxes show only in add mode, since an edit may leave the password blank.
        /// BindData then reloads the inputs.
        /// </summary>
        public void Init(int dataId)
        {
            InitLanguage();
            InitDataSet();
            Cb_Language.SelectedIndex = 0;
            isNew = dataId <= 0;
            MyDataId = dataId;
            if (!isNew)
            {
                this.btn_AddContinue.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.btn_AddContinue.Visibility = Visibility.Visible;
            }
            Tag_MustInput_Password.Visibility = isNew ? Visibility.Visible : Visibility.Hidden;
            Tag_MustInput_ConfirmPassword.Visibility = isNew ? Visibility.Visible : Visibility.Hidden;
            BindData();
        }

        #region 创建数据集
        /// <summary>
        /// Creates a fresh one-table DataSet whose columns form the payload for SaveUser;
        /// SubmitData fills one row of it per save. Name6 and Value6 are part of the schema but
        /// SubmitData always writes them empty.
        /// </summary>
        private void InitDataSet()
        {
            userDataSet = new DataSet();
            DataTable dtUser = new DataTable();
            dtUser.Columns.Add("AutoUserId", typeof(int));
            dtUser.Columns.Add("UserId", typeof(string));				//工号
            dtUser.Columns.Add("UserName", typeof(string));				//座席姓名
            dtUser.Columns.Add("Email", typeof(string));				//邮箱
            dtUser.Columns.Add("UserPassword", typeof(string));			//密码
            dtUser.Columns.Add("GroupIdList", typeof(string));			//所属技能组ID列表
            dtUser.Columns.Add("GroupNameList", typeof(string));		//所属技能组名称列表
            dtUser.Columns.Add("RoleId", typeof(Int64));				//角色标识
            dtUser.Columns.Add("PowerId", typeof(Int64));				//权限标识
            dtUser.Columns.Add("Enabled", typeof(bool));				//状态
            dtUser.Columns.Add("QueueLength", typeof(int));				//排队长度
            dtUser.Columns.Add("MaxConnection", typeof(int));			//最大用户数
            dtUser.Columns.Add("LogonStatus", typeof(int));				//登录状态
            dtUser.Columns.Add("LastLoginTime", typeof(string));		//最后登录时间
            dtUser.Columns.Add("LastLoginIP", typeof(string));		    //最后登录IP
            dtUser.Columns.Add("Picture", typeof(byte[]));			    //头像
            dtUser.Columns.Add("UseServiceCard", typeof(bool));     //顾客服务信息开关
            dtUser.Columns.Add("Name1", typeof(string));
            dtUser.Columns.Add("Value1", typeof(string));
            dtUser.Columns.Add("Name2", typeof(string));
            dtUser.Columns.Add("Value2", typeof(string));
            dtUser.Columns.Add("Name3", typeof(string));
            dtUser.Columns.Add("Value3", typeof(string));
            dtUser.Columns.Add("Name4", typeof(string));
            dtUser.Columns.Add("Value4", typeof(string));
            dtUser.Columns.Add("Name5", typeof(string));
            dtUser.Columns.Add("Value5", typeof(string));
            dtUser.Columns.Add("Name6", typeof(string));
            dtUser.Columns.Add("Value6", typeof(string));
            userDataSet.Tables.Add(dtUser);
        }
        #endregion

        #region GetListViewItem
        /// <summary>
        /// Returns the ListViewItem container at index. It returns null while the item container
        /// generator has not yet produced containers, and also when ContainerFromIndex gives
        /// nothing for that index.
        /// </summary>
        private ListViewItem GetListViewItem(int index, ListView listView)
        {
            if (listView.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                return null;
            }
            return listView.ItemContainerGenerator.ContainerFromIndex(index) as ListViewItem;

        }
        #endregion

        #region Button_Click
        /// <summary>
        /// Validates the form, builds one user row, saves it through AdminMainGrid.SaveUser and
        /// reacts to the outcome. On success it shows a success alert, then either closes the
        /// window (OK) or rebinds the group list for the next entry (add-continue). On failure it
        /// maps SaveUser's info code to a localized message. If CheckInput fails, CheckInput has
        /// already shown the alert, nothing is saved and the payload table is left empty.
        /// </summary>
        private void SubmitData()
        {
            // Clearing first keeps the payload at exactly one row per save, even after an earlier
            // failed attempt.
            userDataSet.Tables[0].Rows.Clear();
            if (CheckInput())
            {
                // Add mode gets a detached new row of userDataSet. Edit mode starts an edit on the
                // shared row loaded by BindData, so the values below stay proposed until EndEdit
                // or CancelEdit.
                if (MyDataId <= 0)
                {
                    MyRow = userDataSet.Tables[0].NewRow();
                }
                else
                {
                    MyRow.BeginEdit();
                }

                MyRow["UserId"] = Tb_UserID.Text;
                // The three language names are merged into one stored string by
                // CommonClass.AssembleLanguageString; BindData splits them back with
                // GetLanguageStringForEdit at indexes 0, 1 and 2.
                MyRow["UserName"] = CommonClass.AssembleLanguageString(Tb_UserName.Text.Trim(), Tb_UserName_CHT.Text.Trim(), Tb_UserName_EN.Text.Trim());
                // The password is trimmed and lower-cased before saving; in edit mode an empty box
                // sends an empty string.
                MyRow["UserPassword"] = Tb_Password.Password.Trim().ToLower();
                // int.Parse cannot fail here for single-select, because CheckInput has already
                // required digits in the range 1 to 100. With the button role both limits are
                // written as 0 and the boxes are not read.
                MyRow["QueueLength"] = Rb_SingleSelect.IsChecked.Value ? int.Parse(Tb_MaxWaitCount.Text) : 0;
                MyRow["MaxConnection"] = Rb_SingleSelect.IsChecked.Value ? int.Parse(Tb_MaxServeCount.Text) : 0;
                // RoleId 4 marks the single-select role and 2 the button role. BindData maps a
                // stored "2" back to Rb_ButtonSelect and every other value to Rb_SingleSelect.
                MyRow["RoleId"] = Rb_SingleSelect.IsChecked.Value ? 4 : 2;
                // PowerId is a bit set: 1 allows viewing messages and 2 allows replying, so both
                // ticked gives 3. The check box handlers never leave reply ticked without view, so
                // the form produces 0, 1 or 3.
                int n = 0;
                if (Chk_AllowViewMessage.IsChecked.Value)
                {
                    n += 1;
                }
                if (Chk_AllowReplayMessage.IsChecked.Value)
                {
                    n += 2;
                }
                MyRow["PowerId"] = n;
                MyRow["Email"] = Tb_Email.Text.Trim();
                // Builds a comma list of the ticked group ids and drops the trailing comma: ids 3
                // and 7 give "3,7," and then "3,7". With no ticks the list stays empty and the
                // Remove is skipped.
                string groupidlist = "";
                List<int> gid = GetSelectGroups();
                foreach (int i in gid)
                {
                    groupidlist = groupidlist + i.ToString() + ",";
                }
                if (groupidlist.Length > 1)
                {
                    groupidlist = groupidlist.Remove(groupidlist.LastIndexOf(","));
                }

                MyRow["GroupIdList"] = groupidlist;
                // Service card texts are written even when the card switch is off; CheckInput only
                // validates them when the switch is on.
                MyRow["UseServiceCard"] = this.Chk_ShowServiceCard.IsChecked.Value;
                MyRow["Name1"] = CommonClass.AssembleLanguageString(Tb_ServiceCardCol1.Text.Trim(), Tb_ServiceCardCol1_CHT.Text.Trim(), Tb_ServiceCardCol1_EN.Text.Trim());
                MyRow["Value1"] = CommonClass.AssembleLanguageString(Tb_ServiceCardCon1.Text.Trim(), Tb_ServiceCardCon1_CHT.Text.Trim(), Tb_ServiceCardCon1_EN.Text.Trim());
                MyRow["Name2"] = CommonClass.AssembleLanguageString(Tb_ServiceCardCol2.Text.Trim(), Tb_ServiceCardCol2_CHT.Text.Trim(), Tb_ServiceCardCol2_EN.Text.Trim());
                MyRow["Value2"] = CommonClass.AssembleLanguageString(Tb_ServiceCardCon2.Text.Trim(), Tb_ServiceCardCon2_CHT.Text.Trim(), Tb_ServiceCardCon2_EN.Text.Trim());
                MyRow["Name3"] = CommonClass.AssembleLanguageString(Tb_ServiceCardCol3.Text.Trim(), Tb_ServiceCardCol3_CHT.Text.Trim(), Tb_ServiceCardCol3_EN.Text.Trim());
                MyRow["Value3"] = CommonClass.AssembleLanguageString(Tb_ServiceCardCon3.Text.Trim(), Tb_ServiceCardCon3_CHT.Text.Trim(), Tb_ServiceCardCon3_EN.Text.Trim());
                MyRow["Name4"] = CommonClass.AssembleLanguageString(Tb_ServiceCardCol4.Text.Trim(), Tb_ServiceCardCol4_CHT.Text.Trim(), Tb_ServiceCardCol4_EN.Text.Trim());
                MyRow["Value4"] = CommonClass.AssembleLanguageString(Tb_ServiceCardCon4.Text.Trim(), Tb_ServiceCardCon4_CHT.Text.Trim(), Tb_ServiceCardCon4_EN.Text.Trim());
                MyRow["Name5"] = CommonClass.AssembleLanguageString(Tb_ServiceCardCol5.Text.Trim(), Tb_ServiceCardCol5_CHT.Text.Trim(), Tb_ServiceCardCol5_EN.Text.Trim());
                MyRow["Value5"] = CommonClass.AssembleLanguageString(Tb_ServiceCardCon5.Text.Trim(), Tb_ServiceCardCon5_CHT.Text.Trim(), Tb_ServiceCardCon5_EN.Text.Trim());
                MyRow["Name6"] = "";
                MyRow["Value6"] = "";
                // Rows.Add copies the values by position into a new row of userDataSet's table, so
                // MyRow itself is never added. In edit mode ItemArray returns the proposed values
                // set above, and the source row's column order has to line up with the schema
                // built by InitDataSet.
                userDataSet.Tables[0].Rows.Add(MyRow.ItemArray);
                string info = "";
                // SaveUser receives the one-row DataSet and the id (zero or less for add), and
                // reports a failure reason through info.
                if (ParentWindow.AdminMainGrid.SaveUser(userDataSet, MyDataId, out info))
                {
                    // The shared row is committed only after SaveUser returned true, so the cached
                    // user list takes the new values only on success.
                    if (MyDataId > 0)
                    {
                        MyRow.EndEdit();
                    }
                    ParentWindow.AdminMainGrid.LC_GetGroups(0);
                    adminMainGrid.ShowAlertBox(ParentWindow, adminMainGrid.GetDynamicString("S_Str_OperationSucceed"), adminMainGrid.GetDynamicString("S_Str_OperationSucceed"), AlertType.Information);
                    // OK closes the window and hands focus back to the main admin window.
                    if (!isAddContinu)
                    {
                        ParentWindow.Close();
                        adminMainGrid.ParentWindow.Focus();
                    }
                    else
                    {
                        // Add-continue rebinds the group list from the saved ids. In add mode
                        // BindGroupView ignores the ids and re-ticks the default groups. In edit
                        // mode, where the button is collapsed, this path is reached by pressing
                        // Enter in the serve-count box. The other inputs are not cleared, so the
                        // next entry starts from the values just saved.
                        if (!string.IsNullOrEmpty(groupidlist))
                        {
                            string[] groupids = groupidlist.Split(',');
                            BindGroupView(groupids);
                        }
                        else
                        {
                            // With no ids, an empty string is split, which gives one empty entry
                            // that matches no GroupId; in edit mode no group ends up ticked.
                            List<int> gGs = new List<int>();
                            string groupids = "";
                            foreach (int i in gGs)
                            {
                                groupids = groupids + i.ToString() + ",";
                            }
                            string[] groupid = groupids.Split(',');
                            BindGroupView(groupid);
                        }
                        // Focus returns to the user id box, ready for the next entry.
                        this.Tb_UserID.Focus();
                    }
                }
                else
                {
                    // A failed save discards the proposed values, so the shared row keeps what it
                    // had.
                    if (MyDataId > 0)
                    {
                        MyRow.CancelEdit();
                    }
                    ParentWindow.AdminMainGrid.LC_GetGroups(0);
                    if (info != "")
                    {
                        string errorMsg = "";
                        // Known codes from SaveUser get their own message and any other code falls
                        // back to the generic failure text; the raw code is appended in brackets
                        // to the detail line.
                        switch (info)
                        {
                            case "INVALIDUSER":
                                errorMsg = adminMainGrid.GetDynamicString("Exception_InvalidUser");
                                break;
                            case "REPEATID":
                                errorMsg = adminMainGrid.GetDynamicString("Exception_REPEATID");
                                break;
                            case "USERONLINE":
                                errorMsg = adminMainGrid.GetDynamicString("A_AdminUserMange_Online");
                                break;

                            default:
                                errorMsg = adminMainGrid.GetDynamicString("A_SaveUserInfoFailTab1");
                                break;

                        }

                        adminMainGrid.ShowAlertBox(ParentWindow, errorMsg, adminMainGrid.GetDynamicString("A_SaveUserInfoFailTab2") + errorMsg + "(" + info + ")", AlertType.Warning);
                        // The group list is rebuilt after the alert, just as on the add-continue
                        // path.
                        if (!string.IsNullOrEmpty(groupidlist))
                        {
                            string[] groupids = groupidlist.Split(',');
                            BindGroupView(groupids);
                        }
                        else
                        {
                            List<int> gGs = new List<int>();
                            string groupids = "";
                            foreach (int i in gGs)
                            {
                                groupids = groupids + i.ToString() + ",";
                            }
                            string[] groupid = groupids.Split(',');
                            BindGroupView(groupid);
                        }
                        this.Tb_UserID.Focus();
                    }
                    else
                    {
                        // An empty info means no reason was given, so only the generic failure
                        // alert is shown and the group list and focus are left alone.
                        adminMainGrid.ShowAlertBox(ParentWindow, adminMainGrid.GetDynamicString("A_SaveUserInfoFailTab1"), adminMainGrid.GetDynamicString("A_SaveUserInfoFailTab2"), AlertType.Warning);
                    }
                }
            }
        }
        /// <summary>
        /// Hides the host window rather than closing it, so the public Init can later load another
        /// record into the same control.
        /// </summary>
        private void Cancel()
        {
            this.ParentWindow.Hide();
        }
        #endregion

        #region 各种检查
        /// <summary>
        /// Matches a single language name against the shared LCRegex.UserName pattern.
        /// </summary>
        private bool CheckUserName(string username)
        {
            string pattern = LCRegex.UserName;
            return Regex.IsMatch(username, pattern);
        }
        /// <summary>
        /// Checks the inputs in a fixed order and stops at the first problem. It shows an alert and
        /// focuses the offending box. For per-language boxes it also switches Cb_Language to that
        /// language (0 for the base box, 1 for _CHT, 2 for _EN), so the box becomes visible.
        /// Returns true only when every check passes.
        /// </summary>
        private bool CheckInput()
        {
            int length = 0;

            // User id checks: the id is required, then checked against a limit of 20 by
            // CommonClass.ValidateStringLength, then matched against LCRegex.ConventionalString.
            if (this.Tb_UserID.Text.Trim() == "")
            {
                adminMainGrid.ShowAlertBox(ParentWindow, adminMainGrid.GetDynamicString("A_SaveUserInfoFailTab3"), adminMainGrid.GetDynamicString("A_SaveUserInfoFailTab4"), AlertType.Warning);
                this.Tb_UserID.Focus();
                return false;
            }

            //工号为非0开头的数字
            System.Text.RegularExpressions.Regex reg = new Regex(@"^[1-9]\d*$");
            if (this.Tb_UserID.Text.Trim() != "" && !CommonClass.ValidateStringLength(this.Tb_UserID.Text.Trim(), 20, out length))
            {
                adminMainGrid.ShowAlertBox(ParentWindow, adminMainGrid.GetDynamicString("A_UserManger_UserIdTooLong"), adminMainGrid.GetDynamicString("A_UserManger_UserIdTooLong"), AlertType.Error);
                this.Tb_UserID.Focus();
                return false;
            }

            string Mystr = LCRegex.ConventionalString;
            if (this.Tb_UserID.Text.Trim() != "" && !Regex.IsMatch(this.Tb_UserID.Text, Mystr))
            {
                adminMainGrid.ShowAlertBox(ParentWindow, GetDynamicString("Error_ConventionalString"), GetDynamicString("Error_ConventionalString_Desc"), AlertType.Error);
                this.Tb_UserID.Focus();
                return false;
            }

            // At least one of the three name languages must be filled. Each filled name must match
            // the user name pattern and then pass the length check with a limit of 20, checked in
            // language order.
            if (this.Tb_UserName.Text.Trim() == "" && this.Tb_UserName_CHT.Text.Trim() == "" && this.Tb_UserName_EN.Text.Trim() == "")
            {
                adminMainGrid.ShowAlertBox(ParentWindow, adminMainGrid.GetDynamicString("A_SaveUserInfoFailTab7"), adminMainGrid.GetDynamicString("A_SaveUserInfoFailTab8"), AlertType.Warning);
                Cb_Language.SelectedIndex = 0;
                this.Tb_UserName.Focus();
                return false;
            }
            //用户名规则限制
            if (this.Tb_UserName.Text.Trim() != "" && CheckUserName(this.Tb_UserName.Text) == false)
            {
                adminMainGrid.ShowAlertBox(ParentWindow, adminMainGrid.GetDynamicString("Error_Regex_UserName"), adminMainGrid.GetDynamicString("Error_Regex_UserName_Desc"), AlertType.Warning);
                Cb_Language.SelectedIndex = 0;
                this.Tb_UserName.Focus();
                return false;
            }
            //用户名规则限制
            if (this.Tb_UserName_CHT.Text.Trim() != "" && CheckUserName(this.Tb_UserName_CHT.Text) == false)
            {
                adminMainGrid.ShowAlertBox(ParentWindow, adminMainGrid.GetDynamicString("Error_Regex_UserName"), adminMainGrid.GetDynamicString("Error_Regex_UserName_Desc"), AlertType.Warning);
                Cb_Language.SelectedIndex = 1;
                this.Tb_UserName_CHT.Focus();
                return false;
            }

            //用户名规则限制
            if (this.Tb_UserName_EN.Text.Trim() != "" && CheckUserName(this.Tb_UserName_EN.Text) == false)
            {
                adminMainGrid.ShowAlertBox(ParentWindow, adminMainGrid.GetDynamicString("Error_Regex_UserName"), adminMainGrid.GetDynamicString("Error_Regex_UserName_Desc"), AlertType.Warning);
                Cb_Language.SelectedIndex = 2;
                this.Tb_UserName_EN.Focus();
                return false;
            }

            if (this.Tb_UserName.Text.Trim() != "" && !CommonClass.ValidateStringLength(this.Tb_UserName.Text.Trim(), 20, out length))
            {
                adminMainGrid.ShowAlertBox(ParentWindow, adminMainGrid.GetDynamicString("A_UserManger_UserNameTooLong"), adminMainGrid.GetDynamicString("A_UserManger_UserNameTooLong"), AlertType.Error);
                Cb_Language.SelectedIndex = 0;
                this.Tb_UserName.Focus();
                return false;
            }

            if (this.Tb_UserName_CHT.Text.Trim() != "" && !CommonClass.ValidateStringLength(this.Tb_UserName_CHT.Text.Trim(), 20, out length))
            {
                adminMainGrid.ShowAlertBox(ParentWindow, adminMainGrid.GetDynamicString("A_UserManger_UserNameTooLong"), adminMainGrid.GetDynamicString("A_UserManger_UserNameTooLong"), AlertType.Error);
                Cb_Language.SelectedIndex = 1;
                this.Tb_UserName_CHT.Focus();
                return false;
            }

            if (this.Tb_UserName_EN.Text.Trim() != "" && !CommonClass.ValidateStringLength(this.Tb_UserName_EN.Text.Trim(), 20, out length))
            {
                adminMainGrid.ShowAlertBox(ParentWindow, adminMainGrid.GetDynamicString("A_UserManger_UserNameTooLong"), adminMainGrid.GetDynamicString("A_UserManger_UserNameTooLong"), AlertType.Error);
                Cb_Language.SelectedIndex = 2;
                this.Tb_UserName_EN.Focus();
                return false;
            }
            // Email is optional, but a non-empty value must match LCRegex.EmailOnly.
            reg = new Regex(LCRegex.EmailOnly);
            if (Tb_Email.Text.Trim() != "" && !reg.IsMatch(Tb_Email.Text))
            {
                adminMainGrid.ShowAlertBox(ParentWindow, adminMainGrid.GetDynamicString("A_EmailInputErr"), adminMainGrid.GetDynamicString("A_EmailInputErrSet"), AlertType.Error);
                Tb_Email.Focus();
                return false;
            }
            // In add mode both password boxes are required. The password must be 6 to 14 ASCII
            // letters or digits, so "abc12" fails on length and "abc 123" fails on the space. The
            // two entries must also match after trimming.
            if (MyDataId <= 0)
            {
                //添加用户需加入密码判断
                if (this.Tb_Password.Password == "" || this.Tb_ConfirmPassword.Password == "")
                {
                    adminMainGrid.ShowAlertBox(ParentWindow, adminMainGrid.GetDynamicString("A_PassWordInput"), adminMainGrid.GetDynamicString("A_PassWordInput"), AlertType.Warning);
                    this.Tb_Password.Focus();
                    return false;
                }
                string strRegExp = "^[a-zA-Z0-9]{6,14}$";
                if (!Regex.IsMatch(this.Tb_Password.Password, strRegExp))
                {
                    adminMainGrid.ShowAlertBox(ParentWindow, adminMainGrid.GetDynamicString("A_PassWordErr"), adminMainGrid.GetDynamicString("A_PassWordRule"), AlertType.Warning);
                    this.Tb_Password.Focus();
                    return false;
                }
                //判断两次密码是否一致
                if (this.Tb_Password.Password.Trim() != this.Tb_ConfirmPassword.Password.Trim())
                {
                    adminMainGrid.ShowAlertBox(adminMainGrid.GetDynamicString("A_PassWordConfirm"), adminMainGrid.GetDynamicString("A_PassWordConfirm"), AlertType.Warning);
                    this.Tb_Password.Focus();
                    return false;
                }
            }
            else
            {
                //修改用户需加入密码判断
                string strRegExp = "^[a-zA-Z0-9]{6,14}$";
                // In edit mode an empty password is allowed and skips the pattern check, while a
                // non-empty one must meet the same 6-to-14 letters-or-digits rule. The
                // confirmation must still match, so typing only in the confirm box is rejected.
                if (this.Tb_Password.Password != "" && !Regex.IsMatch(this.Tb_Password.Password, strRegExp))
                {
                    adminMainGrid.ShowAlertBox(ParentWindow, adminMainGrid.GetDynamicString("A_PassWordErr"), adminMainGrid.GetDynamicString("A_PassWordRule"), AlertType.Warning);
                    this.Tb_Password.Focus();
                    return false;
                }
                //判断两次密码是否一致
                if (this.Tb_Password.Password.Trim() != this.Tb_ConfirmPassword.Password.Trim())
                {
                    adminMainGrid.ShowAlertBox(ParentWindow, adminMainGrid.GetDynamicString("A_PassWordConfirm"), adminMainGrid.GetDynamicString("A_PassWordConfirm"), AlertType.Warning);
                    this.Tb_Password.Focus();
                    return false;
                }
            }

            // Card rows are validated only when the card switch is ticked. Rows 1 to 5 are checked
            // in order, and the first failing row stops the whole check.
            if (this.Chk_ShowServiceCard.IsChecked.GetValueOrDefault() && this.Chk_ShowServiceCard.IsChecked.HasValue)
            {
                if (!CheckServiceCard(Tb_ServiceCardCol1, Tb_ServiceCardCol1_CHT, Tb_ServiceCardCol1_EN, Tb_ServiceCardCon1, Tb_ServiceCardCon1_CHT, Tb_ServiceCardCon1_EN))
                    return false;

                if (!CheckServiceCard(Tb_ServiceCardCol2, Tb_ServiceCardCol2_CHT, Tb_ServiceCardCol2_EN, Tb_ServiceCardCon2, Tb_ServiceCardCon2_CHT, Tb_ServiceCardCon2_EN))
                    return false;

                if (!CheckServiceCard(Tb_ServiceCardCol3, Tb_ServiceCardCol3_CHT, Tb_ServiceCardCol3_EN, Tb_ServiceCardCon3, Tb_ServiceCardCon3_CHT, Tb_ServiceCardCon3_EN))
                    return false;

                if (!CheckServiceCard(Tb_ServiceCardCol4, Tb_ServiceCardCol4_CHT, Tb_ServiceCardCol4_EN, Tb_ServiceCardCon4, Tb_ServiceCardCon4_CHT, Tb_ServiceCardCon4_EN))
                    return false;

                if (!CheckServiceCard(Tb_ServiceCardCol5, Tb_ServiceCardCol5_CHT, Tb_ServiceCardCol5_EN, Tb_ServiceCardCon5, Tb_ServiceCardCon5_CHT, Tb_ServiceCardCon5_EN))
                    return false;

            }
            // Single-select users need both limits: each must be non-empty, digits only, and, once
            // parsed, between 1 and 100 inclusive. The digits pattern accepts "0" and leading
            // zeros, so "0" is caught by the range test and "007" passes as 7. Button-role users
            // skip these checks, and SubmitData writes 0 for both.
            if (Rb_SingleSelect.IsChecked.Value)
            {
                if (Tb_MaxWaitCount.Text.Trim() == "")
                {
                    adminMainGrid.ShowAlertBox(ParentWindow, adminMainGrid.GetDynamicString("A_MaxWaitingInput"), adminMainGrid.GetDynamicString("A_MaxWaitingInput"), AlertType.Warning);
                    this.Tb_MaxWaitCount.Focus();
                    return false;
                }
                if (Tb_MaxServeCount.Text.Trim() == "")
                {
                    adminMainGrid.ShowAlertBox(ParentWindow, adminMainGrid.GetDynamicString("A_ConcurrentChatInput"), adminMainGrid.GetDynamicString("A_ConcurrentChatInput"), AlertType.Warning);
                    this.Tb_MaxServeCount.Focus();
                    return false;
                }
                reg = new Regex(@"^[0-9]\d*$");
                if (!reg.IsMatch(this.Tb_MaxWaitCount.Text.Trim()))
                {
                    adminMainGrid.ShowAlertBox(ParentWindow, adminMainGrid.GetDynamicString("A_MaxWaitingRule"), adminMainGrid.GetDynamicString("A_MaxWaitingRule"), AlertType.Warning);
                    this.Tb_MaxWaitCount.Focus();
                    return false;
                }
                if (!reg.IsMatch(this.Tb_MaxServeCount.Text.Trim()))
                {
                    adminMainGrid.ShowAlertBox(ParentWindow, adminMainGrid.GetDynamicString("A_ConcurrentChatRule"), adminMainGrid.GetDynamicString("A_ConcurrentChatRule"), AlertType.Warning);
                    this.Tb_MaxServeCount.Focus();
                    return false;
                }
                int number = 0;
                // A value that passes the digits pattern but is too large for int, such as
                // 99999999999, fails TryParse, becomes 0 and is rejected by the range test.
                if (!int.TryParse(Tb_MaxWaitCount.Text, out number))
                {
                    number = 0;
                }
                if (number <= 0 || number > 100)
                {
                    adminMainGrid.ShowAlertBox(ParentWindow, adminMainGrid.GetDynamicString("A_MaxWaitingRule"), adminMainGrid.GetDynamicString("A_MaxWaitingRule"), AlertType.Warning);
                    this.Tb_MaxWaitCount.Focus();
                    return false;
                }
                if (!int.TryParse(Tb_MaxServeCount.Text, out number))
                {
                    number = 0;
                }
                if (number <= 0 || number > 100)
                {
                    adminMainGrid.ShowAlertBox(ParentWindow, adminMainGrid.GetDynamicString("A_ConcurrentChatRule"), adminMainGrid.GetDynamicString("A_ConcurrentChatRule"), AlertType.Warning);
                    this.Tb_MaxServeCount.Focus();
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Validates one service card row of name and value boxes in three languages. A row whose
        /// three name boxes are all blank passes untouched, even if values were typed. Otherwise
        /// each filled name must not be reported too long by CommonClass.CheckStrTooLong with a
        /// limit of 20. At least one value language must be filled, and each filled value gets the
        /// same length check. Any failure shows an alert, switches Cb_Language to that box's
        /// language and focuses the box.
        /// </summary>
        private bool CheckServiceCard(TextBox Name_CN, TextBox Name_CHT, TextBox Name_EN, TextBox Value_CN, TextBox Value_CHT, TextBox Value_EN)
        {
            // Detail text for the length alerts, with the limit 20 placed into the localized
            // format string.
            string error = string.Format(LCUserLanguage.GetDynamicString("A_Toolongofx"), 20);
            if (Name_CN.Text.Trim() != "" || Name_CHT.Text.Trim() != "" || Name_EN.Text.Trim() != "")
            {
                if (Name_CN.Text.Trim() != "" && CommonClass.CheckStrTooLong(Name_CN.Text.Trim(), 20))
                {
                    adminMainGrid.ShowAlertBox(ParentWindow, LCUserLanguage.GetDynamicString("A_TooLong"), LCUserLanguage.GetDynamicString("A_ServiceCardItem") + "\r\n\r\n" + Name_CN.Text + "\r\n\r\n" + error, AlertType.Warning);
                    Cb_Language.SelectedIndex = 0;
                    Name_CN.Focus();
                    return false;
                }
                if (Name_CHT.Text.Trim() != "" && CommonClass.CheckStrTooLong(Name_CHT.Text.Trim(), 20))
                {
                    adminMainGrid.ShowAlertBox(ParentWindow, adminMainGrid.GetDynamicString("A_TooLong"), LCUserLanguage.GetDynamicString("A_ServiceCardItem") + "\r\n\r\n" + Name_CHT.Text + "\r\n\r\n" + error, AlertType.Warning);
                    Cb_Language.SelectedIndex = 1;
                    Name_CHT.Focus();
                    return false;
                }
                if (Name_EN.Text.Trim() != "" && CommonClass.CheckStrTooLong(Name_EN.Text.Trim(), 20))
                {
                    adminMainGrid.ShowAlertBox(ParentWindow, adminMainGrid.GetDynamicString("A_TooLong"), LCUserLanguage.GetDynamicString("A_ServiceCardItem") + "\r\n\r\n" + Name_EN.Text + "\r\n\r\n" + error, AlertType.Warning);
                    Cb_Language.SelectedIndex = 2;
                    Name_EN.Focus();
                    return false;
                }

                // A named row needs a value in at least one language; focus goes to the base
                // language's value box.
                if (Value_CN.Text.Trim() == "" && Value_CHT.Text.Trim() == "" && Value_EN.Text.Trim() == "")
                {
                    adminMainGrid.ShowAlertBox(ParentWindow, LCUserLanguage.GetDynamicString("A_LangInfoInput"), LCUserLanguage.GetDynamicString("A_ServiceCardItem") + LCUserLanguage.GetDynamicString("A_LangInfoInput"), AlertType.Warning);
                    Cb_Language.SelectedIndex = 0;
                    Value_CN.Focus();
                    return false;
                }

                if (Value_CN.Text.Trim() != "" && CommonClass.CheckStrTooLong(Value_CN.Text.Trim(), 20))
                {
                    adminMainGrid.ShowAlertBox(ParentWindow, adminMainGrid.GetDynamicString("A_TooLong"), LCUserLanguage.GetDynamicString("A_ServiceCardItemvalue") + "\r\n\r\n" + Name_CN.Text + "\r\n\r\n" + error, AlertType.Warning);
                    Cb_Language.SelectedIndex = 0;
                    Value_CN.Focus();
                    return false;
                }
                if (Value_CHT.Text.Trim() != "" && CommonClass.CheckStrTooLong(Value_CHT.Text.Trim(), 20))
                {
                    adminMainGrid.ShowAlertBox(ParentWindow, adminMainGrid.GetDynamicString("A_TooLong"), LCUserLanguage.GetDynamicString("A_ServiceCardItemvalue") + "\r\n\r\n" + Name_CHT.Text + "\r\n\r\n" + error, AlertType.Warning);
                    Cb_Language.SelectedIndex = 1;
                    Value_CHT.Focus();
                    return false;
                }
                if (Value_EN.Text.Trim() != "" && CommonClass.CheckStrTooLong(Value_EN.Text.Trim(), 20))
                {
                    adminMainGrid.ShowAlertBox(ParentWindow, adminMainGrid.GetDynamicString("A_TooLong"), LCUserLanguage.GetDynamicString("A_ServiceCardItemvalue") + "\r\n\r\n" + Name_EN.Text + "\r\n\r\n" + error, AlertType.Warning);
                    Cb_Language.SelectedIndex = 2;
                    Value_EN.Focus();
                    return false;
                }
            }
            return true;
        }

        private string GetErrorMess(string strKey)
        {
            string strError = "";
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle,
                                        new System.Threading.ThreadStart(
                                            delegate
                                            {
                                                strError = adminMainGrid.GetDynamicString(strKey); ;

                                            }
                                        ));
            return strError;
        }

        #endregion

        #region 绑定数据BindData
        /// <summary>
        /// BindData
        /// </summary>
        private void BindData()
        {
            //如果编辑人员
            if (MyDataId > 0)
            {
                // Edit mode: the user id cannot be changed, so its box is disabled and read-only.
                // The rest of the form is filled from the cached row whose AutoUserId equals
                // MyDataId.
                Tb_UserID.IsEnabled = false;
                Tb_UserID.IsReadOnly = true;
                try
                {
                    // MyRow is cleared first, so a failed lookup leaves no row from an earlier
                    // record. Either early return below also skips the ResizeListView call at the
                    // end.
                    MyRow = null;
                    if (LCUser.AdminUserDataSet == null || LCUser.AdminUserDataSet.Tables.Count == 0)
                    {
                        adminMainGrid.ShowAlertBox(ParentWindow, adminMainGrid.GetDynamicString("A_NoGroupInfo"), adminMainGrid.GetDynamicString("A_NoGroupInfo"), AlertType.Warning);
                        return;
                    }
                    // The id goes into the filter expression as a quoted literal; an id that
                    // matches no row gets the not-found alert.
                    DataRow[] dr = LCUser.AdminUserDataSet.Tables[0].Select("AutoUserId='" + MyDataId.ToString() + "'");
                    if (dr == null || dr.Length == 0)
                    {
                        adminMainGrid.ShowAlertBox(ParentWindow, adminMainGrid.GetDynamicString("A_NotFindData"), adminMainGrid.GetDynamicString("A_NotFindData"), AlertType.Warning);
                        return;
                    }
                    MyRow = dr[0];
                    // The role radio is set before the limit and card fields because
                    // Rb_SingleSelect_Checked unticks the card switch and may write 5 into an
                    // empty or 0 limit box. The values loaded below then overwrite those side
                    // effects.
                    if (MyRow["RoleId"].ToString() == "2")
                    {
                        Rb_SingleSelect.IsChecked = false;
                        Rb_ButtonSelect.IsChecked = true;
                    }
                    else
                    {
                        Rb_ButtonSelect.IsChecked = false;
                        Rb_SingleSelect.IsChecked = true;
                    }
                    Tb_UserID.Text = MyRow["UserId"].ToString();

                    string UserNameAll = MyRow["UserName"].ToString();

                    // Indexes 0, 1 and 2 pick the base, _CHT and _EN parts of the merged name, the
                    // same order as Cb_Language.
                    Tb_UserName.Text = LCUser.GetLanguageStringForEdit(UserNameAll, 0);
                    Tb_UserName_CHT.Text = LCUser.GetLanguageStringForEdit(UserNameAll, 1);
                    Tb_UserName_EN.Text = LCUser.GetLanguageStringForEdit(UserNameAll, 2);

                    Tb_Email.Text = MyRow["Email"].ToString();
                    // The password boxes are left empty; in edit mode a blank password passes
                    // CheckInput and is sent as an empty string.
                    Tb_Password.Password = "";
                    Tb_ConfirmPassword.Password = "";
                    // The stored comma list of group ids is split and used to tick the matching
                    // groups; an empty list ticks none.
                    string groupidlist = MyRow["groupidlist"].ToString();
                    if (!string.IsNullOrEmpty(groupidlist))
                    {
                        string[] groupids = groupidlist.Split(',');
                        BindGroupView(groupids);
                    }
                    else
                    {
                        List<int> gGs = new List<int>();
                        string groupids = "";
                        foreach (int i in gGs)
                        {
                            groupids = groupids + i.ToString() + ",";
                        }
                        string[] groupid = groupids.Split(',');
                        BindGroupView(groupid);
                    }

                    // The PowerId bits are decoded back into the two check boxes: 3 ticks both, 1
                    // ticks only view, and a non-numeric value is treated as 0.
                    int powerId = 0;
                    if (!int.TryParse(MyRow["PowerId"].ToString(), out powerId))
                        powerId = 0;

                    Chk_AllowViewMessage.IsChecked = (powerId & 1) > 0;
                    Chk_AllowReplayMessage.IsChecked = (powerId & 2) > 0;

                    // Missing or non-numeric limits show as 0.
                    int queueLength = 0;

                    if (!int.TryParse(MyRow["QueueLength"].ToString(), out queueLength))
                        queueLength = 0;

                    Tb_MaxWaitCount.Text = queueLength.ToString();

                    int maxconnetion = 0;

                    if (!int.TryParse(MyRow["MaxConnection"].ToString(), out maxconnetion))
                        maxconnetion = 0;

                    Tb_MaxServeCount.Text = maxconnetion.ToString();
                    bool showservicecard = false;

                    // UseServiceCard is parsed from its text form, so DBNull, whose text is empty,
                    // or any other non-boolean text leaves the switch off.
                    if (!bool.TryParse(MyRow["UseServiceCard"].ToString(), out showservicecard))
                        showservicecard = false;

                    // Each card name and value is split into its three language parts the same way
                    // as the user name.
                    Tb_ServiceCardCol1.Text = LCUser.GetLanguageStringForEdit(MyRow["Name1"], 0);
                    Tb_ServiceCardCol1_CHT.Text = LCUser.GetLanguageStringForEdit(MyRow["Name1"], 1);
                    Tb_ServiceCardCol1_EN.Text = LCUser.GetLanguageStringForEdit(MyRow["Name1"], 2);

                    Tb_ServiceCardCon1.Text = LCUser.GetLanguageStringForEdit(MyRow["Value1"], 0);
                    Tb_ServiceCardCon1_CHT.Text = LCUser.GetLanguageStringForEdit(MyRow["Value1"], 1);
                    Tb_ServiceCardCon1_EN.Text = LCUser.GetLanguageStringForEdit(MyRow["Value1"], 2);

                    Tb_ServiceCardCol2.Text = LCUser.GetLanguageStringForEdit(MyRow["Name2"], 0);
                    Tb_ServiceCardCol2_CHT.Text = LCUser.GetLanguageStringForEdit(MyRow["Name2"], 1);
                    Tb_ServiceCardCol2_EN.Text = LCUser.GetLanguageStringForEdit(MyRow["Name2"], 2);

                    Tb_ServiceCardCon2.Text = LCUser.GetLanguageStringForEdit(MyRow["Value2"], 0);
                    Tb_ServiceCardCon2_CHT.Text = LCUser.GetLanguageStringForEdit(MyRow["Value2"], 1);
                    Tb_ServiceCardCon2_EN.Text = LCUser.GetLanguageStringForEdit(MyRow["Value2"], 2);

                    Tb_ServiceCardCol3.Text = LCUser.GetLanguageStringForEdit(MyRow["Name3"], 0);
                    Tb_ServiceCardCol3_CHT.Text = LCUser.GetLanguageStringForEdit(MyRow["Name3"], 1);
                    Tb_ServiceCardCol3_EN.Text = LCUser.GetLanguageStringForEdit(MyRow["Name3"], 2);

                    Tb_ServiceCardCon3.Text = LCUser.GetLanguageStringForEdit(MyRow["Value3"], 0);
                    Tb_ServiceCardCon3_CHT.Text = LCUser.GetLanguageStringForEdit(MyRow["Value3"], 1);
                    Tb_ServiceCardCon3_EN.Text = LCUser.GetLanguageStringForEdit(MyRow["Value3"], 2);

                    Tb_ServiceCardCol4.Text = LCUser.GetLanguageStringForEdit(MyRow["Name4"], 0);
                    Tb_ServiceCardCol4_CHT.Text = LCUser.GetLanguageStringForEdit(MyRow["Name4"], 1);
                    Tb_ServiceCardCol4_EN.Text = LCUser.GetLanguageStringForEdit(MyRow["Name4"], 2);

                    Tb_ServiceCardCon4.Text = LCUser.GetLanguageStringForEdit(MyRow["Value4"], 0);
                    Tb_ServiceCardCon4_CHT.Text = LCUser.GetLanguageStringForEdit(MyRow["Value4"], 1);
                    Tb_ServiceCardCon4_EN.Text = LCUser.GetLanguageStringForEdit(MyRow["Value4"], 2);

                    Tb_ServiceCardCol5.Text = LCUser.GetLanguageStringForEdit(MyRow["Name5"], 0);
                    Tb_ServiceCardCol5_CHT.Text = LCUser.GetLanguageStringForEdit(MyRow["Name5"], 1);
                    Tb_ServiceCardCol5_EN.Text = LCUser.GetLanguageStringForEdit(MyRow["Name5"], 2);

                    Tb_ServiceCardCon5.Text = LCUser.GetLanguageStringForEdit(MyRow["Value5"], 0);
                    Tb_ServiceCardCon5_CHT.Text = LCUser.GetLanguageStringForEdit(MyRow["Value5"], 1);
                    Tb_ServiceCardCon5_EN.Text = LCUser.GetLanguageStringForEdit(MyRow["Value5"], 2);

                    // The switch is set last. Ticking it raises Chk_ShowServiceCard_Checked, which
                    // enables all thirty card boxes.
                    Chk_ShowServiceCard.IsChecked = showservicecard;
                }
                catch (Exception e)
                {
                    // Any exception while loading is reported together with the class name, the
                    // method name and the exception itself.
                    adminMainGrid.ShowAlertBox(ParentWindow, "LCAdminAddUser", "BindData", adminMainGrid.GetDynamicString("A_NotFindData"), adminMainGrid.GetDynamicString("A_NotFindData"), e, AlertType.Warning);
                }
            }
            else
            {
                // Add mode: the user id becomes editable, the inputs are reset to defaults, the
                // default groups are ticked and the preset card labels are filled and locked
                // again.
                Tb_UserID.IsEnabled = true;
                Tb_UserID.IsReadOnly = false;
                ClearInput();
                BindGroupView(null);
                InitServiceInfo();
            }
            // Column widths are re-pinned after the list has been rebound.
            ResizeListView();
        }
        /// <summary>
        /// Resets every input to add-mode defaults: single-select role, empty text and password
        /// boxes, and blank, disabled card rows with the switch off. Both message permissions are
        /// cleared, and both limits get 5 because the radio was just set to single-select.
        /// </summary>
        public void ClearInput()
        {
            this.Rb_SingleSelect.IsChecked = true;
            this.Tb_UserID.Text = "";
            this.Tb_UserName.Text = "";
            this.Tb_UserName_CHT.Text = "";
            this.Tb_UserName_EN.Text = "";
            this.Tb_Email.Text = "";
            this.Tb_Password.Password = "";
            this.Tb_ConfirmPassword.Password = "";
            ClearServiceCard();
            if (this.Rb_SingleSelect.IsChecked.GetValueOrDefault() && this.Rb_SingleSelect.IsChecked.HasValue)
            {
                this.Tb_MaxWaitCount.Text = "5";
                this.Tb_MaxServeCount.Text = "5";
            }
            else
            {
                this.Tb_MaxWaitCount.Text = "";
                this.Tb_MaxServeCount.Text = "";
            }
            Chk_ShowServiceCard.IsChecked = false;
            SetElement(false);
            Chk_AllowViewMessage.IsChecked = false;
            Chk_AllowReplayMessage.IsChecked = false;
        }

        /// <summary>
        /// Blanks all thirty card boxes: five rows of name and value in three languages. Labels
        /// filled by InitServiceInfo are cleared too, which is why BindData's add branch calls
        /// InitServiceInfo after ClearInput.
        /// </summary>
        private void ClearServiceCard()
        {
            Tb_ServiceCardCol1.Text = "";
            Tb_ServiceCardCol1_CHT.Text = "";
            Tb_ServiceCardCol1_EN.Text = "";

            Tb_ServiceCardCon1.Text = "";
            Tb_ServiceCardCon1_CHT.Text = "";
            Tb_ServiceCardCon1_EN.Text = "";

            Tb_ServiceCardCol2.Text = "";
            Tb_ServiceCardCol2_CHT.Text = "";
            Tb_ServiceCardCol2_EN.Text = "";

            Tb_ServiceCardCon2.Text = "";
            Tb_ServiceCardCon2_CHT.Text = "";
            Tb_ServiceCardCon2_EN.Text = "";

            Tb_ServiceCardCol3.Text = "";
            Tb_ServiceCardCol3_CHT.Text = "";
            Tb_ServiceCardCol3_EN.Text = "";

            Tb_ServiceCardCon3.Text = "";
            Tb_ServiceCardCon3_CHT.Text = "";
            Tb_ServiceCardCon3_EN.Text = "";

            Tb_ServiceCardCol4.Text = "";
            Tb_ServiceCardCol4_CHT.Text = "";
            Tb_ServiceCardCol4_EN.Text = "";

            Tb_ServiceCardCon4.Text = "";
            Tb_ServiceCardCon4_CHT.Text = "";
            Tb_ServiceCardCon4_EN.Text = "";

            Tb_ServiceCardCol5.Text = "";
            Tb_ServiceCardCol5_CHT.Text = "";
            Tb_ServiceCardCol5_EN.Text = "";

            Tb_ServiceCardCon5.Text = "";
            Tb_ServiceCardCon5_CHT.Text = "";
            Tb_ServiceCardCon5_EN.Text = "";
        }

        /// <summary>
        /// Collects the GroupId of every Temp_dt row whose IsUserGroup parses as true, in the
        /// table's row order rather than the sorted view order. Empty IsUserGroup cells are
        /// skipped. With no table, no rows or no such column, the list is empty.
        /// </summary>
        List<int> GetSelectGroups()
        {
            List<int> gids = new List<int>();
            if (Temp_dt != null && Temp_dt.Rows.Count > 0 && Temp_dt.Columns.Contains("IsUserGroup"))
            {
                foreach (DataRow dr in Temp_dt.Rows)
                {
                    if (dr["IsUserGroup"].ToString().Trim() != "" && bool.Parse(dr["IsUserGroup"].ToString()))
                    {
                        dr["IsUserGroup"] = true;
                        gids.Add(int.Parse(dr["GroupId"].ToString()));
                    }
                }
            }
            return gids;
        }
        #endregion

        /// <summary>
        /// Rebuilds the group check list from a copy of LCUser.AdminGroupDataSet's first table, so
        /// ticking boxes does not touch the shared table. In add mode a row is ticked exactly when
        /// its IsDefault is true, and the argument is ignored. In edit mode a row is ticked when
        /// its trimmed GroupId equals one of the given ids: {"3","7"} ticks groups 3 and 7, and
        /// null ticks none. The view is sorted by GroupName and set as List1's DataContext.
        /// </summary>
        private void BindGroupView(string[] groupnames)
        {
            try
            {
                if (LCUser.AdminGroupDataSet != null && LCUser.AdminGroupDataSet.Tables.Count > 0)
                {
                    Temp_dt = LCUser.AdminGroupDataSet.Tables[0].Copy();
                    // The check column is added as a bool column only when it is missing, so
                    // GetSelectGroups finds it after any successful bind.
                    if (!Temp_dt.Columns.Contains("IsUserGroup"))
                    {
                        Temp_dt.Columns.Add("IsUserGroup", true.GetType());
                    }
                    if (isNew)
                    {
                        foreach (DataRow dr in Temp_dt.Rows)
                        {
                            dr["IsUserGroup"] = false;
                            // bool.Parse expects True or False text; an IsDefault that is not a
                            // boolean throws and lands in the catch below.
                            if (bool.Parse(dr["IsDefault"].ToString()))
                            {
                                dr["IsUserGroup"] = true;
                            }
                        }
                    }
                    else
                    {
                        foreach (DataRow dr in Temp_dt.Rows)
                        {
                            dr["IsUserGroup"] = false;
                            if (groupnames != null)
                            {
                                foreach (string s in groupnames)
                                {
                                    if (dr["GroupId"].ToString().Trim() == s.Trim())
                                    {
                                        dr["IsUserGroup"] = true;
                                    }
                                }
                            }
                        }
                    }
                    Temp_dt.DefaultView.Sort = "GroupName asc";
                    List1.DataContext = Temp_dt.DefaultView;
                    List1.Items.Refresh();
                }
                else
                {
                    List1.Items.Clear();
                }
            }
            catch (Exception ex)
            {
                adminMainGrid.ShowAlertBox(ParentWindow, "LCAdminAddUser.cs", "BindGroupView", LCUserLanguage.GetDynamicString("Exception_A_BindGroupView"), "", ex, AlertType.Warning);
            }
        }

        #region 语言转变
        /// <summary>
        /// Shows only the boxes for the chosen language. Everything is hidden first; then index 0
        /// shows the base boxes, 1 the _CHT boxes, and any other index the _EN boxes. Text in
        /// hidden boxes is kept and is still validated and saved.
        /// </summary>
        private void Cb_Language_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Tb_UserName.Visibility = Visibility.Hidden;
            Tb_UserName_CHT.Visibility = Visibility.Hidden;
            Tb_UserName_EN.Visibility = Visibility.Hidden;

            Tb_ServiceCardCol1.Visibility = Visibility.Hidden;
            Tb_ServiceCardCol1_CHT.Visibility = Visibility.Hidden;
            Tb_ServiceCardCol1_EN.Visibility = Visibility.Hidden;

            Tb_ServiceCardCon1.Visibility = Visibility.Hidden;
            Tb_ServiceCardCon1_CHT.Visibility = Visibility.Hidden;
            Tb_ServiceCardCon1_EN.Visibility = Visibility.Hidden;

            Tb_ServiceCardCol2.Visibility = Visibility.Hidden;
            Tb_ServiceCardCol2_CHT.Visibility = Visibility.Hidden;
            Tb_ServiceCardCol2_EN.Visibility = Visibility.Hidden;

            Tb_ServiceCardCon2.Visibility = Visibility.Hidden;
            Tb_ServiceCardCon2_CHT.Visibility = Visibility.Hidden;
            Tb_ServiceCardCon2_EN.Visibility = Visibility.Hidden;

            Tb_ServiceCardCol3.Visibility = Visibility.Hidden;
            Tb_ServiceCardCol3_CHT.Visibility = Visibility.Hidden;
            Tb_ServiceCardCol3_EN.Visibility = Visibility.Hidden;

            Tb_ServiceCardCon3.Visibility = Visibility.Hidden;
            Tb_ServiceCardCon3_CHT.Visibility = Visibility.Hidden;
            Tb_ServiceCardCon3_EN.Visibility = Visibility.Hidden;

            Tb_ServiceCardCol4.Visibility = Visibility.Hidden;
            Tb_ServiceCardCol4_CHT.Visibility = Visibility.Hidden;
            Tb_ServiceCardCol4_EN.Visibility = Visibility.Hidden;

            Tb_ServiceCardCon4.Visibility = Visibility.Hidden;
            Tb_ServiceCardCon4_CHT.Visibility = Visibility.Hidden;
            Tb_ServiceCardCon4_EN.Visibility = Visibility.Hidden;

            Tb_ServiceCardCol5.Visibility = Visibility.Hidden;
            Tb_ServiceCardCol5_CHT.Visibility = Visibility.Hidden;
            Tb_ServiceCardCol5_EN.Visibility = Visibility.Hidden;

            Tb_ServiceCardCon5.Visibility = Visibility.Hidden;
            Tb_ServiceCardCon5_CHT.Visibility = Visibility.Hidden;
            Tb_ServiceCardCon5_EN.Visibility = Visibility.Hidden;

            switch (Cb_Language.SelectedIndex)
            {
                case 0:
                    Tb_UserName.Visibility = Visibility.Visible;

                    Tb_ServiceCardCol1.Visibility = Visibility.Visible;
                    Tb_ServiceCardCon1.Visibility = Visibility.Visible;

                    Tb_ServiceCardCol2.Visibility = Visibility.Visible;
                    Tb_ServiceCardCon2.Visibility = Visibility.Visible;

                    Tb_ServiceCardCol3.Visibility = Visibility.Visible;
                    Tb_ServiceCardCon3.Visibility = Visibility.Visible;

                    Tb_ServiceCardCol4.Visibility = Visibility.Visible;
                    Tb_ServiceCardCon4.Visibility = Visibility.Visible;

                    Tb_ServiceCardCol5.Visibility = Visibility.Visible;
                    Tb_ServiceCardCon5.Visibility = Visibility.Visible;
                    break;
                case 1:
                    Tb_UserName_CHT.Visibility = Visibility.Visible;

                    Tb_ServiceCardCol1_CHT.Visibility = Visibility.Visible;
                    Tb_ServiceCardCon1_CHT.Visibility = Visibility.Visible;

                    Tb_ServiceCardCol2_CHT.Visibility = Visibility.Visible;
                    Tb_ServiceCardCon2_CHT.Visibility = Visibility.Visible;

                    Tb_ServiceCardCol3_CHT.Visibility = Visibility.Visible;
                    Tb_ServiceCardCon3_CHT.Visibility = Visibility.Visible;

                    Tb_ServiceCardCol4_CHT.Visibility = Visibility.Visible;
                    Tb_ServiceCardCon4_CHT.Visibility = Visibility.Visible;

                    Tb_ServiceCardCol5_CHT.Visibility = Visibility.Visible;
                    Tb_ServiceCardCon5_CHT.Visibility = Visibility.Visible;
                    break;
                default:
                    Tb_UserName_EN.Visibility = Visibility.Visible;

                    Tb_ServiceCardCol1_EN.Visibility = Visibility.Visible;
                    Tb_ServiceCardCon1_EN.Visibility = Visibility.Visible;

                    Tb_ServiceCardCol2_EN.Visibility = Visibility.Visible;
                    Tb_ServiceCardCon2_EN.Visibility = Visibility.Visible;

                    Tb_ServiceCardCol3_EN.Visibility = Visibility.Visible;
                    Tb_ServiceCardCon3_EN.Visibility = Visibility.Visible;

                    Tb_ServiceCardCol4_EN.Visibility = Visibility.Visible;
                    Tb_ServiceCardCon4_EN.Visibility = Visibility.Visible;

                    Tb_ServiceCardCol5_EN.Visibility = Visibility.Visible;
                    Tb_ServiceCardCon5_EN.Visibility = Visibility.Visible;
                    break;
            }
        }
        #endregion

        #region 按钮事件
        /// <summary>
        /// OK saves and, on success, closes the window.
        /// </summary>
        private void Btn_OK_Click(object sender, RoutedEventArgs e)
        {
            isAddContinu = false;
            SubmitData();
        }

        private void Btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            Cancel();
        }

        private void List1_Loaded(object sender, RoutedEventArgs e)
        {

        }



        #endregion

        /// <summary>
        /// Double-clicking the list also restores the fixed column widths.
        /// </summary>
        private void List1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ResizeListView();
        }

        /// <summary>
        /// Choosing the single-select role enables the service settings area, turns the card switch
        /// off and disables the card boxes. It also fills 5 into either limit box that is empty or
        /// 0, leaving other values alone.
        /// </summary>
        private void Rb_SingleSelect_Checked(object sender, RoutedEventArgs e)
        {
            ServiceSet.IsEnabled = true;
            Chk_ShowServiceCard.IsChecked = false;
            SetElement(false);
            if (Tb_MaxWaitCount.Text.Trim() == "" || Tb_MaxWaitCount.Text.Trim() == "0")
            {
                Tb_MaxWaitCount.Text = "5";
            }
            if (Tb_MaxServeCount.Text.Trim() == "" || Tb_MaxServeCount.Text.Trim() == "0")
            {
                Tb_MaxServeCount.Text = "5";
            }
        }

        /// <summary>
        /// Leaving single-select disables the service settings area. Only in add mode does it also
        /// turn the card switch off and reset both limits to 5. In edit mode the loaded values
        /// stay, though SubmitData saves 0 for both while the button role is selected.
        /// </summary>
        private void Rb_SingleSelect_Unchecked(object sender, RoutedEventArgs e)
        {
            ServiceSet.IsEnabled = false;
            if (isNew)
            {
                Chk_ShowServiceCard.IsChecked = false;
                SetElement(false);
                Tb_MaxWaitCount.Text = "5";
                Tb_MaxServeCount.Text = "5";
            }
        }

        /// <summary>
        /// The card switch enables or disables all thirty card boxes together; the unchecked
        /// handler below does the reverse.
        /// </summary>
        private void Chk_ShowServiceCard_Checked(object sender, RoutedEventArgs e)
        {
            SetElement(true);
        }

        private void Chk_ShowServiceCard_Unchecked(object sender, RoutedEventArgs e)
        {
            SetElement(false);
        }

        /// <summary>
        /// Sets IsEnabled on the name and value boxes of all five card rows in all three languages,
        /// thirty boxes in total. Their text and read-only state are left unchanged.
        /// </summary>
        private void SetElement(bool enable)
        {
            Tb_ServiceCardCol1.IsEnabled = enable;
            Tb_ServiceCardCol1_CHT.IsEnabled = enable;
            Tb_ServiceCardCol1_EN.IsEnabled = enable;
            Tb_ServiceCardCon1.IsEnabled = enable;
            Tb_ServiceCardCon1_CHT.IsEnabled = enable;
            Tb_ServiceCardCon1_EN.IsEnabled = enable;
            Tb_ServiceCardCol2.IsEnabled = enable;
            Tb_ServiceCardCol2_CHT.IsEnabled = enable;
            Tb_ServiceCardCol2_EN.IsEnabled = enable;
            Tb_ServiceCardCon2.IsEnabled = enable;
            Tb_ServiceCardCon2_CHT.IsEnabled = enable;
            Tb_ServiceCardCon2_EN.IsEnabled = enable;
            Tb_ServiceCardCol3.IsEnabled = enable;
            Tb_ServiceCardCol3_CHT.IsEnabled = enable;
            Tb_ServiceCardCol3_EN.IsEnabled = enable;
            Tb_ServiceCardCon3.IsEnabled = enable;
            Tb_ServiceCardCon3_CHT.IsEnabled = enable;
            Tb_ServiceCardCon3_EN.IsEnabled = enable;
            Tb_ServiceCardCol4.IsEnabled = enable;
            Tb_ServiceCardCol4_CHT.IsEnabled = enable;
            Tb_ServiceCardCol4_EN.IsEnabled = enable;
            Tb_ServiceCardCon4.IsEnabled = enable;
            Tb_ServiceCardCon4_CHT.IsEnabled = enable;
            Tb_ServiceCardCon4_EN.IsEnabled = enable;
            Tb_ServiceCardCol5.IsEnabled = enable;
            Tb_ServiceCardCol5_CHT.IsEnabled = enable;
            Tb_ServiceCardCol5_EN.IsEnabled = enable;
            Tb_ServiceCardCon5.IsEnabled = enable;
            Tb_ServiceCardCon5_CHT.IsEnabled = enable;
            Tb_ServiceCardCon5_EN.IsEnabled = enable;
        }

        #region 语言转换
        /// <summary>
        /// Applies language resources through LCUserLanguage.InitLanguageBySetting; both
        /// constructors call it before InitializeComponent.
        /// </summary>
        public void InitLanguage()
        {
            LCUserLanguage.InitLanguageBySetting(this);
        }

        /// <summary>
        /// Re-applies the current language. BindGroupView(null) rebuilds the list, then Init
        /// reloads the record in MyDataId. In edit mode that rebinds the groups again from the
        /// row's ids; in add mode it resets the form.
        /// </summary>
        public void RefreshForLanguage()
        {
            BindGroupView(null);
            Init(MyDataId);
        }
        #endregion

        /// <summary>
        /// Looks up a localized string through LCUserLanguage, the same lookup CheckServiceCard
        /// uses directly.
        /// </summary>
        public string GetDynamicString(string key)
        {
            return LCUserLanguage.GetDynamicString(key);
        }

        /// <summary>
        /// Add-continue saves and keeps the window open for the next user.
        /// </summary>
        private void btn_AddContinue_Click(object sender, RoutedEventArgs e)
        {
            isAddContinu = true;
            SubmitData();
        }

        /// <summary>
        /// Switching to the button role re-runs the card row checks only to show alerts for bad
        /// rows; their results do not block the switch. The null test covers a call made before
        /// Chk_ShowServiceCard has been assigned.
        /// </summary>
        private void Rb_ButtonSelect_Checked(object sender, RoutedEventArgs e)
        {
            if (this.Chk_ShowServiceCard != null && this.Chk_ShowServiceCard.IsChecked.GetValueOrDefault() && this.Chk_ShowServiceCard.IsChecked.HasValue)
            {
                CheckServiceCard(Tb_ServiceCardCol1, Tb_ServiceCardCol1_CHT, Tb_ServiceCardCol1_EN, Tb_ServiceCardCon1, Tb_ServiceCardCon1_CHT, Tb_ServiceCardCon1_EN);
                CheckServiceCard(Tb_ServiceCardCol2, Tb_ServiceCardCol2_CHT, Tb_ServiceCardCol2_EN, Tb_ServiceCardCon2, Tb_ServiceCardCon2_CHT, Tb_ServiceCardCon2_EN);
                CheckServiceCard(Tb_ServiceCardCol3, Tb_ServiceCardCol3_CHT, Tb_ServiceCardCol3_EN, Tb_ServiceCardCon3, Tb_ServiceCardCon3_CHT, Tb_ServiceCardCon3_EN);
                CheckServiceCard(Tb_ServiceCardCol4, Tb_ServiceCardCol4_CHT, Tb_ServiceCardCol4_EN, Tb_ServiceCardCon4, Tb_ServiceCardCon4_CHT, Tb_ServiceCardCon4_EN);
                CheckServiceCard(Tb_ServiceCardCol5, Tb_ServiceCardCol5_CHT, Tb_ServiceCardCol5_EN, Tb_ServiceCardCon5, Tb_ServiceCardCon5_CHT, Tb_ServiceCardCon5_EN);
            }
        }

        /// <summary>
        /// Enter in the serve-count box submits with the current isAddContinu value, which stays
        /// true until OK has been clicked.
        /// </summary>
        private void Tb_MaxServeCount_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                SubmitData();
            }
        }

        /// <summary>
        /// Reply needs view, so unticking view also unticks reply.
        /// </summary>
        private void Chk_AllowViewMessage_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!Chk_AllowViewMessage.IsChecked.GetValueOrDefault() && Chk_AllowViewMessage.IsChecked.HasValue)
            {
                Chk_AllowReplayMessage.IsChecked = false;
            }
        }

        /// <summary>
        /// Ticking reply also ticks view, so the UI never leaves the reply bit set without the view
        /// bit.
        /// </summary>
        private void Chk_AllowReplayMessage_Checked(object sender, RoutedEventArgs e)
        {
            if (Chk_AllowReplayMessage.IsChecked.GetValueOrDefault() && Chk_AllowReplayMessage.IsChecked.HasValue)
            {
                Chk_AllowViewMessage.IsChecked = true;
            }
        }

        /// <summary>
        /// Re-pins the column widths, then marks the event handled so the bubbling SelectionChanged
        /// does not reach handlers on ancestor elements.
        /// </summary>
        private void List1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ResizeListView();
            e.Handled = true;
        }
    }
}
