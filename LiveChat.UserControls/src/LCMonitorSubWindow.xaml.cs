/*
 * Hosts one of several monitor panels in a dialog owned by the monitor main window, choosing the
 * panel by the OperationType given to the constructor. The constructors store search or statistics
 * parameters in public fields and start a 500 ms timer. When the timer fires, it waits until the
 * content border exists, then queues UpdateFrameLayout on the UI dispatcher. That call builds the
 * panel once, copies the stored fields into it and sets the window title. Init pushes fresh values
 * into a window that is being reused, and hiding or closing the window activates the main window
 * again.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Threading;
using LiveChat.CustomControls;
using LiveChat.Entities;
using System.Windows.Media.Animation;
using System.Timers;

namespace LiveChat.UserControls
{
    /// <summary>
    /// Interaction logic for LCMonitorSubWindow.xaml
    /// </summary>
    public partial class LCMonitorSubWindow : LiveChat.CustomControls.CustomWindow
    {
        static LCMonitorSubWindow()
        {
            // Points the default style key at this type, so the theme looks up a style keyed to
            // LCMonitorSubWindow rather than the one for the base CustomWindow.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LCMonitorSubWindow), new FrameworkPropertyMetadata(typeof(LCMonitorSubWindow)));
        }
        public LCMonitorMainGrid MonitorMainGrid;
        /// <summary>
        /// Holds the panel placed in contentborder; it is typed as UserControl, so each branch
        /// casts it to the concrete panel that matches operate.
        /// </summary>
        public UserControl mg;
        /// <summary>
        /// Runs a single 500 ms delay before the content is built; the handler stops it on each
        /// tick and restarts it only while contentborder is still null.
        /// </summary>
        System.Timers.Timer ts;

        /// <summary>
        /// Set to true only at the end of UpdateFrameLayout; while it is false, the timer handler
        /// keeps trying to build the content.
        /// </summary>
        private bool isBindControls;
        private OperationType operate;
        public OperationType Operate
        {
            get { return operate; }
            set { operate = value; }
        }

        /// <summary>
        /// strkey, strUserName, autouserid, dtStart, dtEnd, iscount and Data feed the satisfaction
        /// detail panel, and strkey with the date range also feeds the history panel.
        /// </summary>
        public string strkey = "";
        public string strUserName = "";
        public bool IsSearch = true;


        /// <summary>
        /// column, value, isPrecise, startTime and chatTime feed the system log export panel;
        /// chatTime is handed over as its endTime.
        /// </summary>
        public string column = "";
        public string value = "";
        public bool isPrecise = true;
        public DateTime startTime = DateTime.MinValue;
        public DateTime chatTime = DateTime.MaxValue;
        /// <summary>
        /// None of the constructors assigns Data, so a caller must set it before the satisfaction
        /// panel is built, or the panel receives null.
        /// </summary>
        public DataSet Data;
        public int autouserid;
        public DateTime dtStart;
        public DateTime dtEnd;
        public bool iscount;
        public LCMonitorSubWindow ParentWindow;
        public LCMonitorHistory MonitorHistory;
        /// <summary>
        /// InitLanguage runs before InitializeComponent, so its settings are applied before the
        /// XAML content loads. The timer starts here, but its first tick comes 500 ms later, after
        /// the chained constructors have stored their fields.
        /// </summary>
        public LCMonitorSubWindow(OperationType opratetype, LCMonitorMainGrid maingrid)
        {
            InitLanguage();
            this.InitializeComponent();
            Layout = Layout.Y_posTitle___Above__DockFull;
            Operate = opratetype;
            this.MonitorMainGrid = maingrid;
            this.Owner = maingrid.monitorMainWindow;
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            ts = new System.Timers.Timer();
            ts.Interval = 500;
            // Elapsed is raised on a thread-pool thread, not the UI thread, which is why the
            // handler goes through the Dispatcher before touching controls.
            ts.Elapsed += new ElapsedEventHandler(ts_Elapsed); ;
            ts.Start();
            this.AllowResize = false;
        }

        /// <summary>
        /// Constructor used for the system log export, carrying the search column, value, precise
        /// flag and time range into the fields read when the panel is built.
        /// </summary>
        public LCMonitorSubWindow(OperationType opratetype, LCMonitorMainGrid maingrid, bool isSearch, string searchColumn, string searchValue, bool isprecise, DateTime StartTime, DateTime ChatTime)
            : this(opratetype, maingrid)
        {
            IsSearch = isSearch;
            column = searchColumn;
            value = searchValue;
            isPrecise = isprecise;
            startTime = StartTime;
            chatTime = ChatTime;
            this.AllowResize = false;
            this.Owner = maingrid.monitorMainWindow;
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
        }

        /// <summary>
        /// intid is only read and copied into autouserid, so the caller's variable is never written
        /// back despite the ref modifier.
        /// </summary>
        public LCMonitorSubWindow(OperationType opratetype, LCMonitorMainGrid maingrid, string strKey, ref int intid, DateTime start, DateTime end, bool Iscount, string strName)
            : this(opratetype, maingrid)
        {
            strkey = strKey;
            this.autouserid = intid;
            this.dtStart = start;
            this.dtEnd = end;
            this.iscount = Iscount;
            this.strUserName = strName;
            this.AllowResize = false;
            this.Owner = maingrid.monitorMainWindow;
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
        }

        /// <summary>
        /// Returns the same resource dictionary path whatever the window state.
        /// </summary>
        public override string GetResourceDictionaryFileName(WindowState state)
        {
            return "/LiveChat.UserControls;component/Themes/resFrameStyleLCMonitorSubWindow.xaml";
        }
        /// <summary>
        /// Queued at ContextIdle priority, so it runs on the UI thread only after pending
        /// higher-priority dispatcher work has been handled. The Child null check means a second
        /// call leaves an already built panel untouched.
        /// </summary>
        private void UpdateFrameLayout()
        {
            Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new ThreadStart(delegate()
            {

                if (contentborder.Child == null)
                {
                    switch (operate)
                    {
                        case OperationType.MonitorSystemSetting:
                            contentborder.Child = new LCMonitorSystemSetting(this, MonitorMainGrid);
                            mg = contentborder.Child as LCMonitorSystemSetting;
                            if (subwintitletext != null)
                            {
                                subwintitletext.Text = MonitorMainGrid.GetDynamicString("SystemSettingTab");
                            }
                            break;
                        case OperationType.MonitorSatisfactionDetail:
                            // Every property is assigned before MyInit is called, so the panel's
                            // own initialisation sees the key, user, dates, count flag and data.
                            contentborder.Child = new LCMonitorSatisfactionDetail();
                            mg = contentborder.Child as LCMonitorSatisfactionDetail;
                            if (subwintitletext != null)
                            {
                                subwintitletext.Text = LCUser.GetLanguageStringForRead(strUserName) + MonitorMainGrid.GetDynamicString("M_Stat_SatisfactionComment");
                            }
                            ((LCMonitorSatisfactionDetail)mg).monitorMainGrid = this.MonitorMainGrid;
                            ((LCMonitorSatisfactionDetail)mg).MyWinKey = strkey;
                            ((LCMonitorSatisfactionDetail)mg).AutoUserId = autouserid;
                            ((LCMonitorSatisfactionDetail)mg).UserName = strUserName;
                            ((LCMonitorSatisfactionDetail)mg).StartDate = dtStart;
                            ((LCMonitorSatisfactionDetail)mg).EndDate = dtEnd;
                            ((LCMonitorSatisfactionDetail)mg).IsCount = iscount;
                            ((LCMonitorSatisfactionDetail)mg).Data = Data;
                            ((LCMonitorSatisfactionDetail)mg).MyInit();
                            break;
                        case OperationType.MonitorHistory:
                            contentborder.Child = new LCMonitorHistory();
                            mg = contentborder.Child as LCMonitorHistory;
                            if (subwintitletext != null)
                            {
                                subwintitletext.Text = MonitorMainGrid.GetDynamicString("HistoryTab");
                            }
                            ((LCMonitorHistory)mg).OpenSearch(5, strkey, dtStart, dtEnd);
                            break;
                        case OperationType.MonitorSystemLog:
                            contentborder.Child = new LCMonitorSystemLogExport(this, MonitorMainGrid, IsSearch);
                            mg = contentborder.Child as LCMonitorSystemLogExport;
                            if (subwintitletext != null)
                            {
                                subwintitletext.Text = MonitorMainGrid.GetDynamicString("M_History_Export");
                            }
                            ((LCMonitorSystemLogExport)mg).myParentwindow = this;
                            ((LCMonitorSystemLogExport)mg).MyInit();
                            ((LCMonitorSystemLogExport)mg).SearchColumn = this.column;
                            ((LCMonitorSystemLogExport)mg).SearchValue = this.value;
                            ((LCMonitorSystemLogExport)mg).isPrecise = this.isPrecise;
                            ((LCMonitorSystemLogExport)mg).startTime = this.startTime;
                            ((LCMonitorSystemLogExport)mg).endTime = this.chatTime;
                            break;
                        // No panel is created for this operation, so the border stays empty and
                        // the title comes from whatever the title text block already holds.
                        case OperationType.ServiceSubmitKnowledge:
                            break;
                    }
                    // The window caption mirrors the title text block, which the branch above has
                    // just set for the chosen panel.
                    this.Title = subwintitletext.Text;
                    this.Activate();
                    // Marks the content as built, so a later timer tick does not schedule the
                    // build again.
                    isBindControls = true;
                }
            }));
        }


        /// <summary>
        /// Refreshes a window that already exists. The settings and satisfaction cases reuse the
        /// current Child, but the history and log cases replace it with a new panel on each call.
        /// isBindControls is not changed here.
        /// </summary>
        public void Init()
        {
            switch (operate)
            {
                case OperationType.MonitorSystemSetting:
                    if (contentborder.Child != null)
                    {
                        mg = contentborder.Child as LCMonitorSystemSetting;
                    }
                    if (mg != null && mg is LCMonitorSystemSetting)
                    {
                        (mg as LCMonitorSystemSetting).InitData();
                    }
                    break;
                case OperationType.MonitorSatisfactionDetail:
                    if (contentborder.Child != null)
                    {
                        // When the border is empty, mg keeps its previous value, and the cast
                        // below works on that earlier panel.
                        mg = contentborder.Child as LCMonitorSatisfactionDetail;
                    }
                    if (subwintitletext != null)
                    {
                        subwintitletext.Text = LCUser.GetLanguageStringForRead(strUserName) + MonitorMainGrid.GetDynamicString("M_Stat_SatisfactionComment");
                    }
                    ((LCMonitorSatisfactionDetail)mg).MyWinKey = strkey;
                    ((LCMonitorSatisfactionDetail)mg).AutoUserId = autouserid;
                    ((LCMonitorSatisfactionDetail)mg).UserName = strUserName;
                    ((LCMonitorSatisfactionDetail)mg).StartDate = dtStart;
                    ((LCMonitorSatisfactionDetail)mg).EndDate = dtEnd;
                    ((LCMonitorSatisfactionDetail)mg).IsCount = iscount;
                    ((LCMonitorSatisfactionDetail)mg).Data = Data;
                    ((LCMonitorSatisfactionDetail)mg).MyInit();
                    break;
                case OperationType.MonitorHistory:
                    contentborder.Child = new LCMonitorHistory();
                    mg = contentborder.Child as LCMonitorHistory;
                    if (subwintitletext != null)
                    {
                        subwintitletext.Text = MonitorMainGrid.GetDynamicString("HistoryTab");
                    }
                    ((LCMonitorHistory)mg).OpenSearch(5, strkey, dtStart, dtEnd);
                    break;
                case OperationType.MonitorSystemLog:
                    contentborder.Child = new LCMonitorSystemLogExport(this, MonitorMainGrid, IsSearch);
                    mg = contentborder.Child as LCMonitorSystemLogExport;
                    if (subwintitletext != null)
                    {
                        subwintitletext.Text = MonitorMainGrid.GetDynamicString("M_History_Export");
                    }
                    ((LCMonitorSystemLogExport)mg).MyInit();
                    ((LCMonitorSystemLogExport)mg).SearchColumn = this.column;
                    ((LCMonitorSystemLogExport)mg).SearchValue = this.value;
                    ((LCMonitorSystemLogExport)mg).isPrecise = this.isPrecise;
                    ((LCMonitorSystemLogExport)mg).startTime = this.startTime;
                    ((LCMonitorSystemLogExport)mg).endTime = this.chatTime;
                    break;
                case OperationType.ServiceSubmitKnowledge:
                    break;
            }
            this.Title = subwintitletext.Text;
            this.Activate();
        }

        /// <summary>
        /// Stopping the timer first keeps a second Elapsed from running this handler while the
        /// first is still deciding.
        /// </summary>
        private void ts_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (ts != null)
            {
                ts.Stop();
            }
            try
            {
                // contentborder is null until the XAML content has loaded; in that case the else
                // branch restarts the timer to check again after another 500 ms.
                if (contentborder != null)
                {
                    if (!isBindControls)
                    {
                        ThreadStart threadStart = new ThreadStart(delegate()
                        {
                            UpdateFrameLayout();
                        });
                        // The new thread only calls UpdateFrameLayout, which itself queues the
                        // work on the dispatcher; the timer is not restarted on this path, so the
                        // build is scheduled once.
                        new Thread(threadStart).Start();
                    }

                }
                else
                {
                    if (!isBindControls && ts != null)
                    {
                        ts.Start();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception while scheduling is shown to the user through the main grid's
                // alert box as an error.
                MonitorMainGrid.ShowAlertBox("LCMonitorSubWindow", "ts_Elapsed", MonitorMainGrid.GetDynamicString("ExceptionTitle_Default"), MonitorMainGrid.GetDynamicString("ExceptionDescription_Default"), ex, AlertType.ERROR);
            }
        }
        private void InitLanguage()
        {
            LCUserLanguage.InitLanguageBySetting(this);
        }
        /// <summary>
        /// Looks strings up through LCUserLanguage directly, unlike the panel code above, which
        /// goes through MonitorMainGrid.GetDynamicString.
        /// </summary>
        public string GetDynamicString(string key)
        {
            return LCUserLanguage.GetDynamicString(key);
        }

        private void CustomWindow_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Pressing Escape closes the window, which also passes through OnClose below.
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                this.Close();
            }
        }
        /// <summary>
        /// After the base hide logic runs, focus goes back to the main monitor window.
        /// </summary>
        public override void OnHide()
        {
            base.OnHide();
            this.focusParent();
        }
        /// <summary>
        /// Closing restores focus to the main window in the same way as hiding.
        /// </summary>
        public override void OnClose()
        {
            base.OnClose();
            this.focusParent();
        }
        private void focusParent()
        {
            // Both references are checked, because the grid or its main window may be missing when
            // this window goes away.
            if (MonitorMainGrid != null && MonitorMainGrid.monitorMainWindow != null)
            {
                MonitorMainGrid.monitorMainWindow.Activate();
            }

        }

    }
}
