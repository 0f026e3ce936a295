/*
 * Shows the logon screen and routes a successful logon to the admin, monitor or service window.
 * The window starts fully transparent while a 500 ms timer polls until the content border exists.
 * A worker thread then queues a call on the dispatcher that builds the logon grid, subscribes to
 * its OnLogon event, makes the window visible and stops the timer. On logon, a success shows a
 * text on the loading window and, by user type, hides this window and opens the matching main
 * window through the loading window; any other result goes back to the grid. Message boxes are
 * shown through a short-lived thread that marshals to the dispatcher, and the mouse and
 * deactivation handlers switch the grid's find-password and network-setting popups.
 */
using System;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using LiveChat.CustomControls;
using LiveChat.Entities;
using LiveChat.ToolKit;
using LiveChat.UserControls;
using LiveChat.Client.Properties;


namespace LiveChat.Client
{
    /// <summary>
    /// LogonWindow.xaml 的交互逻辑
    /// </summary>
    public partial class LogonWindow : CustomWindow
    {
        /// <summary>
        /// Carries the text from ShowMessageBox to the helper thread, so the thread shows whatever
        /// is stored here when it runs.
        /// </summary>
        private string MessageBoxTextContent = string.Empty;
        private Loading LoadingWindow = null;
        /// <summary>
        /// The logon grid, null until the dispatcher call in UpdateFrameLayout creates it, which is
        /// why every member using it checks for null first.
        /// </summary>
        public LCLogonMainGrid mg = null;
        /// <summary>
        /// Set to true on the dispatcher thread once the grid exists, which ends the polling in
        /// ts_Elapsed.
        /// </summary>
        private bool isBindControls = false;
        private Skin skin = null;
        System.Timers.Timer ts;
        /// <summary>
        /// Helper thread from the latest ShowMessageBox call, checked and aborted in DoShow.
        /// </summary>
        Thread t;
        public LogonWindow()
        {
            // The language is set up before InitializeComponent, ahead of loading the XAML
            // content.
            this.InitLanguage();
            this.InitializeComponent();
            this.InitializeSkins();
            this.IsMainWindow = true;
            this.IsLoginWindow = true;
            this.AllowResize = false;
            // Kept invisible until UpdateFrameLayout has placed the grid and sets the opacity to
            // 1.
            this.Opacity = 0;
            this.Layout = Layout.MinimumClose;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            LoadingWindow = new Loading();
            LoadingWindow.LogonWindow = this;
            this.IsMainWindow = true;
            // Polls every 500 ms until the content border exists and the grid can be bound.
            ts = new System.Timers.Timer();
            ts.Interval = 500;
            ts.Elapsed += new System.Timers.ElapsedEventHandler(ts_Elapsed);
            ts.Start();
        }
        private void InitLanguage()
        {
            LCUserLanguage.InitLanguageBySystem(this);
        }

        private void ts_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Stopping first keeps ticks from overlapping. The timer is only restarted when
            // binding can't start yet, so once a binding thread is launched the polling stays
            // stopped.
            ts.Stop();
            try
            {
                if (this.contentborder != null && !isBindControls)
                {
                    ThreadStart start = new ThreadStart(() =>
                    {
                        UpdateFrameLayout();
                    });
                    Thread t = new Thread(start);
                    t.Start();
                }
                else
                {
                    // Either the content border isn't there yet or binding is already done, so the
                    // timer is started again.
                    ts.Start();
                }
            }
            catch (System.Exception ex)
            {
                UserErrorLog.Log(ex);
                ts.Start();
                // Any failure during a tick is logged and then ends the whole process with exit
                // code 0.
                Environment.Exit(0);
            }
        }

        private void btn_logon_Click(object sender, RoutedEventArgs e)
        {
            

        }

        private void InitializeSkins()
        {
            //extends the Skins and Restore themes from another assembly
            skin = new AppDomainAssemblySkin("Aero",
                 new AssemblyName("PresentationFramework.Aero, Version=3.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35"));
            // Loads the Aero theme from the PresentationFramework.Aero assembly named above.
            skin.Load();
        }

        /// <summary>
        /// Reload language
        /// </summary>
        public void ReloadLang()
        {
            if (mg != null)
            {
                mg.LoadLanguage();
            }
        }

        private void UpdateFrameLayout()
        {
            try
            {
                // The timer and worker threads can't touch WPF elements, so the real work is
                // queued on the window's dispatcher at ContextIdle priority.
                this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new ThreadStart(() =>
                {
                    // If more than one call has been queued, only the first finds the border empty
                    // and creates the grid. Later calls just stop the timer.
                    if (contentborder.Child == null)
                    {
                        contentborder.Child = new LCLogonMainGrid();
                        mg = contentborder.Child as LCLogonMainGrid;
                        mg.ParWindow = this;
                        mg.OnLogon += new LogonEvent(mg_OnLogon);
                        // The window appears only now that the grid is in place and wired to this
                        // window.
                        this.Opacity = 1;
                        isBindControls = true;
                        mg.LC_Init();
                        if (ts != null)
                        {
                            ts.Stop();
                        }
                    }
                    else
                    {
                        if (ts != null)
                        {
                            ts.Stop();
                        }
                    }
                }));
            }
            catch (Exception e)
            {
                UserErrorLog.Log(e);
            }
        }

        /// <summary>
        /// On success it shows the authentication text on the loading window and picks a main
        /// window by user type. A type other than Admin, Monitor or Service goes to ErrorUserType.
        /// A failed result is handed to the grid's own ProcessLogonException.
        /// </summary>
        void mg_OnLogon(object sender, LogonEventArgs e)
        {
            if (e.LogonResult == LogonResult.Success)
            {
                #region set loadingwindow text
                LoadingWindow.ShowLoadingText(LCUserLanguage.GetDynamicString("Error_Logon_AuthPass"));
                #endregion

                switch (e.UserType)
                {
                    case UserType.Admin:
                        OpenAdminMainForm();
                        break;
                    case UserType.Monitor:
                        OpenMonitorMainForm();
                        break;
                    case UserType.Service:
                        OpenServiceMainForm();
                        break;
                    default:
                        ErrorUserType();
                        break;
                }
            }
            else
            {
                mg.ProcessLogonException(e.LogonResult);
            }
        }

        /// <summary>
        /// Maps each failure result to its localized message key. Any result not listed falls back
        /// to the invalid-user-ID message.
        /// </summary>
        private void ProcessLogonException(LogonResult result)
        {
            switch (result)
            {
                case LogonResult.SERVICE_EXPIRED:
                    ShowMessageBox(LCUserLanguage.GetDynamicString("LogonException_ServiceExpired"));
                    break;
                case LogonResult.USER_FULL:
                    ShowMessageBox(LCUserLanguage.GetDynamicString("LogonException_UserFull"));
                    break;
                case LogonResult.ALREADY_LOGON:
                    ShowMessageBox(LCUserLanguage.GetDynamicString("LogonException_AlreadyLogon"));
                    break;
                case LogonResult.ACCOUNT_DISABLED:
                    ShowMessageBox(LCUserLanguage.GetDynamicString("LogonException_AccountDisabled"));
                    break;
                case LogonResult.ICCOUNT_LOCKED:
                    ShowMessageBox(LCUserLanguage.GetDynamicString("LogonException_AccoundLocked"));
                    break;
                case LogonResult.INVALID_USERID:
                    ShowMessageBox(LCUserLanguage.GetDynamicString("LogonException_InvalidUserID"));
                    break;
                case LogonResult.INVALID_UESRPASS:
                    ShowMessageBox(LCUserLanguage.GetDynamicString("LogonException_InvalidPassword"));
                    break;
                default:
                    ShowMessageBox(LCUserLanguage.GetDynamicString("LogonException_InvalidUserID"));
                    break;
            }
        }

        /// <summary>
        /// Stores the text and starts a thread that shows it through the dispatcher. Any exception
        /// from creating or starting the thread is swallowed.
        /// </summary>
        private void ShowMessageBox(string message)
        {
            try
            {
                MessageBoxTextContent = message;
                t = new Thread(new ThreadStart(Start));
                t.Start();
            }
            catch (ThreadAbortException ex)
            {
            }
            catch (Exception ex)
            {
            }
        }

        private void Start()
        {
            // Invoke is synchronous, so the helper thread waits at Background priority until
            // DoShow has finished on the UI thread.
            this.Dispatcher.Invoke(DispatcherPriority.Background, new ShowMessageBoxDelegate(DoShow), MessageBoxTextContent);
        }
        private delegate void ShowMessageBoxDelegate(string message);
        /// <summary>
        /// Runs on the dispatcher thread. If the helper thread is still alive, it is aborted before
        /// the message window is created.
        /// </summary>
        private void DoShow(string message)
        {
            if (t != null)
            {
                if (t.IsAlive == true)
                    t.Abort();
            }
            LCMessageBoxWindow lcmb = new UserControls.LCMessageBoxWindow(message);
            // Shown modeless and topmost, so it stays above the logon and loading windows without
            // blocking them.
            lcmb.Topmost = true;
            lcmb.Show();
        }

        private void OpenAdminMainForm()
        {
            // Runs on the dispatcher. It hides the logon window, calls SetLogonElement(true) on
            // the grid, blocks the UI thread for 300 ms, then shows the loading window and has it
            // open the admin window. The service and monitor versions below follow the same steps.
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new ThreadStart(() =>
            {
                this.Hide();
                this.mg.SetLogonElement(true);
                Thread.Sleep(300);
                LoadingWindow.Show();
                LoadingWindow.ShowAdminWindow();
            }));
        }

        private void OpenServiceMainForm()
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new ThreadStart(() =>
            {
                this.Hide();
                this.mg.SetLogonElement(true);
                Thread.Sleep(300);
                LoadingWindow.Show();
                LoadingWindow.ShowServiceWindow();
            }));
        }

        private void OpenMonitorMainForm()
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new ThreadStart(() =>
            {
                this.Hide();
                this.mg.SetLogonElement(true);
                Thread.Sleep(300);
                LoadingWindow.Show();
                LoadingWindow.ShowMonitorWindow();
            }));
        }

        /// <summary>
        /// Shows the error text, disconnects the user and calls SetLogonElement(true) on the grid,
        /// the same call made before opening a main window.
        /// </summary>
        private void ErrorUserType()
        {
            ShowMessageBox(LCUserLanguage.GetDynamicString("Error_Logon_ErrorlogonUserType"));
            LCUser.Disconnect();
            this.mg.SetLogonElement(true);
        }

        /// <summary>
        /// Does nothing until the grid exists. Clicking one of the two named text blocks calls
        /// Switch with false for its own popup and true for the other, then marks the event
        /// handled. Any other click passes true for both, unless the grid reports that one of the
        /// popups is open.
        /// </summary>
        private void CustomWindow_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (this.mg!=null)
            {
                // An exact type comparison, so controls derived from TextBlock take the else
                // branch.
                if (e.OriginalSource.GetType() == typeof(TextBlock))
                {
                    if ((e.OriginalSource as TextBlock).Name == "LB_FindPassword")
                    {
                        this.mg.Switch_FindPasswordPop(false);
                        this.mg.Switch_NetworkSetting(true);
                        e.Handled = true;
                        return;
                    }
                    if ((e.OriginalSource as TextBlock).Name == "LB_NetworkSetting")
                    {
                        this.mg.Switch_NetworkSetting(false);
                        this.mg.Switch_FindPasswordPop(true);
                        e.Handled = true;
                        return;
                    }
                    if (this.mg.IsInPopFindPassword)
                    { return; }
                    if (this.mg.IsInPopNetworkSetting)
                    { return; }
                    this.mg.Switch_FindPasswordPop(true);
                    this.mg.Switch_NetworkSetting(true);
                }
                else
                {
                    if (this.mg.IsInPopFindPassword)
                    { return; }
                    if (this.mg.IsInPopNetworkSetting)
                    { return; }

                    this.mg.Switch_FindPasswordPop(true);
                    this.mg.Switch_NetworkSetting(true);
                }
            }
            
        }

        /// <summary>
        /// Losing focus passes true for both popup switches, the same call made for a click outside
        /// them.
        /// </summary>
        private void CustomWindow_Deactivated(object sender, EventArgs e)
        {
            if (this.mg != null)
            {
                this.mg.Switch_FindPasswordPop(true);
                this.mg.Switch_NetworkSetting(true);
            }
        }

        /// <summary>
        /// Passes the rebind request on to the grid, or does nothing if the grid hasn't been
        /// created yet.
        /// </summary>
        public void ReBindUserData()
        {
            if (this.mg != null)
            {
                this.mg.ReBindUserData();
            }
        }

        
    }
}
