/*
 * Shows a monitor's chat history: a tree of groups and their agents, a paged list of chat
 * sessions, and the message log of the selected session. Clicking an agent, running the search
 * command or paging builds a query from SearchColumn, SearchValue, a date range, PageSize and
 * CurrentPage; SearchChatLog passes it to GetChatHistory, which either reuses a DataSet held in
 * chathistoryData or calls the SOAP service synchronously through LC_GetHistory.
 * BindChatSessionData merges the returned tables into one table, stores it in
 * LCUser.MonitorChatHistoryDataSet for later row lookups, binds it and recomputes the pager.
 * Selecting a row loads that session's log from ChatLogData or LC_GetChatLogData, and
 * BindChatLogData renders each message by the code in its first character. monitorMaingrid must be
 * set before most methods run, since localized strings and alerts come from it, and the cache_
 * fields let RefreshForLanguage redraw everything after a language switch.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.ServiceModel;
using LiveChat.Entities;
using LiveChat.UserControls.LCUserService;
using LiveChat.ToolKit;
using LiveChat.CustomControls;
using System.Text.RegularExpressions;
using System.Diagnostics;

namespace LiveChat.UserControls
{
    public partial class LCMonitorHistory : UserControl
    {
        #region Constants

        private const int MAXLINE = 65000;
        /// <summary>
        /// Group 1 captures the digits just before ".png" inside an img tag;
        /// GetStyledImageExpression runs this pattern and RegexModel_FF in turn, both with
        /// IgnoreCase.
        /// </summary>
        public string RegexModel_IE = "<IMG(?!<IMG).*?(\\d+)\\.png['\"].*?\\s*?/?>";
        public string RegexModel_FF = "<img(?!<img).*?(\\d+)\\.png['\"].*?\\s*?/?>";

        #endregion Constants

        #region Fields

        /// <summary>
        /// Total number of sessions the service reported for the current query, not the rows on the
        /// current page; BindPageInfo derives PageCount from it.
        /// </summary>
        public int RecordCount;

        public int PageCount;
        /// <summary>
        /// Rows per page, replaced by the Tag of the chosen Cb_PageSize item; CurrentPage is
        /// 1-based and is clamped by BindPageInfo and ChangeChatHistoryPage.
        /// </summary>
        private int PageSize = 10;
        private int CurrentPage = 1;

        /// <summary>
        /// Session id to chat log DataSet; GetChatLogList checks it before calling the service, and
        /// a null entry stored after an empty reply is reused as an empty log.
        /// </summary>
        public Dictionary<Guid, DataSet> ChatLogData = new Dictionary<Guid, DataSet>();
        //20130527 add 
        public Dictionary<string, DataSet> chathistoryData = new Dictionary<string, DataSet>();
        /// <summary>
        /// Holds record counts under the same query keys as chathistoryData; a key present in
        /// chathistoryData but absent here makes GetChatHistory bind with a count of 0.
        /// </summary>
        public Dictionary<string, int> chathistorycountData = new Dictionary<string, int>();
        /// <summary>
        /// When not empty, read as a comma-wrapped list of AutoUserId values, e.g. ",12,15,", by
        /// the online-only branch of BindData, which resets it to empty after checking one user
        /// row.
        /// </summary>
        private string TempLoadedOnlineUser;
        /// <summary>
        /// Column and value of the current query; SearchChatLog, the tree click handler and
        /// DownloadChatLog overwrite them, and Export passes them to the export window.
        /// </summary>
        private string SearchColumn = "userid";
        private string SearchValue = "";
        /// <summary>
        /// Title and body colors per role; a title color is applied by recoloring the document's
        /// last block before the title text is appended into it.
        /// </summary>
        private Color ServiceTitleColor = Color.FromRgb((byte)15, (byte)125, (byte)0);
        private Color ServiceChatColor = Color.FromRgb((byte)51, (byte)51, (byte)51);
        private Color MonitorTitleColor = Color.FromRgb((byte)227, (byte)108, (byte)10);
        private Color MonitorChatColor = Color.FromRgb((byte)227, (byte)108, (byte)10);
        private Color VisitorTitleColor = Color.FromRgb((byte)0, (byte)103, (byte)199);
        private Color VisitorChatColor = Color.FromRgb((byte)51, (byte)51, (byte)51);
        private Color SystemMessageColor = Colors.Red;
        private bool m_isSearch;

        /// <summary>
        /// 是否为查询
        /// </summary>
        public bool IsSearch
        {
            get { return m_isSearch; }
            set { m_isSearch = value; }
        }

        /// <summary>
        /// Whether the service should match SearchValue exactly; only the user id condition sets it
        /// in search mode, and non-search queries always set it to true.
        /// </summary>
        private bool isPrecise = false;

        /// <summary>
        /// 高级查询中返回的XML文件路径
        /// </summary>
        public string strXmlPath = "";

        /// <summary>
        /// 导出对方
        /// </summary>
        public SearchEventArgs searchArgs;
        /// <summary>
        /// Kept across calls so Export can show the same window again while its presentation source
        /// is still alive.
        /// </summary>
        public LCMonitorSubWindow ExportWindow;
        public LCMonitorMainGrid monitorMaingrid;

        /// <summary>
        /// Last data bound to the session list, the chat log and the header labels;
        /// RefreshForLanguage replays them so a language change does not require refetching.
        /// </summary>
        DataSet cache_ChatSessionData;
        DataSet cache_ChatLogData;
        DataRow cache_CurrentChatData;

        /// <summary>
        /// Created lazily by the LCService property and then reused for all service calls.
        /// </summary>
        private LiveChatServiceSoapClient m_LCService;

        /// <summary>
        /// True until the first Cb_PageSize selection change, so the change raised by Init sets
        /// PageSize without starting a search.
        /// </summary>
        private bool IsInit = true;

        /// <summary>
        /// Static, so every instance of this control fills and clears the same list of
        /// ContentPresenters.
        /// </summary>
        private static List<FrameworkElement> MyTList = new List<FrameworkElement>();
        #endregion Fields

        #region Constructor

        public LCMonitorHistory()
        {
            InitializeComponent();
            // Log text is only written from code, so the inner box is made read-only once here.
            this.ChatLogBox.m_RTB.IsReadOnly = true;
        }

        #endregion Constructor

        #region PublicMethods

        /// <summary>
        /// 刷新UI和操作数据
        /// </summary>
        public void RefreshForLanguage()
        {
            // Relabels the control, rebuilds the tree, then redraws the cached data; the session
            // list goes first because BindChatSessionData clears the header labels and log, which
            // Refresh_CurrentChat and Refresh_ChatLogData then restore.
            LCUserLanguage.InitLanguageBySetting(this);

            InitializeData();

            Refresh_ChatSessionData();
            Refresh_CurrentChat();
            Refresh_ChatLogData();

            // The export window is relabeled only while it still has a live presentation source,
            // meaning it has been shown and not closed.
            if (this.ExportWindow != null && System.Windows.PresentationSource.FromVisual(this.ExportWindow) != null && !System.Windows.PresentationSource.FromVisual(this.ExportWindow).IsDisposed && this.ExportWindow != null)
            {
                this.ExportWindow.Title = this.GetDynamicString("M_History_Export");
                this.ExportWindow.subwintitletext.Text = this.GetDynamicString("M_History_Export");
                ((LCMonitorSystemLogExport)(this.ExportWindow.mg)).RefreshForLanguage();
            }

            // The date pickers carry their own texts for empty state, buttons and month and day
            // names, so they are updated separately.
            this.UpdateCalendarLang();
        }

        /// <summary>
        /// 页面初始化
        /// </summary>
        public void Init()
        {
            // Prepares the control when it is shown; it must run after monitorMaingrid and
            // searchArgs are set.
            LCUserLanguage.InitLanguageBySetting(this);

            // Selecting index 0 raises Cb_PageSize_SelectionChanged when the selection actually
            // changes; while IsInit is true that handler only sets PageSize and CurrentPage.
            this.Cb_PageSize.SelectedIndex = 0;

            //导出对方
            if (searchArgs != null && !string.IsNullOrEmpty(searchArgs.SearchValue))
            {
                // When opened for a specific counterpart, the search key is mapped to a condition
                // index and the search runs at once.
                OpenSearch(getSearchConditionId(searchArgs.SearchKey), searchArgs.SearchValue, searchArgs.StartTime, searchArgs.EndTime);
            }
        }

        #endregion PublicMethods

        #region PrivateMethods

        #region Search Part

        /// <summary>
        /// 绑定左侧的树形
        /// </summary>
        /// <param name="tree"></param>
        public void BindData(TreeView tree, bool displayOfflineUser)
        {
            // Rebuilds the tree from LCUser.GroupsList, showing only the groups listed in the
            // user's UserGroups, each with its role 4 users as children; it returns leaving the
            // tree empty when either source is null or empty.
            tree.Items.Clear();

            if (LCUser.GroupsList == null || LCUser.GroupsList.Rows.Count == 0)
            {
                return;
            }

            int[] myGroups = LCUser.User.UserGroups;
            if (myGroups == null || myGroups.Length == 0)
            {
                return;
            }

            // Copied into a List only to use Contains for membership checks.
            List<int> list = new List<int>();
            foreach (int myG in myGroups)
            {
                list.Add(myG);
            }

            foreach (DataRow group in LCUser.GroupsList.Rows)
            {
                int id = Convert.ToInt32(group["GroupId"]);
                if (list.Contains(id))
                {
                    string groupid_s = id.ToString();
                    TreeViewItem treeviewitem = new TreeViewItem();
                    treeviewitem.Name = "Group_" + groupid_s;
                    treeviewitem.Header = LCUser.GetLanguageStringForRead(group["GroupName"].ToString());
                    treeviewitem.Tag = group;
                    tree.Items.Add(treeviewitem);
                    // Header template for groups, looked up from the control's resources.
                    treeviewitem.HeaderTemplate = this.FindResource("DataTemplate_Group") as DataTemplate;

                    // The filter wraps GroupIdList and the pattern in commas so only whole ids
                    // match: for group 5, ",3,5,7," matches '%,5,%' but ",3,15," does not.
                    DataRow[] userrows = LCUser.UsersList.Select("RoleId='4' and ','+ GroupIdList + ',' like '%,' + " + groupid_s + " + ',%'");
                    if (userrows.Length > 0)
                    {
                        foreach (DataRow userrow in userrows)
                        {
                            if (userrow["RoleId"].ToString() != "4") continue;

                            // InitializeData always passes true, so that path lists every agent of
                            // the group regardless of logon status.
                            if (displayOfflineUser)
                            {
                                TreeViewItem childItem = new TreeViewItem();
                                childItem.Header = userrow["UserId"].ToString() + "(" + LCUser.GetLanguageStringForRead(userrow["UserName"].ToString()) + ")";
                                childItem.Name = "Service_" + userrow["AutoUserId"].ToString();
                                childItem.Tag = userrow;
                                childItem.Template = this.FindResource("DataTemplate_OnlineService") as ControlTemplate;
                                treeviewitem.Items.Add(childItem);
                                treeviewitem.IsExpanded = true;
                            }
                            else
                            {
                                // The && pairs bind before ||: with an empty list, users whose
                                // LogonStatus is not "0" are shown; with a non-empty list, only
                                // users whose AutoUserId appears in it.
                                if (TempLoadedOnlineUser == string.Empty && userrow["LogonStatus"].ToString() != "0" ||
                                    TempLoadedOnlineUser != string.Empty && TempLoadedOnlineUser.Contains("," + userrow["AutoUserId"].ToString() + ","))
                                {
                                    TreeViewItem childItem = new TreeViewItem();
                                    childItem.HeaderTemplate = FindResource("DataTemplate_OnlineService") as DataTemplate;
                                    childItem.Header = userrow["UserId"].ToString() + "(" + LCUser.GetLanguageStringForRead(userrow["UserName"].ToString()) + ")";
                                    childItem.Name = "Service_" + userrow["AutoUserId"].ToString();
                                    childItem.Tag = userrow;
                                    treeviewitem.Items.Add(childItem);
                                    treeviewitem.IsExpanded = true;
                                }

                                // Cleared after the first row checked, so later rows fall back to
                                // the LogonStatus test.
                                if (TempLoadedOnlineUser != string.Empty)
                                {
                                    TempLoadedOnlineUser = string.Empty;
                                }
                            }
                        }
                    }
                }
            }

            // Select the first treeitem, so that the right chat list could be locaded
            if (tree.Items.Count > 0)
            {
                // Moves the current position of the Items view to the first group; it does not
                // load any history by itself.
                tree.Items.MoveCurrentTo(tree.Items[0]);
            }
        }

        /// <summary>
        /// 刷新聊天列表
        /// </summary>
        private void Refresh_ChatSessionData()
        {
            // Rebinds the cached session list with the cached RecordCount, keeping CurrentPage and
            // the pager in step.
            if (cache_ChatSessionData != null)
            {
                BindChatSessionData(cache_ChatSessionData, this.RecordCount);
            }
        }

        /// <summary>
        /// 数据与页面的绑定
        /// </summary>
        /// <param name="entites"></param>
        private void BindChatSessionData(DataSet ds, int count)
        {
            // Cached before the emptiness check, so an empty or null result also becomes the state
            // replayed on refresh.
            this.cache_ChatSessionData = ds;

            // Treated as empty when there is no DataSet, no tables, or both known tables exist and
            // both have no rows; a set that holds only one of the tables, empty, goes on to build
            // an empty combined table.
            if (ds == null || ds.Tables.Count == 0
                || (ds.Tables.Contains("ChatLogListEntities") && ds.Tables["ChatLogListEntities"].Rows.Count == 0
                && ds.Tables.Contains("CacheChatList") && ds.Tables["CacheChatList"].Rows.Count == 0))
            {
                this.RecordCount = 0;
                this.LV_ChatHistory.DataContext = null;
                // Shows zero of zero pages without going through BindPageInfo, so CurrentPage
                // keeps its value.
                this.Lb_PageCount.Content = string.Format(monitorMaingrid.GetDynamicString("M_PageFormat"), 0, 0);
                return;
            }

            this.RecordCount = count;

            DataTable tmp_CacheChatList;
            DataTable tmp_ChatLogList;
            // The combined table uses the column names of the cached list; columns added by name
            // only are string columns, so dates are stored as text and parsed back with
            // DateTime.Parse by SetChatSession.
            DataTable combineTbl = new DataTable("CombineTable");
            combineTbl.Columns.Add("ChatSessionId");
            combineTbl.Columns.Add("CreateTime");
            combineTbl.Columns.Add("ChatId");
            combineTbl.Columns.Add("VisitorName");
            combineTbl.Columns.Add("VisitorEmail");
            combineTbl.Columns.Add("VisitorIP");
            combineTbl.Columns.Add("ServiceName");
            combineTbl.Columns.Add("EndTime");
            combineTbl.Columns.Add("UserId");

            // Rows of the cached list come first, in their original order.
            if (ds != null && ds.Tables.Count > 0 && ds.Tables.Contains("CacheChatList") && ds.Tables["CacheChatList"].Rows.Count > 0)
            {
                tmp_CacheChatList = ds.Tables["CacheChatList"];
                for (int i = 0; i <= tmp_CacheChatList.Rows.Count - 1; i++)
                {
                    DataRow newrow = combineTbl.NewRow();
                    newrow.ItemArray = new object[] { tmp_CacheChatList.Rows[i]["ChatSessionId"], tmp_CacheChatList.Rows[i]["CreateTime"], tmp_CacheChatList.Rows[i]["ChatId"],
                                                      tmp_CacheChatList.Rows[i]["VisitorName"], tmp_CacheChatList.Rows[i]["VisitorEmail"], tmp_CacheChatList.Rows[i]["VisitorIP"],
                                                      tmp_CacheChatList.Rows[i]["ServiceName"], tmp_CacheChatList.Rows[i]["EndTime"], tmp_CacheChatList.Rows[i]["UserId"]};
                    combineTbl.Rows.Add(newrow);
                }
            }

            // The log list columns are renamed in place to the combined names; because this
            // mutates the DataSet, possibly one kept in a cache, each rename is guarded so a
            // second bind of the same set skips names already changed.
            if (ds != null && ds.Tables.Count > 0 && ds.Tables.Contains("ChatLogListEntities") && ds.Tables["ChatLogListEntities"].Rows.Count > 0)
            {
                if (ds.Tables["ChatLogListEntities"].Columns.Contains("SessionId"))
                {
                    ds.Tables["ChatLogListEntities"].Columns["SessionId"].ColumnName = "ChatSessionId";
                }

                if (ds.Tables["ChatLogListEntities"].Columns.Contains("StartTime"))
                {
                    ds.Tables["ChatLogListEntities"].Columns["StartTime"].ColumnName = "CreateTime";
                }

                if (ds.Tables["ChatLogListEntities"].Columns.Contains("ChatTime"))
                {
                    ds.Tables["ChatLogListEntities"].Columns["ChatTime"].ColumnName = "EndTime";
                }

                if (ds.Tables["ChatLogListEntities"].Columns.Contains("Email"))
                {
                    ds.Tables["ChatLogListEntities"].Columns["Email"].ColumnName = "VisitorEmail";
                }

                if (ds.Tables["ChatLogListEntities"].Columns.Contains("VisitorIp"))
                {
                    ds.Tables["ChatLogListEntities"].Columns["VisitorIp"].ColumnName = "VisitorIP";
                }

                tmp_ChatLogList = ds.Tables["ChatLogListEntities"];
                // Log rows are appended last to first, so rows A, B, C end up after the cached
                // rows as C, B, A.
                for (int i = tmp_ChatLogList.Rows.Count - 1; i >= 0; i--)
                {
                    DataRow newrow = combineTbl.NewRow();
                    newrow.ItemArray = new object[] { tmp_ChatLogList.Rows[i]["ChatSessionId"], tmp_ChatLogList.Rows[i]["CreateTime"], tmp_ChatLogList.Rows[i]["ChatId"],
                                                      tmp_ChatLogList.Rows[i]["VisitorName"], tmp_ChatLogList.Rows[i]["VisitorEmail"], tmp_ChatLogList.Rows[i]["VisitorIP"],
                                                      tmp_ChatLogList.Rows[i]["ServiceName"], tmp_ChatLogList.Rows[i]["EndTime"], tmp_ChatLogList.Rows[i]["UserId"]};
                    combineTbl.Rows.Add(newrow);
                }
            }

            // The shared DataSet always ends up holding only the new combined table as Tables[0],
            // which GetDataById searches by ChatSessionId.
            if (LCUser.MonitorChatHistoryDataSet == null)
            {
                LCUser.MonitorChatHistoryDataSet = new DataSet();
                LCUser.MonitorChatHistoryDataSet.Tables.Add(combineTbl);
            }
            else
            {
                LCUser.MonitorChatHistoryDataSet.Tables.Clear();
                LCUser.MonitorChatHistoryDataSet.Tables.Add(combineTbl);
            }

            try
            {
                // Binding through DefaultView lets the ListView items be DataRowView objects,
                // which GetCurrentId reads.
                LV_ChatHistory.DataContext = combineTbl.DefaultView;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            LV_ChatHistory.UpdateLayout();
            // Refresh regenerates the item containers so GetCurrentId can find them by index.
            this.LV_ChatHistory.Items.Refresh();

            // reset the chatlog text part to null
            ClearChatLogInfo();

            // Recomputes PageCount from the RecordCount set above and updates the pager labels and
            // buttons.
            BindPageInfo();

            if (LV_ChatHistory.Items.Count > 0)
            {
                LV_ChatHistory.ScrollIntoView(this.LV_ChatHistory.Items[0]);
            }
        }

        #endregion Search Part

        /// <summary>
        /// 刷新数据记录
        /// </summary>
        private void Refresh_ChatLogData()
        {
            // Rerenders the cached log, for example after a language switch changed the role names
            // and time format.
            if (cache_ChatLogData != null)
            {
                BindChatLogData(cache_ChatLogData);
            }
        }

        /// <summary>
        /// 绑定聊天记录
        /// </summary>
        /// <param name="entites"></param>
        /// <returns></returns>
        public void BindChatLogData(DataSet entites)
        {
            // Caches the set for refresh and re-enables the control that GetChatLogList disabled
            // before loading.
            this.cache_ChatLogData = entites;

            IsEnabled = true;

            this.ChatLogBox.RichTextBox.Document.Blocks.Clear();
            // The log always starts with one line break, even when there is nothing to show.
            this.ChatLogBox.RichTextBox.AppendText("\r\n");

            if (entites == null || entites.Tables.Count == 0 || entites.Tables[0].Rows.Count == 0)
            {
                return;
            }

            string content;
            DateTime chattime;
            DataRow[] MyDataRows;
            // Sorted by SendTime ascending, whatever order the service returned the rows in.
            MyDataRows = entites.Tables[0].Select("", "SendTime asc");
            foreach (DataRow MyRow in MyDataRows)
            {
                string id = MyRow["LogId"].ToString();
                chattime = Convert.ToDateTime(MyRow["SendTime"]);
                content = MyRow["Content"].ToString();

                // HTML line breaks become real newlines here; TranslateHTMLTag later turns them
                // back into <br> for the HTML conversion.
                content = content.Replace("<br/>", "\r\n");
                content = content.Replace("<br />", "\r\n");
                content = content.Replace("<br>", "\r\n");

                // Content starting with this literal text is replaced by a localized notice,
                // prefixed with "0" so it goes down the plain message branch.
                if (content.Trim().StartsWith("0&nbsp;KeyWord&nbsp;like&nbsp;/%") || content.Trim().StartsWith("0 KeyWord like /%"))
                {
                    content = "0" + GetDynamicString("Message_Knowledges_More");
                }

                // Lowercased so the one-letter role codes used by WriteMessage and GetUserType
                // match regardless of case.
                string userName = MyRow["Sender"].ToString().ToLower();

                // The first character is the message kind and the rest is the payload: "0hello"
                // writes "hello" as a normal message, '2' ignores the payload and writes a
                // localized nudge line naming the sender's role, and unknown codes write the
                // payload in SystemMessageColor when there is one.
                switch (content[0])
                {
                    case '0':   // Message
                        this.WriteMessage(userName, content.Substring(1), chattime);
                        break;
                    case '2':   // Secret message
                        this.WriteSystemMessage(Colors.Gray, string.Format(GetDynamicString("M_SendNudgeWithName"), GetUserType(userName)), chattime);
                        break;
                    case '3':   // System message
                        this.WriteSystemMessage(Colors.Red, content.Substring(1), chattime);
                        break;
                    case '9':   // Operation message
                        this.WriteOperationMessage(GetUserType(userName), content.Substring(1), chattime);
                        break;
                    case 'F':
                        WriteFileLinkMessage(content.Substring(1), GetUserType(userName), chattime);
                        break;
                    default:
                        if (content.Length > 1)
                        {
                            this.WriteSystemMessage(SystemMessageColor, content.Substring(1), chattime);
                        }
                        break;
                }

                // Each rendered message is followed by a line break.
                this.ChatLogBox.RichTextBox.AppendText("\r\n");
            }

            // Scrolls to the start of the log after rendering.
            this.ChatLogBox.m_RTB.ScrollToHome();
        }

        /// <summary>
        /// Reads the selected row from the shared history DataSet, caches it for
        /// Refresh_CurrentChat and fills the header labels from it.
        /// </summary>
        private void SetChatSession()
        {
            DataRow myrow = GetCurrentData();

            this.cache_CurrentChatData = myrow;
            if (myrow != null)
            {
                this.LB_ServiceId.Content = Convert.ToString(myrow["UserId"]);
                this.LB_ServiceName.Content = LCUser.GetLanguageStringForRead(Convert.ToString(myrow["ServiceName"]));
                DateTime dt = DateTime.Parse(myrow["CreateTime"].ToString());
                this.LB_StartTime.Content = dt.ToString(GetDynamicString("Message_SendTime_Format"));
                // Hours are not wrapped at 24: 1 day, 2 hours, 5 minutes and 9 seconds gives
                // TotalHours 26.08, cast to 26, shown as "26:05:09".
                TimeSpan duration = DateTime.Parse(myrow["EndTime"].ToString()) - DateTime.Parse(myrow["CreateTime"].ToString());
                this.LB_Duration.Content = ((long)duration.TotalHours).ToString("00") + ":" + duration.Minutes.ToString("00") + ":" + duration.Seconds.ToString("00");
            }
        }

        /// <summary>
        /// Same label logic as SetChatSession, but fed from the cached row, so it needs no list
        /// selection.
        /// </summary>
        private void Refresh_CurrentChat()
        {
            if (cache_CurrentChatData != null)
            {
                this.LB_ServiceId.Content = Convert.ToString(cache_CurrentChatData["UserId"]);
                this.LB_ServiceName.Content = LCUser.GetLanguageStringForRead(Convert.ToString(cache_CurrentChatData["ServiceName"]));
                DateTime dt = DateTime.Parse(cache_CurrentChatData["CreateTime"].ToString());
                this.LB_StartTime.Content = dt.ToString(GetDynamicString("Message_SendTime_Format"));
                TimeSpan duration = DateTime.Parse(cache_CurrentChatData["EndTime"].ToString()) - DateTime.Parse(cache_CurrentChatData["CreateTime"].ToString());
                this.LB_Duration.Content = ((long)duration.TotalHours).ToString("00") + ":" + duration.Minutes.ToString("00") + ":" + duration.Seconds.ToString("00");
            }
        }

        /// <summary>
        /// 查询聊天记录
        /// </summary>
        private void SearchChatLog()
        {
            // Builds the query from the UI or from the stored state and hands it to
            // GetChatHistory; any exception is swallowed, leaving the list as it was.
            try
            {
                ClearChatLogInfo();

                DateTime begindate, enddate, frombegindate, frombackdate, todate;
                Nullable<DateTime> tmpFrom, tmpTo;
                // In search mode a keyword requires a valid condition; without a keyword,
                // SearchColumn and SearchValue stay empty and only the date range applies.
                todate = DateTime.Now.Date;
                if (IsSearch)
                {
                    #region 查询条件

                    isPrecise = false;
                    // Reset first so a cleared keyword box does not keep filtering by the previous
                    // value.
                    SearchColumn = SearchValue = "";

                    if (Tb_KeyWord.Text.Trim() != string.Empty)
                    {
                        // Text with invalid characters stops the search with a warning and focuses
                        // the keyword box.
                        if (CommonClass.ContainInvalidText(Tb_KeyWord.Text))
                        {
                            this.monitorMaingrid.ShowAlertBox(this.monitorMaingrid.GetDynamicString("ExceptionTitle_ContainInvalidText"), this.monitorMaingrid.GetDynamicString("ExceptionDescription_ContainInvalidText"), AlertType.Warning);
                            this.Tb_KeyWord.Focus();
                            return;
                        }

                        // Indexes follow getSearchConditionId; only the user id condition asks for
                        // an exact match.
                        switch (Cb_SearchCondition.SelectedIndex)
                        {
                            case 0:
                                isPrecise = false;
                                SearchColumn = "username";
                                SearchValue = CommonClass.TrimSpecialChar(Tb_KeyWord.Text.Trim());
                                break;
                            case 1:
                                isPrecise = true;
                                SearchColumn = "userid";
                                SearchValue = CommonClass.TrimSpecialChar(Tb_KeyWord.Text.Trim());
                                break;
                            case 2:
                                isPrecise = false;
                                SearchColumn = "visitorname";
                                SearchValue = CommonClass.TrimSpecialChar(Tb_KeyWord.Text.Trim());
                                break;
                            case 3:
                                isPrecise = false;
                                SearchColumn = "visitorip";
                                SearchValue = CommonClass.TrimSpecialChar(Tb_KeyWord.Text.Trim());
                                break;
                            case 4:
                                isPrecise = false;
                                SearchColumn = "email";
                                SearchValue = CommonClass.TrimSpecialChar(Tb_KeyWord.Text.Trim());
                                break;
                            case 5://chatid
                                isPrecise = false;
                                SearchColumn = "chatid";
                                SearchValue = CommonClass.TrimSpecialChar(Tb_KeyWord.Text.Trim());
                                break;
                        }
                    }

                    frombegindate = System.DateTime.Now;
                    frombackdate = System.DateTime.Now;
                    tmpFrom = this.DP_From.SelectedDateTime;
                    // An empty From picker means DateTime.MinValue.Date and an empty To picker
                    // DateTime.MaxValue.Date, so either side can be left open.
                    frombegindate = !tmpFrom.HasValue ? DateTime.MinValue.Date : tmpFrom.Value;
                    tmpTo = this.DP_To.SelectedDateTime;
                    frombackdate = !tmpTo.HasValue ? DateTime.MaxValue.Date : tmpTo.Value;

                    // A start later than the end stops the search with a warning, before any
                    // request is made.
                    if (frombegindate > frombackdate)
                    {
                        this.monitorMaingrid.ShowAlertBox(this.monitorMaingrid.GetDynamicString("A_History_DateError"), this.monitorMaingrid.GetDynamicString("A_History_DateErrorInfo"), AlertType.Warning);
                        return;
                    }

                    begindate = frombegindate;
                    enddate = frombackdate;
                    #endregion
                }
                else
                {
                    // Without the search panel: a known SearchValue, from a tree click or an
                    // export request, searches from 1900 through 2199; otherwise everything up to
                    // the end of today.
                    isPrecise = true;
                    if (!string.IsNullOrEmpty(SearchValue))
                    {// 如果是从点击“对方”导出
                        begindate = new DateTime(1900, 1, 1, 0, 0, 0);
                        enddate = new DateTime(2199, 12, 31, 23, 59, 59);
                    }
                    else
                    {
                        todate = System.DateTime.Now;
                        begindate = DateTime.MinValue.Date;
                        enddate = new DateTime(todate.Year, todate.Month, todate.Day, 23, 59, 59);
                    }
                }

                // Sends the page request; the result is bound synchronously before this method
                // returns.
                GetChatHistory(SearchColumn, SearchValue, begindate, enddate, PageSize, CurrentPage, isPrecise);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 获取历史记录
        /// </summary>
        /// <param name="searchcolumn"></param>
        /// <param name="searchvalue"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="isPrecise"></param>
        public void GetChatHistory(string searchcolumn, string searchvalue, DateTime start, DateTime end, int pageSize, int currentPage, bool isPrecise)
        {
            // Builds the cache key from all query parts, with dates reduced to yyyyMMdd and the
            // flag as text, e.g. "userid_abc_{start}_{end}_10_2_True", so queries that differ only
            // in the time of day share a key.
            string key_history = string.Format("{0}_{1}_{2}_{3}_{4}_{5}_{6}", searchcolumn.ToLower(), searchvalue.ToLower(), start.ToString("yyyyMMdd"), end.ToString("yyyyMMdd"), pageSize, currentPage, isPrecise);

            // On a hit, the stored DataSet is rebound with its stored record count and no service
            // call is made.
            if (chathistoryData.ContainsKey(key_history))
            {
                int recordedData_cnt = 0;
                if (chathistorycountData.ContainsKey(key_history))
                {
                    recordedData_cnt = this.chathistorycountData[key_history];
                }

                DataSet recordedData = chathistoryData[key_history];

                BindChatSessionData(recordedData, recordedData_cnt);
                return;
            }
            // On a miss the service is queried; LC_GetHistory binds the result itself.
            LC_GetHistory(searchcolumn, searchvalue, start, end, isPrecise, pageSize, currentPage);
        }

        /// <summary>
        /// 获取某在线客服的所有聊天历史
        /// </summary>
        /// <param name="item"></param>
        private void GetChatHistory(TreeViewItem item)
        {
            // Only agent items ("Service_" prefix) start a search: it looks up that agent's
            // history by exact user id in non-search mode, starting from page 1.
            string header_s = item.Header.ToString();
            if (item.Name.StartsWith("Service_"))
            {
                //在线服务Id
                DataRow myrow = (DataRow)item.Tag;
                LB_ServiceId.Content = header_s;
                SearchColumn = "userid";
                SearchValue = myrow["UserId"].ToString();
                IsSearch = false;
                CurrentPage = 1;
                SearchChatLog();
            }
        }

        /// <summary>
        /// Disables the control while loading; BindChatLogData re-enables it, and LC_GetChatLogData
        /// re-enables it when the call throws.
        /// </summary>
        private void GetChatLogList(Guid chatsessionid)
        {
            IsEnabled = false;

            if (ChatLogData.ContainsKey(chatsessionid))
            {
                BindChatLogData(ChatLogData[chatsessionid]);
                return;
            }

            LC_GetChatLogData(chatsessionid);
        }

        /// <summary>
        /// 获得当前记录的Id
        /// </summary>
        /// <returns>返回Guid类型的ChatSessionId</returns>
        private Guid GetCurrentId()
        {
            // Reads the ChatSessionId of the selected row through its generated container; returns
            // Guid.Empty when nothing is selected, no container exists for the index or the value
            // cannot be parsed as a Guid, and logs other errors.
            try
            {
                int index = LV_ChatHistory.SelectedIndex;
                if (index > -1)
                {
                    ListViewItem m_ListViewItem = LV_ChatHistory.ItemContainerGenerator.ContainerFromIndex(index) as ListViewItem;
                    if (m_ListViewItem != null)
                    {
                        DataRowView rowView = m_ListViewItem.Content as DataRowView;

                        Guid result = new Guid();
                        try
                        {
                            if (rowView["ChatSessionId"] != null)
                            {
                                result = new Guid(rowView["ChatSessionId"].ToString());
                                return result;
                            }
                            else
                            {
                                return Guid.Empty;
                            }
                        }
                        catch (Exception)
                        {
                            return Guid.Empty;
                        }
                    }
                }
                else
                {
                    return Guid.Empty;
                }
            }
            catch (Exception e)
            {
                UserErrorLog.Log(e, "MonitorChatHistory");

            }

            return Guid.Empty;
        }

        /// <summary>
        /// 获取当前记录的Row
        /// </summary>
        /// <returns>DataRow类型</returns>
        private DataRow GetCurrentData()
        {
            // Maps the current selection to its row in the shared history DataSet, or null.
            return GetDataById(GetCurrentId());
        }

        /// <summary>
        /// 获取当前记录的Row
        /// </summary>
        /// <returns>DataRow类型</returns>
        private DataRow GetDataById(Guid id)
        {
            // Guid.Empty is the no-selection marker from GetCurrentId, so it returns no row.
            if (id == Guid.Empty)
            {
                return null;
            }

            if (LCUser.MonitorChatHistoryDataSet != null && LCUser.MonitorChatHistoryDataSet.Tables.Count > 0 && LCUser.MonitorChatHistoryDataSet.Tables[0].Rows.Count > 0)
            {
                // The id is matched as text because the combined table stores ChatSessionId as a
                // string column.
                DataRow[] rows = LCUser.MonitorChatHistoryDataSet.Tables[0].Select("ChatSessionId='" + id.ToString() + "'");
                if (rows != null && rows.Length > 0)
                {
                    return rows[0];
                }
            }

            return null;
        }

        /// <summary>
        /// 获取人员类型
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private string GetUserType(string s)
        {
            // Maps the one-letter sender codes m, s, v, a and r to localized role names; any other
            // code gets the unknown role text.
            switch (s.ToLower())
            {
                case "m":
                    return monitorMaingrid.GetDynamicString("Role_Monitor");
                case "s":
                    return monitorMaingrid.GetDynamicString("Role_Service");
                case "v":
                    return monitorMaingrid.GetDynamicString("Role_Visitor");
                case "a":
                    return monitorMaingrid.GetDynamicString("Role_Administrator");
                case "r":
                    return monitorMaingrid.GetDynamicString("Role_Robot");
            }

            return monitorMaingrid.GetDynamicString("Role_Unkown");
        }

        /// <summary>
        /// 写入操作信息
        /// </summary>
        /// <param name="str"></param>
        /// <param name="time"></param>
        private void WriteOperationMessage(string sender, string str, DateTime sendTime)
        {
            // The operation payload is pipe-separated: field 1 names the operation and field 3
            // usually the nickname, so "x|BreakChat|y|Amy" reports that the sender broke into
            // Amy's chat; unknown operation names leave the text empty, and WriteSystemMessage
            // then writes nothing.
            if (str.Length > 0 && str.IndexOf('|') > -1)
            {
                string[] content = str.Split('|');
                string operateMsg = content[1];
                string nickname = content[3];
                string type = "";
                string tmp_return = "";

                switch (operateMsg)
                {
                    case "AddToBlackList":// 将访客加入黑名单
                        tmp_return = String.Format(monitorMaingrid.GetDynamicString("M_ChatEndByAddBlacklist"), sender, nickname);
                        break;
                    case "LogoutService":// 客服退出
                        tmp_return = String.Format(monitorMaingrid.GetDynamicString("M_MonitorExitService"), nickname);
                        break;
                    case "DisableService":// 挂起客服
                        tmp_return = String.Format(monitorMaingrid.GetDynamicString("M_MonitorDisableService"), sender, nickname);
                        break;
                    case "BreakChat":// 插话
                        tmp_return = String.Format(monitorMaingrid.GetDynamicString("M_ChatEndByMonitorBreak"), sender, nickname);
                        break;
                    case "ServiceLogout":// 挂断插话会话
                        tmp_return = string.Format(monitorMaingrid.GetDynamicString("M_ChatEndByServiceExit"), nickname);
                        break;
                    case "VisitorLogout":// 挂断会话
                        tmp_return = monitorMaingrid.GetDynamicString("M_ChatEndByVisitorExit");
                        break;
                    case "RejectTransfer":// 拒绝转接会话
                        type = content[4];
                        tmp_return = string.Format(monitorMaingrid.GetDynamicString("M_RejectTransferFromSB"), sender, nickname, sender, type);
                        break;

                    case "AcceptTransfer":// 接受转接会话
                        // For accepted transfers fields 3 and 4 are read the other way round:
                        // field 3 is the type and field 4 the nickname.
                        type = content[3];
                        nickname = content[4];
                        tmp_return = string.Format(monitorMaingrid.GetDynamicString("M_AcceptTransferFromSB"), sender, nickname, sender, type);
                        break;
                    case "TransferChat":// 转接会话
                        type = content[4];
                        tmp_return = string.Format(monitorMaingrid.GetDynamicString("M_TransferToSB"), sender, nickname, sender, type);
                        break;
                }
                this.WriteSystemMessage(Colors.Red, tmp_return, sendTime);
            }
            else
            {
                // Without a pipe, the text from its second character on is written in red, and
                // only when it is longer than one character.
                if (str.Length > 1)
                {
                    this.WriteSystemMessage(Colors.Red, str.Substring(1), sendTime);
                }
            }
        }

        /// <summary>
        /// Splits the payload at the first slash only, so "7/a/b.txt" gives FileId "7" and FileName
        /// "a/b.txt"; without a slash the whole payload is the id and the name is empty.
        /// </summary>
        private void WriteFileLinkMessage(string content, string SenderName, DateTime sendTime)
        {
            string FileId = "";
            string FileName = "";
            if (content.Contains("/"))
            {
                try
                {
                    string[] parameter = content.Split(new char[] { '/' }, 2, StringSplitOptions.None);
                    FileId = parameter[0];
                    FileName = parameter[1];
                }
                catch
                {
                    FileId = content;
                    FileName = "";
                }
            }
            else
            {
                FileId = content;
                FileName = "";
            }

            String webUrl = LCUser.WebRoot;
            // A slash is added when missing so the page name does not run into the last path
            // segment of WebRoot.
            if (!webUrl.EndsWith("/"))
            {
                webUrl += "/";
            }

            // Both values are escaped so slashes, spaces or ampersands in a file name cannot break
            // the query string.
            string url = webUrl + @"GetFile.aspx?FileId=" + Uri.EscapeDataString(FileId) + "&FileName=" + Uri.EscapeDataString(FileName);

            // The full URL serves as both the visible link text and the target, after a localized
            // line that carries the send time.
            this.WriteFileLink(string.Format(monitorMaingrid.GetDynamicString("M_SendFileAndLink"), sendTime.ToString(GetDynamicString("Message_SendTime_Format"))), url, url);
        }

        /// <summary>
        /// Adds one paragraph holding optional blue text followed by a blue hyperlink; a malformed
        /// URL makes new Uri throw, which ends in an error alert instead of a broken link.
        /// </summary>
        private void WriteFileLink(string text, string linkText, string url)
        {
            try
            {
                Paragraph para = new Paragraph();
                if (!string.IsNullOrEmpty(text))
                {
                    Run runMessage = new Run(text);
                    runMessage.Foreground = new SolidColorBrush(Colors.Blue);
                    para.Inlines.Add(runMessage);
                }

                Hyperlink hyperLink = new Hyperlink(new Run(linkText));

                hyperLink.NavigateUri = new Uri(url);
                // The click handler opens the link through OpenLink.
                hyperLink.MouseLeftButtonDown += new MouseButtonEventHandler(fileTextLink_MouseLeftButtonDown);
                hyperLink.Cursor = Cursors.Hand;
                hyperLink.Foreground = new SolidColorBrush(Colors.Blue);

                para.Inlines.Add(hyperLink);
                this.ChatLogBox.m_RTB.Document.Blocks.Add(para);
                this.ChatLogBox.m_RTB.AppendText("\r\n\r\n");
            }
            catch (Exception ex)
            {
                monitorMaingrid.ShowAlertBox("LCMonitorHistory", "WriteFileLink", monitorMaingrid.GetDynamicString("ExceptionTitle_Default"), monitorMaingrid.GetDynamicString("ExceptionDescription_Default"), ex, AlertType.Error);
            }
        }

        /// <summary>
        /// Reads the URL back from the clicked hyperlink's NavigateUri.
        /// </summary>
        private void fileTextLink_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Hyperlink link = sender as Hyperlink;
            if (link != null)
            {
                OpenLink(link.NavigateUri.ToString());
            }
        }

        private void OpenLink(string url)
        {
            try
            {
                // The URL is passed to Internet Explorer as one quoted argument; quotes inside it
                // are percent-encoded so the argument cannot end early, e.g. a"b becomes a%22b.
                Process.Start("Iexplore.exe", "\"" + url.Replace("\"", "%22") + "\"");
            }
            catch (Exception e)
            {
                System.Windows.MessageBox.Show(e.Message);
            }
        }
        /// <summary>
        /// 写入系统消息
        /// </summary>
        /// <param name="color"></param>
        /// <param name="str"></param>
        /// <param name="time"></param>
        private void WriteSystemMessage(Color color, string str, DateTime sendTime)
        {
            // Appends the text with its formatted time into the last paragraph and recolors that
            // whole paragraph; the line breaks that follow start new paragraphs so the next write
            // is not colored. Empty text writes nothing.
            if (str.Length > 0)
            {
                this.ChatLogBox.m_RTB.AppendText(str + " [" + sendTime.ToString(GetDynamicString("Message_SendTime_Format")) + "]");
                this.ChatLogBox.m_RTB.Document.Blocks.LastBlock.Foreground = new SolidColorBrush(color);
                this.ChatLogBox.m_RTB.AppendText("\r\n\r\n");
            }
        }

        /// <summary>
        /// 显示消息
        /// </summary>
        /// <param name="usertype">消息来自谁</param>
        /// <param name="content">消息内容</param>
        /// <param name="time">时间</param>
        public void WriteMessage(string usertype, string content, DateTime sendTime)
        {
            // Normalizes the message for the rich text box and then dispatches by the sender code;
            // only s, v, m and r are rendered, and any other code writes nothing.
            content = MessageConverter.TransferMessageForRTB(content);
            content = this.TranslateHTMLTag(content);
            content = this.RestoreInputHTMLTag(content);//Restore the tags entered by input part
            switch (usertype)
            {
                case "s":   // service send the message
                    this.WriteServiceMessage(monitorMaingrid.GetDynamicString("Role_Service"), content, sendTime);
                    break;
                case "v":
                    this.WriteVisitorMessage(monitorMaingrid.GetDynamicString("Role_Visitor"), content, sendTime);
                    break;
                case "m":
                    this.WriteMonitorMessage(monitorMaingrid.GetDynamicString("Role_Monitor"), content, sendTime);
                    break;
                case "r":
                    try
                    {
                        // Robot messages are reduced to plain text: wrapped in a span, converted,
                        // stripped of all tags and with double newlines collapsed, e.g.
                        // "<b>Hi</b>" becomes "Hi"; if any step throws, the content is kept as it
                        // was.
                        string text = HtmlFromXamlConverter.ConvertXamlToString(@"<span>" + content + "</span>");

                        text = System.Text.RegularExpressions.Regex.Replace(text, @"<[^>]+>", string.Empty, System.Text.RegularExpressions.RegexOptions.IgnoreCase);

                        text = text.Replace("\n\n", "\n");

                        content = text;
                    }
                    catch
                    { }

                    // Robot text is written with the service title and body colors under the robot
                    // role name.
                    this.WriteServiceMessage(monitorMaingrid.GetDynamicString("Role_Robot"), content, sendTime);
                    break;
            }
        }

        /// <summary>
        /// 显示服务人员标题
        /// </summary>
        /// <param name="box"></param>
        /// <param name="sender"></param>
        /// <param name="dt"></param>
        private void WriteServiceTitle(RichEditor box, string sender, string dt)
        {
            // Colors the document's current last block and then appends the title into it; every
            // caller passes ChatLogBox as box, so both refer to the same document.
            this.ChatLogBox.m_RTB.Document.Blocks.LastBlock.Foreground = new SolidColorBrush(this.ServiceTitleColor);
            box.m_RTB.AppendText(sender + " [" + dt + "]" + monitorMaingrid.GetDynamicString("M_Says"));
        }

        /// <summary>
        /// 显示访客标题
        /// </summary>
        /// <param name="box"></param>
        /// <param name="sender"></param>
        /// <param name="say"></param>
        /// <param name="br"></param>
        /// <param name="time"></param>
        private void WriteVisitorTitle(RichEditor box, string sender, string say, string br, DateTime time)
        {
            this.ChatLogBox.m_RTB.Document.Blocks.LastBlock.Foreground = new SolidColorBrush(this.VisitorTitleColor);
            // Time uses the localized send time format, the same one the message bodies and system
            // lines use.
            string dt = time.ToString(GetDynamicString("Message_SendTime_Format"));
            box.m_RTB.AppendText(sender + " [" + dt + "]" + monitorMaingrid.GetDynamicString("M_Says"));
        }

        /// <summary>
        /// 显示监控员标题
        /// </summary>
        /// <param name="box"></param>
        /// <param name="sender"></param>
        /// <param name="say"></param>
        /// <param name="br"></param>
        /// <param name="time"></param>
        private void WriteMonitorTitle(RichEditor box, string sender, string say, string br, DateTime time)
        {
            this.ChatLogBox.m_RTB.Document.Blocks.LastBlock.Foreground = new SolidColorBrush(this.MonitorTitleColor);
            string dt = time.ToString(GetDynamicString("Message_SendTime_Format"));
            box.m_RTB.AppendText(sender + " [" + dt + "]" + monitorMaingrid.GetDynamicString("M_Says"));
        }

        /// <summary>
        /// 显示服务人员发言
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="str"></param>
        /// <param name="sendtime"></param>
        public void WriteServiceMessage(string sender, string str, DateTime sendtime)
        {
            // Writes the title, converts the body from HTML into flow blocks and appends them; the
            // visitor and monitor variants below follow the same steps with their own colors.
            string dt = sendtime.ToString(GetDynamicString("Message_SendTime_Format"));
            this.WriteServiceTitle(this.ChatLogBox, sender, dt);

            str = TranslateHTMLTag(str);
            str = RestoreInputHTMLTag(str);
            // Entities are prepared for the HTML converter: "x&nbsp;&lt;y&gt; & z" becomes "x
            // &lt;y&gt; &amp; z", keeping escaped angle brackets as text while raw ampersands are
            // escaped.
            str = str.Replace("&nbsp;", " ");

            str = str.Replace("&", "&amp;");
            str = str.Replace("&amp;lt;", "&lt;");
            str = str.Replace("&amp;gt;", "&gt;");

            FlowDocument result = HtmlToXamlConverter.ConvertHtmlToXaml(str);
            // The converted blocks are copied into an array and added to the log in one call.
            Block[] txt = new Block[result.Blocks.Count];
            result.Blocks.CopyTo(txt, 0);
            this.ChatLogBox.m_RTB.Document.Blocks.AddRange(txt);
            // Only the last converted block gets the body color.
            this.ChatLogBox.m_RTB.Document.Blocks.LastBlock.Foreground = new SolidColorBrush(this.ServiceChatColor);

            // An empty paragraph closes the message; the next title is appended into it, so
            // recoloring the last block there does not change this message's body.
            Run run = new Run("\r\n");
            Paragraph p = new Paragraph(run);
            this.ChatLogBox.m_RTB.Document.Blocks.Add(p);
        }

        /// <summary>
        /// 显示访客发言
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="str"></param>
        /// <param name="sendtime"></param>
        public void WriteVisitorMessage(string sender, string str, DateTime sendtime)
        {
            // The say and line break arguments are passed but the title is built from the sender,
            // the time and the localized "says" text.
            this.WriteVisitorTitle(this.ChatLogBox, sender, monitorMaingrid.GetDynamicString("M_Says"), "\r\n", sendtime);

            str = TranslateHTMLTag(str);
            str = RestoreInputHTMLTag(str);
            str = str.Replace("&nbsp;", " ");

            str = str.Replace("&", "&amp;");
            str = str.Replace("&amp;lt;", "&lt;");
            str = str.Replace("&amp;gt;", "&gt;");

            FlowDocument result = HtmlToXamlConverter.ConvertHtmlToXaml(str);
            Block[] txt = new Block[result.Blocks.Count];
            result.Blocks.CopyTo(txt, 0);
            this.ChatLogBox.m_RTB.Document.Blocks.AddRange(txt);
            this.ChatLogBox.m_RTB.Document.Blocks.LastBlock.Foreground = new SolidColorBrush(this.VisitorChatColor);

            Run run = new Run("\r\n");
            Paragraph p = new Paragraph(run);
            this.ChatLogBox.m_RTB.Document.Blocks.Add(p);
        }

        /// <summary>
        /// 显示监控员发言
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="str"></param>
        /// <param name="sendtime"></param>
        public void WriteMonitorMessage(string sender, string str, DateTime sendtime)
        {
            // Same steps as the visitor message, with the monitor title and body colors.
            this.WriteMonitorTitle(this.ChatLogBox, sender, monitorMaingrid.GetDynamicString("M_Says"), "\r\n", sendtime);

            str = TranslateHTMLTag(str);
            str = RestoreInputHTMLTag(str);
            str = str.Replace("&nbsp;", " ");

            str = str.Replace("&", "&amp;");
            str = str.Replace("&amp;lt;", "&lt;");
            str = str.Replace("&amp;gt;", "&gt;");

            FlowDocument result = HtmlToXamlConverter.ConvertHtmlToXaml(str);
            Block[] txt = new Block[result.Blocks.Count];
            result.Blocks.CopyTo(txt, 0);
            this.ChatLogBox.m_RTB.Document.Blocks.AddRange(txt);
            this.ChatLogBox.m_RTB.Document.Blocks.LastBlock.Foreground = new SolidColorBrush(this.MonitorChatColor);

            Run run = new Run("\r\n");
            Paragraph p = new Paragraph(run);
            this.ChatLogBox.m_RTB.Document.Blocks.Add(p);
        }

        /// <summary>
        /// RichEditor somestr should to decode,the code just like {[(BR)]}.
        /// </summary>
        /// <param name="_htmlstr">{[(BR)]}FAQ content{[(br)]}{[(br /)]}rule.{[(br)]}{[(br)]}FAQ content{[(br /)]}{[(br /)]}rule.</param>
        /// <returns>return html text for decode mail content and show in IE</returns>
        public string RestoreInputHTMLTag(string _htmlstr)
        {
            // Turns escaped input placeholders back into tags, e.g. "{[(br)]}x" becomes "<br>x";
            // matching is case-sensitive, so each spelling has its own pattern.
            string br = @"\{\[\(br\)\]\}";
            string BR = @"\{\[\(BR\)\]\}";
            string br_ = @"\{\[\(br /\)\]\}";
            string BR_ = @"\{\[\(BR /\)\]\}";
            string nbsp = @"\{\[\(nbsp;\)\]\}";

            string temp;
            temp = _htmlstr;
            temp = Regex.Replace(temp, br, "<br>");
            temp = Regex.Replace(temp, BR, "<BR>");
            temp = Regex.Replace(temp, br_, "<br />");
            temp = Regex.Replace(temp, BR_, "<BR />");
            temp = Regex.Replace(temp, nbsp, "&nbsp;");

            return temp;
        }

        /// <summary>
        /// 转换HTML标签
        /// </summary>
        /// <param name="_htmlstr"></param>
        /// <returns></returns>
        private string TranslateHTMLTag(string _htmlstr)
        {
            // The verbatim strings are regex escapes, so the patterns match real CR LF and LF; CR
            // LF is replaced first so it yields one <br>, e.g. "a\r\nb\nc" becomes "a<br>b<br>c".
            string enter = @"\r\n";
            string n = @"\n";

            string temp;
            temp = _htmlstr;

            temp = Regex.Replace(temp, enter, "<br>");
            temp = Regex.Replace(temp, n, "<br>");
            return temp;
        }

        /// <summary>
        /// 转换正则表达式来解析
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private string GetStyledImageExpression(string str)
        {
            // Replaces every img tag whose source ends in digits.png with the digits between face
            // markers, e.g. "<img src='face/12.png' />" becomes "(livechatface)12(/livechatface)".
            MatchCollection matches = Regex.Matches(str, RegexModel_IE, RegexOptions.Multiline | RegexOptions.Compiled
                | RegexOptions.IgnoreCase);
            for (int i = 0; i < matches.Count; i++)
            {
                str = str.Replace(matches[i].Groups[0].Value, "(livechatface)" + matches[i].Groups[1] + "(/livechatface)");
            }

            matches = Regex.Matches(str, RegexModel_FF, RegexOptions.Multiline | RegexOptions.Compiled
                | RegexOptions.IgnoreCase);
            for (int i = 0; i < matches.Count; i++)
            {
                str = str.Replace(matches[i].Groups[0].Value, "(livechatface)" + matches[i].Groups[1] + "(/livechatface)");
            }

            return str;
        }

        /// <summary>
        /// 获得表格的UI元素的列表
        /// </summary>
        private void GetGridUIElement()
        {
            // Fills the shared list with every ContentPresenter inside the list's generated item
            // containers; rows without a generated container are skipped.
            MyTList.Clear();
            for (int ii = 0; ii < LV_ChatHistory.Items.Count; ii++)
            {
                ListViewItem listViewItem = this.LV_ChatHistory.ItemContainerGenerator.ContainerFromIndex(ii) as ListViewItem;
                if (listViewItem != null)
                {
                    GetFrameworkElementByName1<ContentPresenter>(listViewItem, MyTList);
                }
            }
        }

        /// <summary>
        /// 根据名称得到UI元素
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="referenceElement"></param>
        /// <returns></returns>
        private static T GetFrameworkElementByName<T>(FrameworkElement referenceElement) where T : FrameworkElement
        {
            // Depth-first search for the first descendant whose type is exactly T; derived types
            // do not match, and null is returned when nothing matches.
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
        /// 根据类型得到UI元素到一个微调列表中
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="referenceElement"></param>
        /// <param name="TemplateList"></param>
        private static void GetFrameworkElementByName1<T>(FrameworkElement referenceElement, List<FrameworkElement> TemplateList)
                                                                   where T : FrameworkElement
        {
            // Collects every descendant whose type is exactly T, without searching inside a match.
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

        /// <summary>
        /// 查找边框和listviewitem项
        /// </summary>
        /// <param name="elementUnderCursor"></param>
        /// <param name="listVw"></param>
        /// <param name="border"></param>
        /// <param name="lvItem"></param>
        /// <returns></returns>
        private static Boolean FindBorderAndListViewItem(DependencyObject elementUnderCursor, ListView listVw, out Border border, out ListViewItem lvItem)
        {
            // Walks up the visual tree from the element under the cursor to the list view, keeping
            // the first Border named "bdrIdx" and the last ListViewItem passed; true when a list
            // item was found.
            border = null;
            lvItem = null;
            for (DependencyObject obj2 = elementUnderCursor; obj2 != listVw; obj2 = VisualTreeHelper.GetParent(obj2))
            {
                if ((border == null) && (obj2 is Border))
                {
                    border = obj2 as Border;
                    if (border.Name != "bdrIdx")
                        border = null;
                }
                else if (obj2 is ListViewItem)
                {
                    lvItem = obj2 as ListViewItem;
                }
            }
            return lvItem != null;
        }

        private void ClearChatLogInfo()
        {
            // Empties the header labels and the log; the cache_ fields are left as they are.
            this.LB_ServiceId.Content = string.Empty;
            this.LB_ServiceName.Content = string.Empty;
            this.LB_StartTime.Content = string.Empty;
            this.LB_Duration.Content = string.Empty;
            this.ChatLogBox.RichTextBox.Document.Blocks.Clear();
        }

        private void ResetSearch()
        {
            // Clears the search inputs only; the current results stay until the next search.
            Cb_SearchCondition.SelectedIndex = 0;
            DP_From.SelectedDateTime = null;
            DP_To.SelectedDateTime = null;
            Tb_KeyWord.Clear();
        }

        #region LCUserService

        /// <summary>
        /// Creates the client on first use against WebRoot plus the service page; on failure it
        /// alerts and returns null, and the next access tries again.
        /// </summary>
        private LiveChatServiceSoapClient LCService
        {
            get
            {
                if (m_LCService == null)
                {
                    try
                    {
                        m_LCService = new LiveChatServiceSoapClient("LiveChatServiceSoap", new EndpointAddress(LCUser.WebRoot + "LiveChatService.asmx"));
                    }
                    catch (System.Net.WebException ex)
                    {
                        this.monitorMaingrid.ShowAlertBox("LCMonitorHistory", "LCService", monitorMaingrid.GetDynamicString("ExceptionTitle_WebService"), monitorMaingrid.GetDynamicString("ExceptionDescription_WebService"), ex, AlertType.Error);
                    }
                    catch (Exception ex)
                    {
                        this.monitorMaingrid.ShowAlertBox("LCMonitorHistory", "LCService", monitorMaingrid.GetDynamicString("ExceptionTitle_WebService2"), monitorMaingrid.GetDynamicString("ExceptionDescription_WebService2"), ex, AlertType.Error);
                    }
                }

                return m_LCService;
            }
        }

        // 20130521 add 加载历史记录
        private void LC_GetHistory(string rch_column, string rch_value, DateTime rch_start, DateTime rch_end, bool rch_isPrecise, int rch_pagesize, int rch_curpage)
        {
            // Calls the service synchronously; the reply is a serialized DataSet plus the total
            // count through the out parameter, and an empty reply binds as no results with a count
            // of 0. Exceptions are swallowed.
            try
            {
                if (LCService != null)
                {
                    int mytotalCount = 0;
                    string result = LCService.LC_MonitorGetHistory(out mytotalCount, LCUser.AuthCode, LCUser.CompanyId, LCUser.AutoUserId, rch_column, rch_value, rch_start, rch_end, rch_isPrecise, rch_pagesize, rch_curpage);

                    DataSet ds = null;
                    if (result != "")
                    {
                        // Keeps the raw reply string in strXmlPath.
                        strXmlPath = result;
                        ds = Serializer.ConvertToObject(result, typeof(DataSet)) as DataSet;
                    }
                    else
                    {
                        mytotalCount = 0;
                    }

                    BindChatSessionData(ds, mytotalCount);
                }
            }
            catch (Exception ex)
            {
            }
        }

        // 20130521 add 加载历史记录
        private void LC_GetChatLogData(Guid rcld_sessionid)
        {
            try
            {
                if (LCService != null)
                {
                    // Fetches one session's log, stores it under a "chatlog_" key in
                    // chathistoryData and under the session id in ChatLogData, then renders it.
                    string result = LCService.LC_MonitorGetChatLogData(LCUser.AuthCode, LCUser.CompanyId, LCUser.AutoUserId, rcld_sessionid);
                    DataSet ds = null;
                    if (result != "")
                    {
                        ds = Serializer.ConvertToObject(result, typeof(DataSet)) as DataSet;
                        string key_chatlog = "chatlog_" + rcld_sessionid.ToString().ToLower();
                        if (chathistoryData.ContainsKey(key_chatlog))
                        {
                            this.chathistoryData[key_chatlog] = ds;
                        }
                        else
                        {
                            this.chathistoryData.Add(key_chatlog, ds);
                        }
                    }

                    // Stored even when null, so a session with an empty reply is shown as an empty
                    // log later without another call.
                    if (this.ChatLogData.ContainsKey(rcld_sessionid))
                    {
                        this.ChatLogData[rcld_sessionid] = ds;
                    }
                    else
                    {
                        this.ChatLogData.Add(rcld_sessionid, ds);
                    }
                    BindChatLogData(ds);
                }
            }
            catch (Exception ex)
            {
                IsEnabled = true;
                this.monitorMaingrid.ShowAlertBox("LCMonitorHistory", "LC_GetChatLogData", monitorMaingrid.GetDynamicString("ExceptionTitle_WebService"), monitorMaingrid.GetDynamicString("ExceptionDescription_WebService"), ex, AlertType.Error);
            }
        }

        #endregion LCUserService

        #region 分页部分

        /// <summary>
        /// Rounds the page count up: 23 records at 10 per page gives 2 remainder 3, so 3 pages; 0
        /// records gives 0 pages and CurrentPage ends at 1.
        /// </summary>
        private void BindPageInfo()
        {
            if (RecordCount % PageSize == 0)
            {
                PageCount = RecordCount / PageSize;
            }
            else
            {
                PageCount = RecordCount / PageSize + 1;
            }

            if (RecordCount != 0 && PageCount == 0)
            {
                PageCount = 1;
            }
            // Keeps CurrentPage within 1 through PageCount after the record count or page size
            // changed.
            if (CurrentPage > PageCount)
            {
                CurrentPage = PageCount;
            }

            if (CurrentPage <= 0)
            {
                CurrentPage = 1;
            }

            SetPage(CurrentPage);
        }

        /// <summary>
        /// Shows page i of PageCount, then enables First and Prev only past page 1 and Next and
        /// Last only before the last page; page 1 of 3 allows only Next and Last, and 0 pages
        /// disables all four.
        /// </summary>
        private void SetPage(int i)
        {
            Lb_PageCount.Content = string.Format(monitorMaingrid.GetDynamicString("M_PageFormat"), i, PageCount);
            SetChatHistoryPaging(true);
            if (i != 1 && PageCount > 0)
            {
                this.Lb_First.IsEnabled = true;
                this.Lb_First.Cursor = Cursors.Hand;
                this.Lb_Prev.IsEnabled = true;
                this.Lb_Prev.Cursor = Cursors.Hand;
            }
            else
            {
                this.Lb_First.IsEnabled = false;
                this.Lb_First.Cursor = Cursors.None;
                this.Lb_Prev.IsEnabled = false;
                this.Lb_Prev.Cursor = Cursors.None;
            }
            if (i != PageCount && PageCount > 0)
            {
                this.Lb_Next.IsEnabled = true;
                this.Lb_Next.Cursor = Cursors.Hand;
                this.Lb_Last.IsEnabled = true;
                this.Lb_Last.Cursor = Cursors.Hand;
            }
            else
            {
                this.Lb_Next.IsEnabled = false;
                this.Lb_Next.Cursor = Cursors.None;
                this.Lb_Last.IsEnabled = false;
                this.Lb_Last.Cursor = Cursors.None;
            }
        }

        /// <summary>
        /// Sets all four pager buttons at once; SetPage enables them and then narrows them down.
        /// </summary>
        private void SetChatHistoryPaging(bool enable)
        {
            Lb_First.IsEnabled = enable;
            Lb_Prev.IsEnabled = enable;
            Lb_Next.IsEnabled = enable;
            Lb_Last.IsEnabled = enable;
        }

        /// <summary>
        /// Disables paging while the request runs, clamps the page number to 1 through PageCount
        /// and searches with the stored query.
        /// </summary>
        private void ChangeChatHistoryPage(int page)
        {
            SetChatHistoryPaging(false);
            if (page <= 0)
            {
                page = 1;
            }
            if (page > PageCount)
            {
                page = PageCount;
            }

            CurrentPage = page;
            SearchChatLog();
        }

        #endregion 分页部分

        #region UI Event

        private void outlookBar1_Collapsed(object sender, RoutedEventArgs e)
        {
            // Collapsed bar: a 40-pixel column with the search area hidden.
            this.LeftColumn.Width = new GridLength(40);
            this.GD_SearchArea.Width = 0;
        }

        private void outlookBar1_Expanded(object sender, RoutedEventArgs e)
        {
            this.LeftColumn.Width = new GridLength(180);
            this.GD_SearchArea.Width = Double.NaN;
        }

        private void PART_HeaderGripper_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            // After a column resize, any column narrower than 40 pixels except the one headed "ID"
            // is widened back to 40.
            foreach (var item in GV_ChatHistory.Columns)
            {
                if (item.Width <= 40 && item.Header.ToString() != "ID")
                {
                    item.Width = 40;
                }
            }
        }

        private void LeafLabel_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void Lb_First_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Each pager button reruns the stored query for its page through
            // ChangeChatHistoryPage.
            ChangeChatHistoryPage(1);
        }

        private void Lb_Prev_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ChangeChatHistoryPage(CurrentPage - 1);
        }

        private void Lb_Next_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ChangeChatHistoryPage(CurrentPage + 1);
        }

        private void Lb_Last_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ChangeChatHistoryPage(PageCount);
        }

        private void Cb_PageSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxItem ci = (ComboBoxItem)Cb_PageSize.SelectedItem;
            if (ci != null)
            {
                // Page size comes from the item's Tag and resets to page 1; the search is skipped
                // on the first change while IsInit is still true.
                PageSize = int.Parse(ci.Tag.ToString());
                CurrentPage = 1;
                if (!IsInit)
                {
                    SearchChatLog();
                }
                IsInit = false;
            }
        }

        private void TV_AllService_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (sender != null)
            {
                // Only items named with a known prefix go further, and GetChatHistory acts only on
                // agent items.
                TreeViewItem item = (sender as TreeView).SelectedItem as TreeViewItem;
                if (item != null)
                {
                    if (item.Name.StartsWith("Service_") || item.Name.StartsWith("Chat_") || item.Name.StartsWith("Group_"))
                    {
                        GetChatHistory(item);
                    }
                }
            }
        }

        private void LV_ChatHistory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Loads the selected session's log and then fills the header labels from the same row.
            Guid id = GetCurrentId();
            if (id != Guid.Empty)
            {
                GetChatLogList(id);
                SetChatSession();
            }
        }

        private void LV_ChatHistory_Loaded(object sender, RoutedEventArgs e)
        {
            // Collects the row presenters once the list is loaded.
            GetGridUIElement();
        }

        private void LV_ChatHistory_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        private void Btn_Search_Click(object sender, RoutedEventArgs e)
        {
        }

        private void Btn_ReSet_Click(object sender, RoutedEventArgs e)
        {
            // Clears the inputs without running a search.
            ResetSearch();
        }

        #endregion UI Event

        #region 导出对方

        /// <summary>
        /// Fills the search inputs and runs the search in search mode; a missing end date means a
        /// single day, the start day. The search binds synchronously, so the list is already filled
        /// when all rows are selected and the first selected session is loaded.
        /// </summary>
        public void OpenSearch(int searchcolumn, string searchvalue, DateTime start, DateTime end)
        {
            Cb_SearchCondition.SelectedIndex = searchcolumn;
            this.DP_From.SelectedDateTime = new Nullable<DateTime>(start.Date);
            if (end == DateTime.MinValue)
            {
                end = start;
            }
            this.DP_To.SelectedDateTime = new Nullable<DateTime>(end.Date);
            this.Tb_SearchKeyWord1.Text = searchvalue;
            this.Tb_KeyWord.Text = searchvalue;
            this.IsSearch = true;
            this.CurrentPage = 1;
            SearchChatLog();
            LV_ChatHistory.SelectAll();
            if (LV_ChatHistory.SelectedItems.Count > 0)
            {
                Guid id = GetCurrentId();
                if (id != Guid.Empty)
                {
                    GetChatLogList(id);
                    SetChatSession();
                }
            }
        }
        #endregion


        /// <summary>
        /// 转换导出类型
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private int getSearchConditionId(string key)
        {
            // Maps search keys to Cb_SearchCondition indexes in the same order SearchChatLog reads
            // them; unknown keys fall back to 0, the user name condition.
            switch (key)
            {
                case "username":
                    return 0;
                case "userid":
                    return 1;
                case "visitorname":
                    return 2;
                case "visitorip":
                    return 3;
                case "email":
                    return 4;
                case "chatid":
                    return 5;
                default:
                    return 0;
            }
        }

        private void Lb_First_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Pager labels turn blue on hover and black again on leave.
            this.Lb_First.Foreground = Brushes.Blue;
        }

        private void Lb_First_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.Lb_First.Foreground = Brushes.Black;
        }

        private void Lb_Prev_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.Lb_Prev.Foreground = Brushes.Blue;
        }

        private void Lb_Prev_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.Lb_Prev.Foreground = Brushes.Black;
        }

        private void Lb_Next_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.Lb_Next.Foreground = Brushes.Blue;
        }

        private void Lb_Next_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.Lb_Next.Foreground = Brushes.Black;
        }

        private void Lb_Last_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.Lb_Last.Foreground = Brushes.Blue;
        }

        private void Lb_Last_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
        }

        private void Btn_Export_Click(object sender, RoutedEventArgs e)
        {
            Export();
        }

        /// <summary>
        /// 导出
        /// </summary>
        private void Export()
        {
            // Opens the export dialog for the current query; it is available only when the
            // company's ServiceType is 1, and errors end in an alert.
            try
            {
                // the "History Log Export" function is only for the enterprise version
                if (LCUser.CompanyEntity.ServiceType != 1)
                {
                    this.monitorMaingrid.ShowAlertBox(GetDynamicString("Exception_PremiumUserOnly"), GetDynamicString("Exception_PremiumUserOnly_Desc"), AlertType.Warning);
                    return;
                }

                // A new window is built when none exists or the previous one was closed; otherwise
                // the existing one is shown again.
                if (ExportWindow == null || PresentationSource.FromVisual(ExportWindow) == null || PresentationSource.FromVisual(ExportWindow).IsDisposed)
                {
                    DateTime frombegindate, frombackdate;
                    frombegindate = DateTime.Now.Date;
                    frombackdate = DateTime.Now.Date;
                    DateTime beginDate, backDate;
                    if (IsSearch)
                    {
                        frombegindate = !DP_From.SelectedDateTime.HasValue ? DateTime.MinValue.Date : DP_From.SelectedDateTime.Value;
                        frombackdate = !DP_To.SelectedDateTime.HasValue? DateTime.MaxValue.Date : DP_To.SelectedDateTime.Value;

                        beginDate = frombegindate;
                        backDate = frombackdate;
                    }
                    else
                    {
                        // Outside search mode the export is exact and spans 1900 through 2199 when
                        // a value is known, or only today otherwise, unlike SearchChatLog, which
                        // starts at DateTime.MinValue.
                        isPrecise = true;
                        // 当查询条件中包括“用户编号”时，需要将文件导出完整的聊天历史
                        if (SearchValue != "")
                        {
                            beginDate = new DateTime(1900, 1, 1, 0, 0, 0);
                            backDate = new DateTime(2199, 12, 31, 23, 59, 59);
                        }
                        else
                        {
                            DateTime dt = System.DateTime.Now;
                            beginDate = dt.Date;
                            backDate = new DateTime(dt.Year, dt.Month, dt.Day, 23, 59, 59);
                        }
                    }

                    // The window receives the query as it stands now; ShowDialog blocks until it
                    // closes.
                    ExportWindow = new LCMonitorSubWindow(OperationType.MonitorSystemLog, monitorMaingrid, IsSearch, SearchColumn, SearchValue, isPrecise, beginDate, backDate);
                    ExportWindow.MonitorHistory = this;
                    ExportWindow.WindowState = System.Windows.WindowState.Normal;
                    ExportWindow.Height = 400;
                    ExportWindow.Width = 400;
                    ExportWindow.ShowDialog();
                }
                else
                {
                    // A reused window only gets its operation and search mode updated; the stored
                    // query values are not passed again.
                    ExportWindow.Operate = OperationType.MonitorSystemLog;
                    ExportWindow.IsSearch = IsSearch;

                    ExportWindow.WindowState = System.Windows.WindowState.Normal;

                    if (ExportWindow != null && monitorMaingrid.monitorMainWindow != null)
                    {
                        // Centers on the main window, e.g. main Left 100 and Width 1000 with an
                        // export width of 400 gives Left 100 + 300 = 400.
                        ExportWindow.Left = monitorMaingrid.monitorMainWindow.Left + (monitorMaingrid.monitorMainWindow.Width - ExportWindow.ActualWidth) / 2;//通知窗口与主界面一致 
                        if (ExportWindow.Height < monitorMaingrid.monitorMainWindow.Height)
                            ExportWindow.Top = monitorMaingrid.monitorMainWindow.Top + (monitorMaingrid.monitorMainWindow.Height - ExportWindow.Height) / 2;
                        else
                            ExportWindow.Top = monitorMaingrid.monitorMainWindow.Top - (ExportWindow.Height - monitorMaingrid.monitorMainWindow.Height) / 2;
                    }

                    ExportWindow.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                this.monitorMaingrid.ShowAlertBox("LCMonitorHistory.cs", "Export()", monitorMaingrid.GetDynamicString("ExceptionTitle_ExportLog"), "", ex, AlertType.Error);
            }
        }

        private void Btn_Reflesh_Click(object sender, RoutedEventArgs e)
        {
            InitializeData();
        }

        /// <summary>
        /// 重新读取数据
        /// </summary>
        private void InitializeData()
        {
            // Rebuilds the tree listing all agents, online or not.
            BindData(this.TV_AllService, true);
        }

        /// <summary>
        /// 转换下载
        /// </summary>
        /// <param name="issearch"></param>
        /// <param name="column"></param>
        /// <param name="value"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="isprecise"></param>
        public void DownloadChatLog(bool issearch
                                   , string column
                                   , string value
                                   , DateTime start
                                   , DateTime end
                                   , bool isprecise)
        {
            // Select Entity Type
            if (issearch)
            {
                // In search mode the query is rebuilt from the UI, overriding the arguments;
                // unlike SearchChatLog, indexes 3 and 4 also ask for an exact match.
                switch (Cb_SearchCondition.SelectedIndex)
                {
                    case 0:
                        isprecise = false;
                        SearchColumn = "username";
                        SearchValue = CommonClass.TrimSpecialChar(Tb_KeyWord.Text.Trim());
                        break;
                    case 1:
                        isprecise = true;
                        SearchColumn = "userid";
                        SearchValue = CommonClass.TrimSpecialChar(Tb_KeyWord.Text.Trim());
                        break;
                    case 2:
                        isprecise = false;
                        SearchColumn = "visitorname";
                        SearchValue = CommonClass.TrimSpecialChar(Tb_KeyWord.Text.Trim());
                        break;
                    case 3:
                        isprecise = true;
                        SearchColumn = "visitorip";
                        SearchValue = CommonClass.TrimSpecialChar(Tb_KeyWord.Text.Trim());
                        break;
                    case 4:
                        isprecise = true;
                        SearchColumn = "email";
                        SearchValue = CommonClass.TrimSpecialChar(Tb_KeyWord.Text.Trim());
                        break;
                    case 5:
                        isprecise = false;
                        SearchColumn = "chatid";
                        SearchValue = CommonClass.TrimSpecialChar(Tb_KeyWord.Text.Trim());
                        break;
                }
                column = SearchColumn;
                value = SearchValue;
                start = new DateTime(1900, 1, 1, 0, 0, 0);
                end = new DateTime(2199, 12, 31, 23, 59, 59);

                Nullable<DateTime> tmpFrom = this.DP_From.SelectedDateTime;
                // Empty pickers keep the 1900 and 2199 defaults; a start after the end aborts with
                // an alert and focuses the From picker.
                start = !tmpFrom.HasValue ? start : tmpFrom.Value;

                Nullable<DateTime> tmpTo = this.DP_To.SelectedDateTime;
                end = !tmpTo.HasValue ? end : this.DP_To.SelectedDateTime.Value;
                if (start > end)
                {
                    monitorMaingrid.ShowAlertBox(GetDynamicString("A_History_DateError"), GetDynamicString("A_History_DateErrorInfo"), AlertType.Error);
                    this.DP_From.Focus();
                    return;
                }
            }

            // Sends the download request as a message through LCUser.Send rather than through the
            // SOAP service.
            LCUser.Send(MessageClass.GetChatHisitorDownloadMessage(LCUser.CompanyId
                                                                   , LCUser.AutoUserId
                                                                   , column
                                                                   , value
                                                                   , start
                                                                   , end
                                                                   , isprecise
                                                                   , 0
                                                                   , 1));
        }

        private void OS_Export_Click(object sender, RoutedEventArgs e)
        {
        }

        private void OS_Reflesh_Click(object sender, RoutedEventArgs e)
        {
        }

        private void Tbtn_PanelExpand_Checked(object sender, RoutedEventArgs e)
        {
            ExpandLeftPanel();
        }

        private void Tbtn_PanelExpand_Unchecked(object sender, RoutedEventArgs e)
        {
            CollapseLeftPanel();
        }

        #region 窗体显示设置

        // “展开/收起”搜索区域
        private void ExpandLeftPanel()
        {
            // Each element is null-checked, so expanding works even before all named elements are
            // set.
            if (LeftColumn != null)
                this.LeftColumn.Width = new GridLength(180);
            if (sp_left != null)
                sp_left.Visibility = System.Windows.Visibility.Hidden;
            if (this.Btn_Export != null)
                Btn_Export.Visibility = System.Windows.Visibility.Visible;
        }

        private void CollapseLeftPanel()
        {
            // Collapsing narrows the column to 40 pixels, shows sp_left and hides the export
            // button.
            this.LeftColumn.Width = new GridLength(40);
            sp_left.Visibility = System.Windows.Visibility.Visible;
            if (this.Btn_Export != null)
                Btn_Export.Visibility = System.Windows.Visibility.Hidden;
        }

        // “查询/收起”查询条件区域
        private void MI_ShowConditions_Checked(object sender, RoutedEventArgs e)
        {
            // Both Checked and Unchecked toggle by the current row height: below 60 the panel
            // opens to 132 pixels, otherwise it shrinks to 40, so every click flips it whatever
            // the check state is.
            if (Rd_SearchPanelRow.MinHeight < 60)
            {
                ShowHideSearchPanel(true);
            }
            else
            {
                ShowHideSearchPanel(false);
            }
        }

        private void MI_ShowConditions_Unchecked(object sender, RoutedEventArgs e)
        {
            if (Rd_SearchPanelRow.MinHeight < 60)
            {
                ShowHideSearchPanel(true);
            }
            else
            {
                ShowHideSearchPanel(false);
            }
        }

        private void ShowHideSearchPanel(bool show)
        {
            if (show)
            {
                Rd_SearchPanelRow.MaxHeight = 132;
                Rd_SearchPanelRow.MinHeight = 132;
            }
            else
            {
                Rd_SearchPanelRow.MaxHeight = 40;
                Rd_SearchPanelRow.MinHeight = 40;
            }
        }
        #endregion 窗体显示设置

        private void Btn_Export_Click_1(object sender, RoutedEventArgs e)
        {
            Export();
        }

        private void Btn_Refresh_Click(object sender, RoutedEventArgs e)
        {
            InitializeData();
        }

        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Starts a new search: resets to page 1, redraws the pager with zero records, then
            // queries with the current inputs.
            IsSearch = true;
            CurrentPage = 1;
            PageCount = 0;
            RecordCount = 0;
            BindPageInfo();
            SearchChatLog();
            e.Handled = true;
        }

        public string GetDynamicString(string key)
        {
            // All localized strings come from monitorMaingrid, so it must be set before any text
            // is drawn.
            return monitorMaingrid.GetDynamicString(key);
        }

        /// <summary>
        /// 更新日期控件的格式
        /// </summary>
        public void UpdateCalendarLang()
        {
            // Both pickers get the texts for empty state, their buttons, and day and month names
            // in the current language.
            DP_From.UpdateNullTextByLang();
            DP_To.UpdateNullTextByLang();

            DP_From.UpdateButtonTextByLang();
            DP_To.UpdateButtonTextByLang();

            DP_From.UpdateDayAndMonthName();
            DP_To.UpdateDayAndMonthName();
        }
        #endregion PrivateMethods
    }
}
