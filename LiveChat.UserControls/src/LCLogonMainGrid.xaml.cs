/*
 * Runs the logon form of a chat client. It checks the entered server, company, user, password and
 * proxy values, saves them to the application config file and to a local "data.dat" user list,
 * then connects through LCUser and reacts to UserMessageProcessor events. A logon starts from the
 * button or the Enter key in ProcessLogon, which validates the input, starts a timeout thread,
 * saves settings, subscribes handlers and connects. OnConnectedServer then sends the logon, and
 * OnLogon stops the timer, stores the user and raises this control's OnLogon event. LC_Init is
 * expected to run first so the fields are pre-filled. Most UI work is queued through
 * Dispatcher.BeginInvoke, so the timeout thread and event handlers can call it.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using LiveChat.CustomControls;
using LiveChat.Entities;
using System.Net;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Threading;
using System.Text.RegularExpressions;
using LiveChat.ToolKit.Encrypt;

namespace LiveChat.UserControls
{
    /// <summary>
    /// LCLogonMainGrid.xaml 的交互逻辑
    /// </summary>
    public partial class LCLogonMainGrid : UserControl
    {
        #region "变量"

        /// <summary>
        /// Backing delegate for OnLogon. The add and remove accessors lock on this instance so that
        /// concurrent subscriptions do not overwrite each other. UserMessageProcessor_OnLogon
        /// raises it with the sender and arguments it receives.
        /// </summary>
        private LogonEvent er;
        public event LogonEvent OnLogon
        {
            add
            {
                lock (this)
                {
                    er += value;
                }
            }
            remove
            {
                lock (this)
                {
                    er -= value;
                }
            }
        }

        //本地文件变量
        private DataSet userData = new DataSet();

        //登录显示消息框
        private string MessageBoxTextContent;
        /// <summary>
        /// Worker thread that runs LogonCheck. LogonChecker starts a new one only when none is
        /// alive and aborts it when the logon finishes or is cancelled.
        /// </summary>
        private Thread LogonCheckerThread;
        /// <summary>
        /// Owner window for dialogs. The ShowAlertBox overloads that take no window use it, and the
        /// full overload falls back to it when it is given null.
        /// </summary>
        public Window ParWindow;
        /// <summary>
        /// DoShow aborts this thread, if it is running, before it opens a message window.
        /// </summary>
        private Thread LoadThread;
        #endregion
        /// <summary>
        /// Language setup runs before InitializeComponent, so whatever LCUserLanguage sets on this
        /// control is already in place when the XAML content is built.
        /// </summary>
        public LCLogonMainGrid()
        {
            InitLanguage();
            InitializeComponent();
        }
        /// <summary>
        /// Runs one logon attempt. LCUser is initialised and its flash and alert events are wired
        /// up. If CheckInput passes, the form switches to its waiting state, the settings are
        /// saved, any old connection and old processor subscriptions are dropped, this control's
        /// handlers are attached, the status is set and Connect is called. The rest happens through
        /// events: OnConnectedServer sends the logon and OnLogon finishes it.
        /// </summary>
        private void ProcessLogon()
        {
            LCUser.Init();
            LCUser.OnFlashWindow += LCUser_OnFlashWindow;
            LCUser.OnShowAlert += LCUser_OnShowAlert;

            // When CheckInput fails it has already shown an alert and focused the bad field.
            // Nothing else runs, so the form stays enabled.
            if (CheckInput())
            {
                // The 30-second timeout starts before any network work, so a hung connect still
                // ends in a timeout alert and a re-enabled form.
                LogonChecker(true);
                SetLogonElement(false);
                // Config_Save writes the values that CheckInput has just copied into LCUser. The
                // server and proxy settings are therefore kept even if the logon later fails.
                Config_Save();

                // Disconnecting and clearing the processor's events first means a repeat call, for
                // example from OnRedirect, starts from a clean connection with exactly one copy of
                // each handler.
                LCUser.Disconnect();
                UserMessageProcessor.ClearEvents();
                UserMessageProcessor.OnLogon += UserMessageProcessor_OnLogon;
                UserMessageProcessor.OnSystemPrompt += UserMessageProcessor_OnSystemPrompt;
                UserMessageProcessor.OnConnectedServer += UserMessageProcessor_OnConnectedServer;
                UserMessageProcessor.OnUpdate += UserMessageProcessor_OnUpdate;
                UserMessageProcessor.OnLiveChatMessage += UserMessageProcessor_OnLiveChatMessage;
                UserMessageProcessor.OnRedirect += UserMessageProcessor_OnRedirect;
                // The status must be set before Connect. A null IsChecked on the invisible box
                // would throw at .Value.
                LCUser.Status = CBX_Invisible.IsChecked.Value ? UserStastus.Invisible : UserStastus.Online;
                LCUser.Connect();
            }
        }

        /// <summary>
        /// The server asked the client to reconnect elsewhere and put the new address in
        /// e.MyMessage. The address goes into the server box and LCUser.ServerIP, then ProcessLogon
        /// starts over. CheckInput re-checks the box text against the IP or domain pattern and
        /// resolves it again, overwriting ServerIP, so the new address must pass that check.
        /// </summary>
        void UserMessageProcessor_OnRedirect(object sender, DefaultEventArgs e)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(() =>
            {
                try
                {
                    this.NetworkSettingPopup.Tb_ServerURL.Text = e.MyMessage;
                    LCUser.ServerIP = e.MyMessage;
                }
                catch (Exception ex)
                {
                    UserErrorLog.Log(ex, "UserMessageProcessor_OnRedirect");
                }
                // These two calls run even when setting the address above threw; the error is only
                // logged.
                LCUser.Disconnect();
                ProcessLogon();
            }));
        }

        void UserMessageProcessor_OnUpdate(object sender, DefaultEventArgs e)
        {
            GoUpdate(e);
        }
        /// <summary>
        /// Asks on the UI thread whether to update. On Yes it starts LiveChatUpdate.exe from the
        /// executable's folder and passes e.MyMessage as the command line. The process exits with
        /// code 0 whichever answer is given.
        /// </summary>
        private void GoUpdate(DefaultEventArgs e)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(() =>
            {
                if (ShowConfirmBox(ParWindow, GetDynamicString("LiveChat_UpdateConfirm"), GetDynamicString("LiveChat_UpdateConfirm"), TaskDialogIcon.Question, TaskDialogButton.YesNo) == TaskDialogResult.Yes)
                {
                    string filename = GetFileAbsoluteUrl("LiveChatUpdate.exe");
                    Process p = new Process();
                    p.StartInfo.FileName = filename;
                    p.StartInfo.Arguments = e.MyMessage;
                    p.Start();
                }
                // Exit is outside the if, so answering No also closes the application.
                Environment.Exit(0);
            }));
        }

        #region UserMessageProcessor
        /// <summary>
        /// Sorts server prompts by substring, checking the codes in the order written; the first
        /// match wins. For example, a message that contains both INVALIDPASSWORD and INVALIDCOMPANY
        /// shows only the password alert. Only the INVALIDCOMPANY branch ends the session. The
        /// other branches just show an alert and leave the connection and timeout thread as they
        /// are.
        /// </summary>
        void UserMessageProcessor_OnSystemPrompt(object sender, DefaultEventArgs e)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(() =>
            {
                if (e.MyMessage.IndexOf("INVALIDPASSWORD") > -1)
                {
                    ShowAlertBox(GetDynamicString("Exception_INVALIDPASSWORD"), GetDynamicString("Exception_INVALIDPASSWORD"), AlertType.Warning);
                }
                else if (e.MyMessage.IndexOf("UPDATEPASSWORDSUCCEED") > -1)
                {
                    ShowAlertBox(GetDynamicString("Exception_UPDATEPASSWORDSUCCEED"), GetDynamicString("Exception_UPDATEPASSWORDSUCCEED"), AlertType.Information);
                }
                else if (e.MyMessage.IndexOf("INVALIDCOMPANY") > -1)
                {
                    ShowAlertBox(GetDynamicString("Exception_INVALIDCOMPANY"), GetDynamicString("Exception_INVALIDCOMPANY"), AlertType.Warning);
                    // Ends the session: close the socket, stop the processor, and stop the timeout
                    // thread so the form is restored.
                    LCUser.Disconnect();
                    UserMessageProcessor.Stop();
                    LogonChecker(false);
                }
                else if (e.MyMessage.IndexOf("INVALIDUSER") > -1)
                {
                    ShowAlertBox(GetDynamicString("Exception_InvalidUser"), GetDynamicString("Exception_InvalidUser_Desc"), AlertType.Error);
                }
                else if (e.MyMessage.IndexOf("DELETEGROUPUSERONLINE") > -1)
                {
                    ShowAlertBox(GetDynamicString("Exception_DELETEGROUPUSERONLINE"), GetDynamicString("Exception_DELETEGROUPUSERONLINE_Desc"), AlertType.Error);
                }
                else
                {
                    // Unknown prompts show the raw server text after the localised description, so
                    // the user sees exactly what the server sent.
                    ShowAlertBox(GetDynamicString("Exception_UNKNOW"), GetDynamicString("Exception_UNKNOW_Desc") + e.MyMessage, AlertType.Warning);
                }
            }));
        }
        /// <summary>
        /// Finishes a logon attempt whatever its result. The timeout is stopped first so it cannot
        /// alert after the answer arrives. The user list is saved only on success. The handler then
        /// unsubscribes, and ProcessLogon subscribes it again on the next attempt. The event is
        /// passed on to OnLogon subscribers even when e is null or reports failure, so they must
        /// check the result themselves.
        /// </summary>
        void UserMessageProcessor_OnLogon(object sender, LogonEventArgs e)
        {
            LogonChecker(false);
            if (e != null && e.LogonResult == LogonResult.Succeed)
            {
                SaveLogonData();
            }
            UserMessageProcessor.OnLogon -= UserMessageProcessor_OnLogon;
            if (er != null)
            {
                er(sender, e);
            }
            SetLogonElement(true);
            UserErrorLog.Log("用户登录成功", "Server:" + LCUser.ServerIP + ",Version:" + LCUser.Version + ",CompanyId:" + LCUser.CompanyId.ToString() + ",UserId:" + LCUser.UserId);
        }

        /// <summary>
        /// Every chat message is shown as an information alert, except the one whose code is
        /// LiveChatLogoutMessage.
        /// </summary>
        void UserMessageProcessor_OnLiveChatMessage(object sender, DefaultEventArgs e)
        {
            if (e.Code != "LiveChatLogoutMessage")
            {
                ShowMessageBox(e.MyMessage);
            }
        }

        /// <summary>
        /// Sends the logon request once the socket is up. The handler then unsubscribes so later
        /// connection events do not send a second logon; ProcessLogon subscribes it again.
        /// </summary>
        void UserMessageProcessor_OnConnectedServer(object sender, MessageEventArgs e)
        {
            LCUser.Logon();
            UserMessageProcessor.OnConnectedServer -= UserMessageProcessor_OnConnectedServer;
        }

        //登录等待检测线程
        private void LogonChecker(bool start)
        {
            try
            {
                // A start request is ignored while a checker is already alive, so pressing Enter
                // repeatedly does not stack several timeouts.
                if (start)
                {
                    if (LogonCheckerThread == null || !LogonCheckerThread.IsAlive)
                    {
                        SetLogonElement(false);
                        LogonCheckerThread = new Thread(LogonCheck);
                        LogonCheckerThread.Start();
                    }
                }
                // Stop restores the form and aborts the checker. Before the first start the field
                // is null, so stopping only skips this branch. Errors from Abort are swallowed.
                if (!start && LogonCheckerThread != null)
                {
                    SetLogonElement(true);
                    LogonCheckerThread.Abort();
                }
            }
            catch (ThreadAbortException abortException)
            {
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Runs on LogonCheckerThread. It counts whole seconds and fires once the count passes 30.
        /// Trace: the check sees 0 through 30 and passes, adding one after each check and then
        /// sleeping one second. On the 32nd check seconds is 31, so the alert appears after about
        /// 31 seconds. It then re-enables the form and aborts its own thread.
        /// </summary>
        private void LogonCheck()
        {
            try
            {
                int seconds = 0;
                while (true)
                {
                    if (seconds > 30)
                    {
                        // 使用窗口控件提示登录超时
                        ShowAlertBox(GetDynamicString("Exception_LogonTimeout"), GetDynamicString("Exception_LogonTimeout_Desc"), AlertType.Error);
                        SetLogonElement(true);
                        LogonCheckerThread.Abort();
                        break;
                    }
                    seconds += 1;
                    Thread.Sleep(1000);
                }
            }
            catch (ThreadAbortException abortException)
            {
            }
            catch (Exception ex)
            {
            }
        }
        #endregion
        /// <summary>
        /// 初始化配置
        /// </summary>
        public void LC_Init()
        {
            // Config_Read runs before LoadUserData. A remembered user's company id from data.dat
            // therefore replaces the config default in the company box.
            Config_Read(); // 获取服务器版本信息            
            LoadUserData(); // 加载本地登录信息
            UserErrorLog.Log("程序启动", LCUser.Version);
        }

        #region 多语言
        public void InitLanguage()
        {
            LCUserLanguage.InitLanguageBySystem(this);
        }
        /// <summary>
        /// Copies the UI culture into the current thread's culture, then applies the language
        /// resources again so the control follows a changed language.
        /// </summary>
        public void LoadLanguage()
        {
            Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CurrentUICulture;
            InitLanguage();
        }
        #endregion
        #region 登录配置
        /// <summary>
        /// Switches the form between its idle state (true) and its waiting state (false). In the
        /// waiting state the logon button is hidden and the cancel button shown, every input and
        /// link is disabled, the links are dimmed to half opacity, and the loading overlay replaces
        /// the control grid. Both popups are closed in either state. The work is queued on the
        /// dispatcher so the timeout thread can call it.
        /// </summary>
        public void SetLogonElement(bool isEnable)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(() =>
            {
                if (isEnable)
                {
                    BtnLogon.Visibility = Visibility.Visible;
                    BtnCancelLogon.Visibility = Visibility.Collapsed;
                }
                else
                {
                    BtnLogon.Visibility = Visibility.Collapsed;
                    BtnCancelLogon.Visibility = Visibility.Visible;
                }
                BtnLogon.IsEnabled = isEnable;
                Logon_CompanyID.IsEnabled = isEnable;
                Logon_UserName.IsEnabled = isEnable;
                Logon_Password.IsEnabled = isEnable;
                CBX_KeepInfo.IsEnabled = isEnable;
                CBX_Invisible.IsEnabled = isEnable;
                LB_FindPassword.IsEnabled = isEnable;
                LB_NetworkSetting.IsEnabled = isEnable;
                Pop_FindPassword.IsOpen = false;
                Pop_NetworkSetting.IsOpen = false;

                Img_FindPassword.Opacity = isEnable ? 1.0 : 0.5;
                Img_NetworkSetting.Opacity = isEnable ? 1.0 : 0.5;

                LB_FindPassword.Opacity = isEnable ? 1.0 : 0.5;
                LB_NetworkSetting.Opacity = isEnable ? 1.0 : 0.5;
                LoadingGrid.Visibility = isEnable ? Visibility.Collapsed : Visibility.Visible;
                LoadingAdorner.IsAdornerVisible = !isEnable;
                ControlGrid.Visibility = isEnable ? Visibility.Visible : Visibility.Collapsed;
            }));
        }
        #endregion
        #region 消息弹出窗口
        /// <summary>
        /// Signature used by Start to call DoShow through Dispatcher.Invoke.
        /// </summary>
        delegate void ShowMessageBoxDelegate(string message);
        [MTAThread]
        public void ShowMessageBox(string message)
        {
            // Chat text is shown in the standard alert dialog with the notifier title, not in a
            // separate message window.
            ShowAlertBox(GetDynamicString("S_NotifierBubbleTitle"), message, AlertType.Information);
        }
        private void Start()
        {
            // Invoke is synchronous: the caller waits until DoShow has run on the UI thread, at
            // Background priority, with the current MessageBoxTextContent.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new ShowMessageBoxDelegate(DoShow), this.MessageBoxTextContent);
        }
        /// <summary>
        /// Aborts LoadThread if it is still running, then opens a topmost, non-modal message window
        /// with the given text.
        /// </summary>
        private void DoShow(string message)
        {
            if (LoadThread != null && LoadThread.IsAlive) LoadThread.Abort();
            LCMessageBoxWindow sw = new LCMessageBoxWindow(message);
            sw.Topmost = true;
            sw.Show();
        }
        #endregion
        /// <summary>
        /// Gives the find-password popup a back reference to this grid if it has none, then clears
        /// its company and input boxes. The boxes are cleared on every call, including when the
        /// popup is closed. The popup then toggles, or is closed when isforceclose is true.
        /// </summary>
        public void Switch_FindPasswordPop(bool isforceclose)
        {
            if (this.FindPasswordPopup != null)
            {
                if (this.FindPasswordPopup.MainGrid == null)
                {
                    this.FindPasswordPopup.MainGrid = this;
                }
                if (this.FindPasswordPopup.Tb_companyName != null)
                {
                    this.FindPasswordPopup.Tb_companyName.Clear();
                }
                if (this.FindPasswordPopup.Tb_InputContent != null)
                {
                    this.FindPasswordPopup.Tb_InputContent.Clear();
                }
            }
            if (!isforceclose)
            {
                if (!this.Pop_FindPassword.IsOpen)
                {
                    this.Pop_FindPassword.IsOpen = true;
                }
                else
                {
                    this.Pop_FindPassword.IsOpen = false;
                }
            }
            else
            {
                this.Pop_FindPassword.IsOpen = false;
            }

        }
        /// <summary>
        /// Works like Switch_FindPasswordPop but does not clear any fields, so typed network
        /// settings stay between openings.
        /// </summary>
        public void Switch_NetworkSetting(bool isforceclose)
        {
            if (this.NetworkSettingPopup != null && this.NetworkSettingPopup.MainGrid == null)
            {
                this.NetworkSettingPopup.MainGrid = this;
            }
            if (!isforceclose)
            {
                if (!this.Pop_NetworkSetting.IsOpen)
                {
                    this.Pop_NetworkSetting.IsOpen = true;
                }
                else
                {
                    this.Pop_NetworkSetting.IsOpen = false;
                }
            }
            else
            {
                this.Pop_NetworkSetting.IsOpen = false;
            }
        }
        private void BtnLogon_Click(object sender, RoutedEventArgs e)
        {
            ProcessLogon();
        }

        private void StartStopWait()
        {
            // Flips the loading adorner whatever its current state, so calls must come in pairs to
            // restore it.
            this.LoadingAdorner.IsAdornerVisible = !this.LoadingAdorner.IsAdornerVisible;
        }

        /// <summary>
        /// Cancels a pending logon. The logout message is sent before the disconnect so it can
        /// still go out on the open socket. Company id and 0 are its arguments. LogonChecker(false)
        /// then stops the timeout and restores the form.
        /// </summary>
        private void BtnCancelLogon_Click(object sender, RoutedEventArgs e)
        {
            LCUser.Send(MessageClass.GetLogoutMessage(LCUser.CompanyId, 0));
            LCUser.Disconnect();
            UserMessageProcessor.Stop();
            LogonChecker(false);
        }
        #region LCLogonMainGrid UI事件

        private void UserControl_MouseUp(object sender, MouseButtonEventArgs e)
        {
        }
        #endregion

        /// <summary>
        /// Set by the popups' mouse enter and leave handlers to show whether the pointer is over
        /// each popup.
        /// </summary>
        public bool IsInPopFindPassword;
        public bool IsInPopNetworkSetting;

        #region "本机用户配置信息"

        /// <summary>
        /// Checks the fields in a fixed order: server address, company id, user id, password, then
        /// proxy. It stops at the first failure, shows an alert, focuses the field and returns
        /// false. Each accepted value is copied into LCUser right away, so a failure late in the
        /// sequence leaves the earlier values already changed. The pending message queue is emptied
        /// first.
        /// </summary>
        public bool CheckInput()
        {
            LCUser.MessageQueue.Clear();
            // 检查文件和设置
            if (this.NetworkSettingPopup.Tb_ServerURL.Text == "")
            {
                ShowAlertBox(GetDynamicString("L_Form_InputServer"), GetDynamicString("L_Form_InputServer_Desc"), AlertType.Error);

                this.Pop_NetworkSetting.IsOpen = true;
                this.NetworkSettingPopup.Tb_ServerURL.Focus();
                return false;
            }
            // The trimmed text is written back to the box, so the regex checks, the DNS lookup and
            // the saved ServerUrl all see it without surrounding spaces.
            this.NetworkSettingPopup.Tb_ServerURL.Text = this.NetworkSettingPopup.Tb_ServerURL.Text.Trim();
            string pattern_ip = LCRegex.IPOnly;
            string pattern_url = LCRegex.DomainOnly;
            // The address is accepted when it matches either the IP pattern or the domain pattern
            // from LCRegex.
            if (!Regex.IsMatch(this.NetworkSettingPopup.Tb_ServerURL.Text, pattern_ip) && !Regex.IsMatch(this.NetworkSettingPopup.Tb_ServerURL.Text, pattern_url))
            {
                ShowAlertBox(GetDynamicString("L_Form_ServerError"), GetDynamicString("L_Form_ServerError_Desc"), AlertType.Error);
                this.Pop_NetworkSetting.IsOpen = true;
                this.NetworkSettingPopup.Tb_ServerURL.Focus();
                return false;
            }
            // Resolves the address to an IPv4 string. An empty result means the lookup failed or
            // found no IPv4 address.
            string ipstr = GetIPAddress(this.NetworkSettingPopup.Tb_ServerURL.Text);
            if (string.IsNullOrEmpty(ipstr))
            {
                ShowAlertBox(GetDynamicString("L_Form_ServerTranError"), GetDynamicString("L_Form_ServerTranError_Desc"), AlertType.Error);
                this.Pop_NetworkSetting.IsOpen = true;
                this.NetworkSettingPopup.Tb_ServerURL.Focus();
                return false;
            }
            Pop_NetworkSetting.IsOpen = false;
            // ServerIP holds the resolved address used to connect. ServerUrl keeps the text as
            // typed and is what Config_Save stores.
            LCUser.ServerIP = ipstr;
            LCUser.ServerUrl = this.NetworkSettingPopup.Tb_ServerURL.Text;
            if (Logon_CompanyID.Text == "")
            {
                ShowAlertBox(GetDynamicString("L_Form_InputCompanyID"), GetDynamicString("L_Form_InputCompanyID_Desc"), AlertType.Error);
                Logon_CompanyID.Focus();
                return false;
            }
            // Accepts only positive whole numbers without a leading zero. For example "10001"
            // passes, while "0", "012" and "-5" fail. A digit string larger than Int32.MaxValue
            // still passes, and int.Parse then throws OverflowException.
            string pattern = "^[1-9]\\d*$";
            if (!Regex.IsMatch(Logon_CompanyID.Text, pattern))
            {
                ShowAlertBox(GetDynamicString("L_Form_InvalidCompanyID"), GetDynamicString("L_Form_InvalidCompanyID_Desc"), AlertType.Error);
                Logon_CompanyID.Focus();
                return false;
            }
            LCUser.CompanyId = int.Parse(Logon_CompanyID.Text);
            if (Logon_UserName.Text == "")
            {
                ShowAlertBox(GetDynamicString("L_Form_InputUserID"), GetDynamicString("L_Form_InputUserID_Desc"), AlertType.Error);
                Logon_UserName.Focus();
                return false;
            }
            LCUser.UserId = Logon_UserName.Text;
            if (Logon_Password.Password == "")
            {
                ShowAlertBox(GetDynamicString("L_Form_InputPassword"), GetDynamicString("L_Form_InputPassword_Desc"), AlertType.Error);
                Logon_Password.Focus();
                return false;
            }
            LCUser.Password = Logon_Password.Password;

            // 代理
            int proxystatus = 0;
            // Maps the radio buttons to a proxy type: 0 for none, 1 for the browser proxy, 2 for a
            // custom proxy. The custom button is tested last, so it wins if both are checked.
            if (this.NetworkSettingPopup.Rb_BrowserProxy.IsChecked.Value)
            {
                proxystatus = 1;
            }
            if (NetworkSettingPopup.Rb_CustomProxy.IsChecked.Value)
            {
                proxystatus = 2;
            }
            LCUser.ProxyType = proxystatus;
            if (proxystatus == 2)
            {
                // Only the first proxy kind (index 0) is checked and stored. Any other selection
                // leaves LCUser.ProxySocks5 as it was.
                if (NetworkSettingPopup.Cb_ProxyType.SelectedIndex == 0)
                {
                    int proxyport = 0;
                    if (string.IsNullOrEmpty(NetworkSettingPopup.Tb_ProxyURL.Text))
                    {
                        ShowAlertBox(GetDynamicString("L_Form_InputProxy"), GetDynamicString("L_Form_InputProxy_Desc"), AlertType.Error);
                        return false;
                    }
                    // A port that is not a valid Int32, including an empty box, stops the logon.
                    if (!Int32.TryParse(NetworkSettingPopup.Tb_ProxyPort.Text, out proxyport))
                    {
                        ShowAlertBox(GetDynamicString("L_Form_ProxyPortError"), GetDynamicString("L_Form_ProxyPortError_Desc"), AlertType.Error);
                        return false;
                    }
                    if (!this.CheckProxy(NetworkSettingPopup.Tb_ProxyURL.Text, proxyport, NetworkSettingPopup.Tb_UserName.Text, this.NetworkSettingPopup.Tb_Password.Text))
                    {
                        ShowAlertBox(GetDynamicString("L_Form_ProxyConnectFailed"), GetDynamicString("L_Form_ProxyConnectFailed_Desc"), AlertType.Error);
                        return false;
                    }
                    // Stores the proxy as "user:password@host:port", for example "u:p@h:1080".
                    // Config_Read splits on ':' and '@' and fills the fields back in only when the
                    // split yields exactly four parts.
                    LCUser.ProxySocks5 = string.Format("{0}:{1}@{2}:{3}", NetworkSettingPopup.Tb_UserName.Text, NetworkSettingPopup.Tb_Password.Text, NetworkSettingPopup.Tb_ProxyURL.Text, NetworkSettingPopup.Tb_ProxyPort.Text);
                }
            }
            return true;
        }
        private bool CheckProxy(string url, int port, string username, string password)
        {
            return true;
        }
        /// <summary>
        /// Loads settings from the application config. If the file is missing it shows a warning
        /// and returns, leaving LCUser untouched. Defaults are port 5222, company 10001 and a "Log"
        /// folder next to the executable, which is created if missing. It then sets the proxy
        /// controls, reads the assembly file version and, when a server is configured, resolves it.
        /// A failed lookup opens the network popup.
        /// </summary>
        public void Config_Read()
        {
            if (!System.IO.File.Exists(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile))
            {
                ShowAlertBox(GetDynamicString("Exception_LostConfig"), GetDynamicString("Exception_LostConfig_Desc"), AlertType.Warning);
                return;
            }
            LCUser.ServerUrl = ConfigurationSettings.AppSettings["SocketServer"];
            if (string.IsNullOrEmpty(LCUser.ServerUrl))
            {
                LCUser.ServerUrl = "";
            }
            string socketport = ConfigurationSettings.AppSettings["ASYNCSocketPort"];
            // Only ProxyType parsing is guarded. A non-numeric port or company id makes int.Parse
            // throw out of this method.
            LCUser.ServerPort = string.IsNullOrEmpty(socketport) ? 5222 : int.Parse(socketport);
            string companyid = ConfigurationSettings.AppSettings["CompanyId"];
            LCUser.CompanyId = string.IsNullOrEmpty(companyid) ? 10001 : int.Parse(companyid);
            Logon_CompanyID.Text = LCUser.CompanyId.ToString();
            NetworkSettingPopup.Tb_ServerURL.Text = LCUser.ServerUrl;
            string exceptionfiledirectory = ConfigurationSettings.AppSettings["ExceptionFileDirectory"];
            if (string.IsNullOrEmpty(exceptionfiledirectory))
            {
                exceptionfiledirectory = "Log";
            }
            // A relative or default folder name is joined to the executable's folder. For example,
            // "Log" becomes "<exe folder>\Log".
            exceptionfiledirectory = this.GetFileAbsoluteUrl(exceptionfiledirectory);
            if (!System.IO.Directory.Exists(exceptionfiledirectory))
            {
                System.IO.Directory.CreateDirectory(exceptionfiledirectory);
            }
            LCUser.ExceptionFileDirectory = exceptionfiledirectory;

            try
            {
                string proxypattern = ConfigurationSettings.AppSettings["ProxyType"];
                LCUser.ProxyType = string.IsNullOrEmpty(proxypattern) ? 0 : int.Parse(proxypattern);
            }
            catch
            {
                LCUser.ProxyType = 0;
            }

            string socks5 = ConfigurationSettings.AppSettings["SOCKS5"];
            LCUser.ProxySocks5 = string.IsNullOrEmpty(socks5) ? "" : socks5;
            // Every branch sets WebRequest.DefaultWebProxy to the system proxy. The branches
            // differ only in which radio button is checked and whether the custom proxy fields are
            // filled.
            switch (LCUser.ProxyType)
            {
                case 1:// 浏览器代理模式
                    NetworkSettingPopup.Rb_BrowserProxy.IsChecked = true;
                    WebRequest.DefaultWebProxy = WebRequest.GetSystemWebProxy();
                    break;
                case 2:// 自定义模式
                    NetworkSettingPopup.Rb_CustomProxy.IsChecked = true;
                    if (!string.IsNullOrEmpty(LCUser.ProxySocks5))
                    {
                        NetworkSettingPopup.Cb_ProxyType.SelectedIndex = 0;
                        // The stored "user:password@host:port" string splits into user, password,
                        // host and port. Any other number of parts leaves the fields empty.
                        string[] tmp = LCUser.ProxySocks5.Split(new string[] { ":", "@" }, StringSplitOptions.None);
                        if (tmp != null && tmp.Length == 4)
                        {
                            NetworkSettingPopup.Tb_UserName.Text = tmp[0];
                            NetworkSettingPopup.Tb_Password.Text = tmp[1];
                            NetworkSettingPopup.Tb_ProxyURL.Text = tmp[2];
                            NetworkSettingPopup.Tb_ProxyPort.Text = tmp[3];
                        }
                    }
                    WebRequest.DefaultWebProxy = WebRequest.GetSystemWebProxy();
                    break;
                default:
                    NetworkSettingPopup.Rb_NoProxy.IsChecked = true;
                    WebRequest.DefaultWebProxy = WebRequest.GetSystemWebProxy();
                    break;
            }
            Type logonType = typeof(LCLogonMainGrid);
            Assembly logonAssembly = logonType.Assembly;
            // The version comes from the AssemblyFileVersion attribute of this control's assembly.
            // It is used in logs and in warning details.
            LCUser.Version = ((AssemblyFileVersionAttribute)Attribute.GetCustomAttribute(logonAssembly, typeof(AssemblyFileVersionAttribute))).Version;
            if (!string.IsNullOrEmpty(LCUser.ServerUrl))
            {
                LCUser.ServerIP = GetIPAddress(LCUser.ServerUrl);
                // GetIPAddress returns "" when resolution fails, which is what this check catches.
                if (LCUser.ServerIP == "")
                {
                    ShowAlertBox(GetDynamicString("L_Form_ServerTranError"), GetDynamicString("L_Form_ServerTranError_Desc"), AlertType.Error);
                    this.Pop_NetworkSetting.IsOpen = true;
                    this.NetworkSettingPopup.Tb_ServerURL.Focus();
                }
            }
        }
        /// <summary>
        /// Updates four appSettings keys in the application's config file. The file is loaded as
        /// XML, each key's value is replaced or a new add element is appended, then the file is
        /// saved and the appSettings section is refreshed so later reads see the new values.
        /// XmlResolver is set to null so no external resources are fetched while loading. Any
        /// failure shows a warning that includes the exception details.
        /// </summary>
        public void Config_Save()
        {
            try
            {
                string path = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(path);
                XmlNode appSettings = doc.SelectSingleNode("//appSettings");
                // Each row pairs a config key with the LCUser value written under it. CheckInput
                // must already have filled these values.
                string[,] settings = new string[,]
                {
                    { "CompanyId", LCUser.CompanyId.ToString() },
                    { "SocketServer", LCUser.ServerUrl },
                    { "ProxyType", LCUser.ProxyType.ToString() },
                    { "SOCKS5", LCUser.ProxySocks5 }
                };
                for (int i = 0; i < settings.GetLength(0); i++)
                {
                    string key = settings[i, 0];
                    string value = settings[i, 1];
                    XmlElement setting = (XmlElement)appSettings.SelectSingleNode("//add [@key=\"" + key + "\"]");
                    if (setting == null)
                    {
                        setting = doc.CreateElement("add");
                        setting.SetAttribute("key", key);
                        setting.SetAttribute("value", value);
                        appSettings.AppendChild(setting);
                    }
                    else
                    {
                        setting.SetAttribute("value", value);
                    }
                }
                doc.Save(path);
                // Without this refresh, ConfigurationManager could keep returning the appSettings
                // values it cached before the file changed.
                ConfigurationManager.RefreshSection("appSettings");
            }
            catch (Exception ex)
            {
                ShowAlertBox("LCLogonMainGrid", "Config_Save", GetDynamicString("Exception_SaveConfig"), GetDynamicString("Exception_SaveConfig_Desc"), ex, AlertType.Warning);
            }
        }

        /// <summary>
        /// Runs on the UI thread because it reads controls. If "keep info" is checked, the user is
        /// saved with an encrypted password; otherwise only the id and an empty password are saved.
        /// Either way, the user moves to the top of data.dat.
        /// </summary>
        private void SaveLogonData()
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(() =>
            {
                string userid = Logon_UserName.Text;
                // 写入登录信息
                if (CBX_KeepInfo.IsChecked.Value)
                {
                    SaveUserPassword(userid);
                }
                else
                {
                    SaveUserId(userid);
                }
            }));
        }
        /// <summary>
        /// 将域名转换为IP地址
        /// </summary>
        /// <param name="ipordomain"></param>
        /// <returns>IP地址</returns>
        public string GetIPAddress(string ipordomain)
        {
            // Returns the first IPv4 address that DNS reports. An IP literal resolves to itself.
            // If no IPv4 address is found, First throws, and that error, like a lookup failure,
            // ends up as "".
            try
            {
                IPAddress[] address = Dns.GetHostAddresses(ipordomain);
                return address.First(a => a.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork).ToString();
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Creates an empty list with one "User" table of four string columns.
        /// Logon_UserName_SelectionChanged reads the user id by position (index 1), so the column
        /// order matters.
        /// </summary>
        private void InitializeDataSet()
        {
            userData = new DataSet();
            userData.Tables.Add("User");
            userData.Tables[0].Columns.Add("CompanyId", typeof(string));
            userData.Tables[0].Columns.Add("UserId", typeof(string));
            userData.Tables[0].Columns.Add("Password", typeof(string));
            userData.Tables[0].Columns.Add("Invisible", typeof(string));
        }

        /// <summary>
        /// Joins the running executable's folder to a file name. For example, with the executable
        /// at D:\x\app.exe, "data.dat" gives D:\x\data.dat.
        /// </summary>
        public string GetFileAbsoluteUrl(string file)
        {
            string commondLine = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
            commondLine = commondLine.Substring(0, commondLine.LastIndexOf(@"\"));
            return commondLine + "\\" + file;
        }
        public string GetExePath()
        {
            string commondLine = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
            return commondLine;
        }
        /// <summary>
        /// Scans the first table for the first row whose UserId equals the given id exactly
        /// (ordinal, case-sensitive). Returns null when there is none.
        /// </summary>
        private DataRow FindRow(string userId)
        {
            foreach (DataRow dr in userData.Tables[0].Rows)
            {
                if ((string)dr["UserId"] == userId)
                {
                    return dr;
                }
            }
            return null;
        }
        /// <summary>
        /// 从本地数据库中查找指定用户的登录密码
        /// </summary>
        private string FindPassword(string userId, out string companyId, out string Invisible)
        {
            // Defaults apply when no row is found: an empty company id and "false" for invisible.
            // Callers pass the invisible value to bool.Parse.
            companyId = string.Empty;
            Invisible = "false";
            try
            {
                if (userData.Tables.Count == 0)
                {
                    return string.Empty;
                }
                DataRow dr = FindRow(userId);
                if (dr != null)
                {
                    try
                    {
                        companyId = (string)dr["CompanyId"];
                        // A row read from XML without an Invisible value reports "False" rather
                        // than failing bool.Parse later.
                        if (dr["Invisible"] == DBNull.Value)
                        {
                            Invisible = "False";
                        }
                        else
                        {
                            Invisible = (string)dr["Invisible"];
                        }
                    }
                    catch
                    {
                    }
                }
                if (dr == null)
                {
                    return string.Empty;
                }
                string password = (string)dr["Password"];
                // Values longer than 14 characters are treated as encrypted: they are decrypted
                // and trimmed to remove the padding SaveUserPassword adds. Shorter values are
                // returned unchanged. For example, the empty password SaveUserId stores comes back
                // as "", which callers read as "no saved password".
                if (password.Length > 14)
                {
                    return AymmetricalEncrypt.DecryptString(password).Trim();
                }
                return password;
            }
            catch (Exception ex)
            {
                // Any error while reading or decrypting also yields "", so the password field is
                // simply left empty.
                return string.Empty;
            }
        }
        /// <summary>
        /// 加载数据
        /// </summary>
        private void LoadUserData()
        {
            // Reloads data.dat into userData if the file exists. If the file has no tables, a
            // fresh schema is built; any of the four columns that are missing are added. The user
            // combo box is then bound to the table. If text is already in the box, the matching
            // password, company and invisible flag are filled in. When nothing is selected, the
            // first row is chosen, which is the most recently saved user. Errors are logged.
            try
            {
                string filename = GetFileAbsoluteUrl("data.dat");
                if (System.IO.File.Exists(filename))
                {
                    // Clear removes existing rows so ReadXml does not add the file's rows to rows
                    // already loaded.
                    userData.Clear();
                    userData.ReadXml(GetFileAbsoluteUrl("data.dat"));
                    if (userData.Tables.Count == 0)
                    {
                        InitializeDataSet();
                    }
                    if (!userData.Tables[0].Columns.Contains("CompanyId"))
                    {
                        userData.Tables[0].Columns.Add("CompanyId");
                    }
                    if (!userData.Tables[0].Columns.Contains("Password"))
                    {
                        userData.Tables[0].Columns.Add("Password");
                    }
                    if (!userData.Tables[0].Columns.Contains("UserId"))
                    {
                        userData.Tables[0].Columns.Add("UserId");
                    }
                    if (!userData.Tables[0].Columns.Contains("Invisible"))
                    {
                        userData.Tables[0].Columns.Add("Invisible");
                    }
                    Logon_UserName.DataContext = userData.Tables[0];
                    if (!string.IsNullOrEmpty(Logon_UserName.Text))
                    {
                        string companyId = string.Empty;
                        string Invisible = "false";
                        string ps = FindPassword(Logon_UserName.Text, out companyId, out Invisible);
                        if (ps != string.Empty)
                        {
                            CBX_KeepInfo.IsChecked = true;
                            Logon_Password.Password = ps;
                        }
                        if (companyId != string.Empty)
                        {
                            Logon_CompanyID.Text = companyId;
                        }
                        // bool.Parse ignores case, so both the default "false" and the stored
                        // "True" or "False" parse.
                        CBX_Invisible.IsChecked = bool.Parse(Invisible);
                    }
                    // Saving inserts at row 0, so index 0 is the user who last logged on.
                    if (Logon_UserName.SelectedIndex == -1 && userData.Tables[0].Rows.Count > 0) // 设置为最新用户
                    {
                        Logon_UserName.SelectedIndex = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "LoadUserData");
            }
        }
        /// <summary>
        /// Takes the user id from column index 1 of the selected row. With no selection the id is
        /// empty, so SelectUserId clears the password and unchecks "keep info".
        /// </summary>
        private void Logon_UserName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Logon_UserName.MaxDropDownHeight = 150;
            string userid = string.Empty;
            if (Logon_UserName.SelectedItem != null)
            {
                // ItemArray[1] is UserId only while the table keeps the column order set by
                // InitializeDataSet.
                userid = ((System.Data.DataRowView)(Logon_UserName.SelectedItem)).Row.ItemArray[1].ToString();
            }
            SelectUserId(userid);
        }

        private void Logon_UserName_TextInput(object sender, TextCompositionEventArgs e)
        {
            Logon_UserName.MaxDropDownHeight = 150;
        }

        /// <summary>
        /// Looks up the typed text after every key release. Typing a stored id fills in its saved
        /// values; any other text clears the password box.
        /// </summary>
        private void Logon_UserName_KeyUp(object sender, KeyEventArgs e)
        {
            Logon_UserName.MaxDropDownHeight = 150;
            string userid = string.Empty;
            userid = Logon_UserName.Text;
            SelectUserId(userid);
        }

        /// <summary>
        /// Fills the form from the stored row for userid. "Keep info" is checked only when a
        /// non-empty password was stored. The password box is always overwritten, even with "". The
        /// company box changes only when a stored company id exists.
        /// </summary>
        private void SelectUserId(string userid)
        {
            string companyId = string.Empty;
            string Invisible = "false";
            string ps = FindPassword(userid, out companyId, out Invisible);
            if (ps != string.Empty)
            {
                CBX_KeepInfo.IsChecked = true;
            }
            else
            {
                CBX_KeepInfo.IsChecked = false;
            }
            CBX_Invisible.IsChecked = bool.Parse(Invisible);
            this.Logon_Password.Password = ps;
            if (companyId != string.Empty)
            {
                Logon_CompanyID.Text = companyId;
            }
        }

        /// <summary>
        /// 保存数据
        /// </summary>
        /// <param name="userId"></param>
        private void SaveUserPassword(string userId)
        {
            try
            {
                if (userData == null || userData.Tables.Count == 0)
                {
                    InitializeDataSet();
                }
                DataRow dr = FindRow(userId);
                if (dr == null)
                {
                    DataRow temp = userData.Tables[0].NewRow();
                    temp["CompanyId"] = Logon_CompanyID.Text;
                    temp["UserId"] = Logon_UserName.Text;
                    // 加密
                    string strpwd = Logon_Password.Password;
                    // Passwords are left-padded with spaces to 14 characters before encryption.
                    // For example, "abc" becomes eleven spaces followed by "abc". FindPassword
                    // trims this padding after decrypting.
                    if (strpwd.Length < 14)
                    {
                        strpwd = strpwd.PadLeft(14, ' ');
                    }
                    temp["Password"] = AymmetricalEncrypt.EncryptString(strpwd);
                    temp["Invisible"] = CBX_Invisible.IsChecked.ToString();
                    // Inserting at index 0 keeps the newest user first. LoadUserData relies on
                    // this when it selects row 0.
                    userData.Tables[0].Rows.InsertAt(temp, 0);
                    Logon_UserName.Text = userId;
                }
                else
                {
                    DataRow temp = userData.Tables[0].NewRow();
                    string strpwd = Logon_Password.Password;
                    if (strpwd.Length < 14)
                    {
                        strpwd = strpwd.PadLeft(14, ' ');
                    }
                    temp["CompanyId"] = Logon_CompanyID.Text;
                    temp["UserId"] = Logon_UserName.Text;
                    // 加密
                    temp["Password"] = AymmetricalEncrypt.EncryptString(strpwd);
                    temp["Invisible"] = CBX_Invisible.IsChecked.ToString();
                    userData.Tables[0].Rows.InsertAt(temp, 0);
                    // The old row is removed only after the new one is in place, so the list never
                    // lacks this user.
                    userData.Tables[0].Rows.Remove(dr);
                    Logon_UserName.Text = (string)temp["UserId"];
                }
                // The whole DataSet is written out, replacing data.dat each time.
                userData.WriteXml(GetFileAbsoluteUrl("data.dat"));
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "SaveUserPassword");
            }
        }
        /// <summary>
        /// 保存用户ID
        /// </summary>
        /// <param name="userId"></param>
        private void SaveUserId(string userId)
        {
            try
            {
                if (userData == null || userData.Tables.Count == 0)
                {
                    InitializeDataSet();
                }
                DataRow dr = FindRow(userId);
                if (dr == null)
                {
                    DataRow temp = userData.Tables[0].NewRow();
                    temp["CompanyId"] = Logon_CompanyID.Text;
                    temp["UserId"] = Logon_UserName.Text;
                    temp["Password"] = string.Empty;
                    temp["Invisible"] = CBX_Invisible.IsChecked.ToString();
                    userData.Tables[0].Rows.InsertAt(temp, 0);
                    Logon_UserName.Text = userId;
                }
                else
                {
                    DataRow temp = userData.Tables[0].NewRow();
                    temp["CompanyId"] = Logon_CompanyID.Text;
                    temp["UserId"] = Logon_UserName.Text;
                    temp["Password"] = string.Empty;
                    temp["Invisible"] = CBX_Invisible.IsChecked.ToString();
                    userData.Tables[0].Rows.InsertAt(temp, 0);
                    userData.Tables[0].Rows.Remove(dr);
                    Logon_UserName.Text = (string)temp["UserId"];
                    Logon_Password.Password = string.Empty;
                }
                userData.WriteXml(GetFileAbsoluteUrl("data.dat"));
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "SaveUserId");
            }
        }
        /// <summary>
        /// The four mouse handlers below only keep IsInPopFindPassword and IsInPopNetworkSetting in
        /// step with the pointer.
        /// </summary>
        private void Pop_FindPassword_MouseEnter(object sender, MouseEventArgs e)
        {
            this.IsInPopFindPassword = true;
        }

        private void Pop_FindPassword_MouseLeave(object sender, MouseEventArgs e)
        {
            this.IsInPopFindPassword = false;
        }

        private void Pop_NetworkSetting_MouseEnter(object sender, MouseEventArgs e)
        {
            this.IsInPopNetworkSetting = true;
        }

        private void Pop_NetworkSetting_MouseLeave(object sender, MouseEventArgs e)
        {
            this.IsInPopNetworkSetting = false;
        }

        /// <summary>
        /// Enter in the password box starts a logon, just like the logon button.
        /// </summary>
        private void Logon_Password_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                ProcessLogon();
            }
        }
        #endregion
        public string GetDynamicString(string key)
        {
            return LCUserLanguage.GetDynamicString(key);
        }
        #region 消息提示窗口
        /// <summary>
        /// Shows a localised error for each logon failure code. Unrecognised codes reuse the
        /// invalid user id message. The user list is then reloaded from data.dat so the form shows
        /// the saved values again.
        /// </summary>
        public void ProcessLogonException(LogonResult result)
        {
            switch (result)
            {
                case LogonResult.ServiceExpired:
                    ShowAlertBox(GetDynamicString("LogonException_ServiceExpired"), GetDynamicString("LogonException_ServiceExpired_Desc"), AlertType.Error);
                    break;
                case LogonResult.Full:
                    ShowAlertBox(GetDynamicString("LogonException_UserFull"), GetDynamicString("LogonException_UserFull_Desc"), AlertType.Error);
                    break;
                case LogonResult.AlreadyLogon:
                    ShowAlertBox(GetDynamicString("LogonException_AlreadyLogon"), GetDynamicString("LogonException_AlreadyLogon_Desc"), AlertType.Error);
                    break;
                case LogonResult.AccountDisable:
                    ShowAlertBox(GetDynamicString("LogonException_AccountDisabled"), GetDynamicString("LogonException_AccountDisabled_Desc"), AlertType.Error);
                    break;
                case LogonResult.AccountLocked:
                    ShowAlertBox(GetDynamicString("LogonException_AccoundLocked"), GetDynamicString("LogonException_AccoundLocked_Desc"), AlertType.Error);
                    break;
                case LogonResult.InvalidLogonName:
                    ShowAlertBox(GetDynamicString("LogonException_InvalidUserID"), GetDynamicString("LogonException_InvalidUserID_Desc"), AlertType.Error);
                    break;
                case LogonResult.InvalidPassword:
                    ShowAlertBox(GetDynamicString("LogonException_InvalidPassword"), GetDynamicString("LogonException_InvalidPassword_Desc"), AlertType.Error);
                    break;
                default:
                    ShowAlertBox(GetDynamicString("LogonException_InvalidUserID"), GetDynamicString("LogonException_InvalidUserID_Desc"), AlertType.Error);
                    break;
            }
            ReBindUserData();
        }

        /// <summary>
        /// The short overloads fill in empty class and method names, no exception and, here, the
        /// Information type, then call the full version with ParWindow.
        /// </summary>
        public void ShowAlertBox(string msg_short)
        {
            ShowAlertBox("", "", msg_short, "", null, AlertType.Information);
        }

        public void ShowAlertBox(string msg_short, string msg_long, AlertType type)
        {
            ShowAlertBox("", "", msg_short, msg_long, null, type);
        }

        public void ShowAlertBox(string msg_short, Exception ex, AlertType type)
        {
            ShowAlertBox("", "", msg_short, "", ex, type);
        }

        public void ShowAlertBox(string classname, string methodname, string title_forUser, string description_forUser, Exception ex, AlertType type)
        {
            ShowAlertBox(ParWindow, classname, methodname, title_forUser, description_forUser, ex, type);
        }
        /// <summary>
        /// Handles alerts raised by LCUser. A window object that is not a WPF Window becomes null,
        /// and the full overload then uses ParWindow.
        /// </summary>
        void LCUser_OnShowAlert(object sender, AlertEventArgs e)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(() =>
            {
                Window win = null;
                if (e.win != null)
                {
                    win = e.win as Window;
                }
                ShowAlertBox(win, e.classname, e.methodname, e.title_forUser, e.description_forUser, e.ex, e.type);
            }));
        }
        /// <summary>
        /// Builds and shows a TaskDialog on the dispatcher. It can be called from any thread, and
        /// it returns before the dialog appears. Error and Information share the info title;
        /// Warning uses the warning title. The body is the description, or the exception message
        /// when there is no description. Only warnings get a detail section, which holds the time,
        /// description, version, class and method names, exception message and stack trace. Errors
        /// while building the dialog are logged.
        /// </summary>
        public void ShowAlertBox(Window win, string classname, string methodname, string title_forUser, string description_forUser, Exception ex, AlertType type)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(() =>
            {
                try
                {
                    if (win == null && ParWindow != null)
                    {
                        win = ParWindow;
                    }
                    LiveChat.CustomControls.TaskDialog dia = new LiveChat.CustomControls.TaskDialog();
                    if (win != null)
                    {
                        dia.ParentWindow = win;
                    }
                    switch (type)
                    {
                        case AlertType.Information:
                            dia.HeaderIcon = TaskDialogIcon.Information;
                            dia.TaskDialogWindow.Title = GetDynamicString("S_Str_SysteminfoInfo");
                            break;
                        case AlertType.Error:
                            dia.HeaderIcon = TaskDialogIcon.Error;
                            dia.TaskDialogWindow.Title = GetDynamicString("S_Str_SysteminfoInfo");
                            break;
                        case AlertType.Warning:
                            dia.HeaderIcon = TaskDialogIcon.Warning;
                            dia.TaskDialogWindow.Title = GetDynamicString("S_Str_SystemWarningInfo");
                            break;
                        default:
                            dia.HeaderIcon = TaskDialogIcon.Information;
                            dia.TaskDialogWindow.Title = GetDynamicString("S_Str_SysteminfoInfo");
                            break;
                    }
                    dia.TaskDialogButton = TaskDialogButton.OK;
                    dia.DefaultResult = TaskDialogResult.OK;
                    dia.Header = title_forUser;
                    dia.HeaderBackground = System.Windows.Media.Brushes.White;
                    dia.HeaderForeground = System.Windows.Media.Brushes.Navy;
                    // The detail text starts with a heading and the current local time, then each
                    // part is added on its own line.
                    string detail = GetDynamicString("S_Str_DetailInfoAsBelow") + "\r\n\r\n" + GetDynamicString("S_Str_Time") + DateTime.Now.ToString() + "\r\n";

                    if (!string.IsNullOrEmpty(description_forUser))
                    {
                        dia.Content = description_forUser;
                        detail += description_forUser + "\r\n";
                    }
                    else if (ex != null)
                    {
                        dia.Content = ex.Message;
                    }

                    // Non-warning alerts never set Detail, so the version and stack trace stay
                    // hidden for errors and information.
                    if (type == AlertType.Warning)
                    {
                        string error = GetDynamicString("A_Help_Version") + LCUser.Version + "\r\n";
                        if (!string.IsNullOrEmpty(classname))
                        {
                            error += GetDynamicString("S_Str_ClassName") + classname + "\r\n";
                        }
                        if (!string.IsNullOrEmpty(methodname))
                        {
                            error += GetDynamicString("S_Str_MethodName") + methodname + "\r\n";
                        }
                        if (ex != null)
                        {
                            error += ex.Message + "\r\n-----------------\r\n" + ex.StackTrace;
                        }
                        if (error != "")
                        {
                            detail += "-----------------\r\n" + error;
                        }

                        dia.Detail = detail;
                    }
                    dia.Show();
                }
                catch (Exception e)
                {
                    UserErrorLog.Log(e, "ShowAlertBox");
                }
            }));
        }
        /// <summary>
        /// Shows a dialog synchronously and returns the button the user pressed, with Yes as the
        /// default. Unlike ShowAlertBox it does not switch to the dispatcher itself, so it must be
        /// called on the UI thread, as GoUpdate does.
        /// </summary>
        public TaskDialogResult ShowConfirmBox(Window win, string title, string descript, TaskDialogIcon icon, TaskDialogButton buts)
        {
            LiveChat.CustomControls.TaskDialog dia = new LiveChat.CustomControls.TaskDialog();
            if (win != null)
            {
                dia.ParentWindow = win;
            }
            dia.TaskDialogWindow.Title = GetDynamicString("S_Str_SystemWarningInfo");
            dia.HeaderIcon = icon;
            dia.TaskDialogButton = buts;
            dia.DefaultResult = TaskDialogResult.Yes;
            dia.Header = title;
            dia.HeaderBackground = System.Windows.Media.Brushes.White;
            dia.HeaderForeground = System.Windows.Media.Brushes.Navy;
            dia.Content = descript;
            dia.Detail = null;
            return dia.Show();
        }
        private void Btn_OK_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btn_AlertClose_Click(object sender, RoutedEventArgs e)
        {
        }

        private void Tb_ShowDetail_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void Tb_ShowDetail_Unchecked(object sender, RoutedEventArgs e)
        {
        }
        private void Tb_ShowDetail_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

        }
        #endregion

        #region TEST
        /// <summary>
        /// Clears the user selection and then reloads data.dat on the dispatcher. The cleared
        /// selection lets LoadUserData choose row 0 again.
        /// </summary>
        public void ReBindUserData()
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(() =>
            {
                try
                {
                    Logon_UserName.SelectedIndex = -1;
                    Logon_UserName.SelectedItem = null;
                    LoadUserData();
                }
                catch (Exception ex)
                {
                    UserErrorLog.Log(ex, "ReBindUserData");
                }
            }));
        }
        /// <summary>
        /// Flashes a window to draw attention. No flash happens when the sender is exactly a
        /// UserControl that has focus, a direct CustomWindow subclass that is minimized or focused,
        /// or an LCServiceSubWindow that has focus. Otherwise the sender's own handle is flashed.
        /// If the sender is not a Window, the cast fails, the error is logged, and the current
        /// process's main window is flashed instead.
        /// </summary>
        void LCUser_OnFlashWindow(object sender, DefaultEventArgs e)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(() =>
            {
                try
                {
                    if (sender != null)
                    {
                        if (sender.GetType() == typeof(UserControl))
                        {
                            if (((UserControl)sender).IsFocused)
                            {
                                return;
                            }
                        }
                        if (sender.GetType().BaseType == typeof(LiveChat.CustomControls.CustomWindow))
                        {
                            LiveChat.CustomControls.CustomWindow window = (LiveChat.CustomControls.CustomWindow)sender;
                            if (window.WindowState == WindowState.Minimized || window.IsFocused)
                            {
                                return;
                            }
                        }
                        if (sender.GetType() == typeof(LCServiceSubWindow))
                        {
                            LCServiceSubWindow win = (LCServiceSubWindow)sender;
                            if (win.IsFocused)
                            {
                                return;
                            }
                        }
                    }
                    IntPtr handle;
                    try
                    {
                        // The cast throws for any sender that is not a Window, which sends control
                        // to the main-window fallback below.
                        handle = new WindowInteropHelper((Window)sender).Handle;
                        FlashWindow(handle, 100);
                        return;
                    }
                    catch (Exception ex)
                    {
                        UserErrorLog.Log(ex, "LCUser_OnFlashWindow get window handle");
                    }
                    Process instance = GetRunningInstance();
                    if (instance != null)
                    {
                        FlashWindow(instance.MainWindowHandle, 100);
                    }
                }
                catch (Exception ex)
                {
                    UserErrorLog.Log(ex, "LCUser_OnFlashWindow");
                }
            }));
        }
        /// <summary>
        /// Win32 FlashWindow. With bInvert true the caption toggles between active and inactive;
        /// with false it returns to its normal state.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        static extern bool FlashWindow(IntPtr hWnd, bool bInvert);

        [System.Runtime.InteropServices.DllImport("USER32.DLL")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Inverts the window caption, keeps it inverted for interval milliseconds, then restores
        /// it. LCUser.Flashing is true for that time. The sleep runs on the UI thread, so the
        /// interface stops responding for the interval, which is 100 ms from the callers here.
        /// </summary>
        public void FlashWindow(IntPtr hanlde, int interval)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(() =>
            {
                LCUser.Flashing = true;
                FlashWindow(hanlde, true);
                Thread.Sleep(interval);
                FlashWindow(hanlde, false);
                LCUser.Flashing = false;
            }));
        }

        /// <summary>
        /// Scans the processes with this program's name and returns the entry whose Id matches the
        /// current process, or null if none matches.
        /// </summary>
        private Process GetRunningInstance()
        {
            Process currentProcess = Process.GetCurrentProcess();
            Process[] instances = Process.GetProcessesByName(currentProcess.ProcessName);
            foreach (Process process in instances)
            {
                if (process.Id == currentProcess.Id)
                {
                    return process;
                }
            }
            return null;
        }
        #endregion

        /// <summary>
        /// Anchors the popup to its link. The popup's own window handle is brought to the
        /// foreground so keystrokes reach it, then focus moves to the company name box. Errors,
        /// such as a missing presentation source, are ignored.
        /// </summary>
        private void Pop_FindPassword_Opened(object sender, EventArgs e)
        {
            try
            {
                Pop_FindPassword.PlacementTarget = LB_FindPassword;
                Pop_FindPassword.Placement = PlacementMode.Relative;
                var source = (HwndSource)PresentationSource.FromVisual(Pop_FindPassword);
                IntPtr ptrWnd = source.Handle;
                SetForegroundWindow(ptrWnd);
                Pop_FindPassword.Focus();
                FindPasswordPopup.Focus();
                FindPasswordPopup.Tb_companyName.Focus();

            }
            catch
            {
            }

        }

        /// <summary>
        /// Does the same for the network popup, anchoring it to its link and focusing the server
        /// address box.
        /// </summary>
        private void Pop_NetworkSetting_Opened(object sender, EventArgs e)
        {
            try
            {
                Pop_NetworkSetting.PlacementTarget = LB_NetworkSetting;
                Pop_NetworkSetting.Placement = PlacementMode.Relative;
                var source = (HwndSource)PresentationSource.FromVisual(Pop_NetworkSetting);
                IntPtr ptrWnd = source.Handle;
                SetForegroundWindow(ptrWnd);
                Pop_NetworkSetting.Focus();
                NetworkSettingPopup.Focus();
                NetworkSettingPopup.Tb_ServerURL.Focus();
            }
            catch
            {
            }

        }
    }
}
