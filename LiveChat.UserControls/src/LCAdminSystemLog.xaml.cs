/*
 * Shows the system log as a paged list in the admin area and lets the user page through it, switch
 * between a full listing and a search, export the log and delete selected entries. The page
 * buttons and the page-size combo go through ChangeSystemLogPage, which clamps the page, disables
 * the buttons and asks adminMainGrid for data. The fetch methods here return nothing, so the list
 * only changes when BindData is called with the resulting DataSet. BindData takes the total count
 * from the first row, and BindPageInfo derives PageCount and re-enables the buttons through
 * SetPage. IsSearch, CurrentPage and PageSize are shared state that every fetch reads, and the
 * export and delete dialogs are reused while their presentation source is still alive.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using LiveChat.Entities;
using System.Data;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.ServiceModel;

namespace LiveChat.UserControls
{
    /// <summary>
    /// Interaction logic for LCAdminSystemLog.xaml
    /// </summary>
    public partial class LCAdminSystemLog : UserControl
    {
        const int MAXLINE = 65000;

        LCAdminMainGrid adminMainGrid;
        bool IsGridBindingChanged;
        public LCAdminSubWindow ExportWindow = null;
        /// <summary>
        /// Chooses which request Get_SystemLogData sends. The search button sets it to true and
        /// Show All sets it back to false. Once set, the paging buttons keep using the same mode.
        /// </summary>
        public bool IsSearch
        {
            get { return m_isSearch; }
            set { m_isSearch = value; }
        }
        private bool m_isSearch = false;//是否点击了搜素按钮

        public String strXml = "";
        /// <summary>
        /// Starts at 10 and is replaced by the numeric Tag of the item chosen in Cb_PageSize.
        /// </summary>
        int PageSize = 10;//每页10条记录
        /// <summary>
        /// This is the total count of matching records across all pages, not the number of rows in
        /// the current page.
        /// </summary>
        int RecordCount;//满足条件的纪录总数
        int CurrentPage = 1;//当前页数
        int PageCount;//总页数
        public DataSet dataSet;
        /// <summary>
        /// Holds the last DataSet passed to BindData so that RefreshForLanguage can rebind it.
        /// Rebinding redraws the page label with the new language's format string.
        /// </summary>
        private DataSet Temp_bindData;
        public LCAdminSubWindow DeleteWindow = null;
        public int curId = 0;
        public LCAdminSystemLog(LCAdminMainGrid m_adminMainGrid)
        {
            adminMainGrid = m_adminMainGrid;
            InitializeComponent();
        }
        private void Cb_PageSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxItem s = (ComboBoxItem)Cb_PageSize.SelectedItem;
            if (s != null)
            {
                // int.Parse throws if the selected item's Tag is not a number. A new page size
                // always restarts at page 1, because the old page number may not exist at the new
                // size.
                PageSize = int.Parse(s.Tag.ToString());
                ChangeSystemLogPage(1);
            }
            this.UpdateLayout();
            // Marks the routed event handled so that the combo's selection change does not bubble
            // up to enclosing selectors.
            e.Handled = true;
        }
        //刷新语言
        public void RefreshForLanguage()
        {
            try
            {
                // The whole refresh sits in a catch-all, so a failure in any step silently skips
                // the steps after it.
                UpdateCalendarLang(); //刷新日期语言

                // Calling BindData with the cached set also recalculates paging. Through SetPage,
                // this reformats the "S_Lb_PageCount" label in the current language.
                BindData(Temp_bindData);

                //绑定Window
                if (ExportWindow != null && PresentationSource.FromVisual(ExportWindow) != null && !(PresentationSource.FromVisual(ExportWindow).IsDisposed))
                {
                    //subtitle
                    ExportWindow.Title = adminMainGrid.GetDynamicString("A_ExportLogTab");

                    //titltle
                    ExportWindow.subwintitletext.Text = ExportWindow.Title;

                    //刷新下面的内容
                    ((LCAdminSystemLogExport)(ExportWindow).mg).InitLanguage();
                }

                // The delete dialog gets both InitLanguage and Init, while the export dialog above
                // only gets InitLanguage.
                if (DeleteWindow != null && PresentationSource.FromVisual(DeleteWindow) != null && !(PresentationSource.FromVisual(DeleteWindow).IsDisposed))
                {
                    //subtitle
                    DeleteWindow.Title = adminMainGrid.GetDynamicString("A_DeleteSysLogTab");

                    //titltle
                    DeleteWindow.subwintitletext.Text = DeleteWindow.Title;

                    //刷新下面的内容
                    ((LCAdminDeteleSystemLog)(DeleteWindow).mg).InitLanguage();
                    ((LCAdminDeteleSystemLog)(DeleteWindow).mg).Init();
                }
            }
            catch { }
        }
        public void UpdateCalendarLang()
        {
            this.DP_From.UpdateNullTextByLang();
            this.DP_To.UpdateNullTextByLang();

            DP_From.UpdateButtonTextByLang();
            DP_To.UpdateButtonTextByLang();

            DP_From.UpdateDayAndMonthName();
            DP_To.UpdateDayAndMonthName();
        }
        public void Init()
        {
            Cb_PageSize.SelectedIndex = 0;
            // Sets the default search range to the last three months. The non-search request in
            // Get_SystemLogData sends DateTime.MinValue to DateTime.MaxValue and empty strings, so
            // these pickers do not narrow a full listing.
            DP_From.SelectedDateTime = DateTime.Now.AddMonths(-3);
            DP_To.SelectedDateTime = DateTime.Now;

        }

        // 获取当前页有多少数据
        private void Get_SystemLogData(int pagesize, int currentpage)
        {
            try
            {
                // In the non-search branch the request is scoped by LCUser.CompanyId and
                // LCUser.AutoUserId. In the search branch only the page size and page number are
                // passed from here.
                if (!IsSearch)
                {
                    adminMainGrid.LC_GetSystemLog(LCUser.CompanyId, LCUser.AutoUserId, false, pagesize, currentpage, DateTime.MinValue, DateTime.MaxValue, "", "");
                }
                else
                {
                    adminMainGrid.LC_GetSystemLogSearchData(pagesize, currentpage, false);
                }
            }
            catch (Exception ex)
            {
                // A failed request only raises an alert. Buttons that ChangeSystemLogPage disabled
                // stay disabled until the next BindData call runs SetPage.
                adminMainGrid.ShowAlertBox("LCAdminMainGrid", "LC_GetKnowledge", adminMainGrid.GetDynamicString("Error_SystemLog_GetData"), adminMainGrid.GetDynamicString("Error_SystemLog_GetData_Desc"), ex, AlertType.Error);
            }
        }

        //绑定数据
        public void BindData(DataSet ds)
        {
            Temp_bindData = ds;
            // A null set, a set with no tables, or an empty first table all take the else branch.
            // That branch sets RecordCount to 0 and empties the list.
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                // Columns are first fixed at 200 and then set back to NaN (auto) after the new
                // data is bound. Leaving auto width and re-entering it makes the GridView columns
                // size to the new content instead of keeping widths from earlier data.
                SetColumnZero();
                DataTable dt = ds.Tables[0];

                // Sorting the DefaultView orders only the rows of this page, newest CreateTime
                // first.
                dt.DefaultView.Sort = "CreateTime desc";

                try
                {
                    // ItemsSource has to be cleared before Items.Clear, because WPF rejects direct
                    // changes to Items while an ItemsSource is in use. Any exception here is
                    // ignored.
                    this.LV_SystemLog.ItemsSource = null;
                    this.LV_SystemLog.Items.Clear();
                }
                catch { }

                // ItemsSource is bound to the Table property of the DataContext. Setting
                // DataContext to null before assigning the sorted view makes the binding update
                // even when the same view is assigned again.
                System.Windows.Data.Binding bind = new System.Windows.Data.Binding("Table");
                this.LV_SystemLog.SetBinding(System.Windows.Controls.ListView.ItemsSourceProperty, bind);
                this.LV_SystemLog.DataContext = null;
                this.LV_SystemLog.DataContext = dt.DefaultView;
                SetColumnAuto();
                this.LV_SystemLog.Items.Refresh();
                this.LV_SystemLog.UpdateLayout();

                // Reads the total matching count from a RecordCount column on the first row. The
                // first table must carry that column, otherwise the lookup throws.
                RecordCount = Convert.ToInt32(dt.Rows[0]["RecordCount"]);
            }
            else
            {
                RecordCount = 0;
                this.LV_SystemLog.DataContext = null;
            }
            BindPageInfo();

            // Brings the newest entry back into view after each page change.
            if (LV_SystemLog.Items.Count > 0)
                LV_SystemLog.ScrollIntoView(LV_SystemLog.Items[0]);
        }
        public void SetColumnZero()
        {
            userid.Width = 200;
            username.Width = 200;
            module.Width = 200;
            submodule.Width = 200;
            operation.Width = 200;

            olddata.Width = 200;
            newdata.Width = 200;
            createtime.Width = 200;
        }
        public void SetColumnAuto()
        {
            userid.SetValue(FrameworkElement.WidthProperty, Double.NaN);
            username.SetValue(FrameworkElement.WidthProperty, Double.NaN);
            module.SetValue(FrameworkElement.WidthProperty, Double.NaN);

            submodule.SetValue(FrameworkElement.WidthProperty, Double.NaN);
            operation.SetValue(FrameworkElement.WidthProperty, Double.NaN);

            olddata.SetValue(FrameworkElement.WidthProperty, Double.NaN);
            newdata.SetValue(FrameworkElement.WidthProperty, Double.NaN);
            createtime.SetValue(FrameworkElement.WidthProperty, Double.NaN);
        }
        //分页绑定
        private void BindPageInfo()
        {
            // Rounds the page count up. With 23 records and 10 per page, 23 % 10 = 3, so PageCount
            // = 2 + 1 = 3. With 20 records the result is exactly 2, and with 0 records it is 0.
            if (RecordCount % PageSize == 0)
            {
                PageCount = RecordCount / PageSize;
            }
            else
            {
                PageCount = RecordCount / PageSize + 1;
            }
            if (RecordCount != 0 && PageCount == 0)
            { PageCount = 1; }
            // Pulls CurrentPage back into range when the total has shrunk, for example from page 5
            // to page 3 after entries were deleted. With PageCount 0 it first becomes 0 and is
            // then raised to 1.
            if (CurrentPage > PageCount)
            { CurrentPage = PageCount; }
            if (CurrentPage <= 0)
            { CurrentPage = 1; }

            SetPage(CurrentPage);
        }
        private void SetPage(int i)
        {
            // The label shows the page number and PageCount through a localized format string.
            // With no records it reads page 1 of 0.
            Lb_PageCount.Content = string.Format(adminMainGrid.GetDynamicString("S_Lb_PageCount"), i, PageCount);
            // Turns all four links back on after ChangeSystemLogPage disabled them. The checks
            // below then switch off the ones that do not apply.
            SetSystemLogPageing(true);
            // On page 1, or when there are no pages, First and Prev are disabled, and Cursors.None
            // hides the pointer over them. A single page disables all four links, because page 1
            // is also the last page.
            if (i != 1 && PageCount > 0)
            {//不是第一页
                Lb_First.IsEnabled = true;
                Lb_First.Cursor = Cursors.Hand;
                Lb_Prev.IsEnabled = true;
                Lb_Prev.Cursor = Cursors.Hand;
            }
            else
            {//第一页
                Lb_First.IsEnabled = false;
                Lb_First.Cursor = Cursors.None;
                Lb_Prev.IsEnabled = false;
                Lb_Prev.Cursor = Cursors.None;
            }
            if (i != PageCount && PageCount > 0)
            {//不是最后一页
                Lb_Next.IsEnabled = true;
                Lb_Next.Cursor = Cursors.Hand;
                Lb_Last.IsEnabled = true;
                Lb_Last.Cursor = Cursors.Hand;
            }
            else
            { //最后一页
                Lb_Next.IsEnabled = false;
                Lb_Next.Cursor = Cursors.None;
                Lb_Last.IsEnabled = false;
                Lb_Last.Cursor = Cursors.None;
            }
        }
        private void SetSystemLogPageing(bool enable)
        {
            Lb_First.IsEnabled = enable;
            Lb_Prev.IsEnabled = enable;
            Lb_Next.IsEnabled = enable;
            Lb_Last.IsEnabled = enable;
        }
        private void GetGridUIElement()
        {
            MyTList.Clear();
            for (int i = 0; i < LV_SystemLog.Items.Count; i++)
            {
                ListViewItem lvItem = LV_SystemLog.ItemContainerGenerator.ContainerFromIndex(i) as ListViewItem;
                if (lvItem == null) continue;
                GetFrameworkElementByName1<ContentPresenter>(lvItem, MyTList);
            }
        }
        static List<FrameworkElement> MyTList = new List<FrameworkElement>();
        private static T GetFrameworkElementByName<T>(FrameworkElement referenceElement) where T : FrameworkElement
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
        private static void GetFrameworkElementByName1<T>(FrameworkElement referenceElement, List<FrameworkElement> TemplateList) where T : FrameworkElement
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
        ////Find the Border item(ColumnHeader item)
        private static bool FindBorderAndListViewItem(DependencyObject elementUnderCursor, ListView listVw, out Border border, out ListViewItem lvItem)
        {
            border = null;
            lvItem = null;
            for (DependencyObject d = elementUnderCursor; d != listVw; d = VisualTreeHelper.GetParent(d))
            {
                if ((null == border) && (d is Border))
                {
                    border = d as Border;
                    if (border.Name != "bdrIdx") border = null;
                }
                else if (d is ListViewItem)
                {
                    lvItem = d as ListViewItem;
                }
            }
            return lvItem != null;
        }

        /// <summary>
        /// After a header is resized by dragging, any column left at 40 pixels or narrower is
        /// widened back to 40. The exception is a column whose header text is "ID", which may stay
        /// narrower.
        /// </summary>
        private void PART_HeaderGripper_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            foreach (GridViewColumn gvc in GV_SystemLog.Columns)
            {
                if (gvc.Width <= 40 && gvc.Header.ToString() != "ID")
                {
                    gvc.Width = 40;
                }
            }
        }

        //导出日志
        private void ExportLog()
        {
            try
            {
                // Export is allowed only when the company's ServiceType equals 1. Any other value
                // shows a warning and opens no dialog.
                if (LCUser.CompanyEntity.ServiceType != 1)
                {
                    adminMainGrid.ShowAlertBox(adminMainGrid.GetDynamicString("Exception_PremiumUserOnly"), adminMainGrid.GetDynamicString("Exception_PremiumUserOnly_Desc"), AlertType.Warning);
                    return;
                }
                // A new export dialog is created if none exists or the previous one's presentation
                // source is gone. Otherwise the existing dialog is re-centred, switched to the
                // export operation, given the current IsSearch mode, re-initialised with -1 and
                // shown again.
                if (ExportWindow == null || PresentationSource.FromVisual(ExportWindow) == null || PresentationSource.FromVisual(ExportWindow).IsDisposed)
                {
                    this.ExportWindow = new LCAdminSubWindow(OperationType.AdminExportSystemLog, adminMainGrid, IsSearch);
                    ExportWindow.OnUpdate += new DefaultEvent(AddUserWindow_OnUpdate);

                    ExportWindow.WindowState = WindowState.Normal;
                    ExportWindow.Height = 350;
                    ExportWindow.Width = 350;
                    // ShowDialog opens the dialog modally, so this handler does not continue until
                    // the dialog closes.
                    ExportWindow.ShowDialog();
                }
                else
                {
                    ExportWindow.WindowState = WindowState.Normal;
                    if (adminMainGrid != null && adminMainGrid.ParentWindow != null)
                    {
                        // Centres the dialog on the parent window. For a parent at Top 100 with
                        // Height 600, and a dialog of Height 350, Top becomes 100 + (600 − 350) /
                        // 2 = 225. Both branches below produce this same centred position.
                        ExportWindow.Left = adminMainGrid.ParentWindow.Left + ((adminMainGrid.ParentWindow).Width - ExportWindow.ActualWidth) / 2;
                        if (ExportWindow.Height < adminMainGrid.ParentWindow.Height)
                        {
                            ExportWindow.Top = adminMainGrid.ParentWindow.Top + ((adminMainGrid.ParentWindow).Height - ExportWindow.Height) / 2;
                        }
                        else
                        {
                            ExportWindow.Top = adminMainGrid.ParentWindow.Top - (ExportWindow.Height - (adminMainGrid.ParentWindow).Height) / 2;
                        }
                    }
                    ExportWindow.Operate = OperationType.AdminExportSystemLog;
                    ExportWindow.IsSearch = IsSearch;
                    ExportWindow.Init(-1);
                    ExportWindow.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                adminMainGrid.ShowAlertBox("LCAdminSystemLog", "ExportLog", adminMainGrid.GetDynamicString("A_ExportLog_Ex1"), adminMainGrid.GetDynamicString("A_ExportLog_Ex2"), ex, AlertType.Error);
            }
        }
        private void Lb_First_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ChangeSystemLogPage(1);
        }

        private void Lb_Prev_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // From page 1 this asks for page 0, which ChangeSystemLogPage raises back to 1.
            ChangeSystemLogPage(CurrentPage - 1);
        }

        private void Lb_Next_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ChangeSystemLogPage(CurrentPage + 1);
        }

        private void Lb_Last_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // With no records PageCount is 0, and the request is clamped to page 1.
            ChangeSystemLogPage(PageCount);
        }
        private void ChangeSystemLogPage(int page)
        {
            // Disables the paging links so repeated clicks cannot send overlapping requests. They
            // are re-enabled only when BindData reaches SetPage.
            SetSystemLogPageing(false);
            // Clamps the page to the range 1..PageCount. The upper limit is applied first, so
            // PageCount 0 still ends up requesting page 1.
            if (page > PageCount)
            {
                page = PageCount;
            }
            if (page <= 0)
            {
                page = 1;
            }
            CurrentPage = page;

            Get_SystemLogData(PageSize, CurrentPage);
        }
        public void Btn_Search_Click(object sender, RoutedEventArgs e)
        {
            // Search restarts at page 1 and switches the later paging requests to the search path.
            IsSearch = true;
            CurrentPage = 1;
            Get_SystemLogData(PageSize, CurrentPage);
        }
        public void Btn_ShowAll_Click(object sender, RoutedEventArgs e)
        {
            IsSearch = false;
            CurrentPage = 1;
            // The full listing is requested before the keyword and date fields are cleared.
            Get_SystemLogData(PageSize, CurrentPage);
            Tb_KeyWord.Clear();
            DP_From.SelectedDateTime = null;
            DP_To.SelectedDateTime = null;
        }
        private void Btn_ExitPort_Click(object sender, RoutedEventArgs e)
        {
            ExportLog();
        }

        private void AddUserWindow_OnUpdate(object sender, DefaultEventArgs e)
        {
            // The same localized string serves as both the title and the text of the success
            // alert.
            adminMainGrid.ShowAlertBox(adminMainGrid.GetDynamicString("S_Str_OperationSucceed"), adminMainGrid.GetDynamicString("S_Str_OperationSucceed"), AlertType.Success);
        }

        private void Lb_First_MouseMove(object sender, MouseEventArgs e)
        {
            // The paging links turn blue while hovered and black again when the pointer leaves.
            Lb_First.Foreground = Brushes.Blue;
        }
        private void Lb_First_MouseLeave(object sender, MouseEventArgs e)
        {
            Lb_First.Foreground = Brushes.Black;
        }

        private void Lb_Prev_MouseMove(object sender, MouseEventArgs e)
        {
            Lb_Prev.Foreground = Brushes.Blue;
        }
        private void Lb_Prev_MouseLeave(object sender, MouseEventArgs e)
        {
            Lb_Prev.Foreground = Brushes.Black;
        }

        private void Lb_Next_MouseLeave(object sender, MouseEventArgs e)
        {
            Lb_Next.Foreground = Brushes.Black;
        }
        private void Lb_Next_MouseMove(object sender, MouseEventArgs e)
        {
            Lb_Next.Foreground = Brushes.Blue;
        }
        private void Lb_Last_MouseMove(object sender, MouseEventArgs e)
        {
            Lb_Last.Foreground = Brushes.Blue;
        }
        private void Lb_Last_MouseLeave(object sender, MouseEventArgs e)
        {
            Lb_Last.Foreground = Brushes.Black;
        }
        private void DeleteWindow_OnUpdate(object sender, LiveChat.Entities.DefaultEventArgs e)
        {
            adminMainGrid.ShowAlertBox(adminMainGrid.GetDynamicString("S_Str_OperationSucceed"), adminMainGrid.GetDynamicString("S_Str_OperationSucceed"), AlertType.Success);
        }
        private void Btn_Delete_Click(object sender, RoutedEventArgs e)
        {
            if (DeleteWindow == null || PresentationSource.FromVisual(DeleteWindow) == null || PresentationSource.FromVisual(DeleteWindow).IsDisposed)
            {
                ///提示操作确认，一经删除，不可撤销
                DeleteWindow = new LCAdminSubWindow(OperationType.AdminDeleteSysemLog, adminMainGrid, IsSearch, this);
                DeleteWindow.OnUpdate += new DefaultEvent(DeleteWindow_OnUpdate);

                DeleteWindow.WindowState = WindowState.Normal;
                DeleteWindow.Height = 160;
                DeleteWindow.Width = 280;
                DeleteWindow.ShowDialog();
            }
            else
            {
                DeleteWindow.WindowState = WindowState.Normal;

                //父窗口不为null
                if (adminMainGrid != null && adminMainGrid.ParentWindow != null)
                {
                    // Uses the same centring as the export dialog: horizontally from ActualWidth
                    // and vertically from Height.
                    DeleteWindow.Left = adminMainGrid.ParentWindow.Left + ((adminMainGrid.ParentWindow).Width - DeleteWindow.ActualWidth) / 2;
                    if (DeleteWindow.Height < adminMainGrid.ParentWindow.Height)
                    {
                        DeleteWindow.Top = adminMainGrid.ParentWindow.Top + ((adminMainGrid.ParentWindow).Height - DeleteWindow.Height) / 2;
                    }
                    else
                    {
                        DeleteWindow.Top = adminMainGrid.ParentWindow.Top - (DeleteWindow.Height - (adminMainGrid.ParentWindow).Height) / 2;
                    }
                }

                //初始化
                DeleteWindow.Init();
                DeleteWindow.ShowDialog();
            }
        }
        /// <summary>
        /// Builds a comma-separated list of the LogId values of the selected rows and counts them
        /// in intCount. For example, rows 7 and 12 give "7,12" with a count of 2, and no selection
        /// gives "" with a count of 0. Items that are not DataRowView are skipped and not counted.
        /// On an exception the error is logged and an empty string is returned.
        /// </summary>
        public string GetSelectedRowsId(ref int intCount)
        {
            try
            {
                intCount = 0;

                string d = "";
                foreach (object selItem in LV_SystemLog.SelectedItems)
                {
                    DataRowView row = selItem as DataRowView;
                    if (row != null)
                    {
                        intCount = intCount + 1;

                        d += row["LogId"].ToString() + ",";
                    }
                }

                return d.TrimEnd(',');
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "GetSelectedRowsId");
                return "";
            }
        }
        private ListViewItem GetListViewItem(int index, ListView listView)
        {
            if (listView.ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated)
            {
                return null;
            }

            return listView.ItemContainerGenerator.ContainerFromIndex(index) as ListViewItem;
        }

        private void LV_SystemLog_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Stops the list's SelectionChanged from bubbling to enclosing selectors.
            e.Handled = true;
        }

        private void Tb_KeyWord_KeyUp(object sender, KeyEventArgs e)
        {
            // Pressing Enter in the keyword box runs the same search as the search button.
            if (e.Key == Key.Return)
            {
                this.Btn_Search_Click(sender, e);
            }
        }

        private void Cb_SearchType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only marks the event handled, so changing the search type starts no request by
            // itself.
            e.Handled = true;
        }
    }
}
