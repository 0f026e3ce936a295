/*
 * Runs the administrator's knowledge-base browser: a ListView of directories and knowledge items,
 * a breadcrumb path, and toolbar and menu actions that open modal sub-windows. Loading never binds
 * results directly; each load asks AdminMainGrid.LC_GetKnowledge or LC_GetUncheckKnowledgeList for
 * data, and the grid changes only when BindData is handed a DataSet, which it flattens into one
 * table kept in dt. The IsSearch and IsCheck flags pick browsing, keyword/date search or the
 * unverified-review view, and they decide what BindData shows and which buttons RefreshControl
 * enables. The breadcrumb is a stack of directory ids mirrored by named TextBlock and Label
 * elements, and each sub-window field is created once and reused while its presentation source
 * survives.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using System.Windows.Media;
using System.Threading;
using System;
using System.Windows.Resources;
using System.Windows.Threading;

using LiveChat.CustomControls;
using LiveChat.Entities;

namespace LiveChat.UserControls
{
    /// <summary>
    /// LCAdminKnowledgeBase.xaml 的交互逻辑
    /// </summary>
    public partial class LCAdminKnowledgeBase : UserControl
    {
        private bool IsGridBindingChanged = false;

        /// <summary>
        /// Each sub-window is created the first time it is needed and kept in its field, so later
        /// calls reuse it and RefreshForLanguage can retitle the ones still alive.
        /// </summary>
        public LCAdminSubWindow AddKnowledgeItemWindow,AddKnowledgeDirWindow,FAQMaintenanceWindow,
                                KnowledgeMoveWindow;
        public LCAdminMainGrid AdminMainGrid;
        /// <summary>
        /// True while the list shows search or unverified results instead of one directory's
        /// contents. Get_KnowledgeData clears it and the two search paths set it. BindData leaves
        /// out directory rows while it is set and also uses it to choose the footer text.
        /// </summary>
        public bool IsSearch = false;
        /// <summary>
        /// True only in unverified-review mode. Review mode also sets IsSearch, so Refresh and
        /// Get_KnowledgeSearchData test this flag first to tell the two apart.
        /// </summary>
        private bool IsCheck = false;

        /// <summary>
        /// Set to -1 after a search or on entering review, 0 at the root, and a positive id inside
        /// a directory. New knowledge items may only be added while it is positive.
        /// </summary>
        public int CurrentDirectoryId = -1;
        public string CurrentDirectoryName = "";

        /// <summary>
        /// Flat table last built by BindData. DeleteRows, Verify, OpenItem and Move all look up
        /// selected ids here, so their results depend on the most recent binding.
        /// </summary>
        private DataTable dt = null;

        //存取所有目录名称列表，用于切换语言时更新目录名
        private Hashtable Temp_DirectoryList = Hashtable.Synchronized(new Hashtable());

        /// <summary>
        /// Format string with a {0} slot for the unverified count. It is reloaded on language
        /// change so Btn_UnCheck shows the new language.
        /// </summary>
        private string uncheckString = "";
        /// <summary>
        /// Static, so every instance of this control shares it. GetGridUIElement clears it and
        /// refills it with the ContentPresenters of the rows that currently have containers.
        /// </summary>
        private static List<FrameworkElement> MyTList = new List<FrameworkElement>();

        /// <summary>
        /// Breadcrumb ids with the current directory on top. Each id owns a TextBlock named
        /// "Lb_Test{id}" and an arrow Label named "Lb_To{id}", both registered in
        /// SP_KnowledgePath's name scope.
        /// </summary>
        private Stack<int> mypathlist = new Stack<int>();

        private int KnowledgeDirectoryId = -1;
        /// <summary>
        /// Last DataSet passed to BindData. RefreshForLanguage binds it again so titles are
        /// rendered in the new language without a new request.
        /// </summary>
        private DataSet Temp_bindData;

        /// <summary>
        /// Any exception is logged and not rethrown. If it happens before AdminMainGrid is
        /// assigned, the control is created with that field still null.
        /// </summary>
        public LCAdminKnowledgeBase(LCAdminMainGrid adminmg)
        {
            try
            {
                // Calls adminmg directly because the AdminMainGrid field is not set yet, and the
                // private GetDynamicString wrapper would dereference it.
                uncheckString = adminmg.GetDynamicString("A_KnowManage_UnVerifyCount");
                InitializeComponent();
                AdminMainGrid = adminmg; 
                // The default search range runs from three months before the current time up to
                // now.
                DP_From.SelectedDateTime = DateTime.Now.AddMonths(-3);
                DP_To.SelectedDateTime = DateTime.Now;
            }
            catch (Exception e)
            {
                UserErrorLog.Log(e, "LCAdminKnowledgeBase构造函数");
            }
        }

        /// <summary>
        /// Every localized lookup in this control goes through the owning AdminMainGrid.
        /// </summary>
        private string GetDynamicString(string key)
        {
            return AdminMainGrid.GetDynamicString(key);
        }

        /// <summary>
        /// Re-renders the control in the current language. The order is: breadcrumb texts, date
        /// pickers, the rebound grid, and then the title of every sub-window that is still shown. A
        /// window counts as alive when it is not null, has a PresentationSource, and that source is
        /// not disposed.
        /// </summary>
        public void RefreshForLanguage()
        {
            RefreshPathForLanguage();
            this.UpdateCalendarLang();
            BindData(Temp_bindData);

            try
            {

                // A window that was closed keeps its field, but its presentation source is gone or
                // disposed, so it is skipped here.
                if (FAQMaintenanceWindow != null && PresentationSource.FromVisual(FAQMaintenanceWindow) != null && 
                    (!PresentationSource.FromVisual(FAQMaintenanceWindow).IsDisposed))
                {
                    FAQMaintenanceWindow.Title = GetDynamicString("A_FAQ");
                    FAQMaintenanceWindow.subwintitletext.Text = GetDynamicString("A_FAQ");
                    ((LCAdminFAQMaintenance)FAQMaintenanceWindow.mg).RefreshForLanguage();
                }

                if (KnowledgeMoveWindow != null && PresentationSource.FromVisual(KnowledgeMoveWindow) != null && 
                    (!PresentationSource.FromVisual(KnowledgeMoveWindow).IsDisposed))
                {
                    KnowledgeMoveWindow.Title = GetDynamicString("A_MoveKnowledge");
                    KnowledgeMoveWindow.subwintitletext.Text = GetDynamicString("A_MoveKnowledge");
                    ((LCAdminMoveKnowledge)KnowledgeMoveWindow.mg).RefreshForLanguage();
                }

                if (AddKnowledgeDirWindow != null && PresentationSource.FromVisual(AddKnowledgeDirWindow) != null &&
                    (!PresentationSource.FromVisual(AddKnowledgeDirWindow).IsDisposed))
                {
                    ((LCAdminAddKnowledgeDir)AddKnowledgeDirWindow.mg).RefreshForLanguage();
                    // A positive MyId means the dialog is editing an existing directory. Any other
                    // value means it is creating one, and the matching title key is chosen from
                    // that.
                    bool ismodify = ((LCAdminAddKnowledgeDir)AddKnowledgeDirWindow.mg).MyId > 0;
                    AddKnowledgeDirWindow.Title = ismodify ? GetDynamicString("A_EditKnowledgeDirTab") : GetDynamicString("A_NewKnowledgeDir");
                    AddKnowledgeDirWindow.subwintitletext.Text = ismodify ? GetDynamicString("A_EditKnowledgeDirTab") : GetDynamicString("A_NewKnowledgeDir");
                }

                if (AddKnowledgeItemWindow != null && PresentationSource.FromVisual(AddKnowledgeItemWindow) != null && 
                    (!PresentationSource.FromVisual(AddKnowledgeItemWindow).IsDisposed))
                {
                    ((LCAdminAddKnowledgeItem)AddKnowledgeItemWindow.mg).RefreshForLanguage();
                    // Works like the directory dialog above: a positive KnowledgeId selects the
                    // edit title, anything else the new-item title.
                    bool ismodify = ((LCAdminAddKnowledgeItem)AddKnowledgeItemWindow.mg).KnowledgeId > 0;
                    AddKnowledgeItemWindow.Title = ismodify ? GetDynamicString("A_EditKnowledgeItemTab") : GetDynamicString("A_NewKnowledgeItem");
                    AddKnowledgeItemWindow.subwintitletext.Text = ismodify ? GetDynamicString("A_EditKnowledgeItemTab") : GetDynamicString("A_NewKnowledgeItem");
                }
            }
            catch { }
        }

        /// <summary>
        /// Both pickers get the same three updates, so their empty-text prompt, button captions and
        /// day and month names all follow the current language.
        /// </summary>
        public void UpdateCalendarLang()
        {
            DP_From.UpdateNullTextByLang();
            DP_To.UpdateNullTextByLang();
            DP_From.UpdateButtonTextByLang();
            DP_To.UpdateButtonTextByLang();
            DP_From.UpdateDayAndMonthName();
            DP_To.UpdateDayAndMonthName();
        }

        /// <summary>
        /// Walks the path stack from the current directory toward the root. Each crumb is
        /// re-rendered from the raw title cached in Temp_DirectoryList by passing it through
        /// LCUser.GetLanguageStringForRead.
        /// </summary>
        private void RefreshPathForLanguage()
        {
            try
            {
                foreach (int mydirid in mypathlist)
                {
                    string mylbname = "Lb_Test" + mydirid.ToString();
                    TextBlock mylb = SP_KnowledgePath.FindName(mylbname) as TextBlock;
                    if (mylb != null)
                    {
                        // These returns leave the whole method, not just the loop. When an id is
                        // non-positive or was never cached, the crumbs below it on the stack and
                        // the unverified-count text are not refreshed.
                        if (mydirid <= 0)
                            return;
                        if (Temp_DirectoryList[mydirid] == null)
                            return;
                        // Temp_DirectoryList is filled only by OpenItem, which stores the raw
                        // KTitle before navigating into a directory.
                        mylb.Text = LCUser.GetLanguageStringForRead(Temp_DirectoryList[mydirid].ToString());
                    }
                }

                // The format string is reloaded first so GetUncheckCount formats with the new
                // language.
                uncheckString = AdminMainGrid.GetDynamicString("A_KnowManage_UnVerifyCount");
                GetUncheckCount();
            }
            catch (Exception e)
            {
                UserErrorLog.Log(e, "RefreshPathForLanguage");
            }
        }

        /// <summary>
        /// Puts the control back into root browsing: review mode off, footer cleared, breadcrumbs
        /// removed, root contents (directory 0) requested, and the unverified count updated.
        /// </summary>
        public void Init()
        {
            IsCheck = false;
            Lb_Info.Content = "";
            ClearPath();
            Get_KnowledgeData(0, 0, 0);
            GetUncheckCount();
        }

        /// <summary>
        /// Repeats the request for whichever mode is active. IsCheck is tested before IsSearch
        /// because review mode sets both flags.
        /// </summary>
        public void Refresh()
        {
            if (IsCheck)
            {
                Get_UncheckKnowledgeSearchData();
            }
            else
            {
                if (IsSearch)
                    Get_KnowledgeSearchData();
                else
                    Get_KnowledgeData(CurrentDirectoryId, 0, 0);
            }
            GetUncheckCount();
        }

        /// <summary>
        /// Queued at ContextIdle so it runs after the selection and binding work now in progress
        /// has settled. Delete and Move need any selection. Modify and Verify need exactly one row
        /// with a parseable id. Adding a directory is blocked in search and review, and adding an
        /// item also needs a real directory (id &gt; 0).
        /// </summary>
        private void RefreshControl()
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new ThreadStart(() => {

                //*****************删除按钮状态改变*************************************
                int selectedindex = LV_KnowledgeBase.SelectedIndex;
                Menu_Delete.IsEnabled = selectedindex > -1;
                Menu_Move.IsEnabled = selectedindex > -1;
                Btn_Delete.IsEnabled = selectedindex > -1;
                Btn_Move.IsEnabled = selectedindex > -1;

                //************************修改按钮状态改变*****************************
                int intSelectedCount = 0;
                // The count includes only rows whose KId parses. Selecting rows 5 and 12 gives a
                // count of 2, which disables Modify and Verify.
                string selectedIds = GetSelectedRowsId(ref intSelectedCount);
                Btn_Modify.IsEnabled = (intSelectedCount == 1);

                //************************审核按钮状态改变*****************************
                Menu_Verify.IsEnabled = ((selectedindex > -1) && (intSelectedCount == 1));
                Btn_Verify.IsEnabled = ((selectedindex > -1) && (intSelectedCount == 1));

                //************************修改按钮状态改变*****************************
                Menu_Modify.IsEnabled = ((selectedindex > -1) && (intSelectedCount == 1));
                Btn_Modify.IsEnabled = ((selectedindex > -1) && (intSelectedCount == 1));

                //************************添加按钮状态改变*****************************
                Menu_AddKnowledge.IsEnabled = (!IsSearch && !IsCheck && CurrentDirectoryId > 0);
                Menu_AddDirectory.IsEnabled = (!IsSearch && !IsCheck);
                Btn_NewItem.IsEnabled = (!IsSearch && !IsCheck && CurrentDirectoryId > 0);
                Btn_NewDir.IsEnabled = (!IsSearch && !IsCheck);
                // Setting the column width to 0 and then to NaN makes the GridViewColumn size
                // itself again to its current content.
                author.Width = 0;
                author.Width = Double.NaN;//显示知识库维护人
            }));
        }

        //得到GRID选中行的IDs
        private string GetSelectedRowsId(ref int intCount)
        {
            try
            {
                intCount = 0;
                string selectedRowsIds = "";

                foreach (object selItem in LV_KnowledgeBase.SelectedItems)
                {
                    DataRowView drv = selItem as DataRowView;
                    if (drv == null)
                        continue;
                    int myid = 0;
                    if (int.TryParse(drv["KId"].ToString(), out myid))
                    {
                        intCount++;
                        selectedRowsIds += myid.ToString() + "|";
                    }
                }
                return selectedRowsIds.TrimEnd('|');
            }
            catch (Exception err)
            {
                UserErrorLog.Log(err, "GetSelectedRowsId");
                return "";
            }
        }

        /// <summary>
        /// Asks for confirmation, sorts the selected ids into directories (KType 0) and items, and
        /// sends a single delete message through LCUser.Send. The list is not reloaded here.
        /// </summary>
        private void DeleteRows()
        {
            try
            {
                int intCount = 0;
                string selectedRowsIds = GetSelectedRowsId(ref intCount);
                string[] selectedRows = selectedRowsIds.Split('|');

                if (selectedRowsIds.Trim() != "")
                {
                    // The same localized string is used for both the dialog title and its text.
                    if (AdminMainGrid.ShowConfirmBox(AdminMainGrid.ParentWindow, AdminMainGrid.GetDynamicString("S_Str_SureDelSelItem"),
                        AdminMainGrid.GetDynamicString("S_Str_SureDelSelItem"),
                        LiveChat.CustomControls.TaskDialogIcon.Question,
                        LiveChat.CustomControls.TaskDialogButton.YesNo) != TaskDialogResult.Yes)
                    {
                        return;
                    }

                    if (selectedRows != null && selectedRows.Length > 0)
                    {
                        string delDirStr = "";
                        string delItemStr = "";
                        for (int i = 0; i < selectedRows.Length; i++)
                        {
                            // Every piece came from int.ToString in GetSelectedRowsId, so each one
                            // parses.
                            int delId = int.Parse(selectedRows[i].ToString().Trim());
                            if (delId > 0)
                            {
                                if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                                {
                                    // DataTable filter expression. The quoted id is converted to
                                    // the int KId column's type for the comparison.
                                    DataRow[] thisRowList = dt.Select("KId" + "='" + delId.ToString() + "'");
                                    if (thisRowList.Length == 0)
                                    {
                                        AdminMainGrid.ShowAlertBox(AdminMainGrid.GetDynamicString("Error_KnowManage_NotFound"),
                                            AdminMainGrid.GetDynamicString("Error_KnowManage_NotFound"), AlertType.Warning);
                                        continue;
                                    }

                                    // BindData writes 0 for directory rows and 1 for knowledge
                                    // rows, so any value other than "0" is treated as an item.
                                    int type = Convert.ToString(thisRowList[0]["KType"]) == "0" ? 0 : 1;

                                    if (type == 0)
                                    {
                                        delDirStr += delId.ToString() + ",";
                                    }
                                    else
                                    {
                                        delItemStr += delId.ToString() + ",";
                                    }
                                }
                            }
                        }
                        // TrimEnd removes the trailing comma, so "5,12," becomes "5,12". If every
                        // selected row was missing from dt, both lists are sent empty.
                        LCUser.Send(MessageClass.Get_DeleteKnowledgeMessage(LCUser.CompanyId, LCUser.AutoUserId, delDirStr.TrimEnd(','), delItemStr.TrimEnd(',')));
                    }
                }
                else
                {
                    AdminMainGrid.ShowAlertBox(AdminMainGrid.GetDynamicString("Error_MustSelect"), AdminMainGrid.GetDynamicString("Error_MustSelect_Desc"), AlertType.Warning);
                    return;
                }
            }
            catch (Exception e) 
            {
                UserErrorLog.Log(e, "DeleteRows");
            }
        }

        /// <summary>
        /// Approves one selected knowledge item. Directories and items already marked checked are
        /// rejected with a warning. After the server accepts, the count and the unverified list are
        /// requested again.
        /// </summary>
        private void Verify()
        {
            try
            {
                int myid = GetSelectedId();
                if (myid > 0)
                {
                    if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                    {
                        DataRow[] thisRowList = dt.Select("KId" + "='" + myid.ToString() + "'");
                        if (thisRowList.Length == 0)
                        {
                            AdminMainGrid.ShowAlertBox(AdminMainGrid.GetDynamicString("Error_KnowManage_NotFound"), 
                                AdminMainGrid.GetDynamicString("Error_KnowManage_NotFound"), AlertType.Warning);
                            return;
                        }
                        int type = Convert.ToString(thisRowList[0]["KType"]) == "0" ? 0 : 1;
                        // The table GetTable builds has no IsChecked column, so for rows bound by
                        // BindData only KType decides. The test covers tables that do carry the
                        // column.
                        if (thisRowList[0].Table.Columns.Contains("IsChecked"))
                        {
                            bool ischecked = Convert.ToBoolean(thisRowList[0]["IsChecked"]);
                            if (ischecked)
                                type = 0;
                        }
                        if (type == 0)
                        {
                            AdminMainGrid.ShowAlertBox(AdminMainGrid.GetDynamicString("Error_KnowManage_SelectUnVerify"), 
                                AdminMainGrid.GetDynamicString("Error_KnowManage_SelectUnVerify"), AlertType.Warning);
                            return;
                        }
                        // LC_CheckKnowledge reports success as a bool. Only on success are the
                        // count and the review list refreshed, so a failure leaves the list as it
                        // was.
                        if (AdminMainGrid.LC_CheckKnowledge(myid.ToString()))
                        {
                            GetUncheckCount();
                            this.Get_UncheckKnowledgeSearchData();
                        }
                        else
                        {
                            AdminMainGrid.ShowAlertBox(AdminMainGrid.GetDynamicString("Error_KnowManage_VerifyFailed"), 
                                AdminMainGrid.GetDynamicString("Error_KnowManage_VerifyFailed"), AlertType.Error);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                UserErrorLog.Log(e, "Verify");
            }
        }

        /// <summary>
        /// Writes the server's unverified count into the toggle caption. A count of zero or below
        /// is shown as 0, so -1 is displayed as 0.
        /// </summary>
        public void GetUncheckCount()
        {
            int myCount = AdminMainGrid.LC_GetUncheckKnowledgeCount();
            if (myCount > 0)
            {
                Btn_UnCheck.Content = string.Format(uncheckString, myCount);
            }
            else
            {
                Btn_UnCheck.Content = string.Format(uncheckString, 0);
            }
        }

        /// <summary>
        /// Enters review mode directly, without changing CurrentDirectoryId or the toggle state.
        /// </summary>
        private void Btn_UnCheck_Click(object sender, RoutedEventArgs e)
        {
            IsCheck = true;
            Get_UncheckKnowledgeSearchData();
        }

        /// <summary>
        /// Sets IsSearch but not IsCheck; callers set IsCheck themselves. IsSearch makes BindData
        /// omit directory rows and choose the unverified footer text. The breadcrumb is cleared
        /// because the review list belongs to no directory.
        /// </summary>
        private void Get_UncheckKnowledgeSearchData()
        {
            ClearPath();
            IsSearch = true;
            SetVerifyMenu(true);
            AdminMainGrid.LC_GetUncheckKnowledgeList();
        }

        /// <summary>
        /// Shows or collapses the verify command in both the context menu and the toolbar together.
        /// </summary>
        private void SetVerifyMenu(bool show)
        {
            if (show)
            {
                Menu_Verify.Visibility = Visibility.Visible;
                Btn_Verify.Visibility = Visibility.Visible;
            }
            else
            {
                Menu_Verify.Visibility = Visibility.Collapsed;
                Btn_Verify.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Pops every id and removes its text and arrow elements from the panel. Their names stay
        /// registered in the name scope, so EnterPath can find these same elements again and reuse
        /// them.
        /// </summary>
        private void ClearPath()
        {
            try
            {
                if (mypathlist.Count > 0)
                {
                    {
                        while (true)
                        {
                            if (mypathlist.Count == 0)
                                break;

                            int myid = mypathlist.Pop();

                            TextBlock obj = SP_KnowledgePath.FindName("Lb_Test" + myid.ToString()) as TextBlock;
                            SP_KnowledgePath.Children.Remove(obj);

                            Label obj1 = SP_KnowledgePath.FindName("Lb_To" + myid.ToString()) as Label;
                            SP_KnowledgePath.Children.Remove(obj1);
                        }
                    }
                }
            }
            catch (Exception err)
            {
                UserErrorLog.Log(err, "ClearPath");
            }
        }

        /// <summary>
        /// mypathlist.ToArray returns the top of the stack first, so i == 0 is the current
        /// directory. That crumb is drawn as plain black text with an IBeam cursor and no click
        /// handler. Every ancestor crumb copies the root link's decoration, colour and cursor and
        /// stays clickable.
        /// </summary>
        private void RefreshPath()
        {
            try
            {
                if (mypathlist.Count > 0)
                {
                    int i = 0;
                    foreach (int myid in mypathlist.ToArray())
                    {
                        TextBlock myobj = SP_KnowledgePath.FindName("Lb_Test" + myid.ToString()) as TextBlock;

                        if (i == 0)
                        {
                            myobj.Foreground = new SolidColorBrush(Colors.Black);
                            myobj.TextDecorations = null;
                            myobj.MouseLeftButtonUp -= new MouseButtonEventHandler(tb_MouseLeftButtonUp);
                            myobj.Cursor = Cursors.IBeam;
                        }
                        else
                        {
                            // Removing the handler before adding it keeps exactly one subscription
                            // however often RefreshPath runs. Removing a handler that is not
                            // attached does nothing.
                            myobj.MouseLeftButtonUp -= new MouseButtonEventHandler(tb_MouseLeftButtonUp);
                            myobj.MouseLeftButtonUp += new MouseButtonEventHandler(tb_MouseLeftButtonUp);
                            myobj.TextDecorations = Lb_KnowledgeRoot.TextDecorations;
                            myobj.Foreground = Lb_KnowledgeRoot.Foreground;
                            myobj.Cursor = Lb_KnowledgeRoot.Cursor;
                        }
                        i++;
                    }
                }
            }
            catch (Exception err)
            {
                UserErrorLog.Log(err, "RefreshPath");
            }
        }

        /// <summary>
        /// Moves to directory id and then requests its contents. A non-positive id, or one already
        /// on the path, pops crumbs until id is on top again. For example, with path 3→7→9,
        /// clicking 3 pops 9 and 7. Root (0) is never pushed, so EnterPath(0) pops every crumb. Any
        /// other id is pushed as a new crumb.
        /// </summary>
        public void EnterPath(int id,string name)
        {
            try
            {
                Btn_NewDir.IsEnabled = true;
                Btn_NewItem.IsEnabled = (id > 0);
                // Going to a path always leaves the unverified toggle cleared.
                Btn_UnCheck.IsChecked = false;
                CurrentDirectoryId = id;
                CurrentDirectoryName = name;

                if ((id <= 0) || mypathlist.Contains(id))
                {
                    while (true)
                    {
                        if (mypathlist.Count == 0)
                            break;

                        int myid = mypathlist.Pop();

                        // The target was popped only to test it, so it is pushed back and stays on
                        // top.
                        if (myid == id)
                        {
                            mypathlist.Push(myid);
                            break;
                        }

                        TextBlock obj = SP_KnowledgePath.FindName("Lb_Test" + myid.ToString()) as TextBlock;
                        SP_KnowledgePath.Children.Remove(obj);

                        Label obj1 = SP_KnowledgePath.FindName("Lb_To" + myid.ToString()) as Label;
                        SP_KnowledgePath.Children.Remove(obj1);
                    }
                }
                else
                {
                    // Pushed before its elements are built, so RefreshPath later treats it as the
                    // current crumb.
                    mypathlist.Push(id);

                    string mystr = "Lb_Test" + id.ToString();
                    string myto = "Lb_To" + id.ToString();

                    // Elements left over from an earlier visit are still registered under these
                    // names, and they are reused instead of creating duplicates.
                    TextBlock mytext = SP_KnowledgePath.FindName(mystr) as TextBlock;
                    Label tolable = SP_KnowledgePath.FindName(myto) as Label;

                    if (tolable == null)
                    {
                        tolable = new Label();
                        tolable.Name = myto;
                        tolable.Content = "->";
                        tolable.Margin = new Thickness(1, 0, 1, 0);
                        tolable.Padding = new Thickness(0, 3, 0, 3);
                    }

                    // The arrow is added before the text, so the panel reads root -> A -> B.
                    SP_KnowledgePath.Children.Add(tolable);
                    // RegisterName throws when a name is already registered, so it is called only
                    // for newly created elements.
                    if (SP_KnowledgePath.FindName(myto) == null)
                    {
                        SP_KnowledgePath.RegisterName(myto, tolable);
                    }

                    if (mytext == null)
                    {
                        mytext = new TextBlock();
                        // The handler is attached only when the element is created. RefreshPath
                        // then removes or restores it depending on the crumb's position.
                        mytext.MouseLeftButtonUp += new MouseButtonEventHandler(tb_MouseLeftButtonUp);
                    }
                    mytext.Name = mystr;
                    mytext.Text = name;
                    // tb_MouseLeftButtonUp reads the directory id back from Tag.
                    mytext.Tag = id;
                    mytext.Margin = new Thickness(1, 0, 1, 0);
                    mytext.Padding = new Thickness(0, 0, 0, 0);
                    mytext.HorizontalAlignment = HorizontalAlignment.Center;
                    mytext.VerticalAlignment = Lb_KnowledgeRoot.VerticalAlignment;

                    mytext.TextDecorations = Lb_KnowledgeRoot.TextDecorations;
                    mytext.Foreground = Lb_KnowledgeRoot.Foreground;
                    mytext.Cursor = Lb_KnowledgeRoot.Cursor;

                    SP_KnowledgePath.Children.Add(mytext);
                    if (SP_KnowledgePath.FindName(mystr) == null)
                    {
                        SP_KnowledgePath.RegisterName(mystr, mytext);
                    }
                }

                // Get_KnowledgeData also clears IsSearch and IsCheck, so entering a path always
                // returns to browsing mode.
                Get_KnowledgeData(id, 0, 0);

                RefreshPath();
            }
            catch (Exception e)
            {
                UserErrorLog.Log(e, "EnterPath");
            }
        }

        /// <summary>
        /// Navigates to the clicked crumb and uses its displayed text as the directory name. A Tag
        /// that does not parse shows a not-found error.
        /// </summary>
        private void tb_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            TextBlock tb = sender as TextBlock;
            if (tb == null)
                return;
            int myid = 0;
            if(int.TryParse(tb.Tag.ToString(),out myid))
                EnterPath(myid, tb.Text);
            else
                AdminMainGrid.ShowAlertBox(AdminMainGrid.GetDynamicString("Error_KnowManage_NotFound"), 
                    AdminMainGrid.GetDynamicString("Error_KnowManage_NotFound"), AlertType.Error);
        }


        /// <summary>
        /// Opening a knowledge item means editing it.
        /// </summary>
        private void OpenKnowledge(int id, DataRow row)
        {
            EditKnowledge(id, row);
        }

        /// <summary>
        /// Looks up the row for id in dt. For a directory it either enters it (ismodify false) or
        /// opens the directory edit dialog. For an item it opens the item editor in both cases. An
        /// id of zero or less, or an empty dt, does nothing.
        /// </summary>
        private void OpenItem(int id, bool ismodify)
        {
            try
            {
                if (id > 0)
                {
                    if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                    {
                        DataRow[] thisRowList = dt.Select("KId" + "='" + id.ToString() + "'");
                        if (thisRowList.Length == 0)
                        {
                            AdminMainGrid.ShowAlertBox(AdminMainGrid.GetDynamicString("Error_KnowManage_NotFound"), 
                                AdminMainGrid.GetDynamicString("Error_KnowManage_NotFound"), AlertType.Error);
                            return;
                        }
                        int type = Convert.ToString(thisRowList[0]["KType"]) == "0" ? 0 : 1;
                        if (type == 0)
                        {
                            if (!ismodify)
                            {
                                // The raw title is cached before navigating so
                                // RefreshPathForLanguage can re-render this crumb later.
                                Temp_DirectoryList[id] = thisRowList[0]["KTitle"].ToString();
                                EnterPath(id, LCUser.GetLanguageStringForRead(thisRowList[0]["KTitle"].ToString()));
                            }
                            else
                            {
                                Modify_Directory(id, thisRowList[0]);
                            }
                        }
                        else
                        {
                            OpenKnowledge(id, thisRowList[0]);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                UserErrorLog.Log(e,"OpenItem");
            }
        }

        /// <summary>
        /// Browsing request for dirId, where 0 is the root. It uses an unbounded date range, empty
        /// search type and keyword, and passes seleDir and seleItem through unchanged.
        /// </summary>
        public void Get_KnowledgeData(int dirId,int seleDir,int seleItem)
        {
            IsSearch = false;
            IsCheck = false;
            SetVerifyMenu(false);
            AdminMainGrid.LC_GetKnowledge(LCUser.CompanyId, LCUser.AutoUserId, dirId, false,
                DateTime.MinValue, DateTime.MaxValue, "", "", seleDir, seleItem);
        }

        /// <summary>
        /// Checks the search inputs and sends a search request covering every directory. The grid,
        /// footer and breadcrumbs are cleared before validation, so a rejected search leaves them
        /// empty.
        /// </summary>
        public void Get_KnowledgeSearchData()
        {
            try
            {
                Btn_NewDir.IsEnabled = false;
                Btn_NewItem.IsEnabled = false;
                if (IsCheck)
                {
                    Get_UncheckKnowledgeSearchData();
                }
                else
                {
                    LV_KnowledgeBase.DataContext = null;
                    Lb_Info.Content = "";

                    SetVerifyMenu(false);

                    ClearPath();

                    IsSearch = true;

                    string myStype = "";
                    string myKWord = "";
                    DateTime myfrom, mytoo;

                    // The search type comes from the selected ComboBoxItem's Tag. A missing
                    // selection throws here and the exception is logged.
                    ComboBoxItem selectedItem1 = (ComboBoxItem)Cb_SearchType.SelectedItem;
                    myStype = selectedItem1.Tag.ToString();
                    myKWord = Tb_KeyWord.Text.Trim();

                    if (myStype.ToLower() == "keyword" && myKWord != "")
                    {
                        // Example: "ab c,de" splits into "ab", "c" and "de". "c" is dropped
                        // because it is shorter than two characters, and the rest are kept if they
                        // match LCRegex.KeywordOnly, giving "ab de".
                        string[] words = myKWord.Split(new char[] { ' ', ',', ';' });//空格、逗号、分号
                        string newwords = "";
                        foreach (string word in words)
                        {
                            if (word.Length >= 2 && Regex.IsMatch(word.Trim(), LCRegex.KeywordOnly))
                                newwords += word.Trim() + " ";
                        }
                        newwords = newwords.Trim();
                        // Every kept word has at least two characters, so a length under 2 means
                        // no word survived.
                        if (newwords.Length < 2)
                        {
                            AdminMainGrid.ShowAlertBox(GetDynamicString("Error_KnowKeywordFormat_Search"),
                                GetDynamicString("Error_KnowKeywordFormat_Search_Desc"), AlertType.Warning);
                            Tb_KeyWord.Focus();
                            return;
                        }
                        else
                        {
                            myKWord = newwords;
                        }
                    }

                    // Both dates are required and From must not be later than To. Equal dates
                    // pass.
                    if (!DP_From.SelectedDateTime.HasValue || !DP_To.SelectedDateTime.HasValue)
                    {
                        AdminMainGrid.ShowAlertBox(AdminMainGrid.GetDynamicString("Error_KnowManage_NeedDate"),
                            AdminMainGrid.GetDynamicString("Error_KnowManage_NeedDate_Desc"), AlertType.Warning);
                        return;
                    }
                    else
                    {
                        if (DP_From.SelectedDateTime.Value > DP_To.SelectedDateTime.Value)
                        {
                            AdminMainGrid.ShowAlertBox(AdminMainGrid.GetDynamicString("Error_KnowManage_DateOrder"),
                                AdminMainGrid.GetDynamicString("Error_KnowManage_DateOrder_Desc"), AlertType.Warning);
                            return;
                        }
                        else
                        {
                            myfrom = DP_From.SelectedDateTime.Value;
                            mytoo = DP_To.SelectedDateTime.Value;
                        }
                    }

                    // Directory 0 with the search flag set. Whether directory rows come back is
                    // decided by BindData, which skips them while IsSearch is true.
                    AdminMainGrid.LC_GetKnowledge(LCUser.CompanyId, LCUser.AutoUserId, 0, true, myfrom, mytoo, myStype, myKWord, 0, 0);
                }
            }
            catch (Exception err)
            {
                UserErrorLog.Log(err,"Get_KnowledgeSearchData");
            }
        }

        /// <summary>
        /// Flattens ds into dt: directory rows first, sorted by name and only when not searching,
        /// then knowledge rows in source order. It then binds the table's default view, collects
        /// row containers, writes the footer and updates the buttons. Any exception is logged and
        /// leaves the list unbound.
        /// </summary>
        public void BindData(DataSet ds)
        {
            try
            {
                Temp_bindData = ds;
                Lb_Info.Content = "";
                int dirCount = 0;
                int itemCount = 0;
                // A null or empty DataSet clears the list but keeps the previous dt, so actions
                // still look up ids in the old table.
                if (ds == null || ds.Tables.Count == 0)
                {
                    LV_KnowledgeBase.DataContext = null;
                    RefreshControl();
                    return;
                }
                LV_KnowledgeBase.DataContext = null;
                dt = GetTable();
                #region 目录列表
                if (!IsSearch)
                {
                    if (ds.Tables.Count > 0 && ds.Tables.Contains("DirectoryListEntity"))
                    {
                        DataRow[] myDirList;
                        // An empty filter selects every row, and the second argument sorts the
                        // rows by name.
                        myDirList = ds.Tables["DirectoryListEntity"].Select("", "DirectoryName asc");
                        foreach (DataRow dr in myDirList)
                        {
                            dirCount++;
                            DataRow newrow = dt.NewRow();
                            // Values must follow GetTable's column order. Directories get KType 0,
                            // empty content, author and keyword, and KIsPrivate false.
                            newrow.ItemArray = new object[] { dr["DirectoryId"], dr["ParentId"], 0, dr["DirectoryName"], "",
                                "", dr["UpdateTime"], "", false};
                            dt.Rows.Add(newrow);
                        }
                    }
                }
                #endregion
                if (ds.Tables.Count > 0 && ds.Tables.Contains("KnowledgeListEntity"))
                {
                    DataRow[] myDirList;
                    myDirList = ds.Tables["KnowledgeListEntity"].Select();
                    foreach (DataRow dr in myDirList)
                    {
                        itemCount++;
                        DataRow newrow = dt.NewRow();
                        // Knowledge rows get KType 1. Convert.ToBoolean throws on a DBNull
                        // IsPrivate, which stops the binding in the catch block.
                        newrow.ItemArray = new object[] { dr["KnowledgeId"], dr["DirectoryId"], 1, dr["Title"], dr["Content"],
                                dr["UserName"], dr["UpdateTime"], dr["KeyWord"], Convert.ToBoolean(dr["IsPrivate"])};
                        dt.Rows.Add(newrow);
                    }
                }

                LV_KnowledgeBase.DataContext = dt.DefaultView;
                // The layout pass is forced so item containers exist when GetGridUIElement looks
                // for them straight after binding.
                LV_KnowledgeBase.UpdateLayout();
                LV_KnowledgeBase.Items.Refresh();
                //得到底层LISTVIEWITEM
                GetGridUIElement();
                #region 底部提示信息
                // Example: browsing directory "Docs" that holds 2 directories and 5 items gives
                // the Path text formatted with "Docs", then "2" with the directory label, then "5"
                // with the item label. A count of zero is left out.
                string strInfo = "";
                if (IsSearch)
                {
                    if (!IsCheck)
                    {
                        // The trimmed keyword is echoed after the search label, followed by a
                        // comma only when it is non-empty.
                        strInfo += GetDynamicString("A_KnowledgeList_Search") + " " +
                            Tb_KeyWord.Text.Trim() + (Tb_KeyWord.Text.Trim() != "" ? "," : "") + " ";
                    }
                    else
                    {
                        strInfo += GetDynamicString("A_KnowledgeList_UnVerify");
                    }
                }
                else
                {
                    if (CurrentDirectoryId > 0)
                    {
                        strInfo += string.Format(GetDynamicString("A_KnowledgeList_Path"), CurrentDirectoryName) + " ";
                    }
                    else
                    {
                        strInfo += GetDynamicString("A_KnowledgeList_Root") + " ";
                    }
                }
                if (dirCount > 0)
                {
                    strInfo += dirCount.ToString() + " " + GetDynamicString("A_KnowledgeList_DirCount") + " ";
                }
                if (itemCount > 0)
                {
                    strInfo += itemCount.ToString() + " " + GetDynamicString("A_KnowledgeList_ItemCount");
                }
                Lb_Info.Content = strInfo;
                #endregion
                RefreshControl();
            }
            catch (Exception e)
            {
                UserErrorLog.Log(e, "BindData");

            }
        }

        /// <summary>
        /// Schema shared by directory and knowledge rows. The ItemArray assignments in BindData
        /// depend on this column order.
        /// </summary>
        private DataTable GetTable()
        {
            return new DataTable("Data")
            {
                Columns = { 
                        new DataColumn("KId",typeof(int)),
                        new DataColumn("KParentId",typeof(int)),
                        new DataColumn("KType",typeof(int)),
                        new DataColumn("KTitle",typeof(string)),
                        new DataColumn("KContent",typeof(string)),
                        new DataColumn("KAuthor",typeof(string)),
                        new DataColumn("KDate",typeof(DateTime)),
                        new DataColumn("KKeyWord",typeof(string)),
                        new DataColumn("KIsPrivate",typeof(bool))
                    }
            };
        }

        /// <summary>
        /// Rebuilds the static MyTList from every row that has a generated container. Rows without
        /// one, such as virtualized off-screen rows, are skipped.
        /// </summary>
        private void GetGridUIElement()
        {
            try
            {
                MyTList.Clear();
                for (int i = 0; i < LV_KnowledgeBase.Items.Count; i++)
                {
                    ListViewItem item = LV_KnowledgeBase.ItemContainerGenerator.ContainerFromIndex(i) as ListViewItem;
                    if (item != null)
                    {
                        GetFrameworkElementByName1<ContentPresenter>(item, MyTList);
                    }
                }
            }
            catch (Exception err)
            {
                UserErrorLog.Log(err,"GetGridUIElement");
            }
        }

        //得到当前选中行的ID，若未选择则返回0，错误则返回-1
        private int GetSelectedId()
        {
            try
            {
                int selectedIndex = LV_KnowledgeBase.SelectedIndex;
                if (selectedIndex > -1)//有选中行
                {
                    ListViewItem myitem = LV_KnowledgeBase.ItemContainerGenerator.ContainerFromIndex(selectedIndex) as ListViewItem;
                    if (myitem != null)
                    {
                        DataRowView drv = myitem.Content as DataRowView;
                        int myKId = 0;
                        if (int.TryParse(drv["KId"].ToString(), out myKId))
                        {
                            return myKId;
                        }
                        else
                        {
                            return -1;
                        }
                    }
                    else
                        return -1;
                }
                else
                    return 0;
            }
            catch (Exception err)
            {
                UserErrorLog.Log(err, "GetSelectedId");
                return -1;
            }
        }

        #region 递归得到某个元素内所有子元素的UIElement

        /// <summary>
        /// Depth-first search below referenceElement that stops at the first descendant whose
        /// runtime type is exactly T. Subclasses of T do not count as a match.
        /// </summary>
        private static T GetFrameworkElementByName<T>(FrameworkElement referenceElement) where T : FrameworkElement
        {
            try
            {
                FrameworkElement child = null;
                for (Int32 i = 0; i < VisualTreeHelper.GetChildrenCount(referenceElement); i++)
                {
                    child = VisualTreeHelper.GetChild(referenceElement, i) as FrameworkElement;
                    if (child != null && child.GetType() == typeof(T))
                    {
                        break;
                    }
                    else if (child != null)
                    {
                        child = GetFrameworkElementByName<T>(child);
                        if (child != null && child.GetType() == typeof(T))
                        {
                            break;
                        }
                    }
                }
                return child as T;
            }
            catch (Exception err)
            {
                UserErrorLog.Log(err, "T GetFrameworkElementByName<T>");
                return default(T);
            }
        }

        /// <summary>
        /// Adds every descendant whose runtime type is exactly T to TemplateList. It does not
        /// search inside a match, so T elements nested in another T are not collected.
        /// </summary>
        private static void GetFrameworkElementByName1<T>(FrameworkElement referenceElement, List<FrameworkElement> TemplateList) where T : FrameworkElement
        {
            try
            {
                FrameworkElement child = null;
                for (Int32 i = 0; i < VisualTreeHelper.GetChildrenCount(referenceElement); i++)
                {
                    child = VisualTreeHelper.GetChild(referenceElement, i) as FrameworkElement;
                    if (child != null && child.GetType() == typeof(T))
                    {
                        TemplateList.Add(child);
                    }
                    else if (child != null)
                    {
                        GetFrameworkElementByName1<T>(child, TemplateList);
                    }
                }
            }
            catch (Exception err)
            {
                UserErrorLog.Log(err, "GetFrameworkElementByName1<T>");
            }
        }
        #endregion

        #region 移动
        /// <summary>
        /// Walks up the visual tree from the element under the cursor until it reaches listVw. It
        /// records the first Border named "bdrIdx" and the ListViewItem nearest the list. If the
        /// start element is not inside listVw, the walk runs past the root and the resulting
        /// exception is logged and reported as false.
        /// </summary>
        private static bool FindBorderAndListViewItem(DependencyObject elementUnderCursor, ListView listVw, out Border border, out ListViewItem lvItem)
        {
            border = null;
            lvItem = null;
            try
            {

                for (DependencyObject dObj = elementUnderCursor; dObj != listVw; dObj = VisualTreeHelper.GetParent(dObj))
                {
                    if (border == null && dObj is Border)
                    {
                        border = dObj as Border;
                        if (border.Name != "bdrIdx")
                            border = null;
                    }
                    else if (dObj is ListViewItem)
                    {
                        lvItem = (ListViewItem)dObj;
                    }
                }
                return (lvItem != null);
            }
            catch (Exception e)
            {
                UserErrorLog.Log(e, "FindBorderAndListViewItem");
                return false;
            }
        }

        /// <summary>
        /// Sorts the selection into comma-separated directory and item id lists and hands them to
        /// the move dialog, together with the raw "|" list, the current directory and dt. No
        /// confirmation is asked. Nothing happens when no id resolves or when the dialog is already
        /// visible.
        /// </summary>
        private void Move()
        {
            try
            {
                int intCount = 0;
                string selectedRowsIds = GetSelectedRowsId(ref intCount);
                string[] selectedRows = selectedRowsIds.Split('|');
                string myrequestequery = "";
                string myrequestequery_dir = "";
                if (selectedRowsIds.Trim() != "")
                {
                    if (selectedRows != null && selectedRows.Length > 0)
                    {
                        for (int i = 0; i < selectedRows.Length; i++)
                        {
                            int delId = int.Parse(selectedRows[i].ToString().Trim());


                            if (delId > 0)
                            {
                                if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                                {
                                    DataRow[] thisRowList = dt.Select("KId" + "='" + delId.ToString() + "'");
                                    if (thisRowList.Length == 0)
                                    {
                                        continue;
                                    }

                                    int type = Convert.ToString(thisRowList[0]["KType"]) == "0" ? 0 : 1;
                                    int parentid = string.IsNullOrEmpty(thisRowList[0]["KParentId"].ToString()) ? 0
                                        : Convert.ToInt32(thisRowList[0]["KParentId"]);
                                    if (type == 0)
                                    {

                                        myrequestequery_dir += thisRowList[0]["KId"].ToString().Trim() + ",";
                                    }
                                    else
                                        myrequestequery += thisRowList[0]["KId"].ToString().Trim() + ",";
                                }
                            }
                        }
                        if (myrequestequery_dir.Length > 0)
                        {
                            // Drops the trailing comma, so "3,8," becomes "3,8".
                            myrequestequery_dir = myrequestequery_dir.Remove(myrequestequery_dir.Length - 1, 1);
                        }

                        if (myrequestequery.Length > 0)
                        {
                            myrequestequery = myrequestequery.Remove(myrequestequery.Length - 1, 1);
                        }

                        if (myrequestequery.Length == 0 && myrequestequery_dir.Length == 0)
                        {
                            return;
                        }

                        // A window that never existed or was closed is rebuilt. A window that
                        // exists but is hidden is re-centered, refilled and shown again.
                        if (KnowledgeMoveWindow == null || PresentationSource.FromVisual(KnowledgeMoveWindow) == null ||
                            (PresentationSource.FromVisual(KnowledgeMoveWindow).IsDisposed))
                        {
                            KnowledgeMoveWindow = new LCAdminSubWindow(OperationType.AdminMoveKnowledge, AdminMainGrid);
                            KnowledgeMoveWindow.MySelectedDirectoryList = myrequestequery_dir;
                            KnowledgeMoveWindow.MySelectedItemList = myrequestequery;
                            KnowledgeMoveWindow.strIds = selectedRowsIds;
                            KnowledgeMoveWindow.DirectoryPosition = CurrentDirectoryId;
                            KnowledgeMoveWindow.moveDataTable = dt;
                            KnowledgeMoveWindow.WindowState = WindowState.Normal;
                            KnowledgeMoveWindow.Height = 400;
                            KnowledgeMoveWindow.Width = 300;
                            KnowledgeMoveWindow.ShowDialog();
                        }
                            //原来已经打开窗体，则重新初始化
                        else if (!KnowledgeMoveWindow.IsVisible)
                        {
                            KnowledgeMoveWindow.WindowState = WindowState.Normal;
                            KnowledgeMoveWindow.Operate = OperationType.AdminMoveKnowledge;

                            if (AdminMainGrid != null && AdminMainGrid.ParentWindow != null)
                            {
                                // Example: parent Left 100 and Width 800 with ActualWidth 300 give
                                // Left = 100 + 250 = 350. For Top, both branches give parentTop +
                                // (parentHeight - Height) / 2, so a parent at Top 50 and Height
                                // 600 and a window Height of 400 give Top 150.
                                KnowledgeMoveWindow.Left = AdminMainGrid.ParentWindow.Left + (AdminMainGrid.ParentWindow.Width - KnowledgeMoveWindow.ActualWidth) / 2;
                                if (KnowledgeMoveWindow.Height < AdminMainGrid.ParentWindow.Height)
                                    KnowledgeMoveWindow.Top = AdminMainGrid.ParentWindow.Top + (AdminMainGrid.ParentWindow.Height - KnowledgeMoveWindow.Height) / 2;
                                else
                                    KnowledgeMoveWindow.Top = AdminMainGrid.ParentWindow.Top - (KnowledgeMoveWindow.Height - AdminMainGrid.ParentWindow.Height) / 2;
                            }
                            KnowledgeMoveWindow.strIds = selectedRowsIds;
                            KnowledgeMoveWindow.moveDataTable = dt;
                            KnowledgeMoveWindow.MySelectedDirectoryList = myrequestequery_dir;
                            KnowledgeMoveWindow.MySelectedItemList = myrequestequery;
                            KnowledgeMoveWindow.DirectoryPosition = CurrentDirectoryId;
                            KnowledgeMoveWindow.Init();
                            KnowledgeMoveWindow.ShowDialog();
                        }
                    }
                }
                else
                {
                    AdminMainGrid.ShowAlertBox(AdminMainGrid.GetDynamicString("Error_MustSelect"), AdminMainGrid.GetDynamicString("Error_MustSelect_Desc"), AlertType.Warning);
                    return;
                }
            }
            catch (Exception e)
            {
                UserErrorLog.Log(e, "Move");
            }
        }

        /// <summary>
        /// Opens the move dialog with just the "|" id list and a table, and leaves the per-type
        /// lists and the current directory unset.
        /// </summary>
        private void MoveItems(string strIds, DataTable dt)
        {
            if (KnowledgeMoveWindow == null || PresentationSource.FromVisual(KnowledgeMoveWindow) == null ||
                (PresentationSource.FromVisual(KnowledgeMoveWindow).IsDisposed))
            {
                KnowledgeMoveWindow = new LCAdminSubWindow(OperationType.AdminMoveKnowledge, AdminMainGrid);
                KnowledgeMoveWindow.strIds = strIds;
                KnowledgeMoveWindow.moveDataTable = dt;
                KnowledgeMoveWindow.WindowState = WindowState.Normal;
                KnowledgeMoveWindow.Height = 400;
                KnowledgeMoveWindow.Width = 300;
                KnowledgeMoveWindow.ShowDialog();
            }
            //原来已经打开窗体，则重新初始化
            else if (!KnowledgeMoveWindow.IsVisible)
            {
                KnowledgeMoveWindow.WindowState = WindowState.Normal;
                KnowledgeMoveWindow.Operate = OperationType.AdminMoveKnowledge;

                if (AdminMainGrid != null && AdminMainGrid.ParentWindow != null)
                {
                    KnowledgeMoveWindow.Left = AdminMainGrid.ParentWindow.Left + (AdminMainGrid.ParentWindow.Width - KnowledgeMoveWindow.ActualWidth) / 2;
                    if (KnowledgeMoveWindow.Height < AdminMainGrid.ParentWindow.Height)
                        KnowledgeMoveWindow.Top = AdminMainGrid.ParentWindow.Top + (AdminMainGrid.ParentWindow.Height - KnowledgeMoveWindow.Height) / 2;
                    else
                        KnowledgeMoveWindow.Top = AdminMainGrid.ParentWindow.Top - (KnowledgeMoveWindow.Height - AdminMainGrid.ParentWindow.Height) / 2;
                }
                KnowledgeMoveWindow.strIds = strIds;
                KnowledgeMoveWindow.moveDataTable = dt;
                KnowledgeMoveWindow.Init();
                KnowledgeMoveWindow.ShowDialog();
            }
        }

        /// <summary>
        /// Opens the move dialog for a single id and passes whether it is a directory and its
        /// parent through MyObject1 and MyObject2. An id of 0 asks for a selection and a negative
        /// id reports an invalid id.
        /// </summary>
        private void MoveItem(int id, int parid, bool isDir)
        {
            if (id > 0)
            {
                if (KnowledgeMoveWindow == null || PresentationSource.FromVisual(KnowledgeMoveWindow) == null ||
                    (PresentationSource.FromVisual(KnowledgeMoveWindow).IsDisposed))
                {
                    KnowledgeMoveWindow = new LCAdminSubWindow(OperationType.AdminMoveKnowledge, AdminMainGrid, id);
                    KnowledgeMoveWindow.MyObject1 = isDir;
                    KnowledgeMoveWindow.MyObject2 = parid;
                    KnowledgeMoveWindow.WindowState = WindowState.Normal;
                    KnowledgeMoveWindow.Height = 400;
                    KnowledgeMoveWindow.Width = 300;
                    KnowledgeMoveWindow.ShowDialog();
                }
                    //原来已经打开窗体，则重新初始化
                else if (!KnowledgeMoveWindow.IsVisible)
                {
                    KnowledgeMoveWindow.WindowState = WindowState.Normal;
                    KnowledgeMoveWindow.Operate = OperationType.AdminMoveKnowledge;

                    if (AdminMainGrid != null && AdminMainGrid.ParentWindow != null)
                    {
                        KnowledgeMoveWindow.Left = AdminMainGrid.ParentWindow.Left + (AdminMainGrid.ParentWindow.Width - KnowledgeMoveWindow.ActualWidth) / 2;
                        if (KnowledgeMoveWindow.Height < AdminMainGrid.ParentWindow.Height)
                            KnowledgeMoveWindow.Top = AdminMainGrid.ParentWindow.Top + (AdminMainGrid.ParentWindow.Height - KnowledgeMoveWindow.Height) / 2;
                        else
                            KnowledgeMoveWindow.Top = AdminMainGrid.ParentWindow.Top - (KnowledgeMoveWindow.Height - AdminMainGrid.ParentWindow.Height) / 2;
                    }
                    KnowledgeMoveWindow.MyObject1 = isDir;
                    KnowledgeMoveWindow.MyObject2 = parid;
                    KnowledgeMoveWindow.Init(id);
                    KnowledgeMoveWindow.ShowDialog();
                }
            }
            else if (id < 0)
            {
                AdminMainGrid.ShowAlertBox(AdminMainGrid.GetDynamicString("Error_ID"), AdminMainGrid.GetDynamicString("Error_ID_Desc"), AlertType.Warning);
            }
            else
            {
                AdminMainGrid.ShowAlertBox(AdminMainGrid.GetDynamicString("Error_MustSelect"), AdminMainGrid.GetDynamicString("Error_MustSelect_Desc"), AlertType.Warning);
            }
        }

        #endregion

        /// <summary>
        /// Uses GetSelectedId's three-way result. A positive id opens that row in edit mode, -1
        /// reports an invalid id and 0 asks for a selection.
        /// </summary>
        private void Modify()
        {
            int myid = GetSelectedId();
            if (myid > 0)
            {
                OpenItem(myid, true);
            }
            else if (myid < 0)
            {
                AdminMainGrid.ShowAlertBox(AdminMainGrid.GetDynamicString("Error_ID"), AdminMainGrid.GetDynamicString("Error_ID_Desc"), AlertType.Warning);
            }
            else
            {
                AdminMainGrid.ShowAlertBox(AdminMainGrid.GetDynamicString("Error_MustSelect"), AdminMainGrid.GetDynamicString("Error_MustSelect_Desc"), AlertType.Warning);
            }
        }

        /// <summary>
        /// The parent directory is normally the one being browsed. In search or review mode
        /// CurrentDirectoryId is -1, so it is read from the row instead. For example, a search hit
        /// with KParentId 7 opens with MyObject2 = 7.
        /// </summary>
        private void EditKnowledge(int id, DataRow row)
        {
            try
            {
                int parentid = CurrentDirectoryId;
                if (IsSearch)
                {
                    // An empty or DBNull KParentId fails to parse and stops the edit with a
                    // directory-not-found warning.
                    if (!int.TryParse(row["KParentId"].ToString(), out parentid))
                    {
                        AdminMainGrid.ShowAlertBox(AdminMainGrid.GetDynamicString("Error_KnowManage_DirNotFound"),
                            AdminMainGrid.GetDynamicString("Error_KnowManage_DirNotFound_Desc"), AlertType.Warning);
                        return;
                    }
                }
                if (AddKnowledgeItemWindow == null || PresentationSource.FromVisual(AddKnowledgeItemWindow) == null ||
                    (PresentationSource.FromVisual(AddKnowledgeItemWindow).IsDisposed))
                {
                    AddKnowledgeItemWindow = new LCAdminSubWindow(OperationType.AdminEditKnowledgeItem, AdminMainGrid, id);
                    AddKnowledgeItemWindow.WindowState = WindowState.Normal;
                    AddKnowledgeItemWindow.Height = 400;
                    AddKnowledgeItemWindow.Width = 500;
                    AddKnowledgeItemWindow.MyObject1 = row;
                    AddKnowledgeItemWindow.MyObject2 = parentid;
                    AddKnowledgeItemWindow.ShowDialog();
                }
                    //原来已经打开窗体，则重新初始化
                else if (!AddKnowledgeItemWindow.IsVisible)
                {
                    AddKnowledgeItemWindow.WindowState = WindowState.Normal;
                    AddKnowledgeItemWindow.Operate = OperationType.AdminEditKnowledgeItem;
                    if (AdminMainGrid != null && AdminMainGrid.ParentWindow != null)
                    {
                        AddKnowledgeItemWindow.Left = AdminMainGrid.ParentWindow.Left + (AdminMainGrid.ParentWindow.Width - AddKnowledgeItemWindow.ActualWidth) / 2;
                        if (AddKnowledgeItemWindow.Height < AdminMainGrid.ParentWindow.Height)
                            AddKnowledgeItemWindow.Top = AdminMainGrid.ParentWindow.Top + (AdminMainGrid.ParentWindow.Height - AddKnowledgeItemWindow.Height) / 2;
                        else
                            AddKnowledgeItemWindow.Top = AdminMainGrid.ParentWindow.Top - (AddKnowledgeItemWindow.Height - AdminMainGrid.ParentWindow.Height) / 2;
                    }
                    AddKnowledgeItemWindow.MyObject1 = row;
                    AddKnowledgeItemWindow.MyObject2 = parentid;
                    AddKnowledgeItemWindow.Init(id);
                    AddKnowledgeItemWindow.ShowDialog();
                }
            }
            catch (Exception e)
            {
                UserErrorLog.Log(e, "EditKnowledge");
            }
        }

        /// <summary>
        /// Opens the directory editor for id with its row and the current directory as parent. A
        /// hidden window that still exists is reused through Init(id).
        /// </summary>
        private void Modify_Directory(int id, DataRow row)
        {
            try
            {
                if (AddKnowledgeDirWindow == null || PresentationSource.FromVisual(AddKnowledgeDirWindow) == null ||
                    (PresentationSource.FromVisual(AddKnowledgeDirWindow).IsDisposed))
                {
                    AddKnowledgeDirWindow = new LCAdminSubWindow(OperationType.AdminEditKnowledgeDir, AdminMainGrid, id);
                    AddKnowledgeDirWindow.WindowState = WindowState.Normal;
                    AddKnowledgeDirWindow.Height = 115;
                    AddKnowledgeDirWindow.Width = 400;
                    AddKnowledgeDirWindow.MyObject1 = row;
                    AddKnowledgeDirWindow.MyObject2 = CurrentDirectoryId;
                    AddKnowledgeDirWindow.ShowDialog();
                }
                    //原来已经打开窗体，则重新初始化
                else if (!AddKnowledgeDirWindow.IsVisible)
                {
                    AddKnowledgeDirWindow.Operate = OperationType.AdminEditKnowledgeDir;
                    AddKnowledgeDirWindow.WindowState = WindowState.Normal;
                    if (AdminMainGrid != null && AdminMainGrid.ParentWindow != null)
                    {
                        AddKnowledgeDirWindow.Left = AdminMainGrid.ParentWindow.Left + (AdminMainGrid.ParentWindow.Width - AddKnowledgeDirWindow.ActualWidth) / 2;
                        if (AddKnowledgeDirWindow.Height < AdminMainGrid.ParentWindow.Height)
                            AddKnowledgeDirWindow.Top = AdminMainGrid.ParentWindow.Top + (AdminMainGrid.ParentWindow.Height - AddKnowledgeDirWindow.Height) / 2;
                        else
                            AddKnowledgeDirWindow.Top = AdminMainGrid.ParentWindow.Top - (AddKnowledgeDirWindow.Height - AdminMainGrid.ParentWindow.Height) / 2;
                    }
                    AddKnowledgeDirWindow.MyObject1 = row;
                    AddKnowledgeDirWindow.MyObject2 = CurrentDirectoryId;
                    AddKnowledgeDirWindow.Init(id);
                    AddKnowledgeDirWindow.ShowDialog();
                }
            }
            catch (Exception e)
            {
                UserErrorLog.Log(e, "Modify_Directory");
            }
        }

        /// <summary>
        /// Opens the new-directory dialog under CurrentDirectoryId, where 0 means the root. On
        /// reuse, Init(-1) starts the dialog with no existing id.
        /// </summary>
        private void NewKnowledgeDir()
        {
            try
            {
                if (AddKnowledgeDirWindow == null || PresentationSource.FromVisual(AddKnowledgeDirWindow) == null ||
                    (PresentationSource.FromVisual(AddKnowledgeDirWindow).IsDisposed))
                {
                    AddKnowledgeDirWindow = new LCAdminSubWindow(OperationType.AdminAddKnowledgeDir, AdminMainGrid);
                    AddKnowledgeDirWindow.WindowState = WindowState.Normal;
                    AddKnowledgeDirWindow.Height = 115;
                    AddKnowledgeDirWindow.Width = 400;
                    AddKnowledgeDirWindow.MyObject2 = CurrentDirectoryId;
                    AddKnowledgeDirWindow.ShowDialog();
                }
                    //原来已经打开窗体，则重新初始化
                else if (!AddKnowledgeDirWindow.IsVisible)
                {
                    AddKnowledgeDirWindow.Operate = OperationType.AdminAddKnowledgeDir;
                    AddKnowledgeDirWindow.WindowState = WindowState.Normal;
                    if (AdminMainGrid != null && AdminMainGrid.ParentWindow != null)
                    {
                        AddKnowledgeDirWindow.Left = AdminMainGrid.ParentWindow.Left + (AdminMainGrid.ParentWindow.Width - AddKnowledgeDirWindow.ActualWidth) / 2;
                        if (AddKnowledgeDirWindow.Height < AdminMainGrid.ParentWindow.Height)
                            AddKnowledgeDirWindow.Top = AdminMainGrid.ParentWindow.Top + (AdminMainGrid.ParentWindow.Height - AddKnowledgeDirWindow.Height) / 2;
                        else
                            AddKnowledgeDirWindow.Top = AdminMainGrid.ParentWindow.Top - (AddKnowledgeDirWindow.Height - AdminMainGrid.ParentWindow.Height) / 2;
                    }
                    AddKnowledgeDirWindow.MyObject2 = CurrentDirectoryId;
                    AddKnowledgeDirWindow.Init(-1);
                    AddKnowledgeDirWindow.ShowDialog();
                }
            }
            catch (Exception e)
            {
                UserErrorLog.Log(e, "NewKnowledgeDir");

            }
        }

        /// <summary>
        /// Items must belong to a real directory, so a CurrentDirectoryId of 0 (root) or -1 (search
        /// or review) is refused with a warning.
        /// </summary>
        private void NewKnowledgeItem()
        {
            try
            {
                if (CurrentDirectoryId <= 0)
                {
                    AdminMainGrid.ShowAlertBox(AdminMainGrid.GetDynamicString("Error_KnowManage_MustInDir"), 
                        AdminMainGrid.GetDynamicString("Error_KnowManage_MustInDir_Desc"), AlertType.Warning);
                    return;
                }

                if (AddKnowledgeItemWindow == null || PresentationSource.FromVisual(AddKnowledgeItemWindow) == null ||
                    (PresentationSource.FromVisual(AddKnowledgeItemWindow).IsDisposed))
                {
                    AddKnowledgeItemWindow = new LCAdminSubWindow(OperationType.AdminAddKnowledgeItem, AdminMainGrid);
                    AddKnowledgeItemWindow.WindowState = WindowState.Normal;
                    AddKnowledgeItemWindow.Height = 400;
                    AddKnowledgeItemWindow.Width = 500;
                    AddKnowledgeItemWindow.MyObject2 = CurrentDirectoryId;
                    AddKnowledgeItemWindow.ShowDialog();
                }
                    //原来已经打开窗体，则重新初始化
                else if (!AddKnowledgeItemWindow.IsVisible)
                {
                    AddKnowledgeItemWindow.Operate = OperationType.AdminAddKnowledgeItem;
                    AddKnowledgeItemWindow.WindowState = WindowState.Normal;
                    if (AdminMainGrid != null && AdminMainGrid.ParentWindow != null)
                    {
                        AddKnowledgeItemWindow.Left = AdminMainGrid.ParentWindow.Left + (AdminMainGrid.ParentWindow.Width - AddKnowledgeItemWindow.ActualWidth) / 2;
                        if (AddKnowledgeItemWindow.Height < AdminMainGrid.ParentWindow.Height)
                            AddKnowledgeItemWindow.Top = AdminMainGrid.ParentWindow.Top + (AdminMainGrid.ParentWindow.Height - AddKnowledgeItemWindow.Height) / 2;
                        else
                            AddKnowledgeItemWindow.Top = AdminMainGrid.ParentWindow.Top - (AddKnowledgeItemWindow.Height - AdminMainGrid.ParentWindow.Height) / 2;
                    }
                    AddKnowledgeItemWindow.MyObject2 = CurrentDirectoryId;
                    AddKnowledgeItemWindow.Init(-1);
                    AddKnowledgeItemWindow.ShowDialog();
                }
            }
            catch (Exception e)
            {
                UserErrorLog.Log(e, "NewKnowledgeItem");
            }
        }

        /// <summary>
        /// Opens the FAQ maintenance dialog, reusing a hidden window through Init() and building a
        /// new one when none is alive.
        /// </summary>
        private void FAQMaintenance()
        {
            try
            {
                if (FAQMaintenanceWindow == null || PresentationSource.FromVisual(FAQMaintenanceWindow) == null ||
                    (PresentationSource.FromVisual(FAQMaintenanceWindow).IsDisposed))
                {
                    FAQMaintenanceWindow = new LCAdminSubWindow(OperationType.AdminFAQ, AdminMainGrid);
                    FAQMaintenanceWindow.WindowState = WindowState.Normal;
                    FAQMaintenanceWindow.Height = 500;
                    FAQMaintenanceWindow.Width = 400;
                    FAQMaintenanceWindow.ShowDialog();
                }
                    //原来已经打开窗体，则重新初始化
                else if (!FAQMaintenanceWindow.IsVisible)
                {
                    FAQMaintenanceWindow.WindowState = WindowState.Normal;
                    if (AdminMainGrid != null && AdminMainGrid.ParentWindow != null)
                    {
                        FAQMaintenanceWindow.Left = AdminMainGrid.ParentWindow.Left + (AdminMainGrid.ParentWindow.Width - FAQMaintenanceWindow.ActualWidth) / 2;
                        if (FAQMaintenanceWindow.Height < AdminMainGrid.ParentWindow.Height)
                            FAQMaintenanceWindow.Top = AdminMainGrid.ParentWindow.Top + (AdminMainGrid.ParentWindow.Height - FAQMaintenanceWindow.Height) / 2;
                        else
                            FAQMaintenanceWindow.Top = AdminMainGrid.ParentWindow.Top - (FAQMaintenanceWindow.Height - AdminMainGrid.ParentWindow.Height) / 2;
                    }
                    FAQMaintenanceWindow.Init();
                    FAQMaintenanceWindow.ShowDialog();
                }
            }
            catch (Exception e)
            {
                UserErrorLog.Log(e, "FAQMaintenance");
            }
        }

        private void Btn_NewDir_Click(object sender, RoutedEventArgs e)
        {
            NewKnowledgeDir();
        }

        private void Btn_NewItem_Click(object sender, RoutedEventArgs e)
        {
            NewKnowledgeItem();
        }

        private void Btn_FAQ_Click(object sender, RoutedEventArgs e)
        {
            FAQMaintenance();
        }

        //调整列宽度后重置宽度
        private void PART_HeaderGripper_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            foreach (GridViewColumn item in GV_KnowledgeBase.Columns)
            {
                // Any column dragged down to 10 pixels or less is collapsed to 0. A column at 8
                // disappears, while one at 11 keeps its width.
                if (item.Width <= 10)
                {
                    if (item.Header.ToString() != "ID" || item.Header.ToString() != "Type" || item.Header.ToString() != "ParentId")
                        item.Width = 0;
                }
            }
        }

        /// <summary>
        /// Leaves directory and review mode before searching. CurrentDirectoryId becomes -1, which
        /// keeps new items disabled.
        /// </summary>
        private void Btn_Search_Click(object sender, RoutedEventArgs e)
        {
            CurrentDirectoryId = -1;
            IsCheck = false;
            Btn_UnCheck.IsChecked = false;
            Get_KnowledgeSearchData();
        }

        private void Lb_KnowledgeRoot_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Root is id 0, which EnterPath never pushes, so all crumbs are popped and the root
            // contents are requested.
            EnterPath(0, "");
        }

        //对一行进行双击，打开该行对象
        private void HandleDoubleClick(object sender, RoutedEventArgs e)
        {
            // The row opened is whatever GetSelectedId reports, so a double-click acts on the
            // current selection. A result of 0 or -1 does nothing.
            try
            {
                Border myBorder = null;
                ListViewItem myLVItem = null;
                int index;
                ItemContainerGenerator iig;
                if (FindBorderAndListViewItem(e.OriginalSource as DependencyObject, LV_KnowledgeBase, out myBorder, out myLVItem))
                {
                    iig = LV_KnowledgeBase.ItemContainerGenerator;
                    index = iig.IndexFromContainer(myLVItem);
                    if (myBorder != null)
                        Grid.GetColumn(myBorder);
                }
                int selectedIndex = GetSelectedId();
                if (selectedIndex > 0)
                {
                    OpenItem(selectedIndex, false);
                }
            }
            catch (Exception err)
            {
                UserErrorLog.Log(err, "HandleDoubleClick");
            }
        }

        private void LV_KnowledgeBase_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Behaves the same as HandleDoubleClick: it opens the selected row when GetSelectedId
            // returns a positive id.
            try
            {
                Border myBorder = null;
                ListViewItem myLVItem = null;
                int index;
                ItemContainerGenerator iig;
                if (FindBorderAndListViewItem(e.OriginalSource as DependencyObject, LV_KnowledgeBase, out myBorder, out myLVItem))
                {
                    iig = LV_KnowledgeBase.ItemContainerGenerator;
                    index = iig.IndexFromContainer(myLVItem);
                    if (myBorder != null)
                        Grid.GetColumn(myBorder);
                }
                int selectedIndex = GetSelectedId();
                if (selectedIndex > 0)
                {
                    OpenItem(selectedIndex, false);
                }
            }
            catch (Exception err)
            {
                UserErrorLog.Log(err, "LV_KnowledgeBase_MouseDoubleClick");
            }
        }

        private void LV_KnowledgeBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Collects the row containers that exist when the list first loads.
            GetGridUIElement();
        }

        private void Btn_Modify_Click(object sender, RoutedEventArgs e)
        {
            Modify();
        }

        private void Btn_Delete_Click(object sender, RoutedEventArgs e)
        {
            DeleteRows();
        }

        private ListViewItem GetListViewItem(int index, ListView listView)
        {
            try
            {
                // Returns null until the generator reports that containers have been generated,
                // because ContainerFromIndex is not used before then.
                if (listView.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                {
                    return null;
                }
                return listView.ItemContainerGenerator.ContainerFromIndex(index) as ListViewItem;
            }
            catch (Exception e)
            {
                UserErrorLog.Log(e, "GetListViewItem");
                return null;
            }
        }

        private void Menu_AddDirectory_Click(object sender, RoutedEventArgs e)
        {
            NewKnowledgeDir();
        }

        private void Menu_AddKnowledge_Click(object sender, RoutedEventArgs e)
        {
            NewKnowledgeItem();
        }

        private void Menu_Modify_Click(object sender, RoutedEventArgs e)
        {
            Modify();
        }

        private void Menu_Delete_Click(object sender, RoutedEventArgs e)
        {
            DeleteRows();
        }

        private void Btn_Move_Click(object sender, RoutedEventArgs e)
        {
            Move();
        }

        private void Menu_Move_Click(object sender, RoutedEventArgs e)
        {
            Move();
        }

        private void Btn_Verify_Click(object sender, RoutedEventArgs e)
        {
            Verify();
        }

        private void Menu_Verify_Click(object sender, RoutedEventArgs e)
        {
            Verify();
        }

        private void Btn_UnCheck_Checked(object sender, RoutedEventArgs e)
        {
            // Entering review mode detaches from any directory, so adding items stays disabled.
            CurrentDirectoryId = -1;
            IsCheck = true;
            Get_UncheckKnowledgeSearchData();
            GetUncheckCount();
        }

        private void Btn_UnCheck_Unchecked(object sender, RoutedEventArgs e)
        {
            // Leaving review mode always returns to the root instead of the directory shown
            // before.
            IsCheck = false;
            EnterPath(0, "");
            GetUncheckCount();
        }

        private void LV_KnowledgeBase_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RefreshControl();
            // Marking the event handled stops it from bubbling to ancestor controls that also
            // listen for SelectionChanged.
            e.Handled = true;
        }

        private void Tb_KeyWord_KeyUp(object sender, KeyEventArgs e)
        {
            // Pressing Enter in the keyword box runs the same reset and search as the Search
            // button.
            if (e.Key == Key.Return)
                Btn_Search_Click(sender, e);
        }
        private void Cb_SearchType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Marks the event handled so the combo box's SelectionChanged does not bubble up to
            // ancestor selectors.
            e.Handled = true;
        }

        private void LV_KnowledgeBase_MouseDoubleClick_1(object sender, MouseButtonEventArgs e)
        {

        }
    }
}
