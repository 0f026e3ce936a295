/*
 * Fetches statistics from a SOAP web service and shows them on five tabs: service performance,
 * satisfaction, geographic origin, time distribution (by hour, weekday or day of month) and system
 * logs. Each search handler validates its date pickers, then calls an LC_* method that
 * deserializes the returned string into a DataSet. A bind method reshapes that DataSet into a
 * local DataTable and sets it as a ListView's DataContext or hands it to a chart control. Every
 * bind method caches its last DataSet, so RefreshForLanguage can rebuild each tab with new
 * resource strings without calling the service again. The geographic and log tabs share one paging
 * pattern: the record count in the result gives a page count, which enables or disables the first,
 * previous, next and last labels. monitorMainGrid must be assigned before any method runs, because
 * alerts and all localized strings go through it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Resources;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.ServiceModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using LiveChat.Entities;
using LiveChat.UserControls.LCUserService;
using LiveChat.CustomControls;
using LiveChat.ToolKit;
using TabItem = System.Windows.Controls.TabItem;

namespace LiveChat.UserControls
{
    /// <summary>
    /// LCMonitorDataCenter.xaml 的交互逻辑
    /// </summary>
    public partial class LCMonitorDataCenter : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Owner grid that supplies localized strings through GetDynamicString and shows alert
        /// boxes. Nearly every method dereferences it, so it must be set before InitSelection or
        /// any event handler runs.
        /// </summary>
        public LCMonitorMainGrid monitorMainGrid;
        /// <summary>
        /// Maps a detail key (user id, start and end as yyyyMMdd, count flag) to a sub window;
        /// closeDetail removes entries and ProcessReceived pushes data to them.
        /// </summary>
        private Dictionary<String, LCMonitorSubWindow> DetailForms = new Dictionary<string, LCMonitorSubWindow>();
        public Dictionary<String, DataSet> servicestatisticData = new Dictionary<string, DataSet>();
        /// <summary>
        /// AutoUserId to UserName, filled by InitUserList and read by GetUserName. Entries are only
        /// added, never replaced or cleared, so the first name seen for an id is kept across
        /// refreshes.
        /// </summary>
        private Dictionary<Int32, String> UserDict = new Dictionary<Int32, string>();
        /// <summary>
        /// AutoUserId to the UserId text shown as the staff number, filled alongside UserDict;
        /// MyPerformanceBind drops any row whose id has no entry here.
        /// </summary>
        private Dictionary<Int32, String> UserNumDict = new Dictionary<Int32, string>();
        /// <summary>
        /// Set by InitSelection; until then GetTimeStatisticForDay only swaps the day chart in and
        /// does not query the service.
        /// </summary>
        public bool IsGetChart = false;
        /// <summary>
        /// Chart controls for the three time-statistic modes, each created on first use and then
        /// reused as it is swapped in and out of Gr_TimeStatisticRoot.
        /// </summary>
        private LCMonitorStatisticForDay StatisticForDay;
        private LCMonitorStatisticForWeek StatisticForWeek;
        private LCMonitorStatisticForMonth StatisticForMonth;
        /// <summary>
        /// Single satisfaction-detail window reused across clicks; showDetail treats it as closed
        /// when it has no presentation source or that source is disposed.
        /// </summary>
        public LCMonitorSubWindow SystemSettingWindow;
        public Dictionary<String, DataSet> visitorstatisticData = new Dictionary<string, DataSet>();
        public Int32 ForUserId = 0;
        /// <summary>
        /// Padded rows from the last time-statistic query, kept so Refresh_TimeStatData can rebuild
        /// the chart without a service call.
        /// </summary>
        private DataRow[] reportData;
        /// <summary>
        /// Scratch table rebuilt by both MyPerformanceBind and MySatisfactionBind; a list bound
        /// earlier keeps its own DefaultView even after this field points to a newer table.
        /// </summary>
        private DataTable dtTemp;
        /// <summary>
        /// Result of the latest satisfaction-detail fetch; LC_UnGetSatisfactionData writes it and
        /// showDetail reads it right after that synchronous call returns.
        /// </summary>
        private DataSet dsUnSatisfaction;
        /*--------------------------------------服务绩效-----------------------------------------------*/
        private DataSet cache_performaceData;
        /// <summary>
        /// Last DataSets passed to MyPerformanceBind and MySatisfactionBind, null included; the
        /// Refresh_ methods replay them only when they are not null.
        /// </summary>
        private DataSet cache_SatisfactionData;

        /*-----------------------------------地域统计-------------------------------------------*/
        private Boolean Location_Loaded = false;
        /// <summary>
        /// Paging state for the geographic tab: PageCount is derived from RecordCount and PageSize
        /// in BindLocationPageInfo, CurrentPage is 1-based and clamped to PageCount, and PageSize
        /// comes from the Tag of the selected page-size item.
        /// </summary>
        private Int32 Location_PageCount = 0;
        private Int32 Location_CurrentPage = 1;
        private Int32 Location_RecordCount = 0;
        private Int32 Location_PageSize = 0;
        //缓存 地域统计 数据
        private DataSet cache_LocationData;

        /*-------------------------------------------------系统日志------------------------------------------*/
        private Boolean SystemLog_Loaded = false;
        /// <summary>
        /// Same paging state for the system-log tab, recomputed by BindSystemLogPageInfo after
        /// every bind.
        /// </summary>
        private Int32 SystemLog_PageCount = 0;
        private Int32 SystemLog_CurrentPage = 1;
        private Int32 SystemLog_RecordCount = 0;
        /// <summary>
        /// When true, paging re-runs the filtered search with the form's current keyword and dates;
        /// Search sets it and Show All clears it.
        /// </summary>
        private Boolean SystemLog_IsSearch = false;
        private Int32 SystemLog_PageSize = 0;
        //缓存 系统日志 数据
        private DataSet cache_SystemLogData;

        /// <summary>
        /// Backing field for LCService; it stays null after a failed construction, so the next
        /// access tries again.
        /// </summary>
        private LCUserService.LiveChatServiceSoapClient m_LCService = null;
        /// <summary>
        /// Set by GoSearchTimeStatistic, so selecting the time tab starts a query automatically
        /// only the first time.
        /// </summary>
        private Boolean isGeted = false;
        public LCMonitorDataCenter()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 采集中心语言包切换
        /// </summary>
        public void RefreshForLanguage()
        {
            /*------------------服务绩效------------------------*/
            Refresh_PerformaceData();
            /*------------------满意度统计------------------*/
            Refresh_SatisfactionData();
            /*------------------地域统计--------------------*/
            Refresh_LocationData();
            /*---------------------时间统计----------------------*/
            Refresh_TimeStatData();
            /*------------------------------系统日志-----------------------------*/
            Refresh_SystemLogData();
            // The date pickers are relabelled after the tabs have rebound their data.
            UpdateCalendarLang();
            // The detail window is refreshed only while it is still shown. The cast assumes the
            // window's mg content is an LCMonitorSatisfactionDetail, which is the operation
            // showDetail opens it with.
            if (SystemSettingWindow != null && PresentationSource.FromVisual(SystemSettingWindow) != null && !PresentationSource.FromVisual(SystemSettingWindow).IsDisposed)
            {
                LCMonitorSatisfactionDetail td = (LCMonitorSatisfactionDetail)SystemSettingWindow.mg;
                td.RefreshForLanguage();
            }
        }

        /// <summary>
        /// Loads a tab lazily when it becomes current. The system-log and geographic inits act only
        /// until their first non-empty load, and the time tab queries only until isGeted is set.
        /// The handler reads tabControl1.SelectedItem rather than the event args, so it acts on
        /// whatever tab is current. Any failure shows an alert instead of propagating.
        /// </summary>
        private void tabControl1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                TabItem tmpItem = tabControl1.SelectedItem as TabItem;
                if (tmpItem != null)
                {
                    if (tmpItem.Name == "Tbi_SystemLogs")
                    {
                        InitSystemLog();
                    }
                    if (tmpItem.Name == "Tbi_GeoStatistic")
                    {
                        InitGeoStatistic();
                    }
                    if (tmpItem.Name == "Tbi_TimeStatistic" &&
                        !isGeted)
                    {
                        GoSearchTimeStatistic();
                    }
                }
            }
            catch (Exception ex)
            {
                monitorMainGrid.ShowAlertBox("LCMonitorDataCenter", "tabControl1_SelectionChanged"
                                , monitorMainGrid.GetDynamicString("ExceptionTitle_InitTabPage")
                                , monitorMainGrid.GetDynamicString("ExceptionDesception_InitTabPage")
                                , ex);
            }
        }

        /// <summary>
        /// Resets every search form. The performance, satisfaction and log pickers go to now, the
        /// time range runs from the first of the current month to now, lists are emptied, and both
        /// search types go to index 1. Index 1 is the mode whose satisfaction header is the start
        /// date and whose column 3 is 120 wide. The staff boxes are then rebuilt, and IsGetChart is
        /// set last so later day-chart swaps fetch data.
        /// </summary>
        public void InitSelection()
        {
            DP_From.SelectedDateTime = DateTime.Now;
            DP_To.SelectedDateTime = DateTime.Now;
            DP_From1.SelectedDateTime = DateTime.Now;
            DP_To1.SelectedDateTime = DateTime.Now;
            SL_DP_From.SelectedDateTime = DateTime.Now;
            SL_DP_To.SelectedDateTime = DateTime.Now;
            LV_ServicePerformance.DataContext = null;
            LV_ServicePerformance1.DataContext = null;
            LV_ServicePerformance1.Visibility = Visibility.Hidden;
            Cb_SearchType.SelectedIndex = 1;
            LV_Satisfaction.DataContext = null;
            Cb_SearchType1.SelectedIndex = 1;
            GV_Satisfaction.Columns[2].Header = monitorMainGrid.GetDynamicString("M_Col_StartDate");
            GV_Satisfaction.Columns[3].Width = 120;
            // Example: opened on the 17th of a month, the time range runs from the 1st of that
            // month to the current moment.
            DP_FromTimeStatistic.SelectedDateTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            DP_ToTimeStatistic.SelectedDateTime = DateTime.Now;

            Hyperlink unSatisfiedLink = new Hyperlink();
            unSatisfiedLink.Cursor = Cursors.Hand;
            unSatisfiedLink.MouseLeftButtonDown += new MouseButtonEventHandler(unSatisfiedLink_MouseLeftButtonDown);
            InitUserList();
            IsGetChart = true;
        }

        /// <summary>
        /// The work is queued at ContextIdle priority, so it runs after the current input has been
        /// processed and reads the list's selection as it stands at that point.
        /// </summary>
        void unSatisfiedLink_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(delegate()
            {
                try
                {
                    LV_Satisfaction.UpdateLayout();
                    LV_Satisfaction.Items.Refresh();
                    // Column positions follow CreatSatisfactionTable: 0 is ForUserId, 9 is
                    // NewStart and 11 is NewCount. The end date is taken from the DP_To1 picker,
                    // not from the row's NewEnd column.
                    DataRowView tmprow = (DataRowView)LV_Satisfaction.SelectedItem;
                    if (tmprow != null)
                    {
                        Int32 tmpAutoUserId = Convert.ToInt32(tmprow[0].ToString().Trim());
                        DateTime tmpStart = Convert.ToDateTime(tmprow[9].ToString().Trim());
                        DateTime tmpEnd = Convert.ToDateTime(DP_To1.SelectedDateTime.Value);
                        Boolean tmpIsCount = Convert.ToBoolean(tmprow[11].ToString().Trim());
                        showDetail(tmpAutoUserId, tmpStart, tmpEnd, tmpIsCount);
                    }
                }
                catch (Exception ex)
                {
                    monitorMainGrid.ShowAlertBox("LCMonitorDataCenter",
                       "unSatisfiedLink_MouseLeftButtonDown", monitorMainGrid.GetDynamicString("ExceptionTitle_SearchData"), monitorMainGrid.GetDynamicString("ExceptionDescription_SearchData"), ex
                        );
                }
            }));
        }

        /// <summary>
        /// Fetches the detail rows synchronously, then either creates a centered 600 by 480 window
        /// or reconfigures the existing one and calls Init before showing it. The key joins the
        /// user id, both dates as yyyyMMdd and the flag; user 12 gives "12", two eight-digit dates,
        /// then "True" or "False".
        /// </summary>
        private void showDetail(Int32 autouserid, DateTime start, DateTime end, Boolean iscount)
        {
            String username = "";
            // Cleared first, so a failed fetch leaves the window with null rather than the
            // previous user's rows.
            dsUnSatisfaction = null;
            String mykey = String.Format("{0}{1}{2}{3}",autouserid,start.ToString("yyyyMMdd"),end.ToString("yyyyMMdd"),iscount);
            username = GetUserName(autouserid);
            // Must run before the window receives Data, because this call is what fills
            // dsUnSatisfaction.
            SendGetInfo(autouserid, start, end, iscount);
            if (SystemSettingWindow == null || PresentationSource.FromVisual(SystemSettingWindow) == null || PresentationSource.FromVisual(SystemSettingWindow).IsDisposed)
            {
                // A new window receives all detail parameters through its constructor; only size,
                // position and Data are set afterwards.
                SystemSettingWindow = new LCMonitorSubWindow(OperationType.MonitorSatisfactionDetail, monitorMainGrid, mykey, ref autouserid, start, end, iscount, username);
                SystemSettingWindow.Width = 600;
                SystemSettingWindow.Height = 480;
                SystemSettingWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                SystemSettingWindow.Data = dsUnSatisfaction;
                SystemSettingWindow.Show();
                return;
            }
            else
            {
                // For a reused window, every value the constructor would have taken is
                // overwritten, and Init then reloads the window from those values.
                SystemSettingWindow.Operate = OperationType.MonitorSatisfactionDetail;
                SystemSettingWindow.Data = dsUnSatisfaction;
                SystemSettingWindow.iscount = iscount;
                SystemSettingWindow.strkey = mykey;
                SystemSettingWindow.autouserid = autouserid;
                SystemSettingWindow.dtStart = start;
                SystemSettingWindow.dtEnd = end;
                SystemSettingWindow.strUserName = username;
                SystemSettingWindow.Init();
                SystemSettingWindow.Show();
            }
        }

        /// <summary>
        /// Removing a key that is not present does nothing.
        /// </summary>
        public void closeDetail(String mykey)
        {
            if (DetailForms.ContainsKey(mykey))
            {
                DetailForms.Remove(mykey);
            }
        }

        /// <summary>
        /// Builds the same key format as showDetail and inverts iscount before the service call.
        /// NewCount holds the search-type flag itself, while the service expects its opposite, as
        /// in the satisfaction search.
        /// </summary>
        private void SendGetInfo(Int32 autouserid, DateTime start, DateTime end, Boolean iscount)
        {
            String winkey = String.Format("{0}{1}{2}{3}",autouserid,start.ToString("yyyyMMdd"),end.ToString("yyyyMMdd"),iscount);
            SendGetUnSatisfactionData(LCUser.CompanyId, LCUser.AutoUserId, autouserid, start, end, (!iscount), winkey);
        }

        /// <summary>
        /// Delivers data only to a window registered under exactly this key; data for an unknown
        /// key is dropped.
        /// </summary>
        public void ProcessReceived(String mykey,DataSet data)
        {
            if (DetailForms.ContainsKey(mykey))
            {
                DetailForms[mykey].Data = data;
            }
        }

        /// <summary>
        /// Two string columns for the staff combo boxes: the display text and the AutoUserId as
        /// text.
        /// </summary>
        private DataTable GetDataTable()
        {
            DataTable table = new DataTable
            {
                Columns = { { "text", typeof(string) }, { "value", typeof(string) } }
            };
            return table;
        }

        /// <summary>
        /// Fills both staff combo boxes with RoleId 4 users who share a group with the current
        /// user, plus an All entry with value 0. It also records each user's name and number for
        /// later lookups. Nothing happens when GroupsList is null or empty. A user with no groups
        /// gets an information alert, and the boxes keep their old items.
        /// </summary>
        public void InitUserList()
        {
            if (LCUser.GroupsList != null && LCUser.GroupsList.Rows.Count > 0)
            {
                // The filter ends up as RoleId='4' and (cond or cond ... or 1=2). The trailing 1=2
                // is always false, so it only closes the last 'or' and matches nothing by itself.
                string strWhere = " RoleId='4' and (";

                int[] tmpGroupsID = LCUser.User.UserGroups;
                if (tmpGroupsID == null || tmpGroupsID.Length == 0)
                {
                    monitorMainGrid.ShowAlertBox(monitorMainGrid.GetDynamicString("ExceptionTitle_NoGroup")
                                , monitorMainGrid.GetDynamicString("ExceptionDescription_NoGroup")
                                , AlertType.Information);
                    return;
                }
                foreach (int tmpgroupId in tmpGroupsID)
                {
                    // Wrapping GroupIdList in commas and searching for ',id,' matches whole list
                    // entries. For id 3, the list '1,3,5' becomes ',1,3,5,' and matches, while
                    // '13' becomes ',13,' and does not.
                    strWhere += " ','+ GroupIdList + ',' like '%,' + " + tmpgroupId + " + ',%' or ";
                }
                strWhere += " 1=2)";
                DataRow[] rows = LCUser.UsersList.Select(strWhere);
                Cb_Service.ItemsSource = null;
                Cb_Service.Items.Clear();
                Cb_Service1.ItemsSource = null;
                Cb_Service1.Items.Clear();

                DataTable table = GetDataTable();
                // value is a string column, so the sort is textual: '0' precedes '12' and '12'
                // precedes '3'. This puts the All row, with value 0, ahead of ids that start with
                // 1 to 9.
                table.DefaultView.Sort = " value asc,text ";

                foreach (DataRow row in rows)
                {
                    if (!UserDict.ContainsKey(Convert.ToInt32(row["AutoUserId"])))
                    {
                        UserDict.Add(Convert.ToInt32(row["AutoUserId"]), row["UserName"].ToString());
                    }
                    if (!UserNumDict.ContainsKey(Convert.ToInt32(row["AutoUserId"])))
                    {
                        UserNumDict.Add(Convert.ToInt32(row["AutoUserId"]), row["UserId"].ToString());
                    }
                    DataRow dr = table.NewRow();
                    // The display text is the localized name followed by the staff number in
                    // parentheses, and the value is the AutoUserId.
                    dr["text"] = LCUser.GetLanguageStringForRead(row["UserName"].ToString()) + "(" + row["UserId"].ToString() + ")";
                    dr["value"] = row["AutoUserId"].ToString();
                    table.Rows.Add(dr);
                }

                DataRow drall = table.NewRow();
                drall["text"] = monitorMainGrid.GetDynamicString("M_All");
                drall["value"] = "0";
                table.Rows.Add(drall);

                // Both boxes use the same DataView; setting SelectedValue to "0" on each selects
                // the All entry.
                Cb_Service.ItemsSource = table.DefaultView;
                Cb_Service.DisplayMemberPath = "text";
                Cb_Service.SelectedValuePath = "value";
                Cb_Service1.ItemsSource = table.DefaultView;
                Cb_Service1.DisplayMemberPath = "text";
                Cb_Service1.SelectedValuePath = "value";
                Cb_Service.SelectedValue = "0";
                Cb_Service1.SelectedValue = "0";
            }
        }

        /// <summary>
        /// 服务绩效搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_Search_Click(object sender, RoutedEventArgs e)
        {
            LV_ServicePerformance.DataContext = null;
            LV_ServicePerformance1.DataContext = null;
            // Validation runs in this order: a staff entry, both dates, no date after now, from
            // not after to, and both dates in the same calendar year. Each failure alerts, focuses
            // a control and stops.
            if (Cb_Service.SelectedValue == null)
            {
                monitorMainGrid.ShowAlertBox(monitorMainGrid.GetDynamicString("ExceptionTitle_SelectService")
                                , monitorMainGrid.GetDynamicString("ExceptionDescription_SelectService")
                                , AlertType.Information);
                Cb_Service.Focus();
                return;
            }
            if (DP_From.SelectedDateTime == null || DP_To.SelectedDateTime == null)
            {
                monitorMainGrid.ShowAlertBox(monitorMainGrid.GetDynamicString("Error_KnowManage_NeedDate")
                    , monitorMainGrid.GetDynamicString("Error_KnowManage_NeedDate")
                                , AlertType.Information);
                DP_From.Focus();
                return;
            }
            Int32 userid = 0;
            // The selected value is an AutoUserId as text, or "0" for All.
            userid = Int32.Parse(Cb_Service.SelectedValue.ToString());

            DateTime dtFrom = DateTime.Now;
            DateTime dtTo = DateTime.Now;
            dtFrom = DP_From.SelectedDateTime != null ? DP_From.SelectedDateTime.Value : DateTime.MinValue.Date;
            dtTo = DP_To.SelectedDateTime != null ? DP_To.SelectedDateTime.Value : DateTime.MaxValue.Date;
            if (dtFrom > DateTime.Now || dtTo > DateTime.Now)
            {
                monitorMainGrid.ShowAlertBox(monitorMainGrid.GetDynamicString("ExceptionTitle_DateError1")
                                , monitorMainGrid.GetDynamicString("ExceptionDescription_DateError1")
                                , AlertType.Information);
                DP_From.Focus();
                return;
            }
            if (dtFrom > dtTo)
            {
                monitorMainGrid.ShowAlertBox(monitorMainGrid.GetDynamicString("ExceptionTitle_DateError2")
                                , monitorMainGrid.GetDynamicString("ExceptionDescription_DateError2")
                                , AlertType.Information);
                DP_From.Focus();
                return;
            }
            // Only the year numbers are compared, because the request carries one year plus from
            // and to month/day. A range from December 31 to January 1 of the next year fails here,
            // while January 1 to December 31 of one year passes.
            if (dtTo.Year - dtFrom.Year >= 1)
            {
                monitorMainGrid.ShowAlertBox(monitorMainGrid.GetDynamicString("ExceptionTitle_DateError3")
                                , monitorMainGrid.GetDynamicString("ExceptionDescription_DateError3")
                                , AlertType.Information);
                DP_From.Focus();
                return;
            }
            // Search type index 0 sets count, which shows the second performance list and hides
            // the first; the service receives the opposite flag.
            bool count = Cb_SearchType.SelectedIndex.ToString() == "0" ? true : false;
            if (count)
            {
                LV_ServicePerformance.DataContext = null;
                LV_ServicePerformance1.DataContext = null;
                LV_ServicePerformance.Visibility = Visibility.Hidden;
                LV_ServicePerformance1.Visibility = Visibility.Visible;
            }
            else
            {
                LV_ServicePerformance.DataContext = null;
                LV_ServicePerformance1.DataContext = null;
                LV_ServicePerformance.Visibility = Visibility.Visible;
                LV_ServicePerformance1.Visibility = Visibility.Hidden;
            }
            // Only dtFrom's year is sent; MyPerformanceBind later labels Start and End with each
            // picker's own year.
            GetPerformanceData(userid, dtFrom.Year, dtFrom.Month, dtFrom.Day, dtTo.Month, dtTo.Day, (!count));
        }

        /// <summary>
        /// Returns a row's container only after the generator reports that containers exist. It
        /// returns null before that, for an index with no container, or after logging an exception.
        /// </summary>
        private ListViewItem GetListViewItem(int index, System.Windows.Controls.ListView listView)
        {
            try
            {
                if (listView.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                    return null;
                return listView.ItemContainerGenerator.ContainerFromIndex(index) as ListViewItem;
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "GetListViewItem");
                return null;
            }
        }
        /// <summary>
        /// Forwards the query to SendGetPerformanceData, which fetches and binds in one synchronous
        /// step on the calling thread.
        /// </summary>
        private void GetPerformanceData(int userid, int year, int month, int day, int tomonth, int today, bool count)
        {
            String mykey = "P_" + userid.ToString() + "_" + year.ToString() + month.ToString() + day.ToString() + "_" + tomonth.ToString() + today.ToString() + "_" + count.ToString();
            SendGetPerformanceData(userid, year, month, day, tomonth, today, count);
        }
        /// <summary>
        /// 采集中心语言包切换时候调用-服务绩效
        /// </summary>
        private void Refresh_PerformaceData()
        {
            // Rebinding the cached set re-runs every lookup and date format in the new language; a
            // cached set with no usable rows raises the no-data alert again.
            if (cache_performaceData != null)
            {
                //绑定数据
                MyPerformanceBind(cache_performaceData);
            }
        }
        /// <summary>
        /// Turns server statistic rows into display rows. Each row gets the staff number and name
        /// from the local dictionaries, start and end labels, online ticks, chat count, days, and
        /// average chats per day. Rows whose id is missing from UserNumDict or UserDict are
        /// skipped. The result goes to whichever performance list is visible; when no row remains,
        /// a no-data alert is shown.
        /// </summary>
        public void MyPerformanceBind(DataSet data)
        {
            //缓存 服务绩效 数据
            cache_performaceData = data;
            // A fresh table is built on every call, so earlier results never mix in.
            dtTemp = CreatDataTable();
            if (data != null)
            {
                if (data.Tables.Count > 0)
                {
                    foreach (DataRow dr in data.Tables[0].Rows)
                    {
                        DataRow dRow = dtTemp.NewRow();
                        Int32 chatcount = 0;
                        try
                        {
                            // A missing or unparsable ChatCount counts as 0.
                            chatcount = GetChatCount(dr["ChatCount"]);
                        }
                        catch
                        {

                        }
                        // Statistic_ID is parsed as the day count that divides the chat total for
                        // the average.
                        Int32 days = GetChatCount(dr["Statistic_ID"]);

                        //总时长
                        Int64 totalonlines = 0;
                        try
                        {
                            // OnlineTicks falls back to 0 when it cannot be converted to a long.
                            if (dr["OnlineTicks"] != "")
                            {
                                totalonlines = Convert.ToInt64(dr["OnlineTicks"]);
                            }
                        }
                        catch
                        {
                        }
                        
                        // The staff number is looked up first; an empty result (id 0, or an id not
                        // loaded by InitUserList) drops the row.
                        string numtmp = GetUserNum(Convert.ToInt32(dr["Statistic_AutoUserId"].ToString().Trim()));
                        if (numtmp != "")
                        {
                            dRow["ServiceNum"] = numtmp;
                            String nametmp = GetUserName(Convert.ToInt32(dr["Statistic_AutoUserId"]));
                            if (nametmp != "")
                            {
                                dRow["Service"] = nametmp;
                                //平均
                                decimal decAvg = new decimal(0);
                                // The average is computed only when there were chats: 10 chats
                                // over 3 days gives 3.333…, stored as 3 by the "0" format. With no
                                // chats it stays 0.
                                if (chatcount > 0)
                                {
                                    decAvg = (decimal)chatcount / (decimal)days;
                                }
                                // Start uses the From picker's year and End uses the To picker's
                                // year, each combined with the month and day from the row.
                                dRow["Start"] = GetYear(
                                    DP_From.SelectedDateTime.Value.Year,
                                    Convert.ToInt32(dr["Statistic_Month"]), Convert.ToInt32(dr["Statistic_Day"]));
                                dRow["End"] = GetYear(
                                    DP_To.SelectedDateTime.Value.Year,
                                    Convert.ToInt32(dr["Statistic_ToMonth"]), Convert.ToInt32(dr["Statistic_ToDay"]));
                                dRow["LogonTicks"] = totalonlines;
                                dRow["ChatCount"] = dr["ChatCount"];
                                dRow["Days"] = days;
                                dRow["AVG"] = decAvg.ToString("0");

                                dtTemp.Rows.Add(dRow);
                            }
                        }
                    }
                }
            }
            // The binding target depends on which performance list Btn_Search_Click made visible.
            if (dtTemp != null && dtTemp.Rows.Count > 0)
            {
                if (LV_ServicePerformance.Visibility == Visibility.Visible)
                {
                    LV_ServicePerformance.DataContext = dtTemp.DefaultView;
                }
                else
                {
                    LV_ServicePerformance1.DataContext = dtTemp.DefaultView;
                }
            }
            else
            {
                monitorMainGrid.ShowAlertBox(monitorMainGrid.GetDynamicString("M_SearchNoData")
                    , monitorMainGrid.GetDynamicString("M_SearchNoData_Description")
                                , AlertType.Warning);
            }
        }

        /// <summary>
        /// Public entry point that runs the same fetch-and-bind path as the search button.
        /// </summary>
        public void SendGetPerformanceData(int userid, int year, int month, int day, int tomonth, int today, bool count)
        {
            LC_GetPerformanceData(userid, year, month, day, tomonth, today, count);
        }


        /// <summary>
        /// Calls LC_MonitorGetPerformance with the current user's auth code, company and id,
        /// deserializes a non-empty result into a DataSet and binds it. An empty string binds null,
        /// which leads to the no-data alert. When no service client exists nothing is bound;
        /// exceptions from the call or deserialization show an alert.
        /// </summary>
        private void LC_GetPerformanceData(Int32 rp_userid, Int32 rp_year, Int32 rp_month, Int32 rp_day, Int32 rp_tomonth, Int32 rp_today, Boolean rp_count)
        {
            try
            {
                if (LCService != null)
                {
                    String result = LCService.LC_MonitorGetPerformance(LCUser.AuthCode, LCUser.CompanyId, LCUser.AutoUserId
                                        , rp_userid, rp_year, rp_month, rp_day, rp_tomonth, rp_today, rp_count);
                    DataSet tmpdata;
                    if (result != "")
                    {
                        tmpdata = Serializer.ConvertToObject(result, typeof(DataSet)) as DataSet;
                    }
                    else
                    {
                        tmpdata = null;
                    }
                    MyPerformanceBind(tmpdata);
                }
            }
            catch (Exception ex)
            {
                monitorMainGrid.ShowAlertBox("LCMonitorDataCenter"
                                        , "LC_GetPerformanceData"
                                        , monitorMainGrid.GetDynamicString("ExceptionTitle_GetPerformanceData")
                                        , monitorMainGrid.GetDynamicString("ExceptionDescription_GetPerformanceData")
                                        , ex);
            }
        }

        /// <summary>
        /// Schema of the performance grid. AVG is a decimal column, so the "0"-formatted string
        /// from MyPerformanceBind is converted back to a whole number on assignment.
        /// </summary>
        private DataTable CreatDataTable()
        {
            DataTable accessTable = new DataTable();
            DataColumn colService = new DataColumn("Service", typeof(string));
            DataColumn colServiceNum = new DataColumn("ServiceNum", typeof(string));
            DataColumn colStart = new DataColumn("Start", typeof(string));
            DataColumn colEnd = new DataColumn("End", typeof(string));
            DataColumn colLogonTicks = new DataColumn("LogonTicks", typeof(long));
            DataColumn colChatCount = new DataColumn("ChatCount", typeof(int));
            DataColumn colDays = new DataColumn("Days", typeof(int));
            DataColumn colAVG = new DataColumn("AVG", typeof(decimal));

            accessTable.Columns.Add(colService);
            accessTable.Columns.Add(colServiceNum);
            accessTable.Columns.Add(colStart);
            accessTable.Columns.Add(colEnd);
            accessTable.Columns.Add(colLogonTicks);
            accessTable.Columns.Add(colChatCount);
            accessTable.Columns.Add(colDays);
            accessTable.Columns.Add(colAVG);

            return accessTable;
        }

        /// <summary>
        /// Parses the value's text as an int. null, DBNull (whose text is empty), "abc" and values
        /// beyond Int32 all yield 0, while "12" gives 12.
        /// </summary>
        private int GetChatCount(object obj)
        {
            if (obj == null)
                return 0;
            int count = 0;
            try
            {
                count = int.Parse(obj.ToString());
            }
            catch
            {
            }
            return count;
        }

        /// <summary>
        /// Formats with the localized M_DateFormat pattern, which receives year, month and day as
        /// arguments 0, 1 and 2.
        /// </summary>
        private string GetYear(int year, int month, int day)
        {
            return string.Format(monitorMainGrid.GetDynamicString("M_DateFormat"), year, month, day);
        }

        /// <summary>
        /// Id 0 is the All entry and maps to an empty string, as does any id InitUserList did not
        /// load. Callers treat the empty string as "skip this row".
        /// </summary>
        private string GetUserName(int uid)
        {
            if (uid == 0)
            {
                return string.Empty;
            }
            if (UserDict.ContainsKey(uid))
            {
                return UserDict[uid];
            }
            return string.Empty;
        }
        /// <summary>
        /// Same rules as GetUserName, reading the staff number from UserNumDict.
        /// </summary>
        private string GetUserNum(int uid)
        {
            if (uid == 0)
            {
                return string.Empty;
            }
            if (UserNumDict.ContainsKey(uid))
            {
                return UserNumDict[uid];
            }
            return string.Empty;
        }

        /// <summary>
        /// Swallows the '.' key by marking it handled; every other key passes through.
        /// </summary>
        private void numeric_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (e.KeyChar == '.')
            {
                e.Handled = true;
                return;
            }
        }

        /// <summary>
        /// 根据给点的列标题排序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LV_ServicePerformance1_Click(object sender, RoutedEventArgs e)
        {
            // Sorts by the clicked header's binding path. The direction is the opposite of the
            // first existing sort description, whatever column that was on, and starts at
            // Descending when no sort exists.
            if (e.OriginalSource is GridViewColumnHeader)
            {
                // Get clicked column
                GridViewColumn clickedColumn = (e.OriginalSource as GridViewColumnHeader).Column;

                if (clickedColumn != null)
                {
                    // Get binding property of clicked column
                    string bindingProperty = (clickedColumn.DisplayMemberBinding as Binding).Path.Path;

                    System.ComponentModel.SortDescriptionCollection sdc = LV_ServicePerformance1.Items.SortDescriptions;
                    ListSortDirection sortDirection = System.ComponentModel.ListSortDirection.Descending;

                    if (sdc.Count > 0)
                    {
                        // Enum arithmetic: Ascending is 0 and Descending is 1, so (d+1)%2 toggles
                        // between them; a previous Descending gives (1+1)%2 = 0, which is
                        // Ascending.
                        sortDirection = (ListSortDirection)(((int)sdc[0].Direction + 1) % 2);
                        sdc.Clear();
                    }

                    sdc.Add(new SortDescription(bindingProperty, sortDirection));

                    // All arrows are cleared before the clicked header gets its arrow, so only one
                    // column shows an arrow at a time.
                    ClearSortArrow(LV_ServicePerformance1, GV_ServicePerformance1);
                    ChangeSortArrow(e.OriginalSource as GridViewColumnHeader, sortDirection);
                }
            }
        }

        /// <summary>
        /// 初始化排序箭头(服务绩效)
        /// </summary>
        private void InitSortColumn_Service1()
        {
            try
            {


                // Finds the header row inside the list's template, then puts the up arrow on the
                // header child whose index equals the column count. Any failure, such as a
                // template not yet built, is swallowed.
                GridViewHeaderRowPresenter headerRowPresenter = GetDescendantByType(LV_ServicePerformance1, typeof(GridViewHeaderRowPresenter)) as GridViewHeaderRowPresenter;

                var previousColumnValueHeader = VisualTreeHelper.GetChild(headerRowPresenter, GV_ServicePerformance1.Columns.Count) as GridViewColumnHeader;

                var image = previousColumnValueHeader.Template.FindName("img_sort", previousColumnValueHeader) as System.Windows.Controls.Image;

                if (image != null)
                {
                    image.Source = new BitmapImage(new Uri(@"/LiveChat.UserControls;component/Images/arrowup.png", UriKind.Relative));
                }
            }
            catch (Exception ex)
            {
               
            }

        }

        /// <summary>
        /// Runs once the list is loaded, when its template and header row can be found.
        /// </summary>
        private void LV_ServicePerformance1_Loaded(object sender, RoutedEventArgs e)
        {
            InitSortColumn_Service1();
        }
        /// <summary>
        /// 根据给点的列标题排序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LV_ServicePerformance_Click(object sender, RoutedEventArgs e)
        {
            // Same sort toggle and arrow handling as the second performance list, applied to the
            // first one.
            if (e.OriginalSource is GridViewColumnHeader)
            {
                // Get clicked column
                GridViewColumn clickedColumn = (e.OriginalSource as GridViewColumnHeader).Column;

                if (clickedColumn != null)
                {
                    // Get binding property of clicked column
                    string bindingProperty = (clickedColumn.DisplayMemberBinding as Binding).Path.Path;

                    System.ComponentModel.SortDescriptionCollection sdc = LV_ServicePerformance.Items.SortDescriptions;
                    ListSortDirection sortDirection = System.ComponentModel.ListSortDirection.Descending;

                    if (sdc.Count > 0)
                    {
                        sortDirection = (ListSortDirection)(((int)sdc[0].Direction + 1) % 2);
                        sdc.Clear();
                    }

                    sdc.Add(new SortDescription(bindingProperty, sortDirection));

                    ClearSortArrow(LV_ServicePerformance, GV_ServicePerformance);
                    ChangeSortArrow(e.OriginalSource as GridViewColumnHeader, sortDirection);
                }
            }
        }

        /// <summary>
        /// 初始化排序箭头(服务绩效)
        /// </summary>
        private void InitSortColumn_Service()
        {
            try
            {


                // Same arrow initialization as InitSortColumn_Service1, for the first performance
                // list.
                GridViewHeaderRowPresenter headerRowPresenter = GetDescendantByType(LV_ServicePerformance, typeof(GridViewHeaderRowPresenter)) as GridViewHeaderRowPresenter;

                var previousColumnValueHeader = VisualTreeHelper.GetChild(headerRowPresenter, GV_ServicePerformance.Columns.Count) as GridViewColumnHeader;

                var image = previousColumnValueHeader.Template.FindName("img_sort", previousColumnValueHeader) as System.Windows.Controls.Image;

                if (image != null)
                {
                    image.Source = new BitmapImage(new Uri(@"/LiveChat.UserControls;component/Images/arrowup.png", UriKind.Relative));
                }
            }
            catch (Exception ex)
            {

            }

        }

        private void LV_ServicePerformance_Loaded(object sender, RoutedEventArgs e)
        {
            InitSortColumn_Service();
        }

        /// <summary>
        /// 满意度统计搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_Search1_Click(object sender, RoutedEventArgs e)
        {
            // Same validation sequence as the performance search, checked against the satisfaction
            // pickers and staff box.
            if (Cb_Service1.SelectedValue == null)
            {
                monitorMainGrid.ShowAlertBox(monitorMainGrid.GetDynamicString("ExceptionTitle_SelectService")
                                , monitorMainGrid.GetDynamicString("ExceptionDescription_SelectService")
                                , AlertType.Information);
                Cb_Service1.Focus();
                return;
            }
            if (DP_From1.SelectedDateTime == null || DP_To1.SelectedDateTime == null)
            {
                monitorMainGrid.ShowAlertBox(monitorMainGrid.GetDynamicString("Error_KnowManage_NeedDate")
                    , monitorMainGrid.GetDynamicString("Error_KnowManage_NeedDate")
                                , AlertType.Information);
                DP_From1.Focus();
                return;
            }
            Int32 userid = 0;
            userid = Int32.Parse(Cb_Service1.SelectedValue.ToString());

            DateTime dtFrom = DateTime.Now;
            DateTime dtTo = DateTime.Now;
            dtFrom = DP_From1.SelectedDateTime != null ? DP_From1.SelectedDateTime.Value : DateTime.MinValue.Date;
            dtTo = DP_To1.SelectedDateTime != null ? DP_To1.SelectedDateTime.Value : DateTime.MaxValue.Date;
            if (dtFrom > DateTime.Now || dtTo > DateTime.Now)
            {
                monitorMainGrid.ShowAlertBox(monitorMainGrid.GetDynamicString("ExceptionTitle_DateError1")
                                , monitorMainGrid.GetDynamicString("ExceptionDescription_DateError1")
                                , AlertType.Information);
                DP_From1.Focus();
                return;
            }
            if (dtFrom > dtTo)
            {
                monitorMainGrid.ShowAlertBox(monitorMainGrid.GetDynamicString("ExceptionTitle_DateError2")
                                , monitorMainGrid.GetDynamicString("ExceptionDescription_DateError2")
                                , AlertType.Information);
                DP_From1.Focus();
                return;
            }
            if (dtTo.Year - dtFrom.Year >= 1)
            {
                monitorMainGrid.ShowAlertBox(monitorMainGrid.GetDynamicString("ExceptionTitle_DateError3")
                                , monitorMainGrid.GetDynamicString("ExceptionDescription_DateError3")
                                , AlertType.Information);
                DP_From1.Focus();
                return;
            }
            // Index 0 sets count; the service receives !count, while MySatisfactionBind later
            // stores the un-inverted flag in NewCount.
            Boolean count = Cb_SearchType1.SelectedIndex.ToString() == "0" ? true : false;
            GetSatisfactionData(userid, dtFrom.Year, dtFrom.Month, dtFrom.Day, dtTo.Month, dtTo.Day, (!count));
        }

        /// <summary>
        /// Rebuilds the staff boxes with names in the new language, which also resets both
        /// selections to All, then rebinds the cache. With no cache, only column 2's header and
        /// column 3's width are adjusted to the current search type.
        /// </summary>
        private void Refresh_SatisfactionData()
        {
            InitUserList();
            //绑定数据
            if (cache_SatisfactionData != null)
            {
                MySatisfactionBind(cache_SatisfactionData);
            }
            else
            {
                if (Cb_SearchType1.SelectedIndex == 1)
                {
                    GV_Satisfaction.Columns[2].Header = monitorMainGrid.GetDynamicString("M_Col_StartDate");
                    GV_Satisfaction.Columns[3].Width = 120;
                }
                else
                {
                    GV_Satisfaction.Columns[2].Header = monitorMainGrid.GetDynamicString("Col_Date");
                    GV_Satisfaction.Columns[3].Width = 0;
                }
            }
        }
        /// <summary>
        /// Pivots the server rows, one per staff member, period and satisfaction level with a
        /// Count, into one row per staff member and period holding four level counts. It then turns
        /// the counts into percentages for LV_Satisfaction. The search type picks column 2's header
        /// and shows or hides column 3. Any exception shows an alert instead of binding.
        /// </summary>
        public void MySatisfactionBind(DataSet data)
        {
            try
            {
                if (Cb_SearchType1.SelectedIndex == 1)
                {
                    GV_Satisfaction.Columns[2].Header = monitorMainGrid.GetDynamicString("M_Col_StartDate");
                    GV_Satisfaction.Columns[3].Width = 120;
                }
                else
                {
                    GV_Satisfaction.Columns[2].Header = monitorMainGrid.GetDynamicString("Col_Date");
                    GV_Satisfaction.Columns[3].Width = 0;
                }
                //缓存 满意度统计 数据
                cache_SatisfactionData = data;

                dtTemp = CreatSatisfactionTable();
                LV_Satisfaction.DataContext = null;
                if (data != null)
                {
                    if (data.Tables.Count > 0)
                    {
                        // tmptable is keyed by AutoUserId and the from and to month/day;
                        // Satisfaction_ID is kept from the first row seen for each key.
                        DataTable tmptable = GetSatisfactionTable();
                        foreach (DataRow dr in data.Tables[0].Rows)
                        {
                            Int32 tmpid = Convert.ToInt32(dr["Satisfaction_ID"].ToString());
                            Int32 tmpautouserid = Convert.ToInt32(dr["Satisfaction_AutoUserId"].ToString());
                            Int32 tmpmonth = Convert.ToInt32(dr["Satisfaction_Month"].ToString());
                            Int32 tmpday = Convert.ToInt32(dr["Satisfaction_Day"].ToString());
                            Int32 tmptomonth = Convert.ToInt32(dr["Satisfaction_ToMonth"].ToString());
                            Int32 tmptoday = Convert.ToInt32(dr["Satisfaction_ToDay"].ToString());
                            // SatisfactionId is the level and selects which count column receives
                            // Count; a level outside 1 to 4 names no column, so the indexer throws
                            // and the catch shows the alert.
                            Int32 tmpstate = Convert.ToInt32(dr["SatisfactionId"].ToString());
                            Int32 tmpstatecount = 0;
                            try
                            {
                                if (dr["Count"].ToString().Trim() != "")
                                {
                                    tmpstatecount = Convert.ToInt32(dr["Count"].ToString());
                                }
                            }
                            catch { }
                            // Example: rows (user 12, level 1, Count 3) and (user 12, level 4,
                            // Count 1) for the same period produce one row with SatisfactionId1=3,
                            // SatisfactionId4=1 and the other two 0. A further row with an
                            // existing level adds to that count.
                            string strWhere = "Satisfaction_AutoUserId='" + tmpautouserid.ToString() + "' and Satisfaction_Month='" + tmpmonth.ToString() + "' and Satisfaction_Day='" + tmpday.ToString() + "' and Satisfaction_ToMonth='" + tmptomonth.ToString() + "' and Satisfaction_ToDay='" + tmptoday.ToString() + "'";
                            DataRow[] rows = tmptable.Select(strWhere);
                            if (rows.Length > 0)
                            {
                                Int32 tmpcount = 0;
                                if (rows[0]["SatisfactionId" + tmpstate.ToString()].ToString().Trim() != ""){
                                    tmpcount = Convert.ToInt32(rows[0]["SatisfactionId"+tmpstate.ToString()]);
                                }
                                rows[0]["SatisfactionId" + tmpstate.ToString()] = tmpcount + tmpstatecount;
                            }
                            else
                            {
                                DataRow tmprow = tmptable.NewRow();
                                tmprow["Satisfaction_ID"] = tmpid;
                                tmprow["Satisfaction_AutoUserId"] = tmpautouserid;
                                tmprow["Satisfaction_Month"] = tmpmonth;
                                tmprow["Satisfaction_Day"] = tmpday;
                                tmprow["Satisfaction_ToMonth"] = tmptomonth;
                                tmprow["Satisfaction_ToDay"] = tmptoday;
                                // A new row starts every level at 0, so the later conversion of
                                // all four columns never reads DBNull.
                                tmprow["SatisfactionId1"] = 0;
                                tmprow["SatisfactionId2"] = 0;
                                tmprow["SatisfactionId3"] = 0;
                                tmprow["SatisfactionId4"] = 0;
                                tmprow["SatisfactionId"+tmpstate.ToString()] = tmpstatecount;
                                tmptable.Rows.Add(tmprow);
                            }
                        }

                        Boolean iscount = Cb_SearchType1.SelectedIndex.ToString() == "0" ? true : false;

                            // Rows whose user id has no name in UserDict produce no display row.
                            foreach (DataRow dr in tmptable.Rows)
                            {
                                //服务人员
                                String nametmp = "";
                                // Both the start and end labels use the From picker's year.
                                Int32 start_y = DP_From1.SelectedDateTime.Value.Year;
                                if (dr["Satisfaction_AutoUserId"].ToString().Trim() != "")
                                {
                                    nametmp = GetUserName(Convert.ToInt32(dr["Satisfaction_AutoUserId"]));
                                }
                                if (nametmp != "")
                                {
                                    Int32 start_m = Convert.ToInt32(dr["Satisfaction_Month"]);
                                    Int32 start_d = Convert.ToInt32(dr["Satisfaction_Day"]);
                                    Int32 end_m = Convert.ToInt32(dr["Satisfaction_ToMonth"]);
                                    Int32 end_d = Convert.ToInt32(dr["Satisfaction_ToDay"]);
                                    // A month or day of 0 from the server is replaced by the
                                    // matching value from the From or To picker.
                                    if (start_m == 0)
                                    {
                                        start_m = DP_From1.SelectedDateTime.Value.Month;
                                    }
                                    if (start_d == 0)
                                    {
                                        start_d = DP_From1.SelectedDateTime.Value.Day;
                                    }
                                    if (end_m == 0)
                                    {
                                        end_m = DP_To1.SelectedDateTime.Value.Month;
                                    }
                                    if (end_d == 0)
                                    {
                                        end_d = DP_To1.SelectedDateTime.Value.Day;
                                    }
                                    //满意
                                    Int32 ver = Convert.ToInt32(dr["SatisfactionId2"]);
                                    //一般
                                    Int32 gen = Convert.ToInt32(dr["SatisfactionId3"]);
                                    //不满意
                                    Int32 uns = Convert.ToInt32(dr["SatisfactionId4"]);
                                    //非常满意
                                    Int32 sat = Convert.ToInt32(dr["SatisfactionId1"]);
                                    //总计
                                    Int32 toltal = ver + gen + uns + sat;
                                    //非常满意
                                    decimal fsat = decimal.Divide(sat, toltal) * new decimal(100);
                                    //满意
                                    decimal fver = decimal.Divide(ver, toltal) * new decimal(100);
                                    //一般
                                    decimal fgen = decimal.Divide(gen, toltal) * new decimal(100);
                                    //不满意
                                    decimal funs = decimal.Divide(uns, toltal) * new decimal(100);
                                    // One display row per pivot row; LogonTicks receives the total
                                    // of the four level counts.
                                    DataRow hRow = dtTemp.NewRow();
                                    hRow["ForUserId"] = Convert.ToInt32(dr["Satisfaction_AutoUserId"]);
                                    hRow["Service"] = nametmp;
                                    hRow["Start"] = GetYear(start_y, start_m, start_d);
                                    hRow["End"] = GetYear(start_y, end_m, end_d);
                                    // Each percentage below is rounded to two places and then
                                    // raised by total × 10^-10, so equal percentages sort by their
                                    // total. For example, 25% of 4 becomes 25.0000000004 and 25%
                                    // of 8 becomes 25.0000000008, both far below the 0.01 rounding
                                    // step.
                                    hRow["LogonTicks"] = toltal;
                                    //非常满意
                                    hRow["VerySatisfied"] = Convert.ToDouble(fsat.ToString("0.00")) + (toltal * Math.Pow(10, -10));
                                    //满意
                                    hRow["Satisfied"] = Convert.ToDouble(fver.ToString("0.00")) + (toltal * Math.Pow(10, -10));
                                    //一般
                                    hRow["General"] = Convert.ToDouble(fgen.ToString("0.00")) + (toltal * Math.Pow(10, -10));
                                    //不满意
                                    hRow["UnSatisfied"] = Convert.ToDouble(funs.ToString("0.00")) + (toltal * Math.Pow(10, -10));
                                    // NewStart and NewEnd cover the whole first and last day
                                    // (00:00:01 and 23:59:59) and are stored as text. A month/day
                                    // pair that is not a valid date throws here and ends in the
                                    // catch.
                                    hRow["NewStart"] = new DateTime(start_y, start_m, start_d, 0, 0, 1);
                                    hRow["NewEnd"] = new DateTime(start_y, end_m, end_d, 23, 59, 59);
                                    hRow["NewCount"] = iscount;
                                    // The search link text is set only when the unsatisfied
                                    // percentage rounds to a non-zero whole number: 0.4 gives "0"
                                    // and no link, 0.6 gives "1" and a link.
                                    if (funs.ToString("0") != "0")
                                    {
                                        hRow["Dialog"] = monitorMainGrid.GetDynamicString("ColLink_SearchChat");
                                    }
                                    else
                                    {
                                        hRow["Dialog"] = "";
                                    }
                                    dtTemp.Rows.Add(hRow);
                                }
                            }
                    }
                }
                if (dtTemp != null && dtTemp.Rows.Count > 0)
                {
                    LV_Satisfaction.DataContext = dtTemp.DefaultView;
                }
                else
                {
                    monitorMainGrid.ShowAlertBox(monitorMainGrid.GetDynamicString("M_SearchNoData")
                    , monitorMainGrid.GetDynamicString("M_SearchNoData_Description")
                                , AlertType.Warning);
                }
            }
            catch (Exception ex)
            {
                monitorMainGrid.ShowAlertBox("LCMonitorDataCenter"
                                        , "MySatisfactionBind"
                                        , monitorMainGrid.GetDynamicString("ExceptionTitle_GetSatisfactionData")
                                        , monitorMainGrid.GetDynamicString("ExceptionDescription_GetSatisfactionData")
                                        , ex);
            }
        }

        /// <summary>
        /// Working schema for the pivot: the period key plus one Int32 count for each level from 1
        /// to 4.
        /// </summary>
        private DataTable GetSatisfactionTable()
        {
            DataTable table = new DataTable
            {
                Columns = { new DataColumn("Satisfaction_ID", typeof(Int32)),
                    new DataColumn("Satisfaction_AutoUserId", typeof(Int32)),
                    new DataColumn("Satisfaction_Month", typeof(Int32)),
                    new DataColumn("Satisfaction_Day", typeof(Int32)),
                    new DataColumn("Satisfaction_ToMonth", typeof(Int32)),
                    new DataColumn("Satisfaction_ToDay", typeof(Int32)),
                    new DataColumn("SatisfactionId1", typeof(Int32)),
                    new DataColumn("SatisfactionId2", typeof(Int32)),
                    new DataColumn("SatisfactionId3", typeof(Int32)),
                    new DataColumn("SatisfactionId4", typeof(Int32))}
            };
            return table;
        }

        /// <summary>
        /// Display schema whose column order the detail click handler relies on by index (0, 9 and
        /// 11). ForUserId and the New* columns are string-typed, so the id, dates and flag are
        /// stored as text.
        /// </summary>
        private DataTable CreatSatisfactionTable()
        {
            DataTable table = new DataTable
            {
                Columns = { new DataColumn("ForUserId", typeof(string)),
                    new DataColumn("Service", typeof(string)),
                    new DataColumn("Start", typeof(string)),
                    new DataColumn("End", typeof(string)),
                    new DataColumn("LogonTicks", typeof(int)),
                    new DataColumn("VerySatisfied", typeof(double)),
                    new DataColumn("Satisfied", typeof(double)),
                    new DataColumn("General", typeof(double)),
                    new DataColumn("UnSatisfied", typeof(double)),
                    new DataColumn("NewStart",typeof(string)),
                    new DataColumn("NewEnd",typeof(string)),
                    new DataColumn("NewCount",typeof(string)),
                    new DataColumn("Dialog",typeof(string))}
            };
            return table;
        }
        /// <summary>
        /// Forwards to SendGetSatisfactionData; fetching and binding happen synchronously on the
        /// calling thread.
        /// </summary>
        private void GetSatisfactionData(int userid, int year, int month, int day, int tomonth, int today, bool count)
        {
            SendGetSatisfactionData(userid, year, month, day, tomonth, today, count);
        }


        public void SendGetSatisfactionData(int userid, int year, int month, int day, int tomonth, int today, bool count)
        {
            LC_GetSatisfactionData(userid, year, month, day, tomonth, today, count);
        }

        /// <summary>
        /// Same pattern as LC_GetPerformanceData, calling LC_MonitorGetSatisfaction: a non-empty
        /// result is deserialized and bound, and an empty one binds null and shows the no-data
        /// alert.
        /// </summary>
        private void LC_GetSatisfactionData(Int32 rs_userid,Int32 rs_year,Int32 rs_month, Int32 rs_day,Int32 rs_tomonth,Int32 rs_today,Boolean rs_count)
        {
            try
            {
                if (LCService != null)
                {
                    String result = LCService.LC_MonitorGetSatisfaction(LCUser.AuthCode, LCUser.CompanyId, LCUser.AutoUserId, rs_userid, rs_year, rs_month, rs_day, rs_tomonth, rs_today, rs_count);
                    DataSet tmpdata;
                    if (result != "")
                    {
                        tmpdata = Serializer.ConvertToObject(result, typeof(DataSet)) as DataSet;
                    }
                    else
                    {
                        tmpdata = null;
                    }
                    MySatisfactionBind(tmpdata);
                }
            }
            catch (Exception ex)
            {
                monitorMainGrid.ShowAlertBox("LCMonitorDataCenter"
                                        , "LC_GetSatisfactionData"
                                        , monitorMainGrid.GetDynamicString("ExceptionTitle_GetSatisfactionData")
                                        , monitorMainGrid.GetDynamicString("ExceptionDescription_GetSatisfactionData")
                                        , ex);
            }
        }

        public void SendGetUnSatisfactionData(Int32 companyid, Int32 userid, Int32 foruserid, DateTime start, DateTime end, Boolean iscount, String winkey)
        {
            LC_UnGetSatisfactionData(companyid, userid, foruserid, start, end, iscount, winkey);
        }

        /// <summary>
        /// Stores the deserialized detail set in dsUnSatisfaction instead of binding it. On an
        /// exception the field keeps the null that showDetail set, and an alert is shown.
        /// </summary>
        private void LC_UnGetSatisfactionData(Int32 companyid, Int32 userid, Int32 foruserid, DateTime start, DateTime end, Boolean iscount, String winkey)
        {
            try
            {
                if (LCService != null)
                {
                    String result = LCService.LC_MonitorGetSatisfactionDetail(LCUser.AuthCode, LCUser.CompanyId, LCUser.AutoUserId, foruserid, start, end, iscount, winkey);
                    DataSet tmpdata;
                    if (result != "")
                    {
                        tmpdata = Serializer.ConvertToObject(result, typeof(DataSet)) as DataSet;
                    }
                    else
                    {
                        tmpdata = null;
                    }
                    dsUnSatisfaction = tmpdata;
                }
            }
            catch (Exception ex)
            {
                monitorMainGrid.ShowAlertBox("LCMonitorDataCenter"
                                        , "LC_UnGetSatisfactionData"
                                        , monitorMainGrid.GetDynamicString("ExceptionTitle_GetCommentData")
                                        , monitorMainGrid.GetDynamicString("ExceptionDescription_GetCommentData")
                                        , ex);
            }
        }
        /// <summary>
        /// Same sort toggle as the other lists. Columns whose header text equals the localized
        /// ForUserId or history-link string are not sortable.
        /// </summary>
        private void LV_Satisfaction_Click(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is GridViewColumnHeader)
            {
                // Get clicked column
                GridViewColumn clickedColumn = (e.OriginalSource as GridViewColumnHeader).Column;

                if (clickedColumn != null &&
                    clickedColumn.Header.ToString() != monitorMainGrid.GetDynamicString("M_ForUserId") &&
                    clickedColumn.Header.ToString() != monitorMainGrid.GetDynamicString("Col_Stat_LinkToHistory"))
                {
                    // Get binding property of clicked column
                    string bindingProperty = (clickedColumn.DisplayMemberBinding as Binding).Path.Path;

                    System.ComponentModel.SortDescriptionCollection sdc = LV_Satisfaction.Items.SortDescriptions;
                    ListSortDirection sortDirection = System.ComponentModel.ListSortDirection.Descending;

                    if (sdc.Count > 0)
                    {
                        sortDirection = (ListSortDirection)(((int)sdc[0].Direction + 1) % 2);
                        sdc.Clear();
                    }

                    sdc.Add(new SortDescription(bindingProperty, sortDirection));

                    ClearSortArrow(LV_Satisfaction, GV_Satisfaction);
                    ChangeSortArrow(e.OriginalSource as GridViewColumnHeader, sortDirection);
                }
            }
        }

        /// <summary>
        /// 初始化排序箭头(满意度统计)
        /// </summary>
        private void InitSortColumn_Satisfaction()
        {
            try
            {


                GridViewHeaderRowPresenter headerRowPresenter = GetDescendantByType(LV_Satisfaction, typeof(GridViewHeaderRowPresenter)) as GridViewHeaderRowPresenter;

                var previousColumnValueHeader = VisualTreeHelper.GetChild(headerRowPresenter, GV_Satisfaction.Columns.Count) as GridViewColumnHeader;

                var image = previousColumnValueHeader.Template.FindName("img_sort", previousColumnValueHeader) as System.Windows.Controls.Image;

                if (image != null)
                {
                    image.Source = new BitmapImage(new Uri(@"/LiveChat.UserControls;component/Images/arrowup.png", UriKind.Relative));
                }
            }
            catch (Exception ex)
            {

            }

        }

        private void LV_Satisfaction_Loaded(object sender, RoutedEventArgs e)
        {
            InitSortColumn_Satisfaction();
        }
        /*----------------------------------------------------------地域统计-------------------------------------------*/
        /// <summary>
        /// 采集中心页面跳转至地域统计
        /// </summary>
        private void InitGeoStatistic()
        {
            // Until the first non-empty load, re-subscribes the page-size handler, removing it
            // first so it is attached only once. It then selects index 0, which starts the first
            // load through that handler. SelectionChanged fires only when the index actually
            // changes, so when index 0 is already selected nothing loads here.
            if (!Location_Loaded)
            {
                Cb_PageSize2.SelectionChanged -= new SelectionChangedEventHandler(Cb_PageSize2_SelectionChanged);
                Cb_PageSize2.SelectionChanged += new SelectionChangedEventHandler(Cb_PageSize2_SelectionChanged);
                Cb_PageSize2.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// 分页大小下拉列表框选择事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cb_PageSize2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The item's Tag holds the page size as text; choosing a new size restarts at page 1.
            ComboBoxItem item = (ComboBoxItem)Cb_PageSize2.SelectedItem;
            if (item != null)
            {
                Location_PageSize = int.Parse(item.Tag.ToString());
                Location_CurrentPage = 1;
                Get_LocationData(Location_PageSize, Location_CurrentPage);
            }
        }

        /// <summary>
        /// 获得地域统计数据
        /// </summary>
        /// <param name="pagesize">页面大小</param>
        /// <param name="currentpage">页码</param>
        private void Get_LocationData(Int32 pagesize, Int32 currentpage)
        {
            // Reading LCService creates the client if needed, then the call goes through the
            // backing field. A non-empty result is bound; an empty one only shows the no-data
            // alert and leaves the previous rows and page labels unchanged.
            try
            {
                if (LCService != null)
                {
                    String result = m_LCService.LC_MonitorGetLocationStatistics(LCUser.AuthCode, LCUser.CompanyId, LCUser.AutoUserId, pagesize, currentpage);
                    if (result != "")
                    {
                        DataSet tmpentities = Serializer.ConvertToObject(result, typeof(DataSet)) as DataSet;
                        BindToLSGridView(tmpentities);
                    }
                    else
                    {
                        monitorMainGrid.ShowAlertBox(monitorMainGrid.GetDynamicString("M_SearchNoData")
                    , monitorMainGrid.GetDynamicString("M_SearchNoData_Description")
                                , AlertType.Warning);
                    }
                }
            }
            catch (Exception ex)
            {
                monitorMainGrid.ShowAlertBox("LCMonitorDataCenter"
                                        , "LC_GetLocationStatistics"
                                        , monitorMainGrid.GetDynamicString("ExceptionTitle_GetLocationData")
                                        , monitorMainGrid.GetDynamicString("ExceptionDescription_GetLocationData")
                                        , ex);
            }
        }
        /// <summary>
        /// 采集中心语言包切换时候-地域统计
        /// </summary>
        private void Refresh_LocationData()
        {
            // Rebinds the cached page; GetProvinceCity runs again during binding, so place names
            // come out in the new language.
            if (cache_LocationData != null)
            {
                //绑定数据
                BindToLSGridView(cache_LocationData);
            }
        }

        /// <summary>
        /// 绑定数据显示到界面
        /// </summary>
        /// <param name="entities">DataSet</param>
        public void BindToLSGridView(DataSet entities)
        {
            // A null set returns before the cache is touched, so the previous page stays shown and
            // cached.
            if (entities == null)
            {
                return;
            }

            //缓存 地域统计 数据
            cache_LocationData = entities;

            DataTable accessTable = new DataTable();
            DataRow dRow;
            DataColumn colLocationName = new DataColumn("LocationName", typeof(string));
            DataColumn colCount = new DataColumn("Count", typeof(int));
            DataColumn colPercentage = new DataColumn("Percentage", typeof(decimal));
            accessTable.Columns.Add(colLocationName);
            accessTable.Columns.Add(colCount);
            accessTable.Columns.Add(colPercentage);

            // Rows are read from last to first, so the table lists them in reverse server order,
            // and RecordCount ends up as the value from row 0.
            for (int i = entities.Tables[0].Rows.Count - 1; i >= 0; i--)
            {
                dRow = accessTable.NewRow();
                DataRow dr = entities.Tables[0].Rows[i];
                LiveChat.Entities.Location location = GetProvinceCity(dr["LocationName"].ToString().Trim());
                // The name is "City,Province" when a distinct city was found, otherwise just the
                // province. GetProvinceCity copies the province into City when no city matched,
                // which selects the second form.
                String tmplocationname = ((!string.IsNullOrEmpty(location.City) && location.City != location.Province) ? location.City + "," : "") + ((!string.IsNullOrEmpty(location.Province)) ? location.Province : "");
                dRow["LocationName"] = tmplocationname;
                dRow["Count"] = dr["Count"].ToString().Trim();
                dRow["Percentage"] = dr["Percentage"];
                accessTable.Rows.Add(dRow);
                Location_RecordCount = Convert.ToInt32(dr["RecordCount"]);
            }
            if (accessTable != null && accessTable.Rows.Count > 0)
            {
                // Location_Loaded is set only after a non-empty result, so InitGeoStatistic keeps
                // trying after empty loads.
                Location_Loaded = true;
                LV_GeoStatistics.DataContext = accessTable.DefaultView;
            }
            else
            {
                LV_GeoStatistics.DataContext = null;
                Location_RecordCount = 0;
            }
            // Paging is recomputed after every bind, and the list scrolls back to its first row.
            BindLocationPageInfo();
            if (LV_GeoStatistics.Items.Count > 0)
            {
                LV_GeoStatistics.ScrollIntoView(LV_GeoStatistics.Items[0]);
            }
        }
        /// <summary>
        /// 绑定分页信息
        /// </summary>
        private void BindLocationPageInfo()
        {
            // Ceiling division: 45 records at 20 per page gives 45/20 = 2, plus 1 for the
            // remainder, so 3 pages; 40 records gives exactly 2. With 0 records the count is 0,
            // and the current page is clamped to 0 below.
            if (Location_RecordCount % Location_PageSize == 0)
            {
                Location_PageCount = Location_RecordCount / Location_PageSize;
            }
            else
            {
                Location_PageCount = (Location_RecordCount / Location_PageSize) + 1;
            }
            if (Location_RecordCount != 0 && Location_PageCount == 0)
            {
                Location_PageCount = 1;
            }
            if (Location_CurrentPage > Location_PageCount)
            {
                Location_CurrentPage = Location_PageCount;
            }

            SetLocationPage(Location_CurrentPage);
        }

        /// <summary>
        /// 设置分页信息
        /// </summary>
        /// <param name="i"></param>
        private void SetLocationPage(int i)
        {
            // Shows the page label and enables all four navigation labels, then disables
            // first/previous on page 1 and next/last on the last page. With 0 pages all four stay
            // disabled.
            Lb_PageCount2.Content = string.Format(monitorMainGrid.GetDynamicString("M_PageFormat"), i, Location_PageCount);
            SetLocationPageing(true);

            // Example: page 1 of 3 enables only next and last, page 2 of 3 enables all four, and
            // page 3 of 3 enables only first and previous.
            if (i != 1 && Location_PageCount > 0)
            {
                //第一页
                Lb_First2.IsEnabled = true;
                Lb_First2.Cursor = Cursors.Hand;
                //上一页
                Lb_Prev2.IsEnabled = true;
                Lb_Prev2.Cursor = Cursors.Hand;
            }
            else
            {
                //第一页
                Lb_First2.IsEnabled = false;
                Lb_First2.Cursor = Cursors.None;
                //上一页
                Lb_Prev2.IsEnabled = false;
                Lb_Prev2.Cursor = Cursors.None;
            }

            if (i != Location_PageCount && Location_PageCount > 0)
            {
                Lb_Next2.IsEnabled = true;
                Lb_Next2.Cursor = Cursors.Hand;

                Lb_Last2.IsEnabled = true;
                Lb_Last2.Cursor = Cursors.Hand;
            }
            else
            {
                Lb_Next2.IsEnabled = false;
                Lb_Next2.Cursor = Cursors.None;

                Lb_Last2.IsEnabled = false;
                Lb_Last2.Cursor = Cursors.None;
            }
        }
        private void SetLocationPageing(bool enable)
        {
            Lb_First2.IsEnabled = enable;
            Lb_Prev2.IsEnabled = enable;
            Lb_Next2.IsEnabled = enable;

            Lb_Last2.IsEnabled = enable;
        }

        /// <summary>
        /// 第一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Lb_First2_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ChangeLocationPage(1);
        }

        /// <summary>
        /// 前一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Lb_Prev2_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Previous from page 1 passes 0, which ChangeLocationPage clamps back to 1.
            ChangeLocationPage(Location_CurrentPage - 1);
        }

        /// <summary>
        /// 后一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Lb_Next2_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ChangeLocationPage(Location_CurrentPage + 1);
        }



        /// <summary>
        /// 最后一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Lb_Last2_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ChangeLocationPage(Location_PageCount);
        }
        /// <summary>
        /// 切换页面
        /// </summary>
        /// <param name="page"></param>
        private void ChangeLocationPage(int page)
        {
            // Navigation stays disabled until the reload rebinds and SetLocationPage re-enables
            // it; an empty result or a failed fetch leaves it disabled. Pages outside 1..PageCount
            // are clamped, and with 0 pages the page ends at 0.
            SetLocationPageing(false);
            if (page <= 0)
            {
                page = 1;
            }
            if (page > Location_PageCount)
            {
                page = Location_PageCount;
            }
            Location_CurrentPage = page;
            Get_LocationData(Location_PageSize, Location_CurrentPage);
        }

        /// <summary>
        /// 根据给点的列标题排序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LV_GeoStatistics_Click(object sender, RoutedEventArgs e)
        {
            // Sort toggle for the geographic list, using the same direction and arrow rules as the
            // performance lists.
            if (e.OriginalSource is GridViewColumnHeader)
            {
                // Get clicked column
                GridViewColumn clickedColumn = (e.OriginalSource as GridViewColumnHeader).Column;

                if (clickedColumn != null)
                {
                    // Get binding property of clicked column
                    string bindingProperty = (clickedColumn.DisplayMemberBinding as Binding).Path.Path;

                    System.ComponentModel.SortDescriptionCollection sdc = LV_GeoStatistics.Items.SortDescriptions;
                    ListSortDirection sortDirection = System.ComponentModel.ListSortDirection.Descending;

                    if (sdc.Count > 0)
                    {
                        sortDirection = (ListSortDirection)(((int)sdc[0].Direction + 1) % 2);
                        sdc.Clear();
                    }

                    sdc.Add(new SortDescription(bindingProperty, sortDirection));

                    ClearSortArrow(LV_GeoStatistics, GV_GeoStatistics);
                    ChangeSortArrow(e.OriginalSource as GridViewColumnHeader, sortDirection);
                }
            }
        }

        /// <summary>
        /// 初始化排序箭头
        /// </summary>
        private void InitSortColumn()
        {
            try
            {


                // Puts the initial up arrow on the geographic list's header at child index equal
                // to the column count, swallowing any failure.
                GridViewHeaderRowPresenter headerRowPresenter = GetDescendantByType(LV_GeoStatistics, typeof(GridViewHeaderRowPresenter)) as GridViewHeaderRowPresenter;

                var previousColumnValueHeader = VisualTreeHelper.GetChild(headerRowPresenter, GV_GeoStatistics.Columns.Count) as GridViewColumnHeader;

                var image = previousColumnValueHeader.Template.FindName("img_sort", previousColumnValueHeader) as System.Windows.Controls.Image;

                if (image != null)
                {
                    image.Source = new BitmapImage(new Uri(@"/LiveChat.UserControls;component/Images/arrowup.png", UriKind.Relative));
                }
            }
            catch (Exception ex)
            {

            }

        }

        /// <summary>
        /// 改变排序箭头
        /// </summary>
        /// <param name="header"></param>
        /// <param name="sortDirection"></param>
        private void ChangeSortArrow(GridViewColumnHeader header, ListSortDirection sortDirection)
        {
            // Looks up the img_sort image in the header's template and shows the up arrow for
            // Ascending and the down arrow otherwise. A header without that template part is left
            // unchanged, and errors are swallowed.
            try
            {


                var image = header.Template.FindName("img_sort", header) as System.Windows.Controls.Image;

                if (image != null)
                {
                    if (sortDirection == System.ComponentModel.ListSortDirection.Ascending)
                    {
                        image.Source = new BitmapImage(new Uri(@"/LiveChat.UserControls;component/Images/arrowup.png", UriKind.Relative));
                    }
                    else
                    {
                        image.Source = new BitmapImage(new Uri(@"/LiveChat.UserControls;component/Images/arrowDown.png", UriKind.Relative));
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// 清除箭头方向
        /// </summary>
        /// <param name="lv"></param>
        /// <param name="gv"></param>
        private void ClearSortArrow(ListView lv, GridView gv)
        {

            // Visits header-row children 0 through Columns.Count inclusive, one more than the
            // number of columns, and blanks each img_sort image.
            GridViewHeaderRowPresenter headerRowPresenter = GetDescendantByType(lv, typeof(GridViewHeaderRowPresenter)) as GridViewHeaderRowPresenter;

            for (int i = 0; i <= gv.Columns.Count; i++)
            {
                var previousColumnValueHeader = VisualTreeHelper.GetChild(headerRowPresenter, i) as GridViewColumnHeader;

                var image = previousColumnValueHeader.Template.FindName("img_sort", previousColumnValueHeader) as System.Windows.Controls.Image;

                if (image != null)
                {
                    image.Source = null;
                }

            }
        }
        /// <summary>
        /// 递归查找子孙元素
        /// </summary>
        /// <param name="element"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        private static Visual GetDescendantByType(Visual element, Type type)
        {
            // Depth-first search that returns the first visual whose exact type equals type;
            // subclasses do not match. ApplyTemplate runs on each framework element first, so
            // template parts exist as children before they are counted. A null element returns
            // null.
            if (element == null) return null;
            if (element.GetType() == type) return element;
            Visual foundElement = null;
            if (element is FrameworkElement)
            {
                (element as FrameworkElement).ApplyTemplate();
            }
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                Visual visual = VisualTreeHelper.GetChild(element, i) as Visual;
                foundElement = GetDescendantByType(visual, type);
                if (foundElement != null)
                {
                    break;
                }
            }

            return foundElement;
        }

        private void LV_GeoStatistics_Loaded(object sender, RoutedEventArgs e)
        {
            InitSortColumn();
        }

        /// <summary>
        /// 获取时间统计按日数据
        /// </summary>
        public void GetTimeStatisticForDay()
        {
            // Gr_TimeStatisticRoot keeps the current chart at child 0. When there is more than one
            // child, that chart is removed, and the day chart, created once and then reused, is
            // inserted at index 0 in grid row 1.
            if (Gr_TimeStatisticRoot.Children.Count > 1)
            {
                Gr_TimeStatisticRoot.Children.RemoveAt(0);
            }

            if (StatisticForDay == null)
            {
                StatisticForDay = new LCMonitorStatisticForDay(this);
                Gr_TimeStatisticRoot.Children.Insert(0, StatisticForDay);
                StatisticForDay.SetValue(Grid.RowProperty, 1);
            }
            else
            {
                Gr_TimeStatisticRoot.Children.Insert(0, StatisticForDay);
                StatisticForDay.SetValue(Grid.RowProperty, 1);
            }
            // Day data is fetched only after InitSelection has set IsGetChart; the week and month
            // views always fetch.
            if (IsGetChart == true)
            {
                LC_GetMonitorTimeStatistic();
            }
        }
        /// <summary>
        /// 获取时间统计按周数据
        /// </summary>
        private void GetTimeStatisticForWeek()
        {
            if (Gr_TimeStatisticRoot.Children.Count > 1)
            {
                Gr_TimeStatisticRoot.Children.RemoveAt(0);
            }
            if (StatisticForWeek == null)
            {
                StatisticForWeek = new LCMonitorStatisticForWeek(this);
                Gr_TimeStatisticRoot.Children.Insert(0, StatisticForWeek);
                StatisticForWeek.SetValue(Grid.RowProperty, 1);
            }
            else
            {
                Gr_TimeStatisticRoot.Children.Insert(0, StatisticForWeek);
                StatisticForWeek.SetValue(Grid.RowProperty, 1);
            }
            // Unlike the day view, this fetches regardless of IsGetChart.
            LC_GetMonitorTimeStatistic();

        }
        /// <summary>
        /// 获取时间统计按月数据
        /// </summary>
        private void GetTimeStatisticForMonth()
        {
            if (Gr_TimeStatisticRoot.Children.Count > 1)
            {
                Gr_TimeStatisticRoot.Children.RemoveAt(0);
            }
            if (StatisticForMonth == null)
            {
                StatisticForMonth = new LCMonitorStatisticForMonth(this);
                Gr_TimeStatisticRoot.Children.Insert(0, StatisticForMonth);
                StatisticForMonth.SetValue(Grid.RowProperty, 1);
            }
            else
            {
                Gr_TimeStatisticRoot.Children.Insert(0, StatisticForMonth);
                StatisticForMonth.SetValue(Grid.RowProperty, 1);
            }
            LC_GetMonitorTimeStatistic();
        }

        /// <summary>
        /// 系统日志初始化
        /// </summary>
        private void InitSystemLog()
        {
            // Same lazy pattern as InitGeoStatistic: the handler is detached and reattached so it
            // is attached once, and selecting index 0 triggers the first load if the index
            // changes.
            if (!SystemLog_Loaded)
            {
                SL_Cb_PageSize.SelectionChanged -= new SelectionChangedEventHandler(SL_Cb_PageSize_SelectionChanged);
                SL_Cb_PageSize.SelectionChanged += new SelectionChangedEventHandler(SL_Cb_PageSize_SelectionChanged);
                SL_Cb_PageSize.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// 分页大小下拉列表框选择事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SL_Cb_PageSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The Tag carries the page size; a change restarts at page 1 in whichever mode, plain
            // or search, is active.
            ComboBoxItem item = (ComboBoxItem)SL_Cb_PageSize.SelectedItem;
            if (item != null)
            {
                SystemLog_PageSize = int.Parse(item.Tag.ToString());
                SystemLog_CurrentPage = 1;
                Get_SystemLogData(SystemLog_PageSize, SystemLog_CurrentPage);
            }
        }
        /// <summary>
        /// 采集中心语言包切换时候调用-系统日志
        /// </summary>
        private void Refresh_SystemLogData()
        {
            if (cache_SystemLogData != null)
            {
                //绑定数据
                BindSystemLog(cache_SystemLogData);
            }
        }
        /// <summary>
        /// 绑定系统日志数据
        /// </summary>
        /// <param name="ds">DataSet</param>
        void BindSystemLog(DataSet ds)
        {
            //缓存 系统日志 数据
            cache_SystemLogData = ds;

            // Rows are shown newest first through the view's sort, and RecordCount is read from
            // the first row as the total used for paging. Null or empty input clears the list and
            // sets the record count to 0, which disables all navigation.
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                LV_SystemLog.DataContext = null;
                SystemLog_Loaded = true;
                DataTable table = ds.Tables[0];
                //排序
                table.DefaultView.Sort = "CreateTime desc";
                LV_SystemLog.DataContext = table.DefaultView;

                SystemLog_RecordCount = Convert.ToInt32(table.Rows[0]["RecordCount"]);
            }
            else
            {
                SystemLog_RecordCount = 0;
                LV_SystemLog.DataContext = null;
            }

            BindSystemLogPageInfo();
            if (LV_SystemLog.Items.Count > 0)
            {
                LV_SystemLog.ScrollIntoView(LV_SystemLog.Items[0]);
            }
        }

        /// <summary>
        /// 绑定分页信息
        /// </summary>
        void BindSystemLogPageInfo()
        {
            // Same ceiling division as the geographic tab: 101 logs at 50 per page give 2 full
            // pages plus 1 for the remainder, so 3 pages.
            if (SystemLog_RecordCount % SystemLog_PageSize == 0)
            {
                SystemLog_PageCount = SystemLog_RecordCount / SystemLog_PageSize;
            }
            else
            {
                SystemLog_PageCount = (SystemLog_RecordCount / SystemLog_PageSize) + 1;
            }
            if (SystemLog_RecordCount != 0 && SystemLog_PageCount == 0)
            {
                SystemLog_PageCount = 1;
            }
            if (SystemLog_CurrentPage > SystemLog_PageCount)
            {
                SystemLog_CurrentPage = SystemLog_PageCount;
            }

            SetSystemLogPage(SystemLog_CurrentPage);
        }

        /// <summary>
        /// 设置分页信息
        /// </summary>
        /// <param name="i">第几页</param>
        void SetSystemLogPage(int i)
        {
            // Label and enable rules match SetLocationPage, applied to the SL_ navigation labels.
            SL_Lb_PageCount.Content = string.Format(monitorMainGrid.GetDynamicString("M_PageFormat"), i, SystemLog_PageCount);
            SetSystemLogPageing(true);

            if (i != 1 && SystemLog_PageCount > 0)
            {
                SL_Lb_First.IsEnabled = true;
                SL_Lb_First.Cursor = Cursors.Hand;

                SL_Lb_Prev.IsEnabled = true;
                SL_Lb_Prev.Cursor = Cursors.Hand;
            }
            else
            {
                SL_Lb_First.IsEnabled = false;
                SL_Lb_First.Cursor = Cursors.None;

                SL_Lb_Prev.IsEnabled = false;
                SL_Lb_Prev.Cursor = Cursors.None;
            }

            if (i != SystemLog_PageCount && SystemLog_PageCount > 0)
            {
                SL_Lb_Next.IsEnabled = true;
                SL_Lb_Next.Cursor = Cursors.Hand;

                SL_Lb_Last.IsEnabled = true;
                SL_Lb_Last.Cursor = Cursors.Hand;
            }
            else
            {
                SL_Lb_Next.IsEnabled = false;
                SL_Lb_Next.Cursor = Cursors.None;

                SL_Lb_Last.IsEnabled = false;
                SL_Lb_Last.Cursor = Cursors.None;
            }
        }

        private void SetSystemLogPageing(bool enable)
        {
            SL_Lb_First.IsEnabled = enable;
            SL_Lb_Prev.IsEnabled = enable;
            SL_Lb_Next.IsEnabled = enable;

            SL_Lb_Last.IsEnabled = enable;
        }

        /// <summary>
        /// 获取系统日志数据
        /// </summary>
        /// <param name="pagesize">分页大小</param>
        /// <param name="currentpage">当前页码</param>
        private void Get_SystemLogData(Int32 pagesize, Int32 currentpage)
        {
            // Plain mode asks for every log between DateTime.MinValue and DateTime.MaxValue with
            // no filter or keyword. Search mode re-reads the filter, keyword and dates from the
            // form on every page change.
            if (!SystemLog_IsSearch)
            {
                LC_GetSystemLog(LCUser.CompanyId, LCUser.AutoUserId, false, pagesize, currentpage, DateTime.MinValue, DateTime.MaxValue, "", "");
            }
            else
            {
                LC_GetSystemLogSearchData(pagesize, currentpage, false);
            }
        }

        /// <summary>
        /// 获取系统日志数据
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="pagesize"></param>
        /// <param name="currentpage"></param>
        private void LC_GetSystemLog(Int32 companyid, Int32 userid, Boolean forExport, Int32 pagesize, Int32 currentpage, DateTime startdate, DateTime enddate, String filter, String keyword)
        {
            // With forExport false, the result is deserialized and bound. With forExport true, the
            // service is called but its result is not bound here. Exceptions show an alert and
            // leave the list unchanged.
            try
            {
                if (LCService != null)
                {
                    String result = m_LCService.LC_GetMonitorSystemLog(LCUser.AuthCode, companyid, userid, forExport, pagesize, currentpage, startdate, enddate, filter, keyword);
                    if (!forExport)
                    {
                        DataSet ds = Serializer.ConvertToObject(result, typeof(DataSet)) as DataSet;
                        BindSystemLog(ds);
                    }
                }
            }
            catch (Exception ex)
            {
                monitorMainGrid.ShowAlertBox("LCMonitorDataCenter"
                                        , "LC_GetSystemLog"
                                        , monitorMainGrid.GetDynamicString("ExceptionTitle_GetSystemLogData")
                                        , monitorMainGrid.GetDynamicString("ExceptionDescription_GetSystemLogData")
                                        , ex);
            }
        }

        /// <summary>
        /// Builds a filtered log query. For Module, SubModule and Operation, the comma-separated
        /// keyword is translated under the current culture into the stored key by CommonClass;
        /// other search types pass the text as typed. When no translation is found, the list is
        /// cleared and the raw text is kept, and the query still runs with it.
        /// </summary>
        public void LC_GetSystemLogSearchData(int pagesize, int currentpage, bool isdownload)
        {
            CultureInfo ci = Thread.CurrentThread.CurrentCulture;
            String keyword = SL_Tb_KeyWord.Text.Trim();
            // keyword keeps the raw text so it can be restored when translation fails.
            string _keyword = SL_Tb_KeyWord.Text.Trim();
            string searchType = ((ComboBoxItem)SL_Cb_SearchType.SelectedItem).Tag.ToString();
            string[] tmpValuelist = _keyword.Split(new char[] { ',' });
            switch (searchType)
            {
                case "Module":
                    if (_keyword != "")
                    {
                        String tmpValue = CommonClass.SearchModuleKeyByValue(ci, tmpValuelist);
                        if (string.IsNullOrEmpty(tmpValue))
                        {
                            BindSystemLog(null);
                            _keyword = keyword;
                        }
                        else
                        {
                            _keyword = tmpValue;
                        }
                    }
                    break;
                case "SubModule":
                    if (_keyword != "")
                    {
                        String tmpValue = CommonClass.SearchSubModuleKeyByValue(ci, tmpValuelist);
                        if (string.IsNullOrEmpty(tmpValue))
                        {
                            BindSystemLog(null);
                            _keyword = keyword;
                        }
                        else
                        {
                            _keyword = tmpValue;
                        }
                    }
                    break;
                case "Operation":
                    if (_keyword != "")
                    {
                        String tmpValue = CommonClass.SearchOperationKeyByValue(ci, tmpValuelist);
                        if (string.IsNullOrEmpty(tmpValue))
                        {
                            BindSystemLog(null);
                            _keyword = keyword;
                        }
                        else
                        {
                            _keyword = tmpValue;
                        }
                    }
                    break;
            }
            DateTime dtFrom = DateTime.Now;
            DateTime dtTo = DateTime.Now;

            // Dates are checked after keyword translation, so a failed translation has already
            // cleared the list when this alert appears.
            if (SL_DP_From.SelectedDateTime == null ||
                SL_DP_To.SelectedDateTime == null ||
                SL_DP_From.SelectedDateTime.Value > SL_DP_To.SelectedDateTime.Value)
            {
                monitorMainGrid.ShowAlertBox(monitorMainGrid.GetDynamicString("ExceptionTitle_DateError4")
                                , monitorMainGrid.GetDynamicString("ExceptionDescription_DateError4")
                                , AlertType.Information);
                return;
            }
            dtFrom = SL_DP_From.SelectedDateTime != null ? SL_DP_From.SelectedDateTime.Value : DateTime.MinValue.Date;
            dtTo = SL_DP_To.SelectedDateTime != null ? SL_DP_To.SelectedDateTime.Value : DateTime.MaxValue.Date;

            // searchType is sent as the filter name, and the keyword goes through TrimSpecialChar3
            // first.
            LC_GetSystemLog(LCUser.CompanyId, LCUser.AutoUserId, isdownload, pagesize, currentpage, dtFrom, dtTo, searchType, CommonClass.TrimSpecialChar3(_keyword));
        }

        /// <summary>
        /// 搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SL_Btn_Search_Click(object sender, RoutedEventArgs e)
        {
            // IsSearch stays set, so later page changes keep the filter until Show All is pressed.
            SystemLog_IsSearch = true;
            SystemLog_CurrentPage = 1;
            Get_SystemLogData(SystemLog_PageSize, SystemLog_CurrentPage);
        }

        /// <summary>
        /// 显示所有
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SL_Btn_ShowAll_Click(object sender, RoutedEventArgs e)
        {
            SystemLog_IsSearch = false;
            SystemLog_CurrentPage = 1;
            Get_SystemLogData(SystemLog_PageSize, SystemLog_CurrentPage);
        }

        /// <summary>
        /// 第一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SL_Lb_First_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ChangeSystemLogPage(1);
        }

        /// <summary>
        /// 前一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SL_Lb_Prev_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ChangeSystemLogPage(SystemLog_CurrentPage - 1);
        }

        /// <summary>
        /// 后一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SL_Lb_Next_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ChangeSystemLogPage(SystemLog_CurrentPage + 1);
        }

        /// <summary>
        /// 最后一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SL_Lb_Last_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ChangeSystemLogPage(SystemLog_PageCount);
        }

        /// <summary>
        /// 切换页面
        /// </summary>
        /// <param name="page">指定跳转页面</param>
        private void ChangeSystemLogPage(int page)
        {
            // Same disable-then-clamp sequence as ChangeLocationPage; with 0 pages the page ends
            // at 0, and a failed fetch leaves navigation disabled.
            SetSystemLogPageing(false);
            if (page <= 0)
            {
                page = 1;
            }
            if (page > SystemLog_PageCount)
            {
                page = SystemLog_PageCount;
            }
            SystemLog_CurrentPage = page;
            Get_SystemLogData(SystemLog_PageSize, SystemLog_CurrentPage);
        }
        /// <summary>
        /// Refills the shared static MyTList with every ContentPresenter inside realized rows of
        /// LV_ServicePerformance; rows that have no generated container are skipped.
        /// </summary>
        private void GetGridUIElement()
        {
            MyTList.Clear();
            for (int index = 0; index < LV_ServicePerformance.Items.Count; index++) 
            {
                ListViewItem item = LV_ServicePerformance.ItemContainerGenerator.ContainerFromIndex(index) as ListViewItem;
                if (item != null)
                {
                    GetFrameworkElementByName1<ContentPresenter>(item, MyTList);
                }
            }
        }
        /// <summary>
        /// Static, so the collected elements are shared by every instance of this control.
        /// </summary>
        private static List<FrameworkElement> MyTList = new List<FrameworkElement>();
        /// <summary>
        /// Depth-first search for the first descendant whose exact type is T. It returns null when
        /// nothing matches, because the last child examined is returned only if it is a T.
        /// </summary>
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
        /// <summary>
        /// Adds every descendant of exact type T to TemplateList, without searching inside an
        /// element that already matched.
        /// </summary>
        private static void GetFrameworkElementByName1<T>(FrameworkElement referenceElement, List<FrameworkElement> TemplateList) where T : FrameworkElement
        {
            FrameworkElement child = null;
            for (int index = 0; index < VisualTreeHelper.GetChildrenCount(referenceElement); index++)
            {
                child = VisualTreeHelper.GetChild(referenceElement, index) as FrameworkElement;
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

        //the static function used to find the border and ListViewItem
        private static bool FindBorderAndListViewItem(DependencyObject elementUnderCursor, ListView listVw, out Border border, out ListViewItem lvItem)
        {
            // Walks up the visual tree from the element until it reaches listVw. It keeps the
            // first Border seen only if it is named bdrIdx, otherwise a later Border may still be
            // taken, and keeps the last ListViewItem passed, which is the outermost. Returns
            // whether a ListViewItem was found.
            border = null;
            lvItem = null;
            for (DependencyObject dpo = elementUnderCursor; dpo != listVw; dpo = VisualTreeHelper.GetParent(dpo))
            {
                if (border == null && dpo is Border)
                {
                    border = dpo as Border;
                    if (border.Name != "bdrIdx")
                        border = null;
                }
                else if (dpo is ListViewItem)
                    lvItem = dpo as ListViewItem;
            }
            return lvItem != null;
        }

        /// <summary>
        /// Creates the SOAP client on first use, with the "LiveChatServiceSoap" configuration and
        /// the endpoint WebRoot + "LiveChatService.asmx". On failure it alerts and returns null;
        /// because the field stays null, the next access tries again.
        /// </summary>
        private LCUserService.LiveChatServiceSoapClient LCService
        {
            get
            {
                if (m_LCService == null)
                {
                    try
                    {
                        m_LCService = new LiveChatServiceSoapClient("LiveChatServiceSoap"
                                , new EndpointAddress(LCUser.WebRoot + "LiveChatService.asmx"));
                    }
                    catch (System.Net.WebException)
                    {
                        monitorMainGrid.ShowAlertBox(monitorMainGrid.GetDynamicString("ExceptionTitle_WebService")
                                        , monitorMainGrid.GetDynamicString("ExceptionDescription_WebService")
                                        , AlertType.Warning);
                    }
                    catch (Exception ex)
                    {
                        monitorMainGrid.ShowAlertBox("LCMonitorDataCenter", "LCService"
                                        , monitorMainGrid.GetDynamicString("ExceptionTitle_WebService2")
                                        , monitorMainGrid.GetDynamicString("ExceptionDescription_WebService2")
                                        , ex, AlertType.Warning);
                    }
                }
                return m_LCService;
            }
        }
        #region 时间统计
        /// <summary>
        /// Queries visitor counts grouped by chart type, where type is the combo index + 1: 1 for
        /// hour of day, 2 for day of week, 3 for day of month. Missing slots are padded by
        /// GetReportData, and the chart for that type is bound. Unset pickers fall back to their
        /// MinDate and MaxDate. An empty result resets that chart's bars instead.
        /// </summary>
        public void LC_GetMonitorTimeStatistic()
        {
            try
            {
                Int32 type = Cb_TimeStatisticType.SelectedIndex + 1;
                DateTime dtStart;
                DateTime dtEnd;


                if (DP_FromTimeStatistic.SelectedDateTime.HasValue)
                {
                    dtStart = DP_FromTimeStatistic.SelectedDateTime.Value;
                }
                else
                {
                    dtStart = DP_FromTimeStatistic.MinDate;
                }

                if (DP_ToTimeStatistic.SelectedDateTime.HasValue)
                {
                    dtEnd = DP_ToTimeStatistic.SelectedDateTime.Value;
                }
                else
                {
                    dtEnd = DP_ToTimeStatistic.MaxDate;
                }

                if (dtStart > dtEnd)
                {
                    monitorMainGrid.ShowAlertBox(monitorMainGrid.GetDynamicString("ExceptionTitle_DateError2")
                                    , monitorMainGrid.GetDynamicString("ExceptionDescription_DateError2")
                                    , AlertType.Information);
                    DP_FromTimeStatistic.Focus();
                    return;
                }

                if (LCService != null)
                {
                    String result = m_LCService.LC_MonitorGetTimeStats(LCUser.AuthCode, LCUser.CompanyId, LCUser.AutoUserId, dtStart, dtEnd, type);
                    if (!string.IsNullOrEmpty(result))
                    {
                        // Chart table columns: slot number, visitor count, and percentage as text.
                        DataTable dataTable = new DataTable();
                        DataColumn Date = new DataColumn("DateTime", typeof(int));
                        DataColumn ChatCount = new DataColumn("Count", typeof(int));
                        DataColumn Percentage = new DataColumn("Percentage", typeof(string));
                        dataTable.Columns.Add(Date);
                        dataTable.Columns.Add(ChatCount);
                        dataTable.Columns.Add(Percentage);

                        DataSet entities = Serializer.ConvertToObject(result, typeof(DataSet)) as DataSet;
                        // The padded rows are kept in reportData so a language switch can rebuild
                        // the chart without a query.
                        reportData = GetReportData(entities);
                        foreach (DataRow row in reportData)
                        {
                            decimal chatCount = Convert.ToDecimal(Convert.ToDecimal(row["Percentage"]) * 100);
                            dataTable.Rows.Add(row["TimeOrDate"], row["VisitorCount"], row["Percentage"]);
                        }

                        // The chart for this type must already exist; GoSearchTimeStatistic
                        // creates and inserts it before calling here.
                        switch (type)
                        {
                            case 1:
                                StatisticForDay.BindChartData(dataTable);
                                break;
                            case 2:
                                StatisticForWeek.BindChartData(dataTable);
                                break;
                            case 3:
                                StatisticForMonth.BindChartData(dataTable);
                                break;
                        }
                    }
                    else
                    {
                        //重设视图-时间统计中的图表没有显示任何数据的col
                        switch (type)
                        {
                            case 1:
                                StatisticForDay.ResetbarHeight();
                                break;
                            case 2:
                                StatisticForWeek.ResetbarHeight();
                                break;
                            case 3:
                                StatisticForMonth.ResetbarHeight();
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                monitorMainGrid.ShowAlertBox("LCMonitorDataCenter"
                                        , "LC_GetMonitorTimeStatistic"
                                        , monitorMainGrid.GetDynamicString("ExceptionTitle_GetTimeStatData")
                                        , monitorMainGrid.GetDynamicString("ExceptionDescription_GetTimeStatData")
                                        , ex);
            }
        }

        /// <summary>
        /// Rebuilds the chart table from reportData without a query and binds it to the chart
        /// matching the current type selection.
        /// </summary>
        private void Refresh_TimeStatData()
        {
            if (reportData != null)
            {
                DataTable dataTable = new DataTable();
                DataColumn Date = new DataColumn("DateTime", typeof(int));
                DataColumn ChatCount = new DataColumn("Count", typeof(int));
                DataColumn Percentage = new DataColumn("Percentage", typeof(string));
                dataTable.Columns.Add(Date);
                dataTable.Columns.Add(ChatCount);
                dataTable.Columns.Add(Percentage);
                foreach (DataRow row in reportData)
                {
                    decimal chatCount = Convert.ToDecimal(Convert.ToDecimal(row["Percentage"]) * 100);
                    dataTable.Rows.Add(row["TimeOrDate"], row["VisitorCount"], row["Percentage"]);
                }

                Int32 type = Cb_TimeStatisticType.SelectedIndex + 1;
                switch (type)
                {
                    case 1:
                        StatisticForDay.BindChartData(dataTable);
                        break;
                    case 2:
                        StatisticForWeek.BindChartData(dataTable);
                        break;
                    case 3:
                        StatisticForMonth.BindChartData(dataTable);
                        break;
                }
            }
        }
        //保证时间全部存在
        private DataRow[] GetReportData(DataSet entities)
        {
            Int32 type = Cb_TimeStatisticType.SelectedIndex + 1;
            List<DataRow> list = new List<DataRow>();
            if (type == 1)
            {
                for (int i = 0; i < 24; i++)
                {
                    bool exist = false;
                    foreach (DataRow row in entities.Tables[0].Rows)
                    {
                        if (Convert.ToInt32(row["TimeOrDate"]) == i)
                        {
                            list.Add(row);
                            exist = true;
                        }
                    }
                    if (!exist)
                    {
                        DataRow row = entities.Tables[0].NewRow();
                        row.ItemArray = new object[] { i, 0, 0d };
                        list.Add(row);
                        exist = false;
                    }
                }
            }
            if (type == 2)
            {
                for (int i = 1; i < 8; i++)
                {
                    bool exist = false;
                    foreach (DataRow row in entities.Tables[0].Rows)
                    {
                        if (Convert.ToInt32(row["TimeOrDate"]) == i)
                        {
                            list.Add(row);
                            exist = true;
                        }
                    }
                    if (!exist)
                    {
                        DataRow row = entities.Tables[0].NewRow();
                        row.ItemArray = new object[] { i, 0, 0d };
                        list.Add(row);
                        exist = false;
                    }
                }
            }
            if (type == 3)
            {
                for (int i = 1; i < 32; i++)
                {
                    bool exist = false;
                    foreach (DataRow row in entities.Tables[0].Rows)
                    {
                        if (Convert.ToInt32(row["TimeOrDate"]) == i)
                        {
                            list.Add(row);
                            exist = true;
                        }
                    }
                    if (!exist)
                    {
                        DataRow row = entities.Tables[0].NewRow();
                        row.ItemArray = new object[] { i, 0, 0d };
                        list.Add(row);
                        exist = false;
                    }
                }
            }
            return list.ToArray();
        }
        /// <summary>
        /// Labels a slot for the current type: the localized o'clock pattern for hours, a weekday
        /// name for type 2, and the day pattern otherwise.
        /// </summary>
        private string DateFormat(int timeordate)
        {
            string result;
            switch ((Cb_TimeStatisticType.SelectedIndex + 1))
            {
                case 1:
                    result = string.Format(monitorMainGrid.GetDynamicString("M_Oclock"), timeordate);
                    break;
                case 2:
                    result = GetWeek(timeordate);
                    break;
                default:
                    result = string.Format(monitorMainGrid.GetDynamicString("M_Day"), timeordate);
                    break;
            }
            return result;
        }
        /// <summary>
        /// M_WeekList is a comma-separated list in which slot 1 is at index 0. A slot outside the
        /// list, such as 8, falls into the catch and returns the whole list string.
        /// </summary>
        private string GetWeek(int timeordate)
        {
            try
            {
                String[] weeklist = monitorMainGrid.GetDynamicString("M_WeekList").Split(new char[] { ',' });
                return weeklist[timeordate - 1];
            }
            catch
            {
                return monitorMainGrid.GetDynamicString("M_WeekList");
            }
        }

        private void Btn_OK_Click(object sender, RoutedEventArgs e)
        {
            GoSearchTimeStatistic();
        }

        /// <summary>
        /// 按所选类型获取时间统计
        /// </summary>
        private void GoSearchTimeStatistic()
        {
            // Marks the tab as loaded, then swaps in and queries the chart for the selected index;
            // an index outside 0–2 does nothing more.
            isGeted = true;
            switch (Cb_TimeStatisticType.SelectedIndex)
            {
                case 0:
                    GetTimeStatisticForDay();
                    break;
                case 1:
                    GetTimeStatisticForWeek();
                    break;
                case 2:
                    GetTimeStatisticForMonth();
                    break;
            }
        }
        #endregion
        /// <summary>
        /// After any header resize, each column in the five grids that is 40 wide or less is set to
        /// 40, except a column headed "ID". In the satisfaction grid, columns whose header matches
        /// the ForUserId, new-start, new-end or detail text are set to 0 instead, keeping them
        /// hidden. Column 3, which count mode hides with width 0, reopens at 40 unless its header
        /// is one of those.
        /// </summary>
        private void PART_HeaderGripper_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            foreach (GridViewColumn gvc in GV_ServicePerformance.Columns)
            {
                if (gvc.Width <= 40 && gvc.Header.ToString() != "ID")
                {
                    //设定最小宽
                    gvc.Width = 40;
                }
            }
            foreach (GridViewColumn gvc in GV_ServicePerformance1.Columns)
            {
                if (gvc.Width <= 40 && gvc.Header.ToString() != "ID")
                {
                    //设定最小宽
                    gvc.Width = 40;
                }
            }
            foreach (GridViewColumn gvc in GV_Satisfaction.Columns)
            {
                if (gvc.Width <= 40 && gvc.Header.ToString() != "ID")
                {
                    //设定最小宽
                    if (gvc.Header.ToString() == monitorMainGrid.GetDynamicString("M_ForUserId").Trim() ||
                        gvc.Header.ToString() == monitorMainGrid.GetDynamicString("M_NewStartTime").Trim() ||
                        gvc.Header.ToString() == monitorMainGrid.GetDynamicString("M_NewEndTime").Trim() ||
                        gvc.Header.ToString() == monitorMainGrid.GetDynamicString("M_IsDetail").Trim())
                    {
                        gvc.Width = 0;
                    }
                    else
                    {
                        gvc.Width = 40;
                    }
                }
            }

            foreach (GridViewColumn gvc in GV_GeoStatistics.Columns)
            {
                if (gvc.Width <= 40 && gvc.Header.ToString() != "ID")
                {
                    //设定最小宽
                    gvc.Width = 40;
                }
            }
            foreach (GridViewColumn gvc in GV_SystemLog.Columns)
            {
                if (gvc.Width <= 40 && gvc.Header.ToString() != "ID")
                {
                    //设定最小宽
                    gvc.Width = 40;
                }
            }
        }

        /// <summary>
        /// Pressing Enter in the keyword box runs the same search as the Search button.
        /// </summary>
        private void SL_Tb_KeyWord_KeyUp(object sender, KeyEventArgs e)
        {
            if(e.Key == Key.Return)
            {
                SL_Btn_Search_Click(sender, e);
            }
        }
        /// <summary>
        /// Relabels the null text, the buttons, and the day and month names of all eight date
        /// pickers for the current language.
        /// </summary>
        public void UpdateCalendarLang()
        {
            //采集-服务绩效-搜索框
            DP_From.UpdateNullTextByLang();
            DP_To.UpdateNullTextByLang();
            DP_From.UpdateButtonTextByLang();
            DP_To.UpdateButtonTextByLang();
            DP_From.UpdateDayAndMonthName();
            DP_To.UpdateDayAndMonthName();
            //采集-时间统计-搜索框
            DP_FromTimeStatistic.UpdateNullTextByLang();
            DP_ToTimeStatistic.UpdateNullTextByLang();
            DP_FromTimeStatistic.UpdateButtonTextByLang();
            DP_ToTimeStatistic.UpdateButtonTextByLang();
            DP_FromTimeStatistic.UpdateDayAndMonthName();
            DP_ToTimeStatistic.UpdateDayAndMonthName();
            //采集-满意度-搜索框
            DP_From1.UpdateNullTextByLang();
            DP_To1.UpdateNullTextByLang();
            DP_From1.UpdateButtonTextByLang();
            DP_To1.UpdateButtonTextByLang();
            DP_From1.UpdateDayAndMonthName();
            DP_To1.UpdateDayAndMonthName();

            SL_DP_From.UpdateNullTextByLang();
            SL_DP_To.UpdateNullTextByLang();
            SL_DP_From.UpdateButtonTextByLang();
            SL_DP_To.UpdateButtonTextByLang();
            SL_DP_From.UpdateDayAndMonthName();
            SL_DP_To.UpdateDayAndMonthName();
        }

        /// <summary>
        /// Decrements the visitor count for the location's province in the China or overseas table,
        /// never below 0; a province not in the table is ignored. Both tables stay locked, China
        /// first, for the whole update and are released in finally.
        /// </summary>
        private void VisitorCategoryDiminish(LiveChat.Entities.Location loc)
        {
            try
            {
                // Both this method and ProcessVisitorCategory take the two locks in the same
                // order.
                Monitor.Enter(LCUser.ChinaVisitorCount);
                Monitor.Enter(LCUser.OverseasVisitorCount);
                if (loc.IsChina)
                {
                    if (LCUser.ChinaVisitorCount.ContainsKey(loc.Province))
                    {
                        LCUser.ChinaVisitorCount[loc.Province] = LCUser.ChinaVisitorCount[loc.Province] - 1;
                        if (LCUser.ChinaVisitorCount[loc.Province] < 0) { LCUser.ChinaVisitorCount[loc.Province] = 0; }
                    }
                }
                else
                {
                    if (LCUser.OverseasVisitorCount.ContainsKey(loc.Province))
                    {
                        LCUser.OverseasVisitorCount[loc.Province] = LCUser.OverseasVisitorCount[loc.Province] - 1;
                        if (LCUser.OverseasVisitorCount[loc.Province] < 0) { LCUser.OverseasVisitorCount[loc.Province] = 0; }
                    }
                }
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "VisitorCategoryDiminish");
            }
            finally
            {
                Monitor.Exit(LCUser.ChinaVisitorCount);
                Monitor.Exit(LCUser.OverseasVisitorCount);
            }
        }
        /// <summary>
        /// Increments the province's count in the matching table, adding the province with 1 the
        /// first time it is seen. Errors are logged and alerted together with the location's China
        /// flag, province and city.
        /// </summary>
        private void ProcessVisitorCategory(LiveChat.Entities.Location loc)
        {
            try
            {
                Monitor.Enter(LCUser.ChinaVisitorCount);
                Monitor.Enter(LCUser.OverseasVisitorCount);
                if (loc.IsChina)
                {
                    if (LCUser.ChinaVisitorCount.ContainsKey(loc.Province))
                    {
                        LCUser.ChinaVisitorCount[loc.Province] = LCUser.ChinaVisitorCount[loc.Province] + 1;
                    }
                    else
                    {
                        LCUser.ChinaVisitorCount.Add(loc.Province, 1);
                    }
                }
                else
                {
                    if (LCUser.OverseasVisitorCount.ContainsKey(loc.Province))
                    {
                        LCUser.OverseasVisitorCount[loc.Province] = LCUser.OverseasVisitorCount[loc.Province] + 1;
                    }
                    else
                    {
                        LCUser.OverseasVisitorCount.Add(loc.Province, 1);
                    }
                }
            }
            catch (Exception ex)
            {
                string tempLocStr = "";
                if (loc != null)
                {
                    tempLocStr = string.Format("\r\nChina:{0}\r\nProvince:{1}\r\nCity:{2}", loc.IsChina, loc.Province, loc.City);
                }
                else
                {
                    tempLocStr="Location: null";
                }
                monitorMainGrid.ShowAlertBox("LCMonitorDataCenter", "ProcessVisitorCategory",
                    GetDynamicString("Error_VisitorList_ProcessLoc"),
                    GetDynamicString("Error_VisitorList_ProcessLoc") + tempLocStr,
                    ex);

                UserErrorLog.Log(ex, "ProcessVisitorCategory");
            }
            finally
            {
                Monitor.Exit(LCUser.ChinaVisitorCount);
                Monitor.Exit(LCUser.OverseasVisitorCount);
            }
        }
        /// <summary>
        /// Loads the China table on first access; it returns null if loading failed.
        /// </summary>
        public Dictionary<String, String[]> LocationChina
        {
            get
            {
                if (Location_China == null)
                {
                    InitCPC();
                }
                return Location_China;
            }
        }
        /// <summary>
        /// Keys list alternative spellings separated by '|'. In the China table, each value holds
        /// that province's cities written the same way. Both tables are loaded from binary files on
        /// demand.
        /// </summary>
        private Dictionary<String, String[]> Location_China = null;
        private Dictionary<String, String[]> Location_World = null;
        /// <summary>
        /// Matches free-text location data by case-insensitive substring, first against China
        /// provinces and cities, then, only if nothing matched, against world keys. A city hit sets
        /// both province and city, a province hit sets only the province, and the scan stops once
        /// both are set. Unmatched input gets the localized unknown text, and City falls back to
        /// Province.
        /// </summary>
        public LiveChat.Entities.Location GetProvinceCity(string location)
        {
            LiveChat.Entities.Location loc = new LiveChat.Entities.Location();
            loc.IsChina = false;
            loc.Province = "";
            loc.City = "";
            bool needgetprovince = false;
            bool needgetcity = false;
            if (Location_China == null)
            {
                InitCPC();
            }
            if (Location_China != null)
            {
                foreach (String priv in Location_China.Keys)
                {
                    // Checked at the top of each key, so the loop ends on the key after the one
                    // where a city was found.
                    if(needgetprovince)
                    {
                        if(needgetcity)
                        {
                            break;
                        }
                    }
                    if (!needgetprovince)
                    {
                        foreach (String tmpprivs in priv.Split(new Char[] { '|' }))
                        {
                            if (location.ToLower().Contains(tmpprivs.ToLower().Trim()))
                            {
                                loc.IsChina = true;
                                loc.Province = LCUser.GetLanguageStringSimple(priv);
                                needgetprovince = true;
                            }
                        }
                    }
                    // Cities are searched under every province until one matches, so a city hit
                    // can replace a province found earlier by name.
                    if (!needgetcity)
                    {
                        foreach (String city in Location_China[priv])
                        {
                            foreach (String tmpcity in city.Split(new char[] { '|' }))
                            {
                                if (location.ToLower().Contains(tmpcity.ToLower().Trim()))
                                {
                                    loc.Province = LCUser.GetLanguageStringSimple(priv);
                                    needgetprovince = true;
                                    loc.IsChina = true;
                                    loc.City = LCUser.GetLanguageStringSimple(city);
                                    needgetcity = true;
                                }
                            }
                        }
                    }
                }
            }
            if (!needgetprovince && !needgetcity)
            {
                if (Location_World == null)
                {
                    InitWorld();
                }
                if (Location_World != null)
                {
                    // Every world key is tested without stopping, so the last matching key wins.
                    foreach (String key in Location_World.Keys)
                    {
                        foreach (String country in key.Split(new char[] { '|' }))
                        {
                            if (location.ToLower().Contains(country.ToLower().Trim()))
                            {
                                loc.IsChina = false;
                                loc.Province = LCUser.GetLanguageStringSimple(key);

                            }
                        }
                    }
                }
            }
            // Example: text that matches only a province yields Province and City set to the same
            // name, which BindToLSGridView then shows once.
            if (loc.Province == "")
            {
                loc.Province = GetDynamicString("S_VisitorLocation_Unknow");
            }
            if (loc.City == "")
            {
                loc.City = loc.Province;
            }
            return loc;
        }
        /// <summary>
        /// Reads China.dat from the config folder beside the executable with BinaryFormatter and
        /// casts the result to the dictionary. On any error it logs and alerts, leaving
        /// Location_China null, so the next lookup tries again and alerts again.
        /// </summary>
        private void InitCPC()
        {
            try
            {
                IFormatter formatter = new BinaryFormatter();
                Stream stream = new FileStream(GetFileAbsoluteUrl("\\config\\China.dat"), FileMode.Open, FileAccess.Read, FileShare.Read);
                Location_China = (Dictionary<String, String[]>)(formatter.Deserialize(stream));
                stream.Close();
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "InitCPC()");
                monitorMainGrid.ShowAlertBox("LCMonitorDataCenter", "InitCPC()",
                    GetDynamicString("Error_S_LoadChinaData"),
                    GetDynamicString("Error_S_LoadChinaData_Desc"),
                    ex);
            }
        }
        /// <summary>
        /// Same loading pattern for World.dat into Location_World; a failed load leaves the field
        /// null and is retried on the next unmatched lookup.
        /// </summary>
        private void InitWorld()
        {
            try
            {
                IFormatter formatter = new BinaryFormatter();
                Stream stream = new FileStream(GetFileAbsoluteUrl("\\config\\World.dat"), FileMode.Open, FileAccess.Read, FileShare.Read);
                Location_World = (Dictionary<String, String[]>)(formatter.Deserialize(stream));
                stream.Close();
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "InitWorld()");
                monitorMainGrid.ShowAlertBox("LCMonitorDataCenter", "InitWorld()",
                    GetDynamicString("Error_S_LoadWorldData"),
                    GetDynamicString("Error_S_LoadWorldData_Desc"),
                    ex);
            }
        }
        /// <summary>
        /// Takes the main module's path up to its last backslash, then appends a backslash and
        /// file. Callers pass names that already start with a backslash, so two separators meet
        /// between the directory and "config".
        /// </summary>
        public String GetFileAbsoluteUrl(String file)
        {
            String tmppath = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
            tmppath = tmppath.Substring(0, tmppath.LastIndexOf("\\"));
            return tmppath + "\\" + file;
        }
        /// <summary>
        /// Shortcut to the owner grid's localized string lookup.
        /// </summary>
        private String GetDynamicString(string key)
        {
            return monitorMainGrid.GetDynamicString(key);
        }
    }
}
