/*
 * Drives an updater.exe in the application's folder to check for, download and install updates,
 * and asks the user through UpdateWindow once an installable update is found. Start runs a first
 * check in the background. If nothing is ready, an hourly timer repeats the check, and once a
 * download starts a two-minute timer polls until the update reports ready to install. Choosing to
 * update later sets UpdateReadyToInstall, which makes the next check prompt again and makes Stop
 * install on exit. Timer fields are guarded by TimerLock because checks run on thread-pool tasks.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace TalveRa
{
    internal class Updater
    {
        public static Updater Instance => instance;

        /// <summary>
        /// Updater exit codes compared in CheckForUpdates; values with the high bit set come back
        /// as negative ints from ExitCode, so they are compared after a cast to uint.
        /// </summary>
        private const uint UPDATE_AVAILABLE = 0;
        private const uint NO_UPDATES = 0xE0000011;
        private const uint AUTOMATIC_UPDATE_DISABLED = 0xE0000019;
        private const uint CHECK_FOR_UPDATE_LATER = 0xE000001A;
        private const uint UPDATE_AVAILABLE_TO_DOWNLOAD = 0xE0000021;

        private Window MainWindow;
        private UpdateWindow UpdateWindow;
        /// <summary>
        /// Becomes true once the main window has loaded; from then on the update prompt is shown as
        /// a centered dialog owned by that window.
        /// </summary>
        private bool SetOwner;
        /// <summary>
        /// Set by a beta command-line argument; every updater call then appends -url with BetaUrl,
        /// unless BetaUrl is empty.
        /// </summary>
        private bool Beta;
        private string BetaUrl = "";

        /// <summary>
        /// Both timers run on the application dispatcher, so their ticks arrive on the UI thread
        /// even though they are started and stopped from background tasks.
        /// </summary>
        private DispatcherTimer UpdateTimer;
        private DispatcherTimer DownloadTimer;
        private readonly object TimerLock = new object();
        /// <summary>
        /// Volatile because DownloadUpdate sets it on one task while the download-timer task reads
        /// it to avoid starting a second download.
        /// </summary>
        private volatile bool Downloading;
        private Updater() { }
        /// <summary>
        /// Hooks the window's Loaded event, reads the beta flag from the process command line and
        /// runs a first check at once. A null window is accepted, but UpdateNowPrompt then always
        /// returns NoUpdate.
        /// </summary>
        public void Start(Window window)
        {
            Logger.LogInfo("Updater path: {0}", this.UpdaterPath());
            MainWindow = window;
            if(MainWindow != null)
            {
                MainWindow.Loaded += OnMainWindowLoaded;
            }
            var args = Environment.GetCommandLineArgs();
            if(args.Contains("beta"))
            {
                Beta = true;
                this.BetaUrl = Properties.Settings.Default.BetaUpdateUrl;
                Logger.LogInfo("Beta update: {0}", this.BetaUrl); 
            }
            this.OnUpdate();
        }

        /// <summary>
        /// Stops both timers and, if an update was postponed, launches the installer; UpdateApp
        /// waits only until the process has been started, not until it finishes.
        /// </summary>
        public void Stop()
        {
            StopUpdateTimer();
            StopDownloadTimer();
            if (Properties.Settings.Default.UpdateReadyToInstall)
            {
                // we are closing ValroVel - install new version right now
                UpdateApp();
            }
        }

        /// <summary>
        /// An update already marked ready is prompted for right away on the calling thread.
        /// Otherwise the check runs on a background task because CheckForUpdates blocks until the
        /// updater exits.
        /// </summary>
        private void OnUpdate()
        {
            if (Properties.Settings.Default.UpdateReadyToInstall)
            {
                var res = this.UpdateNowPrompt();
                if (res == UpdateSchedule.UpdateNow)
                {
                    // update
                    this.UpdateApp();
                }
            }
            else
            {
                Task.Factory.StartNew(() =>
                {
                    UpdateStatus res = this.CheckForUpdates();
                    // The download blocks this task, while the download timer it starts keeps
                    // polling for the ready-to-install state.
                    if (res == UpdateStatus.ReadyToDownLoad)
                    {
                        this.DownloadUpdate();
                    }
                    else if (res == UpdateStatus.ReadyToInstall)
                    {
                        // The hourly timer stops once an install is ready; choosing later stores
                        // the flag so the next check or Stop acts on it.
                        this.StopUpdateTimer();
                        UpdateSchedule upd = this.UpdateNowPrompt();
                        if(upd == UpdateSchedule.UpdateNow)
                        {
                            this.UpdateApp();
                        }
                        else if (upd == UpdateSchedule.UpdateLater)
                        {
                            Properties.Settings.Default.UpdateReadyToInstall = true;
                            Properties.Settings.Default.Save();
                        }
                    }
                    else
                    {
                        // UpToDate and Error both arm the hourly check; StartUpdateTimer does
                        // nothing if that timer already exists.
                        this.StartUpdateTimer();
                    }
                });
            }
        }

        /// <summary>
        /// Launches the updater with /checknow through the shell and doesn't wait for it. The
        /// ready-to-install flag is cleared at once on the calling thread, possibly before the
        /// process has started.
        /// </summary>
        public void UpdateOnDemand()
        {
            Task.Factory.StartNew(() =>
            {
                Process updaterProcess = null;
                try
                {
                    Logger.LogInfo("Check for updates on demand");
                    var updaterInfo = new ProcessStartInfo();
                    updaterInfo.FileName = this.UpdaterPath();
                    updaterInfo.Arguments = "/checknow";
                    if(Beta && BetaUrl.Length > 0)
                    {
                        updaterInfo.Arguments += string.Format(" -url {0}", BetaUrl);
                    }
                    updaterInfo.UseShellExecute = true;
                    updaterProcess = new Process();
                    updaterProcess.StartInfo = updaterInfo;
                    updaterProcess.Start();
                }
                catch (Exception e)
                {
                    Logger.LogError("UpdateOnDemand exception: {0}", e.ToString());
                }
            });
            Properties.Settings.Default.UpdateReadyToInstall = false;
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Starts the installer with /silentall -reducedgui and blocks until the start attempt is
        /// done, which lets Stop use it during exit. The flag is cleared even if starting failed,
        /// since the exception is only logged.
        /// </summary>
        public void UpdateApp()
        {
            Task.Factory.StartNew(() =>
            {
                Process updaterProcess = null;
                try
                {
                    Logger.LogInfo("Application update");
                    var updaterInfo = new ProcessStartInfo();
                    updaterInfo.FileName = this.UpdaterPath();
                    updaterInfo.Arguments = "/silentall -reducedgui";
                    if (Beta && BetaUrl.Length > 0)
                    {
                        updaterInfo.Arguments += string.Format(" -url {0}", BetaUrl);
                    }
                    updaterInfo.UseShellExecute = false;
                    updaterProcess = new Process();
                    updaterProcess.StartInfo = updaterInfo;
                    updaterProcess.Start();
                }
                catch (Exception e)
                {
                    Logger.LogError("UpdateApp exception: {0}", e.ToString());
                }
            }).Wait();
            Properties.Settings.Default.UpdateReadyToInstall = false;
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Runs updater /justcheck and maps its exit code: NO_UPDATES gives UpToDate,
        /// UPDATE_AVAILABLE_TO_DOWNLOAD gives ReadyToDownLoad, and UPDATE_AVAILABLE triggers a
        /// second run with -installready. Any other code or an exception yields Error, and each run
        /// blocks the calling thread until the updater exits.
        /// </summary>
        private UpdateStatus CheckForUpdates()
        {
            UpdateStatus res = UpdateStatus.Error;
            Process updaterProcess = null;
            try
            {
                Logger.LogInfo("Check for updates silent");
                var updaterInfo = new ProcessStartInfo();
                updaterInfo.FileName = this.UpdaterPath();
                updaterInfo.Arguments = "/justcheck";
                if (Beta && BetaUrl.Length > 0)
                {
                    updaterInfo.Arguments += string.Format(" -url {0}", BetaUrl);
                }
                updaterInfo.UseShellExecute = false;
                updaterProcess = new Process();
                updaterProcess.StartInfo = updaterInfo;
                updaterProcess.Start();
                updaterProcess.WaitForExit();
                Logger.LogInfo("Check for updates - exit code: 0x{0:X}", updaterProcess.ExitCode);
                uint exitCode = (uint)updaterProcess.ExitCode;
                // Example: /justcheck exits 0 and /justcheck -installready exits 0, giving
                // ReadyToInstall; if the second run returns NO_UPDATES or
                // UPDATE_AVAILABLE_TO_DOWNLOAD the result is ReadyToDownLoad, and any other second
                // code leaves Error.
                if (exitCode == UPDATE_AVAILABLE)
                {
                    // check if install is ready
                    updaterProcess.Dispose();
                    updaterInfo = new ProcessStartInfo();
                    updaterInfo.FileName = this.UpdaterPath();
                    updaterInfo.Arguments = "/justcheck -installready";
                    if (Beta && BetaUrl.Length > 0)
                    {
                        updaterInfo.Arguments += string.Format(" -url {0}", BetaUrl);
                    }
                    updaterInfo.UseShellExecute = false;
                    updaterProcess = new Process();
                    updaterProcess.StartInfo = updaterInfo;
                    updaterProcess.Start();
                    updaterProcess.WaitForExit();
                    Logger.LogInfo("Check if update ready to install - exit code: 0x{0:X}", updaterProcess.ExitCode);
                    exitCode = (uint)updaterProcess.ExitCode;
                    if (exitCode == UPDATE_AVAILABLE)
                    {
                        res = UpdateStatus.ReadyToInstall;
                    }
                    else if (exitCode == NO_UPDATES || exitCode == UPDATE_AVAILABLE_TO_DOWNLOAD)
                    {
                        res = UpdateStatus.ReadyToDownLoad;
                    }
                }
                else if (exitCode == NO_UPDATES)
                {
                    res = UpdateStatus.UpToDate;
                }
                else if (exitCode == UPDATE_AVAILABLE_TO_DOWNLOAD)
                {
                    res = UpdateStatus.ReadyToDownLoad;
                }
                else
                {
                    res = UpdateStatus.Error;
                }
            }
            catch (Exception e)
            {
                Logger.LogError("CheckForUpdates exception: {0}", e.ToString());
            }
            finally
            {
                if (updaterProcess != null)
                {
                    updaterProcess.Dispose();
                }
            }
            return res;
        }

        /// <summary>
        /// The poll timer starts before the blocking download so readiness is checked while it
        /// runs. Downloading is cleared in finally even when the updater couldn't start, which lets
        /// a later tick retry.
        /// </summary>
        private void DownloadUpdate()
        {
            this.StartDownloadTimer();
            Downloading = true;
            Process updaterProcess = null;
            try
            {
                Logger.LogInfo("Download update if available");
                var updaterInfo = new ProcessStartInfo();
                updaterInfo.FileName = this.UpdaterPath();
                updaterInfo.Arguments = "/silentall -justdownload -nogui";
                if (Beta && BetaUrl.Length > 0)
                {
                    updaterInfo.Arguments += string.Format(" -url {0}", BetaUrl);
                }
                updaterInfo.UseShellExecute = false;
                updaterProcess = new Process();
                updaterProcess.StartInfo = updaterInfo;
                updaterProcess.Start();
                updaterProcess.WaitForExit();
                Logger.LogInfo("Download update - exit code: {0:X}", updaterProcess.ExitCode);
            }
            catch (Exception e)
            {
                Logger.LogError("CheckForUpdates exception: {0}", e.ToString());
            }
            finally
            {
                if (updaterProcess != null)
                {
                    updaterProcess.Dispose();
                }
                Downloading = false;
            }
        }

        private void StartUpdateTimer()
        {
            // The lock and null check make starting idempotent: a call while the timer exists does
            // nothing.
            lock (TimerLock) if(UpdateTimer == null)
            {
                Logger.LogInfo("Update timer started");
                UpdateTimer = new DispatcherTimer(DispatcherPriority.Background, Application.Current.Dispatcher);
                UpdateTimer.Tick += new EventHandler(OnUpdateTimer);
                UpdateTimer.Interval = new TimeSpan(1, 0, 0); // 1 hour
                UpdateTimer.Start();
            }
        }

        private void StopUpdateTimer()
        {
            // Nulling the field lets a later StartUpdateTimer create a fresh timer.
            lock (TimerLock) if(UpdateTimer != null)
            {
                UpdateTimer.Stop();
                UpdateTimer = null;
                Logger.LogInfo("Update timer stopped");
            }
        }

        private void OnUpdateTimer(object sender, EventArgs e)
        {
            Logger.LogInfo("Update timer tick");
            this.OnUpdate();
        }

        private void StartDownloadTimer()
        {
            lock (TimerLock) if (DownloadTimer == null)
            {
                Logger.LogInfo("Download timer started");
                DownloadTimer = new DispatcherTimer(DispatcherPriority.Background, Application.Current.Dispatcher);
                DownloadTimer.Tick += new EventHandler(OnDownloadTimer);
                DownloadTimer.Interval = new TimeSpan(0, 2, 0); // 2 minutes
                DownloadTimer.Start();
            }
        }

        private void StopDownloadTimer()
        {
            lock (TimerLock) if (DownloadTimer != null)
            {
                DownloadTimer.Stop();
                DownloadTimer = null;
                Logger.LogInfo("Download timer stopped");
            }
        }

        /// <summary>
        /// Each tick checks again on a background task. ReadyToInstall stops both timers and
        /// prompts as OnUpdate does, and ReadyToDownLoad restarts the download only if none is
        /// running. UpToDate or Error leave the timer polling.
        /// </summary>
        private void OnDownloadTimer(object sender, EventArgs e)
        {
            Logger.LogInfo("Download timer tick");
            Task.Factory.StartNew(() =>
            {
                UpdateStatus res = this.CheckForUpdates();
                if (res == UpdateStatus.ReadyToInstall)
                {
                    this.StopUpdateTimer();
                    this.StopDownloadTimer();
                    UpdateSchedule upd = this.UpdateNowPrompt();
                    if (upd == UpdateSchedule.UpdateNow)
                    {
                        this.UpdateApp();
                    }
                    else if (upd == UpdateSchedule.UpdateLater)
                    {
                        Properties.Settings.Default.UpdateReadyToInstall = true;
                        Properties.Settings.Default.Save();
                    }
                }
                else if (res == UpdateStatus.ReadyToDownLoad && !Downloading)
                {
                    this.DownloadUpdate();
                }
            });
        }

        /// <summary>
        /// Runs on the main window's dispatcher and blocks the caller until the modal UpdateWindow
        /// closes. If that window is already open, the caller only activates it and gets NoUpdate,
        /// so only the first caller acts on the choice.
        /// </summary>
        private UpdateSchedule UpdateNowPrompt()
        {
            UpdateSchedule res = UpdateSchedule.NoUpdate;
            if (MainWindow != null)
            {
                MainWindow.Dispatcher.Invoke(() =>
                {
                    MainWindow.Activate();
                    if (UpdateWindow == null)
                    {
                        UpdateWindow = new UpdateWindow();
                        if (SetOwner)
                        {
                            UpdateWindow.Owner = MainWindow;
                            UpdateWindow.ShowInTaskbar = false;
                            UpdateWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                        }
                        UpdateWindow.ShowDialog();
                        res = UpdateWindow.UpdateSchedule;
                        UpdateWindow = null;
                    }
                    else // if update window already displayed
                    {
                        UpdateWindow.Activate();
                    }
                });
            }
            Logger.LogInfo("Update prompt result: {0}", res);
            return res;
        }

        private void OnMainWindowLoaded(object sender, RoutedEventArgs e)
        {
            SetOwner = true;
        }

        private string UpdaterPath()
        {
            var path = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            if(path.Length > 0)
            {
                path += "\\";
            }
            path += "updater.exe";
            return path;
        }

        /// <summary>
        /// Built by the static initializer, so Instance is ready on first access without extra
        /// locking.
        /// </summary>
        private static readonly Updater instance = new Updater();
    }
}
