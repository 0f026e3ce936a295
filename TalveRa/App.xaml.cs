/*
 * Entry point and lifetime handling for the WPF application. Main applies a pending settings
 * upgrade and waits out a restart. It then runs the application only if this process is the first
 * instance; a later launch instead signals the first one, which brings its main window forward.
 * OnStartup creates the log folder under the roaming application data directory, initializes the
 * logger, builds a browser-style user agent, sets up the embedded Chromium runtime through
 * CefSharp and starts crash reporting. OnExit stops the updater, shuts Chromium down and closes
 * the logger, in that order.
 */
using CefSharp;
using CefSharp.Wpf;
using HockeyApp;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;

namespace TalveRa
{
    public partial class App : Application, Microsoft.Shell.ISingleInstanceApp
    {
        [STAThread]
        public static void Main()
        {
            // When UpdateSettings is set, values from a previous settings version are pulled in
            // with Upgrade. A ConfigurationException there is swallowed, and the flag is cleared
            // and saved either way, so the upgrade is tried only once.
            if (TalveRa.Properties.Settings.Default.UpdateSettings)
            {
                try
                {
                    TalveRa.Properties.Settings.Default.Upgrade();
                }
                catch (ConfigurationException)
                {
                }
                TalveRa.Properties.Settings.Default.UpdateSettings = false;
                TalveRa.Properties.Settings.Default.Save();
            }

            // With RestartInProgress set, the process waits 3 seconds before the single-instance
            // check that follows. It then clears and saves the flag so later launches don't wait.
            if (TalveRa.Properties.Settings.Default.RestartInProgress)
            {
                // restart timeout 3s
                Thread.Sleep(3000);
                TalveRa.Properties.Settings.Default.RestartInProgress = false;
                TalveRa.Properties.Settings.Default.Save();
            }

            // Run blocks until the application shuts down, after which the single-instance
            // resources are released; a launch that isn't first simply returns from Main.
            if (Microsoft.Shell.SingleInstance<App>.InitializeAsFirstInstance("TalveRa"))
            {
                var application = new App();
                application.InitializeComponent();
                application.Run();
                Microsoft.Shell.SingleInstance<App>.Cleanup();
            }
        }

        /// <summary>
        /// Runs in the first instance when another launch is attempted. The arguments are ignored,
        /// the main window is restored via ShowApp, and true is returned whether or not that window
        /// was found.
        /// </summary>
        public bool SignalExternalCommandLineArgs(IList<string> args)
        {
            Logger.LogInfo("Application activated from other instance");
            var mainWindow = MainWindow as MainWindow;
            if(mainWindow != null)
            {
                mainWindow.ShowApp();
            }
            else
            {
                Logger.LogError("MainWindow not found");
            }
            return true;
        }

        protected override async void OnStartup(StartupEventArgs e)
        {
            // create log directory
            var cacheDir = string.Format("{0}\\ValroVel\\Cache", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
            var logDir = string.Format("{0}\\ValroVel\\Logs", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
            System.IO.Directory.CreateDirectory(logDir);

            // init logger
            var clientVer = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            var osVer = Environment.OSVersion.ToString();
            Logger.Init(logDir, clientVer, osVer);
            string os = Environment.OSVersion.ToString();
            // Example: an OSVersion string such as "Microsoft Windows NT 6.3.9600.0" becomes
            // "Windows NT 6.3", keeping only the major and minor numbers in the user agent.
            if (os.IndexOf("Windows NT") != -1)
            {
                os = string.Format("Windows NT {0}.{1}", Environment.OSVersion.Version.Major, Environment.OSVersion.Version.Minor);
            }
            var userAgentStr = string.Format("Mozilla/5.0 ({0}) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/47.0.2526.80 Safari/537.36 TalveRa/{1}", os, clientVer); 
            TalveRa.Properties.Settings.Default.UserAgent = userAgentStr;
            AppDomain.CurrentDomain.UnhandledException += this.OnUnhandledException;

            // init shortcut location - this should be done early to prevent toast bugs on Windows 8.1 and Windows 10
            try
            {
                ShortcutHelper.Instance.Init("ValroVel", "ValroVel");
            }
            catch(System.Exception ex)
            {
                Logger.LogError("ShortcuteHelper exception: {0}", ex);
            }

            var remoteDebuggingPort = 0;
            // Passing the argument inspector turns on remote debugging of the embedded browser on
            // a fixed port and records that in settings; otherwise the port stays 0, which leaves
            // remote debugging off.
            if (e.Args.Contains("inspector"))
            {
                remoteDebuggingPort = 1337;
                TalveRa.Properties.Settings.Default.EnableInspector = true;
                Logger.LogInfo("Inspector enabled on port: {0}", remoteDebuggingPort);
            }
            else
            {
                TalveRa.Properties.Settings.Default.EnableInspector = false;
            }

            // Cef.Initialize may run only once per process, hence the guard. When EnableGPU is
            // off, GPU use and GPU vsync are switched off through Chromium command-line switches.
            if (!Cef.IsInitialized)
            {
                var settings = new CefSettings { LogFile = String.Concat(logDir, "\\webcontrol.log"), LogSeverity = LogSeverity.Info, 
                                                 RemoteDebuggingPort = remoteDebuggingPort, CachePath = cacheDir, UserAgent = userAgentStr};
                if (!TalveRa.Properties.Settings.Default.EnableGPU)
                {
                    settings.CefCommandLineArgs.Add("disable-gpu","1");
                    settings.CefCommandLineArgs.Add("disable-gpu-vsync", "1");
                }
                Cef.Initialize(settings);
            }

            base.OnStartup(e);

            // start hockeyapp
            var login = TalveRa.Properties.Settings.Default.AgentLogin;
            HockeyClient.Current.Configure("YOUR_HOCKEYAPP_APP_ID").SetContactInfo(login, login);
            await HockeyClient.Current.SendCrashesAsync();
        }

        private void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Logger.LogError("Unhandled exception: {0}", e.ExceptionObject.ToString());
        }

        /// <summary>
        /// The updater is stopped first because Stop may launch a postponed install. Chromium is
        /// shut down only if it was initialized, and the logger is closed last so the earlier steps
        /// can still log.
        /// </summary>
        protected override void OnExit(ExitEventArgs e)
        {
            Updater.Instance.Stop();
            if (Cef.IsInitialized)
            {
                Cef.Shutdown();
            }
            Logger.Close();
            base.OnExit(e);
        }
    }
}
