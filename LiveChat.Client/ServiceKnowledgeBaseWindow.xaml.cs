/*
 * Hosts the knowledge base panel for a service grid in a secondary window, and builds that panel
 * lazily once its content border exists. A one-second timer checks on each tick whether the panel
 * has been bound; if not, it hops onto the UI dispatcher and creates the panel with the initial
 * tab index, then links the panel and the service grid to each other. Language resources are
 * loaded from the current culture at construction, and the title is refreshed when the panel
 * raises OnRefreshLang. Hiding the window resets the related menu icons and the toggle button on
 * the owning service grid.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Timers;
using LiveChat.Entities;
using LiveChat.CustomControls;
using LiveChat.UserControls;
using System.ComponentModel;
using System.Globalization;
using System.Resources;
using LiveChat.Client.Properties;

namespace LiveChat.Client
{
    /// <summary>
    /// ServiceKnowledgeBaseWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ServiceKnowledgeBaseWindow : LiveChat.CustomControls.CustomWindow
    {
        #region 属性
        /// <summary>
        /// Set only inside the dispatched UI-thread work after the panel is attached; the timer
        /// reads it to decide whether to try again.
        /// </summary>
        private bool isBindControls = false;
        public ResourceDictionary langRd = null;
        private LCServiceMainGrid_New serviceMainGrid = null;
        private LCServiceKnowledgeBase knowledgeMainGrid = null;
        public LCServiceKnowledgeBase KnowledgeMainGrid
        {
            get { return knowledgeMainGrid; }
            set { knowledgeMainGrid = value; }
        }
        public Window TestWindow = null;
        /// <summary>
        /// The tab selected when the panel is first built; later changes go through
        /// SetCurrentTabitem.
        /// </summary>
        public int Inittabindex = 0;
        #endregion
        #region 初始化
        public ServiceKnowledgeBaseWindow()
            : this(null, 0)
        {
        }
        public ServiceKnowledgeBaseWindow(LCServiceMainGrid_New servicemaingrid,int tabindex)
        {
            this.InitializeComponent();
            this.serviceMainGrid = servicemaingrid;
            base.Layout = Layout.Simple;
            this.IsMainWindow = false;
            this.Inittabindex = tabindex;
            LoadLanguage();

            // The System.Timers timer raises Elapsed on a thread-pool thread rather than the UI
            // thread, which is why binding is marshalled through the Dispatcher; the Closed
            // handler stops and disposes it so that it cannot fire after the window closes.
            System.Timers.Timer ts = new System.Timers.Timer();
            ts.Interval = 1000;
            ts.Elapsed += new System.Timers.ElapsedEventHandler(ts_Elapsed);
            ts.Start();
            this.Closed += (s, ev) => { ts.Stop(); ts.Dispose(); };

            this.WindowTitle_Dyn = LCUserLanguage.GetDynamicString("S_KnowledgeWinTitle");
        }

        void ts_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                //验证是否绑定过控件，如果已经绑定就不管
                if (this.contentborder != null && !isBindControls)
                {
                    // Several ticks can pass before the queued bind runs, so more than one bind
                    // may be queued; the Child == null check in UpdateFrameLayout makes every call
                    // after the first do nothing.
                    new System.Threading.Thread(new System.Threading.ThreadStart(() =>
                        {
                            UpdateFrameLayout();
                        })).Start();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("发生错误：" + ex.Message);
            }
        }
        /// <summary>
        /// 绑定控件
        /// </summary>
        private void UpdateFrameLayout()
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new LCEmptyEventHandle(() =>
            {
                // Guards against building the panel twice when several timer ticks have queued
                // this work.
                if (this.contentborder.Child == null)
                {
                    try
                    {
                        knowledgeMainGrid = new LCServiceKnowledgeBase(serviceMainGrid, this.Inittabindex);
                        this.contentborder.Child = knowledgeMainGrid as UIElement;
                        // Cross-links are made in both directions: the service grid gets the panel
                        // and the panel gets this window as ParentWindow.
                        serviceMainGrid.serviceKnowledge = knowledgeMainGrid;
                        knowledgeMainGrid.ParentWindow = this;
                        isBindControls = true;
                        knowledgeMainGrid.OnRefreshLang += new DefaultEvent(knowledgeMainGrid_OnRefreshLang);
                    }
                    catch (Exception ex)
                    {
                        UserErrorLog.Log(ex, "UpdateFrameLayout");
                        MessageBox.Show("发生错误：" + ex.Message);
                    }
                }
            }));
        }
        void knowledgeMainGrid_OnRefreshLang(object sender, DefaultEventArgs e)
        {
            this.WindowTitle_Dyn = LCUserLanguage.GetDynamicString("S_KnowledgeWinTitle");
        }
        private void LoadLanguage()
        {
            CultureInfo ci = System.Globalization.CultureInfo.CurrentCulture;
            try
            {
                // For example, with CurrentCulture zh-CN this loads
                // /LiveChat.CustomControls;component/Langs/zh-CN.xaml; a missing file is swallowed
                // and langRd stays null.
                langRd = Application.LoadComponent(new Uri(@"/LiveChat.CustomControls;component/Langs/" + ci.Name + ".xaml", UriKind.Relative)) as ResourceDictionary;
            }
            catch
            {
            }
            if (langRd != null)
            {
                // Any existing merged dictionaries are replaced, so the loaded language pack is
                // the only merged dictionary on this window.
                if (this.Resources.MergedDictionaries.Count > 0)
                {
                    this.Resources.MergedDictionaries.Clear();
                }
                this.Resources.MergedDictionaries.Add(langRd);
            }
        }

        #endregion

        private void CustomWindow_Closed(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// When this window is hidden, the owning service grid's menu items and knowledge base
        /// toggle are reset so that they match; nothing is done if the window was built without a
        /// service grid.
        /// </summary>
        public override void OnHide()
        {
            if (this.serviceMainGrid != null)
            {
                this.serviceMainGrid.Menubar.item_knowledge.hideicon();
                this.serviceMainGrid.Menubar.item_generalword.hideicon();
                this.serviceMainGrid.Menubar.item_popularlinks.hideicon();
                this.serviceMainGrid.ResetKnowledgeBaseToggleButton();
            }

        }

        public void SetCurrentTabitem(int index)
        {
            // Nothing happens until the timer has bound the panel; before that point only
            // Inittabindex decides which tab opens first.
            if (this.knowledgeMainGrid != null)
            {
                this.knowledgeMainGrid.MainTabcontrol.SelectedIndex = index;
            }
        }

        private void CustomWindow_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void CustomWindow_Activated(object sender, EventArgs e)
        {
        }
    }
}
