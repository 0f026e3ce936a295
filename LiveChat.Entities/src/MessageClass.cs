/*
 * Builds every wire message of the chat protocol as one string. Each message is a command word,
 * then each value preceded by MessageSplitTag, then MessageEnd and MessageEndTag back to back.
 * Each message kind has a private static template, assembled once when the type initializes, with
 * composite-format placeholders in the value slots. A matching public static method fills that
 * template with string.Format and returns the text, keeping no other state. Several request and
 * reply pairs share one command word and differ only in how many values follow, and a few
 * operation-log templates open with two fixed pieces instead of a command word. Values are
 * inserted as given, with nothing escaped, so no value may contain the delimiter strings.
 */
namespace LiveChat.Entities
{
    using System;

    /// <summary>
    /// Every member is static and no method writes to a field, so a call only reads the templates
    /// and returns a newly built string. Instances of the class carry no data.
    /// </summary>
    public class MessageClass
    {
        /// <summary>
        /// Closes the last field of every message, and every template appends MessageEndTag
        /// straight after it, so the full terminator is these two strings joined with nothing
        /// between. Static fields initialize in textual order, so these four must stay above the
        /// templates that read them. If they were moved below, they would still be null when the
        /// templates are built, and string concatenation would silently drop them.
        /// </summary>
        public static string MessageEnd = "/MESSAGE.END/3.5.C.o.M/3.5.c.O.m/";
        /// <summary>
        /// Second half of the terminator. It is public and not readonly, so it can be reassigned at
        /// run time. The templates below have already copied the earlier value into their text, so
        /// such a change only affects code that reads this field directly.
        /// </summary>
        public static string MessageEndTag = "/MESSAGE.END.TAG/3.5.C.o.M/3.5.c.O.m/";
        /// <summary>
        /// Separator placed before each value. Splitting a finished message on it gives the command
        /// word at index 0 and the value for placeholder {n} at index n+1; the last piece also
        /// carries MessageEnd and MessageEndTag. It contains no brace characters, which matters
        /// because every template that includes it is later parsed as a composite format string.
        /// </summary>
        public static string MessageSplitTag = "/MESSAGE.SPLIT/3.5.C.o.M/";
        /// <summary>
        /// A further public marker that no template here contains. It differs from MessageSplitTag
        /// and from both end markers, so text joined with it stays inside a single field of a
        /// message.
        /// </summary>
        public static string LanguageSplitTag = "/LANG.SPLIT/35.CoM/";
        /// <summary>
        /// Index of each language among the pieces joined with LanguageSplitTag, in the order that
        /// CommonClass.AssembleLanguageString writes them.
        /// </summary>
        public static int LanguageTypeForZH_CN = 0;
        public static int LanguageTypeForZH_CHT = 1;
        public static int LanguageTypeForEN = 2;
        /// <summary>
        /// Placeholders {0} to {2} follow the command word. For example, GetSocketTest(7, 42, 3)
        /// yields SocketTest, split tag, 7, split tag, 42, split tag, 3, then the terminator, which
        /// is four pieces when split on MessageSplitTag.
        /// </summary>
        private static string _SocketTestBase = ("SocketTest" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageEnd + MessageEndTag);
        /// <summary>
        /// Reconnect carries four values. The status slot receives an enum, which string.Format
        /// writes as its member name, or as its number when the value matches no named member.
        /// </summary>
        private static string _SocketReconnectBase = ("Reconnect" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageEnd + MessageEndTag);
        /// <summary>
        /// The only template whose value is a DateTime alone. string.Format without a provider uses
        /// the current culture's general date and time pattern, so the text depends on the sender's
        /// culture, and a reader parsing it back needs a compatible culture.
        /// </summary>
        private static string _KnowledgeUpdateMessageBase = ("UpdateKnowledge" + MessageSplitTag + "{0}" + MessageEnd + MessageEndTag);
        /// <summary>
        /// JoinVisitor2 and JoinVisitor use different command words, so a reader can choose the
        /// three-value or fourteen-value layout from the first piece alone.
        /// </summary>
        private static string _VisitorLogonBase2 = ("JoinVisitor2" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageEnd + MessageEndTag);
        /// <summary>
        /// Fourteen values in the order of GetVisitorLogonMessage's parameters: company, website,
        /// visitor id, name, email, visit time, page URL, referrer, engine, keyword, IP, logon
        /// count, location and title.
        /// </summary>
        private static string _VisitorLogonBase = ("JoinVisitor" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageSplitTag + "{4}" + MessageSplitTag + "{5}" + MessageSplitTag + "{6}" + MessageSplitTag + "{7}" + MessageSplitTag + "{8}" + MessageSplitTag + "{9}" + MessageSplitTag + "{10}" + MessageSplitTag + "{11}" + MessageSplitTag + "{12}" + MessageSplitTag + "{13}" + MessageEnd + MessageEndTag);
        /// <summary>
        /// Sixteen values whose first twelve, {0} to {11}, line up with JoinVisitor. serviceid and
        /// lang take {12} and {13}, which pushes location and title to {14} and {15}. Code reading
        /// JoinVisitor positions therefore agrees with this layout only up to {11}.
        /// </summary>
        private static string _VisitorDataBase = ("VisitorData" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageSplitTag + "{4}" + MessageSplitTag + "{5}" + MessageSplitTag + "{6}" + MessageSplitTag + "{7}" + MessageSplitTag + "{8}" + MessageSplitTag + "{9}" + MessageSplitTag + "{10}" + MessageSplitTag + "{11}" + MessageSplitTag + "{12}" + MessageSplitTag + "{13}" + MessageSplitTag + "{14}" + MessageSplitTag + "{15}" + MessageEnd + MessageEndTag);
        /// <summary>
        /// Eight values. The resetsetname flag lands at {4} and is written as True or False,
        /// followed by name, email and language.
        /// </summary>
        private static string _VisitorStatusChangeBase = ("VisitorChangeStatus" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageSplitTag + "{4}" + MessageSplitTag + "{5}" + MessageSplitTag + "{6}" + MessageSplitTag + "{7}" + MessageEnd + MessageEndTag);
        /// <summary>
        /// This text is character for character the same as _ServiceEndChatBase, so an EndChat
        /// message does not show which of the two builders made it. The chat session id comes first
        /// here, not the company id.
        /// </summary>
        private static string _VisitorEndChatBase = ("EndChat" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageEnd + MessageEndTag);
        private static string _VisitorTrackBase = ("NewTrack" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageSplitTag + "{4}" + MessageSplitTag + "{5}" + MessageSplitTag + "{6}" + MessageSplitTag + "{7}" + MessageEnd + MessageEndTag);
        /// <summary>
        /// The two SendRequest templates share the command word and their first seven slots; the
        /// longer one adds language, name and email at {7} to {9}. Because the word is the same,
        /// only the number of pieces after splitting (8 against 11, counting the command) separates
        /// them.
        /// </summary>
        private static string _VisitorRequestBase = ("SendRequest" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageSplitTag + "{4}" + MessageSplitTag + "{5}" + MessageSplitTag + "{6}" + MessageEnd + MessageEndTag);
        private static string _VisitorRequestBase1 = ("SendRequest" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageSplitTag + "{4}" + MessageSplitTag + "{5}" + MessageSplitTag + "{6}" + MessageSplitTag + "{7}" + MessageSplitTag + "{8}" + MessageSplitTag + "{9}" + MessageEnd + MessageEndTag);
        /// <summary>
        /// SendRequest40 has its own word and the same first seven slots. Its language sits at {7},
        /// the same slot the ten-value SendRequest uses for language.
        /// </summary>
        private static string _VisitorRequestBase40 = ("SendRequest40" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageSplitTag + "{4}" + MessageSplitTag + "{5}" + MessageSplitTag + "{6}" + MessageSplitTag + "{7}" + MessageEnd + MessageEndTag);
        /// <summary>
        /// AcceptInvite has no group slot. serviceid sits at {3}, where the SendRequest templates
        /// carry groupid, so the two layouts cannot be read with the same field indices.
        /// </summary>
        private static string _VisitorAcceptInviteBase = ("AcceptInvite" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageSplitTag + "{4}" + MessageSplitTag + "{5}" + MessageSplitTag + "{6}" + MessageEnd + MessageEndTag);
        /// <summary>
        /// Four values: the same first four as AcceptInvite, without the session, chat id and
        /// language.
        /// </summary>
        private static string _VisitorRejectInviteBase = ("RejectInvite" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageEnd + MessageEndTag);
        /// <summary>
        /// Visitor-side SendMessage with eleven values and the message text last at {10}. The
        /// service-side _SendMessage below uses the same command word with only four values, so the
        /// piece count is what tells the two layouts apart.
        /// </summary>
        private static string _VisitorSendMessageBase = ("SendMessage" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageSplitTag + "{4}" + MessageSplitTag + "{5}" + MessageSplitTag + "{6}" + MessageSplitTag + "{7}" + MessageSplitTag + "{8}" + MessageSplitTag + "{9}" + MessageSplitTag + "{10}" + MessageEnd + MessageEndTag);
        /// <summary>
        /// LiveChatMessage and LiveChatLogoutMessage have the same three slots (IP text, company
        /// id, message text) and differ only in the command word.
        /// </summary>
        private static string _LiveChatMessageBase = ("LiveChatMessage" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageEnd + MessageEndTag);
        private static string _LiveChatLogoutMessageBase = ("LiveChatLogoutMessage" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageEnd + MessageEndTag);
        /// <summary>
        /// GetWebRoot asks with a company id and WebRoot answers with a URL. The two words differ,
        /// so request and answer are told apart by the first piece.
        /// </summary>
        private static string _UserGetWebRootBase = ("GetWebRoot" + MessageSplitTag + "{0}" + MessageEnd + MessageEndTag);
        private static string _WebRootBase = ("WebRoot" + MessageSplitTag + "{0}" + MessageEnd + MessageEndTag);
        /// <summary>
        /// SYSINFO and REDIRECT are the only all-upper-case command words here, and each carries
        /// one free-text value.
        /// </summary>
        private static string _SystemInfoBase = ("SYSINFO" + MessageSplitTag + "{0}" + MessageEnd + MessageEndTag);
        private static string _RedirectBase = ("REDIRECT" + MessageSplitTag + "{0}" + MessageEnd + MessageEndTag);
        /// <summary>
        /// The result form of LockOfflineMessage has four values, with the LockResult written by
        /// enum name at {3]. The request form _OfflineMessageLockBase uses the same word with three
        /// values.
        /// </summary>
        private static string _LockOfflineMessageResultBase = ("LockOfflineMessage" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageEnd + MessageEndTag);
        private static string _UpdateBase = ("Update" + MessageSplitTag + "{0}" + MessageEnd + MessageEndTag);
        /// <summary>
        /// The text is identical to _GetChatListBase. GetReturnChatListMessage puts a payload
        /// string in the single slot where GetChatListMessage puts a company id, so the wire text
        /// alone does not show which builder made it.
        /// </summary>
        private static string _GetReturnChatListBase = ("GetChatList" + MessageSplitTag + "{0}" + MessageEnd + MessageEndTag);
        /// <summary>
        /// The GetVisitors reply has three values: status, visitor count and payload. The request
        /// form _ServiceGetVisitorsBase has four values under the same word.
        /// </summary>
        private static string _GetVisitorsBase = ("GetVisitors" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageEnd + MessageEndTag);
        /// <summary>
        /// The slot after {0} is an empty literal, so every message from this template ends with
        /// MessageSplitTag followed directly by MessageEnd. Splitting gives three pieces, the last
        /// holding only the terminator.
        /// </summary>
        private static string _GetSpecifiedVisitorBase = ("GetSpecifiedVisitor" + MessageSplitTag + "{0}" + MessageSplitTag + "" + MessageEnd + MessageEndTag);
        /// <summary>
        /// Four values, with the free-text payload last after the session Guid.
        /// </summary>
        private static string _GetServiceChatLogsBase = ("GetServiceChatLogs" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageEnd + MessageEndTag);
        /// <summary>
        /// Six values in this order: company, user type (written by enum name), logon name, user
        /// id, visitor id and session id. The two operation-log templates below carry the same six
        /// values after their two fixed pieces.
        /// </summary>
        private static string _AddToBlackListBase = ("AddToBlackList" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageSplitTag + "{4}" + MessageSplitTag + "{5}" + MessageEnd + MessageEndTag);
        /// <summary>
        /// Has no command word. The first piece is the string form of
        /// OperationLogType.AddToBlackList and the second that of MessageType.SystemOperation, both
        /// taken once when the type initializes. The placeholders therefore sit at split indices 2
        /// to 7 rather than 1 to 6.
        /// </summary>
        private static string _ChatlogAddToBlackListBase = (OperationLogType.AddToBlackList + MessageSplitTag + MessageType.SystemOperation + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageSplitTag + "{4}" + MessageSplitTag + "{5}" + MessageEnd + MessageEndTag);
        /// <summary>
        /// The visitor form has the same two fixed pieces in reverse order, with
        /// MessageType.SystemOperation first, so the opening piece tells which form a message is.
        /// </summary>
        private static string _ChatlogAddToBlackListBase_VisitorMes = (MessageType.SystemOperation + MessageSplitTag + OperationLogType.AddToBlackList + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageSplitTag + "{4}" + MessageSplitTag + "{5}" + MessageEnd + MessageEndTag);
        /// <summary>
        /// A transfer has only the visitor form: the two fixed pieces, then the new agent's logon
        /// name as the single value.
        /// </summary>
        private static string _TransferChatBase_VisitorMes = (MessageType.SystemOperation + MessageSplitTag + OperationLogType.TransferChat + MessageSplitTag + "{0}" + MessageEnd + MessageEndTag);
        /// <summary>
        /// The disable and logout operation logs follow the same two-piece prefix pattern as the
        /// blacklist ones. They carry five values ending with the target user id instead of the
        /// visitor and session ids.
        /// </summary>
        private static string _DisableUserBase = (OperationLogType.DisableService + MessageSplitTag + MessageType.SystemOperation + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageSplitTag + "{4}" + MessageEnd + MessageEndTag);
        private static string _DisableUserBase_VisitorMes = (MessageType.SystemOperation + MessageSplitTag + OperationLogType.DisableService + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageSplitTag + "{4}" + MessageEnd + MessageEndTag);
        private static string _ExitUserBase = (OperationLogType.LogoutService + MessageSplitTag + MessageType.SystemOperation + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageSplitTag + "{4}" + MessageEnd + MessageEndTag);
        private static string _ExitUserBase_VisitorMes = (MessageType.SystemOperation + MessageSplitTag + OperationLogType.LogoutService + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageSplitTag + "{4}" + MessageEnd + MessageEndTag);
        /// <summary>
        /// Nine values: company, acting user, old session, target user, visitor, new session, old
        /// and new logon names, and target group. The text is identical to
        /// _ServiceSendTransferBase, whose builder fills the two name slots with a display string
        /// and a chat id instead.
        /// </summary>
        private static string _ServiceTransferChatBase = ("SendTransfer" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageSplitTag + "{4}" + MessageSplitTag + "{5}" + MessageSplitTag + "{6}" + MessageSplitTag + "{7}" + MessageSplitTag + "{8}" + MessageEnd + MessageEndTag);
        /// <summary>
        /// This AcceptTransfer has nine slots ending with the group. _ServiceAcceptTransferBase
        /// uses the same word with eight, so the piece count separates them.
        /// </summary>
        private static string _ServiceAcceptTransferChatBase = ("AcceptTransfer" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageSplitTag + "{4}" + MessageSplitTag + "{5}" + MessageSplitTag + "{6}" + MessageSplitTag + "{7}" + MessageSplitTag + "{8}" + MessageEnd + MessageEndTag);
        /// <summary>
        /// This RejectTransfer ends with the timeout flag at {8}, after both logon names. The
        /// shorter _ServiceRejectTransferBase places its flag at {6}.
        /// </summary>
        private static string _ServiceRejectTransferChatBase = ("RejectTransfer" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageSplitTag + "{4}" + MessageSplitTag + "{5}" + MessageSplitTag + "{6}" + MessageSplitTag + "{7}" + MessageSplitTag + "{8}" + MessageEnd + MessageEndTag);
        /// <summary>
        /// UserChat carries eight values: the group flag at {3}, the user info text at {4}, the
        /// system flag at {5} and the receiver id at {6}, all ahead of the content at {7}.
        /// </summary>
        private static string _UserChatAllInOneBase = ("UserChat" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageSplitTag + "{4}" + MessageSplitTag + "{5}" + MessageSplitTag + "{6}" + MessageSplitTag + "{7}" + MessageEnd + MessageEndTag);
        /// <summary>
        /// GetCompanySetting with one value. _SYNCGetCompanySetting reuses the word with both a
        /// company id and a user id.
        /// </summary>
        private static string _GetCompanyAllSettingBase = ("GetCompanySetting" + MessageSplitTag + "{0}" + MessageEnd + MessageEndTag);
        /// <summary>
        /// Logon carries, in order: company, user name text, password, the invisible flag as True
        /// or False, and a version string.
        /// </summary>
        private static string _LogonBase = ("Logon" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageSplitTag + "{4}" + MessageEnd + MessageEndTag);
        /// <summary>
        /// Connected and ServiceConnected have the same four slots (user type, logon result,
        /// language, XML); only the word differs.
        /// </summary>
        private static string _LogonResultBase = ("Connected" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageEnd + MessageEndTag);
        private static string _LogonResultBase2 = ("ServiceConnected" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageEnd + MessageEndTag);
        private static string _ChangeLanguageBase = ("ChangeLanguage" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageEnd + MessageEndTag);
        private static string _ChangePasswordBase = ("ChangePassword" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageSplitTag + "{4}" + MessageEnd + MessageEndTag);
        /// <summary>
        /// Logout and ServiceLogout both take a company id and a user id and differ only in the
        /// word.
        /// </summary>
        private static string _LogoutBase = ("Logout" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageEnd + MessageEndTag);
        private static string _ServiceLogoutBase = ("ServiceLogout" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageEnd + MessageEndTag);
        private static string _SendBlackListBase = ("SendBlacklist" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageEnd + MessageEndTag);
        private static string _SYNCGetCompanySetting = ("GetCompanySetting" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageEnd + MessageEndTag);
        /// <summary>
        /// Identical to _GetPageSettingMessBase, so GetPageSettingSYNC and GetPageSettingMessage
        /// produce the same output for the same ids.
        /// </summary>
        private static string _SYNCGetPageSetting = ("GetPageSetting" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageEnd + MessageEndTag);
        private static string _GetChatLogs = ("GetChatLogs" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageEnd + MessageEndTag);
        /// <summary>
        /// This four-value AddToBlacklist differs from the six-value AddToBlackList above only in
        /// the letter case of one character in the word.
        /// </summary>
        private static string _AddToBalcklistBase = ("AddToBlacklist" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageEnd + MessageEndTag);
        private static string _ResetPasswordBase = ("ResetPassword" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageEnd + MessageEndTag);
        private static string _ResetPasswordResultBase = ("ResetPasswordResult" + MessageSplitTag + "{0}" + MessageEnd + MessageEndTag);
        private static string _TransferFromChatLogs = ("OldChatLogs" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageEnd + MessageEndTag);
        private static string _UserStatusChangeBase = ("UserChangeStatus" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageEnd + MessageEndTag);
        private static string _UnreplyOfflineMsgBase = ("UnreplyOfflineMessageCount" + MessageSplitTag + "{0}" + MessageEnd + MessageEndTag);
        /// <summary>
        /// Chat and MonitorChat share a seven-slot layout: company, sender, session, auto-reply
        /// flag, font colour, font size, text. For MonitorChat, its builder always fills the flag
        /// slot with False.
        /// </summary>
        private static string _ServiceChatBase = ("Chat" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageSplitTag + "{4}" + MessageSplitTag + "{5}" + MessageSplitTag + "{6}" + MessageEnd + MessageEndTag);
        private static string _MonitorChatBase = ("MonitorChat" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageSplitTag + "{4}" + MessageSplitTag + "{5}" + MessageSplitTag + "{6}" + MessageEnd + MessageEndTag);
        private static string _SeriveInputPromptingBase = ("InputPrompting" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageEnd + MessageEndTag);
        /// <summary>
        /// StartChat has three values here. _Monitor_ServiceStartChatBase uses the same word and
        /// adds an XML payload at {3}.
        /// </summary>
        private static string _ServiceStartChatBase = ("StartChat" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageEnd + MessageEndTag);
        private static string _Monitor_ServiceStartChatBase = ("StartChat" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageEnd + MessageEndTag);
        private static string _ServiceEndChatBase = ("EndChat" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageEnd + MessageEndTag);
        /// <summary>
        /// The request form of GetVisitors: company, user, page size and page number.
        /// </summary>
        private static string _ServiceGetVisitorsBase = ("GetVisitors" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageEnd + MessageEndTag);
        /// <summary>
        /// ReturnVisitors and ReturnVisitorData share a four-slot layout: success flag, count,
        /// current page, XML.
        /// </summary>
        private static string _ReturnServiceGetVListBase = ("ReturnVisitors" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageEnd + MessageEndTag);
        private static string _ReturnServiceGetVListBase2 = ("ReturnVisitorData" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageEnd + MessageEndTag);
        /// <summary>
        /// Two values, then the same trailing empty slot as _GetSpecifiedVisitorBase, giving four
        /// pieces when split.
        /// </summary>
        private static string _ServiceGetSpecifiedVisitorBase = ("GetSpecifiedVisitor" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "" + MessageEnd + MessageEndTag);
        private static string _SetStatusBase = ("SetStatus" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageEnd + MessageEndTag);
        private static string _SendInviteBase = ("SendInvite" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageEnd + MessageEndTag);
        private static string _AcceptRequestBase = ("AcceptRequest" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageEnd + MessageEndTag);
        /// <summary>
        /// Service-side SendMessage: four values with the message text last.
        /// </summary>
        private static string _SendMessage = ("SendMessage" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageEnd + MessageEndTag);
        private static string _ServiceSendTransferBase = ("SendTransfer" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageSplitTag + "{4}" + MessageSplitTag + "{5}" + MessageSplitTag + "{6}" + MessageSplitTag + "{7}" + MessageSplitTag + "{8}" + MessageEnd + MessageEndTag);
        private static string _ServiceAcceptTransferBase = ("AcceptTransfer" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageSplitTag + "{4}" + MessageSplitTag + "{5}" + MessageSplitTag + "{6}" + MessageSplitTag + "{7}" + MessageEnd + MessageEndTag);
        private static string _ServiceRejectTransferBase = ("RejectTransfer" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageSplitTag + "{4}" + MessageSplitTag + "{5}" + MessageSplitTag + "{6}" + MessageEnd + MessageEndTag);
        private static string _ServiceGetVisitorCardBase = ("GetVisitorCard" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageEnd + MessageEndTag);
        private static string _ServiceSaveVisitorCardBase = ("SaveVisitorCard" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageSplitTag + "{4}" + MessageEnd + MessageEndTag);
        private static string _GetTrackBase = ("GetTrack" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageSplitTag + "{4}" + MessageEnd + MessageEndTag);
        private static string Get_UpdatePassBase = ("UpdatePassword" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageEnd + MessageEndTag);
        private static string Get_UpdateLanguageBase = ("UpdateLanguage" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageEnd + MessageEndTag);
        private static string _GetDownKnowledgeBase = ("GetDownKnowledge" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageEnd + MessageEndTag);
        private static string _ReturnDownKnowledgeBase = ("ReturnDownKnowledge" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageEnd + MessageEndTag);
        private static string _GetOnLineUsersBase = ("GetOnlineServices" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageEnd + MessageEndTag);
        private static string _ReturnOnlineUsersBase = ("ReturnOnlineServices" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageEnd + MessageEndTag);
        private static string _OfflineMessageGetBase = ("GetOfflineMessage" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageEnd + MessageEndTag);
        private static string _OfflineMessageReturnBase = ("ReturnOfflineMessage" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageEnd + MessageEndTag);
        private static string _OfflineMessageLockBase = ("LockOfflineMessage" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageEnd + MessageEndTag);
        private static string _OfflineMessageUnLockBase = ("UnLockOfflineMessage" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageEnd + MessageEndTag);
        private static string _OfflineMessageReplyBase = ("ReplyOfflineMessage" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageEnd + MessageEndTag);
        private static string _OfflineMessageReplyResultBase = ("ReplyResultOfflineMessage" + MessageSplitTag + "{0}" + MessageEnd + MessageEndTag);
        private static string _MonitorGetGroupUserBase = ("MonitorGetGroupUser" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageEnd + MessageEndTag);
        private static string _MonitorReturnGroupUserBase = ("MonitorReturnGroupUser" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageEnd + MessageEndTag);
        private static string _MonitorGetUserChatBase = ("MonitorGetUserChat" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageEnd + MessageEndTag);
        private static string _MonitorReturnUserChatBase = ("MonitorReturnUserChat" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageEnd + MessageEndTag);
        private static string _StartMonitorBase = ("StartMonitor" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageEnd + MessageEndTag);
        private static string _StopMonitorBase = ("StopMonitor" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageEnd + MessageEndTag);
        private static string _ChatlogBreakChatBase = (OperationLogType.BreakChat + MessageSplitTag + MessageType.SystemOperation + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageSplitTag + "{4}" + MessageSplitTag + "{5}" + MessageEnd + MessageEndTag);
        private static string _ChatlogBreakChatBase_VisitorMes = (MessageType.SystemOperation + MessageSplitTag + OperationLogType.BreakChat + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageSplitTag + "{4}" + MessageSplitTag + "{5}" + MessageEnd + MessageEndTag);
        private static string _BreakChatBase = ("BreakChat" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageEnd + MessageEndTag);
        private static string _MonitorExitUserBase = ("ExitUser" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageEnd + MessageEndTag);
        private static string _MonitorGetDisableUserBase = ("DisableUser" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageEnd + MessageEndTag);
        private static string _GetChatLogDataBase = ("GetChatLogData" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageEnd + MessageEndTag);
        private static string _ReturnChatLogDataBase = ("ReturnChatLogData" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageEnd + MessageEndTag);
        private static string _GetServiceChatHistoryBase = ("GetServiceChatHistory" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageSplitTag + "{4}" + MessageSplitTag + "{5}" + MessageSplitTag + "{6}" + MessageSplitTag + "{7}" + MessageEnd + MessageEndTag);
        private static string _GetChatHistoryBase = ("GetChatHistory" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageSplitTag + "{4}" + MessageSplitTag + "{5}" + MessageSplitTag + "{6}" + MessageSplitTag + "{7}" + MessageSplitTag + "{8}" + MessageEnd + MessageEndTag);
        private static string _ReturnChatHistoryBase = ("ReturnChatHistory" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageSplitTag + "{4}" + MessageSplitTag + "{5}" + MessageSplitTag + "{6}" + MessageSplitTag + "{7}" + MessageSplitTag + "{8}" + MessageSplitTag + "{9}" + MessageEnd + MessageEndTag);
        private static string _GetWorkloadBase = ("GetWorkload" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageSplitTag + "{4}" + MessageSplitTag + "{5}" + MessageEnd + MessageEndTag);
        private static string _GetChatHistoryDownloadBase = ("GetChatHistoryToDownload" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageSplitTag + "{4}" + MessageSplitTag + "{5}" + MessageSplitTag + "{6}" + MessageSplitTag + "{7}" + MessageSplitTag + "{8}" + MessageEnd + MessageEndTag);
        private static string _ReturnChatHistoryUrlBase = ("ReturnHistoryUrl" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageEnd + MessageEndTag);
        private static string _SendMonitorMessageBase = ("SendMonitorMessage" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageEnd + MessageEndTag);
        private static string _GetChatListBase = ("GetChatList" + MessageSplitTag + "{0}" + MessageEnd + MessageEndTag);
        private static string _GetTimeStatisticsBase = ("GetTimeStatistics" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageSplitTag + "{4}" + MessageEnd + MessageEndTag);
        private static string _ReturnTimeStatisBase = ("ReturnTimeStatistics" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageSplitTag + "{4}" + MessageEnd + MessageEndTag);
        private static string _GetLocationStatisticsBase = ("GetLocationStatistics" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageEnd + MessageEndTag);
        private static string _ReturnLocationStatisBase = ("ReturnLocationSatistics" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageEnd + MessageEndTag);
        private static string _GetSatisfactionDetailBase = ("GetSatisfactionDetail" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageSplitTag + "{4}" + MessageSplitTag + "{5}" + MessageSplitTag + "{6}" + MessageEnd + MessageEndTag);
        private static string _ReturnSatisfactionDetailBase = ("ReturnSatisfactionDetail" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageEnd + MessageEndTag);
        private static string _GetSatisfactionBase = ("GetSatisfaction" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageSplitTag + "{4}" + MessageSplitTag + "{5}" + MessageSplitTag + "{6}" + MessageSplitTag + "{7}" + MessageSplitTag + "{8}" + MessageEnd + MessageEndTag);
        private static string _ReturnSatisfactionBase = ("ReturnSatisfaction" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageSplitTag + "{4}" + MessageSplitTag + "{5}" + MessageSplitTag + "{6}" + MessageSplitTag + "{7}" + MessageSplitTag + "{8}" + MessageEnd + MessageEndTag);
        private static string _GetPerformanceBase = ("GetPerformance" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageSplitTag + "{4}" + MessageSplitTag + "{5}" + MessageSplitTag + "{6}" + MessageSplitTag + "{7}" + MessageSplitTag + "{8}" + MessageEnd + MessageEndTag);
        private static string _ReturnPerformanceBase = ("ReturnPerformance" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageSplitTag + "{4}" + MessageSplitTag + "{5}" + MessageSplitTag + "{6}" + MessageSplitTag + "{7}" + MessageSplitTag + "{8}" + MessageEnd + MessageEndTag);
        private static string _GetCompanyInfo = ("GetCompanyInfo" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageEnd + MessageEndTag);
        private static string _GetCompanyInfoReturnBase = ("ReturnCompanyInfo" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageEnd + MessageEndTag);
        private static string _SaveCompanyInfoBase = ("SaveCompanyInfo" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageEnd + MessageEndTag);
        private static string _GetGroupListBase = ("GetGroupList" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageEnd + MessageEndTag);
        private static string _ReturnGroupListBase = ("ReturnGroupList" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageEnd + MessageEndTag);
        private static string _Update_GroupBase = ("UpdateGroup" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageEnd + MessageEndTag);
        private static string _Return_UpdateGroupBase = ("UpdateGroup" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageEnd + MessageEndTag);
        private static string _DeleteGroupBase = ("DeleteGroup" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageEnd + MessageEndTag);
        private static string _Return_DeleteGroupBase = ("DeleteGroupResult" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageEnd + MessageEndTag);
        private static string _SetDefaultGroupBase = ("SetDefaultGroup" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageEnd + MessageEndTag);
        private static string _ReturnSetDefaultGroupBase = ("SetDefaultGroupResult" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageEnd + MessageEndTag);
        private static string _GetUserListBase = ("GetUserList" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageEnd + MessageEndTag);
        private static string _ReturnUserListBase = ("ReturnUserList" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageEnd + MessageEndTag);
        private static string _Get_EnableUserBase = ("EnableUser" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageEnd + MessageEndTag);
        private static string _Get_ReturnEnableUserBase = ("EnableUserResult" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageEnd + MessageEndTag);
        private static string _Get_DeleteUserBase = ("DeleteUser" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageEnd + MessageEndTag);
        private static string _Get_ReturnDeleteUserBase = ("DeleteUserResult" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageEnd + MessageEndTag);
        private static string _Get_UpdateUserBase = ("UpdateUser" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageEnd + MessageEndTag);
        private static string _Get_UpdateUserResultBase = ("UpdateUserResult" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageEnd + MessageEndTag);
        private static string _Get_CheckUserBase = ("CheckExistUser" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageEnd + MessageEndTag);
        private static string _Get_ReturnCheckUserBase = ("ReturnCheckExistUser" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageEnd + MessageEndTag);
        private static string _Get_UserInfoBase = ("GetUserInfo" + MessageSplitTag + "{0}" + MessageEnd + MessageEndTag);
        private static string _Return_UserInfoBase = ("ReturnUserInfo" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageEnd + MessageEndTag);
        private static string _GetKnowledgeBase = ("GetKnowledge" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageSplitTag + "{4}" + MessageSplitTag + "{5}" + MessageSplitTag + "{6}" + MessageSplitTag + "{7}" + MessageEnd + MessageEndTag);
        private static string _ReturnKnowledgeBase = ("ReturnKnowledge" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageEnd + MessageEndTag);
        private static string _GetMoveKnowledgeBase = ("MoveKnowledge" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageSplitTag + "{4}" + MessageEnd + MessageEndTag);
        private static string _ReturnMoveKnowledgeBase = ("MoveKnowledgeResult" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageEnd + MessageEndTag);
        private static string _GetDirectoryListBase = ("GetKnowledgeDirectoryList" + MessageSplitTag + "{0}" + MessageEnd + MessageEndTag);
        private static string _ReturnDirectoryListBase = ("ReturnDirectoryList" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageEnd + MessageEndTag);
        private static string _DeleteKnowledgeBase = ("DeleteKnowledge" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageEnd + MessageEndTag);
        private static string _ReturnDeleteKnowledgeBase = ("DeleteKnowledgeResult" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageEnd + MessageEndTag);
        private static string _SaveKnowledgeBase = ("SaveKnowledge" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageEnd + MessageEndTag);
        private static string _ReturnSaveKnowledgeBase = ("ReturnSaveKnowledge" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageEnd + MessageEndTag);
        private static string _GetSystemLogBase = ("GetSystemLog" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageSplitTag + "{4}" + MessageSplitTag + "{5}" + MessageSplitTag + "{6}" + MessageSplitTag + "{7}" + MessageSplitTag + "{8}" + MessageEnd + MessageEndTag);
        private static string _ReturnSystemLogBase = ("ReturnSystemLog" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageEnd + MessageEndTag);
        private static string _Get_UpdateSystemSettingBase = ("UpdateSystemSetting" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageEnd + MessageEndTag);
        private static string _SavePageSettingBase = ("SavePageSetting" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageEnd + MessageEndTag);
        private static string _Get_UpdateRejectedWordBase = ("UpdateRejectedWord" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageEnd + MessageEndTag);
        private static string _Get_UpdateRejectedIPBase = ("UpdateRejectedIP" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageEnd + MessageEndTag);
        private static string _Get_UpdateLangAndPassBase = ("UpdateLangAndPassword" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageSplitTag + "{4}" + MessageEnd + MessageEndTag);
        private static string _GetDefaultSettingBase = ("GetDefaultSetting" + MessageSplitTag + "{0}" + MessageEnd + MessageEndTag);
        private static string _ReturnDefaultSettingBase = ("ReturnDefaultSetting" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageEnd + MessageEndTag);
        private static string _GetLanguageBase = ("GetUserLanguage" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageEnd + MessageEndTag);
        private static string _ReturnLanguageBase = ("ReturnUserLanguage" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageSplitTag + "{3}" + MessageEnd + MessageEndTag);
        private static string _ReturnDefaultPageSettingBase = ("ReturnDefaultPageSetting" + MessageSplitTag + "{0}" + MessageEnd + MessageEndTag);
        private static string _GetRejectedIPMessBase = ("GetRejectedIP" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageEnd + MessageEndTag);
        private static string _ReturnRejectedIPMessBase = ("ReturnRejectedIP" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageEnd + MessageEndTag);
        private static string _GetRejectedWordMessBase = ("GetRejectedWord" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageEnd + MessageEndTag);
        private static string _ReturnRejectedWordMessBase = ("ReturnRejectedWord" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageEnd + MessageEndTag);
        private static string _GetSystemSettingMessBase = ("GetSystemSetting" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageEnd + MessageEndTag);
        private static string _ReturnSettingMessBase = ("ReturnSystemSetting" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageEnd + MessageEndTag);
        private static string _GetPageSettingMessBase = ("GetPageSetting" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageEnd + MessageEndTag);
        private static string _ReturnPageMessBase = ("ReturnPageSetting" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageEnd + MessageEndTag);
        private static string _SendAdministratorMessageBase = ("SendAdministratorMessage" + MessageSplitTag + "{0}" + MessageSplitTag + "{1}" + MessageSplitTag + "{2}" + MessageEnd + MessageEndTag);

        /// <summary>
        /// For example, GetSocketTest(7, 42, 3) returns SocketTest + MessageSplitTag + 7 +
        /// MessageSplitTag + 42 + MessageSplitTag + 3 + MessageEnd + MessageEndTag. The ints use
        /// the current culture's default integer format, so no group separators appear.
        /// </summary>
        public static string GetSocketTest(int companyid, int userid, int socketid)
        {
            return string.Format(_SocketTestBase, companyid, userid, socketid);
        }

        /// <summary>
        /// The explicit object array is the same call the params overload of string.Format would
        /// make. The status is written by enum member name after the password text.
        /// </summary>
        public static string GetReconnectMessage(int companyid, int autouserid, string password, UserStastus status)
        {
            return string.Format(_SocketReconnectBase, new object[] { companyid, autouserid, password, status });
        }

        /// <summary>
        /// The timestamp is written with the current culture's general pattern, with no fixed
        /// format or invariant culture. Sender and reader cultures must therefore agree for the
        /// value to parse back to the same instant.
        /// </summary>
        public static string GetKnowledgeUpdateMessage(DateTime lastupdate)
        {
            return string.Format(_KnowledgeUpdateMessageBase, lastupdate);
        }

        /// <summary>
        /// The Guid is written in its default form: 32 lower-case hex digits in groups of
        /// 8-4-4-4-12 joined by hyphens, 36 characters in all.
        /// </summary>
        public static string GetNewVisitorLogonMessage(int companyid, int websiteid, Guid visitorid)
        {
            return string.Format(_VisitorLogonBase2, companyid, websiteid, visitorid);
        }

        /// <summary>
        /// A null string argument becomes an empty field rather than an exception, so the message
        /// always has fourteen values. logontimes is written as plain digits and visittime in the
        /// current culture's general pattern.
        /// </summary>
        public static string GetVisitorLogonMessage(int companyid, int websiteid, Guid visitorid, string visitorname, string visitoremail, DateTime visittime, string url, string referrer, string enginer, string keyword, string ip, int logontimes, string location, string title)
        {
            return string.Format(_VisitorLogonBase, new object[] { companyid, websiteid, visitorid, visitorname, visitoremail, visittime, url, referrer, enginer, keyword, ip, logontimes, location, title });
        }

        /// <summary>
        /// Takes the same inputs as GetVisitorLogonMessage plus serviceid and lang. These two are
        /// passed between logontimes and location to match the template's slot order.
        /// </summary>
        public static string GetVisitorDataMessage(int companyid, int websiteid, Guid visitorid, string visitorname, string visitoremail, DateTime visittime, string url, string referrer, string enginer, string keyword, string ip, int logontimes, int serviceid, string lang, string location, string title)
        {
            return string.Format(_VisitorDataBase, new object[] { companyid, websiteid, visitorid, visitorname, visitoremail, visittime, url, referrer, enginer, keyword, ip, logontimes, serviceid, lang, location, title });
        }

        /// <summary>
        /// The arguments fill slots {0} to {7} in parameter order. The resetsetname flag prints as
        /// True or False.
        /// </summary>
        public static string GetVisitorStatusChangeMessage(int companyid, Guid visitorid, int vs, int serviceid, bool resetsetname, string visitorname, string visitoremail, string lang)
        {
            return string.Format(_VisitorStatusChangeBase, new object[] { companyid, visitorid, vs, serviceid, resetsetname, visitorname, visitoremail, lang });
        }

        /// <summary>
        /// Delegates with an empty language, so the message still has eight values and the last one
        /// is empty: the final MessageSplitTag is followed directly by MessageEnd.
        /// </summary>
        public static string GetVisitorStatusChangeMessage(int companyid, Guid visitorid, int vs, int serviceid, bool resetsetname, string visitorname, string visitoremail)
        {
            return GetVisitorStatusChangeMessage(companyid, visitorid, vs, serviceid, resetsetname, visitorname, visitoremail, "");
        }

        /// <summary>
        /// Unlike most builders, the session id leads here, followed by the company, visitor and
        /// service ids. GetServiceEndChatMessage produces the very same text for the same
        /// arguments.
        /// </summary>
        public static string GetVisitorEndChatMessage(Guid ChatSessionId, int CompanyId, Guid VisitorId, int ServiceId)
        {
            return string.Format(_VisitorEndChatBase, ChatSessionId, CompanyId, VisitorId, ServiceId);
        }

        public static string GetVisitorTrackMessage(int companyid, int websiteid, Guid visitorid, DateTime visittime, string url, string title, string referrer)
        {
            return string.Format(_VisitorTrackBase, new object[] { companyid, websiteid, visitorid, visittime, url, title, referrer, "" });
        }

        /// <summary>
        /// Seven-value SendRequest. chatid is free text placed after the session Guid.
        /// </summary>
        public static string GetVisitorRequestMessage(int companyid, int websiteid, Guid visitorid, int groupid, int serviceid, Guid chatsessionid, string chatid)
        {
            return string.Format(_VisitorRequestBase, new object[] { companyid, websiteid, visitorid, groupid, serviceid, chatsessionid, chatid });
        }

        /// <summary>
        /// Ten-value overload. Its first seven values match the seven-value overload, so code
        /// reading positions 1 to 7 of either gets the same fields.
        /// </summary>
        public static string GetVisitorRequestMessage(int companyid, int websiteid, Guid visitorid, int groupid, int serviceid, Guid chatsessionid, string chatid, string language, string visitorname, string visitoremail)
        {
            return string.Format(_VisitorRequestBase1, new object[] { companyid, websiteid, visitorid, groupid, serviceid, chatsessionid, chatid, language, visitorname, visitoremail });
        }

        /// <summary>
        /// SendRequest40 form: the seven shared values plus language, with no name or email.
        /// </summary>
        public static string GetVisitorRequestMessage40(int companyid, int websiteid, Guid visitorid, int groupid, int serviceid, Guid chatsessionid, string chatid, string language)
        {
            return string.Format(_VisitorRequestBase40, new object[] { companyid, websiteid, visitorid, groupid, serviceid, chatsessionid, chatid, language });
        }

        /// <summary>
        /// Builds AcceptInvite with serviceid at {3}. No group id is taken, unlike the request
        /// builders.
        /// </summary>
        public static string GetVisitorAcceptInviteMessage(int companyid, int websiteid, Guid visitorid, int serviceid, Guid chatsessionid, string chatid, string language)
        {
            return string.Format(_VisitorAcceptInviteBase, new object[] { companyid, websiteid, visitorid, serviceid, chatsessionid, chatid, language });
        }

        /// <summary>
        /// Carries only the four identifiers, with no session, chat id or language.
        /// </summary>
        public static string GetVisitorRejectInviteMessage(int companyid, int websiteid, Guid visitorid, int serviceid)
        {
            return string.Format(_VisitorRejectInviteBase, companyid, websiteid, visitorid, serviceid);
        }

        /// <summary>
        /// Eleven values. isAutoReply prints True or False and knowledgeid prints as digits, so
        /// every message carries both slots, filled with whatever the caller passes.
        /// </summary>
        public static string GetVisitorSendMessage(int companyid, int websiteid, Guid visitorid, int serviceid, Guid chatsessionid, DateTime time, string fontcolor, int fontsize, bool isAutoReply, int knowledgeid, string message)
        {
            return string.Format(_VisitorSendMessageBase, new object[] { companyid, websiteid, visitorid, serviceid, chatsessionid, time, fontcolor, fontsize, isAutoReply, knowledgeid, message });
        }

        /// <summary>
        /// The IP comes first as text, then the company id, then the message.
        /// GetLiveChatLogoutMessage uses the same order.
        /// </summary>
        public static string GetLiveChatMessage(string userip, int companyid, string message)
        {
            return string.Format(_LiveChatMessageBase, userip, companyid, message);
        }

        public static string GetLiveChatLogoutMessage(string userip, int companyid, string message)
        {
            return string.Format(_LiveChatLogoutMessageBase, userip, companyid, message);
        }

        /// <summary>
        /// Requests the web root with the company id as the only value. The answer is built by
        /// GetWebRootMessage.
        /// </summary>
        public static string UserGetWebRootMessage(int companyid)
        {
            return string.Format(_UserGetWebRootBase, companyid);
        }

        public static string GetWebRootMessage(string url)
        {
            return string.Format(_WebRootBase, url);
        }

        /// <summary>
        /// One free-text value. A null message gives an empty field, still followed by the
        /// terminator.
        /// </summary>
        public static string GetSystemInfoMessage(string message)
        {
            return string.Format(_SystemInfoBase, message);
        }

        public static string GetRedirectMessage(string ip)
        {
            return string.Format(_RedirectBase, ip);
        }

        /// <summary>
        /// Reply to OfflineMessage_LockMessage: the same company, user and message ids, plus the
        /// LockResult written by enum name at {3}.
        /// </summary>
        public static string GetLockOfflineMessageResult(int companyid, int userid, Guid messageid, LockResult lr)
        {
            return string.Format(_LockOfflineMessageResultBase, companyid, userid, messageid, lr);
        }

        public static string GetUpdateMessage(string url)
        {
            return string.Format(_UpdateBase, url);
        }

        /// <summary>
        /// Uses the GetChatList template with the payload in its only slot. The same template
        /// carries a company id when GetChatListMessage builds it.
        /// </summary>
        public static string GetReturnChatListMessage(string mess)
        {
            return string.Format(_GetReturnChatListBase, mess);
        }

        /// <summary>
        /// The reply side of GetVisitors, with three values. The request is built by
        /// GetVisitorsListMessage with four.
        /// </summary>
        public static string GetVisitorsMessage(int status, int visitorcount, string mess)
        {
            return string.Format(_GetVisitorsBase, status, visitorcount, mess);
        }

        /// <summary>
        /// The caller's string becomes the one value and is followed by the template's fixed empty
        /// slot.
        /// </summary>
        public static string GetSpecifiedVisitorMessage(string mess)
        {
            return string.Format(_GetSpecifiedVisitorBase, mess);
        }

        public static string GetServiceChatLogs(int companyid, int userid, Guid chatsessionid, string mess)
        {
            return string.Format(_GetServiceChatLogsBase, new object[] { companyid, userid, chatsessionid, mess });
        }

        /// <summary>
        /// Plain command form with six values; the user type enum is written by name.
        /// </summary>
        public static string AddToBlackList(int companyid, UserType usertype, string logonname, int userid, Guid visitorid, Guid chatsessionid)
        {
            return string.Format(_AddToBlackListBase, new object[] { companyid, usertype, logonname, userid, visitorid, chatsessionid });
        }

        /// <summary>
        /// isforvisitor only chooses the order of the two fixed pieces. False gives
        /// OperationLogType.AddToBlackList then MessageType.SystemOperation; true gives the
        /// reverse. The six values follow in the same order either way, at split indices 2 to 7.
        /// </summary>
        public static string GetOperationLogMessage_AddToBlackList(int companyid, UserType usertype, string logonname, int userid, Guid visitorid, Guid chatsessionid, bool isforvisitor)
        {
            if (!isforvisitor)
            {
                return string.Format(_ChatlogAddToBlackListBase, new object[] { companyid, usertype, logonname, userid, visitorid, chatsessionid });
            }
            return string.Format(_ChatlogAddToBlackListBase_VisitorMes, new object[] { companyid, usertype, logonname, userid, visitorid, chatsessionid });
        }

        /// <summary>
        /// Visitor-side text only, with no company, user or session values. The new agent's logon
        /// name is the single value after the two fixed pieces.
        /// </summary>
        public static string GetOperationLogMessage_TransferChat(string newservicelogonname)
        {
            return string.Format(_TransferChatBase_VisitorMes, newservicelogonname);
        }

        /// <summary>
        /// Same branch rule as the blacklist log: false puts the disable operation first, and true
        /// puts the message type first. Five values follow, ending with the target user id.
        /// </summary>
        public static string GetDisableUserMessage(int companyid, UserType usertype, string logonname, int userid, int targetuid, bool isforvisitor)
        {
            if (!isforvisitor)
            {
                return string.Format(_DisableUserBase, companyid, usertype, logonname, userid, targetuid);
            }
            return string.Format(_DisableUserBase_VisitorMes, companyid, usertype, logonname, userid, targetuid);
        }

        /// <summary>
        /// Mirrors GetDisableUserMessage with the logout operation in the fixed pieces. The
        /// argument list and order are the same.
        /// </summary>
        public static string GetExitUserMessage(int companyid, UserType usertype, string logonname, int userid, int targetuid, bool isforvisitor)
        {
            if (!isforvisitor)
            {
                return string.Format(_ExitUserBase, companyid, usertype, logonname, userid, targetuid);
            }
            return string.Format(_ExitUserBase_VisitorMes, companyid, usertype, logonname, userid, targetuid);
        }

        /// <summary>
        /// Nine values in parameter order, with the old and new logon names at {6} and {7} and the
        /// target group at {8}.
        /// </summary>
        public static string GetServiceTransferChatMessage(int companyid, int userid, Guid chatsessionid, int targetuserid, Guid visitorid, Guid newchatsessionid, string olduserlogonname, string newuserlogonname, int targetgroupid)
        {
            return string.Format(_ServiceTransferChatBase, new object[] { companyid, userid, chatsessionid, targetuserid, visitorid, newchatsessionid, olduserlogonname, newuserlogonname, targetgroupid });
        }

        /// <summary>
        /// Same slot layout as the transfer request, except that {3} holds the previous agent's id
        /// and {8} holds togroupid.
        /// </summary>
        public static string GetServiceAcceptTransferChat(int companyid, int userid, Guid chatsessionid, int olduserid, Guid visitorid, Guid newchatsessionid, string olduserlogonname, string newuserlogonname, int togroupid)
        {
            return string.Format(_ServiceAcceptTransferChatBase, new object[] { companyid, userid, chatsessionid, olduserid, visitorid, newchatsessionid, olduserlogonname, newuserlogonname, togroupid });
        }

        /// <summary>
        /// Same first eight slots as the accept form. {8} carries the timeout flag instead of a
        /// group, printed True when istimeout is set.
        /// </summary>
        public static string GetServiceRejectTransferChat(int companyid, int userid, Guid chatsessionid, int olduserid, Guid visitorid, Guid newchatsessionid, string olduserlogonname, string newuserlogonname, bool istimeout)
        {
            return string.Format(_ServiceRejectTransferChatBase, new object[] { companyid, userid, chatsessionid, olduserid, visitorid, newchatsessionid, olduserlogonname, newuserlogonname, istimeout });
        }

        /// <summary>
        /// Eight values in parameter order. receiver is written as digits and the content text is
        /// placed last.
        /// </summary>
        public static string GetUserChatMessage(int companyid, int autouserid, Guid chatid, bool isGroupChat, string userinfo, bool isSysMess, int receiver, string content)
        {
            return string.Format(_UserChatAllInOneBase, new object[] { companyid, autouserid, chatid, isGroupChat, userinfo, isSysMess, receiver, content });
        }

        /// <summary>
        /// One-value GetCompanySetting. GetCompanySettingSYNC sends the same word with the user id
        /// added.
        /// </summary>
        public static string GetCompanySettingMessage(int companyid)
        {
            return string.Format(_GetCompanyAllSettingBase, companyid);
        }

        /// <summary>
        /// Five values in parameter order. The invisible flag prints as True or False, and
        /// versionnum is copied as text.
        /// </summary>
        public static string GetLogonMessage(int companyid, string userid, string password, bool invisable, string versionnum)
        {
            return string.Format(_LogonBase, new object[] { companyid, userid, password, invisable, versionnum });
        }

        /// <summary>
        /// Connected reply. The usertype and result enums print by member name, followed by the
        /// language and the XML payload.
        /// </summary>
        public static string GetLogonResultMessage(UserType usertype, LogonResult result, string language, string xml)
        {
            return string.Format(_LogonResultBase, new object[] { usertype, result, language, xml });
        }

        /// <summary>
        /// Same four slots as GetLogonResultMessage, under the word ServiceConnected.
        /// </summary>
        public static string GetServiceLogonMessage(UserType usertype, LogonResult result, string language, string xml)
        {
            return string.Format(_LogonResultBase2, new object[] { usertype, result, language, xml });
        }

        public static string GetChangeLanguageMessage(int companyid, int userid, string language)
        {
            return string.Format(_ChangeLanguageBase, companyid, userid, language);
        }

        public static string GetChangePasswordMessage(int companyid, int userid, string oldpassword, string newpassword)
        {
            return string.Format(_ChangePasswordBase, new object[] { companyid, userid, oldpassword, newpassword, "" });
        }

        /// <summary>
        /// Company and user id only. GetServiceLogoutMessage builds the same two values under
        /// ServiceLogout.
        /// </summary>
        public static string GetLogoutMessage(int companyid, int userid)
        {
            return string.Format(_LogoutBase, companyid, userid);
        }

        public static string GetServiceLogoutMessage(int companyid, int userid)
        {
            return string.Format(_ServiceLogoutBase, companyid, userid);
        }

        /// <summary>
        /// SendBlacklist with three ids; the visitor Guid prints in its 36-character hyphenated
        /// form.
        /// </summary>
        public static string GetSendBlackListMessage(int companyid, int userid, Guid visitorid)
        {
            return string.Format(_SendBlackListBase, companyid, userid, visitorid);
        }

        public static string GetCompanySettingSYNC(int companyid, int userid)
        {
            return string.Format(_SYNCGetCompanySetting, companyid, userid);
        }

        /// <summary>
        /// Output equals that of GetPageSettingMessage for the same two ids, because the two
        /// templates are the same text.
        /// </summary>
        public static string GetPageSettingSYNC(int companyid, int userid)
        {
            return string.Format(_SYNCGetPageSetting, companyid, userid);
        }

        /// <summary>
        /// authorize is written as True or False after the session id.
        /// </summary>
        public static string GetChatLogs(int companyid, int userid, Guid chatsessionid, bool authorize)
        {
            return string.Format(_GetChatLogs, new object[] { companyid, userid, chatsessionid, authorize });
        }

        /// <summary>
        /// Four-value AddToBlacklist. The six-value form with user type and logon name comes from
        /// AddToBlackList.
        /// </summary>
        public static string Get_AddBlacklistMessage(int companyid, int userid, Guid visitorid, Guid chatsessionid)
        {
            return string.Format(_AddToBalcklistBase, new object[] { companyid, userid, visitorid, chatsessionid });
        }

        /// <summary>
        /// The request holds the company id and the contact email. The reply from
        /// ReturnResetPasswordMessage holds only an integer result, written as digits.
        /// </summary>
        public static string GetResetPasswordMessage(int companyid, string contactemail)
        {
            return string.Format(_ResetPasswordBase, companyid, contactemail);
        }

        public static string ReturnResetPasswordMessage(int result)
        {
            return string.Format(_ResetPasswordResultBase, result);
        }

        /// <summary>
        /// OldChatLogs carries the chat Guid, the logon name and an XML payload, in that order.
        /// </summary>
        public static string GetTransferFromChatLogs(Guid chatid, string userlogonName, string xml)
        {
            return string.Format(_TransferFromChatLogs, chatid, userlogonName, xml);
        }

        /// <summary>
        /// The status prints by enum member name, then isLog as True or False.
        /// </summary>
        public static string GetUserStatusChangeMessage(int companyid, int userid, UserStastus status, bool isLog)
        {
            return string.Format(_UserStatusChangeBase, new object[] { companyid, userid, status, isLog });
        }

        /// <summary>
        /// The count is written as plain digits in the only slot; zero gives the text 0.
        /// </summary>
        public static string UnreplyOfflineMessageCount(int count)
        {
            return string.Format(_UnreplyOfflineMsgBase, count);
        }

        /// <summary>
        /// Seven values. fontsize is written as digits and fontcolor as given, with the message
        /// text last.
        /// </summary>
        public static string GetServiceChatMessage(int companyid, int sender, Guid chatsessionid, bool isAutoReply, string fontcolor, int fontsize, string message)
        {
            return string.Format(_ServiceChatBase, new object[] { companyid, sender, chatsessionid, isAutoReply, fontcolor, fontsize, message });
        }

        /// <summary>
        /// Reuses the Chat layout under MonitorChat with the auto-reply slot fixed to False. It
        /// takes six arguments yet still writes seven values.
        /// </summary>
        public static string GetMonitorChatMessage(int companyid, int sender, Guid chatsessionid, string fontcolor, int fontsize, string message)
        {
            return string.Format(_MonitorChatBase, new object[] { companyid, sender, chatsessionid, false, fontcolor, fontsize, message });
        }

        /// <summary>
        /// Session id first, then the service id and the prompt text.
        /// </summary>
        public static string GetServiceInputPromptingMessage(Guid ChatSessionId, int ServiceId, string Message)
        {
            return string.Format(_SeriveInputPromptingBase, ChatSessionId, ServiceId, Message);
        }

        /// <summary>
        /// Three-value StartChat. Monitor_ServiceStartChatMessage sends the same word with an XML
        /// payload as a fourth value.
        /// </summary>
        public static string GetServiceStartChatMessage(int companyid, int userid, Guid chatsessionid)
        {
            return string.Format(_ServiceStartChatBase, companyid, userid, chatsessionid);
        }

        public static string Monitor_ServiceStartChatMessage(int companyid, int userid, Guid chatsessionid, string xml)
        {
            return string.Format(_Monitor_ServiceStartChatBase, new object[] { companyid, userid, chatsessionid, xml });
        }

        public static string GetServiceEndChatMessage(Guid ChatSessionId, int CompanyId, Guid VisitorId, int ServiceId)
        {
            return string.Format(_ServiceEndChatBase, ChatSessionId, CompanyId, VisitorId, ServiceId);
        }

        /// <summary>
        /// Request form of GetVisitors, with pagesize and currentpage written as digits. The reply
        /// comes from ReturnVisitorListMessage.
        /// </summary>
        public static string GetVisitorsListMessage(int companyid, int userid, int pagesize, int currentpage)
        {
            return string.Format(_ServiceGetVisitorsBase, new object[] { companyid, userid, pagesize, currentpage });
        }

        /// <summary>
        /// Writes the success flag, count, page and XML in that order. ReturnAVisitorMessage writes
        /// the same four under ReturnVisitorData.
        /// </summary>
        public static string ReturnVisitorListMessage(bool isSucceed, int visitorcount, int currentpage, string xml)
        {
            return string.Format(_ReturnServiceGetVListBase, new object[] { isSucceed, visitorcount, currentpage, xml });
        }

        public static string ReturnAVisitorMessage(bool isSucceed, int visitorcount, int currentpage, string xml)
        {
            return string.Format(_ReturnServiceGetVListBase2, new object[] { isSucceed, visitorcount, currentpage, xml });
        }

        /// <summary>
        /// Company and visitor id, then the template's fixed empty slot.
        /// </summary>
        public static string GetSpecifiedVisitor(int companyid, Guid visitorid)
        {
            return string.Format(_ServiceGetSpecifiedVisitorBase, companyid, visitorid);
        }

        /// <summary>
        /// The status prints by enum member name after the two ids.
        /// </summary>
        public static string GetSetStatusMessage(int companyid, int userid, UserStastus status)
        {
            return string.Format(_SetStatusBase, companyid, userid, status);
        }

        /// <summary>
        /// The invitation text goes last, as free text after the visitor Guid.
        /// </summary>
        public static string GetSendInviteMessage(int companyid, int userid, Guid visitorid, string word)
        {
            return string.Format(_SendInviteBase, new object[] { companyid, userid, visitorid, word });
        }

        public static string GetAcceptRequestMessage(int companyid, int userid, Guid visitorid)
        {
            return string.Format(_AcceptRequestBase, companyid, userid, visitorid);
        }

        /// <summary>
        /// Service-side SendMessage. It shares its word with GetVisitorSendMessage's eleven-value
        /// form, so the count of four values is what marks it.
        /// </summary>
        public static string GetServiceUserSendMessage(int companyid, int userid, Guid chatsessionid, string message)
        {
            return string.Format(_SendMessage, new object[] { companyid, userid, chatsessionid, message });
        }

        /// <summary>
        /// Fills the same template text as GetServiceTransferChatMessage, but userDisp and chatid
        /// go where that method puts the old and new logon names.
        /// </summary>
        public static string GetServiceUserTransferMessage(int companyid, int userid, Guid chatsessionid, int targetuserid, Guid visitorid, Guid newchatsessionid, string userDisp, string chatid, int targetusergoroupid)
        {
            return string.Format(_ServiceSendTransferBase, new object[] { companyid, userid, chatsessionid, targetuserid, visitorid, newchatsessionid, userDisp, chatid, targetusergoroupid });
        }

        /// <summary>
        /// Eight values, ending with the logon name and the group id.
        /// </summary>
        public static string GetServiceAcceptTransfer(int companyid, int userid, Guid chatsessionid, int fromuserid, Guid visitorid, Guid newchatsessionid, string logonname, int togroupid)
        {
            return string.Format(_ServiceAcceptTransferBase, new object[] { companyid, userid, chatsessionid, fromuserid, visitorid, newchatsessionid, logonname, togroupid });
        }

        /// <summary>
        /// Seven values, with the timeout flag at {6}.
        /// </summary>
        public static string GetServiceRejectTransfer(int companyid, int userid, Guid chatsessionid, int fromuserid, Guid visitorid, Guid newchatsessionid, bool istimeout)
        {
            return string.Format(_ServiceRejectTransferBase, new object[] { companyid, userid, chatsessionid, fromuserid, visitorid, newchatsessionid, istimeout });
        }

        /// <summary>
        /// The card request is keyed by visitor id and email. GetServiceSaveVisitorCardMessage adds
        /// the param text as a fifth value.
        /// </summary>
        public static string GetServiceGetVisitorCardMessage(int companyid, int userid, Guid visitorid, string email)
        {
            return string.Format(_ServiceGetVisitorCardBase, new object[] { companyid, userid, visitorid, email });
        }

        public static string GetServiceSaveVisitorCardMessage(int companyid, int userid, Guid visitorid, string email, string param)
        {
            return string.Format(_ServiceSaveVisitorCardBase, new object[] { companyid, userid, visitorid, email, param });
        }

        /// <summary>
        /// mycount is written as digits at {3}, before the XML payload.
        /// </summary>
        public static string GetTrackMessage(int companyid, int userid, Guid visitorid, int mycount, string xml)
        {
            return string.Format(_GetTrackBase, new object[] { companyid, userid, visitorid, mycount, xml });
        }

        /// <summary>
        /// The old and new password text go into slots {2} and {3}, after the company and user ids.
        /// </summary>
        public static string Get_UpdatePassMessage(int companyid, int userid, string oldpass, string newpass)
        {
            return string.Format(Get_UpdatePassBase, new object[] { companyid, userid, oldpass, newpass });
        }

        public static string Get_UpdateLanguageMessage(int companyid, int userid, string language)
        {
            return string.Format(Get_UpdateLanguageBase, companyid, userid, language);
        }

        public static string GetDownKnowledgeMessage(int companyid, int userid)
        {
            return string.Format(_GetDownKnowledgeBase, companyid, userid);
        }

        /// <summary>
        /// The success flag prints True or False, followed by the URL text.
        /// </summary>
        public static string ReturnDownKnowledgeMessage(bool isSucceed, string url)
        {
            return string.Format(_ReturnDownKnowledgeBase, isSucceed, url);
        }

        /// <summary>
        /// Request keyed by session. ReturnOnlineUsers repeats that session id at {1}, between the
        /// success flag and the XML.
        /// </summary>
        public static string GetOnlineUsers(int companyid, int userid, Guid chatsessionid)
        {
            return string.Format(_GetOnLineUsersBase, companyid, userid, chatsessionid);
        }

        public static string ReturnOnlineUsers(bool isSucceed, Guid chatsessionid, string xml)
        {
            return string.Format(_ReturnOnlineUsersBase, isSucceed, chatsessionid, xml);
        }

        /// <summary>
        /// Page size and current page are written as digits. The reply from
        /// OfflineMessage_ReturnMessage carries record count and page count in those positions
        /// instead.
        /// </summary>
        public static string OfflineMessage_GetMessage(int companyid, int userid, int pagesize, int currentpage)
        {
            return string.Format(_OfflineMessageGetBase, new object[] { companyid, userid, pagesize, currentpage });
        }

        public static string OfflineMessage_ReturnMessage(bool isSucceed, int recordCount, int pageCount, string xml)
        {
            return string.Format(_OfflineMessageReturnBase, new object[] { isSucceed, recordCount, pageCount, xml });
        }

        /// <summary>
        /// Lock and unlock share the three-slot layout and differ only in the word. The lock reply
        /// is built by GetLockOfflineMessageResult with a fourth slot.
        /// </summary>
        public static string OfflineMessage_LockMessage(int companyid, int userid, Guid messageid)
        {
            return string.Format(_OfflineMessageLockBase, companyid, userid, messageid);
        }

        public static string OfflineMessage_UnLockMessage(int companyid, int userid, Guid messageid)
        {
            return string.Format(_OfflineMessageUnLockBase, companyid, userid, messageid);
        }

        /// <summary>
        /// The reply text goes last after the message Guid. OfflineMessage_ReplyResultMessage
        /// answers with a single True or False.
        /// </summary>
        public static string OfflineMessage_ReplyMessage(int companyid, int userid, Guid messageid, string mess)
        {
            return string.Format(_OfflineMessageReplyBase, new object[] { companyid, userid, messageid, mess });
        }

        public static string OfflineMessage_ReplyResultMessage(bool isSucceed)
        {
            return string.Format(_OfflineMessageReplyResultBase, isSucceed);
        }

        public static string Monitor_GetGroupUser(int companyid, int userid, int groupid)
        {
            return string.Format(_MonitorGetGroupUserBase, companyid, userid, groupid);
        }

        /// <summary>
        /// The reply repeats the requested group id at {1}, between the success flag and the XML.
        /// </summary>
        public static string Monitor_ReturnGroupUser(bool isSucceed, int groupid, string xml)
        {
            return string.Format(_MonitorReturnGroupUserBase, isSucceed, groupid, xml);
        }

        public static string Monitor_GetUserChat(int companyid, int userid, int serviceid)
        {
            return string.Format(_MonitorGetUserChatBase, companyid, userid, serviceid);
        }

        /// <summary>
        /// The reply repeats the service id at {1}, so it lines up with the value sent by
        /// Monitor_GetUserChat.
        /// </summary>
        public static string Monitor_ReturnUserChat(bool isSucceed, int serviceid, string xml)
        {
            return string.Format(_MonitorReturnUserChatBase, isSucceed, serviceid, xml);
        }

        /// <summary>
        /// monitorid is written at {3}, after the session id.
        /// </summary>
        public static string GetStartMonitorMessage(int companyid, int userid, Guid chatsessionid, int monitorid)
        {
            return string.Format(_StartMonitorBase, new object[] { companyid, userid, chatsessionid, monitorid });
        }

        public static string GetStopMonitorMessage(int companyid, int userid, Guid chatsessionid)
        {
            return string.Format(_StopMonitorBase, companyid, userid, chatsessionid);
        }

        /// <summary>
        /// Same branch rule as the blacklist log, with the break-chat operation in the fixed pieces
        /// and the same six values after them.
        /// </summary>
        public static string GetOperationLogMessage_BreakChat(int companyid, UserType usertype, string logonname, int userid, Guid visitorid, Guid chatsessionid, bool isforvisitor)
        {
            if (!isforvisitor)
            {
                return string.Format(_ChatlogBreakChatBase, new object[] { companyid, usertype, logonname, userid, visitorid, chatsessionid });
            }
            return string.Format(_ChatlogBreakChatBase_VisitorMes, new object[] { companyid, usertype, logonname, userid, visitorid, chatsessionid });
        }

        public static string GetBreakChatMessage(int companyid, int userid, Guid chatsessionid)
        {
            return string.Format(_BreakChatBase, companyid, userid, chatsessionid);
        }

        /// <summary>
        /// ExitUser and DisableUser each take the company, the acting user and the target user, in
        /// that order.
        /// </summary>
        public static string Monitor_GetExitUserMessage(int companyid, int userid, int targetuserid)
        {
            return string.Format(_MonitorExitUserBase, companyid, userid, targetuserid);
        }

        public static string Monitor_GetDisableUserMessage(int companyid, int userid, int targetuid)
        {
            return string.Format(_MonitorGetDisableUserBase, companyid, userid, targetuid);
        }

        public static string GetChatLogDataMessage(int companyid, int userid, Guid sessionid)
        {
            return string.Format(_GetChatLogDataBase, companyid, userid, sessionid);
        }

        /// <summary>
        /// Success flag, the session Guid, then the XML.
        /// </summary>
        public static string ReturnChatLogDataMessage(bool isSucceed, Guid chatsessionid, string xml)
        {
            return string.Format(_ReturnChatLogDataBase, isSucceed, chatsessionid, xml);
        }

        /// <summary>
        /// Eight values. The start and end dates print with the current culture's general pattern,
        /// and the page numbers print as digits.
        /// </summary>
        public static string GetServiceChatHisitorMessage(int companyid, int userid, string ip, string name, DateTime start, DateTime end, int pagesize, int currentpage)
        {
            return string.Format(_GetServiceChatHistoryBase, new object[] { companyid, userid, ip, name, start, end, pagesize, currentpage });
        }

        /// <summary>
        /// Adds a column name, a search value and isPrecise around the dates, for nine values in
        /// all.
        /// </summary>
        public static string GetChatHisitorMessage(int companyid, int userid, string column, string value, DateTime start, DateTime end, bool isPrecise, int pagesize, int currentpage)
        {
            return string.Format(_GetChatHistoryBase, new object[] { companyid, userid, column, value, start, end, isPrecise, pagesize, currentpage });
        }

        /// <summary>
        /// After the success flag, echoes the query fields in GetChatHisitorMessage's order, then
        /// the total count and the XML, for ten values.
        /// </summary>
        public static string ReturnChatHistoryMessage(bool issucceed, string column, string value, DateTime start, DateTime end, bool isPrecise, int pagesize, int currentpage, int count, string xml)
        {
            return string.Format(_ReturnChatHistoryBase, new object[] { issucceed, column, value, start, end, isPrecise, pagesize, currentpage, count, xml });
        }

        /// <summary>
        /// type and target are written as digits between the user id and the two dates.
        /// </summary>
        public static string GetWorkloadMessage(int companyid, int userid, int type, int target, DateTime startdate, DateTime enddate)
        {
            return string.Format(_GetWorkloadBase, new object[] { companyid, userid, type, target, startdate, enddate });
        }

        /// <summary>
        /// Same nine values as GetChatHisitorMessage, under GetChatHistoryToDownload. The reply URL
        /// comes from ReturnChatHistoryUrlMessage.
        /// </summary>
        public static string GetChatHisitorDownloadMessage(int companyid, int userid, string column, string value, DateTime start, DateTime end, bool isPrecise, int pagesize, int currentpage)
        {
            return string.Format(_GetChatHistoryDownloadBase, new object[] { companyid, userid, column, value, start, end, isPrecise, pagesize, currentpage });
        }

        public static string ReturnChatHistoryUrlMessage(bool isSucceed, string url)
        {
            return string.Format(_ReturnChatHistoryUrlBase, isSucceed, url);
        }

        /// <summary>
        /// Four arguments go straight to the params overload of string.Format, with the message
        /// text last.
        /// </summary>
        public static string GetSendMonitorMessage(int companyid, int userid, Guid chatsessionid, string message)
        {
            return string.Format(_SendMonitorMessageBase, companyid, userid, chatsessionid, message);
        }

        public static string GetChatListMessage(int companyid)
        {
            return string.Format(_GetChatListBase, companyid);
        }

        /// <summary>
        /// flogtype is written as digits after the date range.
        /// </summary>
        public static string GetTimeStatisticsMessage(int companyid, int userid, DateTime startdate, DateTime enddate, int flogtype)
        {
            return string.Format(_GetTimeStatisticsBase, new object[] { companyid, userid, startdate, enddate, flogtype });
        }

        /// <summary>
        /// The reply echoes the date range and flogtype before the XML, so the period it covers is
        /// carried with the data.
        /// </summary>
        public static string ReturnTimeStatisMessage(bool issucceed, DateTime startdate, DateTime enddate, int flogtype, string xml)
        {
            return string.Format(_ReturnTimeStatisBase, new object[] { issucceed, startdate, enddate, flogtype, xml });
        }

        public static string GetLocationStatisticsMessage(int companyid, int userid, int pagesize, int currentpage)
        {
            return string.Format(_GetLocationStatisticsBase, new object[] { companyid, userid, pagesize, currentpage });
        }

        /// <summary>
        /// The reply echoes page size and current page before the XML.
        /// </summary>
        public static string ReturnLocationStatisMessage(bool succeed, int pagesize, int curpage, string xml)
        {
            return string.Format(_ReturnLocationStatisBase, new object[] { succeed, pagesize, curpage, xml });
        }

        /// <summary>
        /// winkey closes the request and is the first value of ReturnSatisfactionDetail, the only
        /// value the reply shares with the request.
        /// </summary>
        public static string GetSatisfactionDetail(int companyid, int userid, int foruserid, DateTime start, DateTime end, bool iscount, string winkey)
        {
            return string.Format(_GetSatisfactionDetailBase, new object[] { companyid, userid, foruserid, start, end, iscount, winkey });
        }

        public static string ReturnSatisfactionDetail(string winkey, string xml)
        {
            return string.Format(_ReturnSatisfactionDetailBase, winkey, xml);
        }

        /// <summary>
        /// The range is passed as separate integers: year, month and day, then tomonth and today.
        /// There is only one year slot.
        /// </summary>
        public static string GetSatisfactionMessage(int companyid, int userid, int foruserid, int year, int month, int day, int tomonth, int today, bool count)
        {
            return string.Format(_GetSatisfactionBase, new object[] { companyid, userid, foruserid, year, month, day, tomonth, today, count });
        }

        /// <summary>
        /// The reply echoes the user id, the date integers and the count flag after the success
        /// flag, then the XML.
        /// </summary>
        public static string ReturnSatisfactionMessage(bool isSucceed, int userid, int year, int month, int day, int tomonth, int today, bool count, string xml)
        {
            return string.Format(_ReturnSatisfactionBase, new object[] { isSucceed, userid, year, month, day, tomonth, today, count, xml });
        }

        /// <summary>
        /// Same nine-slot layout as the satisfaction pair, under GetPerformance and
        /// ReturnPerformance.
        /// </summary>
        public static string GetPerformanceMessage(int companyid, int userid, int foruserid, int year, int month, int day, int tomonth, int today, bool count)
        {
            return string.Format(_GetPerformanceBase, new object[] { companyid, userid, foruserid, year, month, day, tomonth, today, count });
        }

        public static string ReturnPerformanceMessage(bool isSucceed, int userid, int year, int month, int day, int tomonth, int today, bool count, string xml)
        {
            return string.Format(_ReturnPerformanceBase, new object[] { isSucceed, userid, year, month, day, tomonth, today, count, xml });
        }

        public static string GetCompanyInfoMessage(int companyid, int userid)
        {
            return string.Format(_GetCompanyInfo, companyid, userid);
        }

        /// <summary>
        /// The company id is echoed first, then the result flag and the XML.
        /// </summary>
        public static string GetReturnCompanyInfoMessage(int companyid, bool result, string xml)
        {
            return string.Format(_GetCompanyInfoReturnBase, companyid, result, xml);
        }

        /// <summary>
        /// The company XML travels as one field after the two ids.
        /// </summary>
        public static string GetSaveCompanyInfoMessage(int companyid, int userid, string xml)
        {
            return string.Format(_SaveCompanyInfoBase, companyid, userid, xml);
        }

        public static string GetGroupListMessage(int companyid, int userid)
        {
            return string.Format(_GetGroupListBase, companyid, userid);
        }

        public static string Return_GroupList(bool isSucceed, string xml)
        {
            return string.Format(_ReturnGroupListBase, isSucceed, xml);
        }

        public static string Get_UpdateGroupMessage(int companyid, int userid, int groupid, string xml)
        {
            return string.Format(_Update_GroupBase, new object[] { companyid, userid, groupid, xml });
        }

        /// <summary>
        /// isNew prints True or False at {1}, between the success flag and the XML.
        /// </summary>
        public static string Get_ReturnUpdateGroupMessage(bool isSucceed, bool isNew, string xml)
        {
            return string.Format(_Return_UpdateGroupBase, isSucceed, isNew, xml);
        }

        /// <summary>
        /// groupidlist is one text field. The reply from Get_DeleteGroupResultMessage returns it
        /// unchanged after the success flag.
        /// </summary>
        public static string Get_DeleteGroupMessage(int companyid, int userid, string groupidlist)
        {
            return string.Format(_DeleteGroupBase, companyid, userid, groupidlist);
        }

        public static string Get_DeleteGroupResultMessage(bool isSucceed, string groupidlist)
        {
            return string.Format(_Return_DeleteGroupBase, isSucceed, groupidlist);
        }

        public static string Get_SetDefaultGroupMessage(int companyid, int userid, int groupid)
        {
            return string.Format(_SetDefaultGroupBase, companyid, userid, groupid);
        }

        /// <summary>
        /// The reply carries the success flag and the group id as digits.
        /// </summary>
        public static string Get_ReturnSetDefaultGroupMessage(bool isSucceed, int groupid)
        {
            return string.Format(_ReturnSetDefaultGroupBase, isSucceed, groupid);
        }

        /// <summary>
        /// filter and keyword travel as free text after the ids.
        /// </summary>
        public static string GetUserListMessage(int companyid, int userid, string filter, string keyword)
        {
            return string.Format(_GetUserListBase, new object[] { companyid, userid, filter, keyword });
        }

        public static string Return_UserList(bool isSucceed, string xml)
        {
            return string.Format(_ReturnUserListBase, isSucceed, xml);
        }

        /// <summary>
        /// The enable flag prints True or False. The reply repeats the modified user's id and the
        /// flag, then an error text.
        /// </summary>
        public static string Get_EnableUserMessage(int companyid, int userid, int modiuserid, bool enable)
        {
            return string.Format(_Get_EnableUserBase, new object[] { companyid, userid, modiuserid, enable });
        }

        public static string Get_ReturnEnableUserMessage(bool isSucceed, int modiuserid, bool enable, string errinfo)
        {
            return string.Format(_Get_ReturnEnableUserBase, new object[] { isSucceed, modiuserid, enable, errinfo });
        }

        public static string Get_DeleteUserMessage(int companyid, int userid, int deluserid)
        {
            return string.Format(_Get_DeleteUserBase, companyid, userid, deluserid);
        }

        /// <summary>
        /// The reply repeats the deleted user id between the success flag and the error text.
        /// </summary>
        public static string Get_ReturnDeleteUserMessage(bool isSucceed, int deluserid, string errinfo)
        {
            return string.Format(_Get_ReturnDeleteUserBase, isSucceed, deluserid, errinfo);
        }

        public static string Get_UpdateUserMessage(int companyid, int userid, int modiuserid, string userxml)
        {
            return string.Format(_Get_UpdateUserBase, new object[] { companyid, userid, modiuserid, userxml });
        }

        /// <summary>
        /// The reply puts isNew first, then the modified user id, the success flag and the XML.
        /// </summary>
        public static string Get_ReturnUpdateUserMessage(bool isNew, int modiuid, bool isSucceed, string xml)
        {
            return string.Format(_Get_UpdateUserResultBase, new object[] { isNew, modiuid, isSucceed, xml });
        }

        /// <summary>
        /// userid is text here, not an int. The reply builder also takes an autorun value in its
        /// last slot.
        /// </summary>
        public static string Get_CheckExistUserMessage(int companyid, string userid, string autorun)
        {
            return string.Format(_Get_CheckUserBase, companyid, userid, autorun);
        }

        public static string Get_ReturnCheckUserMessage(bool isExist, string autorun)
        {
            return string.Format(_Get_ReturnCheckUserBase, isExist, autorun);
        }

        public static string Get_UserInfoMessage(int autouserid)
        {
            return string.Format(_Get_UserInfoBase, autouserid);
        }

        /// <summary>
        /// isExist prints True or False, followed by the XML.
        /// </summary>
        public static string Get_ReturnUserInfoMessage(bool isExist, string xml)
        {
            return string.Format(_Return_UserInfoBase, isExist, xml);
        }

        /// <summary>
        /// Eight values: the directory id, the isSearch flag, the date range, then filter and
        /// keyword.
        /// </summary>
        public static string GetKnowledgeMessage(int companyid, int userid, int directoryid, bool isSearch, DateTime startdate, DateTime enddate, string filter, string keyword)
        {
            return string.Format(_GetKnowledgeBase, new object[] { companyid, userid, directoryid, isSearch, startdate, enddate, filter, keyword });
        }

        /// <summary>
        /// Echoes the directory id and the isSearch flag before the success flag and the XML.
        /// </summary>
        public static string ReturnKnowledgeMessage(int directoryid, bool isSearch, bool isSucceed, string xml)
        {
            return string.Format(_ReturnKnowledgeBase, directoryid, isSearch, isSucceed, xml);
        }

        /// <summary>
        /// dirlist and itemlist are each passed as a single string, taking one field apiece.
        /// </summary>
        public static string Get_MoveKnowledgeMessage(int companyid, int userid, int targetid, string dirlist, string itemlist)
        {
            return string.Format(_GetMoveKnowledgeBase, new object[] { companyid, userid, targetid, dirlist, itemlist });
        }

        public static string Return_MoveKnowledgeMessage(bool isSucceed, string info)
        {
            return string.Format(_ReturnMoveKnowledgeBase, isSucceed, info);
        }

        public static string Get_DirectoryListMessage(int companyid)
        {
            return string.Format(_GetDirectoryListBase, companyid);
        }

        public static string Return_DirectoryListMessage(bool isSucceed, string xml)
        {
            return string.Format(_ReturnDirectoryListBase, isSucceed, xml);
        }

        /// <summary>
        /// Same single-string lists as the move request, without a target id.
        /// </summary>
        public static string Get_DeleteKnowledgeMessage(int companyid, int userid, string dirlist, string itemlist)
        {
            return string.Format(_DeleteKnowledgeBase, new object[] { companyid, userid, dirlist, itemlist });
        }

        public static string Return_DeleteKnowledgeMessage(bool isSucceed, string info)
        {
            return string.Format(_ReturnDeleteKnowledgeBase, isSucceed, info);
        }

        public static string Get_SaveKnowledgeMessage(int companyid, int userid, string xml)
        {
            return string.Format(_SaveKnowledgeBase, companyid, userid, xml);
        }

        /// <summary>
        /// The error text sits between the success flag and the XML.
        /// </summary>
        public static string Return_SaveKnowledgeMessage(bool isSucceed, string errinfo, string xml)
        {
            return string.Format(_ReturnSaveKnowledgeBase, isSucceed, errinfo, xml);
        }

        /// <summary>
        /// Nine values: the forExport flag at {2}, paging at {3} and {4}, the dates, then filter
        /// and keyword.
        /// </summary>
        public static string GetSystemLogMessage(int companyid, int userid, bool forExport, int pagesize, int currentpage, DateTime startdate, DateTime enddate, string filter, string keyword)
        {
            return string.Format(_GetSystemLogBase, new object[] { companyid, userid, forExport, pagesize, currentpage, startdate, enddate, filter, keyword });
        }

        /// <summary>
        /// The reply echoes forExport at {1}.
        /// </summary>
        public static string ReturnSystemLog(bool isSucceed, bool forExport, string xml)
        {
            return string.Format(_ReturnSystemLogBase, isSucceed, forExport, xml);
        }

        public static string Get_UpdateSystemSettingMessage(int companyid, int userid, string xml)
        {
            return string.Format(_Get_UpdateSystemSettingBase, companyid, userid, xml);
        }

        public static string GetSavePageSettingMessage(int companyid, int userid, string xml)
        {
            return string.Format(_SavePageSettingBase, companyid, userid, xml);
        }

        public static string Get_UpdateRejectedWordMessage(int companyid, int userid, string word)
        {
            return string.Format(_Get_UpdateRejectedWordBase, companyid, userid, word);
        }

        public static string Get_UpdateRejectedIPMessage(int companyid, int userid, string iplist)
        {
            return string.Format(_Get_UpdateRejectedIPBase, companyid, userid, iplist);
        }

        /// <summary>
        /// The language and both password strings travel in one message, after the ids.
        /// </summary>
        public static string Get_UpdateLangAndPassMessage(int companyid, int userid, string lang, string oldpass, string newpass)
        {
            return string.Format(_Get_UpdateLangAndPassBase, new object[] { companyid, userid, lang, oldpass, newpass });
        }

        public static string GetDefaultSettingMessage(string xml)
        {
            return string.Format(_GetDefaultSettingBase, xml);
        }

        /// <summary>
        /// autorun at {0}, then the XML.
        /// </summary>
        public static string ReturnDefaultSettingMessage(string autorun, string xml)
        {
            return string.Format(_ReturnDefaultSettingBase, autorun, xml);
        }

        public static string GetLanguageMessage(int companyid, int userid)
        {
            return string.Format(_GetLanguageBase, companyid, userid);
        }

        /// <summary>
        /// Four values: both ids, the success flag, then the language text.
        /// </summary>
        public static string ReturnLanguageMessage(int companyid, int userid, bool isSucceed, string language)
        {
            return string.Format(_ReturnLanguageBase, new object[] { companyid, userid, isSucceed, language });
        }

        public static string ReturnDefaultPageSettingMessage(string xml)
        {
            return string.Format(_ReturnDefaultPageSettingBase, xml);
        }

        /// <summary>
        /// Request with company and user id; RejectedIP_ReturnMessage answers with a success flag
        /// and XML.
        /// </summary>
        public static string GetRejectedIPMessage(int companyid, int userid)
        {
            return string.Format(_GetRejectedIPMessBase, companyid, userid);
        }

        public static string RejectedIP_ReturnMessage(bool isSucceed, string xml)
        {
            return string.Format(_ReturnRejectedIPMessBase, isSucceed, xml);
        }

        public static string GetRejectedWordMessage(int companyid, int userid)
        {
            return string.Format(_GetRejectedWordMessBase, companyid, userid);
        }

        public static string RejectedWord_ReturnMessage(bool isSucceed, string xml)
        {
            return string.Format(_ReturnRejectedWordMessBase, isSucceed, xml);
        }

        /// <summary>
        /// The settings request and its reply follow the same two-value pattern as the rejected IP
        /// and word pairs.
        /// </summary>
        public static string GetSystemSettingMessage(int companyid, int userid)
        {
            return string.Format(_GetSystemSettingMessBase, companyid, userid);
        }

        public static string SystemSetting_ReturnMessage(bool isSucceed, string xml)
        {
            return string.Format(_ReturnSettingMessBase, isSucceed, xml);
        }

        public static string GetPageSettingMessage(int companyid, int userid)
        {
            return string.Format(_GetPageSettingMessBase, companyid, userid);
        }

        public static string PageSetting_ReturnMessage(bool isSucceed, string xml)
        {
            return string.Format(_ReturnPageMessBase, isSucceed, xml);
        }

        /// <summary>
        /// The administrator's text goes last, after the company and user ids.
        /// </summary>
        public static string GetAdminSendMessage(int companyid, int userid, string message)
        {
            return string.Format(_SendAdministratorMessageBase, companyid, userid, message);
        }
    }
}
