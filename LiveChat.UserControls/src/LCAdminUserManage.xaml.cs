/*
 * Shows the admin user accounts in a list view and lets an administrator filter them, add or edit
 * one through a reusable sub-window, delete them, or switch them between enabled and disabled.
 * BindData is the central path: it records the search state and the table, applies a row filter
 * and sort to the table's default view, binds the view, and then queues RefreshInfo for the
 * summary bar and RefreshControl for the button and menu states. The search handlers, RefreshData
 * and RefreshForLanguage all rebind through it with the stored table. Most UI work is posted to
 * the dispatcher at ContextIdle priority, so it runs after the calling handler returns. Selected
 * rows are passed between methods as a pipe-joined string of AutoUserId values, and deletes and
 * enable changes go out as messages through LCUser.Send.
 */
using LiveChat.Entities;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Collections.Generic;
using LiveChat.CustomControls;
using System.Data;

namespace LiveChat.UserControls
{
    /// <summary>
    /// LCAdminUserManage.xaml 的交互逻辑
    /// </summary>
    public partial class LCAdminUserManage : UserControl
    {
        /// <summary>
        /// True when the last BindData applied a keyword filter. RefreshInfo reads it to append the
        /// keyword to the summary, and RefreshData reads it to apply the same kind of filter again.
        /// </summary>
        private bool IsSearch = false;
        /// <summary>
        /// A single sub-window shared by add and edit. It is rebuilt only when it has no live
        /// presentation source, and is otherwise re-initialised and shown again.
        /// </summary>
        public LCAdminSubWindow AddUserWindow;
        /// <summary>
        /// Static, so every instance of this control shares it. GetGridUIElement clears it and
        /// refills it with the ContentPresenters found inside the row containers that currently
        /// exist.
        /// </summary>
        static List<FrameworkElement> MyTList = new List<FrameworkElement>();
        /// <summary>
        /// The table last passed to BindData, even when that was null. Search, show-all and
        /// RefreshData rebind from it.
        /// </summary>
        private DataTable myData;

        /// <summary>
        /// Host grid that supplies localized strings, alert and confirm boxes, and the parent
        /// window used to center the sub-window.
        /// </summary>
        public LCAdminMainGrid AdminMainGrid;

        /// <summary>
        /// 构造函数
        /// </summary>
        public LCAdminUserManage(LCAdminMainGrid adminmg)
        {
            // Loads the XAML so that named elements such as LV_Users and Tb_KeyWord exist before
            // the host reference is stored.
            InitializeComponent();
            this.AdminMainGrid = adminmg;

        }

        /// <summary>
        /// 刷新当前页面多语言
        /// </summary>
        public void RefreshForLanguage()
        {
            // Rebinding with the stored table and the current search state rebuilds the localized
            // summary bar through RefreshInfo.
            RefreshData(myData);
            // The sub-window is updated only if it exists, still has a presentation source and has
            // content in mg. Its title follows Operate, and the content is cast to LCAdminAddUser
            // so it can refresh its own strings.
            if (AddUserWindow != null && PresentationSource.FromVisual(AddUserWindow) != null &&
               AddUserWindow.mg != null)
            {
                AddUserWindow.Title = AddUserWindow.Operate == OperationType.AdminAddUser ? AdminMainGrid.GetDynamicString("A_AddUserTab") : AdminMainGrid.GetDynamicString("A_EditUserTab");
                AddUserWindow.subwintitletext.Text = AddUserWindow.Title;
                ((LCAdminAddUser)AddUserWindow.mg).RefreshForLanguage();
            }
        }

        /// <summary>
        /// 刷新统计信息
        /// </summary>
        public void RefreshInfo()
        {
            // Posted at ContextIdle so it runs after the bind that queued it. It reads counts from
            // LCUser.AdminUserDataSet rather than from the filtered view, so the totals stay the
            // same under any search.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle,
                 new System.Threading.ThreadStart(delegate
                 {
                     try
                     {
                         string userManageBar = AdminMainGrid.GetDynamicString("A_UserManageBar");
                         string currentKeyWords = AdminMainGrid.GetDynamicString("A_CurrentKeyWords");
                         int total = 0;
                         int numberofassistants = 0, numberofadministrators = 0, invalid = 0, online = 0;
                         string condition = "";
                         // If the shared set, its first table or its rows are missing, all five
                         // counts stay 0 instead of failing.
                         if (LCUser.AdminUserDataSet != null && LCUser.AdminUserDataSet.Tables.Count > 0 &&
                             LCUser.AdminUserDataSet.Tables[0].Rows.Count > 0)
                         {
                             total = LCUser.AdminUserDataSet.Tables[0].Rows.Count;
                             // Counts come from DataTable.Select on string-compared columns: rows
                             // with RoleId '2', rows with RoleId '4', rows with Enabled 'false',
                             // and rows whose LogonStatus is anything other than '0'.
                             numberofassistants = LCUser.AdminUserDataSet.Tables[0].Select("RoleId='2'").Length;
                             numberofadministrators = LCUser.AdminUserDataSet.Tables[0].Select("RoleId='4'").Length;
                             invalid = LCUser.AdminUserDataSet.Tables[0].Select("Enabled='false'").Length;
                             online = LCUser.AdminUserDataSet.Tables[0].Select("LogonStatus<>'0'").Length;
                         }

                         // The keyword suffix appears only while a filter is active, using the
                         // box's current trimmed text.
                         if (IsSearch)
                         {
                             condition = string.Format(currentKeyWords, Tb_KeyWord.Text.Trim());
                         }

                         // The localized bar format gets the five counts as arguments 0 through 4,
                         // for example total 10, RoleId 2 count 3, RoleId 4 count 2, disabled 1
                         // and online 4.
                         Lb_Info.Content = string.Format(userManageBar, total, numberofassistants, numberofadministrators, invalid, online) + condition;
                     }
                     catch (Exception ex)
                     {
                         // Any failure while building the summary is shown as an error alert
                         // naming this control and method; it is not rethrown.
                         AdminMainGrid.ShowAlertBox("LCAdminUserManage", "RefreshInfo", AdminMainGrid.GetDynamicString("ExceptionTitle_Default"), AdminMainGrid.GetDynamicString("ExceptionTitle_Default"), ex, AlertType.Error);
                     }
                 }));
        }


        /// <summary>
        /// 刷新数据
        /// </summary>
        /// <param name="tb"></param>
        public void RefreshData(DataTable tb)
        {
            // Rebinds the given table with the current search flag, search column and keyword, so
            // a data refresh keeps the user's filter in place.
            BindData(tb, IsSearch, Cb_SearchType.SelectedIndex, Tb_KeyWord.Text.Trim(), 0);
        }

        #region 私有方法

        /// <summary>
        /// 刷新控件
        /// </summary>
        private void RefreshControl()
        {
            // Deferred to ContextIdle so the selection change has settled before the button states
            // are computed.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle,
                      new System.Threading.ThreadStart(delegate
                      {
                          int index = LV_Users.SelectedIndex;
                          // Edit, delete and disable are enabled whenever any row is selected.
                          MenuItem_Edit.IsEnabled = index > -1;
                          MenuItem_Delete.IsEnabled = index > -1;
                          MenuItem_Disable.IsEnabled = index > -1;

                          Btn_ModifyUser.IsEnabled = index > -1;
                          Btn_DeleteUser.IsEnabled = index > -1;
                          Btn_DisableUser.IsEnabled = index > -1;

                          int rowcount = 0;
                          // Only the count is used here; the id string is discarded.
                          GetSelectedRowsId(ref rowcount);

                          // Runs after the line that enabled Modify, so editing stays available
                          // only when exactly one selected row has a parseable AutoUserId, even if
                          // several rows are selected.
                          Btn_ModifyUser.IsEnabled = (rowcount == 1);

                      }));

        }

        /// <summary>
        /// 绑定数据
        /// </summary>
        /// <param name="tb"></param>
        /// <param name="isfilter"></param>
        /// <param name="filtertype"></param>
        /// <param name="filterstr"></param>
        public void BindData(DataTable tb, bool isfilter, int filtertype, string filterstr, int selectedRowAutoUserId)
        {
            // Every step is queued at ContextIdle and runs after the caller returns. The last
            // parameter is never read inside the delegate.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle,
                    new System.Threading.ThreadStart(delegate
                    {
                        //当前查询状态
                        IsSearch = isfilter;

                        // Stored before the null check, so binding null makes later searches and
                        // refreshes show an empty list.
                        myData = tb;
                        if (tb != null)
                        {
                            //过滤条件
                            if (isfilter)
                            {
                                string sqlstr = "";
                                // The keyword goes through CommonClass.TrimSpecialChar2 only when
                                // it has non-blank text.
                                if (filterstr.Trim() != "")
                                {
                                    filterstr = CommonClass.TrimSpecialChar2(filterstr);

                                }

                                // Splits on single quotes and joins the pieces with doubled
                                // quotes, which is how a quote is escaped inside a RowFilter
                                // literal. For example, O'Neil splits into "O" and "Neil" and
                                // becomes O''Neil; a trailing quote in a' gives "a" and "" and
                                // becomes a''. An empty keyword yields an empty pattern, so the
                                // filter becomes like '%%'.
                                string[] substr = filterstr.Split('\'');
                                string filterstrnew = "";
                                if (substr != null && substr.Length > 0)
                                {
                                    for (int i = 0; i < substr.Length; i++)
                                    {
                                        if (!string.IsNullOrEmpty(substr[i]))
                                        {
                                            if (i != substr.Length - 1)
                                            {
                                                filterstrnew += substr[i] + "''";
                                            }
                                            else
                                            {
                                                filterstrnew += substr[i];
                                            }

                                        }
                                        else
                                        {
                                            if (i != substr.Length - 1)
                                            {
                                                filterstrnew += "''";
                                            }
                                        }
                                    }
                                }
                                // The index comes from Cb_SearchType. An index of 0, 1 or 2
                                // searches UserId, UserName or GroupNameList; any other index
                                // leaves sqlstr empty, and an empty RowFilter shows every row.
                                switch (filtertype)
                                {
                                    case 0:
                                        sqlstr = "UserId like '%" + filterstrnew + "%'";
                                        break;
                                    case 1:
                                        sqlstr = "UserName like '%" + filterstrnew + "%'";
                                        break;
                                    case 2:
                                        sqlstr = "GroupNameList like '%" + filterstrnew + "%'";
                                        break;
                                }
                                tb.DefaultView.RowFilter = sqlstr;
                            }
                            else
                            {
                                // Clearing the filter on the shared default view restores all rows
                                // after an earlier search.
                                tb.DefaultView.RowFilter = null;
                            }

                            // Rows are always sorted by UserId ascending, whether or not a filter
                            // is applied.
                            tb.DefaultView.Sort = "UserId asc";
                            LV_Users.DataContext = tb.DefaultView;

                            // Refreshing the items and forcing a layout pass creates the row
                            // containers before GetGridUIElement walks them.
                            LV_Users.Items.Refresh();
                            LV_Users.UpdateLayout();

                            GetGridUIElement();
                        }
                        else
                        {
                            // With no table the list is unbound, and the layout pass plus
                            // GetGridUIElement leave MyTList empty.
                            LV_Users.DataContext = null;
                            LV_Users.UpdateLayout();

                            GetGridUIElement();
                        }

                        // Both calls queue their own ContextIdle work, which runs after this
                        // delegate finishes.
                        RefreshInfo();
                        RefreshControl();
                    }));
        }
        /// <summary>
        /// 设置列宽为固定值
        /// </summary>
        public void SetColumnZero()
        {

            // Fixes the email and user-group columns at 200 device-independent units each.
            this.email.Width = 200;
            this.usergroups.Width = 200;
        }


        /// <summary>
        /// 设置属性为自动适应
        /// </summary>
        public void SetColumnAuto()
        {
            // In WPF, a NaN width makes a GridViewColumn size itself to its content again.
            this.email.SetValue(FrameworkElement.WidthProperty, Double.NaN);
            this.usergroups.SetValue(FrameworkElement.WidthProperty, Double.NaN);

        }

        private void DisableInfoBind()
        {

        }

        /// <summary>
        /// 获取ListViewItem CGridControl
        /// </summary>
        private void GetGridUIElement()
        {
            // Cleared first, so the list holds only presenters from the rows that currently have
            // containers. Rows with no generated container are skipped.
            MyTList.Clear();
            for (int i = 0; i < LV_Users.Items.Count; i++)
            {
                ListViewItem listItem = LV_Users.ItemContainerGenerator.ContainerFromIndex(i) as ListViewItem;
                if (listItem != null)
                {
                    GetFrameworkElementByName1<ContentPresenter>(listItem, MyTList);
                }
            }
        }

        /// <summary>
        /// Depth-first walk of the visual tree that collects children whose runtime type is exactly
        /// T. Subclasses of T do not match, and the walk does not descend into a match, so nested
        /// elements of type T are skipped.
        /// </summary>
        private static void GetFrameworkElementByName1<T>(FrameworkElement referenceElement, List<FrameworkElement> TemplateList)
            where T : FrameworkElement
        {
            FrameworkElement child = null;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(referenceElement); ++i)
            {
                child = VisualTreeHelper.GetChild(referenceElement, i) as FrameworkElement;
                if (child != null && child.GetType() == typeof(T))
                {
                    TemplateList.Add(child);
                    continue;
                }
                if (child != null)
                {
                    GetFrameworkElementByName1<T>(child, TemplateList);
                }
            }
        }

        /// <summary>
        /// 获取被选择的行
        /// </summary>
        private static bool FindBorderAndListViewItem(DependencyObject elementUnderCursor, ListView listVw, out Border border, out ListViewItem lvItem)
        {


            // Walks up the visual parents from the element under the cursor until it reaches the
            // list view. It keeps the nearest Border named bdrIdx and the ListViewItem it passes,
            // and returns true only if a ListViewItem was found.
            border = null;

            lvItem = null;

            for (DependencyObject o = elementUnderCursor; o != listVw; o = VisualTreeHelper.GetParent(o))
            {
                if (border == null && o is Border)
                {
                    border = o as Border;
                    // A Border with any other name is dropped, so a bdrIdx border higher up the
                    // tree can still be picked up.
                    if (border.Name != "bdrIdx")
                        border = null;
                }

                else if (o is ListViewItem)

                    lvItem = o as ListViewItem;
            }

            return lvItem != null;
        }

        /// <summary>
        /// 增加用户
        /// </summary>
        private void AddUser()
        {
            // A new window is built when none exists or its presentation source is gone or
            // disposed. It is sized 520 by 600 and shown modally, returning early without calling
            // Init or setting a position.
            if (AddUserWindow == null ||
              PresentationSource.FromVisual(AddUserWindow) == null ||
              PresentationSource.FromVisual(AddUserWindow).IsDisposed)
            {
                AddUserWindow = new LCAdminSubWindow(OperationType.AdminAddUser, AdminMainGrid);
                AddUserWindow.OnUpdate += new DefaultEvent(AddUserWindow_OnUpdate);
                AddUserWindow.Height = 520;
                AddUserWindow.Width = 600;
                AddUserWindow.WindowState = WindowState.Normal;
                AddUserWindow.ShowDialog();
                return;
            }

            // When the existing window is already visible, nothing more is done.
            if (AddUserWindow.IsVisible)
            {
                return;
            }

            AddUserWindow.Operate = OperationType.AdminAddUser;
            AddUserWindow.WindowState = WindowState.Normal;
            if (AdminMainGrid != null && AdminMainGrid.ParentWindow != null)
            {
                // Centers horizontally using the sub-window's last ActualWidth. For example,
                // parent Left 100 and Width 1000 with ActualWidth 600 gives Left 300.
                AddUserWindow.Left = AdminMainGrid.ParentWindow.Left + (AdminMainGrid.ParentWindow.Width - AddUserWindow.ActualWidth) / 2;
                // Both branches place the window centered vertically on the parent. For example,
                // parent Top 100 and Height 400 with dialog Height 520 gives 100 - 60 = 40.
                if (AddUserWindow.Height < AdminMainGrid.ParentWindow.Height)
                {
                    AddUserWindow.Top = AdminMainGrid.ParentWindow.Top + (AdminMainGrid.ParentWindow.Height - AddUserWindow.Height) / 2;
                }
                else
                {
                    AddUserWindow.Top = AdminMainGrid.ParentWindow.Top - (AddUserWindow.Height - AdminMainGrid.ParentWindow.Height) / 2;
                }
            }
            // Passes -1 where EditUser passes the selected AutoUserId, then shows the reused
            // window modally.
            AddUserWindow.Init(-1);
            AddUserWindow.ShowDialog();

        }

        /// <summary>
        /// Raised by the sub-window. It only shows a localized success alert and does not rebind
        /// the list.
        /// </summary>
        void AddUserWindow_OnUpdate(object sender, DefaultEventArgs e)
        {
            AdminMainGrid.ShowAlertBox(AdminMainGrid.GetDynamicString("S_Str_OperationSucceed"), AdminMainGrid.GetDynamicString("S_Str_OperationSucceed"), AlertType.Success);
        }

        /// <summary>
        /// 删除用户
        /// </summary>
        private void DeleteUser()
        {
            int rowcount = 0;
            // For example, "12|15" splits into "12" and "15". Each piece came from Int32.TryParse,
            // so int.Parse here gets valid text, and the empty-string case is filtered out by the
            // Trim check.
            string ids = GetSelectedRowsId(ref rowcount);
            string[] idarr = ids.Split('|');
            int id = 0;
            if (ids.Trim() != "" && idarr != null && idarr.Length > 0)
            {
                string CannotContent = "";
                for (int i = 0; i < idarr.Length; i++)
                {
                    id = int.Parse(idarr[i].ToString().Trim());
                    if (id > 0)
                    {
                        DataRow dr = GetUserDataById(id);
                        if (dr != null)
                        {
                            // The first pass only gathers the UserId of every selected row whose
                            // LogonStatus is exactly "1". Nothing is sent yet, so one logged-on
                            // user blocks the whole batch.
                            if (dr["LogonStatus"].ToString().Trim() == "1")
                            {
                                CannotContent += dr["UserId"].ToString().Trim() + ",";
                                continue;
                            }
                        }
                    }
                }
                // Lists the blocked users, for example "u15,u20", after the localized prefix, then
                // stops before asking for confirmation.
                if (CannotContent.TrimEnd(',') != "")
                {
                    AdminMainGrid.ShowAlertBox(AdminMainGrid.GetDynamicString("A_CannotDelete") + CannotContent.TrimEnd(',') as string,
                        AdminMainGrid.GetDynamicString("A_CannotDelete") + CannotContent.TrimEnd(',') as string, AlertType.Error);
                    return;
                }
                // A single confirmation covers all selected users; any answer other than Yes
                // cancels.
                if (AdminMainGrid.ShowConfirmBox(AdminMainGrid.ParentWindow, AdminMainGrid.GetDynamicString("A_IsDeleteUser"), AdminMainGrid.GetDynamicString("A_IsDeleteUser"), TaskDialogIcon.Information, TaskDialogButton.Yes | TaskDialogButton.No) != TaskDialogResult.Yes)
                {
                    return;
                }
                // The second pass sends one delete message per id that still resolves to a row in
                // the shared set. Each message carries the company id and the acting admin's
                // AutoUserId.
                for (int i = 0; i < idarr.Length; i++)
                {
                    id = int.Parse(idarr[i].ToString().Trim());
                    if (id > 0)
                    {
                        DataRow dr = GetUserDataById(id);
                        if (dr != null)
                        {
                            LCUser.Send(MessageClass.Get_DeleteUserMessage(LCUser.CompanyId, LCUser.AutoUserId, id));
                        }

                    }

                }
            }
        }

        /// <summary>
        /// 根据索引获取 ListViewItem
        /// </summary>
        /// <param name="index">ListItem 索引</param>
        /// <returns>ListViewItem</returns>
        private ListViewItem GetListViewItem(int index, ListView listView)
        {
            // Returns null until the generator has finished creating containers.
            // ContainerFromIndex can also return null for rows that have no container, such as
            // virtualized rows off screen.
            if (listView.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                return null;
            }
            return listView.ItemContainerGenerator.ContainerFromIndex(index) as ListViewItem;
        }

        /// <summary>
        /// 获取所有被选中的行
        /// </summary>
        /// <param name="intCount">行数</param>
        /// <returns></returns>
        private string GetSelectedRowsId(ref int intCount)
        {
            // Joins the AutoUserId of each selected DataRowView into a string like "12|15|20" and
            // counts them through intCount. Rows whose id does not parse are neither counted nor
            // included, and an empty selection returns "".
            string ids = "";
            intCount = 0;
            foreach (object selItem in this.LV_Users.SelectedItems)
            {
                DataRowView tempDR = selItem as DataRowView;
                if (tempDR != null)
                {
                    int result = 0;
                    if ((Int32.TryParse(tempDR["AutoUserId"].ToString(), out result)))
                    {
                        intCount++;
                        ids += result + "|";
                    }
                }
            }
            return ids.TrimEnd('|');
        }

        /// <summary>
        /// 禁用用户
        /// </summary>
        private void DisableUser()
        {

            int rowcount = 0;
            string ids = GetSelectedRowsId(ref rowcount);

            string[] idarr = ids.Split('|');

            // Nothing happens when no parseable ids were selected.
            if (ids.Trim() != "")
            {
                if (idarr != null && idarr.Length > 0)
                {
                    // A single confirmation covers the whole selection, and then each user is
                    // handled on its own.
                    if (AdminMainGrid.ShowConfirmBox(AdminMainGrid.ParentWindow, AdminMainGrid.GetDynamicString("A_FreezeOrActive"), AdminMainGrid.GetDynamicString("A_FreezeOrActive"), TaskDialogIcon.Information, TaskDialogButton.Yes | TaskDialogButton.No) != TaskDialogResult.Yes)
                    {
                        return;
                    }
                    for (int i = 0; i < idarr.Length; i++)
                    {
                        int id = int.Parse(idarr[i].ToString().Trim());
                        if (id > 0)
                        {
                            DataRow dr = GetUserDataById(id);
                            if (dr != null)
                            {
                                // Rows with RoleId "2" cannot be locked; each such row shows its
                                // own error alert and is skipped, while the other rows are still
                                // processed.
                                if (dr["RoleId"].ToString() == "2")
                                {
                                    AdminMainGrid.ShowAlertBox(AdminMainGrid.GetDynamicString("A_CannotLock"), AdminMainGrid.GetDynamicString("A_CannotLock"), AlertType.Error);
                                }
                                else
                                {
                                    // Sends the opposite of the row's current Enabled value,
                                    // compared without regard to case. For example, a selection
                                    // holding one enabled and one disabled user disables the first
                                    // and enables the second.
                                    if (dr["Enabled"].ToString().ToLower() == "true")
                                    {
                                        LCUser.Send(MessageClass.Get_EnableUserMessage(LCUser.CompanyId, LCUser.AutoUserId, id, false));
                                    }
                                    else
                                    {
                                        LCUser.Send(MessageClass.Get_EnableUserMessage(LCUser.CompanyId, LCUser.AutoUserId, id, true));
                                    }
                                }
                            }

                        }
                    }


                }
                else
                {
                    AdminMainGrid.ShowAlertBox(AdminMainGrid.GetDynamicString("S_Str_SelectNone"), AdminMainGrid.GetDynamicString("S_Str_SelectNone"), AlertType.Error);
                }

            }
        }

        /// <summary>
        /// 编辑用户
        /// </summary>
        private void EditUser()
        {
            // Uses the focused or last selected row's id, not the multi-selection string, so only
            // one user is edited.
            int tempid = GetCurrentId();
            if (tempid > 0)
            {
                // The id must also exist in the shared data set's first table; otherwise the
                // method returns silently.
                DataRow[] dt = LCUser.AdminUserDataSet.Tables[0].Select("AutoUserId='" + tempid.ToString() + "'");
                if (dt != null && dt.Length > 0)
                {
                    if (AddUserWindow == null ||
                    PresentationSource.FromVisual(AddUserWindow) == null ||
                    PresentationSource.FromVisual(AddUserWindow).IsDisposed)
                    {
                        // A new window receives the id through its constructor and returns without
                        // Init or positioning. A reused window gets the edit mode, a centered
                        // position and Init(tempid) below.
                        AddUserWindow = new LCAdminSubWindow(OperationType.AdminEditUser, AdminMainGrid, tempid);
                        AddUserWindow.OnUpdate += new DefaultEvent(AddUserWindow_OnUpdate);
                        AddUserWindow.WindowState = WindowState.Normal;
                        AddUserWindow.Height = 520;
                        AddUserWindow.Width = 600;
                        AddUserWindow.ShowDialog();
                        return;
                    }
                    if (AddUserWindow.IsVisible)
                    {
                        return;
                    }
                    AddUserWindow.Operate = OperationType.AdminEditUser;
                    AddUserWindow.WindowState = WindowState.Normal;

                    if (AdminMainGrid != null && AdminMainGrid.ParentWindow != null)
                    {

                        AddUserWindow.Left = AdminMainGrid.ParentWindow.Left + (AdminMainGrid.ParentWindow.Width - AddUserWindow.ActualWidth) / 2;
                        if (AddUserWindow.Height < AdminMainGrid.ParentWindow.Height)
                            AddUserWindow.Top = AdminMainGrid.ParentWindow.Top + (AdminMainGrid.ParentWindow.Height - AddUserWindow.Height) / 2;
                        else
                            AddUserWindow.Top = AdminMainGrid.ParentWindow.Top - (AddUserWindow.Height - AdminMainGrid.ParentWindow.Height) / 2;
                    }

                    AddUserWindow.Init(tempid);
                    AddUserWindow.ShowDialog();

                }
            }
            else
            {
                // Shown when GetCurrentId finds no positive id, including after it caught an
                // exception.
                AdminMainGrid.ShowAlertBox(AdminMainGrid.GetDynamicString("A_NoRowOrError"), AdminMainGrid.GetDynamicString("A_NoRowOrError"), AlertType.Error);
                return;
            }
        }




        /// <summary>
        /// 根据AutoUserId获取指定数据行
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private DataRow GetUserDataById(int id)
        {
            // Returns the first row whose AutoUserId matches, compared as a quoted string in the
            // Select expression. It returns null when the set, its first table or its rows are
            // missing, or when nothing matches.
            if (LCUser.AdminUserDataSet != null && LCUser.AdminUserDataSet.Tables.Count > 0 &&
                LCUser.AdminUserDataSet.Tables[0].Rows.Count > 0)
            {
                DataRow[] dt = LCUser.AdminUserDataSet.Tables[0].Select("AutoUserId='" + id.ToString() + "'");
                if (dt != null && dt.Length > 0)
                {
                    return dt[0];
                }
            }
            return null;
        }

        /// <summary>
        /// 获取当前选择的行
        /// </summary>
        private int GetCurrentId()
        {
            // Scans rows in index order. selectid ends up as the last selected row with a
            // parseable id. A row that is both selected and focused wins at once, because tempId
            // is positive only for selected rows.
            try
            {
                int selectid = -1;
                int focusid = -1;
                for (int i = 0; i < this.LV_Users.Items.Count; i++)
                {
                    ListViewItem lvItem = this.GetListViewItem(i, LV_Users);
                    if (lvItem != null)
                    {
                        int tempId = -1;
                        if (lvItem.IsSelected)
                        {
                            DataRowView tempDR = lvItem.Content as DataRowView;
                            if (Int32.TryParse(tempDR["AutoUserId"].ToString(), out tempId))
                            {
                                selectid = tempId;
                            }
                        }
                        // For example, if rows 3 and 7 are selected and row 3 has focus, row 3's
                        // id is returned; if neither has focus, row 7's id is returned.
                        if (lvItem.IsFocused && tempId > 0)
                        {
                            focusid = tempId;
                            break;
                        }
                    }
                }
                if (focusid > 0)
                {
                    return focusid;
                }
                return selectid;
            }
            catch (Exception)
            {
            }
            // Any exception during the scan yields -1, which callers treat as no selection.
            return -1;
        }

        #endregion

        #region 控件事件

        private void List1_Loaded(object sender, RoutedEventArgs e)
        {
            // Builds the presenter list once the list view has loaded and its rows have
            // containers.
            this.GetGridUIElement();
        }

        
        /// <summary>
        /// ListViewItem双击, 进入编辑页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HandleDoubleClick(object sender, RoutedEventArgs e)
        {
            Border border;
            ListViewItem lvItem;
            ItemContainerGenerator icg;

            if (FindBorderAndListViewItem(
                e.OriginalSource as DependencyObject, LV_Users, out border, out lvItem))
            {
                icg = LV_Users.ItemContainerGenerator;
                icg.IndexFromContainer(lvItem);

                if (border != null)
                    Grid.GetColumn(border);

            }
            // The edit opens only when a positive id is found; EditUser repeats the lookup itself.
            int tempid = GetCurrentId();
            if (tempid > 0)
            {
                EditUser();
            }
        }

        private void List1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Border border;
            ListViewItem lvItem;
            ItemContainerGenerator icg;

            if (FindBorderAndListViewItem(
                e.OriginalSource as DependencyObject, LV_Users, out border, out lvItem))
            {
                icg = LV_Users.ItemContainerGenerator;
                icg.IndexFromContainer(lvItem);

                if (border != null)
                    Grid.GetColumn(border);

            }
            // Same rule as HandleDoubleClick: editing follows the current selection, not only the
            // row that was clicked.
            int tempid = GetCurrentId();
            if (tempid > 0)
            {
                EditUser();
            }
        }

        private void Btn_AddUser_Click(object sender, RoutedEventArgs e)
        {
            AddUser();
        }

      
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            this.AddUser();
        }

        /// <summary>
        /// 搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_Search_Click(object sender, RoutedEventArgs e)
        {
            // A blank or whitespace keyword rebinds without a filter. Otherwise the keyword is
            // applied to the column chosen in Cb_SearchType.
            if (Tb_KeyWord.Text.Trim() == "")
            {
                BindData(myData, false, 0, "", 0);
            }
            else
            {
                BindData(myData, true, Cb_SearchType.SelectedIndex, Tb_KeyWord.Text.Trim(), 0);
            }
        }

        private void Btn_ShowAll_Click(object sender, RoutedEventArgs e)
        {
            // Clears the box first, so a later RefreshData does not bring back the old keyword.
            Tb_KeyWord.Text = "";
            BindData(myData, false, 0, "", 0);
        }

        private void PART_HeaderGripper_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // After a header resize, every column of 40 units or less is set back to 40, except
            // the column whose header text is "ID".
            foreach (GridViewColumn gvc in GV_Users.Columns)
            {
                if (gvc.Width <= 40 && gvc.Header.ToString() != "ID")
                {
                    gvc.Width = 40;
                }
            }

        }

        #endregion



        private void Btn_ModifyUser_Click(object sender, RoutedEventArgs e)
        {
            EditUser();
        }

        private void MenuItem_Edit_Click(object sender, RoutedEventArgs e)
        {
            EditUser();
        }

        private void MenuItem_Delete_Click(object sender, RoutedEventArgs e)
        {
            DeleteUser();
        }

        private void MenuItem_Disable_Click(object sender, RoutedEventArgs e)
        {
            DisableUser();
        }

        private void Btn_DeleteUser_Click(object sender, RoutedEventArgs e)
        {
            DeleteUser();
        }

        private void Btn_DisableUser_Click(object sender, RoutedEventArgs e)
        {
            DisableUser();
        }

        private void LV_Users_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Marks the event handled so it does not bubble to parent selectors after the buttons
            // are updated.
            RefreshControl();
            e.Handled = true;
        }

        private void Tb_KeyWord_KeyUp(object sender, KeyEventArgs e)
        {
            // Pressing Enter in the keyword box runs the same search as the search button.
            if (e.Key == System.Windows.Input.Key.Return)
            {
                this.Btn_Search_Click(sender, e);
            }
        }

        private void Cb_SearchType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only stops the event from bubbling; changing the search column does not rebind until
            // the next search.
            e.Handled = true;
        }

        private void LV_Users_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

        }

    }
}
