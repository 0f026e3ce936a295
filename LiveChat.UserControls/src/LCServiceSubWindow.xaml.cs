/*
 * Hosts one visitor conversation in its own window next to the main console. The constructors
 * store the operation type and the main grid, then start a 500 ms timer. Its ticks go through a
 * worker thread to UpdateFrameLayout, which fills contentborder once on the UI dispatcher. For an
 * independent cell it builds an LCPopChatWindow; for an offline message, RefreshBinding builds the
 * reply panel instead. After that, activation, moves and resizes ask the main grid to refresh the
 * knowledge window while this window's knowledge button is checked. Title text, face icon and
 * language flag are copied from the LCCellChatWinDow, and hiding or closing gives focus back to
 * the main console window.
 */
using System;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using LiveChat.Entities;
using LiveChat.CustomControls;
using System.Windows.Media.Imaging;
using System.Windows.Controls;

namespace LiveChat.UserControls
{
    /// <summary>
    /// LCServiceSubWindow.xaml 的交互逻辑
    /// </summary> 
    public partial class LCServiceSubWindow : CustomNonModeWindow
    {
        /// <summary>
        /// Main console grid. This window uses it to copy the robot and knowledge toggle state,
        /// drive the toolbar popups, refresh the knowledge window and report hiding; several
        /// callers check it for null before use.
        /// </summary>
        public LCServiceMainGrid_New ServiceMainGrid;
        /// <summary>
        /// The panel hosted in contentborder, either an LCPopChatWindow or an
        /// LCServiceReplyOfflineMessage; callers test its runtime type before casting.
        /// </summary>
        public UserControl mg;
        private System.Timers.Timer ts;
        /// <summary>
        /// Becomes true once UpdateFrameLayout has run its build step, after which ts_Elapsed stops
        /// starting new build threads.
        /// </summary>
        private bool isBindControls;
        private OperationType operate;
        /// <summary>
        /// Guid.Empty means RefreshBinding builds no reply panel.
        /// </summary>
        public System.Guid OfflineMessageId;
        public LCServiceViewOfflineMessages ParentMaingrid;
        /// <summary>
        /// Passed on to the offline reply panel when RefreshBinding creates it.
        /// </summary>
        public bool AllowControlEnable;
        /// <summary>
        /// Follows this window's knowledge-base toggle button and gates every call to
        /// freshKnowledgeWin.
        /// </summary>
        private bool isUsingKnowledge;

        public OperationType Operate
        {
            get { return operate; }
            set { operate = value; }
        }

        public event DefaultEvent OnUpdate;

        /// <summary>
        /// Overriding the default style key makes WPF look up a theme style keyed by this window
        /// type rather than the base window's style.
        /// </summary>
        static LCServiceSubWindow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LCServiceSubWindow), new FrameworkPropertyMetadata(typeof(LCServiceSubWindow)));
        }

        /// <summary>
        /// Stays -1 unless the id constructor receives another value.
        /// </summary>
        public int MyId = -1;
        public string strChatid = "";
        /// <summary>
        /// Content is not built here. Every 500 ms tick of the local timer runs ts_Elapsed, which
        /// checks contentborder and the isBindControls flag before handing off to
        /// UpdateFrameLayout.
        /// </summary>
        public LCServiceSubWindow(OperationType opratetype, LCServiceMainGrid_New maingrid, int id)
        {
            this.InitLanguage();
            InitializeComponent();
            MyId = id;
            IsMainWindow = false;
            Layout = Layout.Small;
            Operate = opratetype;
            ServiceMainGrid = maingrid;           
            System.Timers.Timer init = new System.Timers.Timer();
            init.Interval = 500;
            init.Elapsed += new ElapsedEventHandler(ts_Elapsed);
            ts = init;
            init.Start();
            this.AllowResize = false;
        }

        /// <summary>
        /// Chains to the id constructor with id -1 and keeps the window fixed-size.
        /// </summary>
        public LCServiceSubWindow(OperationType opratetype, LCServiceMainGrid_New maingrid)
            : this(opratetype, maingrid, -1)
        {
            this.AllowResize = false;
        }

        private System.Guid chatsessionid;
        /// <summary>
        /// The only resizable variant. It takes the session id from cell.winid and queues
        /// SetTitleImage, so the face icon is copied once the dispatcher is idle.
        /// </summary>
        public LCServiceSubWindow(OperationType opratetype, LCServiceMainGrid_New maingrid, LCCellChatWinDow cell)
            : this(opratetype, maingrid, -1)
        {            
            this.AllowResize = true;
            this.cell = cell;
            this.chatsessionid = cell.winid;
            ServiceMainGrid = maingrid;
            SetTitleImage();
        }

        /// <summary>
        /// Keeps the chat id string; the content still comes from the timer path like the other
        /// chained constructors.
        /// </summary>
        public LCServiceSubWindow(OperationType opratetype, LCServiceMainGrid_New maingrid,string strChatId)
            : this(opratetype, maingrid, -1)
        {
            this.strChatid = strChatId;
            this.AllowResize = false;
        }

        /// <summary>
        /// Does not chain, so InitLanguage is not called and MyId keeps its -1 initializer. Content
        /// for this variant comes from RefreshBinding, because UpdateFrameLayout's switch has no
        /// case for it.
        /// </summary>
        public LCServiceSubWindow(OperationType opratetype, LCServiceMainGrid_New maingrid, System.Guid messageid, LCServiceViewOfflineMessages parentmg)
        {
            OfflineMessageId = messageid;
            InitializeComponent();
            ParentMaingrid = parentmg;
            Layout = Layout.Small;                     
            Operate = opratetype;
            ServiceMainGrid = maingrid;           
            System.Timers.Timer init = new System.Timers.Timer();
            init.Interval = 500;
            init.Elapsed += new ElapsedEventHandler(ts_Elapsed);
            ts = init;
            init.Start();
            this.AllowResize = false;
        }

        /// <summary>
        /// Returns the same theme dictionary whatever the window state.
        /// </summary>
        public override string GetResourceDictionaryFileName(WindowState state)
        {
            return "/LiveChat.UserControls;component/Themes/resFrameStyleLCServiceSubWindow.xaml";
        }

        /// <summary>
        /// Replaces contentborder's child with a new reply panel only when the id is non-empty. mg
        /// is then re-read from the child, so it becomes null if the child is of any other type.
        /// </summary>
        public void RefreshBinding(System.Guid messageid)
        {
            OfflineMessageId = messageid;
            if (OfflineMessageId != System.Guid.Empty)
            {
                contentborder.Child = (LCServiceReplyOfflineMessage)new LCServiceReplyOfflineMessage(this, ServiceMainGrid, OfflineMessageId, AllowControlEnable);
            }
            mg = contentborder.Child as LCServiceReplyOfflineMessage;
        }

        /// <summary>
        /// Queued at ContextIdle on the UI thread because ts_Elapsed calls it from a worker thread.
        /// The Child null check means repeated timer ticks build the panel only once.
        /// </summary>
        void UpdateFrameLayout()
        {
            this.Dispatcher.BeginInvoke(
                System.Windows.Threading.DispatcherPriority.ContextIdle,
                (ThreadStart)(() =>
                    {
                        if (contentborder.Child == null)
                        {
                            switch (operate)
                            {
                                case OperationType.ServiceIndependentCell:
                                    // Builds the pop-out chat panel for the cell and copies the
                                    // cell's title into this window's header.
                                    contentborder.Child = new LCPopChatWindow(cell, ServiceMainGrid, this);
                                    mg = contentborder.Child as LCPopChatWindow;
                                    if (subwintitletext != null && cell != null)
                                    {
                                        subwintitletext.Text = cell.TitleText.Text;
                                    }
                                    LCPopChatWindow tmg = mg as LCPopChatWindow;
                                    // Subscribing to the pop-out's knowledge button lets this
                                    // window follow isUsingKnowledge and mirror the check onto the
                                    // main console.
                                    tmg.ChatToolBar1.Btn_KnowledgeBase.Checked += new RoutedEventHandler(Btn_KnowledgeBase_Checked);                                    
                                    tmg.ChatToolBar1.Btn_KnowledgeBase.Unchecked += new RoutedEventHandler(Btn_KnowledgeBase_Unchecked);
                                    // Starts the pop-out's robot toggle in the same state as the
                                    // main console's.
                                    tmg.ChatToolBar1.Btn_Robot.IsChecked = ServiceMainGrid.ChatToolBar1.Btn_Robot.IsChecked.Value;
                                    tmg.RefreshToolbar();                                    
                                    tmg.FocusEditor();
                                    // These three handlers are attached only for independent
                                    // cells, so only they refresh the knowledge window on
                                    // activation, move or resize.
                                    this.Activated += new EventHandler(LCServiceSubWindow_Activated);
                                    this.LocationChanged += new EventHandler(LCServiceSubWindow_LocationChanged);
                                    this.SizeChanged += new SizeChangedEventHandler(LCServiceSubWindow_SizeChanged);
                                    // Sets the language flag from the visitor's language, using
                                    // the same path as RefreshForLanguage.
                                    VisitorChangeLanguage(cell.Visitor.Lang);
                                    break;
                                case OperationType.ServiceModifyPassword:
                                    contentborder.Child = new LCServiceModifyPassword(this, ServiceMainGrid);
                                    mg = contentborder.Child as LCServiceModifyPassword;
                                    break;
                            }
                            // Runs for every operation type, so the window title always matches
                            // the header text once the build step has happened.
                            this.Title = subwintitletext.Text;
                            this.Activate();
                            isBindControls = true;                        
                        }
                    }
                    )
                );
        }

        /// <summary>
        /// Unchecking affects only this window; the main console's knowledge button stays as it is.
        /// </summary>
        private void Btn_KnowledgeBase_Unchecked(object sender, RoutedEventArgs e)
        {
            isUsingKnowledge = false;
        }

        /// <summary>
        /// Checks the main console's knowledge button only if it is not already checked, then marks
        /// this window as using knowledge and asks for a refresh.
        /// </summary>
        private void Btn_KnowledgeBase_Checked(object sender, RoutedEventArgs e)
        {
            if (!ServiceMainGrid.ChatToolBar1.Btn_KnowledgeBase.IsChecked.Value)
            {
                ServiceMainGrid.ChatToolBar1.Btn_KnowledgeBase.IsChecked = true;
            }
            isUsingKnowledge = true;
            freshKnowledgeWin();
        }

        /// <summary>
        /// Asks for a refresh whenever the window's size changes.
        /// </summary>
        void LCServiceSubWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {            
            freshKnowledgeWin();
        }

        /// <summary>
        /// Asks for a refresh whenever the window moves.
        /// </summary>
        void LCServiceSubWindow_LocationChanged(object sender, EventArgs e)
        {            
            freshKnowledgeWin();            
        }

        /// <summary>
        /// On activation, refreshes the knowledge window and puts focus back in the chat editor.
        /// Errors are only logged, so activation itself never fails.
        /// </summary>
        void LCServiceSubWindow_Activated(object sender, EventArgs e)
        {            
            freshKnowledgeWin();
            try
            {
                if (mg != null && mg.GetType() == typeof(LCPopChatWindow))
                {
                    ((LCPopChatWindow)mg).FocusEditor();
                }                
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "FocusEditor() of LCServiceSubWindow_Activated");
            }
        }

        /// <summary>
        /// Does nothing unless the knowledge button is checked and a main grid exists; otherwise it
        /// raises the main grid's knowledge refresh with this window as sender.
        /// </summary>
        private void freshKnowledgeWin()
        {            
            if (isUsingKnowledge && ServiceMainGrid!=null)
            {   
                ServiceMainGrid.ExecuteOnRefreshKnowledgeWin(this, new DefaultEventArgs());
            }
        }

        


        public void Init()
        {
            Init(-1);
        }

        /// <summary>
        /// The id argument is not read; only the title and activation are applied.
        /// </summary>
        public void Init(int id)
        {
            this.Title = subwintitletext.Text;
            this.Activate();
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a pool thread. While contentborder exists and the
        /// build has not run, each tick starts a thread that only queues UpdateFrameLayout to the
        /// dispatcher. Failures are shown through the main grid's alert box using localized
        /// strings.
        /// </summary>
        private void ts_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (ts != null)
            {
                ts.Stop();
            }
            try
            {
                if (contentborder != null && isBindControls == false)
                {
                    new Thread(
                        new ThreadStart(
                        ()=>
                        {
                            UpdateFrameLayout();
                        }
                        )).Start();
                }              
                else if (isBindControls == false && ts != null)
                {
                    ts.Start();
                }
            }
            catch (Exception ex)
            {
                ServiceMainGrid.ShowAlertBox("LCServiceSubWindow",
                    "ts_Elapsed",
                    GetDynamicString("Error_InitControl"),
                    GetDynamicString("Error_InitControl_Desc"),
                    ex, AlertType.FullError);
            }
        }

        private void CustomWindow_KeyUp(object sender, KeyEventArgs e)
        {
            
        }


        /// <summary>
        /// Applies the user's language setting to this window.
        /// </summary>
        public void InitLanguage()
        {
            LCUserLanguage.InitLanguageBySetting(this);
        }

        /// <summary>
        /// Looks up a localized string by key for the error alert.
        /// </summary>
        private string GetDynamicString(string key)
        {
            return LCUserLanguage.GetDynamicString(key);
        }

        /// <summary>
        /// The base close runs first, then the main console window is activated.
        /// </summary>
        public override void OnClose()
        {            
            base.OnClose();            
            focusParent();
        }

        public System.Guid ChatSessionId
        {
            set { this.chatsessionid = value; }
            get { return this.chatsessionid; }
        }

        LCCellChatWinDow cell;
        public LCCellChatWinDow Cell
        {
            set {cell=value;}
            get {return cell;}
        }
        /// <summary>
        /// For an independent cell, hiding goes through HideWin; other operation types only run the
        /// base hide. Focus then returns to the main console in both cases.
        /// </summary>
        public override void OnHide()
        {
            base.OnHide();            
            switch(operate)
            {
                case OperationType.ServiceIndependentCell:                    
                    HideWin();
                    break;
            }           
            focusParent();
        }

        /// <summary>
        /// Hides the window first. Closing it and reporting it to the main grid happen only when
        /// the main console window exists, and any exception is swallowed.
        /// </summary>
        private void HideWin()
        {
            try
            {                
                this.Hide();
                if (ServiceMainGrid != null && ServiceMainGrid.serviceMainWindow != null)
                {                    
                    this.Close();
                    ServiceMainGrid.HideIndependentCell(this);    
                }                
            }
            catch (Exception)
            { }
        }

        private void focusParent()
        {
            if (ServiceMainGrid != null && ServiceMainGrid.serviceMainWindow != null)
            {                
                ServiceMainGrid.serviceMainWindow.Activate();
            }
        }

        /// <summary>
        /// Raised from OnClosed, so subscribers hear about every close, not only closes that come
        /// from OnPushCell.
        /// </summary>
        public event DefaultEvent OnPush;

        

        /// <summary>
        /// Pushing the cell back closes this window, which raises OnPush through OnClosed.
        /// </summary>
        public override void OnPushCell()
        {
            base.OnPushCell();
            this.Close();
        }

        /// <summary>
        /// Subscribers are notified before the base close handling runs.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            if (this.OnPush != null)
            {
                this.OnPush(this,
                        new DefaultEventArgs());
            }
            base.OnClosed(e);
        }

        public event DefaultEvent OnHideAllPop;
        /// <summary>
        /// Lets subscribers close the pop-up panels when this window loses focus.
        /// </summary>
        private void HideAllPop()
        {
            if (OnHideAllPop != null)
            {
                OnHideAllPop(this, new DefaultEventArgs());
            }
        }

        public event DefaultEvent OnSetSendHotKey;
        /// <summary>
        /// Raises OnSetSendHotKey for any subscribers to apply the send hotkey.
        /// </summary>
        public void SetSendHotkey()
        {
            if (OnSetSendHotKey != null)
            {
                OnSetSendHotKey(this, new DefaultEventArgs());
            }
        }

        /// <summary>
        /// Losing activation closes the pop-ups through OnHideAllPop.
        /// </summary>
        private void CustomNonModeWindow_Deactivated(object sender, EventArgs e)
        {
            HideAllPop();
        }

        /// <summary>
        /// Any mouse press outside the face, transfer and knowledge-item buttons passes true to the
        /// main grid's switch calls for the three toolbar popups and resets their toggle buttons.
        /// Any exception in this handler is swallowed.
        /// </summary>
        private void CustomNonModeWindow_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (mg is LCPopChatWindow)
                {
                    // Presses on these named images return early, before the switch calls and
                    // Activate, so each button's own click can toggle its popup.
                    if (e.OriginalSource.GetType() == typeof(Image))
                    {
                        if ((e.OriginalSource as Image).Name == "Img_FaceBtn")
                        {
                            return;
                        }
                        else if ((e.OriginalSource as Image).Name == "Img_ChatTransfer")
                        {
                            return;
                        }
                        else if ((e.OriginalSource as Image).Name == "Img_KnowledgeItems")
                        {
                            return;
                        }
                        else
                        {
                            ServiceMainGrid.Switch_FacePanel(
                                    true,
                                    (mg as LCPopChatWindow).ChatToolBar1.Pop_Face,
                                    (mg as LCPopChatWindow).ChatToolBar1.Panel_Face);

                            ServiceMainGrid.ResetFaceToggleButton((mg as LCPopChatWindow).ChatToolBar1);
                            ServiceMainGrid.Switch_ChatTransferPanel(true,
                                    (mg as LCPopChatWindow).ChatToolBar1.Pop_Transfer,
                                    (mg as LCPopChatWindow).ChatToolBar1.Panel_Transfer);
                            ServiceMainGrid.ResetChatTransferToggleButton((mg as LCPopChatWindow).ChatToolBar1.Panel_Transfer.IsMouseOverChatTransferPanel, (mg as LCPopChatWindow).ChatToolBar1);
                            ServiceMainGrid.ResetKnowledgeItemsToggleButton((mg as LCPopChatWindow).ChatToolBar1.Panel_GeneralWords.IsMouseOverKnowledgeItemsPanel, (mg as LCPopChatWindow).ChatToolBar1);
                            ServiceMainGrid.Switch_KnowledgeItemsPanel(true,
                                    (mg as LCPopChatWindow).ChatToolBar1.Pop_GeneralWords,
                                    (mg as LCPopChatWindow).ChatToolBar1.Panel_GeneralWords);
                            
                            
                        }
                        
                    }
                    else if (e.OriginalSource.GetType() == typeof(TextBlock))
                    {
                        // The same early return for the text labels of the transfer and
                        // knowledge-item buttons.
                        if ((e.OriginalSource as TextBlock).Name == "Tb_ChatTransfer")
                        {
                            return;
                        }
                        else if ((e.OriginalSource as TextBlock).Name == "Tb_KnowledgeItems")
                        {
                            return;
                        }
                        else
                        {
                            ServiceMainGrid.Switch_FacePanel(
                                    true,
                                    (mg as LCPopChatWindow).ChatToolBar1.Pop_Face,
                                    (mg as LCPopChatWindow).ChatToolBar1.Panel_Face);

                            ServiceMainGrid.ResetFaceToggleButton((mg as LCPopChatWindow).ChatToolBar1);
                            ServiceMainGrid.Switch_ChatTransferPanel(true,
                                    (mg as LCPopChatWindow).ChatToolBar1.Pop_Transfer,
                                    (mg as LCPopChatWindow).ChatToolBar1.Panel_Transfer);
                            ServiceMainGrid.ResetChatTransferToggleButton((mg as LCPopChatWindow).ChatToolBar1.Panel_Transfer.IsMouseOverChatTransferPanel, (mg as LCPopChatWindow).ChatToolBar1);
                            ServiceMainGrid.ResetKnowledgeItemsToggleButton((mg as LCPopChatWindow).ChatToolBar1.Panel_GeneralWords.IsMouseOverKnowledgeItemsPanel, (mg as LCPopChatWindow).ChatToolBar1);
                            ServiceMainGrid.Switch_KnowledgeItemsPanel(true,
                                    (mg as LCPopChatWindow).ChatToolBar1.Pop_GeneralWords,
                                    (mg as LCPopChatWindow).ChatToolBar1.Panel_GeneralWords);
                        }
                        
                    }
                    else
                    {
                        // Any other element, such as the editor or the header, takes the same
                        // switch-and-reset path.
                        ServiceMainGrid.Switch_FacePanel(
                                    true,
                                    (mg as LCPopChatWindow).ChatToolBar1.Pop_Face,
                                    (mg as LCPopChatWindow).ChatToolBar1.Panel_Face);

                        ServiceMainGrid.ResetFaceToggleButton((mg as LCPopChatWindow).ChatToolBar1);
                        ServiceMainGrid.Switch_ChatTransferPanel(true,
                                (mg as LCPopChatWindow).ChatToolBar1.Pop_Transfer,
                                (mg as LCPopChatWindow).ChatToolBar1.Panel_Transfer);
                        ServiceMainGrid.ResetChatTransferToggleButton((mg as LCPopChatWindow).ChatToolBar1.Panel_Transfer.IsMouseOverChatTransferPanel,(mg as LCPopChatWindow).ChatToolBar1);
                        ServiceMainGrid.ResetKnowledgeItemsToggleButton((mg as LCPopChatWindow).ChatToolBar1.Panel_GeneralWords.IsMouseOverKnowledgeItemsPanel, (mg as LCPopChatWindow).ChatToolBar1);
                        ServiceMainGrid.Switch_KnowledgeItemsPanel(true,
                                (mg as LCPopChatWindow).ChatToolBar1.Pop_GeneralWords,
                                (mg as LCPopChatWindow).ChatToolBar1.Panel_GeneralWords);
                    }

                }
                // Activated after every press that did not return early, so clicking anywhere in
                // the window brings it to the front.
                this.Activate();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Queued at ContextIdle; it copies the cell's face icon only when both the title image and
        /// the cell exist.
        /// </summary>
        public void SetTitleImage()
        {          
            this.Dispatcher.BeginInvoke(
                System.Windows.Threading.DispatcherPriority.ContextIdle,
                (ThreadStart)(() =>
                {
                    if (TitleImage != null && cell != null)
                    {
                        TitleImage.Source = cell.Img_faceicon.Source;
                    }                   
                }
                )
            );
        }

        /// <summary>
        /// Copies the cell's current title into the header at idle priority, with the same null
        /// guards.
        /// </summary>
        public void SetTitleText()
        {
            this.Dispatcher.BeginInvoke(
                System.Windows.Threading.DispatcherPriority.ContextIdle,
                (ThreadStart)(() =>
                {
                    if (subwintitletext != null && cell != null)
                    {
                        subwintitletext.Text = cell.TitleText.Text;
                    }
                }
                )
            );
        }

        /// <summary>
        /// Reads the visitor language from cell, so it needs a cell to have been supplied.
        /// </summary>
        public void RefreshForLanguage()
        {
            VisitorChangeLanguage(cell.Visitor.Lang);
        }

        /// <summary>
        /// The flag file name joins a prefix from the client language with a suffix from the
        /// visitor language. With ClientLanugage 1 and visitor "en-US", the name is "TW_" +
        /// "en.png" = "TW_en.png".
        /// </summary>
        public void VisitorChangeLanguage(string language)
        {
            this.Dispatcher.BeginInvoke(
               System.Windows.Threading.DispatcherPriority.ContextIdle,
               (ThreadStart)(() =>
               {
                   try
                   {
                       // A null or empty language leaves the current flag unchanged.
                       if (!string.IsNullOrEmpty(language))
                       {   
                           string pre = "EN_";
                           // 0 gives "CN_", 1 gives "TW_", and any other value gives "EN_".
                           switch (LCUser.ClientLanugage)
                            {
                                case 0:
                                pre = "CN_";
                                break;

                                case 1:
                                pre = "TW_";
                                break;

                                default:
                                pre = "EN_";
                                break;

                            }           
                            // Lower-casing lets "zh-CN" and "zh-cn" match the same case.
                            switch (language.ToLower())
                            {   
                                case "zh-cn":                                        
                                    pre += "sc.png";                                                                                                                    
                                    break;                                        
                                case "zh-tw":
                                    pre +="tw.png";                                                                                                                    
                                    break;                                        
                                case "en-us":
                                    pre += "en.png";                                                                                                                    
                                    break;                                    
                                default:
                                    // An unrecognised visitor language uses the client language's
                                    // own flag; for client 0 and "fr-fr" the name is "CN_sc.png".
                                    switch(LCUser.ClientLanugage)                                    
                                        {
                                            case 0:
                                                pre += "sc.png";
                                                break;
                                                
                                            case 1:
                                                pre+="tw.png";
                                                break;
                                            
                                            default:
                                                pre+="en.png";                                    
                                                break;
                                        }
                                        
                                    break;                                    
                            }
                           // Loaded as a relative resource path inside the LiveChat.UserControls
                           // assembly.
                           LangImage.Source = new BitmapImage(new Uri("/LiveChat.UserControls;component/Images/" + pre, UriKind.Relative));
                       }
                   }
                   catch (Exception ex)
                   {
                       UserErrorLog.Log(ex, "VisitorChangeLanguage " + language);
                   }
               }
               )
           );          
        }

        /// <summary>
        /// Exact type equality means only an LCPopChatWindow host, not the offline reply panel,
        /// gets editor focus.
        /// </summary>
        public void FocusEditor()
        {
            this.Dispatcher.BeginInvoke(
                System.Windows.Threading.DispatcherPriority.ContextIdle,
                (ThreadStart)(() =>
                {
                    try
                    {
                        if (mg != null && mg.GetType() == typeof(LCPopChatWindow))
                        {
                            ((LCPopChatWindow)mg).FocusEditor();
                        }                        
                    }
                    catch (Exception ex)
                    {
                        UserErrorLog.Log(ex, "FocusEditor() of subwindow");
                    }
                }
                )
            );
        }

        /// <summary>
        /// Rebuilds the hosted pop-out's toolbar on the UI thread; errors are logged and not
        /// rethrown.
        /// </summary>
        public void RefreshToolBar()
        {
            this.Dispatcher.BeginInvoke(
                System.Windows.Threading.DispatcherPriority.ContextIdle,
                (ThreadStart)(() =>
                {
                    try
                    {
                        if (mg != null && mg.GetType() == typeof(LCPopChatWindow))
                        {
                            ((LCPopChatWindow)mg).RefreshToolbar();
                        }
                    }
                    catch (Exception ex)
                    {
                        UserErrorLog.Log(ex, "FrefreshToolBar() of subwindow");
                    }
                }
                )
            );
        }
    }
}
