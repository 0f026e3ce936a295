/*
 * Shows one agent's satisfaction records for a date range in a list view and links each record to
 * its chat in the monitor's history tab. The caller fills the public fields (monitorMainGrid,
 * UserName, StartDate, EndDate, IsCount, Data) and then calls MyInit. MyInit queues work on the
 * dispatcher that sets the header labels and calls BindData. BindData copies the first table of
 * Data into a table of string columns, sorts it newest first and binds it. A chat-link click opens
 * the history tab, creating the history control on first use, and searches for that chat within
 * the same date range. SendGetInfo sends the request for these records with a key built from its
 * arguments.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using LiveChat.Entities;
using LiveChat.CustomControls;
using System.Windows.Threading;
using System.Threading;

namespace LiveChat.UserControls
{
    /// <summary>
    /// LCMonitorSatisfactionDetail.xaml 的交互逻辑
    /// </summary>
    public partial class LCMonitorSatisfactionDetail : UserControl
    {
        public int AutoUserId = 0;
        public string UserId;
        public string UserName;
        public DateTime StartDate;//记录查询开始时习惯
        public DateTime EndDate;//记录查询结束时间
        /// <summary>
        /// When false, the count label shows "start to end" followed by the summary text; when
        /// true, it shows only the start date followed by the detail text.
        /// </summary>
        public bool IsCount;
        /// <summary>
        /// BindData reads the CreateDate, ChatId, SC_Comment, SC_Id and SC_ChatSessionId columns
        /// from the first table of this DataSet.
        /// </summary>
        public DataSet Data;//记录查询出来的数据
        public string MyWinKey;
        public LCMonitorDataCenter MyParentForm;
        public LCMonitorSubWindow SystemSettingWindow;
        /// <summary>
        /// MyInit, BindData and the click handler all fetch strings and show alerts through this
        /// grid, so it must be set before any of them runs.
        /// </summary>
        public LCMonitorMainGrid monitorMainGrid = null;
        public LCMonitorSatisfactionDetail()
        {
            InitLanguage();
            InitializeComponent();
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        public void MyInit()
        {
            // The delegate runs at ContextIdle, after MyInit has returned, so it reads whatever
            // field values are present at that moment, not at the time of the call.
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, (ThreadStart)delegate()
            {
                try
                {
                    InitLanguage();
                    // Clearing the binding first means that when BindData finds no rows, the list
                    // is shown empty and not with the previous results.
                    LV_Satisfaction.DataContext = null;
                    string dateStr = "";
                    dateStr = monitorMainGrid.GetDynamicString("M_DateTimeFormat_Short");
                    string Summary = monitorMainGrid.GetDynamicString("M_Stat_Summary");
                    string Detail = monitorMainGrid.GetDynamicString("M_Stat_Detail");
                    lblUserName.Content = LCUser.GetLanguageStringForRead(UserName);
                    if (!IsCount)//非汇总
                    {
                        lblCountInfo.Content = (StartDate).ToString(dateStr) + " "+monitorMainGrid.GetDynamicString("M_Stat_DateTo")+" " + (EndDate).ToString(dateStr) + " "+ Summary;
                    }
                    else
                    {
                        lblCountInfo.Content = (StartDate).ToString(dateStr) + " " + Detail;
                    }
                    BindData();

                    Hyperlink h1 = new Hyperlink();
                    h1.Cursor = Cursors.Hand;
                    h1.MouseLeftButtonDown += new MouseButtonEventHandler(ChatHistory_MouseLeftButtonDown);
                }
                catch (Exception e)
                {
                    monitorMainGrid.ShowAlertBox("LCMonitorSatisfactionDetail", "MyInit", monitorMainGrid.GetDynamicString("ExceptionTitle_InitData"), monitorMainGrid.GetDynamicString("ExceptionDescription_InitData"), e);
                }
            }
        );
        }
        /// <summary>
        /// 根据查询出来的数据绑定界面
        /// </summary>
        public void BindData()
        {
            try
            {
                // A new table is built on every call, so each bind replaces the earlier rows and
                // does not add to them.
                DataTable dataTable = CreatDataTable();

                if (this.Data != null)
                {
                    foreach (DataRow dr in this.Data.Tables[0].Rows)
                    {
                        DataRow drow = dataTable.NewRow();
                        // The text form is fixed-width with the largest unit first, so sorting the
                        // string column puts the rows in time order.
                        drow["CreateDate"] = Convert.ToDateTime(dr["CreateDate"]).ToString("yyyy-MM-dd HH:mm");
                        drow["ChatId"] = dr["ChatId"].ToString().Trim();
                        drow["SC_Comment"] = dr["SC_Comment"].ToString().Trim();
                        drow["SC_Id"] = dr["SC_Id"].ToString().Trim();
                        drow["SC_ChatSessionId"] = dr["SC_ChatSessionId"].ToString();
                        // Every row carries the same localized link caption; the chat id used by
                        // the click handler comes from the ChatId column.
                        drow["Link"] = monitorMainGrid.GetDynamicString("ColLink_SearchChat");
                        dataTable.Rows.Add(drow);
                    }
                }
                //如果无数据将datagrid清空
                if (dataTable != null && dataTable.Rows.Count > 0)
                {
                    // The view sorts by CreateDate descending, so the newest record appears first.
                    dataTable.DefaultView.Sort = "CreateDate desc";
                    LV_Satisfaction.DataContext = dataTable.DefaultView;
                }
                else
                {
                    // Called from RefreshForLanguage, this branch leaves any previous binding in
                    // place, because only MyInit clears DataContext.
                    monitorMainGrid.ShowAlertBox(monitorMainGrid.GetDynamicString("M_SearchNoData"), monitorMainGrid.GetDynamicString("M_SearchNoData_Description"), AlertType.Info);
                }
            }
            catch (Exception e)
            {
                monitorMainGrid.ShowAlertBox("LCMonitorSatisfactionDetail", "BindData", monitorMainGrid.GetDynamicString("ExceptionTitle_Default"), monitorMainGrid.GetDynamicString("ExceptionDescription_Default"), e);
            }
        }
        /// <summary>
        /// 创建datatable的列
        /// </summary>
        /// <returns></returns>
        private DataTable CreatDataTable()
        {
            // Every column is typed as string, so dates and ids are stored as trimmed text.
            DataTable datatable = new DataTable();
            DataColumn dataco = new DataColumn("CreateDate", typeof(string));
            DataColumn dataco1 = new DataColumn("ChatId", typeof(string));
            DataColumn dataco2 = new DataColumn("SC_Comment", typeof(string));
            DataColumn dataco3 = new DataColumn("SC_Id", typeof(string));
            DataColumn dataco4 = new DataColumn("SC_ChatSessionId", typeof(string));
            DataColumn dataco5 = new DataColumn("Link", typeof(string));
            datatable.Columns.Add(dataco);
            datatable.Columns.Add(dataco1);
            datatable.Columns.Add(dataco2);
            datatable.Columns.Add(dataco3);
            datatable.Columns.Add(dataco4);
            datatable.Columns.Add(dataco5);
            return datatable;

        }


    
        /// <summary>
        /// 点击超连接事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChatHistory_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, (ThreadStart)delegate()
            {
                try
                {
                    // The target chat is taken from the list's selected row; with no selection,
                    // nothing happens.
                    DataRowView drv = (DataRowView)LV_Satisfaction.SelectedItem;
                    if (drv != null)
                    {
                        // The name "chatid" still finds the ChatId column because DataTable column
                        // lookup falls back to a case-insensitive match.
                        if (drv["chatid"].ToString().Trim() == "")
                        {
                            monitorMainGrid.ShowAlertBox(monitorMainGrid.GetDynamicString("ExceptionTitle_ChatUnSave"), monitorMainGrid.GetDynamicString("ExceptionDescription_ChatUnSave"),AlertType.Warring);
                            return;
                        }
                        // The main monitor window is restored, shown and activated, and the third
                        // tab is selected, before the history search runs.
                        monitorMainGrid.monitorMainWindow.WindowState = System.Windows.WindowState.Normal;
                        monitorMainGrid.monitorMainWindow.Show();
                        monitorMainGrid.monitorMainWindow.Activate();
                        monitorMainGrid.tabControl1.SelectedIndex = 2;
                        //将窗口切换为监控窗口
                        if (monitorMainGrid.MonitorHistory == null)
                        {
                            monitorMainGrid.MonitorHistory = new LCMonitorHistory();
                            monitorMainGrid.MonitorHistory.Name = "MonitorHistory";
                            monitorMainGrid.RegisterName("MonitorHistoryMainGrid", monitorMainGrid.MonitorHistory);
                            monitorMainGrid.MonitorHistory.monitorMaingrid = monitorMainGrid;
                            monitorMainGrid.Gd_History.Children.Add(monitorMainGrid.MonitorHistory);
                            monitorMainGrid.MonitorHistory.Init();
                            monitorMainGrid.MonitorHistory.BindData(monitorMainGrid.MonitorHistory.TV_AllService, true);
                            monitorMainGrid.MonitorHistory.OpenSearch(5, drv["chatid"].ToString().Trim(), StartDate, EndDate);
                        }
                        else
                        {
                            monitorMainGrid.MonitorHistory.OpenSearch(5, drv["chatid"].ToString().Trim(), StartDate, EndDate);
                        }
                        //将窗口重定为聊天记录查询，
                    }
                }
                catch (Exception exp)
                {
                    monitorMainGrid.ShowAlertBox("LCMonitorSatisfactionDetail", "ChatHistory_MouseLeftButtonDown", monitorMainGrid.GetDynamicString("ExceptionTitle_SearchData"), monitorMainGrid.GetDynamicString("ExceptionDescription_SearchData"), exp);
                }
            }
        );
        }
        /// <summary>
        /// 向服务器发送获取满意度记录数据
        /// </summary>
        /// <param name="autouserid"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="iscount"></param>
        public void SendGetInfo(int autouserid, DateTime start, DateTime end, bool iscount)
        {
            // The key joins the user id, both dates as yyyyMMdd and the bool's text: id 12 with
            // iscount false gives "12" followed by two eight-digit dates and "False".
            string key = string.Format("{0}{1}{2}{3}", autouserid, start.ToString("yyyyMMdd"), end.ToString("yyyyMMdd"), iscount);
            LCUser.Send(MessageClass.GetSatisfactionDetail(LCUser.CompanyId, LCUser.AutoUserId, autouserid, start, end, iscount, key));
        }
        /// <summary>
        /// 接收数据
        /// </summary>
        /// <param name="mykey"></param>
        /// <param name="data"></param>
        public void ProcessReceived(string mykey,DataSet data)
        { 
        
        }

        /// <summary>
        /// Searches the visual tree depth-first and returns the first element whose exact type is
        /// T, or null; subclasses of T are not matched.
        /// </summary>
        private static T GetFrameworkElementByName<T>(FrameworkElement referenceElement) where T : FrameworkElement
        {
            FrameworkElement child = null;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(referenceElement); i++)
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
        /// Adds every element whose exact type is T to TemplateList, and does not search inside a
        /// match.
        /// </summary>
        private static void GetFrameworkElementByName1<T>(FrameworkElement referenceElement, List<FrameworkElement> TemplateList) where T : FrameworkElement
        {
            FrameworkElement child = null;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(referenceElement); i++)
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

        /// <summary>
        /// Walks up the parents from the element under the cursor until it reaches listVw, which
        /// must be one of its ancestors. It returns true when a ListViewItem was passed on the way.
        /// </summary>
        private static bool FindBorderAndListViewItem(DependencyObject elementUnderCursor, ListView listVw, out Border border, out ListViewItem lvItem)
        {
            border = null;
            lvItem = null;

            DependencyObject parent = elementUnderCursor;
            while (parent != listVw)
            {
                if (border == null && parent is Border)
                {
                    border = parent as Border;
                    // Only a border named "bdrIdx" is kept; any other border is cleared, so the
                    // search continues to higher borders.
                    if (border.Name != "bdrIdx") border = null;
                }
                else if (parent is ListViewItem)
                {
                    // This is reassigned on each ListViewItem met, so the one closest to listVw is
                    // kept.
                    lvItem = parent as ListViewItem;
                }
                parent = VisualTreeHelper.GetParent(parent);
            }
            return lvItem != null;
        }

        private void PART_HeaderGripper_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {

            // After a column is resized, the "ID" and "SessionID" columns are forced back to zero
            // width and every other column is held to at least 10.
            foreach (GridViewColumn gvc in this.GV_Satisfaction.Columns)
            {
                if (gvc.Header != null)
                {
                    if (gvc.Header.ToString() == "ID" || gvc.Header.ToString() == "SessionID")
                    {
                        gvc.Width = 0;
                        continue;
                    }
                }
                if (gvc.Width < 10)
                {
                    gvc.Width = 10;
                }

            }
        }

        /// <summary>
        /// 初始化语言
        /// </summary>
        private void InitLanguage()
        {
            //开始遍历此窗口中所有控件
            LCUserLanguage.InitLanguageBySetting(this);
        }

        /// <summary>
        /// 刷新用户语言（用户设置里调用，用于非当前操作人员刷新界面语言）
        /// </summary>
        public void RefreshForLanguage()
        {
            // Rebinds from the Data already held, without sending a new request, so only the
            // translated texts change.
            InitLanguage();
            BindData();
        }
        public string GetDynamicString(string key)
        {
            return LCUserLanguage.GetDynamicString(key);
        }
    }
}
