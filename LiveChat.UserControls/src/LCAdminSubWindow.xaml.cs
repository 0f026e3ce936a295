/*
 * Hosts exactly one admin panel, chosen by an OperationType, and builds that panel later rather
 * than in the constructor. The constructor records the operation, the owner and the edit id, then
 * starts a 500 ms timer. Once contentborder exists, the timer callback hands off to
 * UpdateFrameLayout, which queues work on the UI dispatcher at ContextIdle. That work creates the
 * matching panel, wires it to this window, sets the localized title and marks the controls as
 * bound. Init re-runs the per-operation setup on the panel already in place, feeding it public
 * hand-off fields such as MyObject1, MyObject2 and the move-knowledge lists. Escape closes the
 * window, and hiding or closing reactivates the admin grid's parent window.
 */
using System;
using LiveChat.Entities;
using LiveChat.CustomControls;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Threading;
using System.Threading;
using System.Windows.Input;
using System.Data;
using LiveChat.ToolKit;
namespace LiveChat.UserControls
{
    /// <summary>
    /// Interaction logic for LCAdminSubWindow.xaml
    /// </summary>
    public partial class LCAdminSubWindow : CustomWindow
    {
        /// <summary>
        /// Supplies the owner window, the localized strings and the alert box used throughout; the
        /// main constructor assigns it only after Operate has been set, and focusParent checks it
        /// for null before use.
        /// </summary>
        public LCAdminMainGrid AdminMainGrid;
        #region Variables.
        /// <summary>
        /// Backing field of Operate; UpdateFrameLayout switches on this field while Init switches
        /// on the property, so both pick the panel type from the same value.
        /// </summary>
        private OperationType operate;
        /// <summary>
        /// Polls every 500 ms until contentborder exists, then triggers the one-time panel build;
        /// ts_Elapsed stops it on every tick and restarts it only while no panel has been bound.
        /// </summary>
        private System.Timers.Timer ts;
        /// <summary>
        /// Raised only through ExecuteOnUpdateEvent, always with DefaultEventArgs(true).
        /// </summary>
        public event DefaultEvent OnUpdate;
        /// <summary>
        /// Handed to the delete-system-log panel, through its constructor in UpdateFrameLayout and
        /// through its field in Init; only the four-argument constructor sets it.
        /// </summary>
        public LCAdminSystemLog adminSystemLog;
        #endregion
        #region Properties.
        /// <summary>
        /// Init picks its branch from this value and casts contentborder.Child to the matching
        /// panel type, so the value must agree with the operation the panel was built for.
        /// </summary>
        public OperationType Operate
        {
            get { return operate; }
            set { operate = value; Loadmaingrid(); }
        }

        /// <summary>
        /// Holds the panel created by UpdateFrameLayout as a plain UserControl; each case casts it
        /// back to its concrete type before configuring it.
        /// </summary>
        public UserControl mg;
        /// <summary>
        /// False until the dispatcher callback in UpdateFrameLayout creates a panel; while it is
        /// false, ts_Elapsed either keeps polling or starts the build.
        /// </summary>
        private bool isBindControls;
        #endregion
        #region Constructor section.
        /// <summary>
        /// Chains to the id overload with -1, the same value the Add branches of Init pass to their
        /// panels.
        /// </summary>
        public LCAdminSubWindow(OperationType optype, LCAdminMainGrid adminmg)
            : this(optype, adminmg, -1)
        {
            this.AllowResize = false;
        }
        /// <summary>
        /// Overriding DefaultStyleKey makes WPF look up the implicit style keyed to
        /// LCAdminSubWindow instead of the one it would inherit from CustomWindow.
        /// </summary>
        static LCAdminSubWindow()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(LCAdminSubWindow),
                new FrameworkPropertyMetadata(typeof(LCAdminSubWindow)));
        }
        /// <summary>
        /// IsSearch is assigned after the chained constructor has already started the timer, yet it
        /// is in place before the panel is built, because the build runs later through the UI
        /// dispatcher.
        /// </summary>
        public LCAdminSubWindow(OperationType optype, LCAdminMainGrid adminmg, bool m_IsSearch)
            : this(optype, adminmg, -1)
        {
            IsSearch = m_IsSearch;
            this.AllowResize = false;
        }

        /// <summary>
        /// Same ordering as the overload above: adminSystemLog and IsSearch are set before
        /// UpdateFrameLayout passes them to the delete-system-log panel constructor.
        /// </summary>
        public LCAdminSubWindow(OperationType optype, LCAdminMainGrid adminmg, bool m_IsSearch, LCAdminSystemLog systemLog)
            : this(optype, adminmg, -1)
        {
            IsSearch = m_IsSearch;
            adminSystemLog = systemLog;
            this.AllowResize = false;
        }
        /// <summary>
        /// For the edit knowledge item and edit folder operations this is read as a DataRow; for
        /// the web icon operation it is passed on unchanged as CurEditPicture.
        /// </summary>
        public object MyObject1;
        /// <summary>
        /// Unboxed with (int) in all four knowledge item and folder branches, so it must hold a
        /// boxed int there; null throws NullReferenceException and any other type throws
        /// InvalidCastException.
        /// </summary>
        public object MyObject2;
        /// <summary>
        /// Stays -1 unless an id is supplied; UpdateFrameLayout passes it to the edit group, edit
        /// user and web icon constructors, and Init passes it to the knowledge edit and web icon
        /// panels.
        /// </summary>
        private int editDataId = -1;
        public bool IsSearch = false;
        public string strXml = "";
        /// <summary>
        /// strIds, the two selection lists, DirectoryPosition and moveDataTable are consumed only
        /// by the move-knowledge panel in this window, so they must be set before the panel is
        /// built or before Init is called.
        /// </summary>
        public string strIds = "";
        public string MySelectedDirectoryList = "";
        public string MySelectedItemList = "";
        public DataSet dataSet;
        public DataTable moveDataTable;
        public int DirectoryPosition;
        /// <summary>
        /// Main constructor; InitLanguage runs before InitializeComponent, and Owner is set to the
        /// admin grid's parent window, which is the window that CenterOwner positions this one
        /// against.
        /// </summary>
        public LCAdminSubWindow(OperationType optype, LCAdminMainGrid adminmg, int id)
        {
            InitLanguage();
            InitializeComponent();
            this.Owner = adminmg.ParentWindow;
            this.Layout = LiveChat.CustomControls.Layout.SingleContent;
            // Assigning through the property also calls Loadmaingrid; no panel is created here,
            // because building is deferred to the timer.
            Operate = optype;
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            this.editDataId = id;
            this.AdminMainGrid = adminmg;
            this.AllowResize = false;
            // Elapsed fires on a thread-pool thread rather than the UI thread, and AutoReset keeps
            // its default of true, which is why ts_Elapsed stops the timer first.
            ts = new System.Timers.Timer();
            ts.Interval = 500;
            ts.Elapsed += new System.Timers.ElapsedEventHandler(ts_Elapsed);
            ts.Start();
        }

        /// <summary>
        /// Does nothing when no handler is attached; otherwise handlers receive this window as
        /// sender.
        /// </summary>
        public void ExecuteOnUpdateEvent()
        {
            if (this.OnUpdate != null)
            {
                OnUpdate(this, new DefaultEventArgs(true));
            }
        }
        /// <summary>
        /// Shortcut for Init(-1), which also resets editDataId to -1.
        /// </summary>
        public void Init()
        {
            Init(-1);
        }
        /// <summary>
        /// Reconfigures the panel already held by contentborder rather than creating one: it
        /// overwrites editDataId, reattaches ParentWindow, refreshes the caption and calls the
        /// panel's own initialisation. The Add branches always pass -1 to the panel whatever dataId
        /// is, while the edit group and edit user branches pass dataId.
        /// </summary>
        public void Init(int dataId)
        {
            editDataId = dataId;
            switch (Operate)
            {
                case OperationType.AdminAddGroup:
                    LCAdminAddGroup agobj = contentborder.Child as LCAdminAddGroup;
                    agobj.ParentWindow = this;
                    if (subwintitletext != null)
                    {
                        subwintitletext.Text = this.AdminMainGrid.GetDynamicString("A_AddGroup");
                    }
                    if (agobj != null)
                    {
                        agobj.Init(-1);
                    }
                    break;
                case OperationType.AdminEditGroup:
                    LCAdminAddGroup agobj1 = contentborder.Child as LCAdminAddGroup;
                    agobj1.ParentWindow = this;
                    if (subwintitletext != null)
                    {
                        subwintitletext.Text = AdminMainGrid.GetDynamicString("A_EditGroup");
                    }
                    agobj1.Init(dataId);
                    break;
                case OperationType.AdminAddUser:
                    LCAdminAddUser auobj = contentborder.Child as LCAdminAddUser;
                    auobj.ParentWindow = this;
                    if (subwintitletext != null)
                    {
                        subwintitletext.Text = AdminMainGrid.GetDynamicString("A_AddUserTab");
                    }
                    if (auobj != null)
                    {
                        auobj.Init(-1);
                    }
                    break;
                case OperationType.AdminEditUser:
                    LCAdminAddUser auobj1 = contentborder.Child as LCAdminAddUser;
                    auobj1.ParentWindow = this;
                    if (subwintitletext != null)
                    {
                        subwintitletext.Text = AdminMainGrid.GetDynamicString("A_EditUserTab");
                    }
                    auobj1.Init(dataId);
                    break;
                case OperationType.AdminEmailTemplate:
                    LCAdminEmailTemplate emailobj = contentborder.Child as LCAdminEmailTemplate;
                    emailobj.ParentWindow = this;
                    if (subwintitletext != null)
                    {
                        subwintitletext.Text = AdminMainGrid.GetDynamicString("A_MessageReplyTab");
                    }
                    emailobj.Init();
                    break;
                case OperationType.AdminEditWebIcon:
                    LCAdminEditWebIcon obj = contentborder.Child as LCAdminEditWebIcon;
                    obj.ParentWindow = this;
                    if (subwintitletext != null)
                    {
                        subwintitletext.Text = AdminMainGrid.GetDynamicString("A_IconSetTab");
                    }
                    // CurEditPicture is assigned before the panel's Init(editDataId) runs.
                    obj.CurEditPicture = MyObject1;
                    obj.Init(editDataId);
                    break;
                case OperationType.AdminAddKnowledgeItem:
                    LCAdminAddKnowledgeItem aoki = contentborder.Child as LCAdminAddKnowledgeItem;
                    if (aoki != null)
                    {
                        aoki.ParentWindow = this;
                        if (subwintitletext != null)
                        {
                            subwintitletext.Text = AdminMainGrid.GetDynamicString("A_NewKnowledgeItem");
                        }
                        // Only the add-item and add-folder branches test the cast result for null;
                        // here MyObject2 becomes the panel's DirectoryId.
                        aoki.DirectoryId = (int)MyObject2;
                        aoki.adminMainGrid = this.AdminMainGrid;
                        aoki.Init(-1);
                    }
                    break;
                case OperationType.AdminEditKnowledgeItem:
                    LCAdminAddKnowledgeItem aokinew = contentborder.Child as LCAdminAddKnowledgeItem;
                    // MyObject1 goes through 'as', so a value that is not a DataRow reaches the
                    // panel as null instead of throwing.
                    aokinew.MyDataRow = MyObject1 as DataRow;
                    aokinew.ParentWindow = this;
                    if (subwintitletext != null)
                    {
                        subwintitletext.Text = AdminMainGrid.GetDynamicString("A_EditKnowledgeItemTab");
                    }
                    aokinew.DirectoryId = (int)MyObject2;
                    aokinew.adminMainGrid = this.AdminMainGrid;
                    aokinew.Init(editDataId);
                    break;
                case OperationType.AdminAddKnowledgeDir:
                    LCAdminAddKnowledgeDir aokd = contentborder.Child as LCAdminAddKnowledgeDir;
                    if (aokd != null)
                    {
                        aokd.ParentWindow = this;
                        if (subwintitletext != null)
                        {
                            subwintitletext.Text = AdminMainGrid.GetDynamicString("A_NewKnowledgeDir");
                        }
                        aokd.adminMainGrid = this.AdminMainGrid;
                        aokd.DirectoryId = (int)MyObject2;
                        aokd.Init(-1);
                    }
                    break;
                case OperationType.AdminEditKnowledgeDir:
                    LCAdminAddKnowledgeDir aokd1 = contentborder.Child as LCAdminAddKnowledgeDir;
                    if (subwintitletext != null)
                    {
                        subwintitletext.Text = AdminMainGrid.GetDynamicString("A_EditKnowledgeDirTab");
                    }
                    aokd1.ParentWindow = this;
                    aokd1.MyDataRow = MyObject1 as DataRow;
                    aokd1.adminMainGrid = this.AdminMainGrid;
                    aokd1.DirectoryId = (int)MyObject2;
                    aokd1.Init(editDataId);
                    break;
                case OperationType.AdminDeleteSysemLog:
                    LCAdminDeteleSystemLog deleteSystemLog = contentborder.Child as LCAdminDeteleSystemLog;
                    if (subwintitletext != null)
                    {
                        subwintitletext.Text = AdminMainGrid.GetDynamicString("A_DeleteSysLogTab");
                    }
                    deleteSystemLog.ParentWindow = this;
                    deleteSystemLog.adminMainGrid = this.AdminMainGrid;
                    deleteSystemLog.adminSystemLog = this.adminSystemLog;
                    deleteSystemLog.isSearch = IsSearch;
                    deleteSystemLog.Init();
                    break;
                case OperationType.LCAdminInviteOtherSetting:
                    LCAdminInviteOtherSetting licios = contentborder.Child as LCAdminInviteOtherSetting;
                    if (subwintitletext != null)
                    {
                        subwintitletext.Text = AdminMainGrid.GetDynamicString("A_OtherSetting");
                    }
                    licios.ParentWindow = this;
                    licios.Init();
                    break;
                // Copies the current move hand-off fields onto the panel, including moveDataTable
                // as dataTable, so values changed after the build take effect when Init is called.
                case OperationType.AdminMoveKnowledge:
                    LCAdminMoveKnowledge LCkd3 = contentborder.Child as LCAdminMoveKnowledge;
                    if (subwintitletext != null)
                    {
                        subwintitletext.Text = AdminMainGrid.GetDynamicString("A_MoveKnowledge");
                    }
                    LCkd3.ParentWindow = this;
                    LCkd3.dataTable = moveDataTable;

                    LCkd3.strIds = strIds;
                    LCkd3.MySelectedDirectoryList = MySelectedDirectoryList;
                    LCkd3.MySelectedItemList = MySelectedItemList;
                    LCkd3.DirectoryPosition = DirectoryPosition;
                    LCkd3.Init();
                    break;
                case OperationType.AdminExportSystemLog:
                    LCAdminSystemLogExport LCsle = contentborder.Child as LCAdminSystemLogExport;
                    if (subwintitletext != null)
                    {
                        subwintitletext.Text = AdminMainGrid.GetDynamicString("A_ExportLogTab");
                    }
                    LCsle.ParentWindow = this;
                    LCsle.InitializeData();
                    break;
                case OperationType.AdminFAQ:
                    LCAdminFAQMaintenance LCFAQ = contentborder.Child as LCAdminFAQMaintenance;
                    if (subwintitletext != null)
                    {
                        subwintitletext.Text = AdminMainGrid.GetDynamicString("A_FAQ");
                    }
                    LCFAQ.ParentWindow = this;
                    LCFAQ.Init();
                    break;
            }
            // The title mirrors whatever caption the switch chose, so an Operate value without a
            // case keeps the previous caption as the title.
            this.Title = subwintitletext.Text;
            // Brings this window to the foreground after re-initialisation.
            this.Activate();
        }
        #endregion
        #region Public Methods
        public void Loadmaingrid()
        {
        }

        /// <summary>
        /// Creates the panel for the current operation once. BeginInvoke at ContextIdle runs the
        /// work on the UI thread after higher-priority work such as input, layout and rendering,
        /// and after any fields the caller set synchronously right after construction.
        /// </summary>
        private void UpdateFrameLayout()
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new ThreadStart(delegate
            {
                // Only an empty contentborder is filled; if Child is already set, nothing happens,
                // isBindControls stays false and the timer, already stopped by ts_Elapsed, is not
                // restarted.
                if (this.contentborder.Child == null)
                {
                    switch (operate)
                    {

                        // The add-group branch calls the panel's InitLanguage but not Init; the
                        // matching case in Init is what calls the panel's Init(-1).
                        case OperationType.AdminAddGroup:
                            this.contentborder.Child = new LCAdminAddGroup(this, AdminMainGrid);
                            mg = this.contentborder.Child as LCAdminAddGroup;
                            ((LCAdminAddGroup)mg).ParentWindow = this;
                            if (subwintitletext != null)
                            {
                                subwintitletext.Text = this.AdminMainGrid.GetDynamicString("A_AddGroup");
                            }
                            ((LCAdminAddGroup)mg).InitLanguage();
                            break;
                        case OperationType.AdminEditGroup:
                            // For group and user edits the id goes to the panel constructor,
                            // whereas the knowledge edit branches below pass it to the panel's
                            // Init.
                            this.contentborder.Child = new LCAdminAddGroup(this, AdminMainGrid, editDataId);
                            mg = this.contentborder.Child as LCAdminAddGroup;
                            ((LCAdminAddGroup)mg).ParentWindow = this;
                            if (subwintitletext != null)
                            {
                                subwintitletext.Text = AdminMainGrid.GetDynamicString("A_EditGroup");
                            }
                            break;
                        case OperationType.AdminEmailTemplate:
                            this.contentborder.Child = new LCAdminEmailTemplate(this);
                            mg = this.contentborder.Child as LCAdminEmailTemplate;
                            ((LCAdminEmailTemplate)mg).ParentWindow = this;
                            if (subwintitletext != null)
                            {
                                subwintitletext.Text = AdminMainGrid.GetDynamicString("A_MessageReplyTab");
                            }
                            ((LCAdminEmailTemplate)mg).Init();
                            break;
                        // Neither user branch calls the panel's Init here; the user cases in Init
                        // do, with -1 or the data id.
                        case OperationType.AdminAddUser:
                            this.contentborder.Child = new LCAdminAddUser(this, AdminMainGrid);
                            mg = this.contentborder.Child as LCAdminAddUser;
                            ((LCAdminAddUser)mg).ParentWindow = this;
                            if (subwintitletext != null)
                            {
                                subwintitletext.Text = AdminMainGrid.GetDynamicString("A_AddUserTab");
                            }
                            break;
                        case OperationType.AdminEditUser:
                            this.contentborder.Child = new LCAdminAddUser(this, AdminMainGrid, editDataId);
                            mg = this.contentborder.Child as LCAdminAddUser;
                            ((LCAdminAddUser)mg).ParentWindow = this;
                            if (subwintitletext != null)
                            {
                                subwintitletext.Text = AdminMainGrid.GetDynamicString("A_EditUserTab");
                            }
                            break;
                        // The add-item and add-folder branches set DirectoryId from MyObject2 but
                        // do not call the panel's Init, while the matching edit branches call
                        // Init(editDataId).
                        case OperationType.AdminAddKnowledgeItem:
                            this.contentborder.Child = new LCAdminAddKnowledgeItem(this);
                            mg = contentborder.Child as LCAdminAddKnowledgeItem;
                            ((LCAdminAddKnowledgeItem)mg).ParentWindow = this;
                            if (subwintitletext != null)
                            {
                                subwintitletext.Text = AdminMainGrid.GetDynamicString("A_NewKnowledgeItem");
                            }
                            ((LCAdminAddKnowledgeItem)mg).adminMainGrid = this.AdminMainGrid;
                            ((LCAdminAddKnowledgeItem)mg).DirectoryId = (int)MyObject2;

                            break;
                        case OperationType.AdminEditKnowledgeItem:
                            this.contentborder.Child = new LCAdminAddKnowledgeItem(this);
                            mg = contentborder.Child as LCAdminAddKnowledgeItem;
                            ((LCAdminAddKnowledgeItem)mg).MyDataRow = MyObject1 as DataRow;
                            ((LCAdminAddKnowledgeItem)mg).ParentWindow = this;
                            if (subwintitletext != null)
                            {
                                subwintitletext.Text = AdminMainGrid.GetDynamicString("A_EditKnowledgeItemTab");
                            }
                            ((LCAdminAddKnowledgeItem)mg).adminMainGrid = this.AdminMainGrid;
                            ((LCAdminAddKnowledgeItem)mg).DirectoryId = (int)MyObject2;
                            ((LCAdminAddKnowledgeItem)mg).Init(editDataId);
                            break;
                        case OperationType.AdminAddKnowledgeDir:
                            this.contentborder.Child = new LCAdminAddKnowledgeDir(this);
                            mg = contentborder.Child as LCAdminAddKnowledgeDir;
                            ((LCAdminAddKnowledgeDir)mg).ParentWindow = this;
                            if (subwintitletext != null)
                            {
                                subwintitletext.Text = AdminMainGrid.GetDynamicString("A_NewKnowledgeDir");
                            }
                            ((LCAdminAddKnowledgeDir)mg).adminMainGrid = this.AdminMainGrid;
                            ((LCAdminAddKnowledgeDir)mg).DirectoryId = (int)MyObject2;
                            break;
                        case OperationType.AdminEditKnowledgeDir:
                            this.contentborder.Child = new LCAdminAddKnowledgeDir(this);
                            mg = contentborder.Child as LCAdminAddKnowledgeDir;
                            if (subwintitletext != null)
                            {
                                subwintitletext.Text = AdminMainGrid.GetDynamicString("A_EditKnowledgeDirTab");
                            }
                            ((LCAdminAddKnowledgeDir)mg).ParentWindow = this;
                            ((LCAdminAddKnowledgeDir)mg).MyDataRow = MyObject1 as DataRow;
                            ((LCAdminAddKnowledgeDir)mg).adminMainGrid = this.AdminMainGrid;
                            ((LCAdminAddKnowledgeDir)mg).DirectoryId = (int)MyObject2;
                            ((LCAdminAddKnowledgeDir)mg).Init(editDataId);
                            break;
                        case OperationType.AdminFAQ:
                            this.contentborder.Child = new LCAdminFAQMaintenance(this, AdminMainGrid);
                            mg = this.contentborder.Child as LCAdminFAQMaintenance;
                            ((LCAdminFAQMaintenance)mg).ParentWindow = this;
                            if (subwintitletext != null)
                            {
                                subwintitletext.Text = AdminMainGrid.GetDynamicString("A_FAQ");
                            }
                            ((LCAdminFAQMaintenance)mg).Init();
                            break;
                        case OperationType.AdminDeleteSysemLog:
                            // adminSystemLog and IsSearch go to the constructor here, whereas Init
                            // assigns them to the panel's fields.
                            this.contentborder.Child = new LCAdminDeteleSystemLog(this, AdminMainGrid, adminSystemLog, IsSearch);
                            mg = this.contentborder.Child as LCAdminDeteleSystemLog;
                            ((LCAdminDeteleSystemLog)mg).ParentWindow = this;
                            if (subwintitletext != null)
                            {
                                subwintitletext.Text = AdminMainGrid.GetDynamicString("A_DeleteSysLogTab");
                            }
                            ((LCAdminDeteleSystemLog)mg).Init();
                            break;
                        case OperationType.AdminMoveKnowledge:
                            // strIds and moveDataTable go to the constructor; DirectoryPosition
                            // and the selection lists are set afterwards, before the panel's Init
                            // runs.
                            this.contentborder.Child = new LCAdminMoveKnowledge(this, this.AdminMainGrid, strIds, moveDataTable);
                            mg = this.contentborder.Child as LCAdminMoveKnowledge;
                            ((LCAdminMoveKnowledge)mg).ParentWindow = this;
                            if (subwintitletext != null)
                            {
                                subwintitletext.Text = AdminMainGrid.GetDynamicString("A_MoveKnowledge");
                            }
                            ((LCAdminMoveKnowledge)mg).DirectoryPosition = DirectoryPosition;
                            ((LCAdminMoveKnowledge)mg).MySelectedDirectoryList = MySelectedDirectoryList;
                            ((LCAdminMoveKnowledge)mg).MySelectedItemList = MySelectedItemList;
                            ((LCAdminMoveKnowledge)mg).Init();
                            break;
                        case OperationType.AdminEditWebIcon:
                            // The web icon branch passes editDataId to the constructor and then
                            // calls the parameterless Init, while the case in Init calls the
                            // panel's Init(editDataId) instead.
                            this.contentborder.Child = new LCAdminEditWebIcon(this, AdminMainGrid, editDataId);
                            mg = this.contentborder.Child as LCAdminEditWebIcon;
                            ((LCAdminEditWebIcon)mg).ParentWindow = this;
                            if (subwintitletext != null)
                            {
                                subwintitletext.Text = AdminMainGrid.GetDynamicString("A_IconSetTab");
                            }
                            ((LCAdminEditWebIcon)mg).CurEditPicture = MyObject1;
                            ((LCAdminEditWebIcon)mg).Init();
                            break;
                        case OperationType.LCAdminInviteOtherSetting:
                            this.contentborder.Child = new LCAdminInviteOtherSetting(this, AdminMainGrid);
                            mg = this.contentborder.Child as LCAdminInviteOtherSetting;
                            ((LCAdminInviteOtherSetting)mg).ParentWindow = this;
                            if (subwintitletext != null)
                            {
                                subwintitletext.Text = AdminMainGrid.GetDynamicString("A_OtherSetting");
                            }
                            ((LCAdminInviteOtherSetting)mg).Init();
                            break;
                        case OperationType.AdminExportSystemLog:
                            // The export panel receives IsSearch at construction; the export case
                            // in Init only calls InitializeData.
                            this.contentborder.Child = new LCAdminSystemLogExport(this, AdminMainGrid, IsSearch);
                            mg = this.contentborder.Child as LCAdminSystemLogExport;
                            ((LCAdminSystemLogExport)mg).ParentWindow = this;
                            if (subwintitletext != null)
                            {
                                subwintitletext.Text = AdminMainGrid.GetDynamicString("A_ExportLogTab");
                            }
                            ((LCAdminSystemLogExport)mg).InitializeData();
                            break;

                    }
                    // Runs inside the dispatcher callback, so the title and activation happen on
                    // the UI thread immediately after the panel exists.
                    this.Title = subwintitletext.Text;
                    this.Activate();


                    // Marks the one-time build as done, so that ts_Elapsed neither restarts
                    // polling nor starts another build.
                    isBindControls = true;
                }
            }));
        }

        #region Get Dynamic Resource Settings.

        #region Skin Files Init.

        /// <summary>
        /// Gets the resource dictionary file for custom window content.
        /// </summary>
        public override string GetResourceDictionaryFileName(WindowState state)
        {
            // The same pack URI is returned for every WindowState, so all window states share one
            // resource dictionary.
            return "/LiveChat.UserControls;component/Themes/resFrameStyleLCAdminSubWindow.xaml";
        }
        #endregion
        #endregion

        #endregion
        #region Native Events
        /// <summary>
        /// Timer callback running on a thread-pool thread. Example: if contentborder is still null
        /// at 500 ms, the timer is restarted and checks again at 1000 ms; once contentborder
        /// exists, a new thread is started whose only job is to call UpdateFrameLayout, which
        /// queues the real work on the UI dispatcher.
        /// </summary>
        private void ts_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (ts != null)
            {
                // Stopping first keeps the auto-resetting timer from firing again while this tick
                // is being handled.
                ts.Stop();
            }
            try
            {
                // Both conditions must hold to start the build: contentborder has been created and
                // no panel has been bound yet.
                if (this.contentborder != null && isBindControls == false)
                {
                    ThreadStart threadStart = new ThreadStart(delegate
                                                  {
                                                      UpdateFrameLayout();

                                                  });
                    new Thread(threadStart).Start();
                }
                else if (isBindControls == false && ts != null)
                {
                    ts.Start();
                }
            }
            catch (Exception ex)
            {
                // Only exceptions raised on this thread land here, reported with localized text, a
                // sound and a window, and the timer is not restarted afterwards; failures inside
                // the dispatched build happen later on the UI thread.
                this.AdminMainGrid.ShowAlertBox("LCAdminSubWindow", "ts_Elapsed",
                                                AdminMainGrid.GetDynamicString("A_Ex_ProcessErr1"),
                                                AdminMainGrid.GetDynamicString("A_Ex_ProcessErr2"), ex,
                                                AlertType.SoundAndWindow);
            }
        }

        #endregion
        #region Language supports.
        /// <summary>
        /// Applies the user's language setting to this window through LCUserLanguage.
        /// </summary>
        private void InitLanguage()
        {
            LCUserLanguage.InitLanguageBySetting(this);
        }

        /// <summary>
        /// Reads a localized string straight from LCUserLanguage, whereas the panel captions in
        /// this class come from AdminMainGrid.GetDynamicString.
        /// </summary>
        public string GetDynamicString(string key)
        {
            return LCUserLanguage.GetDynamicString(key);
        }
        #endregion

        #region Native Events.
        /// <summary>
        /// Acts on key release; every key other than Escape is ignored.
        /// </summary>
        private void CustomWindow_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
                this.Close();
        }
        #endregion

        /// <summary>
        /// custom child window hided, should do some nesscery prcesses, eg. Focus on parent window.
        /// </summary>
        public override void OnHide()
        {
            base.OnHide();
            this.focusParent();
        }

        /// <summary>
        /// custom child window close, should do some nesscery prcesses, eg. Focus on parent window.
        /// </summary>
        public override void OnClose()
        {
            base.OnClose();
            this.focusParent();
        }

        /// <summary>
        /// Activates the admin grid's parent window, and does nothing when either the grid or its
        /// parent window is null.
        /// </summary>
        private void focusParent()
        {
            if (this.AdminMainGrid != null
                && this.AdminMainGrid.ParentWindow != null)
            {
                this.AdminMainGrid.ParentWindow.Activate();
            }
        }
    }
}
