/*
 * Acts as a splash window that builds one of three role main windows (admin, service or monitor)
 * while showing progress text, and that takes the user back to the logon window when a session
 * ends. Each public entry point queues its work on this window's Dispatcher at ContextIdle, so
 * callers on any thread can use it while the UI work runs on the UI thread. Admin and monitor
 * windows start invisible and off the taskbar, and report progress through OnLoadingMessage; when
 * their WindowLoaded fires, this window hides and the main window is revealed. BackToLogonForm
 * reverses the flow, and it needs LogonWindow to be assigned first.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Timers;
using System.Threading;
using LiveChat.Entities;
using System.Diagnostics;
using System.Runtime.InteropServices;
using LiveChat.CustomControls;
using System.ComponentModel;

namespace LiveChat.Client
{
    /// <summary>
    /// Loading.xaml 的交互逻辑
    /// </summary>
    public partial class Loading:LiveChat.CustomControls.CustomWindow
    {
        [DllImport("kernel32.dll", EntryPoint = "SetProcessWorkingSetSize")]
        public static extern int SetProcessWorkingSetSize(IntPtr proc, int min, int max);
        [DllImport("kernel32.dll", EntryPoint = "SetProcessWorkingSetSize")]
        private static extern bool SetProcessWorkingSetSize(IntPtr proc, IntPtr min, IntPtr max);
        #region 窗体
        /// <summary>
        /// Main windows created by the Show* methods below; CloseChilds closes whichever of them
        /// still has a live window handle.
        /// </summary>
        public ServiceMainWindow ServiceWindow = null;
        public AdminMainWindow AdminWindow = null;
        public MonitorMainWindow MonitorWindow = null;
        /// <summary>
        /// Never created here but dereferenced without a null check by ShowLogonForm, so it must be
        /// set before BackToLogonForm or ShowLogonForm runs.
        /// </summary>
        public LogonWindow LogonWindow = null;
        public Loading()
        {
            try
            {
                // Runs before InitializeComponent, so whatever it sets on this window is in place
                // when the XAML content is built.
                InitLanguage();
                this.InitializeComponent();
                base.Layout = LiveChat.CustomControls.Layout.Loading;
                this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;

            }
            catch (Exception ex)
            {
                // On failure the window is still constructed, but it may have no content or
                // layout; the error is logged and shown rather than rethrown.
                UserErrorLog.Log(ex, "Loading构造函数");
                MessageBox.Show("Application exceptions:" + ex.Message);
            }
        }
        public void ShowLoadingText(string str)
        {
            // Queued at ContextIdle, so the text appears only after pending layout and input work,
            // and callers on other threads can use it.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new LCEmptyEventHandle(() =>
            {
                try
                {
                    if (contentborder != null)
                    {
                        // The text block is found by name inside contentborder; if either is
                        // missing the update is silently skipped.
                        TextBlock tb = contentborder.FindName("LoadingText") as TextBlock;
                        if (tb != null)
                        {
                            tb.Text = str;
                        }
                    }
                }
                catch { }
            }));
        }
        /// <summary>
        /// 退回到登录窗体
        /// </summary>
        public void BackToLogonForm()
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new LCEmptyEventHandle(() =>
            {
                try
                {
                    // CloseChilds queues its own dispatcher item, so the child windows actually
                    // close in a later pass, after Disconnect has been called.
                    CloseChilds();
                    //取消连接
                    LCUser.Disconnect();
                    // ShowLogonForm also queues at the same priority, so it runs after the close
                    // item queued just above.
                    ShowLogonForm();
                    LCUser.SysTimer.Stop();
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Application exceptions:" + ex.Message);
                }
            }));
        }
        /// <summary>
        /// 关闭相关子窗体
        /// </summary>
        private void CloseChilds()
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new LCEmptyEventHandle(() =>
            {
                try
                {

                    // A window is closed only if it still has a PresentationSource that is not
                    // disposed, meaning its native window still exists; this skips windows that
                    // were never shown or are already closed.
                    if (ServiceWindow != null)
                        if (PresentationSource.FromVisual(ServiceWindow) != null && PresentationSource.FromVisual(ServiceWindow).IsDisposed == false)
                        {
                            // The service window's knowledge window is closed first, with the same
                            // live-handle check.
                            if (ServiceWindow.KnowledgeWindow != null && PresentationSource.FromVisual(ServiceWindow.KnowledgeWindow) != null && !PresentationSource.FromVisual(ServiceWindow.KnowledgeWindow).IsDisposed)
                                ServiceWindow.KnowledgeWindow.Close();
                            ServiceWindow.Close();
                        }
                    if (AdminWindow != null)
                        if (PresentationSource.FromVisual(AdminWindow) != null && PresentationSource.FromVisual(AdminWindow).IsDisposed == false)
                            AdminWindow.Close();
                    if (MonitorWindow != null)
                        if (PresentationSource.FromVisual(MonitorWindow) != null && PresentationSource.FromVisual(MonitorWindow).IsDisposed == false)
                            MonitorWindow.Close();
                    // Resets the shared login state and message handling so that a later logon
                    // starts from scratch.
                    LCUser.IsMainFormOpened = false;

                    UserMessageProcessor.ClearEvents();
                    UserMessageProcessor.Stop();
                    this.SetWorkingSize();
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Application exceptions:" + ex.Message);
                }
            }));
        }

        private void SetWorkingSize()
        {
            // Passing the native handle of the current process with -1 for both the minimum and
            // the maximum asks Windows to trim the working set as far as it can.
            Process currentRunningProc = GetRunningInstance();
            if (currentRunningProc != null)
            {
                SetProcessWorkingSetSize(currentRunningProc.Handle, new IntPtr(-1), new IntPtr(-1));
            }

        }
        /// <summary>
        /// Finds the current process among those that share its name by matching Id, and returns
        /// that Process object; if no match is found it returns null and no trim happens.
        /// </summary>
        private Process GetRunningInstance()
        {
            Process currentProc = Process.GetCurrentProcess();
            Process[] procs = Process.GetProcessesByName(currentProc.ProcessName);
            foreach (Process p in procs)
            {
                if (p.Id == currentProc.Id)
                {
                    return p;
                }
            }
            return null;
        }
        /// <summary>
        /// 显示登录窗体
        /// </summary>
        public void ShowLogonForm()
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new LCEmptyEventHandle(() =>
            {
                // Reloads the language and rebinds user data each time the form is reshown, so the
                // logon form reflects the latest settings.
                this.LogonWindow.ReloadLang();
                this.LogonWindow.Show();
                this.LogonWindow.ReBindUserData();
            }));
        }
        private void CustomWindow_Loaded(object sender, RoutedEventArgs e)
        {

        }
        #endregion
        #region 窗体生成
        /// <summary>
        /// 管理端
        /// </summary>
        public void ShowAdminWindow()
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new LCEmptyEventHandle(() =>
            {
                try
                {
                    // The Loading_Start string is looked up in the current language pack and shown
                    // before the main window is built.
                    ShowLoadingText(GetDynamicString("Loading_Start"));
                    AdminWindow = new AdminMainWindow();
                    // Handlers are attached before Show, so no loaded or progress event raised
                    // during the first load is missed.
                    AdminWindow.WindowLoaded += new DefaultEvent(AdminWindow_WindowLoaded);
                    AdminWindow.OnLoadingMessage += new DefaultEvent(AdminWindow_OnLoadingMessage);
                    AdminWindow.loading = this;
                    // The window is shown at zero opacity and without a taskbar entry so that it
                    // can load in the background while this splash stays visible;
                    // AdminWindow_WindowLoaded later reveals it.
                    AdminWindow.Opacity = 0;
                    AdminWindow.ShowInTaskbar = false;
                    // Blocks the UI thread for 10 ms before Show.
                    Thread.Sleep(10);
                    AdminWindow.Show();
                    AdminWindow.Activate();
                }
                catch (Exception ex)
                {
                    UserErrorLog.Log(ex, "ShowAdminWindow");
                    MessageBox.Show("Application exceptions:" + ex.Message);
                }
            }));
        }

        void AdminWindow_OnLoadingMessage(object sender, DefaultEventArgs e)
        {
            // Progress messages may arrive from any thread, so they are marshalled back to this
            // dispatcher before the text is updated.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new LCEmptyEventHandle(() =>
            {
                ShowLoadingText(e.MyMessage);
            }));
        }

        void AdminWindow_WindowLoaded(object sender, DefaultEventArgs e)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new LCEmptyEventHandle(() =>
            {
                // Swaps the visible window: the splash is hidden and the fully loaded admin window
                // becomes opaque and appears on the taskbar.
                this.Hide();
                AdminWindow.Opacity = 1;
                AdminWindow.ShowInTaskbar = true;
            }));
        }
        /// <summary>
        /// 坐席
        /// </summary>
        public void ShowServiceWindow()
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new LCEmptyEventHandle(() =>
            {
                try
                {
                    ShowLoadingText(GetDynamicString("Loading_Start"));
                    // Unlike the admin and monitor paths, no WindowLoaded or OnLoadingMessage
                    // handlers are wired here, so this class never hides itself or restores the
                    // service window's opacity and taskbar entry on this path.
                    ServiceWindow = new ServiceMainWindow();
                    ServiceWindow.loading = this;
                    ServiceWindow.Opacity = 0;
                    ServiceWindow.ShowInTaskbar = false;
                    Thread.Sleep(10);
                    ServiceWindow.Show();
                    ServiceWindow.Activate();
                }
                catch (Exception ex)
                {
                    UserErrorLog.Log(ex, "ShowServiceWindow");
                    MessageBox.Show("Application exceptions:" + ex.Message);
                }
            }));
        }
        /// <summary>
        /// 监控端
        /// </summary>
        public void ShowMonitorWindow()
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new LCEmptyEventHandle(() =>
            {
                try
                {
                    this.ShowLoadingText(this.GetDynamicString("Loading_Start"));
                    this.MonitorWindow = new MonitorMainWindow();
                    // Follows the same hidden-load and reveal sequence as ShowAdminWindow, with
                    // MonitorWindow_WindowLoaded revealing the window.
                    this.MonitorWindow.OnLoadingMessage += new DefaultEvent(MonitorWindow_OnLoadingMessage);
                    this.MonitorWindow.WindowLoaded += new DefaultEvent(MonitorWindow_WindowLoaded);
                    this.MonitorWindow.loading = this;
                    this.MonitorWindow.Opacity = 0;
                    this.MonitorWindow.ShowInTaskbar = false;
                    Thread.Sleep(10);
                    this.MonitorWindow.Show();
                    this.MonitorWindow.Activate();
                }
                catch (Exception ex)
                {
                    UserErrorLog.Log(ex, "ShowMonitorWindow");
                    MessageBox.Show("Application exceptions:" + ex.Message);
                }
            }));
        }

        void MonitorWindow_WindowLoaded(object sender, DefaultEventArgs e)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new LCEmptyEventHandle(() =>
            {
                this.Hide();
                this.MonitorWindow.Opacity = 1;
                this.MonitorWindow.ShowInTaskbar = true;
            }));
        }

        void MonitorWindow_OnLoadingMessage(object sender, DefaultEventArgs e)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new LCEmptyEventHandle(() =>
            {
                ShowLoadingText(e.MyMessage);
            }));
        }
        #endregion
        #region 语言包
        public void InitLanguage()
        {
            // This window is passed in, so the language setup applies to it specifically, based on
            // the system language.
            CustomControls.LCUserLanguage.InitLanguageBySystem(this);
        }
        public string GetDynamicString(string key)
        {
            // The key is looked up in the current language pack, for example Loading_Start for the
            // first progress text.
            return CustomControls.LCUserLanguage.GetDynamicString(key);
        }
        #endregion
    }
}
