/*
 * Lets an administrator choose which system-log columns to export, then downloads the log and
 * writes those columns to a comma-separated or tab-separated file. Two list views hold the
 * available and chosen localized headers. Export asks for a target file and starts a worker
 * thread. That thread builds DataForExport's columns from the chosen list and asks AdminMainGrid
 * for the data on the UI thread. When AdminMainGrid.strXmlPath holds a URL, an asynchronous task
 * yields a download address, DownFile saves the XML beside the executable, and GoExpert
 * deserializes it, fills DataForExport and writes the file before the window closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using LiveChat;
using LiveChat.CustomControls;
using LiveChat.Entities;

namespace LiveChat.UserControls
{
	public partial class LCAdminSystemLogExport : System.Windows.Controls.UserControl
	{
        /// <summary>
        /// Supplies localized strings, alerts and the log request; its strXmlPath is read after the
        /// request and cleared once a file has been written.
        /// </summary>
        public LCAdminMainGrid AdminMainGrid;
        public LCAdminSubWindow ParentWindow;
        /// <summary>
        /// Upper bound on log rows: passed to the server request and used to cap MaxCount and the
        /// rows copied in GetExportData.
        /// </summary>
        const int MAXLINE = 65000;

        /// <summary>
        /// Local path of the downloaded XML, set in GetXmlPath to the executable's folder plus
        /// SystemLog_ and the company id; DownFile writes it and GoExpert reads it back.
        /// </summary>
        private string SystemLog_FileName = "";
        /// <summary>
        /// Taken from the save dialog's FilterIndex, which counts from 1: the value 1 writes
        /// comma-separated rows, any other value writes tab-separated rows.
        /// </summary>
        private int ExportFlag = 1; //1:Excel,2.Text
        /// <summary>
        /// Output table whose columns are the chosen list items, all typed as string;
        /// ConfigSchemeForExport clears and rebuilds the columns and ConfigDataForExport appends
        /// the rows.
        /// </summary>
        private DataTable DataForExport = new DataTable();
        public DataSet dataSet = new DataSet();
        public string strurl = "";
        public string strXml = "";
        /// <summary>
        /// True until a save dialog in Export is confirmed; after that, later Export calls reuse
        /// the earlier file and skip the dialog.
        /// </summary>
        private bool IsExport = true;

        /// <summary>
        /// Every thread started by Export is added here so KillThread can abort it; entries are
        /// never removed.
        /// </summary>
        private List<Thread> tList = new List<Thread>();

        /// <summary>
        /// Set in ExportInThread's finally block and not reset anywhere in this class, so once one
        /// export has run, later MonitorExport threads return at once.
        /// </summary>
        private bool isCompleted = false; //判断导出的查询工作是否完成
        public bool isSearch = false;  //是搜索导出，还是全部导出

        /// <summary>
        /// Set by ExportInThread; ExportAfterReceivedData ignores any URL that arrives before a
        /// worker thread has started.
        /// </summary>
        private bool ClickToExport = false;

        /// <summary>
        /// Language resources are applied before InitializeComponent. InitializeData runs last
        /// because InitKey needs AdminMainGrid, assigned just before, and RemoveAll needs the list
        /// views created by InitializeComponent.
        /// </summary>
        public LCAdminSystemLogExport(LCAdminSubWindow parentwindow, LCAdminMainGrid m_AdminMainGrid, bool m_IsSearch)
		{
            InitLanguage();
            InitializeLang();

			this.InitializeComponent();
            ParentWindow = parentwindow;
            AdminMainGrid = m_AdminMainGrid;
            isSearch = m_IsSearch;
			this.InitializeData();
		}

        /// <summary>
        /// Shared by ChoosePath, Export and both writers; the writers open the chosen file through
        /// its OpenFile method.
        /// </summary>
        private Microsoft.Win32.SaveFileDialog sfdExportToPath;

        /// <summary>
        /// Starts at 0, so the clamp in InitializeData only has an effect if a caller raises it
        /// above MAXLINE first.
        /// </summary>
        public int MaxCount = 0;
        /// <summary>
        /// Source for GetExportData; its first table must hold UserId, UserName, Module, SubModule,
        /// Operation, OldData, NewData and CreateTime columns.
        /// </summary>
        public DataSet ds = null;

        /// <summary>
        /// Localized headers that serve both as list-view items and as DataForExport column names,
        /// so ConfigDataForExport finds chosen columns by these exact strings.
        /// </summary>
        private string UserIdKey, UserNameKey, ModuleKey, SubModuleKey, OperationKey, OldDataKey, NewDataKey, CreateTimeKey;

        private void InitializeLang()
        {

        }

        /// <summary>
        /// Reads the eight header texts from the current language resources; RefreshForLanguage
        /// calls it again after a language change.
        /// </summary>
        private void InitKey()
        {
            UserIdKey = AdminMainGrid.GetDynamicString("Col_SL_UserId");
            UserNameKey = AdminMainGrid.GetDynamicString("Col_SL_UserName");
            ModuleKey = AdminMainGrid.GetDynamicString("Col_SL_Module");
            SubModuleKey = AdminMainGrid.GetDynamicString("Col_SL_Submodule");
            OperationKey = AdminMainGrid.GetDynamicString("Col_SL_Operation");
            OldDataKey = AdminMainGrid.GetDynamicString("Col_SL_OldData");
            NewDataKey = AdminMainGrid.GetDynamicString("Col_SL_NewData");
            CreateTimeKey = AdminMainGrid.GetDynamicString("Col_SL_Time");
        }

        /// <summary>
        /// Puts every column back in the unselected list and then caps MaxCount at MAXLINE.
        /// </summary>
        public void InitializeData()
        {
            InitKey();
            RemoveAll();

            if (MaxCount > MAXLINE)
            {
                MaxCount = MAXLINE;
            }
        }

        /// <summary>
        /// Builds an empty table with the eight localized headers in display order; RemoveAll and
        /// AddAll use only its column names to fill the list views.
        /// </summary>
        private DataTable CreateExportTable()
        {
            DataTable dt = new DataTable();

            DataColumn UserId = new DataColumn(UserIdKey, typeof(string));
            DataColumn UserName = new DataColumn(UserNameKey, typeof(string));
            DataColumn Module = new DataColumn(ModuleKey, typeof(string));
            DataColumn SubModule = new DataColumn(SubModuleKey, typeof(string));
            DataColumn Operation = new DataColumn(OperationKey, typeof(string));
            DataColumn OldData = new DataColumn(OldDataKey, typeof(string));
            DataColumn NewData = new DataColumn(NewDataKey, typeof(string));
            DataColumn CreateTime = new DataColumn(CreateTimeKey, typeof(DateTime));

            dt.Columns.Add(UserId);
            dt.Columns.Add(UserName);
            dt.Columns.Add(Module);
            dt.Columns.Add(SubModule);
            dt.Columns.Add(Operation);
            dt.Columns.Add(OldData);
            dt.Columns.Add(NewData);
            dt.Columns.Add(CreateTime);

            return dt;
        }
		#region Control the two ListView
		/// <summary>
		/// Moves the items selected in LV_Unselected to the end of LV_Selected, keeping their
		/// order.
		/// </summary>
		private void Add()
		{
            IEnumerator myEnumerator = LV_Unselected.SelectedItems.GetEnumerator();
			// Removal waits for a second pass so the source list is not changed while its
			// selection is still being enumerated.
			Stack<object> toRemove = new Stack<object>();
			while (myEnumerator.MoveNext())
			{
				LV_Selected.Items.Add(myEnumerator.Current);
				toRemove.Push(myEnumerator.Current);
			}

			// ToArray on a Stack returns the newest item first, so index Count-1 is the first item
			// pushed; every collected item is removed either way.
			for (int i = toRemove.Count - 1; i >= 0; i--)
			{
				LV_Unselected.Items.Remove(toRemove.ToArray()[i]);
			}
		}

        /// <summary>
        /// Clears both lists and refills LV_Unselected with every column in CreateExportTable
        /// order, discarding any earlier selection.
        /// </summary>
        private void RemoveAll()
        {
            LV_Unselected.Items.Clear();
            LV_Selected.Items.Clear();

            DataTable dtColumns = CreateExportTable();
            foreach (DataColumn col in dtColumns.Columns)
            {
                LV_Unselected.Items.Add(col.ColumnName);
            }
        }

		/// <summary>
		/// Mirror of Add: moves the selected chosen columns back to the end of LV_Unselected.
		/// </summary>
		private void Remove()
		{
			IEnumerator myEnumerator = LV_Selected.SelectedItems.GetEnumerator();
			Stack<object> toRemove = new Stack<object>();
			while (myEnumerator.MoveNext())
			{
				LV_Unselected.Items.Add(myEnumerator.Current);
				toRemove.Push(myEnumerator.Current);
			}

			for (int i = toRemove.Count - 1; i >= 0; i--)
			{
				LV_Selected.Items.Remove(toRemove.ToArray()[i]);
			}
		}

        /// <summary>
        /// Selects every column at once by rebuilding LV_Selected in CreateExportTable order,
        /// whatever was chosen before.
        /// </summary>
        private void AddAll()
        {
            LV_Unselected.Items.Clear();
            LV_Selected.Items.Clear();

            DataTable dtColumns = CreateExportTable();
            foreach (DataColumn col in dtColumns.Columns)
            {
                LV_Selected.Items.Add(col.ColumnName);
            }
        }
		#endregion

		/// <summary>
		/// Lets the user pick a target file without starting an export. Unlike Export it sets no
		/// Filter, so FilterIndex keeps its default and ExportFlag follows it.
		/// </summary>
		private void ChoosePath()
		{
            sfdExportToPath = new Microsoft.Win32.SaveFileDialog();
            sfdExportToPath.AddExtension = true;
            sfdExportToPath.CheckPathExists = false;
            sfdExportToPath.CheckFileExists = false;
            sfdExportToPath.CreatePrompt = false;
            sfdExportToPath.DefaultExt = "csv";
            sfdExportToPath.FileName = DateTime.Now.ToString("yyyyMMdd");

			try
			{
				bool? dialogResult = sfdExportToPath.ShowDialog();
				// Proceeds only when the user confirmed; a cancelled or closed dialog yields false
				// or null and leaves the earlier path and flag unchanged.
				if (dialogResult.GetValueOrDefault() && dialogResult.HasValue)
				{
					ExportFlag = sfdExportToPath.FilterIndex;
					strurl = sfdExportToPath.FileName;
                    
					Btn_Export.IsEnabled = true;
				}
			}
            catch (Exception ex)
			{
                AdminMainGrid.ShowAlertBox("LCAdminSystemLogExport", "ChoosePath", AdminMainGrid.GetDynamicString("A_ExportLog_Ex1") , AdminMainGrid.GetDynamicString("A_ExportLog_Ex2"),   ex,  AlertType.Error);
			}
		}

        #region LV_Unselected Event

        private void LV_Unselected_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Add();
        }
        #endregion

        #region LV_Selected Event

        private void LV_Selected_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Remove();
        }
        #endregion

        private void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            ChoosePath();
        }

		private void Btn_Export_Click(object sender, RoutedEventArgs e)
		{
			Export();
		}

        /// <summary>
        /// Aborts any live threads recorded in tList before closing the hosting window.
        /// </summary>
        private void Btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            KillThread();
            ParentWindow.Close();
        }

        private void Btn_SelectAll_Click(object sender, RoutedEventArgs e)
        {
            AddAll();
        }

        private void Btn_SelectSingle_Click(object sender, RoutedEventArgs e)
        {
            Add();
        }

        private void Btn_UnselectSingle_Click(object sender, RoutedEventArgs e)
        {
            Remove();
        }

        private void Btn_UnselectAll_Click(object sender, RoutedEventArgs e)
        {
            RemoveAll();
        }

        #region Export Data
        /// <summary>
        /// Writes DataForExport as comma-separated lines to the file chosen in the save dialog,
        /// encoded with the system's default ANSI code page, then reports completion and closes the
        /// window. It runs on the thread that called GoExpert, so label updates go through
        /// ShowDownloadPrompt.
        /// </summary>
        private void ExportToExcel()
        {
            Stream stream = null;
            try
            {
                stream = sfdExportToPath.OpenFile();
                if (stream != null)
                {
                    using (StreamWriter sw = new StreamWriter(stream, Encoding.Default))
                    {
                        sw.AutoFlush = true;

                        if (DataForExport != null)
                        {
                            string strColumns = string.Empty;
                            foreach (DataColumn dc in DataForExport.Columns)
                            {
                                // Every header and value is followed by a comma, so each line ends
                                // with one trailing separator.
                                strColumns += dc.ColumnName + ",";
                            }
                            sw.WriteLine(strColumns);

                            float fRepeatCount = DataForExport.Rows.Count;

                            int nRowCount = 0;
                            int nStartCount = 0;

                            DataRow drItem = null;
                            for (int i = 0; i < DataForExport.Rows.Count; i++)
                            {
                                drItem = DataForExport.Rows[i];
                                nRowCount += 1;
                                string strRowValue = string.Empty;

                                for (int k = 0; k < drItem.ItemArray.Length; k++)
                                {
                                    // Commas inside values become full-width commas so they cannot
                                    // split a field; columns that ConfigDataForExport left
                                    // unfilled hold DBNull, which prints as an empty field.
                                    strRowValue += drItem.ItemArray[k].ToString().Replace(',', '，') + ",";
                                }

                                sw.WriteLine(strRowValue);
                                if ((float)(nRowCount - nStartCount) / fRepeatCount > 0.01 && (float)(nRowCount - nStartCount) / fRepeatCount < 0.02)
                                {
                                    nStartCount = nRowCount;
                                }
                                // Progress is posted on every tenth row: for 250 rows, index 120
                                // shows 48% and the last update, at index 240, shows 96%. The
                                // finished message follows after the loop.
                                if (i % 10 == 0 || i == DataForExport.Rows.Count)
                                {
                                    ShowDownloadPrompt(AdminMainGrid.GetDynamicString("A_ExportLog_Ex3") + ((float)i / (float)DataForExport.Rows.Count).ToString("0%"));
                                }

                                // Gives up the rest of the time slice to other ready threads
                                // between rows.
                                Thread.Sleep(0);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AdminMainGrid.ShowAlertBox("LCAdminSystemLogExport", "ExportToExcel", AdminMainGrid.GetDynamicString("A_ExportLog_Ex4"), AdminMainGrid.GetDynamicString("A_ExportLog_Ex5"), ex, AlertType.Error);
            }
            finally
            {
                // On success the StreamWriter has already closed the stream; this also closes it
                // when creating the writer failed.
                if (stream != null)
                    stream.Close();
            }

            // Reached whether writing succeeded or raised an alert, so the finished message and
            // the close follow either way.
            ShowDownloadPrompt(AdminMainGrid.GetDynamicString("M_Export_Finished"));
            // The one-second pause keeps the finished message visible before the close is queued.
            Thread.Sleep(1000);

            // The close is queued to the UI thread; clearing strXmlPath makes a later GetXmlPath
            // do nothing until a new request fills it again.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(
               delegate
               {
                   this.ParentWindow.Close();
                   AdminMainGrid.strXmlPath = "";
               }
            )
            );

        }

        /// <summary>
        /// Same procedure as ExportToExcel, but fields are separated by two tab characters; commas
        /// in values are still replaced with full-width commas.
        /// </summary>
        private void ExportToText()
        {
            Stream stream = null;
            try
            {
                stream = sfdExportToPath.OpenFile();
                if (stream != null)
                {
                    using (StreamWriter sw = new StreamWriter(stream, Encoding.Default))
                    {
                        sw.AutoFlush = true;

                        if (DataForExport != null)
                        {
                            string strColumns = string.Empty;

                            foreach (DataColumn dc in DataForExport.Columns)
                            {
                                strColumns += dc.ColumnName + "\t\t";
                            }
                            sw.WriteLine(strColumns);

                            float fRepeatCount = DataForExport.Rows.Count;

                            int nRowCount = 0;
                            int nStartCount = 0;

                            DataRow drItem = null;
                            for (int i = 0; i < DataForExport.Rows.Count; i++)
                            {
                                drItem = DataForExport.Rows[i];
                                nRowCount += 1;
                                string strRowValue = string.Empty;

                                for (int k = 0; k < drItem.ItemArray.Length; k++)
                                {
                                    strRowValue += drItem.ItemArray[k].ToString().Replace(',', '，') + "\t\t";
                                }

                                sw.WriteLine(strRowValue);
                                if ((float)(nRowCount - nStartCount) / fRepeatCount > 0.01 && (float)(nRowCount - nStartCount) / fRepeatCount < 0.02)
                                {
                                    nStartCount = nRowCount;
                                }
                                if (i % 10 == 0 || i == DataForExport.Rows.Count)
                                {   
                                    ShowDownloadPrompt(AdminMainGrid.GetDynamicString("M_Export_ExportWithPercent") + ((float)i / (float)DataForExport.Rows.Count).ToString("0%"));
                                }

                                Thread.Sleep(0);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AdminMainGrid.ShowAlertBox("LCAdminSystemLogExport", "ExportToExcel", AdminMainGrid.GetDynamicString("A_ExportLog_Ex4"), AdminMainGrid.GetDynamicString("A_ExportLog_Ex5"), ex, AlertType.Error);
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }

            ShowDownloadPrompt(AdminMainGrid.GetDynamicString("M_Export_Finished"));
            Thread.Sleep(1000);

            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(
               delegate
               {
                   this.ParentWindow.Close();
                   AdminMainGrid.strXmlPath = "";
               }
            )
            );
        }
        //处理数据前生成ExportTable的框架
        private void ConfigSchemeForExport()//don't modify
        {
            // Runs on the worker thread. Columns are cleared here but added inside a synchronous
            // Invoke, because the list view belongs to the UI thread. Each chosen header becomes a
            // string column in list order, which fixes the column order of the output.
            this.DataForExport.Columns.Clear();
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(
                delegate
                {
                    for (int i = 0; i < LV_Selected.Items.Count; i++)
                    {
                        this.DataForExport.Columns.Add(new DataColumn(LV_Selected.Items[i].ToString(), typeof(string)));
                    }
                }
            ));
        }
        //获取数据
        private void ConfigCondition()//don't modify
        {
            //获取数据方式
            this.GetDataForExport();
        }

        /// <summary>
        /// Copies at most MAXLINE rows of ds.Tables[0] into a new table with fixed English column
        /// names, converting CreateTime to DateTime; for example, 70000 source rows yield 65000.
        /// The result does not depend on the chosen columns or on DataForExport.
        /// </summary>
        private DataTable GetExportData()
        {
            DataSet newdataSet = new DataSet();
            DataRow row = null;
            int count = 0;
            DataTable NewTable = new DataTable();
            // Decides how many rows to copy: the whole table when it fits, otherwise MAXLINE.
            if (ds != null && ds.Tables[0].Rows.Count > MAXLINE)
            {
                count = MAXLINE;
            }
            else
            {
                count = ds.Tables[0].Rows.Count;
            }

            DataColumn UserId = new DataColumn("UserId", typeof(string));
            DataColumn UserName = new DataColumn("UserName", typeof(string));
            DataColumn Module = new DataColumn("Module", typeof(string));
            DataColumn SubModule = new DataColumn("SubModule", typeof(string));
            DataColumn Operation = new DataColumn("Operation", typeof(string));
            DataColumn OldData = new DataColumn("OldData", typeof(string));
            DataColumn NewData = new DataColumn("NewData", typeof(string));
            DataColumn CreateTime = new DataColumn("CreateTime", typeof(DateTime));

            NewTable.Columns.Add(UserId);
            NewTable.Columns.Add(UserName);
            NewTable.Columns.Add(Module);
            NewTable.Columns.Add(SubModule);
            NewTable.Columns.Add(Operation);
            NewTable.Columns.Add(OldData);
            NewTable.Columns.Add(NewData);
            NewTable.Columns.Add(CreateTime);

            if (ds != null && ds.Tables[0].Rows.Count > 0)//don't modify
            {
                for (int i = 0; i < count; i++)
                {
                    row = ds.Tables[0].Rows[i];
                    DataRow newRow = NewTable.NewRow();
                    newRow["UserId"] = row["UserId"].ToString();
                    newRow["UserName"] = row["UserName"].ToString();
                    newRow["Module"] = row["Module"].ToString();
                    newRow["SubModule"] = row["SubModule"].ToString();
                    newRow["Operation"] = row["Operation"].ToString();
                    newRow["OldData"] = row["OldData"].ToString();
                    newRow["NewData"] = row["NewData"].ToString();
                    // The time passes through its string form, so parsing follows the current
                    // culture's date format.
                    newRow["CreateTime"] = Convert.ToDateTime(row["CreateTime"].ToString());
                    NewTable.Rows.Add(newRow);
                    ShowDownloadPrompt(AdminMainGrid.GetDynamicString("A_ExportLog_Ex6"));
                }
            }
            return NewTable;
        }

        #endregion

        #region get all export data and config the source table header and content

        /// <summary>
        /// Returns right after queuing work on the UI thread, so ExportInThread marks the export
        /// completed before the data request has run.
        /// </summary>
        private void GetDataForExport()
        {
            try
            {
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(
                    delegate
                    {
                        // Asks for up to MAXLINE rows, passing isSearch unchanged. GetXmlPath then
                        // reads AdminMainGrid.strXmlPath; if it is still empty, nothing further
                        // happens for this export.
                        this.AdminMainGrid.Get_SystemLogDataForExport(isSearch, MAXLINE,1);
                        GetXmlPath();    
                    }
                )
                );
                
            }
            catch (Exception ex)
            {
                AdminMainGrid.ShowAlertBox("LCAdminSystemLogExport", "GetDataForExport", AdminMainGrid.GetDynamicString("A_ExportLog_Ex7"), AdminMainGrid.GetDynamicString("A_ExportLog_Ex8"), ex, AlertType.Error);
            }
        }

        /// <summary>
        /// Queued at ContextIdle, so it runs after work already waiting on the dispatcher. Only the
        /// part of strXmlPath before the first MessageClass.MessageEnd marker is used as the URL,
        /// and an empty path ends the export without a message.
        /// </summary>
        private void GetXmlPath()
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(
            delegate
            {
                strXml = AdminMainGrid.strXmlPath.ToString();
                if (strXml != "")
                {
                    string[] oStrXmlArray = strXml.Split(new string[] { MessageClass.MessageEnd }, StringSplitOptions.None);
                    strXml = oStrXmlArray[0].ToString();
                    oStrXmlArray = strXml.Split(new char[] { '/' });

                    // The local file name depends only on the company id, so each export
                    // overwrites the previous download for that company.
                    SystemLog_FileName = GetFileAbsoluteUrl(("SystemLog_" + LCUser.CompanyId + ".xml"));
                    ExportAfterReceivedData(strXml);
                }
            })
            );
        }
        /// <summary>
        /// Appends one row to DataForExport per source row, filling only the chosen columns. User
        /// name, module, sub-module and operation are translated through CommonClass for the
        /// current thread's culture; ids, old and new data and time are copied as text. An
        /// exception stops at the failing row, keeps the rows already added and shows an alert.
        /// </summary>
        private void ConfigDataForExport(DataTable dtSysLogs)
        {
            try
            {
                // A null or empty source leaves DataForExport with headers only, so the writer
                // produces just the header line.
                if (dtSysLogs != null && dtSysLogs.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtSysLogs.Rows)
                    {
                        DataRow newRow = DataForExport.NewRow();
                        if (DataForExport.Columns.Contains(UserIdKey))
                        {
                            newRow[UserIdKey] = dr["UserId"].ToString();
                        }
                        if (DataForExport.Columns.Contains(UserNameKey))
                        {
                            newRow[UserNameKey] = CommonClass.GetLanguageStringForRead(dr["UserName"].ToString(), Thread.CurrentThread.CurrentCulture.ToString());
                        }
                        if (DataForExport.Columns.Contains(ModuleKey))
                        {
                            newRow[ModuleKey] = CommonClass.GetModuleResource(Thread.CurrentThread.CurrentCulture, dr["Module"].ToString());
                        }
                        if (DataForExport.Columns.Contains(SubModuleKey))
                        {
                            newRow[SubModuleKey] = CommonClass.GetSubModuleResource(Thread.CurrentThread.CurrentCulture, dr["SubModule"].ToString());
                        }
                        if (DataForExport.Columns.Contains(OperationKey))
                        {
                            newRow[OperationKey] = CommonClass.GetOperationResource(Thread.CurrentThread.CurrentCulture, dr["Operation"].ToString());
                        }
                        if (DataForExport.Columns.Contains(OldDataKey))
                        {
                            newRow[OldDataKey] = dr["OldData"].ToString();
                        }
                        if (DataForExport.Columns.Contains(NewDataKey))
                        {
                            newRow[NewDataKey] = dr["NewData"].ToString();
                        }
                        if (DataForExport.Columns.Contains(CreateTimeKey))
                        {
                            // Stored as text because every DataForExport column is a string; the
                            // format is whatever the source value's ToString gives.
                            newRow[CreateTimeKey] = dr["CreateTime"].ToString();
                        }
                        DataForExport.Rows.Add(newRow);
                        ShowDownloadPrompt(AdminMainGrid.GetDynamicString("A_ExportLog_Ex11"));
                    }
                }
            }
            catch (Exception ex)
            {
                AdminMainGrid.ShowAlertBox("LCAdminSystemLogExport", "GetDataForExport", AdminMainGrid.GetDynamicString("A_ExportLog_Ex9"), AdminMainGrid.GetDynamicString("A_ExportLog_Ex10"), ex, AlertType.Error);
            }
        }

        /// <summary>
        /// Queues the label update on the UI thread at ContextIdle priority, so worker and callback
        /// threads can report progress; updates arrive asynchronously and the last one queued stays
        /// visible.
        /// </summary>
        private void ShowDownloadPrompt(string str)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(
               delegate
               {
                   this.LB_DownloadPrompt.Content = str;
               }
            )
            );
        }

        /// <summary>
        /// Returns the mapped text for key, or key itself when it is null, empty or missing; for
        /// example, "Module" with no entry returns "Module".
        /// </summary>
        private string GetLocalString(Dictionary<string, string> collection, string key)
        {
            if (!string.IsNullOrEmpty(key) && collection.ContainsKey(key))
                return collection[key];
            else
                return key;
        }
        #endregion

        #region Download

        /// <summary>
        /// Starts the download only when a worker export has begun and the URL is not blank. The
        /// delegate's BeginInvoke runs MyTask.DownLoad on a thread-pool thread, and
        /// AfterMutilParams receives its result.
        /// </summary>
        public void ExportAfterReceivedData(string url)
        {
            try
            {
                if (!ClickToExport)
                {
                    return;
                }
                if (url.Trim() == "")
                {
                    ShowDownloadPrompt(AdminMainGrid.GetDynamicString("Download_InvalidPath"));
                    // A blank URL aborts the tracked worker threads, ending this export attempt.
                    KillThread();
                    return;
                }
                MyTask my = new MyTask(url);
                MyMutilParamsDelegate mydelegate = new MyMutilParamsDelegate(my.DownLoad);
                mydelegate.BeginInvoke(url, new AsyncCallback(AfterMutilParams), null);
            }
            catch (Exception ex)
            {
                AdminMainGrid.ShowAlertBox("LCAdminSystemLogExport", "ExportAfterReceivedData", AdminMainGrid.GetDynamicString("A_ExportLog_Ex12"), AdminMainGrid.GetDynamicString("A_ExportLog_Ex13"), ex, AlertType.Error);
            }
        }

        /// <summary>
        /// Reads the downloaded XML back as a DataSet, fills DataForExport from its first table and
        /// writes the format chosen by ExportFlag; this runs on the callback thread, not the UI
        /// thread.
        /// </summary>
        private void GoExpert()
        {
            DataSet ds = Serializer.ConvertFileToObject(this.SystemLog_FileName, typeof(DataSet)) as DataSet;
            this.ConfigDataForExport(ds.Tables[0]);
            if (ExportFlag == 1)
            {
                ExportToExcel(); 
            }
            else
            {
                ExportToText(); 
            }
        }

        /// <summary>
        /// Completion callback for the download delegate. EndInvoke returns the string from
        /// MyTask.DownLoad, which is used as the URL to fetch. An empty result ends the export
        /// quietly. A failure while fetching shows an alert and skips writing, and errors while
        /// writing are reported separately.
        /// </summary>
        public void AfterMutilParams(IAsyncResult result)//don't modify
        {
            string submitString = "";
            try
            {
                WebProxy myProxy = new WebProxy();
                WebClient myWebClient = new WebClient();
                myWebClient.Proxy = myProxy;
                // The IAsyncResult from a delegate's BeginInvoke is an AsyncResult, whose
                // AsyncDelegate returns the delegate needed for EndInvoke.
                System.Runtime.Remoting.Messaging.AsyncResult asyncResult = (System.Runtime.Remoting.Messaging.AsyncResult)result;
                MyMutilParamsDelegate mydelegate = (MyMutilParamsDelegate)asyncResult.AsyncDelegate;
                submitString = mydelegate.EndInvoke(result);
                if (String.IsNullOrEmpty(submitString))
                {
                    return;
                }
                else
                {
                    DownFile(submitString, this.SystemLog_FileName);
                }
            }
            catch (Exception ex)
            {
                AdminMainGrid.ShowAlertBox("LCAdminSystemLogExport", "AfterMutilParams", AdminMainGrid.GetDynamicString("A_ExportLog_Ex14"), AdminMainGrid.GetDynamicString("A_ExportLog_Ex15"), ex, AlertType.Error);
                return;
            }
            try
            {
                GoExpert();
            }
            catch (Exception ex)
            {
                AdminMainGrid.ShowAlertBox("LCAdminSystemLogExport", "GoExpert", AdminMainGrid.GetDynamicString("A_ExportLog_Ex4"), AdminMainGrid.GetDynamicString("A_ExportLog_Ex5"), ex, AlertType.Error);
            }
        } 

        /// <summary>
        /// Signature of MyTask.DownLoad: takes the URL and returns a string.
        /// </summary>
        private delegate string MyMutilParamsDelegate(string parameter1);

        /// <summary>
        /// Places file in the folder of the running executable: for C:\App\Client.exe and
        /// SystemLog_7.xml it returns C:\App\SystemLog_7.xml.
        /// </summary>
        private string GetFileAbsoluteUrl(string file)
        {
            string rightPath = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;

            rightPath = rightPath.Substring(0, rightPath.LastIndexOf("\\"));

            return (rightPath + @"\" + file);
        }

        /// <summary>
        /// Streams the HTTP response into Filename in 1 KB chunks, creating or overwriting the
        /// file. Progress is a percentage of ContentLength: 512 KB read of 2048 KB shows 25%. When
        /// the server sends no length, ContentLength is -1 and only the label text appears.
        /// </summary>
        private void DownFile(string URL, string Filename)
        {
            HttpWebRequest Myrq = (HttpWebRequest)WebRequest.Create(URL);
            using (HttpWebResponse myrp = (HttpWebResponse)Myrq.GetResponse())
            using (Stream st = myrp.GetResponseStream())
            using (Stream so = new FileStream(Filename, FileMode.Create))
            {
                long totalBytes = myrp.ContentLength;

                long totalDownloadedByte = 0;
                byte[] by = new byte[1024];
                int osize = st.Read(by, 0, by.Length);

                while (osize > 0)
                {
                    totalDownloadedByte = osize + totalDownloadedByte;
                    ShowDownloadPrompt(AdminMainGrid.GetDynamicString("A_ExportLog_Ex16") + (totalBytes > 0 ? ((double)totalDownloadedByte / (double)totalBytes).ToString("0%") : ""));
                
                    WpfApplication.DoEvents(); //禁用卡死
                    so.Write(by, 0, osize);
                    osize = st.Read(by, 0, by.Length);
                }
                so.Close();
                st.Close();
            }
        }
        #endregion

        #region Export To Excel(--Excel,Text),Export To Text
        /// <summary>
        /// Handler behind the export button. It refuses when no column is chosen, asks for a file
        /// on the first run, then starts the worker and monitor threads. If the dialog throws, the
        /// alert is shown and the threads still start with whatever path was set before.
        /// </summary>
        private void Export()
        {
            if (LV_Selected.Items.Count <= 0)
            {
                ShowDownloadPrompt("");
                AdminMainGrid.ShowAlertBox(AdminMainGrid.GetDynamicString("A_ExportLog_Ex17"), AdminMainGrid.GetDynamicString("A_ExportLog_Ex17"), AlertType.Warning);
                return;
            }

            if (IsExport)
            {
                sfdExportToPath = new Microsoft.Win32.SaveFileDialog();
                sfdExportToPath.AddExtension = true;
                sfdExportToPath.CheckPathExists = false;
                sfdExportToPath.CheckFileExists = false;
                sfdExportToPath.CreatePrompt = false;
                sfdExportToPath.DefaultExt = "csv";
                sfdExportToPath.FileName = DateTime.Now.ToString("yyyyMMdd");
                // The filter text comes from language resources; the order of its entries decides
                // what FilterIndex, and so ExportFlag, means.
                sfdExportToPath.Filter = AdminMainGrid.GetDynamicString("SaveFileText");

                try
                {
                    bool? dialogResult = sfdExportToPath.ShowDialog();
                    if (dialogResult.GetValueOrDefault() && dialogResult.HasValue)
                    {
                        ExportFlag = sfdExportToPath.FilterIndex;
                        strurl = sfdExportToPath.FileName;

                        Btn_Export.IsEnabled = true;

                        ShowDownloadPrompt(AdminMainGrid.GetDynamicString("Download_RequestData"));

                        // Later clicks skip the dialog and export to the same file again.
                        IsExport = false;
                    }
                    else
                    {
                        return;
                    }
                }
                catch (Exception ex)
                {
                    AdminMainGrid.ShowAlertBox("LCAdminSystemLogExport", "ChoosePath", AdminMainGrid.GetDynamicString("A_ExportLog_Ex1"), AdminMainGrid.GetDynamicString("A_ExportLog_Ex2"), ex, AlertType.Error);
                }
            }
            // Both threads are recorded in tList so KillThread can abort them on cancel or on a
            // blank URL.
            Thread t1 = new Thread(new ThreadStart(ExportInThread));
            Thread t2 = new Thread(new ThreadStart(MonitorExport));

            tList.Add(t1);
            tList.Add(t2);
            t1.Start();
            t2.Start();
        }

        /// <summary>
        /// Aborts each recorded thread that is still alive and swallows any exception from Abort;
        /// finished threads are skipped.
        /// </summary>
        private void KillThread()
        {
            foreach (Thread t in tList)
            {
                if (t.IsAlive)
                {
                    try
                    {
                        t.Abort();
                    }
                    catch
                    { }
                }
            }
        }

        /// <summary>
        /// Worker-thread body: opens the ClickToExport gate, then builds the columns and queues the
        /// data request. isCompleted is set in finally, so it becomes true even after a failure.
        /// </summary>
        private void ExportInThread()
        {
            try
            {
                ClickToExport = true;

                ConfigSchemeForExport();//don't modify
                ConfigCondition();//don't modify
            }
            catch (Exception ex)
            {
                AdminMainGrid.ShowAlertBox("LCAdminSystemLogExport", "ExportInThread", AdminMainGrid.GetDynamicString("A_ExportLog_Ex7"), AdminMainGrid.GetDynamicString("A_ExportLog_Ex8"), ex, AlertType.Error);
            }
            finally
            {
                isCompleted = true;
            }
        }

        /// <summary>
        /// Polls isCompleted once a second and returns when it is set; it does nothing else.
        /// </summary>
        private void MonitorExport()
        {
            while (true)
            {
                if (isCompleted)
                {
                    return;
                }
                else
                {
                    Thread.Sleep(1000);
                }
            }
        }

        #endregion


        #region language config
        /// <summary>
        /// change language
        /// </summary>
        public void InitLanguage()
        {
            LCUserLanguage.InitLanguageBySetting(this);
        }

        /// <summary>
        /// Reapplies language resources and reloads the header keys that name DataForExport's
        /// columns.
        /// </summary>
        public void RefreshForLanguage()
        {
            this.InitLanguage();
            InitKey();
        }

        /// <summary>
        /// get key dynamic resource
        /// </summary>
        public string GetDynamicString(string key)
        {
            return LCUserLanguage.GetDynamicString(key);
        }
        #endregion
    }

}
