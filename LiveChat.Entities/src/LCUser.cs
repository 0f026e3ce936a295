/*
 * Holds the signed-in client's whole session in static fields: identity and credentials, the TCP
 * connection, server address, settings, company data, visitor and chat dictionaries, and cached
 * lookup data sets. Other code reads and replaces these through plain static properties. Init puts
 * most fields back to empty or default values so a new logon starts from a known state. Send,
 * Logon, Logout and SendActivate build protocol messages through MessageClass from the stored
 * identity and write them to the TcpCli; they write nothing while no connected client is assigned,
 * so TCPClient and the identity fields must be set first. The server clock is derived as
 * ServerDateTime plus SysTimer's elapsed time, and three events hand alert, flash and logout
 * notifications to subscribers.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using LiveChat.Entities;
using System.Data;
using System.Diagnostics;

namespace LiveChat.Entities
{
    /// <summary>
    /// Static, so there is a single session per application domain and every form and thread that
    /// touches it shares the same fields.
    /// </summary>
    public static class LCUser
    {
        /// <summary>
        /// Init does not touch this field, so a value set for one session stays until it is
        /// assigned again.
        /// </summary>
        static System.Guid m_LCUser_AuthCode = System.Guid.Empty;

        /// <summary>
        /// Read by Send and SendActivate; null until assigned through TCPClient, and Init sets it
        /// back to null.
        /// </summary>
        static TcpCli m_LCUser_TcpClient = null;

        /// <summary>
        /// Assigned through ExceptionFileDirectory, which also pushes the same folder to both error
        /// loggers; Init leaves it unchanged.
        /// </summary>
        static string m_LCUser_ExceptionFileDirectory;

        static int m_LCUser_CompanyId;

        static string m_LCUser_UserName;

        static int m_LCUser_AutoUserId;

        static string m_LCUser_UserId;

        /// <summary>
        /// Init sets this to Offline; Logon reads it only to decide the invisible flag of the logon
        /// message.
        /// </summary>
        static UserStastus m_LCUser_Status;

        static bool m_NotifyIconFlash = false;

        static TestLiveUser m_LCUser_User;

        /// <summary>
        /// While true, FlashWindow does not raise OnFlashWindow; within this class it is only ever
        /// set to false, by Init.
        /// </summary>
        public static bool Flashing = false;

        static string m_LCUser_Password;

        /// <summary>
        /// Sent in the logon message and not reset by Init, so it normally needs setting only once
        /// per process.
        /// </summary>
        static string m_LCUser_Version;

        static UserType m_LCUser_UserType = UserType.UNKNOW;

        /// <summary>
        /// Counts keyed by string; Init replaces this and the overseas dictionary with new empty
        /// ones instead of clearing them.
        /// </summary>
        static Dictionary<string, int> m_ChinaVisitor = new Dictionary<string, int>();

        static Dictionary<string, int> m_OverseasVisitor = new Dictionary<string, int>();

        static DataSet m_CompanyNews = null;

        /// <summary>
        /// Init assigns a new empty list here and to RejectedWords, so code still holding the old
        /// list reference keeps the old contents.
        /// </summary>
        static List<string> m_RejectedIPs = new List<string>();

        static List<string> m_RejectedWords = new List<string>();

        /// <summary>
        /// Stays null until the UserChatList getter first runs, which creates an empty dictionary.
        /// </summary>
        static Dictionary<Guid, LCUserChatSessionClass> m_UserChatList = null;

        static DataTable m_GroupsList = null;

        static DataTable m_UsersList = null;

        static DataSet m_KnowledgeDirectoryList = null;

        static List<string> m_KnowKeywords = null;

        static DataSet m_ServiceLinks = null;

        static DataSet m_ServiceGeneralWords = null;

        static DataSet m_ServiceKnowledge = null;

        /// <summary>
        /// Language code passed to CommonClass by the one-argument language-string helpers; Init
        /// does not reset it.
        /// </summary>
        static int m_clientLanguage = ClientLanguageType.Simplified_Chinese;

        /// <summary>
        /// Starts at DateTime.MinValue and Init sets it back to that value.
        /// </summary>
        static DateTime m_KnowledgeLastUpdate = DateTime.MinValue;

        /// <summary>
        /// Nullable so that no value can be told apart from a real time; Init sets it back to null.
        /// </summary>
        static DateTime? m_KnowledgeVersion = null;

        static bool m_IsMainFormReady = false;

        static bool m_IsMainFormOpened = false;
        static bool m_IsViewPageWindowOpened = false;

        static Queue<string> m_MessageQueue = new Queue<string>();

        /// <summary>
        /// WebSend throws while this is null or empty.
        /// </summary>
        static string m_WebRoot = "";

        /// <summary>
        /// The proxy fields and m_allowsound below keep their values across Init.
        /// </summary>
        static int m_ProxyType = 0;

        static string m_ProxyInfo = "";

        static bool m_allowsound = true;

        /// <summary>
        /// Resets session state before a new logon. Fields it leaves alone keep their values:
        /// AuthCode, Version, client language, proxy settings, AllowSound, ExceptionFileDirectory,
        /// ServerPort, hotkey data and the monitor chat history data set.
        /// </summary>
        public static void Init()
        {
            m_ServerDateTime = DateTime.MinValue;
            // A new stopwatch starts stopped with zero elapsed time, so curWinSystemDateTime
            // equals ServerDateTime until other code starts SysTimer.
            m_sw = new System.Diagnostics.Stopwatch();
            m_LastServerFeeback = DateTime.MinValue;
            m_IsMainFormReady = false;
            m_IsMainFormOpened = false;
            m_IsViewPageWindowOpened = false;
            m_MessageQueue = new Queue<string>();
            m_WebRoot = "";
            // Only the reference is cleared; after this Send and SendActivate write nothing until
            // a new TcpCli is assigned.
            m_LCUser_TcpClient = null;
            m_LCUser_CompanyId = 0;
            m_LCUser_UserName = "";
            m_LCUser_AutoUserId = 0;
            m_LCUser_UserId = "";
            m_LCUser_Status = UserStastus.Offline;
            m_LCUser_User = null;
            m_LCUser_Password = "";
            m_LCUser_UserType = UserType.UNKNOW;
            m_LCUser_ServerIP = "";
            m_LCUser_ServerUrl = "";
            m_DefaultPageSetting = null;
            m_DefaultSetting = null;
            m_AdminUserDataSet = null;
            m_AdminGroupDataSet = null;
            m_AdminSystemLogExportDataSet = null;
            m_serviceofflinemessages = null;
            m_servicechathistorydataset = null;
            m_PageSetting = null;
            m_Setting = null;
            m_CompanyEntity = null;
            m_UnreplyOfflineMessageCount = 0;
            m_VisitorDict_All = new Dictionary<Guid, TestVisitor>();
            m_ServiceVisitorViewPageTable = null;
            m_VisitorChatRequestList = new Dictionary<Guid, Guid>();
            m_VisitorChatIDList = new Dictionary<Guid, string>();
            m_MyChatVisitorLists = new Dictionary<Guid, Guid>();
            if (SysTimer != null && !SysTimer.IsRunning)
            {
                SysTimer.Reset();
            }
            m_MonitorChatList = null;
            m_ServiceKnowledge = null;
            m_ServiceGeneralWords = null;
            m_ServiceLinks = null;
            // -1 marks the group count as not yet computed, so the next read of UserHasGroup
            // counts User.UserGroups again.
            m_IsNoGroup = -1;
            m_GroupsList = null;
            m_UsersList = null;
            // The UserChatList getter recreates an empty dictionary on the next read, so callers
            // never see null from it.
            m_UserChatList = null;
            m_RejectedIPs = new List<string>();
            m_RejectedWords = new List<string>();
            m_CompanyNews = null;
            m_KnowKeywords = null;
            m_KnowledgeDirectoryList = null;
            m_ChinaVisitor = new Dictionary<string, int>();
            m_OverseasVisitor = new Dictionary<string, int>();
            m_TransferChatId = new Dictionary<Guid, string>();
            m_ReceivedTransfer = new Dictionary<Guid, DateTime>();
            m_SentTransfer = new Dictionary<Guid, DateTime>();
            m_KnowledgeLastUpdate = DateTime.MinValue;
            m_KnowledgeVersion = null;
            m_LastChatingList = new Dictionary<Guid, Guid>();
            m_settingData = null;
            m_promptingData = null;
            SettingDataChange = true;
            // Clearing the three events drops every subscribed handler, so UI code must subscribe
            // again after each Init.
            OnAlertLogout = null;
            OnFlashWindow = null;
            Flashing = false;
            OnShowAlert = null;
            m_NotifyIconFlash = false;
        }

        public static void Connect()
        {
            UserMessageProcessor.ClientConnect();
        }

        public static void Disconnect()
        {
            UserMessageProcessor.ClientDisconnect();
        }

        public static bool NotifyIconFlash
        {
            get { return m_NotifyIconFlash; }
            set { m_NotifyIconFlash = value; }
        }

        public static event ShowAlert OnShowAlert;

        /// <summary>
        /// Raises OnShowAlert only when a handler is subscribed; otherwise the alert is silently
        /// dropped.
        /// </summary>
        public static void ShowAlert(object sender, AlertEventArgs e)
        {
            if (OnShowAlert != null)
                OnShowAlert(sender, e);
        }

        public static event DefaultEvent OnFlashWindow;

        /// <summary>
        /// Does nothing when no handler is subscribed or while Flashing is true; setting Flashing
        /// to true is left to callers.
        /// </summary>
        public static void FlashWindow(object sender, DefaultEventArgs e)
        {
            if (OnFlashWindow != null && !Flashing)
                OnFlashWindow(sender, e);
        }

        public static event DefaultEvent OnAlertLogout;

        /// <summary>
        /// Same pattern as ShowAlert: the logout notice goes nowhere when no handler is subscribed.
        /// </summary>
        public static void ExecuteAlertLogout(object sender, DefaultEventArgs e)
        {
            if (OnAlertLogout != null)
                OnAlertLogout(sender, e);
        }

        /// <summary>
        /// Writes nothing, and raises no error, when no client is assigned or it reports not
        /// connected. Exceptions from TcpCli.Send are logged with a fixed message and then rethrown
        /// to the caller.
        /// </summary>
        public static void Send(string message)
        {
            try
            {
                if (m_LCUser_TcpClient != null && m_LCUser_TcpClient.IsConnected)
                {
                    m_LCUser_TcpClient.Send(message);
                }
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "执行Send方法出错");
                throw ex;
            }
        }

        public static void Logon()
        {
            // Built from CompanyId, UserId, Password and Version, plus a flag that is true only
            // when Status is Invisible. These must be set before calling, and TCPClient must be
            // connected, or Send writes nothing.
            Send(Entities.MessageClass.GetLogonMessage(LCUser.CompanyId, LCUser.UserId, LCUser.Password, LCUser.Status == UserStastus.Invisible, m_LCUser_Version));
        }

        public static void Logout()
        {
            // Uses the numeric AutoUserId, not the string UserId that Logon sends.
            Send(Entities.MessageClass.GetLogoutMessage(LCUser.CompanyId, LCUser.AutoUserId));
        }

        /// <summary>
        /// The connection check comes before building the message because the message reads
        /// ClientSession from the client, which would fail on a null client.
        /// </summary>
        public static void SendActivate()
        {
            if (m_LCUser_TcpClient != null && m_LCUser_TcpClient.IsConnected)
            {
                Send(MessageClass.GetSocketTest(m_LCUser_CompanyId, m_LCUser_AutoUserId, m_LCUser_TcpClient.ClientSession.ID.ID));
            }
        }


        /// <summary>
        /// Returns null both when VisitorDict_All has been set to null and when the id is not a
        /// key, so callers cannot tell these cases apart.
        /// </summary>
        public static TestVisitor FindVisitorById(Guid vid)
        {
            if (VisitorDict_All == null)
                return null;

            if (VisitorDict_All.ContainsKey(vid))
            {
                return VisitorDict_All[vid];
            }
            return null;
        }

        public static Dictionary<string, int> ChinaVisitorCount
        {
            get { return m_ChinaVisitor; }
            set { m_ChinaVisitor = value; }
        }

        public static Dictionary<string, int> OverseasVisitorCount
        {
            get { return m_OverseasVisitor; }
            set { m_OverseasVisitor = value; }
        }

        public static DataSet CompanyNews
        {
            get { return m_CompanyNews; }
            set { m_CompanyNews = value; }
        }

        public static List<string> RejectedIPs
        {
            get { return m_RejectedIPs; }
            set { m_RejectedIPs = value; }
        }

        public static List<string> RejectedWords
        {
            get { return m_RejectedWords; }
            set { m_RejectedWords = value; }
        }

        /// <summary>
        /// Created lazily, so the getter never returns null even right after Init or after null is
        /// assigned through the setter.
        /// </summary>
        public static Dictionary<Guid, LCUserChatSessionClass> UserChatList
        {
            get
            {
                if (m_UserChatList == null)
                {
                    m_UserChatList = new Dictionary<Guid, LCUserChatSessionClass>();
                }
                return m_UserChatList;
            }
            set { m_UserChatList = value; }
        }

        public static DataTable GroupsList
        {
            get { return m_GroupsList; }
            set { m_GroupsList = value; }
        }

        public static DataTable UsersList
        {
            get { return m_UsersList; }
            set { m_UsersList = value; }
        }

        public static DataSet KnowledgeDirectoryList
        {
            get { return m_KnowledgeDirectoryList; }
            set { m_KnowledgeDirectoryList = value; }
        }

        public static List<string> KnowKeywords
        {
            get { return m_KnowKeywords; }
            set { m_KnowKeywords = value; }
        }

        public static DataSet ServiceLinks
        {
            get { return m_ServiceLinks; }
            set { m_ServiceLinks = value; }
        }

        public static DataSet ServiceGeneralWords
        {
            get { return m_ServiceGeneralWords; }
            set { m_ServiceGeneralWords = value; }
        }



        public static DataSet ServiceKnowledgeDataSet
        {
            get { return m_ServiceKnowledge; }
            set { m_ServiceKnowledge = value; }
        }



        /// <summary>
        /// The message argument is not read; the method only checks WebRoot.
        /// </summary>
        public static void WebSend(string message)
        {
            if (String.IsNullOrEmpty(m_WebRoot))
            {
                throw new Exception("WEBROOT");
            }
        }

        public static int ClientLanugage
        {
            get { return m_clientLanguage; }
            set { m_clientLanguage = value; }
        }

        /// <summary>
        /// Uses the stored client language; the overloads below take the language code explicitly.
        /// </summary>
        public static string GetLanguageStringForRead(string str)
        {
            return CommonClass.GetLanguageStringForRead(str, m_clientLanguage);
        }
        public static string GetLanguageStringSimple(string str)
        {
            return CommonClass.GetLanguageStringForSimple(str, m_clientLanguage);
        }

        public static string GetLanguageStringForRead(string str, int language)
        {
            return CommonClass.GetLanguageStringForRead(str, language);
        }

        public static string GetLanguageStringForEdit(string str)
        {
            return CommonClass.GetLanguageString(str, m_clientLanguage);
        }

        /// <summary>
        /// A null argument yields an empty string; any other object goes through ToString first.
        /// </summary>
        public static string GetLanguageStringForEdit(object str, int language)
        {
            if (str == null)
                return "";
            return CommonClass.GetLanguageString(str.ToString(), language);
        }

        public static string GetLanguageStringForEdit(string str, int language)
        {
            return CommonClass.GetLanguageString(str, language);
        }

        public static DateTime KnowledgeLastUpdate
        {
            get { return m_KnowledgeLastUpdate; }
            set { m_KnowledgeLastUpdate = value; }
        }

        public static DateTime? KnowledgeVersion
        {
            get { return m_KnowledgeVersion; }
            set { m_KnowledgeVersion = value; }
        }

        public static bool IsMainFormReady
        {
            get { return m_IsMainFormReady; }
            set { m_IsMainFormReady = value; }
        }

        public static bool IsMainFormOpened
        {
            get { return m_IsMainFormOpened; }
            set { m_IsMainFormOpened = value; }
        }

        public static bool IsViewPageWindowOpened
        {
            get { return m_IsViewPageWindowOpened; }
            set { m_IsViewPageWindowOpened = value; }
        }

        public static Queue<string> MessageQueue
        {
            get { return m_MessageQueue; }
            set { m_MessageQueue = value; }
        }

        public static string WebRoot
        {
            get { return m_WebRoot; }
            set { m_WebRoot = value; }
        }


        public static int ProxyType
        {
            get { return m_ProxyType; }
            set { m_ProxyType = value; }
        }

        public static string ProxySocks5
        {
            get { return m_ProxyInfo; }
            set { m_ProxyInfo = value; }
        }

        /// <summary>
        /// The setter passes the same folder to UserErrorLog and ErrorLoger, so both log there. The
        /// getter returns only the stored value, so a path changed directly on a logger is not
        /// reflected here.
        /// </summary>
        public static string ExceptionFileDirectory
        {
            get { return m_LCUser_ExceptionFileDirectory; }
            set
            {
                m_LCUser_ExceptionFileDirectory = value;
                UserErrorLog.LogDirectorPath = value;
                ErrorLoger.LogDirectorPath = value;
            }
        }

        public static bool AllowSound
        {
            get
            {
                return m_allowsound;
            }
            set
            {
                m_allowsound = value;
            }
        }

        public static Guid AuthCode
        {
            get { return m_LCUser_AuthCode; }
            set { m_LCUser_AuthCode = value; }
        }

        public static TcpCli TCPClient
        {
            get { return m_LCUser_TcpClient; }
            set { m_LCUser_TcpClient = value; }
        }

        public static TestLiveUser User
        {
            get { return m_LCUser_User; }
            set { m_LCUser_User = value; }
        }

        public static int CompanyId
        {
            get { return m_LCUser_CompanyId; }
            set { m_LCUser_CompanyId = value; }
        }

        public static int AutoUserId
        {
            get { return m_LCUser_AutoUserId; }
            set { m_LCUser_AutoUserId = value; }
        }

        public static string UserId
        {
            get { return m_LCUser_UserId; }
            set { m_LCUser_UserId = value; }
        }

        public static string UserName
        {
            get { return m_LCUser_UserName; }
            set { m_LCUser_UserName = value; }
        }

        public static UserStastus Status
        {
            get { return m_LCUser_Status; }
            set { m_LCUser_Status = value; }
        }

        /// <summary>
        /// -1 means not computed yet; otherwise it holds the cached number of groups, with 0 for
        /// none.
        /// </summary>
        static int m_IsNoGroup = -1;
        /// <summary>
        /// Counted once from User.UserGroups on first read and cached until Init resets the cache
        /// to -1, so later changes to User's groups are not seen. Example: three groups caches 3
        /// and returns true; a null or empty array caches 0 and returns false. User must be set
        /// before the first read.
        /// </summary>
        public static bool UserHasGroup
        {
            get
            {
                if (m_IsNoGroup < 0)
                {
                    if (User.UserGroups == null || User.UserGroups.Length <= 0)
                    {
                        m_IsNoGroup = 0;
                    }
                    else
                    {
                        m_IsNoGroup = User.UserGroups.Length;
                    }
                }
                return m_IsNoGroup > 0;
            }
        }

        public static string Password
        {
            get { return m_LCUser_Password; }
            set { m_LCUser_Password = value; }
        }

        public static string Version
        {
            get { return m_LCUser_Version; }
            set { m_LCUser_Version = value; }
        }

        public static UserType UserType
        {
            get { return m_LCUser_UserType; }
            set { m_LCUser_UserType = value; }
        }

        static DataSet m_HotkeyData = null;
        static DataSet m_promptingData = null;
        /// <summary>
        /// Public field that starts true; Init sets it to true again.
        /// </summary>
        public static bool SettingDataChange = true;
        static DataSet m_settingData = null;

        /// <summary>
        /// Not cleared by Init, unlike the prompting and setting data sets.
        /// </summary>
        public static DataSet HotketData
        {
            get { return m_HotkeyData; }
            set { m_HotkeyData = value; }
        }

        public static DataSet PromptingData
        {
            get { return m_promptingData; }
            set { m_promptingData = value; }
        }

        public static DataSet SettingData
        {
            get { return m_settingData; }
            set { m_settingData = value; }
        }

        static string m_LCUser_ServerIP = "";
        static string m_LCUser_ServerUrl = "";

        public static string ServerIP
        {
            get { return m_LCUser_ServerIP; }
            set { m_LCUser_ServerIP = value; }
        }

        public static string ServerUrl
        {
            get { return m_LCUser_ServerUrl; }
            set { m_LCUser_ServerUrl = value; }
        }

        /// <summary>
        /// Backed by m_LCUser_ServerPort, which Init leaves unchanged.
        /// </summary>
        public static int ServerPort
        {
            get { return m_LCUser_ServerPort; }
            set { m_LCUser_ServerPort = value; }
        }

        static int m_LCUser_ServerPort;

        static DataSet m_serviceofflinemessages;

        static DataSet m_servicechathistorydataset;

        /// <summary>
        /// Not reset by Init, unlike the service chat history data set.
        /// </summary>
        static DataSet m_monitorchathistorydataset;

        static TestPageSetting m_DefaultPageSetting = null;
        static TestSystemSetting m_DefaultSetting = null;
        static DataSet m_AdminSystemLogExportDataSet = null;
        static DataSet m_AdminUserDataSet = null;
        static DataSet m_AdminGroupDataSet = null;

        public static TestPageSetting DefaultPageSetting
        {
            get { return m_DefaultPageSetting; }
            set { m_DefaultPageSetting = value; }
        }

        public static TestSystemSetting DefaultSetting
        {
            get { return m_DefaultSetting; }
            set { m_DefaultSetting = value; }
        }

        public static DataSet AdminSystemLogExportDataSet
        {
            get { return m_AdminSystemLogExportDataSet; }
            set { m_AdminSystemLogExportDataSet = value; }
        }

        public static DataSet AdminUserDataSet
        {
            get { return m_AdminUserDataSet; }
            set { m_AdminUserDataSet = value; }
        }

        public static DataSet AdminGroupDataSet
        {
            get { return m_AdminGroupDataSet; }
            set { m_AdminGroupDataSet = value; }
        }

        public static DataSet ServiceOfflineMessages
        {
            get { return m_serviceofflinemessages; }
            set { m_serviceofflinemessages = value; }
        }

        public static DataSet ServiceChatHistoryDataSet
        {
            get { return m_servicechathistorydataset; }
            set { m_servicechathistorydataset = value; }
        }

        public static DataSet MonitorChatHistoryDataSet
        {
            get { return m_monitorchathistorydataset; }
            set { m_monitorchathistorydataset = value; }
        }

        static TestPageSetting m_PageSetting = null;
        static TestSystemSetting m_Setting = null;
        static TestCompany m_CompanyEntity = null;

        public static TestPageSetting PageSetting
        {
            get { return m_PageSetting; }
            set { m_PageSetting = value; }
        }

        public static TestSystemSetting Setting
        {
            get { return m_Setting; }
            set { m_Setting = value; }
        }

        public static TestCompany CompanyEntity
        {
            get { return m_CompanyEntity; }
            set { m_CompanyEntity = value; }
        }

        /// <summary>
        /// Init sets this back to 0.
        /// </summary>
        static int m_UnreplyOfflineMessageCount = 0;
        public static int UnreplyOfflineMessageCount
        {
            get { return m_UnreplyOfflineMessageCount; }
            set { m_UnreplyOfflineMessageCount = value; }
        }

        /// <summary>
        /// Keyed by visitor id; FindVisitorById looks visitors up here. Init replaces it with a new
        /// empty dictionary.
        /// </summary>
        static Dictionary<Guid, TestVisitor> m_VisitorDict_All = new Dictionary<Guid, TestVisitor>();
        public static Dictionary<Guid, TestVisitor> VisitorDict_All
        {
            get { return m_VisitorDict_All; }
            set { m_VisitorDict_All = value; }
        }

        static DataTable m_ServiceVisitorViewPageTable = null;
        public static DataTable ServiceVisitorViewPageTable
        {
            get { return m_ServiceVisitorViewPageTable; }
            set { m_ServiceVisitorViewPageTable = value; }
        }

        static Dictionary<Guid, Guid> m_VisitorChatRequestList = new Dictionary<Guid, Guid>();

        /// <summary>
        /// ChatRequestId - ChatId List
        /// </summary>
        public static Dictionary<Guid, Guid> VisitorChatRequestList
        {
            get { return m_VisitorChatRequestList; }
            set { m_VisitorChatRequestList = value; }
        }


        static Dictionary<Guid, string> m_VisitorChatIDList = new Dictionary<Guid, string>();
        public static Dictionary<Guid, string> VisitorChatIDList
        {
            get { return m_VisitorChatIDList; }
            set { m_VisitorChatIDList = value; }
        }

        static Dictionary<Guid, Guid> m_MyChatVisitorLists = new Dictionary<Guid, Guid>();
        public static Dictionary<Guid, Guid> MyChatVisitorLists
        {
            get { return m_MyChatVisitorLists; }
            set { m_MyChatVisitorLists = value; }
        }

        /// <summary>
        /// Base time for curWinSystemDateTime; Init sets it back to DateTime.MinValue.
        /// </summary>
        static DateTime m_ServerDateTime = DateTime.MinValue;
        public static DateTime ServerDateTime
        {
            get { return m_ServerDateTime; }
            set { m_ServerDateTime = value; }
        }

        static Stopwatch m_sw = new System.Diagnostics.Stopwatch();
        public static Stopwatch SysTimer
        {
            get { return m_sw; }
            set { m_sw = value; }
        }

        static DateTime m_curWinSystemDateTime;
        /// <summary>
        /// The getter recomputes the value from ServerDateTime and SysTimer on every read, so a
        /// value assigned through the setter is replaced on the next read. Example: ServerDateTime
        /// 10:00:00 and 90,000 ms elapsed gives 10:01:30.
        /// </summary>
        public static DateTime curWinSystemDateTime
        {
            get
            {
                m_curWinSystemDateTime = m_ServerDateTime.AddMilliseconds((double)m_sw.ElapsedMilliseconds);
                return m_curWinSystemDateTime;
            }
            set
            {
                m_curWinSystemDateTime = value;
            }
        }

        static DataSet m_MonitorChatList = null;
        public static DataSet MonitorChatList
        {
            get { return m_MonitorChatList; }
            set { m_MonitorChatList = value; }
        }

        /// <summary>
        /// Init replaces this and the transfer and last-chatting dictionaries below with new empty
        /// ones.
        /// </summary>
        static Dictionary<Guid, string> m_TransferChatId = new Dictionary<Guid, string>();
        public static Dictionary<Guid, string> TransferChatIdList
        {
            get { return m_TransferChatId; }
            set { m_TransferChatId = value; }
        }

        static Dictionary<Guid, Guid> m_LastChatingList = new Dictionary<Guid, Guid>();
        public static Dictionary<Guid, Guid> LastChatingList
        {
            get { return m_LastChatingList; }
            set { m_LastChatingList = value; }
        }

        static Dictionary<Guid, DateTime> m_ReceivedTransfer = new Dictionary<Guid, DateTime>();
        public static Dictionary<Guid, DateTime> ReceivedTransferList
        {
            get { return m_ReceivedTransfer; }
            set { m_ReceivedTransfer = value; }
        }

        static Dictionary<Guid, DateTime> m_SentTransfer = new Dictionary<Guid, DateTime>();
        public static Dictionary<Guid, DateTime> SentTransferList
        {
            get { return m_SentTransfer; }
            set { m_SentTransfer = value; }
        }

        /// <summary>
        /// Starts at DateTime.MinValue and Init sets it back to that value.
        /// </summary>
        static DateTime m_LastServerFeeback = DateTime.MinValue;
        public static DateTime LastServerFeeback
        {
            get { return m_LastServerFeeback; }
            set { m_LastServerFeeback = value; }
        }
    }
}
