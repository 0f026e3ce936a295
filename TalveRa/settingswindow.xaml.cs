/*
 * Shows the client's settings in a dialog. The constructor copies the saved user settings into the
 * controls, OK reads them back, saves and logs them, and Cancel closes without saving. After the
 * window closes, callers can read two flags: RestartApp, set only when the GPU or websocket choice
 * changed, and ActivateMainWindow, cleared only on the send-logs path.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json;
using System.Net.Http;

namespace TalveRa
{
    /// <summary>
    /// Interaction logic for SettingsWindow.xaml
    /// </summary>
    public partial class SettingsWindow : Window
    {
        /// <summary>
        /// May be null, in which case the send-logs path does nothing.
        /// </summary>
        ISettingsHandler SettingsHandler;

        public bool RestartApp { get; private set; }
        public bool ActivateMainWindow { get; private set; }

        public SettingsWindow(ISettingsHandler handler)
        {
            SettingsHandler = handler;
            // These defaults mean a plain close asks for no restart and leaves ActivateMainWindow
            // true.
            RestartApp = false;
            ActivateMainWindow = true;

            InitializeComponent();

            bool startAtLogin = Properties.Settings.Default.StartAtLogin;
            uint minutesToIdle = Properties.Settings.Default.MinutesToIdle;
            bool enableGPU = Properties.Settings.Default.EnableGPU;
            bool enableIME = Properties.Settings.Default.EnableIMESupport;
            bool disableWebsockets = Properties.Settings.Default.DisableWebsockets;

            this.StartAtLoginCheckBox.IsChecked = startAtLogin;
            // The number is written as plain digits so OK can parse it back, e.g. 15 becomes "15".
            this.MinutesToIdleTextBox.Text = String.Format("{0}", minutesToIdle);
            this.EnableGPUCheckBox.IsChecked = enableGPU;
            this.EnableIMESupportCheckBox.IsChecked = enableIME;
            this.DisableWebsocketsCheckBox.IsChecked = disableWebsockets;
        }

        private void OnClose(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        private void OnOK(object sender, RoutedEventArgs e)
        {
            bool startAtLogin = StartAtLoginCheckBox.IsChecked.Value;
            // Text outside uint range or not a whole number, such as "abc" or "-1", keeps the
            // window open, and no setting is saved.
            uint minutesToIdle;
            if (!UInt32.TryParse(MinutesToIdleTextBox.Text, out minutesToIdle))
            {
                return;
            }
            bool enableGPU = EnableGPUCheckBox.IsChecked.Value;
            bool enableIME = EnableIMESupportCheckBox.IsChecked.Value;
            bool disableWebsockets = DisableWebsocketsCheckBox.IsChecked.Value;

            // This must run before the assignments below, because it compares against the old
            // saved values; changing start at login, idle minutes or IME never sets RestartApp.
            if (enableGPU != Properties.Settings.Default.EnableGPU ||
                disableWebsockets != Properties.Settings.Default.DisableWebsockets)
            {
                RestartApp = true;
            }

            Properties.Settings.Default.StartAtLogin = startAtLogin;
            Properties.Settings.Default.MinutesToIdle = minutesToIdle;
            Properties.Settings.Default.EnableGPU = enableGPU;
            Properties.Settings.Default.EnableIMESupport = enableIME;
            Properties.Settings.Default.DisableWebsockets = disableWebsockets;

            // All five values are persisted together, and the log lines below read them back from
            // the saved settings.
            Properties.Settings.Default.Save();

            Logger.LogInfo("StartAtLogin {0}", Properties.Settings.Default.StartAtLogin);
            Logger.LogInfo("MinutesToIdle {0}", Properties.Settings.Default.MinutesToIdle);
            Logger.LogInfo("EnableGPU {0}", Properties.Settings.Default.EnableGPU);
            Logger.LogInfo("EnableIMESupport {0}", Properties.Settings.Default.EnableIMESupport);
            Logger.LogInfo("DisableWebsockets {0}", Properties.Settings.Default.DisableWebsockets);

            Close();
        }

        private void OnCancel(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OnSaveLogs(object sender, RoutedEventArgs e)
        {
            Logger.SaveLogs(this);
        }

        private void OnSendLogs(object sender, RoutedEventArgs e)
        {
            if (SettingsHandler != null)
            {
                // ActivateMainWindow is cleared before Close, so a caller checking it afterwards
                // sees false only on this path.
                SettingsHandler.OnShowTicketWindow(this);
                ActivateMainWindow = false;
                Close();
            }
        }
    }
}
