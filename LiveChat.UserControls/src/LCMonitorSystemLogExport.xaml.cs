/*
 * Lets a monitor user pick groups, service users (rows with RoleId '4') or the current search
 * result, then downloads the matching chat history and writes it as text to a file chosen in a
 * save dialog. Btn_Export_Click sends the request through the parent window's history view and
 * subscribes to UserMessageProcessor.DownloadHistoryEvent. The event's message goes to
 * MyTask.DownLoad on a pool thread, and the URL it returns is fetched by DownFile into an XML file
 * beside the executable. UseTrheadExport then starts an export thread, which hands deserialization
 * and writing back to the dispatcher, plus a monitor thread that polls isCompleted and closes the
 * window when it turns true. ChoosePath must run before exporting, since it creates the dialog
 * whose OpenFile the exporters call and sets ExportFlag.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.Remoting.Messaging;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using LiveChat.CustomControls;
using LiveChat.Entities;
using Microsoft.Win32;

namespace LiveChat.UserControls
{
    public partial class LCMonitorSystemLogExport : UserControl
    {
        private static int maxProcess = 100;
        public string SearchColumn = "";
        public string SearchValue = "";
        public DateTime startTime = DateTime.MinValue;
        public DateTime endTime = DateTime.MaxValue;
        /// <summary>
        /// Holds the save dialog's FilterIndex once ChoosePath succeeds. The exporters put a comma
        /// between the bracketed send time and the message text when it is 1, and a tab otherwise.
        /// FilterIndex counts from 1, so picking the first filter entry gives commas and any later
        /// entry gives tabs.
        /// </summary>
        private int ExportFlag = 1;
        public LCMonitorMainGrid monitorMainGrid;
        public LCMonitorSubWindow myParentwindow;
        private List<object> userlist;
        public bool isSearch;
        public bool isPrecise;
        /// <summary>
        /// Set to true in the finally blocks of the export methods, so it becomes true on success,
        /// on an empty result and on an exception alike. MonitorExport waits on this flag before it
        /// re-enables the controls and closes the parent window.
        /// </summary>
        private bool isCompleted;
        public string strurl = "";
        public string strXml = "";
        /// <summary>
        /// Created anew by each ChoosePath call and null until then. The export methods call its
        /// OpenFile, which creates or overwrites the file at the chosen path, so a path must be
        /// picked before Export runs.
        /// </summary>
        private SaveFileDialog sfdExportToPath;
        /// <summary>
        /// Local path of the downloaded chat-log XML, built in the constructor. DownFile writes it
        /// and Export deserializes it into a DataSet, so both steps must agree on this one path.
        /// </summary>
        private string SystemLog_FileName = "";
        public bool IsSearch = true;
        public DataTable MyGroupData;
        public DataTable MyUserData;
        /// <summary>
        /// Rows for the left list box, with "text" for display and "value" as the id. Add, AddAll,
        /// Remove and Btn_UnselectAll move rows between this table and itemSelectlist by copying
        /// ItemArray, so both tables must keep the same two-column layout from GetItemDataTable.
        /// </summary>
        private DataTable itemUnSelectlist;
        /// <summary>
        /// Rows for the right list box. Its "value" column is what the exporters read: group ids in
        /// group mode and AutoUserId values in user mode, each parsed with Convert.ToInt32, so
        /// every value must be numeric.
        /// </summary>
        private DataTable itemSelectlist;
        /// <summary>
        /// Every export and monitor thread started by UseTrheadExport is appended here. KillThread
        /// walks the whole list and aborts those still alive; entries are not removed afterwards.
        /// </summary>
        private List<Thread> tList = new List<Thread>();

        /// <summary>
        /// Language resources are loaded before InitializeComponent so that the XAML can resolve
        /// them, and the captions are set afterwards because the named controls exist only once the
        /// component is built. Both list tables start empty. For company id 42 and an executable in
        /// C:\App, the log path becomes C:\App\42_ChatLog.xml.
        /// </summary>
        public LCMonitorSystemLogExport(LCMonitorSubWindow parentwindow, LCMonitorMainGrid MonitorMainGrid, bool isSearch)
        {
            this.InitLanguage();
            this.InitializeComponent();
            this.myParentwindow = parentwindow;
            this.monitorMainGrid = MonitorMainGrid;
            this.IsSearch = isSearch;
            this.InitializeLang();
            this.itemUnSelectlist = this.GetItemDataTable();
            this.itemSelectlist = this.GetItemDataTable();
            this.SystemLog_FileName = this.GetFileAbsoluteUrl(LCUser.CompanyId + "_ChatLog.xml");
        }

        /// <summary>
        /// Checking a radio button raises its Checked handler, which calls ChangDataSource, so this
        /// call also fills the list boxes for the chosen mode. Export stays disabled until
        /// ChoosePath succeeds and turns it on.
        /// </summary>
        public void MyInit()
        {
            if (this.IsSearch)
            {
                this.rbtExportSearchResult.IsChecked = new bool?(true);
            }
            else
            {
                this.rbtGroup.IsChecked = new bool?(true);
            }
            this.Btn_Export.IsEnabled = false;
        }

        /// <summary>
        /// Sets the localized captions of every labelled control. RefreshForLanguage calls it again
        /// after the language changes, so any new visible text has to be added here to follow
        /// language switches.
        /// </summary>
        private void InitializeLang()
        {
            this.GB_UnselectedCol.Header = this.GetDynamicString("M_Export_Unselected");
            this.GB_SelectedCol.Header = this.GetDynamicString("M_Export_Selected");
            this.rbtGroup.Content = this.GetDynamicString("M_Export_ByGroup");
            this.rbtUser.Content = this.GetDynamicString("M_Export_ByService");
            this.rbtExportSearchResult.Content = this.GetDynamicString("M_Export_SearchResult");
            this.label2.Content = this.GetDynamicString("M_Export_To");
            this.btnBrowse.Content = this.GetDynamicString("M_Export_Browse");
            this.Btn_Cancel.Content = this.GetDynamicString("S_Btn_Cancel");
            this.Btn_Export.Content = this.GetDynamicString("M_Export");
        }

        /// <summary>
        /// Posts the label update to the dispatcher at ContextIdle priority, so it can be called
        /// from worker threads and pool callbacks. The text appears only once the UI thread is
        /// idle, which is why DownFile pumps the message loop between chunks.
        /// </summary>
        private void ShowDownloadPrompt(string str)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new ThreadStart(() => {
                this.LB_DownloadPrompt.Content = str;
            }));
        }

        /// <summary>
        /// Cuts the running executable's full path at its last backslash and joins the file name
        /// onto that directory. For example, C:\App\LC.exe with "x.xml" gives C:\App\x.xml. The
        /// result does not depend on the current working directory.
        /// </summary>
        private string GetFileAbsoluteUrl(string file)
        {
            string str = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
            str = str.Substring(0, str.LastIndexOf(@"\"));
            return (str + @"\" + file);
        }

        /// <summary>
        /// Reached through the DownloadHistoryEvent handler. On success, MyMessage carries the
        /// value handed on to the download step. On failure, it carries the server's text, which is
        /// placed into the localized failure format, and any running export threads are aborted.
        /// </summary>
        public void ProcessResult(DefaultEventArgs e)
        {
            if (e.IsSuccess)
            {
                this.ShowDownloadPrompt(this.monitorMainGrid.GetDynamicString("Download_Downloading"));
                this.ExportAfterReceivedData(e.MyMessage);
            }
            else
            {
                this.ShowDownloadPrompt(string.Format(this.monitorMainGrid.GetDynamicString("Download_FailedWithMessage"), e.MyMessage));
                this.KillThread();
            }
        }

        /// <summary>
        /// A blank value stops the chain with a prompt. Otherwise, threads from an earlier export
        /// are aborted first, and MyTask.DownLoad runs through the delegate's BeginInvoke on a
        /// thread-pool thread, so the UI is not blocked. AfterMutilParams receives the completion
        /// and collects the result with EndInvoke. Exceptions thrown while setting this up are
        /// shown as an alert.
        /// </summary>
        public void ExportAfterReceivedData(string url)
        {
            try
            {
                if (url.Trim() == "")
                {
                    this.ShowDownloadPrompt(this.monitorMainGrid.GetDynamicString("Download_InvalidPath"));
                    this.KillThread();
                }
                else
                {
                    this.KillThread();
                    MyTask task = new MyTask(url);
                    MyMutilParamsDelegate method = new MyMutilParamsDelegate(task.DownLoad);
                    method.BeginInvoke(url, new AsyncCallback(this.AfterMutilParams), null);
                }
            }
            catch (Exception exception)
            {
                this.monitorMainGrid.ShowAlertBox(this.myParentwindow, "LCMonitorSystemLogExport", "ExportAfterReceivedData", this.monitorMainGrid.GetDynamicString("ExceptionTitle_Download"), this.monitorMainGrid.GetDynamicString("ExceptionDescription_Download"), exception, AlertType.Warn);
            }
        }

        /// <summary>
        /// Runs on a pool thread and marshals everything onto the dispatcher, because DownFile and
        /// GoExport update controls. The delegate is recovered from the AsyncResult so that
        /// EndInvoke can return DownLoad's string, or rethrow its exception into the catch below.
        /// An empty result ends the chain silently. A download failure re-enables the controls and
        /// skips exporting, and errors from starting the export threads are discarded.
        /// </summary>
        public void AfterMutilParams(IAsyncResult result)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new ThreadStart(() => {
                try
                {
                    string fileName = "";
                    new System.Net.WebClient().Proxy = new System.Net.WebProxy();
                    AsyncResult ar = (AsyncResult)result;
                    MyMutilParamsDelegate dm = (MyMutilParamsDelegate)ar.AsyncDelegate;
                    // EndInvoke blocks until DownLoad has finished; here it has already completed,
                    // because this callback runs after it. The returned string is used as the URL
                    // passed to DownFile.
                    fileName = dm.EndInvoke(result);
                    if (string.IsNullOrEmpty(fileName))
                    {
                        return;
                    }
                    this.DownFile(fileName, this.SystemLog_FileName);
                }
                catch (Exception exception)
                {
                    this.ShowDownloadPrompt(this.monitorMainGrid.GetDynamicString("M_Export_Failed"));
                    this.monitorMainGrid.ShowAlertBox(this.myParentwindow, exception.Message, exception.Message, AlertType.Warn);
                    this.SetElement(true);
                    return;
                }
                try
                {
                    this.GoExport();
                }
                catch
                {
                }
            }));
        }

        /// <summary>
        /// Delegates to UseTrheadExport, which starts the export and monitor threads.
        /// </summary>
        private void GoExport()
        {
            this.UseTrheadExport();
        }

        /// <summary>
        /// Streams the HTTP response into Filename in 1024-byte chunks, and FileMode.Create
        /// replaces any earlier file. It runs on the UI thread, so WpfApplication.DoEvents lets the
        /// queued progress prompts render. When the server sends no Content-Length, the length is
        /// -1 and no percentage is shown. For example, 5120 bytes received of 10240 shows "50%".
        /// </summary>
        private void DownFile(string URL, string Filename)
        {
            System.Net.HttpWebRequest request = (System.Net.HttpWebRequest) System.Net.WebRequest.Create(URL);
            using (System.Net.HttpWebResponse response = (System.Net.HttpWebResponse) request.GetResponse())
            using (Stream fileReader = response.GetResponseStream())
            using (Stream fileWriter = new FileStream(Filename, FileMode.Create))
            {
                long responseContentLength = response.ContentLength;
                long received = 0L;
                byte[] buffer = new byte[0x400];
                for (int i = fileReader.Read(buffer, 0, buffer.Length); i > 0; i = fileReader.Read(buffer, 0, buffer.Length))
                {
                    received += i;
                    if (responseContentLength > 0)
                    {
                        double progress = ((double) received) / ((double) responseContentLength);
                        this.ShowDownloadPrompt(this.monitorMainGrid.GetDynamicString("Download_DownloadWith") + progress.ToString("0%"));
                    }
                    WpfApplication.DoEvents();
                    fileWriter.Write(buffer, 0, i);
                    Thread.Sleep(0);
                }
                fileWriter.Close();
                fileReader.Close();
            }
        }

        /// <summary>
        /// Clears both tables and detaches the list boxes, then lists only the rows of
        /// LCUser.GroupsList whose GroupId appears in the current user's UserGroups, in GroupsList
        /// order. If either source is null or empty, the boxes stay detached with no ItemsSource.
        /// The value column receives the GroupId text, which ExportSelectGroup later parses as an
        /// int.
        /// </summary>
        private void BindGroups()
        {
            this.itemUnSelectlist.Rows.Clear();
            this.itemSelectlist.Rows.Clear();
            this.lbxUnSelectedColumns.ItemsSource = null;
            this.lbxSelectedColumns.ItemsSource = null;
            DataTable groupsList = LCUser.GroupsList;
            int[] userGroups = LCUser.User.UserGroups;
            if (((groupsList != null) && ((groupsList.Rows.Count != 0) && (userGroups != null))) && (userGroups.Length != 0))
            {
                List<int> userGroupIds = new List<int>();
                foreach (int groupId in userGroups)
                {
                    userGroupIds.Add(groupId);
                }
                foreach (DataRow row in groupsList.Rows)
                {
                    int rowGroupId = Convert.ToInt32(row["GroupId"]);
                    if (userGroupIds.Contains(rowGroupId))
                    {
                        DataRow item = this.itemUnSelectlist.NewRow();
                        item["text"] = CommonClass.GetLanguageStringForRead(row["GroupName"].ToString(), Thread.CurrentThread.CurrentCulture.ToString());
                        item["value"] = CommonClass.GetLanguageStringForRead(row["GroupId"].ToString(), Thread.CurrentThread.CurrentCulture.ToString());
                        this.itemUnSelectlist.Rows.Add(item);
                    }
                }
                try
                {
                    this.lbxUnSelectedColumns.ItemsSource = this.itemUnSelectlist.DefaultView;
                    this.lbxUnSelectedColumns.DisplayMemberPath = "text";
                    this.lbxUnSelectedColumns.SelectedValuePath = "value";
                    this.lbxSelectedColumns.ItemsSource = this.itemSelectlist.DefaultView;
                    this.lbxSelectedColumns.DisplayMemberPath = "text";
                    this.lbxSelectedColumns.SelectedValuePath = "value";
                }
                catch (Exception exception)
                {
                    this.monitorMainGrid.ShowAlertBox(this.myParentwindow, "LCMonitorSystemLogExport", "BindGroups", this.monitorMainGrid.GetDynamicString("ExceptionTitle_Default"), this.monitorMainGrid.GetDynamicString("ExceptionDescription_Default"), exception, AlertType.Warn);
                }
            }
        }

        /// <summary>
        /// Builds the two-column string table, "text" and "value", used for both list boxes. The
        /// row moves between the two boxes rely on this shared layout.
        /// </summary>
        private DataTable GetItemDataTable()
        {
            return new DataTable { Columns = { { "text", typeof(string) }, { "value", typeof(string) } } };
        }

        /// <summary>
        /// Lists service users, meaning UsersList rows with RoleId '4', that share at least one
        /// group with the current user. Each display text is "Name(UserId)", and the value is
        /// AutoUserId, which ExportSelectUsers matches against. If UserGroups is null or empty,
        /// both boxes stay cleared and detached.
        /// </summary>
        private void BindUsers()
        {
            this.itemUnSelectlist.Rows.Clear();
            this.itemSelectlist.Rows.Clear();
            this.lbxUnSelectedColumns.ItemsSource = null;
            this.lbxSelectedColumns.ItemsSource = null;
            int[] userGroups = LCUser.User.UserGroups;
            if ((userGroups != null) && (userGroups.Length != 0))
            {
                if (this.userlist == null)
                {
                    this.userlist = new List<object>();
                }
                // GroupIdList is a comma-separated id list, and wrapping it in commas gives
                // whole-id matches. For groups [3, 5], the filter tests ",3,12," like '%,3,%'
                // (true) or like '%,5,%' (false), and a list of "13" never matches 3. The closing
                // "1=2" is a false term that ends the trailing "or".
                string filterExpression = " RoleId='4' and (";
                foreach (int groupId in userGroups)
                {
                    filterExpression = filterExpression + " ','+ GroupIdList + ',' like '%,' + " + groupId + " + ',%' or ";
                }
                filterExpression = filterExpression + " 1=2)";
                DataRow[] users = LCUser.UsersList.Select(filterExpression);
                this.lbxUnSelectedColumns.DisplayMemberPath = "text";
                this.lbxUnSelectedColumns.SelectedValuePath = "value";
                this.lbxSelectedColumns.DisplayMemberPath = "text";
                this.lbxSelectedColumns.SelectedValuePath = "value";
                foreach (DataRow row in users)
                {
                    this.userlist.Add(row["UserId"].ToString());
                    DataRow item = this.itemUnSelectlist.NewRow();
                    item["text"] = CommonClass.GetLanguageStringForRead(row["UserName"].ToString(), Thread.CurrentThread.CurrentCulture.ToString()) + "(" + row["UserId"] + ")";
                    item["value"] = row["AutoUserId"].ToString();
                    this.itemUnSelectlist.Rows.Add(item);
                }
                try
                {
                    this.lbxUnSelectedColumns.ItemsSource = this.itemUnSelectlist.DefaultView;
                    this.lbxSelectedColumns.ItemsSource = this.itemSelectlist.DefaultView;
                }
                catch (Exception exception)
                {
                    this.monitorMainGrid.ShowAlertBox(this.myParentwindow, "LCMonitorSystemLogExport", "BindGroups", this.monitorMainGrid.GetDynamicString("ExceptionTitle_Default"), this.monitorMainGrid.GetDynamicString("ExceptionDescription_Default"), exception, AlertType.Warn);
                }
            }
        }

        /// <summary>
        /// Copies each selected row's values into the unselected table, then deletes the originals.
        /// Original rows are collected on a stack and removed only after enumeration ends, because
        /// SelectedItems is backed by the table's view, and deleting rows while enumerating it
        /// would change the collection mid-loop.
        /// </summary>
        private void Remove()
        {
            System.Collections.IEnumerator enumerator = this.lbxSelectedColumns.SelectedItems.GetEnumerator();
            Stack<object> stack = new Stack<object>();
            while (enumerator.MoveNext())
            {
                this.itemUnSelectlist.Rows.Add(((DataRowView)enumerator.Current).Row.ItemArray);
                stack.Push(((DataRowView)enumerator.Current).Row);
            }
            foreach (object item in stack)
            {
                this.itemSelectlist.Rows.Remove((DataRow)item);
            }
        }

        /// <summary>
        /// Mirror of Remove: copies the highlighted left-hand rows into the selected table and
        /// deletes them from the unselected table after the enumeration ends, for the same reason.
        /// </summary>
        private void Add()
        {
            System.Collections.IEnumerator enumerator = this.lbxUnSelectedColumns.SelectedItems.GetEnumerator();
            Stack<object> stack = new Stack<object>();
            while (enumerator.MoveNext())
            {
                this.itemSelectlist.Rows.Add(((DataRowView)enumerator.Current).Row.ItemArray);
                stack.Push(((DataRowView)enumerator.Current).Row);
            }
            foreach (object item in stack)
            {
                this.itemUnSelectlist.Rows.Remove((DataRow)item);
            }
        }

        /// <summary>
        /// Copies every unselected row into the selected table, then clears the source in a single
        /// call. Rows are not removed inside the foreach, because that would alter the collection
        /// being enumerated.
        /// </summary>
        private void AddAll()
        {
            foreach (DataRow row in this.itemUnSelectlist.Rows)
            {
                this.itemSelectlist.Rows.Add(row.ItemArray);
            }
            this.itemUnSelectlist.Rows.Clear();
        }

        /// <summary>
        /// Deferred to ContextIdle, so it runs after the radio button's Checked processing has
        /// finished. Group and user modes rebind the boxes with fresh data. Search-result mode only
        /// empties both tables, since that export ignores list selections.
        /// </summary>
        private void ChangDataSource()
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new ThreadStart(() => {
                bool? isChecked = this.rbtGroup.IsChecked;
                if ((isChecked.GetValueOrDefault() && isChecked.HasValue))
                {
                    this.BindGroups();
                }
                isChecked = this.rbtUser.IsChecked;
                if ((isChecked.GetValueOrDefault() && isChecked.HasValue))
                {
                    this.BindUsers();
                }
                isChecked = this.rbtExportSearchResult.IsChecked;
                if ((isChecked.GetValueOrDefault() && isChecked.HasValue))
                {
                    this.itemUnSelectlist.Rows.Clear();
                    this.itemSelectlist.Rows.Clear();
                }
            }));
        }

        private string[] GetSelectUsers()
        {
            Stack<string> stack = new Stack<string>();
            return stack.ToArray();
        }

        private void Rb_ExportAll_Checked(object sender, RoutedEventArgs e)
        {
            this.ChangDataSource();
        }

        private void rbtUser_Checked(object sender, RoutedEventArgs e)
        {
            this.ChangDataSource();
        }

        private void rbtExportSearchResult_Checked(object sender, RoutedEventArgs e)
        {
            this.ChangDataSource();
        }

        private void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            this.ChoosePath();
        }

        /// <summary>
        /// Toggles every input control together. Btn_Export_Click passes false while a request is
        /// pending, and the failure paths, ChoosePath and EnableButton pass true.
        /// </summary>
        private void SetElement(bool enable)
        {
            this.rbtGroup.IsEnabled = enable;
            this.rbtUser.IsEnabled = enable;
            this.rbtExportSearchResult.IsEnabled = enable;
            this.Btn_Export.IsEnabled = enable;
            this.btnBrowse.IsEnabled = enable;
            this.Btn_SelectAll.IsEnabled = enable;
            this.Btn_SelectSingle.IsEnabled = enable;
            this.Btn_UnselectSingle.IsEnabled = enable;
            this.Btn_UnselectAll.IsEnabled = enable;
            this.tbxExpotrTo.IsEnabled = enable;
        }

        /// <summary>
        /// All inputs are locked first, and the paths that stop early with an alert re-enable them.
        /// In group or user mode, the selected values are joined with commas; for values 3 and 7,
        /// searchValue becomes "3,7". The date range then spans 1900-01-01 to 2207-12-31. In
        /// search-result mode, isSearch is true, the column and value stay empty, and both dates
        /// are today.
        /// </summary>
        private void Btn_Export_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.SetElement(false);
                if ((this.lbxSelectedColumns.Items.Count > 0) || (this.rbtExportSearchResult.IsChecked == true))
                {
                    if (this.tbxExpotrTo.Text.Trim() == "")
                    {
                        this.SetElement(true);
                        this.monitorMainGrid.ShowAlertBox(this.myParentwindow, this.monitorMainGrid.GetDynamicString("A_ExportLog_Ex18"), this.monitorMainGrid.GetDynamicString("A_ExportLog_Ex18"), AlertType.Warning);
                    }
                    else
                    {
                        bool isSearch = false;
                        string searchColumn = "";
                        string searchValue = "";
                        DateTime fromDate = DateTime.Now.Date;
                        DateTime toDate = DateTime.Now.Date;
                        bool isPrecise = true;
                        bool? isChecked = this.rbtGroup.IsChecked;
                        if ((isChecked.GetValueOrDefault() && isChecked.HasValue))
                        {
                            isSearch = false;
                            searchColumn = "group";
                            searchValue = "";
                            foreach (DataRow row in this.itemSelectlist.Rows)
                            {
                                searchValue = searchValue + row["value"].ToString() + ",";
                            }
                            // Trims the trailing comma added by the loop above, so "3,7," becomes
                            // "3,7". A list with no rows leaves the string empty and skips this.
                            if (searchValue.Length > 0)
                            {
                                searchValue = searchValue.Substring(0, searchValue.Length - 1);
                            }
                            if (searchValue.Length == 0)
                            {
                                maxProcess = 0;
                                return;
                            }
                            // 0x76c is the year 1900 and 0x89f is 2207, so the range covers the
                            // whole history of the selected groups rather than a search window.
                            fromDate = new DateTime(0x76c, 1, 1).Date;
                            toDate = new DateTime(0x89f, 12, 0x1f).Date;
                            isPrecise = true;
                        }
                        isChecked = this.rbtUser.IsChecked;
                        if ((isChecked.GetValueOrDefault() && isChecked.HasValue))
                        {
                            isSearch = false;
                            searchColumn = "user";
                            searchValue = "";
                            foreach (DataRow row in this.itemSelectlist.Rows)
                            {
                                searchValue = searchValue + row["value"].ToString() + ",";
                            }
                            if (searchValue.Length > 0)
                            {
                                searchValue = searchValue.Substring(0, searchValue.Length - 1);
                            }
                            if (searchValue.Length == 0)
                            {
                                maxProcess = 0;
                                return;
                            }
                            fromDate = new DateTime(0x76c, 1, 1).Date;
                            toDate = new DateTime(0x89f, 12, 0x1f).Date;
                            isPrecise = true;
                        }
                        isChecked = this.rbtExportSearchResult.IsChecked;
                        if ((isChecked.GetValueOrDefault() && isChecked.HasValue))
                        {
                            isSearch = true;
                            searchColumn = "";
                            searchValue = "";
                        }
                        // The request goes out through the parent window's history view, and its
                        // answer comes back later as DownloadHistoryEvent. Removing the handler
                        // before adding it keeps this instance subscribed at most once, even when
                        // Export is clicked repeatedly.
                        this.myParentwindow.MonitorHistory.DownloadChatLog(isSearch, searchColumn, searchValue, fromDate, toDate, isPrecise);
                        this.ShowDownloadPrompt(this.monitorMainGrid.GetDynamicString("Download_RequestData"));
                        UserMessageProcessor.DownloadHistoryEvent -= new DefaultEvent(this.UserMessageProcessor_ExecuteDownloadHistoryEvent);
                        UserMessageProcessor.DownloadHistoryEvent += new DefaultEvent(this.UserMessageProcessor_ExecuteDownloadHistoryEvent);
                    }
                }
                else
                {
                    maxProcess = 0;
                    this.SetElement(true);
                    this.monitorMainGrid.ShowAlertBox(this.myParentwindow, this.monitorMainGrid.GetDynamicString("ExceptionTitle_NoSelectedColumn"), this.monitorMainGrid.GetDynamicString("ExceptionDescription_NoSelectedColumn"), AlertType.Warning);
                }
            }
            catch (Exception exception)
            {
                this.monitorMainGrid.ShowAlertBox(this.myParentwindow, "LCMonitorSystemLogExport", "Btn_Export_Click", this.monitorMainGrid.GetDynamicString("ExceptionTitle_RequestData"), this.monitorMainGrid.GetDynamicString("ExceptionDescription_RequestData"), exception, AlertType.Warn);
            }
        }

        /// <summary>
        /// The handler unsubscribes itself before processing, so each request is handled once, and
        /// a later event does not reach this control again until Export subscribes it anew.
        /// </summary>
        private void UserMessageProcessor_ExecuteDownloadHistoryEvent(object sender, DefaultEventArgs e)
        {
            UserMessageProcessor.DownloadHistoryEvent -= new DefaultEvent(this.UserMessageProcessor_ExecuteDownloadHistoryEvent);
            this.ReceiveDownloadKnowledgeResult(e);
        }

        private void ReceiveDownloadKnowledgeResult(DefaultEventArgs e)
        {
            this.ProcessResult(e);
        }

        /// <summary>
        /// Aborts the export and monitor threads still alive, then closes the hosting window.
        /// </summary>
        private void Btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.KillThread();
            this.myParentwindow.Close();
        }

        private void Btn_SelectAll_Click(object sender, RoutedEventArgs e)
        {
            this.AddAll();
        }

        private void Btn_SelectSingle_Click(object sender, RoutedEventArgs e)
        {
            this.Add();
        }

        private void Btn_UnselectSingle_Click(object sender, RoutedEventArgs e)
        {
            this.Remove();
        }

        /// <summary>
        /// Moves every selected row back to the unselected table by copying its values, then clears
        /// the selected table in one step, outside the enumeration.
        /// </summary>
        private void Btn_UnselectAll_Click(object sender, RoutedEventArgs e)
        {
            foreach (DataRow row in this.itemSelectlist.Rows)
            {
                this.itemUnSelectlist.Rows.Add(row.ItemArray);
            }
            this.itemSelectlist.Rows.Clear();
        }

        /// <summary>
        /// Writes a group section for each selected group, in GroupsList order. Each section lists
        /// the service users whose GroupIdList contains that group, and under each user come their
        /// chats and every log line of each chat's session. A user in two selected groups gets the
        /// full log only under the first group; the second time, only the "already exported" note
        /// is written. An empty DataSet shows a no-data prompt and writes nothing.
        /// </summary>
        private void ExportSelectGroup(DataSet dataset)
        {
            Stream stream = null;
            try
            {
                if ((((dataset == null) || (dataset.Tables.Count == 0)) || (dataset.Tables[0].Rows.Count == 0)))
                {
                    this.monitorMainGrid.ShowAlertBox(this.myParentwindow, this.monitorMainGrid.GetDynamicString("M_SearchNoData"), this.monitorMainGrid.GetDynamicString("M_SearchNoData_Description"), AlertType.Prompt);
                    return;
                }
                else
                {
                    stream = this.sfdExportToPath.OpenFile();
                    if (stream != null)
                    {
                        this.ShowDownloadPrompt(this.monitorMainGrid.GetDynamicString("M_Export_Exporting"));
                        // Encoding.Default is the system's ANSI code page. AutoFlush pushes each
                        // line into the stream at once; the writer itself is never closed, so
                        // without AutoFlush the buffered text would be lost when the finally block
                        // closes the stream.
                        StreamWriter writer = new StreamWriter(stream, Encoding.Default);
                        writer.AutoFlush = true;
                        DataTable groupsList = LCUser.GroupsList;
                        if ((groupsList != null) && (groupsList.Rows.Count != 0))
                        {
                            List<int> selectedGroupIds = new List<int>();
                            foreach (DataRow row in this.itemSelectlist.Rows)
                            {
                                selectedGroupIds.Add(Convert.ToInt32(row["value"]));
                            }
                            DataTable chatList = dataset.Tables["List"];
                            // A float, so that the percentage division below is floating-point. It
                            // counts every row in ChatLogs, including sessions that no exported
                            // user owns, so the final figure can stay below 100%.
                            float totalLogs = dataset.Tables["ChatLogs"].Rows.Count;
                            int exportedLogs = 0;
                            int lastLogs = 0;
                            List<int> exportedUserIds = new List<int>();
                            foreach (DataRow group in groupsList.Rows)
                            {
                                int groupId = Convert.ToInt32(group["GroupId"]);
                                if (selectedGroupIds.Contains(groupId))
                                {
                                    string separator = "\t";
                                    if (this.ExportFlag == 1)
                                    {
                                        separator = ",";
                                    }
                                    writer.WriteLine(this.monitorMainGrid.GetDynamicString("M_Group_Title") + LCUser.GetLanguageStringForRead(group["GroupName"].ToString()) + "");
                                    // Same whole-id comma match as in BindUsers, restricted to
                                    // RoleId '4'. For group 12, a GroupIdList of "3,12" matches,
                                    // while "112" does not.
                                    foreach (DataRow user in LCUser.UsersList.Select("RoleId='4' and ','+ GroupIdList + ',' like '%,' + " + groupId + " + ',%'"))
                                    {
                                        int autoUserId = Convert.ToInt32(user["AutoUserId"]);
                                        writer.WriteLine(this.monitorMainGrid.GetDynamicString("M_Service_Title") + user["UserId"] + this.GetName(user["UserName"].ToString()));
                                        if (exportedUserIds.Contains(autoUserId))
                                        {
                                            writer.WriteLine(this.monitorMainGrid.GetDynamicString("M_ServiceDataExported"));
                                            writer.WriteLine();
                                        }
                                        else
                                        {
                                            exportedUserIds.Add(autoUserId);
                                            writer.WriteLine();
                                            // Joins chats to users on the UserId text column and
                                            // log lines to chats on SessionId, both through
                                            // DataTable.Select filters built from the row values.
                                            DataRow[] chats = chatList.Select("UserId='" + user["UserId"] + "'");
                                            if ((chats != null) && (chats.Length > 0))
                                            {
                                                foreach (DataRow chat in chats)
                                                {
                                                    writer.WriteLine();
                                                    writer.WriteLine(this.monitorMainGrid.GetDynamicString("M_ChatIdTitle") + chat["ChatId"]);
                                                    writer.WriteLine();
                                                    writer.WriteLine(this.monitorMainGrid.GetDynamicString("M_VisitorNameTitle") + chat["IP"] + this.GetName(chat["VisitorName"].ToString()) + "");
                                                    DataRow[] logs = dataset.Tables["ChatLogs"].Select("SessionId='" + chat["SessionId"] + "'");
                                                    if ((logs != null) && (logs.Length > 0))
                                                    {
                                                        DataRow log = null;
                                                        for (int i = 0; i < logs.Length; i++)
                                                        {
                                                            log = logs[i];
                                                            exportedLogs++;
                                                            writer.WriteLine();
                                                            string content = log["Content"].ToString();
                                                            // Each log line is the sender label, then the send
                                                            // time in brackets, then a full-width colon, then
                                                            // the separator, then the decoded text. The first
                                                            // character of the content is its message type,
                                                            // which GetSender also checks to label system
                                                            // messages.
                                                            writer.WriteLine(this.GetSender(log["Sender"].ToString(), (content.Length > 0) ? content[0].ToString() : "") + "[" + log["SendTime"] + "]：" + separator + this.GetContent(content));
                                                            Thread.Sleep(0);
                                                            if ((((exportedLogs - lastLogs) / totalLogs) > 0.01f) && (((exportedLogs - lastLogs) / totalLogs) < 0.02f))
                                                            {
                                                                lastLogs = exportedLogs;
                                                            }
                                                            // Refreshes the prompt on session-local indexes 0,
                                                            // 200, 400 and so on, and on the last line of each
                                                            // session. With 150 of 600 total logs written, the
                                                            // prompt shows "25%".
                                                            if (((i % 200) == 0) || (i == (logs.Length - 1)))
                                                            {
                                                                this.ShowDownloadPrompt(this.monitorMainGrid.GetDynamicString("M_Export_ExportWithPercent") + (((float)exportedLogs) / totalLogs).ToString("0%"));
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            Thread.Sleep(0);
                                        }
                                    }
                                }
                            }
                            this.ShowDownloadPrompt(this.monitorMainGrid.GetDynamicString("M_Export_Finished"));
                            this.monitorMainGrid.ShowAlertBox(this.myParentwindow, this.monitorMainGrid.GetDynamicString("M_Export_Finished"), this.monitorMainGrid.GetDynamicString("M_Export_Finished_Description"), AlertType.Prompt);
                        }
                        else
                        {
                            return;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                this.monitorMainGrid.ShowAlertBox(this.myParentwindow, "LCMonitorSystemLogExport", "ExportSelectGroup", this.monitorMainGrid.GetDynamicString("ExceptionTitle_Export"), this.monitorMainGrid.GetDynamicString("ExceptionDescription_Export"), exception, AlertType.Warn);
            }
            finally
            {
                // Closing here releases the file on every path, including exceptions, and
                // isCompleted is set in the same block, so MonitorExport always stops waiting.
                if (stream != null)
                {
                    stream.Close();
                }
                this.isCompleted = true;
            }
            // Placed after the finally block, so the early no-data return skips it; in that case
            // the monitor thread still closes the window once isCompleted is true. On the UI
            // thread, it waits one second, aborts the threads and closes the window.
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new ThreadStart(() => {
                Thread.Sleep(0x3e8);
                this.KillThread();
                this.myParentwindow.Close();
            }));
        }

        /// <summary>
        /// Turns stored content into readable text according to its first character. '0' marks an
        /// HTML message whose marker is stripped. '2' marks a nudge. 'F' marks a file send,
        /// followed by the rest of the string. '9' marks a system event encoded as '|'-separated
        /// fields. Any other leading character, or empty content, gives an empty string. The split
        /// tag is first changed to '|' so that system events can be split.
        /// </summary>
        private string GetContent(string str)
        {
            if (str.Length == 0)
            {
                return string.Empty;
            }
            if (str.IndexOf(MessageClass.MessageSplitTag) > -1)
            {
                str = str.Replace(MessageClass.MessageSplitTag, "|");
            }
            switch (str[0])
            {
                case '0':
                {
                    // Both patterns take the digits before ".png" inside an img tag as group 1 and
                    // replace the whole tag with the localized face format. For example, <img
                    // src='12.png'/> is formatted with "12". Matching is case-insensitive, so the
                    // second pass only catches tags left after the first replacements.
                    string pattern = "<IMG(?!<IMG).*?(\\d+)\\.png[\"'].*?\\s*?/?>";
                    string lowerPattern = "<img(?!<img).*?(\\d+)\\.png['\"].*?\\s*?/?>";
                    MatchCollection matchs = Regex.Matches(str, pattern, RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.Multiline);
                    for (int i = 0; i < matchs.Count; i++)
                    {
                        str = str.Replace(matchs[i].Groups[0].Value, string.Format(this.monitorMainGrid.GetDynamicString("M_Export_FaceFormat"), matchs[i].Groups[1]));
                    }
                    matchs = Regex.Matches(str, lowerPattern, RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.Multiline);
                    for (int j = 0; j < matchs.Count; j++)
                    {
                        str = str.Replace(matchs[j].Groups[0].Value, string.Format(this.monitorMainGrid.GetDynamicString("M_Export_FaceFormat"), matchs[j].Groups[1]));
                    }
                    try
                    {
                        str = str.Replace("&nbsp;", " ");
                        try
                        {
                            // The text is wrapped in a span, and <br/> becomes a newline before
                            // conversion; any tags the converter leaves are then stripped. If
                            // conversion throws, the text from before the conversion is kept.
                            str = HtmlFromXamlConverter.ConvertXamlToString("<span>" + str.Replace("<br/>", "\n") + "</span>");
                            str = Regex.Replace(str, "<[^>]+>", "", RegexOptions.IgnoreCase);
                        }
                        catch
                        {
                        }
                        str = str.Replace("&nbsp;", " ");
                        if (str.Trim().StartsWith("0 KeyWord like /%"))
                        {
                            str = "0" + this.GetDynamicString("Message_Knowledges_More");
                        }
                        // Drops the leading '0' type marker. The knowledge-query check above puts
                        // a '0' back in front of its replacement, so that this Substring removes
                        // the marker rather than the first real character.
                        str = str.Substring(1);
                    }
                    catch (Exception)
                    {
                    }
                    return str;
                }
                case '2':
                    return this.monitorMainGrid.GetDynamicString("M_Export_SendNudge");

                case 'F':
                    return (this.monitorMainGrid.GetDynamicString("M_Export_SendFile") + str.Substring(1));

                // A '9' string without '|' is re-read as a normal message by prefixing '0'. For
                // example, "9abc" becomes "09abc", so the output keeps "9abc". Otherwise, parts[1]
                // is the action, parts[2] the role and parts[3] the value, with an optional
                // parts[4]. parts[3] is read unconditionally, so such content needs at least four
                // parts. An action not listed below returns an empty string.
                case '9':
                    {
                        if (str.IndexOf("|") < 0)
                        {
                            return this.GetContent("0" + str);
                        }
                        string[] parts = str.Split(new char[] { '|' });
                        string action = parts[1];
                        string newValue = parts[3];
                        string transferTarget = "";
                        string acceptFrom = "";
                        string acceptTo = "";
                        string result = "";
                        string roleName = "";
                        switch (parts[2].ToLower())
                        {
                            case "monitoruser":
                                roleName = this.monitorMainGrid.GetDynamicString("Role_Monitor");
                                break;

                            case "serviceuser":
                                roleName = this.monitorMainGrid.GetDynamicString("Role_Service");
                                break;

                            case "administrator":
                                roleName = this.monitorMainGrid.GetDynamicString("Role_Administrator");
                                break;

                            default:
                                roleName = this.monitorMainGrid.GetDynamicString("Role_Unkown");
                                break;
                        }

                        switch (action)
                        {

                            case "ServiceLogout":
                                {
                                    return string.Format(this.monitorMainGrid.GetDynamicString("M_ChatEndByServiceExit"), newValue);
                                }
                            case "VisitorLogout":
                                {
                                    return this.monitorMainGrid.GetDynamicString("M_ChatEndByVisitorExit");
                                }
                            case "AddToBlackList":
                                {
                                    return (string.Format(this.monitorMainGrid.GetDynamicString("M_ChatEndByAddBlacklist"), roleName, newValue));
                                }
                            case "BreakChat":
                                {
                                    return (string.Format(this.monitorMainGrid.GetDynamicString("M_ChatEndByMonitorBreak"), roleName, newValue));
                                }

                            case "DisableService":
                                {
                                    return string.Format(this.monitorMainGrid.GetDynamicString("M_MonitorDisableServiceWithName"), newValue);
                                }
                            case "LogoutService":
                                {
                                    return string.Format(this.monitorMainGrid.GetDynamicString("M_MonitorExitService"), newValue);
                                }
                            case "RejectTransfer":
                                {
                                    if (parts.Length > 4)
                                    {
                                        transferTarget = parts[4];
                                    }
                                    // "9|TransferChat|serviceuser|S1|S2" gives the service role
                                    // name, newValue S1 and transferTarget S2, formatted as {role,
                                    // S1, role, S2}. RejectTransfer uses the same argument order.
                                    // When parts[4] is missing, the target stays empty.
                                    return (string.Format(this.monitorMainGrid.GetDynamicString("M_RejectTransferFromSB"), new object[] { roleName, newValue, roleName, transferTarget }));
                                }
                            case "AcceptTransfer":
                                {
                                    if (parts.Length > 4)
                                    {
                                        acceptTo = parts[4];
                                    }
                                    // Here the argument order differs: the format gets {role,
                                    // parts[4], role, parts[3]}, which puts the accepting side
                                    // before the source.
                                    acceptFrom = parts[3];
                                    return (string.Format(this.monitorMainGrid.GetDynamicString("M_AcceptTransferFromSB"), new object[] { roleName, acceptTo, roleName, acceptFrom }));
                                }
                            case "TransferChat":
                                {
                                    if (parts.Length > 4)
                                    {
                                        transferTarget = parts[4];
                                    }
                                    return (string.Format(this.monitorMainGrid.GetDynamicString("M_TransferToSB"), new object[] { roleName, newValue, roleName, transferTarget }));
                                }
                        }
                        return result;

                    }
                default:
                    break;
            }
            return string.Empty;
        }

        /// <summary>
        /// Walks the selected AutoUserId values in selection order and writes each matching service
        /// user's chats and logs in the same layout as the group export. If the same id appears
        /// twice, its second pass writes only the "already exported" note. It writes nothing beyond
        /// the prompt when GroupsList is null or empty, although the groups are not otherwise used
        /// here.
        /// </summary>
        private void ExportSelectUsers(DataSet dataset)
        {
            Stream stream = null;
            try
            {
                if ((((dataset == null) || (dataset.Tables.Count == 0)) || (dataset.Tables[0].Rows.Count == 0)))
                {
                    this.monitorMainGrid.ShowAlertBox(this.myParentwindow, this.monitorMainGrid.GetDynamicString("M_SearchNoData"), this.monitorMainGrid.GetDynamicString("M_SearchNoData_Description"), AlertType.Prompt);
                    return;
                }
                stream = this.sfdExportToPath.OpenFile();
                if (stream != null)
                {
                    this.ShowDownloadPrompt(this.monitorMainGrid.GetDynamicString("M_Export_Exporting"));
                    StreamWriter writer = new StreamWriter(stream, Encoding.Default);
                    writer.AutoFlush = true;
                    DataTable groupsList = LCUser.GroupsList;
                    if ((groupsList == null) || (groupsList.Rows.Count == 0))
                    {
                        return;
                    }
                    List<int> selectedUserIds = new List<int>();
                    foreach (DataRow row in this.itemSelectlist.Rows)
                    {
                        selectedUserIds.Add(Convert.ToInt32(row["value"]));
                    }
                    string separator = "\t";
                    if (this.ExportFlag == 1)
                    {
                        separator = ",";
                    }
                    DataTable chatList = dataset.Tables["List"];
                    float totalLogs = dataset.Tables["ChatLogs"].Rows.Count;
                    int exportedLogs = 0;
                    int lastLogs = 0;
                    List<int> exportedUserIds = new List<int>();
                    foreach (int selectedUserId in selectedUserIds)
                    {
                        // The filter compares AutoUserId as text against the selected value and
                        // keeps only service users, so a selected id whose user no longer has
                        // RoleId '4' produces no output.
                        foreach (DataRow user in LCUser.UsersList.Select("RoleId='4' and AutoUserId='" + selectedUserId + "'"))
                        {
                            int autoUserId = Convert.ToInt32(user["AutoUserId"]);
                            writer.WriteLine(this.monitorMainGrid.GetDynamicString("M_Service_Title") + user["UserId"] + this.GetName(user["UserName"].ToString()));
                            if (exportedUserIds.Contains(autoUserId))
                            {
                                writer.WriteLine(this.monitorMainGrid.GetDynamicString("M_ServiceDataExported"));
                                writer.WriteLine();
                            }
                            else
                            {
                                exportedUserIds.Add(autoUserId);
                                writer.WriteLine();
                                DataRow[] chats = chatList.Select("UserId='" + user["UserId"] + "'");
                                if ((chats != null) && (chats.Length > 0))
                                {
                                    foreach (DataRow chat in chats)
                                    {
                                        writer.WriteLine();
                                        writer.WriteLine(this.monitorMainGrid.GetDynamicString("M_ChatIdTitle") + chat["ChatId"]);
                                        writer.WriteLine();
                                        writer.WriteLine(this.monitorMainGrid.GetDynamicString("M_VisitorNameTitle") + chat["IP"] + this.GetName(chat["VisitorName"].ToString()) + "");
                                        DataRow[] logs = dataset.Tables["ChatLogs"].Select("SessionId='" + chat["SessionId"] + "'");
                                        if ((logs != null) && (logs.Length > 0))
                                        {
                                            DataRow log = null;
                                            for (int i = 0; i < logs.Length; i++)
                                            {
                                                log = logs[i];
                                                exportedLogs++;
                                                writer.WriteLine();
                                                string content = log["Content"].ToString();
                                                writer.WriteLine(this.GetSender(log["Sender"].ToString(), (content.Length > 0) ? content[0].ToString() : "") + "[" + log["SendTime"] + "]：" + separator + this.GetContent(content));
                                                Thread.Sleep(0);
                                                if ((((exportedLogs - lastLogs) / totalLogs) > 0.01f) && (((exportedLogs - lastLogs) / totalLogs) < 0.02f))
                                                {
                                                    lastLogs = exportedLogs;
                                                }
                                                if (((i % 200) == 0) || (i == (logs.Length - 1)))
                                                {
                                                    this.ShowDownloadPrompt(this.monitorMainGrid.GetDynamicString("M_Export_ExportWithPercent") + (((float)exportedLogs) / totalLogs).ToString("0%"));
                                                }
                                            }
                                        }
                                    }
                                }
                                Thread.Sleep(0);
                            }
                        }
                    }
                    Thread.Sleep(0);
                    this.ShowDownloadPrompt(this.monitorMainGrid.GetDynamicString("M_Export_Finished"));
                    this.monitorMainGrid.ShowAlertBox(this.myParentwindow, this.monitorMainGrid.GetDynamicString("M_Export_Finished"), this.monitorMainGrid.GetDynamicString("M_Export_Finished_Description"), AlertType.Prompt);
                }
            }
            catch (Exception exception)
            {
                this.monitorMainGrid.ShowAlertBox(this.myParentwindow, "LCMonitorSystemLogExport", "ExportSelectUsers", this.monitorMainGrid.GetDynamicString("ExceptionTitle_Export"), this.monitorMainGrid.GetDynamicString("ExceptionDescription_Export"), exception, AlertType.Warn);
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
                this.isCompleted = true;
                // Unlike ExportSelectGroup, this close sequence is inside finally, so it also runs
                // after the no-data return and after errors. It waits one second on the UI thread,
                // aborts the threads and closes the window.
                this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new ThreadStart(() => {
                    Thread.Sleep(0x3e8);
                    this.KillThread();
                    this.myParentwindow.Close();
                }));
            }
        }

        /// <summary>
        /// Exports every chat in the downloaded "List" table, in table order, with its session's
        /// log lines. No group or user headings are written, because the search result is already
        /// the chosen set. When that table is missing or empty, the file is opened and closed but
        /// stays empty.
        /// </summary>
        private void ExportSearchResult(DataSet dataset)
        {
            Stream stream = null;
            try
            {
                if ((((dataset == null) || (dataset.Tables.Count == 0)) || (dataset.Tables[0].Rows.Count == 0)))
                {
                    this.monitorMainGrid.ShowAlertBox(this.myParentwindow, this.monitorMainGrid.GetDynamicString("M_SearchNoData"), this.monitorMainGrid.GetDynamicString("M_SearchNoData_Description"), AlertType.Prompt);
                    return;
                }
                stream = this.sfdExportToPath.OpenFile();
                if (stream != null)
                {
                    this.ShowDownloadPrompt(this.monitorMainGrid.GetDynamicString("M_Export_Exporting"));
                    StreamWriter writer = new StreamWriter(stream, Encoding.Default);
                    writer.AutoFlush = true;
                    DataTable chatList = dataset.Tables["List"];
                    if ((chatList == null) || (chatList.Rows.Count == 0))
                    {
                        return;
                    }
                    string separator = "\t";
                    if (this.ExportFlag == 1)
                    {
                        separator = ",";
                    }
                    float totalLogs = dataset.Tables["ChatLogs"].Rows.Count;
                    int exportedLogs = 0;
                    int lastLogs = 0;
                    foreach (DataRow chat in chatList.Rows)
                    {
                        writer.WriteLine();
                        writer.WriteLine(this.monitorMainGrid.GetDynamicString("M_ChatIdTitle") + chat["ChatId"]);
                        writer.WriteLine();
                        writer.WriteLine(this.monitorMainGrid.GetDynamicString("M_VisitorNameTitle") + chat["IP"] + this.GetName(chat["VisitorName"].ToString()) + "");
                        DataRow[] logs = dataset.Tables["ChatLogs"].Select("SessionId='" + chat["SessionId"] + "'");
                        if ((logs != null) && (logs.Length > 0))
                        {
                            DataRow log = null;
                            for (int i = 0; i < logs.Length; i++)
                            {
                                log = logs[i];
                                exportedLogs++;
                                writer.WriteLine();
                                string content = log["Content"].ToString();
                                writer.WriteLine(this.GetSender(log["Sender"].ToString(), (content.Length > 0) ? content[0].ToString() : "") + "[" + log["SendTime"] + "]：" + separator + this.GetContent(content));
                                Thread.Sleep(0);
                                if ((((exportedLogs - lastLogs) / totalLogs) > 0.01f) && (((exportedLogs - lastLogs) / totalLogs) < 0.02f))
                                {
                                    lastLogs = exportedLogs;
                                }
                                if (((i % 200) == 0) || (i == (logs.Length - 1)))
                                {
                                    this.ShowDownloadPrompt(this.monitorMainGrid.GetDynamicString("M_Export_ExportWithPercent") + (((float)exportedLogs) / totalLogs).ToString("0%"));
                                }
                            }
                        }
                        Thread.Sleep(0);
                    }
                    this.ShowDownloadPrompt(this.monitorMainGrid.GetDynamicString("M_Export_Finished"));
                    this.monitorMainGrid.ShowAlertBox(this.myParentwindow, this.monitorMainGrid.GetDynamicString("M_Export_Finished"), this.monitorMainGrid.GetDynamicString("M_Export_Finished_Description"), AlertType.Prompt);
                }
            }
            catch (Exception exception)
            {
                this.monitorMainGrid.ShowAlertBox(this.myParentwindow, "LCMonitorSystemLogExport", "ExportSearchResult", this.monitorMainGrid.GetDynamicString("ExceptionTitle_Export"), this.monitorMainGrid.GetDynamicString("ExceptionDescription_Export"), exception, AlertType.Warn);
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
                this.isCompleted = true;
                this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new ThreadStart(() => {
                    Thread.Sleep(0x3e8);
                    this.KillThread();
                    this.myParentwindow.Close();
                }));
            }
        }

        /// <summary>
        /// mtype is the first character of the content, and '9' labels the line as a system message
        /// whatever the sender is. Otherwise, the sender code is matched case-insensitively: v for
        /// visitor, s for service, m for monitor, r for robot. Any other code gives an empty label.
        /// </summary>
        private string GetSender(string sender, string mtype)
        {
            if (mtype == "9")
            {
                return this.monitorMainGrid.GetDynamicString("M_MessageFromSystem");
            }
            if (sender.ToLower() == "v")
            {
                return this.monitorMainGrid.GetDynamicString("Role_Visitor");
            }
            if (sender.ToLower() == "s")
            {
                return this.monitorMainGrid.GetDynamicString("Role_Service");
            }
            if (sender.ToLower() == "m")
            {
                return this.monitorMainGrid.GetDynamicString("Role_Monitor");
            }
            if (sender.ToLower() == "r")
            {
                return this.monitorMainGrid.GetDynamicString("Role_Robot");
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the localized name in parentheses, such as "(Guest)", so it can be appended
        /// directly after an id or IP. A null or empty name adds nothing.
        /// </summary>
        private string GetName(string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                return ("(" + LCUser.GetLanguageStringForRead(name) + ")");
            }
            return string.Empty;
        }

        private void ExportEcxel()
        {
            if ((this.lbxSelectedColumns.Items.Count <= 0) && !(this.rbtExportSearchResult.IsChecked == true))
            {
                maxProcess = 100;
                this.monitorMainGrid.ShowAlertBox(this.myParentwindow, this.monitorMainGrid.GetDynamicString("ExceptionTitle_NoSelectedColumn"), this.monitorMainGrid.GetDynamicString("ExceptionDescription_NoSelectedColumn"), AlertType.Warning);
            }
        }

        private void ExportSelectGroupToText()
        {
            Stream stream = null;
            try
            {
                stream = this.sfdExportToPath.OpenFile();
                if (stream != null)
                {
                    StreamWriter writer = new StreamWriter(stream, Encoding.Default);
                    writer.AutoFlush = true;
                }
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
                this.isCompleted = true;
            }
        }

        private void ExportSelectUsersToText()
        {
            Stream stream = null;
            try
            {
                stream = this.sfdExportToPath.OpenFile();
                if (stream != null)
                {
                    StreamWriter writer = new StreamWriter(stream, Encoding.Default);
                    writer.AutoFlush = true;
                    this.GetSelectUsers();
                    maxProcess = 100;
                }
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
                this.isCompleted = true;
            }
        }

        private void ExportSearchResultToText()
        {
            Stream stream = null;
            try
            {
                stream = this.sfdExportToPath.OpenFile();
                if (stream != null)
                {
                    StreamWriter writer = new StreamWriter(stream, Encoding.Default);
                    writer.AutoFlush = true;
                }
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
                this.isCompleted = true;
            }
        }

        private void ExportText()
        {
            if ((this.lbxSelectedColumns.Items.Count <= 0) && !(this.rbtExportSearchResult.IsChecked == true))
            {
                maxProcess = 0;
                this.monitorMainGrid.ShowAlertBox(this.myParentwindow, this.monitorMainGrid.GetDynamicString("ExceptionTitle_NoSelectedColumn"), this.monitorMainGrid.GetDynamicString("ExceptionDescription_NoSelectedColumn"), AlertType.Warning);
            }
            else
            {
                bool? isChecked = this.rbtGroup.IsChecked;
                if ((isChecked.GetValueOrDefault() && isChecked.HasValue))
                {
                    this.ExportSelectGroupToText();
                }
                isChecked = this.rbtUser.IsChecked;
                if ((isChecked.GetValueOrDefault() && isChecked.HasValue))
                {
                    this.ExportSelectUsersToText();
                }
                isChecked = this.rbtExportSearchResult.IsChecked;
                if ((isChecked.GetValueOrDefault() && isChecked.HasValue))
                {
                    this.ExportSearchResultToText();
                }
            }
        }

        /// <summary>
        /// Matches MyTask.DownLoad, taking one string and returning a string, so that DownLoad can
        /// run through BeginInvoke and its result be read with EndInvoke in AfterMutilParams.
        /// </summary>
        private delegate string MyMutilParamsDelegate(string parameter1);

        /// <summary>
        /// The thread body only queues work: deserializing the XML and the chosen export both run
        /// on the dispatcher, because the exporters read radio buttons and list tables. The inner
        /// BeginInvoke defers the export until after the DataSet is loaded and the UI has gone idle
        /// again. The mode checks are made when the export runs, not when it was requested.
        /// </summary>
        private void Export()
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new ThreadStart(() => {
                DataSet dataset = Serializer.ConvertFileToObject(this.SystemLog_FileName, typeof(DataSet)) as DataSet;
                this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new ThreadStart(() => {
                    bool? isChecked = this.rbtGroup.IsChecked;
                    if ((isChecked.GetValueOrDefault() && isChecked.HasValue))
                    {
                        this.ExportSelectGroup(dataset);
                    }
                    isChecked = this.rbtUser.IsChecked;
                    if ((isChecked.GetValueOrDefault() && isChecked.HasValue))
                    {
                        this.ExportSelectUsers(dataset);
                    }
                    isChecked = this.rbtExportSearchResult.IsChecked;
                    if ((isChecked.GetValueOrDefault() && isChecked.HasValue))
                    {
                        this.ExportSearchResult(dataset);
                    }
                }));
            }));
        }

        /// <summary>
        /// The export thread ends as soon as it has queued its work, while the monitor thread keeps
        /// running until isCompleted is true. Both are added to tList before they start, so a
        /// KillThread call at any later point can reach them.
        /// </summary>
        private void UseTrheadExport()
        {
            Thread exportThread = new Thread(new ThreadStart(this.Export));
            Thread monitorThread = new Thread(new ThreadStart(this.MonitorExport));
            this.tList.Add(exportThread);
            this.tList.Add(monitorThread);
            exportThread.Start();
            monitorThread.Start();
        }

        /// <summary>
        /// Thread.Abort raises ThreadAbortException in each thread still alive, and any exception
        /// from the call itself is discarded. Threads that have already finished are skipped.
        /// </summary>
        private void KillThread()
        {
            foreach (Thread thread in this.tList)
            {
                if (thread.IsAlive)
                {
                    try
                    {
                        thread.Abort();
                    }
                    catch
                    {
                    }
                }
            }
        }

        private delegate void EnableBtnDelegate();

        /// <summary>
        /// Polls the completion flag once a second on its own thread. Once the flag is set,
        /// re-enabling the controls and closing the window are marshalled to the dispatcher,
        /// because they touch UI objects.
        /// </summary>
        private void MonitorExport()
        {
            while (!this.isCompleted)
            {
                Thread.Sleep(0x3e8);
            }
            EnableBtnDelegate method = new EnableBtnDelegate(this.EnableButton);
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, method);
        }

        /// <summary>
        /// Re-enables the inputs, then closes the hosting window, which ends the dialog after each
        /// finished export.
        /// </summary>
        private void EnableButton()
        {
            this.SetElement(true);
            this.myParentwindow.Close();
        }

        /// <summary>
        /// Each call builds a fresh dialog with a "csv" default extension and an eight-digit
        /// year-month-day name for today. Only an OK result stores the path and FilterIndex (read
        /// later through ExportFlag) and enables Export and the other inputs. Cancelling leaves any
        /// earlier choice in place, but the field now refers to the new dialog, whose OpenFile has
        /// no chosen file.
        /// </summary>
        private void ChoosePath()
        {
            this.sfdExportToPath = new SaveFileDialog();
            this.sfdExportToPath.AddExtension = true;
            this.sfdExportToPath.CheckPathExists = false;
            this.sfdExportToPath.CheckFileExists = false;
            this.sfdExportToPath.CreatePrompt = false;
            this.sfdExportToPath.DefaultExt = "csv";
            this.sfdExportToPath.FileName = DateTime.Now.ToString("yyyyMMdd");
            this.sfdExportToPath.Filter = this.monitorMainGrid.GetDynamicString("SaveFileText");
            try
            {
                bool? dialogResult = this.sfdExportToPath.ShowDialog();
                if ((dialogResult.GetValueOrDefault() && dialogResult.HasValue))
                {
                    this.ExportFlag = this.sfdExportToPath.FilterIndex;
                    this.tbxExpotrTo.Text = this.sfdExportToPath.FileName;
                    this.strurl = this.sfdExportToPath.FileName;
                    this.Btn_Export.IsEnabled = true;
                    this.SetElement(true);
                }
            }
            catch (Exception exception)
            {
                this.monitorMainGrid.ShowAlertBox(this.myParentwindow, "LCMonitorSystemLogExport", "ChoosePath", this.monitorMainGrid.GetDynamicString("ExceptionTitle_OpenFile"), this.monitorMainGrid.GetDynamicString("ExceptionDescription_OpenFile"), exception, AlertType.Warn);
            }
        }

        /// <summary>
        /// Reloads the language setting first, so that InitializeLang reads the strings of the
        /// newly selected language.
        /// </summary>
        public void RefreshForLanguage()
        {
            this.InitLanguage();
            this.InitializeLang();
        }

        private void InitLanguage()
        {
            LCUserLanguage.InitLanguageBySetting(this);
        }

        /// <summary>
        /// Looks up localized text through LCUserLanguage for this control's own captions; the
        /// message and alert texts come from monitorMainGrid instead.
        /// </summary>
        public string GetDynamicString(string key)
        {
            return LCUserLanguage.GetDynamicString(key);
        }
    }
}
