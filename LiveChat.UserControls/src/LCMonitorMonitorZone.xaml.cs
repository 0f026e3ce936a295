/*
 * Shows one monitored chat session. StartMonitor reads the session fields from a DataRow, replays
 * the stored log into ChatLogBox and registers the control in
 * monitorMainGrid.Monitoring.MonitorZoneDic under ChatSessionId. Live events reach the public
 * methods (user and visitor messages, transfers, chat-ending notices) and pass through
 * ProcessMessage or ProcessSystemMessage, which decide what to do from a leading type character or
 * from '|'-separated fields. Most drawing is queued on the Dispatcher at ContextIdle priority, so
 * log entries appear later on the UI thread, in the order they were queued. The monitor's own
 * actions (sending a message, breaking the chat, blacklisting the visitor, logging out or
 * disabling the agent, ending monitoring) are sent through monitorMainGrid or LCUser.Send, and
 * EndChat puts the view into a read-only state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using LiveChat.Entities;
using System.Windows.Media.Animation;
using System.Text.RegularExpressions;
using System.Data;
using System.Windows.Threading;
using LiveChat.CustomControls;

namespace LiveChat.UserControls
{
    /// <summary>
    /// LCMonitorMonitorZone.xaml 的交互逻辑
    /// </summary>
    public partial class LCMonitorMonitorZone : UserControl
    {
        #region Fields and Properties

        /// <summary>
        /// Owning grid, used for localized strings, dialogs, sending and the MonitorZoneDic
        /// registry. It must be assigned before Init, because StartMonitor and almost every other
        /// method dereference it.
        /// </summary>
        public LCMonitorMainGrid monitorMainGrid;
        /// <summary>
        /// StartMonitor parses VisitorId, ChatSessionId and ServiceId from Data. They are the keys
        /// for every request and registry entry this control makes.
        /// </summary>
        public Guid VisitorId;
        public Guid ChatSessionId;
        public Int32 ServiceId;
        /// <summary>
        /// Replaced by Init and by Refresh(Object). If the object passed is not a DataRow, the 'as'
        /// cast leaves this null, and StartMonitor then throws inside Init's catch.
        /// </summary>
        public DataRow Data;
        /// <summary>
        /// Result of LC_GetChatLog. BindChatLogs reads only Tables[0] and expects the columns
        /// Content, SendTime and Sender. It may be null.
        /// </summary>
        public DataSet ChatLogs;
        /// <summary>
        /// Starts from the row's IsChatEnd column and is set to true by EndChat. It never returns
        /// to false here.
        /// </summary>
        public Boolean IsChatEnded = false;

        #region Message Color
        /// <summary>
        /// Title colours tell the sender roles apart in message headers. Message bodies from every
        /// sender are painted with VisitorChatColor in WriteChatContent.
        /// </summary>
        System.Windows.Media.Color ServiceTitleColor = System.Windows.Media.Color.FromRgb(68, 127, 191);
        System.Windows.Media.Color ServiceChatColor = System.Windows.Media.Color.FromRgb(106, 106, 106);
        System.Windows.Media.Color MonitorTitleColor = System.Windows.Media.Color.FromRgb(227, 108, 10);
        System.Windows.Media.Color VisitorTitleColor = System.Windows.Media.Color.FromRgb(15, 125, 0);
        System.Windows.Media.Color VisitorChatColor = System.Windows.Media.Color.FromRgb(106, 106, 106);
        #endregion

        #region Faces Regex
        /// <summary>
        /// Matches an img tag whose source ends in digits followed by ".png" and captures those
        /// digits. For example, &lt;IMG src="faces/12.png" /&gt; captures "12" and becomes
        /// (livechatface)12(/livechatface) in GetStyledImageExpression. The two patterns differ
        /// only in tag case.
        /// </summary>
        public String RegexModel_IE = @"<IMG(?!<IMG).*?(\d+)\.png['""].*?\s*?/?>";
        public String RegexModel_FF = @"<img(?!<img).*?(\d+)\.png['""].*?\s*?/?>";
        #endregion

        /// <summary>
        /// Typing flags, one per side. They are written and read only inside dispatcher callbacks,
        /// so InputPromptRefresh sees a consistent pair on the UI thread.
        /// </summary>
        private Boolean VisitorInputing = false;
        private Boolean ServiceInputing = false;

        /// <summary>
        /// Read only by the parameterless AddToBlacklist, where it fills the confirmation text.
        /// </summary>
        public String VisitorNameDisp = "";
        #endregion

        #region Constructor
        public LCMonitorMonitorZone()
        {
            InitializeComponent();
            // Both the edit row and the info row start collapsed so the log fills the control. The
            // toggle handlers below switch them between zero and a fixed height.
            EditRow.Height = new GridLength(0);
            this.InfoRow.Height = new GridLength(0);
            // The log box is display-only. Text reaches it solely through the Write* methods.
            this.ChatLogBox.m_RTB.IsReadOnly = true;
            InitMessageBox();
            Btn_LogoutService.Click += new RoutedEventHandler(Btn_LogoutService_Click);
            Btn_DisableService.Click += new RoutedEventHandler(Btn_DisableService_Click);
            Btn_EndMonitor.Click += new RoutedEventHandler(Btn_EndMonitor_Click);
        }
        #endregion

        #region  New Message Box
        private void InitMessageBox()
        {
            // Passing handledEventsToo = true makes PasteEvent run even when the RichTextBox has
            // already marked the paste as handled.
            Rtb_ChatEdit.RichTextBox.AddHandler(DataObject.PastingEvent, new DataObjectPastingEventHandler(PasteEvent), true);
            Rtb_ChatEdit.PreviewKeyDown += new KeyEventHandler(Rtb_ChatEdit_KeyDown);
            Rtb_ChatEdit.RichTextBox.TextChanged += new TextChangedEventHandler(Rtb_ChatEdit_TextChanged);
        }
        /// <summary>
        /// Set while a paste has temporarily turned AcceptsReturn on. The next
        /// Rtb_ChatEdit_TextChanged clears it and restores Enter-to-send mode.
        /// </summary>
        Boolean IsAcceptsReturnChangeOnPaste;
        private void PasteEvent(object sender, DataObjectPastingEventArgs e)
        {
            Boolean acceptsReturn = Rtb_ChatEdit.RichTextBox.AcceptsReturn;
            // Only Enter-to-send mode (AcceptsReturn false) needs the temporary switch. In
            // Ctrl+Enter mode, returns are already accepted and the flag stays false.
            if (!acceptsReturn)
            {
                IsAcceptsReturnChangeOnPaste = true;
                Rtb_ChatEdit.RichTextBox.AcceptsReturn = true;
            }
        }
        #endregion

        #region Links

        /// <summary>
        /// Clears before reloading; without the clear, BindChatLogs would append a second copy of
        /// every stored message. Unlike Refresh(Object), this overload refetches the log using the
        /// current ChatSessionId.
        /// </summary>
        public void Refresh()
        {
            ChatLogBox.m_RTB.Document.Blocks.Clear();
            this.ChatLogs = monitorMainGrid.LC_GetChatLog(ChatSessionId);
            BindChatLogs();
        }

        private void Btn_MonitorConversation_Click(object sender, RoutedEventArgs e)
        {
        }

        private void Btn_Info_Click(object sender, RoutedEventArgs e)
        {
            // Switches the info row between 0 and 50 pixels. Scrolling afterwards keeps the latest
            // log line visible after the log area changes size.
            if (InfoRow.Height == new GridLength(0))
            {
                InfoRow.Height = new GridLength(50);
            }
            else
            {
                InfoRow.Height = new GridLength(0);
            }
            ChatLogBox.m_RTB.ScrollToEnd();
        }

        private void Btn_BreakChat_Click(object sender, RoutedEventArgs e)
        {
            // An autouserid of 0 selects BreakChat's confirm-then-request branch, not the branch
            // that records a break made by someone else.
            BreakChat(0, "", "");
        }

        private void Btn_AddBlackList_Click(object sender, RoutedEventArgs e)
        {
            AddToBlacklist();
        }

        private void Btn_LogoutService_Click(object sender, RoutedEventArgs e)
        {
            // The request text is built before the dialog opens, but it is sent only if the user
            // presses OK in ConfirmServiceOperation.
            ConfirmServiceOperation("M_Confirm_ExitUserWithName", MessageClass.Monitor_GetExitUserMessage(LCUser.CompanyId, LCUser.AutoUserId, ServiceId));
        }

        private void Btn_DisableService_Click(object sender, RoutedEventArgs e)
        {
            ConfirmServiceOperation("M_Confirm_DisableUserWithName", MessageClass.Monitor_GetDisableUserMessage(LCUser.CompanyId, LCUser.AutoUserId, ServiceId));
        }

        /// <summary>
        /// 确认后对本会话的坐席发送注销或禁用请求
        /// </summary>
        private void ConfirmServiceOperation(String confirmKey, String message)
        {
            // DataTable.Select filter on the agent id. If no row matches, the confirmation shows
            // the numeric id itself; for example, ServiceId 42 with no matching row shows "42" in
            // place of a name.
            DataRow[] users = LCUser.UsersList.Select("AutoUserId='" + ServiceId + "'");
            String text = String.Format(monitorMainGrid.GetDynamicString(confirmKey), users.Length > 0 ? LCUser.GetLanguageStringForRead(users[0]["UserName"].ToString()) : ServiceId.ToString());
            if (monitorMainGrid.ShowConfirmBox(monitorMainGrid.monitorMainWindow, text, text, TaskDialogIcon.Warning, TaskDialogButton.OKCancel) == TaskDialogResult.OK)
            {
                LCUser.Send(message);
            }
        }

        private void Btn_EndMonitor_Click(object sender, RoutedEventArgs e)
        {
            // Stop request first, then local teardown. Removing the dictionary entry means later
            // lookups by this session id no longer find the control, and removing Parent takes the
            // element hosting this control out of TC_Monitoring's items.
            LCUser.Send(MessageClass.GetStopMonitorMessage(LCUser.CompanyId, LCUser.AutoUserId, ChatSessionId));
            monitorMainGrid.Monitoring.MonitorZoneDic.Remove(ChatSessionId);
            monitorMainGrid.Monitoring.TC_Monitoring.Items.Remove(this.Parent);
        }

        private void Btn_Send_Click(object sender, RoutedEventArgs e)
        {
            SendMessage();
        }

        private void SendMessage()
        {
            String chatSimpleHtml = Rtb_ChatEdit.SimpleHTML;
            // An empty editor sends nothing: the user gets a warning and focus returns to the
            // editor.
            if (chatSimpleHtml == "")
            {
                monitorMainGrid.ShowAlertBox(monitorMainGrid.GetDynamicString("M_InputMessage"),
                                                monitorMainGrid.GetDynamicString("M_InputMessage_Description"),
                                                AlertType.Warn);
                Rtb_ChatEdit.m_RTB.Focus();
                return;
            }

            // The monitor's messages go out with a fixed colour name of "orange" and size 12, and
            // the body is the editor's SimpleHTML prefixed with MessageType.Message.
            Boolean ok = monitorMainGrid.LC_SendMessage(MessageClass.GetMonitorChatMessage(LCUser.CompanyId,
                                                                        LCUser.AutoUserId,
                                                                         ChatSessionId,
                                                                         "orange",
                                                                         12,
                                                                         MessageType.Message + chatSimpleHtml));
            if (ok)
            {
                // The editor is cleared only after a successful send. On failure the text stays so
                // it can be sent again.
                Rtb_ChatEdit.m_RTB.Document.Blocks.Clear();
                Rtb_ChatEdit.m_RTB.Focus();
            }
            else
            {
                monitorMainGrid.ShowAlertBox(monitorMainGrid.GetDynamicString("M_SendMessageFailed"),
                                                monitorMainGrid.GetDynamicString("M_SendMessageFailed_Description"),
                                                AlertType.Warn);
                Rtb_ChatEdit.m_RTB.Focus();
            }
        }

        private String GetDynamicString(String key)
        {
            return monitorMainGrid.GetDynamicString(key);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Any exception thrown while parsing Data, loading the log or registering is reported as
        /// an error alert instead of being passed to the caller.
        /// </summary>
        public void Init(Object obj)
        {
            try
            {
                Data = obj as DataRow;
                StartMonitor();
            }
            catch (Exception exp)
            {
                monitorMainGrid.ShowAlertBox("LCMonitorMonitorZone",
                                                "Init(object)",
                                                GetDynamicString("Error_Monitoring_Init"),
                                                GetDynamicString("Error_Monitoring_Init_Desc"),
                                                exp,
                                                AlertType.Error);
            }
        }

        /// <summary>
        /// Replaces Data only. The parsed ids, the log and the registration made by StartMonitor
        /// stay unchanged.
        /// </summary>
        public void Refresh(Object obj)
        {
            Data = obj as DataRow;
        }

        private void StartMonitor()
        {

            // The row must provide ChatSessionId, ServiceId, IsChatEnd and VisitorId in forms that
            // Guid, Int32.Parse and Boolean.Parse accept; a malformed value throws to Init.
            this.ChatSessionId = new Guid(Data["ChatSessionId"].ToString());
            this.ServiceId = Int32.Parse(Data["ServiceId"].ToString());
            this.IsChatEnded = Boolean.Parse(Data["IsChatEnd"].ToString());
            this.VisitorId = new Guid(Data["VisitorId"].ToString());
            this.ChatLogs = monitorMainGrid.LC_GetChatLog(ChatSessionId);

            BindChatLogs();

            // An already-ended session only replays its history and disables input. A live session
            // also asks the grid to start monitoring it.
            if (IsChatEnded)
            {
                EndChat();
            }
            else
            {
                monitorMainGrid.LC_SendStartMonitor(this.ChatSessionId, this.ServiceId);
            }

            // Registration comes last, after the log replay and the start request.
            monitorMainGrid.Monitoring.MonitorZoneDic.Add(this.ChatSessionId, this);
        }

        /// <summary>
        /// Sender codes "v" and "s" are matched without regard to case. Any other code changes
        /// neither flag but still triggers a refresh. Because InputPromptRefresh queues its own
        /// callback, the label changes two dispatcher passes after this call.
        /// </summary>
        public void ShowHideInputPrompt(String sender, Boolean show)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart
            (delegate()
            {
                if (sender.ToLower() == "v")
                {
                    VisitorInputing = show;
                }
                else if (sender.ToLower() == "s")
                {
                    ServiceInputing = show;
                }
                InputPromptRefresh();
            }));
        }

        private void InputPromptRefresh()
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart
            (delegate()
            {
                // Visitor only gives M_UserTyping1, agent only gives M_UserTyping2, and both give
                // M_UserTyping3. The chosen text is inserted into M_UserTypingMessage. When
                // neither side is typing, the prompt is hidden but keeps its layout space.
                if (VisitorInputing == true || ServiceInputing == true)
                {
                    String str = "";
                    if (VisitorInputing == true && ServiceInputing == false)
                    {
                        str = monitorMainGrid.GetDynamicString("M_UserTyping1");
                    }

                    if (VisitorInputing == false && ServiceInputing == true)
                    {
                        str = monitorMainGrid.GetDynamicString("M_UserTyping2");
                    }

                    if (VisitorInputing == true && ServiceInputing == true)
                    {
                        str = monitorMainGrid.GetDynamicString("M_UserTyping3");
                    }
                    promptMessageLabel.Content = String.Format(monitorMainGrid.GetDynamicString("M_UserTypingMessage"), str);
                    promptMessage.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    promptMessageLabel.Content = "";
                    promptMessage.Visibility = System.Windows.Visibility.Hidden;
                }
            }));
        }

        /// <summary>
        /// Handles only the three transfer types tested below; any other TransferType writes
        /// nothing.
        /// </summary>
        public void ProcessTransfer(TransferEventArgs e)
        {
            if (e.TransferType == "SendTransfer")
            {
                // For a sent transfer, the format receives the role name, e.UserName, the role
                // name and e.TargetUserName, in that order.
                WriteSystemMessage(Colors.Red,
                                    String.Format(monitorMainGrid.GetDynamicString("M_TransferToSB"),monitorMainGrid.GetDynamicString("Role_Service"), e.UserName, monitorMainGrid.GetDynamicString("Role_Service"),e.TargetUserName),
                                    LCUser.curWinSystemDateTime);
            }
            else if (e.TransferType == "AcceptTransfer")
            {
                // For an accepted transfer, the names go in the opposite order to a sent transfer:
                // TargetUserName comes first, then UserName.
                WriteSystemMessage(Colors.Red,
                                    String.Format(monitorMainGrid.GetDynamicString("M_AcceptTransferFromSB"), monitorMainGrid.GetDynamicString("Role_Service"), e.TargetUserName, monitorMainGrid.GetDynamicString("Role_Service"),e.UserName),
                                    LCUser.curWinSystemDateTime);

                // The carriage return is prepended to the format string itself, before the name is
                // inserted.
                String message = String.Format("\r"+monitorMainGrid.GetDynamicString("M_ChatTransferLink"),e.TargetUserName);
                    WriteLink(message, e.NewChatSessionId);

                // Once the link to the new session is written, this session is ended through the
                // grid using ChatStatus.End and the reason "AcceptTransfer".
                ChatSessionEventArgs transferMessage = new ChatSessionEventArgs(e.ChatSessionId,
                                                    e.AutoUserId,
                                                    e.VisitorId,
                                                    ChatStatus.End,
                                                    "AcceptTransfer");
                monitorMainGrid.ProcessChatEnd(transferMessage);
            }
            else if (e.TransferType == "RejectTransfer")
            {
                if (e.IsTimeOut)
                {
                    // Goes through ProcessSystemMessage. If the combined text has no '|', that
                    // method drops the text's first character before writing it.
                    ProcessSystemMessage("",
                                        MessageType.SystemOperation +
                                        String.Format(monitorMainGrid.GetDynamicString("M_RejectTransferTimeout"), monitorMainGrid.GetDynamicString("Role_Service"), e.TargetUserName, monitorMainGrid.GetDynamicString("Role_Service"), e.UserName),
                                        LCUser.curWinSystemDateTime);
                }
                else
                {
                    ProcessSystemMessage("",
                                        MessageType.SystemOperation +
                                        String.Format(monitorMainGrid.GetDynamicString("M_RejectTransferFromSB"), monitorMainGrid.GetDynamicString("Role_Service"), e.TargetUserName, monitorMainGrid.GetDynamicString("Role_Service"), e.UserName),
                                        LCUser.curWinSystemDateTime);
                }
            }
        }

        public void BreakChat(ChatSessionEventArgs e)
        {
            // e.Sender is a one-letter role code that GetUserType maps; for example, "m" gives the
            // Role_Monitor string.
            WriteSystemMessage(Colors.Red, String.Format(monitorMainGrid.GetDynamicString("M_ChatEndByMonitorBreak"), GetUserType(e.Sender),e.LogName), LCUser.curWinSystemDateTime);
            EndChat();
        }

        public void VisitorEndChat(ChatSessionEventArgs e)
        {
            WriteSystemMessage(Colors.Red, monitorMainGrid.GetDynamicString("M_ChatEndByVisitorExit"), LCUser.curWinSystemDateTime);
            EndChat();
        }

        public void TransferEndChat(ChatSessionEventArgs e)
        {
            // Ends the session without writing any log line.
            EndChat();
        }

        public void AddToBlacklist(ChatSessionEventArgs e)
        {
            // Here e.Sender is a full role name such as "ServiceUser", mapped by
            // GetSenderByFullName rather than by the single-letter GetUserType.
            WriteSystemMessage(Colors.Red,
                                String.Format(monitorMainGrid.GetDynamicString("M_ChatEndByAddBlacklist"), GetSenderByFullName(e.Sender), LCUser.GetLanguageStringForRead(e.LogName)),
                                LCUser.curWinSystemDateTime);
            EndChat();
        }

        /// <summary>
        /// Unrecognised names give the Role_Unkown string. Any exception, such as a missing
        /// monitorMainGrid, makes the method return an empty string.
        /// </summary>
        String GetSenderByFullName(String name)
        {
            try
            {
                String sender = "";
                switch (name)
                {
                    case "ServiceUser":
                        sender = monitorMainGrid.GetDynamicString("Role_Service");
                        break;
                    case "Administrator":
                        sender = monitorMainGrid.GetDynamicString("Role_Administrator");
                        break;
                    case "MonitorUser":
                        sender = monitorMainGrid.GetDynamicString("Role_Monitor");
                        break;
                    case "Visitor":
                        sender = monitorMainGrid.GetDynamicString("Role_Visitor");
                        break;
                    default:
                        sender = monitorMainGrid.GetDynamicString("Role_Unkown");
                        break;
                }
                return sender;
            }
            catch
            {
                return "";
            }
        }

        public void ServiceDisableEndChat()
        {
            WriteSystemMessage(Colors.Red, monitorMainGrid.GetDynamicString("M_ChatEndByServiceDisabled"), LCUser.curWinSystemDateTime);
            EndChat();
        }

        public void ServiceLogoutEndChat()
        {
            WriteSystemMessage(Colors.Red, monitorMainGrid.GetDynamicString("M_ChatEndByServiceExit2"), LCUser.curWinSystemDateTime);
            EndChat();
        }

        /// <summary>
        /// Both receive paths stamp the message with LCUser.curWinSystemDateTime, the local receive
        /// time. The visitor path always uses the sender code "v", whatever the event says.
        /// </summary>
        public void ReceiveUserMessage(UserMessageEventArgs e)
        {
            ProcessMessage(e.Sender, e.Message, LCUser.curWinSystemDateTime, e.Color, e.Size);
        }

        public void ReceiveVisitorMessage(UserMessageEventArgs e)
        {
            ProcessMessage("v", e.Message, LCUser.curWinSystemDateTime, e.Color, e.Size);
        }
        #endregion

        #region Methods

        public void AddToBlacklist()
        {
            // The same formatted text is used as both the dialog title and its body.
            TaskDialogResult dr = monitorMainGrid.ShowConfirmBox(this.monitorMainGrid.monitorMainWindow,
                                                            String.Format(monitorMainGrid.GetDynamicString("AddVisitorToBlacklistComfirmText"), VisitorNameDisp),
                                                            String.Format(monitorMainGrid.GetDynamicString("AddVisitorToBlacklistComfirmText"), VisitorNameDisp),
                                                            TaskDialogIcon.Warning,
                                                            TaskDialogButton.OKCancel);
            if (dr == TaskDialogResult.OK)
            {
                LCUser.Send(MessageClass.Get_AddBlacklistMessage(LCUser.CompanyId, LCUser.AutoUserId, VisitorId, ChatSessionId));
            }
        }

        /// <summary>
        /// An id of zero or less is the local monitor's own request: confirm, then ask the grid to
        /// break the chat. A positive id writes a red "ended by monitor" line with username and
        /// userid and ends the chat locally, with no confirmation or request.
        /// </summary>
        public void BreakChat(Int32 autouserid, String userid, String username)
        {
            if (autouserid <= 0)
            {
                Window ownerWindow = monitorMainGrid.monitorMainWindow;
                if (monitorMainGrid.ShowConfirmBox(ownerWindow, monitorMainGrid.GetDynamicString("M_BreakChatConfirmTitle"), monitorMainGrid.GetDynamicString("M_BreakChatConfirm"), TaskDialogIcon.Warning, TaskDialogButton.OKCancel) == TaskDialogResult.OK)
                {
                    monitorMainGrid.LC_SendBreakChat(ChatSessionId);
                }
            }
            else
            {
                WriteSystemMessage(Colors.Red, String.Format(monitorMainGrid.GetDynamicString("M_ChatEndByMonitorWithName"), username, userid), LCUser.curWinSystemDateTime);
                EndChat();
            }
        }

        /// <summary>
        /// Can be called repeatedly without effect beyond the first call. It disables the input
        /// controls and clears both typing flags through the queued prompt path.
        /// </summary>
        private void EndChat()
        {
            this.IsChatEnded = true;
            Btn_MonitorConversation.IsEnabled = false;
            Btn_BreakChat.IsEnabled = false;
            Rtb_ChatEdit.IsEnabled = false;
            Btn_Send.IsEnabled = false;
            ShowHideInputPrompt("s", false);
            ShowHideInputPrompt("v", false);
        }

        private void BindChatLogs()
        {
            // With no log, an ended session shows a "history cleared" warning and asks Monitoring
            // to remove the chat. A live session just returns, leaving the log empty.
            if (ChatLogs == null)
            {
                if (this.IsChatEnded)
                {
                    monitorMainGrid.ShowAlertBox(GetDynamicString("M_History_Clear"),
                                                        GetDynamicString("M_History_Clear_Desc"),
                                                        AlertType.Warn);
                    //clear
                    monitorMainGrid.Monitoring.RemoveChat(ChatSessionId);
                }
                return;
            }

            foreach (DataRow dr in ChatLogs.Tables[0].Rows)
            {
                String content = dr["Content"].ToString();
                DateTime dt = Convert.ToDateTime(dr["SendTime"]);
                // The three line-break spellings are replaced separately and only in exactly these
                // lower-case forms; for example, "a<br/>b" becomes "a\r\nb".
                content = content.Replace("<br/>", "\r\n");
                content = content.Replace("<br />", "\r\n");
                content = content.Replace("<br>", "\r\n");
                // The Sender column holds a character code that is turned into a lower-case
                // letter; for example, 86 gives 'V' and then "v" (visitor), and 83 gives "s"
                // (service).
                ProcessMessage(Convert.ToChar(Convert.ToInt32(dr["Sender"])).ToString().ToLower(),
                                                                                        content,
                                                                                        dt,
                                                                                        "Gray",
                                                                                        12);
            }
        }

        /// <summary>
        /// Maps the one-letter codes m, s, v, a and r, without regard to case, to localized role
        /// names. Any other code gives Role_Unkown. s must not be null.
        /// </summary>
        private String GetUserType(String s)
        {
            switch (s.ToLower())
            {
                case "m":
                    return monitorMainGrid.GetDynamicString("Role_Monitor");
                case "s":
                    return monitorMainGrid.GetDynamicString("Role_Service");
                case "v":
                    return monitorMainGrid.GetDynamicString("Role_Visitor");
                case "a":
                    return monitorMainGrid.GetDynamicString("Role_Administrator");
                case "r":
                    return monitorMainGrid.GetDynamicString("Role_Robot");
                default:
                    return monitorMainGrid.GetDynamicString("Role_Unkown");
            }
        }


        /// <summary>
        /// The first character of content selects the kind of message and the rest is the payload.
        /// For example, "0Hello" from "v" writes a visitor title and "Hello" and hides the visitor
        /// typing prompt. content must hold at least one character, because content[0] is read
        /// unconditionally.
        /// </summary>
        public void ProcessMessage(String sender,String content,DateTime sendTime,String color,Int32 size)
        {
            String first = content[0].ToString();
            String senderName = GetUserType(sender);
            switch (first)
            {
                case "0": //Chat
                    {
                        WriteChatLogMessage(color, size, sender, senderName, content.Substring(1), sendTime);
                        ShowHideInputPrompt(sender, false);
                    }
                    break;
                case "1": //Typing
                    {
                        // A typing notice only sets the prompt for that sender; nothing is written
                        // to the log.
                        ShowHideInputPrompt(sender, true);
                    }
                    break;
                case "2": //Nudge
                    {
                        WriteSystemMessage(Colors.Gray, String.Format(monitorMainGrid.GetDynamicString("M_SendNudgeWithName"), senderName), sendTime);
                    }
                    break;
                case "3": //SystemConversation
                    {
                        WriteSystemMessage(Colors.Red, content.Substring(1), sendTime);
                    }
                    break;
                case "5": //Abort
                    {
                        ShowHideInputPrompt(sender, false);
                    }
                    break;
                // The file payload is "id/name", split at the first '/' only, so the name keeps
                // any later slashes. For example, "123/docs/a.pdf" gives id "123" and name
                // "docs/a.pdf". A payload without '/' gives an empty name.
                case "F": //SendFile
                    {
                        String message = content.Substring(1);
                        String id = "";
                        String name = "";
                        if (message.Contains("/"))
                        {
                            try
                            {
                                String[] ms = message.Split(new char[] { '/' }, 2);
                                id = ms[0];
                                name = ms[1];
                            }
                            catch
                            {
                                id = message;
                                name = "";
                            }
                        }
                        else
                        {
                            id = message;
                            name = "";
                        }
                        String url = LCUser.WebRoot;
                        // Adds a trailing slash if missing, so WebRoot "X" produces
                        // "X/GetFile.aspx?..." instead of joining the page name directly onto X.
                        if (!url.EndsWith("/"))
                        {
                            url = url + "/";
                        }
                        // Both values are escaped with Uri.EscapeDataString, so "docs/a.pdf"
                        // becomes "docs%2Fa.pdf" and cannot break the query string.
                        url = url + "GetFile.aspx?FileId=" + Uri.EscapeDataString(id) + "&FileName=" + Uri.EscapeDataString(name);

                        // The URL serves as both the visible link text and the navigation target;
                        // the leading text carries the long-format send time.
                        WriteFileLink
                            (
                            String.Format(monitorMainGrid.GetDynamicString("M_SendFileAndLink"),sendTime.ToString(monitorMainGrid.GetDynamicString("M_DateTimeFormat_Long"))),
                            url,
                            url);

                    }
                    break;
                case "9": //ServiceOperation
                    {
                        ProcessSystemMessage(senderName, content.Substring(1), sendTime);
                    }
                    break;
                // Unknown type characters write the rest of the text in red, but only when there
                // is something after the type character.
                default:
                    {
                        if (content.Length > 1)
                        {
                            WriteSystemMessage(Colors.Red, content.Substring(1), sendTime);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// The title and body are written inside one dispatcher callback so they stay adjacent in
        /// the log. "s" and any unrecognised sender code get the service title colour.
        /// </summary>
        public void WriteChatLogMessage(String fontcolor, Int32 fontsize, String sender, String senderName, String str, DateTime sendTime)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new ThreadStart(
                delegate()
                {
                    switch (sender.ToLower())
                    {
                        case "s":
                            {
                                WriteServiceTitle(ChatLogBox, senderName, sendTime);
                                WriteChatContent(str);
                            }
                            break;
                        case "m":
                            {
                                WriteMonitorTitle(ChatLogBox, senderName, sendTime);
                                WriteChatContent(str);
                            }
                            break;
                        case "v":
                            {
                                WriteVisitorTitle(ChatLogBox, senderName, sendTime);
                                WriteChatContent(str);
                            }
                            break;
                        // Robot replies are converted from XAML to an HTML string, then every tag
                        // is stripped and doubled newlines are collapsed. If the conversion
                        // throws, the original text is shown unchanged.
                        case "r":
                            {
                                WriteServiceTitle(ChatLogBox, senderName, sendTime);
                                String txt = str;
                                try
                                {
                                    txt = HtmlFromXamlConverter.ConvertXamlToString("<div>" + str + "</div>");
                                    txt = Regex.Replace(txt, @"<[^>]+>", "", RegexOptions.IgnoreCase);
                                    txt = txt.Replace("\n\n", "\n");
                                }
                                catch
                                {
                                }
                                WriteChatContent(txt);
                            }
                            break;
                        default:
                            {
                                WriteServiceTitle(ChatLogBox, senderName, sendTime);
                                WriteChatContent(str);
                            }
                            break;
                    }
                }));
        }

        private void WriteSystemMessage(System.Windows.Media.Color color, String str, DateTime sendTime)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new ThreadStart(
                delegate()
                {
                    // An empty string writes nothing. This is what happens when
                    // ProcessSystemMessage meets an unknown operation and leaves its text empty.
                    if (str.Length > 0)
                    {
                        ChatLogBox.m_RTB.AppendText(str + " [" + sendTime.ToString(monitorMainGrid.GetDynamicString("M_DateTimeFormat_Long")) + "]");
                        // AppendText adds to the document's last paragraph, so the whole last
                        // block is recoloured. The blank lines are appended afterwards so that
                        // LastBlock still refers to the block that holds the message.
                        ChatLogBox.m_RTB.Document.Blocks.LastBlock.Foreground = new SolidColorBrush(color);
                        ChatLogBox.m_RTB.AppendText("\r\n\r\n");
                        ChatLogBox.m_RTB.ScrollToEnd();
                    }
                }));
        }

        private void WriteLink(String str, Guid newChatId)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new ThreadStart(
                delegate()
                {
                    try
                    {
                        Paragraph p = new Paragraph();
                        Hyperlink h = new Hyperlink(new Run(str));
                        // The Tag carries the new session id. The click handler reads the Tag, not
                        // NavigateUri.
                        h.NavigateUri = new Uri("http://livechat.example/?" + newChatId.ToString());
                        h.Tag = newChatId;
                        h.MouseLeftButtonDown += new MouseButtonEventHandler(textLink_MouseLeftButtonDown);
                        h.Cursor = Cursors.Hand;
                        h.Foreground = new SolidColorBrush(Colors.Blue);
                        p.Inlines.Add(h);
                        ChatLogBox.m_RTB.Document.Blocks.Add(p);
                        ChatLogBox.m_RTB.AppendText("\r\n\r\n");
                        ChatLogBox.m_RTB.ScrollToEnd();
                    }
                    catch (Exception exp)
                    {
                        // Any failure while building the link is reported through the grid's error
                        // alert instead of being thrown out of the dispatcher callback.
                        monitorMainGrid.ShowAlertBox("LCMonitorMonitorZone", "WriteLink", monitorMainGrid.GetDynamicString("ExceptionTitle_Default"), monitorMainGrid.GetDynamicString("ExceptionDescription_Default"), exp, AlertType.Error);
                    }
                }));
        }

        private void WriteFileLink(String text, String linkText, String url)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart
            (delegate()
            {
                try
                {
                    Paragraph p = new Paragraph();
                    // The optional leading text is a plain blue run placed before the hyperlink in
                    // the same paragraph.
                    if (!String.IsNullOrEmpty(text))
                    {
                        Run r = new Run(text);
                        r.Foreground = new SolidColorBrush(Colors.Blue);
                        p.Inlines.Add(r);
                    }
                    Hyperlink h = new Hyperlink(new Run(linkText));
                    // The Uri constructor throws for a string that is not an absolute URI. In that
                    // case the catch below shows the alert and nothing is added to the log.
                    h.NavigateUri = new Uri(url);
                    h.MouseLeftButtonDown += new MouseButtonEventHandler(fileTextLink_MouseLeftButtonDown);
                    h.Cursor = Cursors.Hand;
                    h.Foreground = new SolidColorBrush(Colors.Blue);
                    p.Inlines.Add(h);
                    ChatLogBox.m_RTB.Document.Blocks.Add(p);
                    ChatLogBox.m_RTB.AppendText("\r\n\r\n");
                    ChatLogBox.m_RTB.ScrollToEnd();
                }
                catch (Exception exp)
                {
                    monitorMainGrid.ShowAlertBox("LCMonitorMonitorZone", "WriteFileLink", monitorMainGrid.GetDynamicString("ExceptionTitle_Default"), monitorMainGrid.GetDynamicString("ExceptionDescription_Default"), exp, AlertType.Error);
                }
            }));
        }

        /// <summary>
        /// Clicking a file link opens its NavigateUri externally through OpenLink.
        /// </summary>
        private void fileTextLink_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Hyperlink hyperlink = sender as Hyperlink;
            if (hyperlink != null)
            {
                OpenLink(hyperlink.NavigateUri.ToString());
            }
        }

        private void OpenLink(String url)
        {
            try
            {
                // The URL is passed as one quoted argument to an external browser process.
                // Embedded double quotes become %22 so the argument cannot be split; for example,
                // a"b is passed as "a%22b".
                System.Diagnostics.Process.Start("Iexplore.exe", "\"" + url.Replace("\"", "%22") + "\"");
            }
            catch (Exception exp)
            {
                // A failed launch shows only the exception message in a plain message box.
                System.Windows.MessageBox.Show(exp.Message);
            }
        }

        private void textLink_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Hyperlink hyperlink = sender as Hyperlink;
            if (hyperlink != null)
            {
                // Links without a Tag do nothing. Otherwise the Tag's text is parsed back into a
                // Guid and the grid opens monitoring of that session through TV_AllService.
                if (hyperlink.Tag != null)
                {
                    Guid newChatSessionId = new Guid(hyperlink.Tag.ToString());
                    monitorMainGrid.MonitorChat(monitorMainGrid.Monitoring.TV_AllService, newChatSessionId);
                }
            }
        }

        private void ProcessSystemMessage(String sender, String str, DateTime sendTime)
        {
            if (str.Length > 0)
            {
                // Piped text is split on '|': index 1 is the operation, index 3 the target log
                // name, and index 4 an extra name used by the transfer cases. Any piped text needs
                // at least four fields, and the transfer cases need five. For example,
                // "x|BreakChat|y|agent1" writes M_ChatEndByMonitorBreak with sender and "agent1".
                if (str.IndexOf('|') > -1)
                {
                    String[] strArray = str.Split(new Char[] { '|' });
                    String operationType = strArray[1];
                    String toUserLogName = strArray[3];
                    String invokeUserLogName = "";
                    String targetUserName = "";
                    String targetUserLogName = "";
                    String s = "";
                    switch (operationType)
                    {
                        case "AddToBlackList":
                            s = String.Format(monitorMainGrid.GetDynamicString("M_ChatEndByAddBlacklist"), sender, toUserLogName);
                            break;
                        case "LogoutService":
                            s = String.Format(monitorMainGrid.GetDynamicString("M_MonitorExitService"), toUserLogName);
                            break;
                        case "DisableService":
                            s = String.Format(monitorMainGrid.GetDynamicString("M_MonitorDisableService"), sender, toUserLogName);
                            break;
                        case "BreakChat":
                            s = String.Format(monitorMainGrid.GetDynamicString("M_ChatEndByMonitorBreak"), sender, toUserLogName);
                            break;
                        case "ServiceLogout":
                            s = String.Format(monitorMainGrid.GetDynamicString("M_ChatEndByServiceExit"), toUserLogName);
                            break;
                        case "VisitorLogout":
                            s = monitorMainGrid.GetDynamicString("M_ChatEndByVisitorExit");
                            break;
                        case "RejectTransfer":
                            invokeUserLogName = strArray[4];
                            s = String.Format(monitorMainGrid.GetDynamicString("M_RejectTransferFromSB"), sender, toUserLogName, sender, invokeUserLogName);
                            break;
                        case "AcceptTransfer":
                            targetUserLogName = strArray[4];
                            // For AcceptTransfer, index 3 is read as the display name and index 4
                            // as the log name, which go into the format in the order log name,
                            // then name.
                            targetUserName = strArray[3];
                            s = String.Format(monitorMainGrid.GetDynamicString("M_AcceptTransferFromSB"), sender, targetUserLogName, sender, targetUserName);
                            break;
                        case "TransferChat":
                            invokeUserLogName = strArray[4];
                            s = String.Format(monitorMainGrid.GetDynamicString("M_TransferToSB"), sender, toUserLogName, sender, invokeUserLogName);
                            break;
                    }
                    // An operation not listed above leaves s empty, and WriteSystemMessage then
                    // writes nothing.
                    WriteSystemMessage(Colors.Red, s, sendTime);
                }
                else
                {
                    // Text without '|' loses its first character before being written; for
                    // example, "xDone" is written as "Done".
                    WriteSystemMessage(Colors.Red, str.Substring(1), sendTime);
                }
            }
        }

        private void WriteChatContent(String str)
        {
            // Content containing the RTF header is skipped entirely: nothing is appended, not even
            // the separator.
            if (str.IndexOf(@"{\rtf1\ansi\ansicpg") < 0)
            {
                str = MessageConverter.TransferMessageForRTB(str);

                // Order matters. Real <br> variants and &nbsp; become newlines first, and only
                // then are the escaped placeholders turned back into tags. This means only tags
                // that arrived as placeholders reach the HTML-to-XAML converter.
                str = TranslateHTMLTag(str);
                str = RestoreInputHTMLTag(str);

                // At most one trailing <br> and one trailing <br/> are trimmed, compared without
                // regard to case.
                if(str.EndsWith("<br>", StringComparison.CurrentCultureIgnoreCase))
                {
                    str = str.Remove(str.Length - 4);
                }

                if(str.EndsWith("<br/>", StringComparison.CurrentCultureIgnoreCase))
                {
                    str = str.Remove(str.Length - 5);
                }

                str = str.Replace("&nbsp;", " ");

                // Text beginning with this exact prefix, leading space included, is replaced
                // completely by the localized Message_Knowledges_More text.
                if(str.StartsWith(" KeyWord like /%"))
                {
                    str = monitorMainGrid.GetDynamicString("Message_Knowledges_More");
                }

                // Every ampersand is escaped, then the doubled entities for < and > are undone.
                // For example, "a & b &lt;" becomes "a &amp; b &lt;" before conversion.
                str = str.Replace("&", "&amp;");
                str = str.Replace("&amp;lt;", "&lt;");
                str = str.Replace("&amp;gt;", "&gt;");

                FlowDocument flowDocument = HtmlToXamlConverter.ConvertHtmlToXaml(str);
                // The converted blocks are copied into an array first, so the loop works on a
                // fixed snapshot instead of the live collection while blocks move into the log.
                Block[] _blockArray = new Block[flowDocument.Blocks.Count];
                flowDocument.Blocks.CopyTo(_blockArray, 0);


                // A trailing newline paragraph separates this message from the next entry.
                Run r = new Run("\n");
                Paragraph nreParagraph = new Paragraph(r);

                foreach (Block myblock in _blockArray)
                {
                    myblock.Foreground = new SolidColorBrush(VisitorChatColor);
                    ChatLogBox.m_RTB.Document.Blocks.Add(myblock);
                }
                ChatLogBox.m_RTB.Document.Blocks.Add(nreParagraph);
                ChatLogBox.m_RTB.ScrollToEnd();
            }
        }

        private void WriteMonitorTitle(RichEditor box, String sender, DateTime dt)
        {
            WriteTitle(box, sender, dt, MonitorTitleColor);
        }

        private void WriteServiceTitle(RichEditor box, String sender, DateTime dt)
        {
            WriteTitle(box, sender, dt, ServiceTitleColor);
        }

        private void WriteVisitorTitle(RichEditor box, String sender, DateTime dt)
        {
            WriteTitle(box, sender, dt, VisitorTitleColor);
        }

        private void WriteTitle(RichEditor box, String sender, DateTime dt, System.Windows.Media.Color color)
        {
            // The header reads "name [time]" followed by the localized M_Says text. It gets the
            // same entity escaping as message bodies but no separator, so the body follows it
            // directly.
            String content = sender + " [" + dt.ToString(monitorMainGrid.GetDynamicString("M_DateTimeFormat_Long")) + "]" + monitorMainGrid.GetDynamicString("M_Says");
            String text = MessageConverter.TransferMessageForRTB(content);

            text = text.Replace("&nbsp;", " ");
            text = text.Replace("&", "&amp;");
            text = text.Replace("&amp;lt;", "&lt;");
            text = text.Replace("&amp;gt;", "&gt;");


            FlowDocument flowDocument = HtmlToXamlConverter.ConvertHtmlToXaml(text);

            Block[] _blockArray = new Block[flowDocument.Blocks.Count];
            flowDocument.Blocks.CopyTo(_blockArray, 0);
            foreach (Block myblock in _blockArray)
            {
                myblock.Foreground = new SolidColorBrush(color);
                box.m_RTB.Document.Blocks.Add(myblock);
            }
            box.m_RTB.ScrollToEnd();

        }

        /// <summary>
        /// Turns placeholder markers in input, such as "{[(br)]}", back into real markup, matching
        /// case exactly; for example, "a{[(br)]}b" becomes "a&lt;br&gt;b". The braces, brackets and
        /// parentheses are escaped in the patterns because they are regex metacharacters.
        /// </summary>
        public String RestoreInputHTMLTag(String _htmlstr)
        {
            //[(br)]与[(BR)]转换
            String brTagStr = @"\{\[\(br\)\]\}";
            String BRTagStr = @"\{\[\(BR\)\]\}";

            //[(br /)]与[(BR /)]转换
            String brTag2Str = @"\{\[\(br /\)\]\}";
            String BRTag2Str = @"\{\[\(BR /\)\]\}";

            //[(nbsp;])转换
            String nbspTagStr = @"\{\[\(nbsp;\)\]\}";

            String htmlString = _htmlstr;

            htmlString = Regex.Replace(htmlString, brTagStr, "<br>"); //[(br)]
            htmlString = Regex.Replace(htmlString, BRTagStr, "<BR>"); //[(BR)]

            htmlString = Regex.Replace(htmlString, brTag2Str, "<br />"); //[(br /)]
            htmlString = Regex.Replace(htmlString, BRTag2Str, "<BR />"); //[(BR /)]

            htmlString = Regex.Replace(htmlString, nbspTagStr, "&nbsp;"); //[(nbsp;])转换

            return htmlString;
        }

        /// <summary>
        /// Each pattern is matched literally and with exact case. &amp;nbsp; becomes a newline
        /// here, not a space; for example, "a&lt;br /&gt;b&amp;nbsp;c" becomes "a\nb\nc".
        /// </summary>
        private String TranslateHTMLTag(String _htmlstr)
        {
            //Xaml中换行为处理
            String nbspTagStr = @"&nbsp;";
            String brTagStr = @"<br>"; //将富文本框检测到的换行
            String BRTagStr = @"<BR>"; //将富文本框检测到的换行
            String brTag2Str = @"<br />"; //将富文本框检测到的换行
            String BRTag2Str = @"<BR />"; //将富文本框检测到的换行

            String htmlString = _htmlstr;
            htmlString = Regex.Replace(htmlString, nbspTagStr, "\n");
            htmlString = Regex.Replace(htmlString, brTagStr, "\n");
            htmlString = Regex.Replace(htmlString, BRTagStr, "\n");
            htmlString = Regex.Replace(htmlString, brTag2Str, "\n");
            htmlString = Regex.Replace(htmlString, BRTag2Str, "\n");
            return htmlString;
        }

        private String GetStyledImageExpression(String str)
        {
            MatchCollection matches;
            // Each matched tag is replaced with string.Replace, so every identical occurrence of
            // that tag text is rewritten in one step. The second pattern then runs over the
            // already-rewritten string.
            matches = Regex.Matches(str, RegexModel_IE, RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled);
            for (Int32 i = 0; i < matches.Count; i++)
            {
                str = str.Replace(matches[i].Groups[0].Value, "(livechatface)" + matches[i].Groups[1] + "(/livechatface)");
            }

            matches = Regex.Matches(str, RegexModel_FF, RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled);
            for (Int32 i = 0; i < matches.Count; i++)
            {
                str = str.Replace(matches[i].Groups[0].Value, "(livechatface)" + matches[i].Groups[1] + "(/livechatface)");
            }
            return str;
        }
        #endregion

        private void Btn_MonitorConversation_Checked(object sender, RoutedEventArgs e)
        {
            // Both Checked and Unchecked flip the edit row between 0 and 110 pixels instead of
            // reading IsChecked. Since the row starts collapsed, checking opens it and unchecking
            // closes it.
            if (EditRow.Height == new GridLength(0))
            {
                EditRow.Height = new GridLength(110);
            }
            else
            {
                EditRow.Height = new GridLength(0);
            }
            ChatLogBox.m_RTB.ScrollToEnd();
        }

        private void Btn_MonitorConversation_Unchecked(object sender, RoutedEventArgs e)
        {
            if (EditRow.Height == new GridLength(0))
            {
                EditRow.Height = new GridLength(110);
            }
            else
            {
                EditRow.Height = new GridLength(0);
            }
            ChatLogBox.m_RTB.ScrollToEnd();
        }

        private void MenuItem_KeyDown(object sender, KeyEventArgs e)
        {

        }

        /// <summary>
        /// True means Ctrl+Enter sends and plain Enter inserts a line break (AcceptsReturn is on).
        /// False means plain Enter sends.
        /// </summary>
        Boolean UseCTRL = true;
        private void bmi_ctrlenter_Click(object sender, RoutedEventArgs e)
        {
            // Shows this item's icon and hides the other item's icon. Both icons are assumed to be
            // Image controls.
            if ((sender as MenuItem).Icon != null)
            {
                ((sender as MenuItem).Icon as System.Windows.Controls.Image).Visibility = System.Windows.Visibility.Visible;
            }

            if (bmi_center != null)
            {
                ((bmi_center.Icon as System.Windows.Controls.Image)).Visibility = System.Windows.Visibility.Hidden;
            }

            UseCTRL = true;
            Rtb_ChatEdit.RichTextBox.AcceptsReturn = true;
            Rtb_ChatEdit.m_RTB.Focus();
        }

        private void bmi_enter_Click(object sender, RoutedEventArgs e)
        {
            if ((sender as MenuItem).Icon != null)
            {
                ((sender as MenuItem).Icon as System.Windows.Controls.Image).Visibility = System.Windows.Visibility.Visible;
            }

            if (bmi_ctrlenter != null)
            {
                ((bmi_ctrlenter.Icon as System.Windows.Controls.Image)).Visibility = System.Windows.Visibility.Hidden;
            }

            UseCTRL = false;
            Rtb_ChatEdit.RichTextBox.AcceptsReturn = false;
            Rtb_ChatEdit.m_RTB.Focus();
        }

        private void Rtb_ChatEdit_KeyDown(object sender, KeyEventArgs e)
        {
            if (UseCTRL)
            {
                // Modifiers must equal Control exactly, so Ctrl+Shift+Enter does not send.
                if (e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.Return)
                {
                    SendMessageUseCtrl_Enter();
                }
            }
            else
            {
                if (e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.Return)
                {
                    // In Enter-to-send mode, Ctrl+Enter appends a compact, empty paragraph at the
                    // end of the document (its run is removed right away) and moves the caret
                    // there. The insertion is always at the end, not at the caret.
                    Run r = new Run("\n");
                    Paragraph p = new Paragraph(r);
                    p.LineHeight = 0.5;
                    p.Margin = new Thickness(0, 0, 0, 0);
                    p.Padding = new Thickness(0, 0, 0, 0);

                    p.Inlines.Remove(p.Inlines.LastInline);

                    Rtb_ChatEdit.RichTextBox.Document.Blocks.Add(p);
                    Rtb_ChatEdit.RichTextBox.UpdateLayout();
                    Rtb_ChatEdit.RichTextBox.CaretPosition = Rtb_ChatEdit.RichTextBox.Document.Blocks.LastBlock.ContentEnd;

                    e.Handled = false;
                }
                else if (e.Key == Key.Return)
                {
                    SendMessageUseEnter();
                }
            }
        }

        private void SendMessageUseCtrl_Enter()
        {
            SendMessage();
        }

        private void SendMessageUseEnter()
        {
            SendMessage();
        }

        private void Rtb_ChatEdit_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only the first text change after a paste uses the flag. AcceptsReturn is turned off
            // again only if Enter-to-send mode is still selected.
            if (IsAcceptsReturnChangeOnPaste)
            {
                IsAcceptsReturnChangeOnPaste = false;
                if (!UseCTRL)
                {
                    Rtb_ChatEdit.RichTextBox.AcceptsReturn = false;
                }
            }
        }
    }
}
