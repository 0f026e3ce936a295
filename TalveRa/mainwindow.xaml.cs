/*
 * Hosts the web app in an embedded CefSharp browser inside a WPF window and connects it to the
 * desktop: a tray icon with a status menu, a taskbar unread badge, desktop notifications, idle and
 * lock detection, and a startup shortcut. The constructor picks the app URL from settings and
 * command-line arguments, wires the browser handlers, and starts the reload and idle timers. After
 * the main frame loads an http page, CheckCallbacksRegistered asks the page whether the native
 * callbacks exist. If they do not, RegisterCallbacks installs them and reveals the browser, and
 * the 45-second reload timer repeats this check until it succeeds. Callbacks come back through the
 * public On... methods, which move to the UI thread with Dispatcher.Invoke, while native events go
 * to the page as scripts through App.SmartClient.send. Closing is guarded by ConfirmExit, which
 * the title-bar close and the Exit menu set and which restart and programmatic close clear.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Runtime.InteropServices;

using Microsoft.Win32;

using CefSharp;
using Newtonsoft.Json;
using System.Threading.Tasks;
using System.IO;

namespace TalveRa
{
    public partial class MainWindow : Window, ISmartClientHandler, ISettingsHandler
    {
        /// <summary>
        /// WndProc handles this message by calling CloseApp, which closes without showing the exit
        /// confirmation.
        /// </summary>
        private const int UWM_CLOSEAPP = 32769; // remote request to close the app

        // Windows message for closing the app
        private const int WM_SYSCOMMAND = 274;
        // Main window close button
        private const int SC_CLOSE = 61536;

        // System tray icon and context menu
        private System.Windows.Forms.NotifyIcon StatusIcon;

        // Timer for checking app idle state
        private DispatcherTimer IdleTimer;

        // Timer for reloading app when load failed with redirect
        private DispatcherTimer ReloadTimer;

        // Windows
        private SettingsWindow SettingsWindow;
        /// <summary>
        /// Each of these child windows is created on first use and reused while open. Its Closed
        /// handler sets the field back to null so the next request builds a fresh window.
        /// </summary>
        private AboutWindow AboutWindow;
        private TicketWindow TicketWindow;

        // Connection state event handler
        private ConnectionEventController ConnectionEventController;

        // Window states
        private string HomeURL;
        /// <summary>
        /// Last non-minimized state, recorded in OnWindowStateChanged. ShowApp restores it, so a
        /// window that was maximized before minimizing comes back maximized.
        /// </summary>
        private WindowState StoredWindowState;
        private ValroVelStatus Status;
        /// <summary>
        /// Mirrors whether the page was last told focus or blur. OnActivated, OnDeactivated and
        /// OnWindowStateChanged check it so the same event is not sent twice in a row.
        /// </summary>
        private bool HasFocus;
        /// <summary>
        /// Written only by SetIdle and read by OnIdleTimer to decide which transition, going idle
        /// or coming back, to test on each tick.
        /// </summary>
        private bool IsIdle;
        private bool IsSystemLocked;
        /// <summary>
        /// Consumed by OnWindowClosing: when true, the next close attempt shows the exit prompt and
        /// the flag is reset. RestartApp and CloseApp set it to false so their own Close calls skip
        /// the prompt.
        /// </summary>
        private bool ConfirmExit;

        // Callback registration
        private bool CheckCallbacksInProgress;
        /// <summary>
        /// JSON of CallbacksListObject, built once in the constructor and passed inside a
        /// single-quoted JS string by CheckCallbacksRegistered. The serialized names contain only
        /// double quotes, which is why that quoting works.
        /// </summary>
        private string CallbacksJsonList;
        /// <summary>
        /// Shape serialized by Json.NET to an object with a single "callbacks" array property. The
        /// lowercase field name becomes the JSON key as is.
        /// </summary>
        private class CallbacksListObject
        {
            public string[] callbacks;
        };

        // Desktop notifications
        private NotificationManager Notifications;

        // Should use small tray icons based on screen DPI
        private Boolean UseSmallIcons = true;

        // Get system idle time
        [DllImport("User32.dll")]
        private static extern bool GetLastInputInfo(ref LASTINPUTINFO Dummy);

        public MainWindow()
        {
            // These nine names are the same nine that RegisterCallbacks registers. The check sends
            // this list, so the two must be kept matching when a callback is added or removed.
            var callbacksObject = new CallbacksListObject()
            {
                callbacks = new String[]
                {
                    "onNotificationBadgeChange",
                    "onNotificationShow_string",
                    "onNotificationClose_string",
                    "onStatusChange",
                    "onLog",
                    "onCopyToClipboard",
                    "onLoginFormDisplayed",
                    "onAgentLogin_string",
                    "onConnectionEvent_string",
                }
            };
            // Serialized once here because the list never changes during the run.
            CallbacksJsonList = JsonConvert.SerializeObject(callbacksObject);

            // Settings are logged at startup so each run's log records the configuration it ran
            // with.
            Logger.LogInfo("StartAtLogin {0}", Properties.Settings.Default.StartAtLogin);
            Logger.LogInfo("MinutesToIdle {0}", Properties.Settings.Default.MinutesToIdle);
            Logger.LogInfo("UpdateReadyToInstall {0}", Properties.Settings.Default.UpdateReadyToInstall);
            Logger.LogInfo("EnableGPU {0}", Properties.Settings.Default.EnableGPU);
            Logger.LogInfo("EnableIMESupport {0}", Properties.Settings.Default.EnableIMESupport);
            Logger.LogInfo("DisableWebsockets {0}", Properties.Settings.Default.DisableWebsockets);
            Logger.LogInfo("AgentLogin {0}", Properties.Settings.Default.AgentLogin);

            // Trimmed so stray whitespace in settings neither breaks the address nor defeats the
            // empty check below.
            HomeURL = Properties.Settings.Default.DefaultAppUrl.Trim();
            var queueURL = Properties.Settings.Default.DefaultQueueUrl.Trim();

            if (HomeURL.Length == 0 ||
                "https://my.labs.chatvendor.example/".Contains(HomeURL) ||
                "https://my.staging.chatvendor.example/".Contains(HomeURL))
            {
                // Reset url to default if none set or invalid
                HomeURL = "https://my.chatvendor.example/";
            }

            // Use staging url if app url has 'staging' argument
            if (Environment.GetCommandLineArgs().Contains("staging"))
            {
                // The check matches a whole argument equal to "staging", since Contains runs over
                // the argument array. Staging is tested first, so it wins when both "staging" and
                // "labs" are passed.
                HomeURL = "https://my.staging.chatvendor.example/";
                queueURL = "https://queue.chatvendor.example/";
            }
            else 
            // Use labs url if app url has 'labs' argument
            if (Environment.GetCommandLineArgs().Contains("labs"))
            {
                HomeURL = "https://my.labs.chatvendor.example/";
                queueURL = "https://queue.labs.chatvendor.example/";
            }

            // HomeURL is final from here on and is also handed to RequestHandler,
            // ConnectionEventController and IsWebAppUrl.
            Logger.LogInfo("App url: {0}", HomeURL);

            // Initialize API url if not set
            if (Properties.Settings.Default.ApiUrl.Length == 0)
            {
                // Seeded from the resolved HomeURL, including any command-line override. GetApiUrl
                // later replaces it with the value the loaded page reports.
                Properties.Settings.Default.ApiUrl = HomeURL;
            }

            // Initialize Queue url if not set
            if (Properties.Settings.Default.QueueUrl.Length == 0)
            {
                // Same seeding for the queue URL, which GetApiUrl also refreshes from the page's
                // config.
                Properties.Settings.Default.QueueUrl = queueURL;
            }

            // Must run before the browser setup below, because MainBrowser, ReconnectInfo and
            // LoadingCircle are created from the XAML here.
            InitializeComponent();

            // The updater receives this window; RestartApp later asks it to install a pending
            // update.
            Updater.Instance.Start(this);

            if (MainBrowser != null)
            {
                // Exposes a MainBrowserJSObject wrapping this window to page scripts under
                // Constants.WebScriptObjectName, which FormatRegisterCallbackScript also uses.
                // Registering before the first navigation lets the first page load see the object.
                MainBrowser.RegisterJsObject(Constants.WebScriptObjectName, new MainBrowserJSObject(this), true);

                // RequestHandler gets this window as its SmartClient and the resolved HomeURL.
                MainBrowser.RequestHandler = new RequestHandler() { SmartClient = this, HomeURL = HomeURL };
                MainBrowser.JsDialogHandler = new JSDialogHandler() ;
                MainBrowser.MenuHandler = new MenuHandler() { Window = this };
                MainBrowser.LifeSpanHandler = new LifeSpanHandler();
                MainBrowser.DownloadHandler = new DownloadHandler();
                MainBrowser.DragHandler = new DragHandler();

                // When the IME setting is on and the IME is composing in phrase-prediction mode,
                // the composed text is forwarded to the browser host. Each character is sent as a
                // separate Char key event, reusing one KeyEvent. In every other input mode this
                // handler does nothing, and the browser receives input normally.
                MainBrowser.PreviewTextInput += (object sender, System.Windows.Input.TextCompositionEventArgs args) =>
                {
                    if (Properties.Settings.Default.EnableIMESupport &&
                        System.Windows.Input.InputMethod.Current.ImeState == System.Windows.Input.InputMethodState.On &&
                        System.Windows.Input.InputMethod.Current.ImeSentenceMode == System.Windows.Input.ImeSentenceModeValues.PhrasePrediction)
                    {
                        // Inject chinese characters
                        IBrowserHost host = MainBrowser.GetBrowser().GetHost();

                        KeyEvent keyEvent = new KeyEvent();
                        foreach (char c in args.Text)
                        {
                            // The UTF-16 code unit is used as the key code, so a character outside
                            // the BMP is sent as two events, one per surrogate.
                            keyEvent.WindowsKeyCode = (int)c;
                            keyEvent.Type = KeyEventType.Char;
                            host.SendKeyEvent(keyEvent);
                        }
                    }
                };

                // Handlers are attached before Address is set, so the first navigation already
                // reaches them.
                MainBrowser.FrameLoadStart += OnFrameLoadStart;
                MainBrowser.LoadError += OnLoadError;
                MainBrowser.FrameLoadEnd += OnFrameLoadEnd;

                // Get URL
                if (Properties.Settings.Default.DisableWebsockets)
                {
                    // Turn off Websockets
                    MainBrowser.Address = String.Format("{0}?websockets_off=1", HomeURL);
                }
                else
                {
                    // Enable Websockets
                    MainBrowser.Address = HomeURL;
                }

                // Use small tray icons when DPI is not 96
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
                {
                    // Graphics.FromHwnd(IntPtr.Zero) measures the desktop, so this logs the screen
                    // DPI, not the window's.
                    Logger.LogInfo("DPI x: {0}, y: {1}", g.DpiX, g.DpiY);
                    if (g.DpiX != 96.0f)
                    {
                        UseSmallIcons = false;
                    }
                }
            }

            // Initialize Connection state event controller
            ConnectionEventController = new ConnectionEventController(HomeURL);
            // Sends any queued connection events as soon as the controller exists.
            ConnectionEventController.SendPendingMessages();

            // Syncs the startup shortcut with the StartAtLogin setting on every launch.
            UpdateStartAtLogin();
            // Must run after the DPI check above, because the first UpdateNotifyIcon call inside
            // it reads UseSmallIcons.
            SetUpNotifyIcon();
            // Started at launch so that, if the first load never registers callbacks,
            // OnReloadTimer retries 45 seconds later.
            StartReloadTimer();

            Notifications = new NotificationManager();
            Notifications.NotificationClick += OnNotificationClick;

            // Polls every 2 seconds. OnIdleTimer turns the tick into idle or back-from-idle
            // transitions.
            IdleTimer = new DispatcherTimer();
            IdleTimer.Tick += new EventHandler(OnIdleTimer);
            IdleTimer.Interval = new TimeSpan(0, 0, 2);
            IdleTimer.Start();

            // SystemEvents.SessionSwitch is a static event. It drives IsSystemLocked, which
            // OnIdleTimer treats as instantly idle.
            SystemEvents.SessionSwitch += OnSessionSwitch;
        }

        /// <summary>
        /// The window handle exists only from here on, so the message hook cannot be added in the
        /// constructor.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            HwndSource source = PresentationSource.FromVisual(this) as HwndSource;
            source.AddHook(WndProc);
        }

        /// <summary>
        /// Only reads messages: handled is never set and the return is always zero. SC_CLOSE
        /// therefore still runs the default close, and setting ConfirmExit first makes
        /// OnWindowClosing show the prompt.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == UWM_CLOSEAPP)
            {
                Logger.LogInfo("Remote request to close application.");
                CloseApp();
            }
            else
            if (msg == WM_SYSCOMMAND)
            {
                // The low four bits of a WM_SYSCOMMAND wParam are reserved for system use, so they
                // are masked off before comparing with SC_CLOSE. For example, 0xF063 becomes
                // 0xF060.
                int command = wParam.ToInt32() & 0xfff0;
                if (command == SC_CLOSE)
                {
                    ConfirmExit = true;
                }
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Called at startup and after the preferences window closes, so a changed StartAtLogin
        /// takes effect without a restart.
        /// </summary>
        private void UpdateStartAtLogin()
        {
            if (Properties.Settings.Default.StartAtLogin)
            {
                ShortcutHelper.Instance.AddShortcutToStartup();
            }
            else
            {
                ShortcutHelper.Instance.RemoveShortcutFromStartup();
            }
        }

        /// <summary>
        /// Used by the tray icon, its "Show" item and notification clicks. It shows a hidden
        /// window, restores a minimized one to its last state, then brings it to the front.
        /// </summary>
        public void ShowApp()
        {
            if (!IsVisible)
            {
                Show();
            }

            if (WindowState == WindowState.Minimized)
            {
                WindowState = StoredWindowState;
            }

            Activate();
        }

        /// <summary>
        /// Reload(true) skips the cache. This is a no-op once OnClosed has nulled MainBrowser.
        /// </summary>
        private void ReloadApp()
        {
            if (MainBrowser != null)
            {
                Logger.LogInfo("Reloading application...");
                MainBrowser.Reload(true);
            }
        }

        /// <summary>
        /// The information dialog is shown first. The restart then either goes through the updater,
        /// when an update is ready to install, or relaunches the same executable.
        /// </summary>
        private void RestartApp()
        {
            string caption = "Information";
            string message = "The application will restart now.";
            DialogWindow.Display(this,
                                 false,
                                 caption,
                                 message,
                                 "OK");

            Logger.LogInfo("Restart application");

            if (Properties.Settings.Default.UpdateReadyToInstall)
            {
                Updater.Instance.UpdateApp();
            }
            else
            {
                // Restart in progress
                Properties.Settings.Default.RestartInProgress = true;
                Properties.Settings.Default.Save();

                // Collect command line args
                var args = Environment.GetCommandLineArgs();
                // Index 0 of GetCommandLineArgs is the executable path, so copying starts at 1.
                // Each argument gets a trailing space; for example, ["TalveRa.exe", "staging"]
                // gives "staging ", which keeps the staging switch across the restart.
                var argsToPass = "";
                for (int i = 1; i < args.Length; ++i)
                {
                    argsToPass += args[i] + " ";
                }

                // Cleared so the Close below does not raise the exit prompt. The new process is
                // started only after Close returns.
                ConfirmExit = false;
                Close();
                System.Diagnostics.Process.Start(Application.ResourceAssembly.Location, argsToPass);
            }
        }

        /// <summary>
        /// An empty message closes silently. Otherwise an "Error" dialog with the message is shown
        /// before closing. Either way the exit prompt is suppressed.
        /// </summary>
        private void CloseApp(String message = "")
        {
            if (message.Length > 0)
            {
                DialogWindow.Display(this,
                                     false,
                                     "Error",
                                     message,
                                     "OK");
            }

            ConfirmExit = false;
            Close();
        }

        /// <summary>
        /// Idempotent: a timer is created only when none is running. StopReloadTimer nulls the
        /// field so a later call, such as after sign-out, can start a new one.
        /// </summary>
        private void StartReloadTimer()
        {
            if (ReloadTimer == null)
            {
                ReloadTimer = new DispatcherTimer();
                ReloadTimer.Tick += OnReloadTimer;
                // Check again in 45 seconds
                ReloadTimer.Interval = new TimeSpan(0, 0, 45);
                ReloadTimer.Start();

                Logger.LogInfo("Reload timer started");
            }
        }

        /// <summary>
        /// Nulling the field after Stop is what lets StartReloadTimer create a new timer later.
        /// </summary>
        private void StopReloadTimer()
        {
            if (ReloadTimer != null)
            {
                ReloadTimer.Stop();
                ReloadTimer = null;

                Logger.LogInfo("Reload timer stopped");
            }
        }

        /// <summary>
        /// Shows the reconnect info, when the loading view is still up, before reloading.
        /// OnReloadTimer uses this when callbacks are still missing.
        /// </summary>
        private void ReloadAppShowInfo()
        {
            DisplayLoadingView(true);
            ReloadApp();
        }

        /// <summary>
        /// Acts only while the browser is hidden, which is the loading state before
        /// RegisterCallbacks or RedirectDetected reveals it. Afterwards ReconnectInfo is left
        /// alone.
        /// </summary>
        private void DisplayLoadingView(Boolean reconnect)
        {
            if (MainBrowser != null && MainBrowser.Visibility == Visibility.Hidden)
            {
                ReconnectInfo.Visibility = reconnect ? Visibility.Visible : Visibility.Hidden;
            }
        }

        /// <summary>
        /// Runs when the main frame lands on an http page outside the web app and no callbacks are
        /// registered. It reveals the browser and stops the loading spinner so the redirected page
        /// is visible. The redirect is logged either way.
        /// </summary>
        private void RedirectDetected()
        {
            if (MainBrowser != null && MainBrowser.Visibility == Visibility.Hidden)
            {
                // Stop reconnecting
                Logger.LogInfo("Hide loading view");
                ReconnectInfo.Visibility = Visibility.Hidden;
                MainBrowser.Visibility = Visibility.Visible;
                // Stopped against LoadingCircle, the element the storyboard animates, so the
                // spinner does not keep running under the browser.
                LoadingStoryboard.Storyboard.Stop(LoadingCircle);
                MainBrowser.Focus();
            }

            Logger.LogWarning("Redirect detected: {0}", MainBrowser.Address);
        }

        /// <summary>
        /// Builds the tray icon and its context menu once. Menu actions are forwarded to the page
        /// or to the child windows.
        /// </summary>
        private void SetUpNotifyIcon()
        {
            StatusIcon = new System.Windows.Forms.NotifyIcon();

            StatusIcon.Text = "ValroVel";
            StatusIcon.Visible = true;
            StatusIcon.Click += new EventHandler(OnNotifyIconClick);

            // Status still holds its initial default here, so the first icon is the one
            // UpdateNotifyIcon picks for that value.
            UpdateNotifyIcon(Status);

            // Create context menu
            var cm = new System.Windows.Forms.ContextMenuStrip();

            var showApp = new System.Windows.Forms.ToolStripMenuItem();
            showApp.Text = "Show ValroVel";
            // Shares OnNotifyIconClick with the icon itself. A menu click does not carry
            // MouseEventArgs, so it always shows the app.
            showApp.Click += new EventHandler(OnNotifyIconClick);

            var preferences = new System.Windows.Forms.ToolStripMenuItem();
            preferences.Text = "Preferences";
            preferences.Click += new EventHandler(ShowPreferences);

            var checkUpdates = new System.Windows.Forms.ToolStripMenuItem();
            checkUpdates.Text = "Check For Updates";
            checkUpdates.Click += new EventHandler(CheckForUpdates);

            var accChats = new System.Windows.Forms.ToolStripMenuItem();
            accChats.Text = "Accept Chats";
            accChats.Click += new EventHandler(AcceptChats);
            // The menu images use the full-size online and away icons whatever UseSmallIcons is.
            // These streams are kept open because System.Drawing.Image needs its source stream for
            // the image's lifetime.
            System.IO.Stream iconStream = Application.GetResourceStream(new Uri("pack://application:,,,/Resources/tray_online.ico")).Stream;
            accChats.Image = System.Drawing.Image.FromStream(iconStream);

            var notAccChats = new System.Windows.Forms.ToolStripMenuItem();
            notAccChats.Text = "Don't Accept Chats";
            notAccChats.Click += new EventHandler(DontAcceptChats);
            iconStream = Application.GetResourceStream(new Uri("pack://application:,,,/Resources/tray_away.ico")).Stream;
            notAccChats.Image = System.Drawing.Image.FromStream(iconStream);

            var signOut = new System.Windows.Forms.ToolStripMenuItem();
            signOut.Text = "Sign Out";
            signOut.Click += new EventHandler(SignOut);

            var about = new System.Windows.Forms.ToolStripMenuItem();
            about.Text = "About ValroVel";
            about.Click += new EventHandler(ShowAbout);

            var exit = new System.Windows.Forms.ToolStripMenuItem();
            exit.Text = "Exit";
            exit.Click += new EventHandler(ExitApplication);

            cm.Items.Add(showApp);
            cm.Items.Add(preferences);
            cm.Items.Add(checkUpdates);
            cm.Items.Add(new System.Windows.Forms.ToolStripSeparator());
            cm.Items.Add(accChats);
            cm.Items.Add(notAccChats);
            cm.Items.Add(new System.Windows.Forms.ToolStripSeparator());
            cm.Items.Add(signOut);
            cm.Items.Add(new System.Windows.Forms.ToolStripSeparator());
            cm.Items.Add(about);
            cm.Items.Add(exit);

            StatusIcon.ContextMenuStrip = cm;
        }

        /// <summary>
        /// Maps a status to an embedded tray .ico, with a "16" suffix when UseSmallIcons is set.
        /// Any status not listed, including Offline, uses the offline icon. Does nothing once
        /// OnClosed has nulled StatusIcon.
        /// </summary>
        private void UpdateNotifyIcon(ValroVelStatus status)
        {
            if (StatusIcon != null)
            {
                string icon;

                switch (status)
                {
                    case ValroVelStatus.Available:
                        icon = String.Format("pack://application:,,,/Resources/tray_online{0}.ico", 
                                             UseSmallIcons ? "16" : "");
                        break;

                    case ValroVelStatus.Away:
                        icon = String.Format("pack://application:,,,/Resources/tray_away{0}.ico",
                                             UseSmallIcons ? "16" : "");
                        break;

                    case ValroVelStatus.Connecting:
                        icon = String.Format("pack://application:,,,/Resources/tray_connecting{0}.ico",
                                             UseSmallIcons ? "16" : "");
                        break;

                    case ValroVelStatus.Offline:
                    default:
                        icon = String.Format("pack://application:,,,/Resources/tray_offline{0}.ico",
                                             UseSmallIcons ? "16" : "");
                        break;
                }

                // The old icon is disposed only after the new one is assigned, so the tray never
                // points at a disposed icon.
                var oldIcon = StatusIcon.Icon;
                // The stream can be disposed right after: the Icon constructor reads the icon data
                // while it is being built.
                using (System.IO.Stream iconStream = Application.GetResourceStream(new Uri(icon)).Stream)
                {
                    StatusIcon.Icon = new System.Drawing.Icon(iconStream);
                }
                if (oldIcon != null)
                {
                    oldIcon.Dispose();
                }
            }
        }

        /// <summary>
        /// Ignores right clicks, which open the context menu, and reacts to left clicks or to menu
        /// clicks that carry no mouse data.
        /// </summary>
        private void OnNotifyIconClick(object sender, EventArgs e)
        {
            var mouseEvent = e as System.Windows.Forms.MouseEventArgs;
            if (mouseEvent == null || mouseEvent.Button == System.Windows.Forms.MouseButtons.Left)
            {
                ShowApp();
            }
        }

        /// <summary>
        /// Sends one of the three status strings that OnStatusChange maps back to ValroVelStatus.
        /// The tray icon changes only when the page reports the new status through that callback.
        /// </summary>
        private void AcceptChats(object sender, EventArgs e)
        {
            if (MainBrowser != null)
            {
                Logger.LogInfo("Change status to 'accept chats'");

                // Example result: App.SmartClient.send.onStatusChange('accepting chats').
                String script = String.Format("{0}.{1}('{2}')", 
                                              "App.SmartClient.send", 
                                              "onStatusChange", 
                                              "accepting chats");
                MainBrowser.ExecuteScriptAsync(script);
            }
        }

        private void DontAcceptChats(object sender, EventArgs e)
        {
            if (MainBrowser != null)
            {
                Logger.LogInfo("Change status to 'don't accept chats'");

                String script = String.Format("{0}.{1}('{2}')",
                                              "App.SmartClient.send",
                                              "onStatusChange",
                                              "not accepting chats");
                MainBrowser.ExecuteScriptAsync(script);
            }
        }

        /// <summary>
        /// Signing out means sending the "offline" status. OnStatusChange handles "offline" by
        /// clearing the badge and restarting the reload timer.
        /// </summary>
        private void SignOut(object sender, EventArgs e)
        {
            if (MainBrowser != null)
            {
                Logger.LogInfo("Sign out");

                String script = String.Format("{0}.{1}('{2}')",
                                              "App.SmartClient.send",
                                              "onStatusChange",
                                              "offline");
                MainBrowser.ExecuteScriptAsync(script);
            }
        }

        /// <summary>
        /// Creates the settings window once and re-shows and activates the same instance while it
        /// exists. The Closed handler reads its results and nulls the field.
        /// </summary>
        private void ShowPreferences(object sender, EventArgs e)
        {
            if (SettingsWindow == null)
            {
                SettingsWindow = new SettingsWindow(this);
                SettingsWindow.Owner = this;
                SettingsWindow.Closed += OnPreferencesClosed;

                SettingsWindow.Show();
            }
            else
            {
                if (!SettingsWindow.IsVisible)
                {
                    SettingsWindow.Show();
                }

                SettingsWindow.Activate();
            }
        }

        /// <summary>
        /// Both flags are read before SettingsWindow is nulled, since they come from that instance.
        /// A restart, if requested, runs last, after the startup shortcut and focus have been
        /// handled.
        /// </summary>
        private void OnPreferencesClosed(object sender, EventArgs e)
        {
            var restartApp = SettingsWindow.RestartApp;
            var activateMainWindow = SettingsWindow.ActivateMainWindow;

            UpdateStartAtLogin();

            SettingsWindow = null;

            if (activateMainWindow)
            {
                Activate();
            }

            if (restartApp)
            {
                RestartApp();
            }
        }

        /// <summary>
        /// Same single-instance pattern as ShowPreferences, for the about window.
        /// </summary>
        private void ShowAbout(object sender, EventArgs e)
        {
            if (AboutWindow == null)
            {
                AboutWindow = new AboutWindow();
                AboutWindow.Owner = this;
                AboutWindow.Closed += OnAboutClosed;

                AboutWindow.Show();
            }
            else
            {
                if (!AboutWindow.IsVisible)
                {
                    AboutWindow.Show();
                }

                AboutWindow.Activate();
            }
        }

        private void OnAboutClosed(object sender, EventArgs e)
        {
            AboutWindow = null;
            Activate();
        }

        /// <summary>
        /// The update check runs entirely in Updater.
        /// </summary>
        private void CheckForUpdates(object sender, EventArgs e)
        {
            Updater.Instance.UpdateOnDemand();
        }

        /// <summary>
        /// Setting ConfirmExit routes this Close through the exit prompt in OnWindowClosing, just
        /// like the title-bar close button.
        /// </summary>
        private void ExitApplication(object sender, EventArgs e)
        {
            Logger.LogInfo("Exit application");
            
            ConfirmExit = true;
            Close();
        }

        /// <summary>
        /// Only lock and unlock change IsSystemLocked; other session-switch reasons are ignored.
        /// </summary>
        private void OnSessionSwitch(object sender, SessionSwitchEventArgs e)
        {
            switch (e.Reason)
            {
                case SessionSwitchReason.SessionLock:
                    Logger.LogInfo("System locked");
                    IsSystemLocked = true;
                    break;

                case SessionSwitchReason.SessionUnlock:
                    Logger.LogInfo("System unlocked");
                    IsSystemLocked = false;
                    break;
            }
        }

        /// <summary>
        /// Runs every 45 seconds until callbacks are confirmed. On success it stops itself; on
        /// failure it reloads with the reconnect info. When the browser sits outside the web app,
        /// the redirect is only logged and the timer keeps running. The actions run on pool
        /// threads, hence Dispatcher.Invoke. If the check itself faults, neither action runs and
        /// the next tick tries again.
        /// </summary>
        private void OnReloadTimer(object sender, EventArgs e)
        {
            Logger.LogInfo("Checking application loaded status...");

            if (IsWebAppUrl(MainBrowser.Address))
            {
                // Address is valid, don't reload
                CheckCallbacksRegistered(() => 
                {
                    // Callbacks are set, stop reload timer
                    Dispatcher.Invoke(StopReloadTimer); 
                },
                () => 
                {
                    // Callbacks not set, reload application
                    Dispatcher.Invoke(ReloadAppShowInfo); 
                });
            }
            else
            {
                Logger.LogWarning("Redirect detected: {0}", MainBrowser.Address);
            }
        }

        /// <summary>
        /// Wired from XAML. It hides the reconnect info in the initial loading view.
        /// </summary>
        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            DisplayLoadingView(false);
        }

        /// <summary>
        /// Closes all notifications with an empty tag list, removes the tray icon, and stops the
        /// idle timer before the browser is disposed.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            Logger.LogInfo("Closing application...");

            Notifications.CloseNotification(new string[0]);

            StatusIcon.Visible = false;
            // Clearing Visible and Icon before Dispose removes the icon from the tray at once.
            StatusIcon.Icon = null;
            StatusIcon.Dispose();
            StatusIcon = null;

            IdleTimer.Stop();

            base.OnClosed(e);

            if (MainBrowser != null)
            {
                // Unlinks the menu handler from this window before the browser is disposed, so the
                // handler keeps no reference to a closed window.
                MenuHandler menuHandler = MainBrowser.MenuHandler as MenuHandler;
                if (menuHandler != null)
                {
                    menuHandler.Window = null;
                }

                MainBrowser.Dispose();
                // Set to null so the many MainBrowser != null guards turn later timer ticks and
                // callbacks into no-ops.
                MainBrowser = null;
            }
        }

        /// <summary>
        /// Prompts only when ConfirmExit is set. The flag is cleared before the dialog, so after
        /// "Stay in the app" the next close attempt that is not from the close button or the Exit
        /// menu goes through without a prompt.
        /// </summary>
        private void OnWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (ConfirmExit)
            {
                ConfirmExit = false;

                string caption = "Are you sure you want to exit ValroVel app?";
                string message = "You'll no longer be able to see who's on your site and chat with them in real time.";
                // Cancel is the default button, so pressing Enter keeps the app open. A false
                // result cancels the close.
                bool exit = DialogWindow.Display(this,
                                                 true,
                                                 caption,
                                                 message,
                                                 "Exit",
                                                 cancelButtonText: "Stay in the app", 
                                                 cancelButtonWidth: 110,
                                                 defaultCancel: true);
                if (!exit)
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// The HasFocus check keeps a repeated Activated event from sending onWindowFocus again.
        /// </summary>
        private void OnActivated(object sender, EventArgs e)
        {
            if (!HasFocus)
            {
                SetWindowFocus();
            }
        }

        private void OnDeactivated(object sender, EventArgs e)
        {
            if (HasFocus)
            {
                SetWindowBlur();
            }
        }

        /// <summary>
        /// Minimizing an active window triggers no Deactivated event, so the window state is also
        /// tracked here. Minimizing sends a blur and restoring sends a focus, each only if HasFocus
        /// says the page was told otherwise.
        /// </summary>
        private void OnWindowStateChanged(object sender, EventArgs e)
        {
            if (WindowState != WindowState.Minimized)
            {
                StoredWindowState = WindowState;
            }

            // When Window state changes to or from minimized activate or blur window
            if (WindowState == WindowState.Minimized && HasFocus)
            {
                SetWindowBlur();
            }
            else
            if (WindowState != WindowState.Minimized && !HasFocus)
            {
                SetWindowFocus();
            }
        }

        /// <summary>
        /// Wired from XAML to the reconnect control. It hides the reconnect info and reloads.
        /// </summary>
        private void OnReconnect(object sender, RoutedEventArgs e)
        {
            DisplayLoadingView(false);
            ReloadApp();
        }

        /// <summary>
        /// Logs only main-frame navigations, to keep iframe loads out of the log.
        /// </summary>
        private void OnFrameLoadStart(object sender, FrameLoadStartEventArgs e)
        {
            // Is Main Frame
            if (e.Frame.IsMain)
            {
                String frameInfo = String.Format("url: {0}, main frame: {1}", e.Url, e.Frame.IsMain);
                Logger.LogInfo("Frame load start - {0}", frameInfo);
            }
        }

        private void OnLoadError(object sender, LoadErrorEventArgs e)
        {
            string errorInfo = String.Format("error code: {0}, error text: {1}, url: {2}", 
                                              e.ErrorCode, e.ErrorText, e.FailedUrl);
            Logger.LogError("Frame load error - {0}", errorInfo);
        }

        /// <summary>
        /// The URL checks and the callback probe run on a pool task. Web-app URLs with missing
        /// callbacks get them registered and the config URLs fetched. Other http(s) URLs with
        /// missing callbacks count as a redirect. URLs not starting with "http" are ignored.
        /// </summary>
        private void OnFrameLoadEnd(object sender, FrameLoadEndEventArgs e)
        {
            // Ignore frame load end event for other browsers and sub frames
            if (sender == MainBrowser && e.Frame.IsMain)
            {
                String frameInfo = String.Format("http status: {0}, url: {1}, main frame: {2}", 
                                                e.HttpStatusCode, e.Url, e.Frame.IsMain);
                Logger.LogInfo("Frame load end - {0}", frameInfo);

                Task.Factory.StartNew(() =>
                {
                    if (IsWebAppUrl(e.Url.ToString()))
                    {
                        // Addrss is valid
                        
                        CheckCallbacksRegistered(
                        () => 
                        {
                            // Callbacks are set, do nothing
                        },
                        () => 
                        {
                            // Callbacks not set, register callbacks
                            RegisterCallbacks();

                            // Get API url after callbacks are registered
                            // DOM might not be ready before callbacks are registered
                            GetApiUrl();
                        });
                    }
                    else 
                    if (e.Url.ToString().IndexOf("http") == 0)
                    {
                        // Invalid address (other than redirects), probably offline
                        CheckCallbacksRegistered(
                        () => 
                        {
                            // Callbacks are set, do nothing
                        },
                        () => 
                        {
                            // Callbacks not set, redirect detected
                            Dispatcher.Invoke(RedirectDetected); 
                        });
                    }
                });
            }
        }

        /// <summary>
        /// Called from a pool thread after a failed check. It queues registration for all nine
        /// callbacks, reveals the browser on the UI thread, turns on extra page logging, and then
        /// re-checks so the log records whether registration took effect.
        /// </summary>
        private void RegisterCallbacks()
        {
            if (MainBrowser != null)
            {
                RegisterCallback("onNotificationBadgeChange", "unread_messages");
                RegisterCallback("onStatusChange", "status");
                RegisterCallback("onNotificationShow_string", "notification");
                RegisterCallback("onNotificationClose_string", "tags");
                RegisterCallback("onLog", "message");
                RegisterCallback("onCopyToClipboard", "text");
                // An empty parameter string registers a callback that takes no arguments.
                RegisterCallback("onLoginFormDisplayed", "");
                RegisterCallback("onAgentLogin_string", "agent_info");
                RegisterCallback("onConnectionEvent_string", "event");

                Dispatcher.Invoke(() =>
                {
                    // If callbacks are set successfully, display WebBrowser control
                    if (MainBrowser.Visibility == Visibility.Hidden)
                    {
                        Logger.LogInfo("Hide loading view");
                        ReconnectInfo.Visibility = Visibility.Hidden;
                        MainBrowser.Visibility = Visibility.Visible;
                        LoadingStoryboard.Storyboard.Stop(LoadingCircle);
                        MainBrowser.Focus();
                    }
                });

                // Enable additional logs from webapp
                EnableAdditionalLogs(true);

                CheckCallbacksRegistered(() => 
                {
                    // Success
                    Logger.LogInfo("Callbacks registered");
                }, 
                () => 
                {
                    // Failure
                    Logger.LogError("Callbacks registration failed");
                });
            }
        }

        /// <summary>
        /// Asks the page, via onCheckCallbacksList, whether every name in CallbacksJsonList is
        /// registered, and expects a boolean. A true result runs onSucccess on a new task; false or
        /// an error runs onFailure; a faulted task only logs and runs neither. While one check is
        /// pending, further calls are dropped without running either action. A synchronous
        /// exception closes the app with an error dialog.
        /// </summary>
        private void CheckCallbacksRegistered(Action onSucccess, Action onFailure)
        {
            if (MainBrowser != null && !CheckCallbacksInProgress)
            {
                try
                {
                    // Set before the async call and cleared in the continuation. That clearing is
                    // what lets later callers, such as the reload timer, check again.
                    CheckCallbacksInProgress = true;

                    var script = String.Format("{0}.{1}('{2}')",
                                                  "App.SmartClient.send",
                                                  "onCheckCallbacksList",
                                                  CallbacksJsonList);
                    Task<JavascriptResponse> checkCallbacksTask = MainBrowser.EvaluateScriptAsync(script);
                    checkCallbacksTask.ContinueWith(tCheckCallbacks =>
                    {
                        CheckCallbacksInProgress = false;
                        if (!tCheckCallbacks.IsFaulted)
                        {
                            var response = tCheckCallbacks.Result;
                            if (response.Success)
                            {
                                // The result is cast straight to bool, so the page's check must
                                // return a JavaScript boolean.
                                if ((bool)response.Result)
                                {
                                    // The actions run as new tasks on the thread pool, never on
                                    // the UI thread. Callers that touch WPF objects wrap their
                                    // work in Dispatcher.Invoke.
                                    Task.Factory.StartNew(onSucccess);
                                }
                                else
                                {
                                    Logger.LogWarning("Callbacks are not registered");
                                    Task.Factory.StartNew(onFailure);
                                }
                            }
                            else
                            {
                                Logger.LogError("Check callbacks error: {0}", response.Message);
                                Task.Factory.StartNew(onFailure);
                            }
                        }
                        else
                        {
                            // Something is wrong
                            Logger.LogError("Check callbacks task failed");
                            var exception = tCheckCallbacks.Exception.Flatten();
                            foreach (var e in exception.InnerExceptions)
                            {
                                Logger.LogError("Task exception: {0}", e.ToString());
                            }
                        }
                    },
                    TaskScheduler.Default);
                }
                catch (Exception e)
                {
                    Logger.LogError("CheckCallbacksRegistered exception {0}", e.ToString());
                    CloseApp("Invalid JavaScript operation. Click OK and restart the application.");
                }
            }
            else
            if (CheckCallbacksInProgress)
            {
                Logger.LogInfo("CheckCallbacksRegistered in progress");
            }
        }

        /// <summary>
        /// Raised by NotificationManager when a notification is clicked. It brings the window
        /// forward, then passes afterClick back to the page, but only after callbacks are
        /// confirmed.
        /// </summary>
        private void OnNotificationClick(object sender, String afterClick)
        {
            ShowApp();

            // Invoke OnNotification afterClick event
            if (MainBrowser != null)
            {
                CheckCallbacksRegistered(() => 
                {
                    var script = String.Format("{0}.{1}({2})", 
                                                  "App.SmartClient.send", 
                                                  "onNotificationClick_string", 
                                                  JsonConvert.SerializeObject(afterClick));
                    MainBrowser.ExecuteScriptAsync(script);
                }, 
                () => 
                {
                    // Failure, do nothing
                });
            }
        }

        /// <summary>
        /// Example: with MinutesToIdle 5, secondsToIdle is 300. Going idle requires a lock or at
        /// least 300 s without input. Returning requires no lock and less than 300 s. A value of 0
        /// turns off input-based idling: only a lock makes the app idle, and unlocking brings it
        /// back on the next tick.
        /// </summary>
        private void OnIdleTimer(object sender, EventArgs e)
        {
            UInt32 minutesToIdle = Properties.Settings.Default.MinutesToIdle;
            UInt32 secondsToIdle = 60 * minutesToIdle;
            UInt32 idleTime = GetIdleTime();

            if (!IsIdle)
            {
                if (IsSystemLocked || 
                    ((minutesToIdle > 0) && idleTime >= secondsToIdle))
                {
                    Logger.LogInfo("Going idle - time: {0} s, system locked: {1}", idleTime, IsSystemLocked);
                    SetIdle(true);
                }
            }
            else if (IsIdle && !IsSystemLocked)
            {
                if (idleTime < secondsToIdle || minutesToIdle == 0)
                {
                    Logger.LogInfo("Back from idle - time: {0} s, system locked: {1}", idleTime, IsSystemLocked);
                    SetIdle(false);
                }
            }
        }

        /// <summary>
        /// IsIdle changes at once, but onIdle reaches the page only if the callback check succeeds.
        /// If it fails, the change is not resent until the next transition.
        /// </summary>
        private void SetIdle(bool idle)
        {
            IsIdle = idle;

            if (MainBrowser != null)
            {
                CheckCallbacksRegistered(() => 
                {
                    var script = String.Format("{0}.{1}({2})", 
                                                  "App.SmartClient.send", 
                                                  "onIdle", 
                                                  idle ? "true" : "false");
                    MainBrowser.ExecuteScriptAsync(script); 
                }, 
                () =>
                {
                    // Failure, do nothing
                });
            }
        }

        /// <summary>
        /// HasFocus is updated even when the browser is hidden during loading. In that case the
        /// page is not told, but the state still changes.
        /// </summary>
        private void SetWindowBlur()
        {
            if (MainBrowser != null && MainBrowser.IsVisible)
            {
                var script = String.Format("{0}.{1}()", 
                                              "App.SmartClient.send", 
                                              "onWindowBlur");
                MainBrowser.ExecuteScriptAsync(script);
            }

            HasFocus = false;
            Logger.LogInfo("Send onWindowBlur {0}", WindowState);
        }

        private void SetWindowFocus()
        {
            if (MainBrowser != null && MainBrowser.IsVisible)
            {
                var script = String.Format("{0}.{1}()", 
                                              "App.SmartClient.send", 
                                              "onWindowFocus");
                MainBrowser.ExecuteScriptAsync(script);
            }

            HasFocus = true;
            Logger.LogInfo("Send onWindowFocus {0}", WindowState);
        }

        /// <summary>
        /// Called with true after callbacks are registered, so the page forwards extra log output
        /// through the onLog callback.
        /// </summary>
        private void EnableAdditionalLogs(bool enable)
        {
            if (MainBrowser != null)
            {
                var script = String.Format("{0}.{1}({2})", 
                                              "App.SmartClient.send", 
                                              "enableAdditionalLogs", 
                                              enable ? "true" : "false");
                MainBrowser.ExecuteScriptAsync(script);

                Logger.LogInfo("Send enableAdditionalLogs {0}", enable);
            }
        }

        /// <summary>
        /// Reads App.config.api and App.config.queue from the page in two independent evaluations.
        /// A non-empty string replaces the ApiUrl or QueueUrl setting; the change is assigned here
        /// but not saved. Failures are logged, and a synchronous exception closes the app.
        /// </summary>
        private void GetApiUrl()
        {
            if (MainBrowser != null)
            {
                // Get API url
                try
                {
                    var script = String.Format("App.config.api");
                    Task<JavascriptResponse> getApiUrlTask = MainBrowser.EvaluateScriptAsync(script);
                    getApiUrlTask.ContinueWith(tGetApiUrl =>
                    {
                        if (!tGetApiUrl.IsFaulted)
                        {
                            var response = tGetApiUrl.Result;
                            if (response.Success)
                            {
                                // The cast assumes the page returns a string.
                                String url = (String)response.Result;
                                if (url.Length > 0)
                                {
                                    Properties.Settings.Default.ApiUrl = url;
                                    Logger.LogInfo("API url: {0}", Properties.Settings.Default.ApiUrl);
                                }
                            }
                            else
                            {
                                Logger.LogError("Get API url error: {0}", response.Message);
                            }
                        }
                        else
                        {
                            // Something is wrong
                            Logger.LogError("Get API url task failed");
                            var exception = tGetApiUrl.Exception.Flatten();
                            foreach (var e in exception.InnerExceptions)
                            {
                                Logger.LogError("Task exception: {0}", e.ToString());
                            }
                        }
                    },
                    TaskScheduler.Default);
                }
                catch (Exception e)
                {
                    Logger.LogError("GetApiUrl exception {0}", e.ToString());
                    CloseApp("Invalid JavaScript operation. Click OK and restart the application.");
                }

                // Get Queue URL
                try
                {
                    var script = String.Format("App.config.queue");
                    Task<JavascriptResponse> getQueueUrlTask = MainBrowser.EvaluateScriptAsync(script);
                    getQueueUrlTask.ContinueWith(tGetQueueUrl =>
                    {
                        if (!tGetQueueUrl.IsFaulted)
                        {
                            var response = tGetQueueUrl.Result;
                            if (response.Success)
                            {
                                String url = (String)response.Result;
                                if (url.Length > 0)
                                {
                                    Properties.Settings.Default.QueueUrl = url;
                                    Logger.LogInfo("Queue url: {0}", Properties.Settings.Default.QueueUrl);
                                }
                            }
                            else
                            {
                                Logger.LogError("Get queue url error: {0}", response.Message);
                            }
                        }
                        else
                        {
                            // Something is wrong
                            Logger.LogError("Get API url task failed");
                            var exception = tGetQueueUrl.Exception.Flatten();
                            foreach (var e in exception.InnerExceptions)
                            {
                                Logger.LogError("Task exception: {0}", e.ToString());
                            }
                        }
                    },
                    TaskScheduler.Default);
                }
                catch (Exception e)
                {
                    Logger.LogError("GetQueueUrl exception {0}", e.ToString());
                    CloseApp("Invalid JavaScript operation. Click OK and restart the application.");
                }
            }
        }

        /*
         * Handle SmartClient callbacks
         */

        public void OnStatusChange(String status)
        {
            Logger.LogInfo("Receive onStatusChange: {0}", status);
            Dispatcher.Invoke(() =>
            {
                ValroVelStatus oldStatus = Status;

                if (status == "accepting chats")
                {
                    Status = ValroVelStatus.Available;
                }
                else
                if (status == "not accepting chats")
                {
                    Status = ValroVelStatus.Away;
                }
                else
                if (status == "offline")
                {
                    Status = ValroVelStatus.Offline;

                    // Remove taskbar unread messages overlay
                    TaskbarItemInfo.Overlay = null;

                    // After sign out, check the loaded state again
                    StartReloadTimer();
                }

                if (oldStatus != Status)
                {
                    UpdateNotifyIcon(Status);
                }
            });
        }

        /// <summary>
        /// Draws the count through the "OverlayIcon" data template into a 20x20 bitmap at 96 DPI
        /// and sets it as the taskbar overlay. Example: 3 renders the text "3". Zero or a negative
        /// count removes the overlay.
        /// </summary>
        public void OnNotificationBadgeChange(int unreadMessages)
        {
            Logger.LogInfo("Receive onNotificationBadgeChange {0}", unreadMessages);
            Dispatcher.Invoke(() =>
            {
                if (unreadMessages > 0)
                {
                    int renderWidth = 20;
                    int renderHeight = 20;
                    string unread = String.Format("{0}", unreadMessages);

                    RenderTargetBitmap bitmap = new RenderTargetBitmap(renderWidth, 
                                                                       renderHeight, 
                                                                       96, 
                                                                       96, 
                                                                       PixelFormats.Default);
                    ContentControl control = new ContentControl();
                    control.ContentTemplate = (DataTemplate)Resources["OverlayIcon"];
                    control.Content = unread;
                    // The control is never placed in the visual tree, so it is arranged by hand to
                    // the bitmap size before Render draws it.
                    control.Arrange(new Rect(0, 0, renderWidth, renderHeight));
                    bitmap.Render(control);

                    TaskbarItemInfo.Overlay = bitmap;
                }
                else
                {
                    TaskbarItemInfo.Overlay = null;
                }
            });
        }

        public void OnNotificationShow(String title, String message, String tag, String afterClick)
        {
            // Only the message length is logged, not its text.
            string notificationInfo = String.Format("title: {0}, message: {1}, tag: {2}, afterclick: {3}",
                                           title, message.Length, tag, afterClick);
            Logger.LogInfo("Receive onNotificationShow - {0}", notificationInfo);
            Dispatcher.Invoke(() =>
            {
                Notifications.AddNotification(title, message, tag, afterClick);
            });
        }

        /// <summary>
        /// Each tag is logged, then the notifications with those tags are closed on the UI thread.
        /// OnClosed calls the same manager method with an empty array.
        /// </summary>
        public void OnNotificationClose(String[] tags)
        {
            Logger.LogInfo("Receive onNotificationClose {0}", tags.Length);
            for (var i = 0; i < tags.Length; ++i)
            {
                Logger.LogInfo("\ttag {0}", tags[i]);
            }

            Dispatcher.Invoke(() =>
            {
                Notifications.CloseNotification(tags);
            });
        }

        public void OnLog(String msg)
        {
            Logger.LogWebApp(msg);
        }

        /// <summary>
        /// Clipboard access must happen on an STA thread; this calls it directly on whatever thread
        /// invokes the callback.
        /// </summary>
        public void OnCopyToClipboard(String text)
        {
            Logger.LogInfo("Receive onCopyToClipboard: {0}", text);
            Clipboard.SetText(text);
        }

        /// <summary>
        /// On a pool task, fills the page's login field with the saved AgentLogin and focuses the
        /// password field. An empty saved login, or no browser, does nothing.
        /// </summary>
        public void OnLoginForm()
        {
            Logger.LogInfo("Receive onLoginFormDisplayed");
            Task.Factory.StartNew(() => 
            {
                String agentLogin = Properties.Settings.Default.AgentLogin;
                if (agentLogin.Length > 0 && MainBrowser != null)
                {
                    // The login is JSON-serialized into a quoted JS string literal. A bubbling
                    // change event is dispatched so the page's listeners see the new value.
                    String script = "document.getElementById('login').value = " + JsonConvert.SerializeObject(agentLogin) + 
                                    "; document.getElementById('login').dispatchEvent(new Event('change', { 'bubbles': true })); document.getElementById('password').focus()";
                    MainBrowser.ExecuteScriptAsync(script);
                }
            });
        }

        /// <summary>
        /// The login is always stored. The app URL is stored only when it passes IsWebAppUrl, and
        /// takes effect as HomeURL on the next launch because the constructor reads DefaultAppUrl.
        /// Both settings are saved at once.
        /// </summary>
        public void OnAgentLogin(string login, string appUrl)
        {
            Logger.LogInfo("Receive onAgentLogin: {0}, app url: {1}", login, appUrl);

            Properties.Settings.Default.AgentLogin = login;
            if (appUrl != null && IsWebAppUrl(appUrl))
            {
                Properties.Settings.Default.DefaultAppUrl = appUrl;
            }
            else
            {
                Logger.LogWarning("Ignoring app url: {0}", appUrl);
            }
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Logs the event and passes it to ConnectionEventController.
        /// </summary>
        public void OnConnectionEvent(string type, string license, string agent, ulong timestamp, string message)
        {
            string eventInfo = String.Format("type: {0}, license: {1}, agent: {2}, timestamp: {3}, message: {4}",
                                                type, license, agent, timestamp, message);
            Logger.LogInfo("Receive onConnectionEvent: {0}", eventInfo);

            ConnectionEventController.OnConnectionEvent(type, license, agent, timestamp, message);
        }

        public void OnDebug(string msg)
        {
            // Ignore
        }

        public void OnReloadApp()
        {
            ReloadApp();
        }

        /// <summary>
        /// Same single-instance pattern as the other child windows; the parent argument is not used
        /// for ownership. The saved agent login is copied into the ticket window's email on every
        /// call.
        /// </summary>
        public void OnShowTicketWindow(Window parent)
        {
            if (TicketWindow == null)
            {
                TicketWindow = new TicketWindow();
                TicketWindow.Owner = this;
                TicketWindow.Closed += OnTicketClosed;

                TicketWindow.Show();
            }
            else
            {
                if (!TicketWindow.IsVisible)
                {
                    TicketWindow.Show();
                }

                TicketWindow.Activate();
            }

            TicketWindow.UpdateEmail(Properties.Settings.Default.AgentLogin);
        }

        private void OnTicketClosed(object sender, EventArgs e)
        {
            TicketWindow = null;
            Activate();
        }

        /// <summary>
        /// Fills Constants.RegisterCallbackFormat with the script object name, the callback name
        /// and its parameter list, for example "onStatusChange" with "status".
        /// </summary>
        private string FormatRegisterCallbackScript(string callback, string parameters)
        {
            return String.Format(Constants.RegisterCallbackFormat,
                                       Constants.WebScriptObjectName,
                                       callback,
                                       parameters);
        }

        /// <summary>
        /// The outcome is only logged: the result is cast to bool, and errors or faults are
        /// recorded. A synchronous exception closes the app with an error dialog.
        /// </summary>
        private void RegisterCallback(string callback, string parameters)
        {
            try
            {
                var script = FormatRegisterCallbackScript(callback, parameters);
                MainBrowser.ExecuteScriptAsync(script);

                Task<JavascriptResponse> registerTask = MainBrowser.EvaluateScriptAsync(script);
                registerTask.ContinueWith(t => 
                {
                    if (!t.IsFaulted)
                    {
                        var response = t.Result;

                        if (response.Success)
                        {
                            Logger.LogInfo("Register callback {0} result: {1}", callback, (bool)response.Result);
                        }
                        else 
                        {
                            Logger.LogError("Register callback {0} error: {1}", callback, response.Message);
                        }
                    }
                    else
                    {
                        // Something is wrong
                        Logger.LogError("Register callback {0} task failed", callback);
                        var exception = t.Exception.Flatten();
                        foreach (var e in exception.InnerExceptions)
                        {
                            Logger.LogError("Task exception: {0}", e.ToString());
                        }
                    }
                },
                TaskScheduler.Default);
            }
            catch (Exception e)
            {
                Logger.LogError("RegisterCallback exception {0}", e.ToString());
                CloseApp("Invalid JavaScript operation. Click OK and restart the application.");
            }
        }

        // Get system idle time in seconds
        private UInt32 GetIdleTime()
        {
            // cbSize must be set to the structure size before GetLastInputInfo is called.
            LASTINPUTINFO lastInPut = new LASTINPUTINFO();
            lastInPut.cbSize = (UInt32)Marshal.SizeOf(lastInPut);
            GetLastInputInfo(ref lastInPut);

            // Both values are millisecond tick counts, and the unsigned subtraction still gives
            // the right gap after TickCount wraps. Example: 125000 - 65000 = 60000 ms, which
            // returns 60.
            return ((UInt32)Environment.TickCount - lastInPut.dwTime) / 1000;
        }

        private bool IsWebAppUrl(string url)
        {
            // Test beginning of url
            if (url.IndexOf(HomeURL.ToString()) == 0)
            {
                return true;
            }
            // Test white label url
            if (System.Text.RegularExpressions.Regex.IsMatch(url, @"^https://my(-\w+)?\.chatvendor\.example/"))
            {
                return true;
            }

            return false;
        }
    }
}
