/*
 * Runs an updater screen. It reads an update base URL from the config file beside the executable.
 * On the update button it confirms, then ends running copies of the target program and downloads
 * FileList.txt from that URL. Each non-empty line is queued, and a background thread passes paths
 * one at a time to a worker whose callback fetches the file over HTTP into the program folder.
 * Progress is kept in a bound DataTable keyed by Guid and in shared counters. All UI updates go
 * through the Dispatcher, and FinishDownload runs once the counters add up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Data;
using System.Diagnostics;
using System.Net;
using System.Net.NetworkInformation;
using System.IO;
using System.Threading;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Xml;

namespace LiveChat.Update
{
    /// <summary>
    /// 文件下载窗口
    /// </summary>
    public partial class LCUpdateMainGrid : UserControl
    {
        /// <summary>
        /// Matches the signature of MyTask.DownLoad, so that method can run through BeginInvoke and
        /// its string result can be read back in AfterMutilParams.
        /// </summary>
        private delegate string MyMutilParamsDelegate(string parameter1);

        /// <summary>
        /// 升级地址
        /// </summary>
        private string RemoteUrl = "";
        /// <summary>
        /// 下载线程
        /// </summary>
        private Thread T_Update = null;
        /// <summary>
        /// allFiles is set from the count of non-empty list lines, and the other two counters grow
        /// by one per file. The run ends when downloaded plus failed equals allFiles: for example,
        /// 5 lines with 4 downloaded and 1 failed.
        /// </summary>
        private int allFiles;
        private int downloadedFiles;
        private int failDownloadFiles;
        public UpdateWindow win;
        /// <summary>
        /// Starts true so Exit asks for no confirmation before any run. StartDownload sets it to
        /// false and FinishDownload sets it back to true, which also makes FinishDownload act once
        /// per run.
        /// </summary>
        public bool isFinished = true;
        /// <summary>
        /// Set by any failure during a run. FinishDownload reads it to add the error note to the
        /// status text.
        /// </summary>
        private bool isDownError;
        private DataTable Data_FileList;
        
         
        /// <summary>
        /// Static, so it is shared by all instances. GetGridUIElement clears it and refills it with
        /// the content presenters found in the item containers.
        /// </summary>
        private static List<FrameworkElement> MyTList = new List<FrameworkElement>();
        private long allbytes = 0;
        /// <summary>
        /// dlbytes grows by each chunk read in DownFile, and AllBytesGetCount grows by one per
        /// response received. Both are reset to zero at the start of each run.
        /// </summary>
        private long dlbytes = 0;
        private int AllBytesGetCount = 0;

        /// <summary>
        /// Init has to follow InitializeComponent because it writes to named controls such as
        /// LB_Progress and TB_UpdateUrl.
        /// </summary>
        public LCUpdateMainGrid(UpdateWindow par)
        {
            win = par;
            InitLanguage(); 
            InitializeComponent();
            Init();
        }
        public void Init()
        {
            //初始化控件
            //加载窗口Title
            string title = GetDynamicString("WinTitle");
            win.WindowTitle.Content = title;
            win.Title = title;

            ShowInformation("");
            LB_Progress.Content = "";
            isDownError = false;

            //初始化数据表
            InitTable();
            BindTable();

            RemoteUrl = ReadUpdateUrl();
            // ReadUpdateUrl returns an empty string for a missing file, a missing key or any load
            // error, so this fallback base URL covers all of those cases.
            if (RemoteUrl == "")
            {
                RemoteUrl = "http://127.0.0.1/ValroVel40Web/Software/V2010/";
            }

            TB_UpdateUrl.Text = RemoteUrl ?? "";
        }
        /// <summary>
        /// 确定LiveChat进程关闭
        /// </summary>
        /// <returns></returns>
        private bool CheckValroVel()
        {
            Process[] processes = Process.GetProcessesByName("LiveChat");
            // If any process has this exact name, the user is asked. Yes kills every match; No
            // returns false, so GoUpdate starts no download.
            if (processes!=null && processes.Length>0)
            {
                if (MessageBox.Show(GetDynamicString("Confirm_ProgramIsRunning"),"",MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    foreach (Process p in processes)
                    {
                        p.Kill();
                    }
                }
                else
                {
                    return false;
                }
            }
            return true;
        }
        private void BindTable()
        {
            Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new ThreadStart(() =>
            {
                // Clearing DataContext first makes the bindings refresh even when the same
                // DefaultView is assigned again, as happens when DownFile calls this after each
                // response.
                LV_Files.DataContext = null;
                LV_Files.DataContext = Data_FileList.DefaultView;
                LV_Files.UpdateLayout();
                SetPercent();
            }));
        }
        private void SetPercent()
        {
            Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new ThreadStart(() =>
            {
                //设定进度条
                int percent = allFiles == 0 ? 0 : (int)(Math.Round(((downloadedFiles + failDownloadFiles) / (double)allFiles), 2) * 100);

                SetProgress(percent);
            }));
        }
        /// <summary>
        /// Size codes work as follows. Above 0 shows the formatted size; 0 shows the checking text;
        /// -2 switches to the not-found text only if the cell currently reads checking; other
        /// negatives such as -1 leave the cell as it is. A percent below 0 marks the row failed,
        /// and 100 or more marks it completed.
        /// </summary>
        private void UpdateRow(Guid fileid, string filename, long filesize, int percent)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new ThreadStart(() =>
            {
            // The row is found with a string filter on the Guid. An unknown id creates a new row.
            DataRow[] drv = Data_FileList.Select("FileID='" + fileid.ToString() + "'");
            if (drv == null || drv.Length == 0)
            {
                DataRow _row = Data_FileList.NewRow();
                _row["FileID"] = fileid;
                _row["FileName"] = filename;
                if (filesize > 0)
                {
                    _row["FileSize"] = CountSize(filesize);
                }
                else if (filesize == 0)
                {
                    _row["FileSize"] = GetDynamicString("Down_Checking");
                }
                else if (filesize == -2 && _row["FileSize"].ToString() == GetDynamicString("Down_Checking"))
                {
                    _row["FileSize"] = GetDynamicString("Down_NotFound");
                }
                _row["Percent"] = percent;
                if (percent >= 0)
                {
                    _row["StringPercent"] = (percent < 100 ? string.Format("{0}%",percent) : GetDynamicString("Down_Completed"));
                }
                else
                {
                    _row["StringPercent"] = GetDynamicString("Down_Failed");
                }
                // New rows are inserted at the top, so the latest file appears first.
                Data_FileList.Rows.InsertAt(_row, 0);
            }
            else
            { 
                drv[0]["FileName"] = filename;
                if (filesize > 0)
                {
                    drv[0]["FileSize"] = CountSize(filesize);
                }
                else if (filesize == 0)
                {
                    drv[0]["FileSize"] = GetDynamicString("Down_Checking");
                }
                else if (filesize == -2 && drv[0]["FileSize"].ToString() == GetDynamicString("Down_Checking"))
                {
                    drv[0]["FileSize"] = GetDynamicString("Down_NotFound");
                }
                drv[0]["Percent"] = percent;
                if (percent >= 0)
                {
                    drv[0]["StringPercent"] = (percent < 100 ? string.Format("{0}%", percent) : GetDynamicString("Down_Completed"));
                }
                else
                {
                    drv[0]["StringPercent"] = GetDynamicString("Down_Failed");
                }
            }

            // Every row change also refreshes the overall progress bar.
            SetPercent();
            }));
        }
        /// <summary>
        /// 初始化数据表
        /// </summary>
        private void InitTable()
        {
            // This replaces the previous table with a new one, so BindTable has to run afterwards
            // for the list view to show it.
            Data_FileList = new DataTable();
            DataColumn dc_FileID = new DataColumn("FileID", typeof(Guid));
            DataColumn dc_Name = new DataColumn("FileName", typeof(string));
            DataColumn dc_Size = new DataColumn("FileSize", typeof(string));
            DataColumn dc_Percent = new DataColumn("Percent", typeof(int));
            DataColumn dc_StringPercent = new DataColumn("StringPercent", typeof(string));

            Data_FileList.Columns.Add(dc_FileID);
            Data_FileList.Columns.Add(dc_Name);
            Data_FileList.Columns.Add(dc_Size);
            Data_FileList.Columns.Add(dc_Percent);
            Data_FileList.Columns.Add(dc_StringPercent);
        }
        private void InitLanguage()
        {
            LCUserLanguage.InitLanguageBySystem(this);
        }
        private string GetDynamicString(string key)
        {
            return LCUserLanguage.GetDynamicString(key);
        }
        #region 下载文件

        /// <summary>
        /// 开始下载
        /// </summary>
        private void GoUpdate()
        {
            if (CheckValroVel())
            {
                SetProgress(0);
                //启动下载线程
                T_Update = new Thread(StartDownload);
                // The worker thread starts only after the process check passes, and the click
                // handler returns at once.
                T_Update.Start();
            }
        }
        /// <summary>
        /// 下载线程
        /// </summary>
        private void StartDownload()
        {
            try
            {
                ShowInformation(GetDynamicString("LoadConfig"));
                //清空list
                InitTable();
                BindTable();

                // Counters and flags are reset before the list is fetched. Setting isFinished to
                // false here lets FinishDownload act once for this run.
                allFiles = 0;
                failDownloadFiles = 0;
                downloadedFiles = 0;
                isFinished = false;
                isDownError = false;
                allbytes = 0;
                dlbytes = 0;
                AllBytesGetCount = 0;
                SetButton(false);

                //显示提示------------------------
                ShowInformation("");


                ShowInformation(GetDynamicString("Down_UpdateList"));
                Thread.Sleep(0);
                //下载filelist.txt更新列表文件
                string FileList = RemoteUrl + "FileList.txt";
                string listFile = GetFileAbsoluteUrl("FileList.txt");
                WebClient client = new WebClient();
                // A WebProxy created with no address sends the request directly rather than
                // through a configured proxy.
                client.Proxy = new WebProxy();
                // The list is saved beside the executable. If this download throws, the catch
                // below marks an error and finishes the run.
                client.DownloadFile(FileList, listFile);

                // The list file gets its own completed row with a nominal 1024 bytes, shown as
                // 1.00 KB. It is not counted in allFiles.
                UpdateRow(Guid.NewGuid(), "FileList.txt", 1024, 100);
                ShowInformation("");

                //读取list并下载
                DownloadFiles();
            }
            catch (Exception)
            {
                //文件列表下载不下来
                isDownError = true;
                FinishDownload();
                ShowInformation(GetDynamicString("Down_UpdateList_Failed"));
            }
        }
        /// <summary>
        /// 计算哪些文件需要下载
        /// </summary>
        private void DownloadFiles()
        {
            try
            {
                string filelist = GetFileAbsoluteUrl("FileList.txt");
                
                StreamReader sr = new StreamReader(filelist);
                
                allFiles = 0;
                lines = new Queue<string>();
                String line;
                while ((line = sr.ReadLine()) != null)
                {
                    // Blank lines are skipped, so allFiles counts exactly the paths queued. An
                    // empty list leaves allFiles at 0 and the queue empty.
                    if (string.IsNullOrEmpty(line)) continue;

                    lines.Enqueue(line);
                    allFiles++;
                }
                sr.Close();
                // Reading happens on this thread, then a second thread drains the queue. T_Update
                // is reassigned here, so StopUpdate affects this newer thread.
                T_Update = new Thread(GoStart);
                T_Update.Start();
            }
            catch
            { 
                //文件列表下载不下来
                ShowInformation(GetDynamicString("Down_UpdateList_Failed"));
                isDownError = true;
                FinishDownload();
            }
        }
        
        /// <summary>
        /// Filled by DownloadFiles and emptied by GoStart.
        /// </summary>
        Queue<string> lines;
        /// <summary>
        /// Set while one file is in flight and cleared in the finally block of AfterMutilParams, so
        /// files download one after another.
        /// </summary>
        bool inProcess;
        private void GoStart()
        {
            if (lines == null)
            {
                return;
            }
            while (lines.Count > 0)
            {
                // The loop polls once a second, so each file starts up to a second after the
                // previous one ends. The thread leaves once the last path is dequeued, while that
                // last download may still be running.
                Thread.Sleep(1000);
                if (!inProcess)
                {
                    inProcess = true;
                    string filename = lines.Dequeue();
                    MyTask task = new MyTask(filename);
                    MyMutilParamsDelegate del = new MyMutilParamsDelegate(task.DownLoad);
                    // The delegate's BeginInvoke runs DownLoad on a thread-pool thread and calls
                    // AfterMutilParams when it completes.
                    del.BeginInvoke(filename, new AsyncCallback(AfterMutilParams), null);
                }
            }
        }
        public void AfterMutilParams(IAsyncResult result)
        {
            string Filename = "";
            string _oldName = "";
            Guid f = Guid.NewGuid();
            try
            {
                // The cast to AsyncResult recovers the delegate, so EndInvoke can return
                // DownLoad's string. If that string is empty, the method returns early, and the
                // finally block still clears inProcess.
                System.Runtime.Remoting.Messaging.AsyncResult async = (System.Runtime.Remoting.Messaging.AsyncResult)result;
                MyMutilParamsDelegate mdel = (MyMutilParamsDelegate)async.AsyncDelegate;
                Filename = mdel.EndInvoke(result);
                _oldName = Filename;
                if (string.IsNullOrEmpty(Filename))
                {
                    return;
                }

                bool HasSub = false;
                string URL = RemoteUrl + Filename;
                
                //判断文件是否包含目录
                if (Filename.IndexOf('/') >= 0)
                {
                    string _name = Filename.Substring(Filename.LastIndexOf("/") + 1);
                    // Forward slashes become backslashes for the local path, so lang/a.xml becomes
                    // lang\a.xml. URL keeps the original form.
                    Filename = Filename.Replace('/', '\\');
                    HasSub = true;
                }

                // Shows the row in its checking state, with size 0 and 0 percent, before any
                // request is made.
                UpdateRow(f,_oldName, 0, 0);

                string LocalFile = GetFileAbsoluteUrl(Filename);
                // A path that resolves outside the executable's folder, for example one with ..\
                // segments, is refused by throwing. The catch counts this as a failure.
                if (!IsInProgramFolder(LocalFile))
                {
                    throw new IOException(Filename);
                }
                if (HasSub)
                {
                    // The folder is everything before the last backslash. CreateDirectory also
                    // creates any missing parent folders.
                    string dir = LocalFile.Substring(0, LocalFile.LastIndexOf('\\'));
                    if (!Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }
                }
                DownFile(f, _oldName, URL, LocalFile);
            }
            catch (Exception)
            {
                // Any exception, including an HTTP error status or a timeout from DownFile, adds
                // one failure. The row is marked failed, and its size switches to not-found if it
                // still reads checking.
                this.isDownError = true;
                failDownloadFiles++;
                UpdateRow(f,_oldName, -2, -1);
            }
            finally
            {
                inProcess = false;
                // For example, with 3 queued files, FinishDownload runs after the third file ends,
                // whether it downloaded or failed.
                if (downloadedFiles == allFiles || failDownloadFiles+downloadedFiles==allFiles)
                {
                    FinishDownload();
                }
            }
        }
        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="URL"></param>
        /// <param name="Filename"></param>
        private void DownFile(Guid myid,string _oldName, string URL, string Filename)
        {
            HttpWebRequest Myrq = (HttpWebRequest)HttpWebRequest.Create(URL);
            Myrq.Proxy = new WebProxy();
            Myrq.Timeout = 10000; //10秒超时
            // GetResponse throws on error statuses and when the 10-second timeout passes, leaving
            // the caller's catch to record the failure.
            HttpWebResponse myrp = (HttpWebResponse)Myrq.GetResponse();

            // ContentLength is -1 when the server sends no length. UpdateRow then leaves the size
            // cell unchanged, and the percent below falls back to 0 while reading and 100 at the
            // end.
            long totalBytes = myrp.ContentLength;
            AllBytesGetCount++;
            string _name = URL.Substring(URL.LastIndexOf("/")+1);
            UpdateRow(myid,_oldName, totalBytes, 0);
            BindTable();

            Stream st = myrp.GetResponseStream();
            // FileMode.Create creates the local file or truncates an existing one.
            Stream so = new FileStream(Filename, FileMode.Create);


            long totalDownloadedByte = 0;
            byte[] by = new byte[1024];
            int osize = st.Read(by, 0, by.Length);
            while (osize > 0)
            {
                totalDownloadedByte = osize + totalDownloadedByte;
                // Before each write, pumps the pending dispatcher work of the calling thread once.
                WpfApplication.DoEvents();


                so.Write(by, 0, osize);
                osize = st.Read(by, 0, by.Length);


                // The percent uses bytes received so far, rounded to two decimals then scaled:
                // 51200 of 204800 bytes gives 0.25, then 25.
                int percent = totalBytes > 0 ? (int)(Math.Round(((double)totalDownloadedByte / (double)totalBytes), 2) * 100) : (osize > 0 ? 0 : 100);


                this.dlbytes += osize;
                // While more data remains, -1 is passed as the size so the size cell stays as it
                // is. On the final pass osize is 0, so the total received is passed and the cell
                // shows the actual size.
                UpdateRow(myid,_oldName, osize > 0 ? -1 : totalDownloadedByte, percent);

                Thread.Sleep(0);
            }
            // downloadedFiles grows only after the copy loop ends, and the streams are closed
            // after that.
            downloadedFiles++;
            so.Close();
            st.Close();
        }

        /// <summary>
        /// 完成下载
        /// </summary>
        private void FinishDownload()
        {
            // The isFinished guard makes repeated calls do nothing until StartDownload clears it
            // again. A failure to delete the list file is ignored.
            if (!isFinished)
            {
                isFinished = true;
                string _s = GetDynamicString("Down_Finished");
                if (isDownError)
                {
                    _s += GetDynamicString("Down_Finished_HasError");
                }
                ShowInformation(_s);
                SetButton(true);
                try
                {
                    File.Delete(GetFileAbsoluteUrl("FileList.txt"));
                }catch
                {
                }
            }
        }

        /// <summary>
        /// 显示提示
        /// </summary> 
        private void ShowInformation(string message)
        {
            Dispatcher.BeginInvoke(
                DispatcherPriority.ContextIdle,
                new ThreadStart(
                    delegate
                    {
                        LB_StatusHint.Content = message;
                    }
                    )
                );
            
        }

        /// <summary>
        /// 转换文件大小
        /// </summary>
        /// <param name="Size"></param>
        /// <returns></returns>
        public string CountSize(long Size)
        {
            string m_strSize = "";
            long FactSize = 0;
            FactSize = Size;
            // Thresholds are powers of 1024: 500 prints as 500.00 B, 1536 as 1.50 KB, and 3145728
            // as 3.00 MB.
            if (FactSize < 1024.00)
                m_strSize = FactSize.ToString("F2") + " B";
            else if (FactSize >= 1024.00 && FactSize < 1048576)
                m_strSize = (FactSize / 1024.00).ToString("F2") + " KB";
            else if (FactSize >= 1048576 && FactSize < 1073741824)
                m_strSize = (FactSize / 1024.00 / 1024.00).ToString("F2") + " MB";
            else if (FactSize >= 1073741824)
                m_strSize = (FactSize / 1024.00 / 1024.00 / 1024.00).ToString("F2") + " GB";
            return m_strSize;
        }

        /// <summary>
        /// 设置按钮的可用/不可用状态
        /// </summary>
        /// <param name="enable"></param>
        private void SetButton(bool enable)
        {
            Dispatcher.BeginInvoke(
                DispatcherPriority.ContextIdle,
                new ThreadStart(
                    delegate
                    {
                        Btn_Update.IsEnabled = enable;
                        // Half opacity shows the disabled state while a run is active.
                        Btn_Update.Opacity = (enable ? 1 : 0.5);
                    }
                    )
                );
        }

        #endregion

        /// <summary>
        /// 停止更新
        /// </summary>
        public void StopUpdate()
        {
            if (T_Update != null)
            {
                // T_Update holds the list-fetching thread until DownloadFiles replaces it with the
                // queue-draining thread, so this aborts whichever thread was stored last.
                T_Update.Abort();
            }
        }

        /// <summary>
        /// 遍历ListView的UI树
        /// </summary>
        public void GetGridUIElement() 
        {
            MyTList.Clear();
            for (int i = 0; i < LV_Files.Items.Count; i++)
            {
                // ContainerFromIndex gives null for items that have no generated container, and
                // those items are skipped.
                ListViewItem item = LV_Files.ItemContainerGenerator.ContainerFromIndex(i) as ListViewItem;

                if (item != null)
                {
                    GetFrameworkElementByName1<ContentPresenter>(item, MyTList);

                }
            } 
        }
        private static void GetFrameworkElementByName1<T>(FrameworkElement referenceElement, List<FrameworkElement> TemplateList) where T : FrameworkElement
        {
            FrameworkElement frameworkElement = null;

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(referenceElement); i++)
            {
                frameworkElement = VisualTreeHelper.GetChild(referenceElement, i) as FrameworkElement;

                // Only the exact type matches, not subclasses. The search stops descending at a
                // match, so presenters nested inside a matched one are not collected.
                if (frameworkElement != null && frameworkElement.GetType() == typeof(T))
                {
                    TemplateList.Add(frameworkElement);
                }
                else if (frameworkElement != null)
                {
                    GetFrameworkElementByName1<T>(frameworkElement, TemplateList);
                }
            }
        }

        public void SetProgress(double v_prog)
        {
            Dispatcher.BeginInvoke(
                    DispatcherPriority.ContextIdle,
                    new ThreadStart(
                        delegate
                        {
                            // The label changes only for positive values, so 0 keeps the previous
                            // text.
                            if (v_prog > 0)
                            {
                                LB_Progress.Content = string.Format("{0}%",v_prog);
                            }

                            //设置进度条进度，使用Margin
                            double v_allWidth = win.Width - 20;
                            // The overlay's left margin grows with progress. With a 520-wide
                            // window the track is 500, so 40 percent gives a left margin of 200.
                            double v_progWidth = v_allWidth * (v_prog / 100);
                            bg_white.Margin = new Thickness(v_progWidth, 0, 1, 0);

                            bg_white.UpdateLayout();
                            this.UpdateLayout();
                        })
            );
        }

        /// <summary>
        /// 读取升级地址
        /// </summary>
        private string ReadUpdateUrl()
        {
            try
            {
                string file = GetFileAbsoluteUrl("LiveChat.exe.config");
                XmlDocument _doc = new XmlDocument();
                // A null XmlResolver stops external resources, such as a DTD, from being fetched
                // while loading.
                _doc.XmlResolver = null;
                _doc.Load(file);

                XmlElement root = _doc.DocumentElement;
                XmlNodeList nodes =
                root.SelectNodes("/configuration/appSettings/add[@key='UpdateUrl']");


                if (nodes.Count>0)
                {
                    string _url = nodes[0].Attributes["value"].Value; 
                    // Takes the first appSettings entry whose key is UpdateUrl. A non-blank value
                    // without a trailing slash gets one, so file names can be appended directly.
                    if (_url.Trim() != "" && !_url.EndsWith("/"))
                    {
                        _url = _url + "/";
                    }
                    return _url;
                }
                else
                {
                    return "";
                }

            }
            catch 
            {
                // A missing file, bad XML or a missing value attribute all end up here and return
                // an empty string, which Init replaces with its default.
                return "";
            }
        }

        #region File

        public string GetFileAbsoluteUrl(string file)
        {
            // Paths are built from the running executable's full path, cut at the last backslash.
            // An empty name gives the folder with a trailing backslash, which IsInProgramFolder
            // uses as its base.
            string _path = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName; 
            
            _path = _path.Substring(0, _path.LastIndexOf("\\"));
            return _path + "\\" + file;
        }

        private bool IsInProgramFolder(string fullPath)
        {
            string baseDir = Path.GetFullPath(GetFileAbsoluteUrl(""));
            // Both sides go through GetFullPath, which resolves .. segments, and the prefix check
            // ignores case.
            return Path.GetFullPath(fullPath).StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
        }
        #endregion

        #region ListView_ThumbEvent

        void PART_HeaderGripper_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            foreach (GridViewColumn column in this.GV_Files.Columns)
            {
                // After a header drag, any column 40 wide or narrower is set to 40, except the one
                // whose header reads ID.
                if (column.Width <= 40 && column.Header.ToString() != "ID")
                {
                    column.Width = 40;
                }
            }
        } 

        #endregion ListView_ThumbEvent

        private void LV_Files_Loaded(object sender, RoutedEventArgs e)
        {
            GetGridUIElement();
        }

        private void LV_Files_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

        }

        private void LV_Files_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void Btn_Exit_Click(object sender, RoutedEventArgs e)
        {
            //检查线程是否在活动
            try
            {
                // Confirmation is asked only while a run is unfinished. After OK, or when idle,
                // the named executable is started, and the updater exits even if starting it
                // failed.
                if (!isFinished)
                {
                    if (MessageBox.Show(GetDynamicString("Confirm_Quit"), "", MessageBoxButton.OKCancel) != MessageBoxResult.OK)
                    {
                        return;
                    }
                }
                string valrovel = GetFileAbsoluteUrl("LiveChat.exe"); 
                Process app = new Process();
                app.StartInfo.FileName = valrovel;
                app.StartInfo.Arguments = "";
                app.Start();
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format(GetDynamicString("Error_Exe"), ex.Message));
            }
            Environment.Exit(0);
        }

        private void Btn_Update_Click(object sender, RoutedEventArgs e)
        {
            GoUpdate();
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Each menu item's Tag holds a base URL that replaces RemoteUrl for the next run. It
            // is used as given, with no trailing slash added.
            this.RemoteUrl = (sender as MenuItem).Tag.ToString();
            TB_UpdateUrl.Text = this.RemoteUrl ?? "";
        }
    }
}
