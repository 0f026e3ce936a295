/*
 * Hosts one of three panels (group members, knowledge submission or visitor details) inside a
 * child window, chosen by the OperationType given at construction. Construction starts a 500 ms
 * timer. Its Elapsed handler runs on a pool thread and hands off to UpdateFrameLayout, which
 * queues the panel build onto the UI dispatcher. The built panel is kept in contentborder.Child
 * and mg, and isBindControls marks that the build is done. Init can be called later to reload data
 * in the existing panel and bring the window forward again.
 */
using System;
using System.Runtime.Serialization.Json;
using System.ServiceModel;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Resources;

using LiveChat.Entities;
using LiveChat.CustomControls;
using LiveChat.ToolKit;

namespace LiveChat.UserControls
{
    /// <summary>
    /// Interaction logic for LCServiceChildWindow.xaml
    /// </summary>
    public partial class LCServiceChildWindow : CustomNonModeWindow
    {
        /// <summary>
        /// Main grid that supplies shared data to the panels (group info string, the visitor and
        /// tab index to show) and the alert box used on timer errors.
        /// </summary>
        public LCServiceMainGrid_New ServiceMainGrid;
        /// <summary>
        /// The panel placed in contentborder.Child, typed only as UserControl. It is cast back to
        /// the concrete panel type when that panel's members are needed.
        /// </summary>
        public UserControl mg;



        /// <summary>
        /// Delayed-load timer. It is stopped on its first tick and restarted only while
        /// contentborder is still null.
        /// </summary>
        System.Timers.Timer ts = null;
        bool isBindControls = false;   // indicates whether controls are binded or not
        /// <summary>
        /// Passed to LCServiceSubmitKnowledge when that panel is built. It stays -1 for
        /// constructors that take no id.
        /// </summary>
        public int MyId = -1;
        public string strChatid = "";

        public event DefaultEvent OnUpdate;
        /// <summary>
        /// 操作类型
        /// </summary>
        private OperationType operate;

        /// <summary>
        /// 操作类型
        /// </summary>
        public OperationType Operate
        {
            get { return operate; }
            set { operate = value; }
        }


        static LCServiceChildWindow()
        {
            //This OverrideMetadata call tells the system that this element wants to provide a style that is different than its base class.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LCServiceChildWindow), new FrameworkPropertyMetadata(typeof(LCServiceChildWindow)));
        }

        /// <summary>
        /// Language is set before InitializeComponent. The timer starts after operate and
        /// ServiceMainGrid are assigned, so its first tick, 500 ms later, finds them set.
        /// </summary>
        public LCServiceChildWindow(OperationType opratetype, LCServiceMainGrid_New maingrid, int id)
        {
            InitLanguage();
            InitializeComponent();

            MyId = id;

            this.IsMainWindow = false;

            this.Layout = Layout.Top_Resizable;

            operate = opratetype;

            ServiceMainGrid = maingrid;

            // Loading is deferred to the timer rather than done here. ts_Elapsed keeps retrying
            // every 500 ms until contentborder exists.
            ts = new System.Timers.Timer();
            ts.Interval = 500;
            ts.Elapsed += new ElapsedEventHandler(ts_Elapsed);
            ts.Start();

            this.AllowResize = false;
        }

        public LCServiceChildWindow(OperationType opratetype, LCServiceMainGrid_New maingrid)
            : this(opratetype, maingrid, -1)
        {
            this.AllowResize = false;
        }
        //与编辑自定义回复相关
        public LCServiceChildWindow(OperationType opratetype, LCServiceMainGrid_New maingrid, LCCellChatWinDow cell)
            : this(opratetype, maingrid, -1)
        {

        }
        //与修改访客信息相关
        public LCServiceChildWindow(OperationType opratetype, LCServiceMainGrid_New maingrid, string strChatId)
            : this(opratetype, maingrid, -1)
        {
            this.strChatid = strChatId;

            this.AllowResize = false;

        }
        /// <summary>
        /// Opens the window for an offline message and keeps the message id and the
        /// offline-messages view it came from. Unlike the main constructor it does not call
        /// InitLanguage or set MyId, so MyId keeps its default of -1.
        /// </summary>
        public LCServiceChildWindow(OperationType opratetype, LCServiceMainGrid_New maingrid ,
            Guid messageid,LCServiceViewOfflineMessages parentmg)
        {
            this.OfflineMessageId = messageid;
            InitializeComponent();
            this.ParentMaingrid = parentmg;
            this.Layout = Layout.Top_Resizable;

            this.Operate = opratetype;
            this.ServiceMainGrid = maingrid;
            //立马加载改为timer控件控制的延迟加载
            ts = new System.Timers.Timer();
            ts.Interval = 500;
            ts.Elapsed += new ElapsedEventHandler(ts_Elapsed);
            ts.Start();

            this.AllowResize = false;
        }
        public LCServiceViewOfflineMessages ParentMaingrid = null;
        public Guid OfflineMessageId;

        public bool AllowControlEnable=false; 

        #region Override Method
        /// <summary>
        /// get resource dictionary file name following theme change or window state change
        /// </summary>
        /// <param name="state">window state</param>
        /// <returns>file name</returns>
        public override string GetResourceDictionaryFileName(WindowState state)
        {
            // The same style dictionary is returned for every window state.
            return "/LiveChat.UserControls;component/Themes/resFrameStyleLCServiceChildWindow.xaml";
        }
        #endregion Override Method
        public void RefreshBinding(Guid messageid)
        {
        }
        void UpdateFrameLayout()
        {
            // The timer callback runs off the UI thread and cannot touch controls directly.
            // Posting at ContextIdle creates the panel on the UI thread after pending
            // higher-priority work.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, (ThreadStart)delegate ()
            {
                // A non-null child leaves the window unchanged, so a panel is built at most once.
                if (contentborder.Child == null)
                {
                    switch (operate)
                    {
                        case OperationType.ServiceViewGroupInfo:
                            #region 用于查显示群组成员
                            // The group panel gets this window, the main grid and the grid's
                            // current group info string.
                            contentborder.Child = new LCServiceViewGroupInfo(this, ServiceMainGrid,ServiceMainGrid.GroupInfoStr);
                            mg = contentborder.Child as LCServiceViewGroupInfo;
                            if (subwintitletext != null)
                            {
                                subwintitletext.Text = ServiceMainGrid.GetDynamicString("S_UserGroupInfo");
                            }

                            #endregion
                            break;
                        case OperationType.ServiceSubmitKnowledge:
                            #region 提交知识
                            contentborder.Child = new LCServiceSubmitKnowledge(this, ServiceMainGrid, MyId);
                            mg = contentborder.Child as LCServiceSubmitKnowledge;
                            if (subwintitletext != null)
                            {
                                subwintitletext.Text = GetDynamicString("S_SubWinTitle_SubmitKnow");
                            }
                            #endregion
                            break;
                        case OperationType.ServiceViewVisitorInfo:
                            #region 查看访客信息
                            contentborder.Child = new LCServiceVisitorInfo(this, ServiceMainGrid);
                            mg = contentborder.Child as LCServiceVisitorInfo;
                            ((LCServiceVisitorInfo)mg).ParentWindow = this;
                            if (subwintitletext != null)
                            {
                                // The localized S_SubWinTitle_VInfo text is used as a format
                                // string, with the current visitor's name as {0}.
                                subwintitletext.Text = string.Format(GetDynamicString("S_SubWinTitle_VInfo"), ServiceMainGrid.InfoWindowVisitor.VisitorName);
                            }
                            ((LCServiceVisitorInfo)mg).Init(ServiceMainGrid.InfoWindowTabIndex, ServiceMainGrid.InfoWindowVisitor);
                            #endregion
                            break;
                        default:
                            break;
                    }
                    // The window title copies whatever the title text block now shows.
                    this.Title = subwintitletext.Text;
                    this.Activate();
                    // once controls are binded it should not be binded again to avoid bad access exception
                    isBindControls = true;
                }
            }
     );
        }
        /// <summary>
        /// Reinitializes with id -1, the same default MyId has.
        /// </summary>
        public void Init()
        {
            Init(-1);
        }
        /// <summary>
        /// Reloads the existing panel instead of building a new one, so it depends on
        /// UpdateFrameLayout having already run. For the group-info case only the title and
        /// activation are refreshed.
        /// </summary>
        public void Init(int id)
        {
            switch (operate)
            {
                case OperationType.ServiceViewVisitorInfo:
                    #region 查看访客信息
                    LCServiceVisitorInfo serviceInfo = contentborder.Child as LCServiceVisitorInfo;
                    
                    if (subwintitletext != null)
                    {
                        subwintitletext.Text = string.Format(GetDynamicString("S_SubWinTitle_VInfo"), ServiceMainGrid.InfoWindowVisitor.VisitorName);
                    }
                    // Reads the main grid's current visitor and tab. Changing those on the main
                    // grid and then calling Init shows a different visitor in the same window.
                    serviceInfo.Init(ServiceMainGrid.InfoWindowTabIndex, ServiceMainGrid.InfoWindowVisitor);
                    #endregion
                    break;
                case OperationType.ServiceSubmitKnowledge:
                    #region 提交知识
                    LCServiceSubmitKnowledge submitknowledge = contentborder.Child as LCServiceSubmitKnowledge;
                  
                    if (submitknowledge != null)
                    {
                        submitknowledge.Init(id);
                    }
                    #endregion
                    break;

                default:
                    break;
            }
            this.Title = subwintitletext.Text;
            this.Activate();
        }
        /// <summary>
        /// 控件初始化timer
        /// </summary>
        void ts_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (ts != null)
            {
                // A System.Timers.Timer repeats by default. Stopping it first keeps it from firing
                // again while this tick runs.
                ts.Stop();
            }

            try
            {
                if (contentborder != null && !isBindControls)
                {
                    // The new thread only posts the work to the dispatcher. The panel itself is
                    // built on the UI thread.
                    new Thread(new ThreadStart(delegate() { UpdateFrameLayout(); })).Start();
                }
                else if (!isBindControls && ts != null)
                {
                    // contentborder is not available yet, so the timer is restarted and the check
                    // runs again after another 500 ms.
                    ts.Start();
                }
            }
            catch (Exception er)
            {
                // Errors raised while starting the load are reported through the main grid as a
                // fatal alert.
                ServiceMainGrid.ShowAlertBox("LCServiceSubWindow", "ts_Elapsed", GetDynamicString("Error_InitControl")
                                            , GetDynamicString("Error_InitControl_Desc"), er, AlertType.FatalError);

            }
        }
        /// <summary>
        /// 设置国际化语言
        /// </summary>
        public void InitLanguage()
        {
            LCUserLanguage.InitLanguageBySetting(this);
        }
        /// <summary>
        /// 根据key获取动态字符串 包括国际化和模板数据
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        string GetDynamicString(string key)
        {
            // Looks up the localized string for the key via LCUserLanguage.
            return LCUserLanguage.GetDynamicString(key);
        }
    }
}
