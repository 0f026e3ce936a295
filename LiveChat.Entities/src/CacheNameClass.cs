/*
 * Builds the string keys under which company, group, visitor, chat-session, knowledge-base and
 * offline-message data are stored, along with several cookie and session names. It does this by
 * formatting fixed patterns with a company id, a group or user id, a Guid or an email. Each
 * pattern is a private static string read by one or two public static methods, so a writer and a
 * reader that call the same method with the same arguments arrive at the same key. Most patterns
 * begin with the company id and a dot, as in "12.Setting", while some chat and offline-message
 * patterns carry only a Guid. Guids and emails are lowercased before formatting. No per-call state
 * is kept; the patterns and public name fields are set once at type initialization.
 */
using System;

namespace LiveChat.Entities
{
    /// <summary>
    /// 缓存名称类
    /// </summary>
    public class CacheNameClass
    {
        /// <summary>
        /// A bare prefix rather than a complete key; no method in this class appends anything to
        /// it.
        /// </summary>
        public static string WebMessageCacheNameBase = "LiveChatWebMessage_";
        
        #region [ 企业缓存名称定义 ]

        /// <summary>
        /// Not formatted with any id, so every caller gets the same single key, unlike the
        /// per-company keys below.
        /// </summary>
        private static string _CompanyList = "CompanyList";
        /// <summary>
        /// 获取企业缓存名称
        /// </summary>
        public static string CompanyList
        {
            get { return _CompanyList; }
        }

        private static string _KnowledgeLastUpdate = "{0}.Knowledge.LastUpdate";
        /// <summary>
        /// 获取企业知识库更新时间
        /// </summary>
        /// <param name="companyid"></param>
        /// <returns></returns>
        public static string GetCompanyKnowledgeUpdateKey(int companyid)
        {
            // For company 12 this returns "12.Knowledge.LastUpdate"; the id is not checked, so 0
            // or a negative id is formatted just the same.
            return string.Format(_KnowledgeLastUpdate, companyid);
        }



        /// <summary>
        /// Company-scoped keys follow the shape "{companyid}.{Suffix}"; GetCompanyName(7) returns
        /// "7.Company".
        /// </summary>
        private static string _CompanyBase = "{0}.Company";
        /// <summary>
        /// 获取企业缓存名称
        /// </summary>
        /// <param name="companyid"></param>
        /// <returns></returns>
        public static string GetCompanyName(int companyid)
        {
            return string.Format(_CompanyBase, companyid);
        }

        private static string _CompanyNewsBase = "{0}.News";
        /// <summary>
        /// 获取企业新闻缓存名称
        /// </summary>
        /// <param name="companyid"></param>
        /// <returns></returns>
        public static string GetCompanyNewsName(int companyid)
        {
            return string.Format(_CompanyNewsBase, companyid);
        }

        /// <summary>
        /// The news key "7.News" is a leading part of this one, "7.News.Url", which matters to any
        /// code that matches keys by prefix.
        /// </summary>
        private static string _CompanyNewsFileName = "{0}.News.Url";
        /// <summary>
        /// 获取企业新闻缓存文件名称
        /// </summary>
        /// <param name="companyid"></param>
        /// <returns></returns>
        public static string GetCompanyNewsFileName(int companyid)
        {
            return string.Format(_CompanyNewsFileName, companyid);
        }

        /// <summary>
        /// Per-company settings live at "{id}.Setting", kept apart from the fixed DefaultSetting
        /// key returned by GetDefaultSettingName.
        /// </summary>
        private static string _CompanySettingBase = "{0}.Setting";
        /// <summary>
        /// 获取企业样式缓存名称
        /// </summary>
        /// <param name="companyid"></param>
        /// <returns></returns>
        public static string GetCompanySettingName(int companyid)
        {
            return string.Format(_CompanySettingBase, companyid);
        }

        private static string _CompanyRejectedWordBase = "{0}.RejectedWord";
        /// <summary>
        /// 获取企业拒绝词语
        /// </summary>
        /// <param name="companyid"></param>
        /// <returns></returns>
        public static string GetCompanyRejectedWordName(int companyid)
        {
            return string.Format(_CompanyRejectedWordBase, companyid);
        }

        private static string _CompanyRejectedIPBase = "{0}.RejectedIP";
        /// <summary>
        /// 获取企业拒绝IP
        /// </summary>
        /// <param name="companyid"></param>
        /// <returns></returns>
        public static string GetCompanyRejectedIPName(int companyid)
        {
            return string.Format(_CompanyRejectedIPBase, companyid);
        }

        /// <summary>
        /// Carries no company id, so one default entry is shared, in contrast to the per-company
        /// "{id}.Setting" key.
        /// </summary>
        private static string _DefaultSettingBase = "DefaultSetting";
        /// <summary>
        /// 获取默认样式缓存名称
        /// </summary>
        /// <returns></returns>
        public static string GetDefaultSettingName()
        {
            return _DefaultSettingBase;
        }

        /// <summary>
        /// Per-company page settings, paired with the fixed DefaultPageSetting key below in the
        /// same way as the style settings above.
        /// </summary>
        private static string _CompanyPageSettingBase = "{0}.PageSetting";
        /// <summary>
        /// 获取页面设置缓存名称
        /// </summary>
        /// <param name="companyid"></param>
        /// <returns></returns>
        public static string GetCompanyPageSettingName(int companyid)
        {
            return string.Format(_CompanyPageSettingBase, companyid);
        }

        private static string _DefaultPageSettingBase = "DefaultPageSetting";
        /// <summary>
        /// 获取页面设置缓存名称
        /// </summary>
        /// <returns></returns>
        public static string GetDefaultPageSettingName()
        {
            return _DefaultPageSettingBase;
        }

        /// <summary>
        /// Company id first and group id second: GetGroupUsersName(7, 3) returns "7.3.Users".
        /// Swapping the arguments gives the key of a different company and group.
        /// </summary>
        private static string _GroupUserBase = "{0}.{1}.Users";
        /// <summary>
        /// 获取组人员名称
        /// </summary>
        /// <param name="companyid"></param>
        /// <returns></returns>
        public static string GetGroupUsersName(int companyid, int groupid)
        {
            return string.Format(_GroupUserBase, companyid, groupid);
        }
        /// <summary>
        /// One group-list key per company, "7.Groups" for company 7, independent of the per-group
        /// "{company}.{group}.Users" keys.
        /// </summary>
        private static string _CompanyGrouplistBase = "{0}.Groups";
        /// <summary>
        /// 获取组列表缓存名称
        /// </summary>
        /// <param name="companyid"></param>
        /// <returns></returns>
        public static string GetCompanyGroupListName(int companyid)
        {
            return string.Format(_CompanyGrouplistBase, companyid);
        }

        /// <summary>
        /// The online-user list and the by-socket list below use separate keys, "7.OnlineUser" and
        /// "7.OnlineUserBySocket", so the two collections are stored independently.
        /// </summary>
        private static string _CompanyUserListBase = "{0}.OnlineUser";
        /// <summary>
        /// 获取企业组下的用户列表缓存名称
        /// </summary>
        /// <param name="companyid"></param>
        /// <returns></returns>
        public static string GetCompanyOnlineUserListName(int companyid)
        {
            return string.Format(_CompanyUserListBase, companyid);
        }

        private static string _CompanyUserListSocketBase = "{0}.OnlineUserBySocket";
        /// <summary>
        /// 获取企业组下的用户列表缓存名称
        /// </summary>
        /// <param name="companyid"></param>
        /// <returns></returns>
        public static string GetCompanySocketUserListName(int companyid)
        {
            return string.Format(_CompanyUserListSocketBase, companyid);
        }


        /// <summary>
        /// Service, monitor and administrator lists each get their own per-company key, differing
        /// only in the suffix after the company id.
        /// </summary>
        private static string _CompanyServiceListBase = "{0}.ServiceUser";
        /// <summary>
        /// 获取企业组下的客服人员列表缓存名称
        /// </summary>
        /// <param name="companyid"></param>
        /// <returns></returns>
        public static string GetCompanyServiceListName(int companyid)
        {
            return string.Format(_CompanyServiceListBase, companyid);
        }

        private static string _CompanyMonitorListBase = "{0}.MonitorUser";
        /// <summary>
        /// 获取企业组下的监控人员列表缓存名称
        /// </summary>
        /// <param name="companyid"></param>
        /// <returns></returns>
        public static string GetCompanyMonitorListName(int companyid)
        {
            return string.Format(_CompanyMonitorListBase, companyid);
        }

        private static string _CompanyAdministratorListBase = "{0}.AdministratorUser";
        /// <summary>
        /// 获取企业组下的管理人员列表缓存名称
        /// </summary>
        /// <param name="companyid"></param>
        /// <returns></returns>
        public static string GetCompanyAdministratorListName(int companyid)
        {
            return string.Format(_CompanyAdministratorListBase, companyid);
        }

        /// <summary>
        /// Company id first and user id last: GetServiceWeightingName(7, 42) returns
        /// "7.ServiceWeighting.42", one key per user.
        /// </summary>
        private static string _CompanyServiceWeightingBase = "{0}.ServiceWeighting.{1}";
        /// <summary>
        /// 获取客服加权的缓存名称
        /// </summary>
        /// <param name="companyid"></param>
        /// <returns></returns>
        public static string GetServiceWeightingName(int companyid, int userid)
        {
            return string.Format(_CompanyServiceWeightingBase, companyid, userid);
        }


        /// <summary>
        /// Here the group id follows the suffix: CompanyGroupOfflineMsgCount(7, 3) returns
        /// "7.OfflineMessageCount.3". In the group-users key the group id sits in the middle
        /// instead.
        /// </summary>
        private static string _CompanyGroupOfflineMsgCount = "{0}.OfflineMessageCount.{1}";
        /// <summary>
        /// 获取企业组的离线留言数的缓存名称
        /// </summary>
        /// <param name="companyid"></param>
        /// <returns></returns>
        public static string CompanyGroupOfflineMsgCount(int companyid, int groupid)
        {
            return string.Format(_CompanyGroupOfflineMsgCount, companyid, groupid);
        }

        /// <summary>
        /// One blacklist key per company, such as "7.BlackList".
        /// </summary>
        private static string _CompanyBlackListBase = "{0}.BlackList";
        /// <summary>
        /// 获取组BlackList的缓存名称
        /// </summary>
        /// <param name="companyid"></param>
        /// <returns></returns>
        public static string GetBlacklistName(int companyid)
        {
            return string.Format(_CompanyBlackListBase, companyid);
        }


        /// <summary>
        /// A single key per company, "7.LastRequest", rather than one key per visitor.
        /// </summary>
        private static string _VisitorRequestGroupCacheBase = "{0}.LastRequest";
        /// <summary>
        /// 获取访客上一次请求时间缓存组名称
        /// </summary>
        /// <param name="companyid"></param>
        /// <returns></returns>
        public static string GetVisitorRequestGroupCacheName(int companyid)
        {
            return String.Format(_VisitorRequestGroupCacheBase, companyid);
        }

        /// <summary>
        /// 全部访客列表的缓存名称
        /// </summary>
        public static string AllVisitorCacheName = "LiveChat.Visitors";
        /// <summary>
        /// 全部访客列表的缓存名称
        /// </summary>
        public static string AllVisitorOtherStatusCacheName = "LiveChat.Visitors.Others";
        /// <summary>
        /// 离线访客列表的缓存名称
        /// </summary>
        public static string OfflineVisitorCacheName = "LiveChat.Visitors.Offline";

        #endregion

        #region [ 访客缓存名称定义 ]

        /// <summary>
        /// The company-wide card list "7.VisitorCards" differs from the single-card keys
        /// "7.VisitorCard.{x}" by its plural suffix.
        /// </summary>
        private static string _CompanyVisitorCardBase = "{0}.VisitorCards";
        /// <summary>
        /// 获取访客列表缓存名称
        /// </summary>
        /// <param name="companyid"></param>
        /// <returns></returns>
        public static string GetCompanyVisitorCardName(int companyid)
        {
            return string.Format(_CompanyVisitorCardBase, companyid);
        }

        /// <summary>
        /// Both GetVisitorCardName overloads fill the second slot, one with a Guid and one with an
        /// email. A card can therefore be stored under either form, and the two forms give distinct
        /// keys under the same "{id}.VisitorCard." start.
        /// </summary>
        private static string _VisitorCardBase = "{0}.VisitorCard.{1}";
        /// <summary>
        /// 获取访客其名片缓存名称
        /// </summary>
        /// <param name="companyid"></param>
        /// <param name="visitorid"></param>
        /// <returns></returns>
        public static string GetVisitorCardName(int companyid, Guid visitorid)
        {
            // Lowercasing the Guid text makes the key always lowercase, so company 7 gives
            // "7.VisitorCard." followed by the hyphenated Guid in lowercase.
            return string.Format(_VisitorCardBase, companyid, visitorid.ToString().ToLower());
        }

        /// <summary>
        /// 获取访客信息缓存的名称
        /// </summary>
        /// <param name="companyid"></param>
        /// <param name="email"></param>
        /// <returns></returns>
        public static string GetVisitorCardName(int companyid, string email)
        {
            // The email is lowercased so that spellings differing only in case map to one key. A
            // null email throws NullReferenceException from ToLower before any formatting happens.
            return String.Format(_VisitorCardBase, companyid, email.ToLower());
        }

        /// <summary>
        /// Always the matching card key with ".Fields" appended, so the Guid and email overloads
        /// below mirror the two card overloads above.
        /// </summary>
        private static string _VisitorCardFieldsBase = "{0}.VisitorCard.{1}.Fields";
        /// <summary>
        /// 获取访客其名片缓存名称
        /// </summary>
        /// <param name="companyid"></param>
        /// <param name="visitorid"></param>
        /// <returns></returns>
        public static string GetVisitorCardFieldsName(int companyid, Guid visitorid)
        {
            return String.Format(_VisitorCardFieldsBase, companyid, visitorid.ToString().ToLower());
        }

        /// <summary>
        /// 获取访客信息缓存的名称
        /// </summary>
        /// <param name="companyid"></param>
        /// <param name="email"></param>
        /// <returns></returns>
        public static string GetVisitorCardFieldsName(int companyid, string email)
        {
            // Lowercases the email just as the card overload does, so a card and its fields stay
            // paired for the same email; a null email throws here as well.
            return String.Format(_VisitorCardFieldsBase, companyid, email.ToLower());
        }

        /// <summary>
        /// Per-company visitor collection "7.Visitors". This differs from the fixed
        /// AllVisitorCacheName, "LiveChat.Visitors", which carries no company id.
        /// </summary>
        private static string _CompanyVisitorsBase = "{0}.Visitors";
        /// <summary>
        /// 获取组访客信息缓存的名称
        /// </summary>
        /// <param name="companyid"></param>
        /// <returns></returns>
        public static string GetCompanyVisitorsName(int companyid)
        {
            return string.Format(_CompanyVisitorsBase, companyid);
        }

        /// <summary>
        /// Extends the company key with the visitor Guid, giving "7.Visitors.{guid}", so each
        /// visitor key starts with its company's collection key.
        /// </summary>
        private static string _VisitorBase = "{0}.Visitors.{1}";
        /// <summary>
        /// 获取访客信息缓存的名称
        /// </summary>
        /// <param name="companyid"></param>
        /// <param name="visitorid"></param>
        /// <returns></returns>
        public static string GetVisitorName(int companyid, Guid visitorid)
        {
            return string.Format(_VisitorBase, companyid, visitorid.ToString().ToLower());
        }

        /// <summary>
        /// 获取访客的访问跟踪的缓存名称
        /// </summary>
        /// <param name="companyid"></param>
        /// <param name="visitorid"></param>
        /// <returns></returns>
        public static string GetVisitorTrackName(int companyid, Guid visitorid)
        {
            // Appends ".Tracks" to the per-visitor key, so a visitor's track key always starts
            // with that visitor's key.
            return string.Format(_VisitorTrackBase, companyid, visitorid.ToString().ToLower());
        }

        /// <summary>
        /// Declared after the method that reads it; static field initializers run before any static
        /// method is first called, so this order is harmless.
        /// </summary>
        private static string _VisitorTrackBase = "{0}.Visitors.{1}.Tracks";
        #endregion

        #region [ 企业知识库的缓存名称定义 ]
        /// <summary>
        /// Knowledge directories and knowledge items use two separate per-company keys,
        /// "7.KnowledgeDirectories" and "7.KnowledgeItems".
        /// </summary>
        private static string _KnowDirsBase = "{0}.KnowledgeDirectories";
        /// <summary>
        /// 获取基本知识库知识条目的缓存名称
        /// </summary>
        /// <param name="companyid"></param>
        /// <returns></returns>
        public static string GetDirectoriesCache(int companyid)
        {
            return string.Format(_KnowDirsBase, companyid);
        }

        private static string _KnowItemsBase = "{0}.KnowledgeItems";
        /// <summary>
        /// 获取基本知识库的缓存名称
        /// </summary>
        /// <param name="companyid"></param>
        /// <returns></returns>
        public static string GetItemsCache(int companyid)
        {
            return String.Format(_KnowItemsBase, companyid);
        }

        #endregion

        #region [ 会话缓存定义 ]

        /// <summary>
        /// Carries no company id; it is keyed by the lowercased session Guid alone, as
        /// "ChatKeywordStat.{guid}".
        /// </summary>
        private static string _ChatKeywordStatBase = "ChatKeywordStat.{0}";
        /// <summary>
        /// 获取会话敏感词的缓存名称
        /// </summary>
        /// <param name="chatsessionid"></param>
        /// <returns></returns>
        public static string GetChatKeywordStatName(Guid chatsessionid)
        {
            return String.Format(_ChatKeywordStatBase, chatsessionid.ToString().ToLower());
        }

        /// <summary>
        /// Formatted with a company id: "UserChat.7" for company 7.
        /// </summary>
        private static string _UserChatListBase = "UserChat.{0}";
        /// <summary>
        /// 获取用户其正在进行的会话列表缓存名称
        /// </summary>
        /// <param name="companyid"></param>
        /// <returns></returns>
        public static string GetUserChatList(int companyid)
        {
            return string.Format(_UserChatListBase, companyid);
        }

        /// <summary>
        /// Adds the chat Guid to the list pattern, so "UserChat.7" is a leading part of every
        /// "UserChat.7.{guid}" session key of that company.
        /// </summary>
        private static string _UserChatSessionBase = "UserChat.{0}.{1}";
        /// <summary>
        /// 获取用户其用户其的会话Session缓存名称
        /// </summary>
        /// <param name="companyid"></param>
        /// <param name="chatid"></param>
        /// <returns></returns>
        public static string GetUserChat(int companyid, Guid chatid)
        {
            return String.Format(_UserChatSessionBase, companyid, chatid.ToString().ToLower());
        }

        /// <summary>
        /// Keyed by chat Guid only. This is a separate key from the company-scoped
        /// "{id}.ChatLogs.{guid}" and from "ChatLogData.{guid}", so the three log keys never
        /// coincide.
        /// </summary>
        private static string _UserChatLogBase = "UserChastLog.{0}";
        /// <summary>
        /// 获取用户的会话Log缓存名称
        /// </summary>
        /// <param name="chatid"></param>
        /// <returns></returns>
        public static string GetUserChatLog(Guid chatid)
        {
            return string.Format(_UserChatLogBase, chatid.ToString().ToLower());
        }

        /// <summary>
        /// A Guid-only monitor key, distinct from the company-scoped "{company}.Monitor.{guid}"
        /// built by GetChatMonitorName.
        /// </summary>
        private static string _UserChatMonitorBase = "UserChatMonitor.{0}";
        /// <summary>
        /// 获取用户的会话监控缓存名称
        /// </summary>
        /// <param name="chatid"></param>
        /// <returns></returns>
        public static string GetUserChatMonitor(Guid chatid)
        {
            return string.Format(_UserChatMonitorBase, chatid.ToString().ToLower());
        }

        /// <summary>
        /// One file-cache key per chat, "Chat.File.{guid}", with no company id.
        /// </summary>
        private static string _ChatFileCacheBase = "Chat.File.{0}";
        /// <summary>
        /// 获取会话中需要处理的文件的缓存名称
        /// </summary>
        /// <param name="chatid"></param>
        /// <returns></returns>
        public static string GetChatFiles(Guid chatid)
        {
            return string.Format(_ChatFileCacheBase, chatid.ToString().ToLower());
        }

        /// <summary>
        /// The chat-id, chat-sessions and ending-chat-sessions keys are three separate per-company
        /// entries, told apart by their suffixes.
        /// </summary>
        private static string _CompanyChatIdBase = "{0}.ChatId";
        /// <summary>
        /// 获取企业聊天ID的缓存名称
        /// </summary>
        /// <param name="companyid"></param>
        /// <returns></returns>
        public static string GetCompanyChatId(int companyid)
        {
            return string.Format(_CompanyChatIdBase, companyid);
        }

        private static string _CompanyChatSessionsBase = "{0}.ChatSessions";
        /// <summary>
        /// 获取企业聊天会话的缓存名称
        /// </summary>
        /// <param name="companyid"></param>
        /// <returns></returns>
        public static string GetCompanyChatSessions(int companyid)
        {
            return string.Format(_CompanyChatSessionsBase, companyid);
        }


        private static string _CompanyEndChatSessionsBase = "{0}.EndChatSessions";
        /// <summary>
        /// 获取企业正在结束聊天会话的缓存名称
        /// </summary>
        /// <param name="companyid"></param>
        /// <returns></returns>
        public static string GetCompanyEndChatSessions(int companyid)
        {
            return string.Format(_CompanyEndChatSessionsBase, companyid);
        }

        /// <summary>
        /// Per-session key "7.ChatSession.{guid}", distinct from the company-wide "7.ChatSessions"
        /// list key by the singular name and the appended Guid.
        /// </summary>
        private static string _ChatSessionBase = "{0}.ChatSession.{1}";
        /// <summary>
        /// 获取会话的缓存名称
        /// </summary>
        /// <param name="companyid"></param>
        /// <param name="chatsessionid"></param>
        /// <returns></returns>
        public static string GetChatSessionName(int companyid, Guid chatsessionid)
        {
            return string.Format(_ChatSessionBase, companyid, chatsessionid.ToString().ToLower());
        }

        /// <summary>
        /// Shape "{company}.Monitor.{guid}"; see GetChatMonitorName for how the company part is
        /// supplied.
        /// </summary>
        private static string _ChatSessionMonitorBase = "{0}.Monitor.{1}";
        /// <summary>
        /// 获取会话的监控信息的缓存名称
        /// </summary>
        /// <param name="companyid"></param>
        /// <param name="chatsessionid"></param>
        /// <returns></returns>
        public static string GetChatMonitorName(string companyid, Guid chatsessionid)
        {
            // The company id arrives as a string and is inserted verbatim, so "7" yields
            // "7.Monitor.{guid}", the same leading part an int 7 gives elsewhere. A null company
            // string formats as empty, giving ".Monitor.{guid}".
            return string.Format(_ChatSessionMonitorBase, companyid, chatsessionid.ToString().ToLower());
        }

        private static string _ChatLogBase = "{0}.ChatLogs.{1}";
        /// <summary>
        /// 获取会话Log缓存的名称
        /// </summary>
        /// <param name="companyid"></param>
        /// <param name="chatsessionid"></param>
        /// <returns></returns>
        public static string GetChatLogsName(int companyid, Guid chatsessionid)
        {
            // Company-scoped session log key "7.ChatLogs.{guid}".
            return string.Format(_ChatLogBase, companyid, chatsessionid.ToString().ToLower());
        }

        /// <summary>
        /// Each chat session has two queue keys, one per direction, told apart only by
        /// VisitorMessage or ServiceMessage in the middle.
        /// </summary>
        private static string _VisitorReceiveQueueBase = "{0}.VisitorMessage.{1}";
        /// <summary>
        /// 获取会话中访客消息队列的缓存名称
        /// </summary>
        /// <param name="companyid"></param>
        /// <param name="chatsessionid"></param>
        /// <returns></returns>
        public static string GetVisitorReceiveQueueName(int companyid, Guid chatsessionid)
        {
            return string.Format(_VisitorReceiveQueueBase, companyid, chatsessionid.ToString().ToLower());
        }

        private static string _ServiceReceiveQueueBase = "{0}.ServiceMessage.{1}";
        /// <summary>
        /// 获取会话中客服消息队列的缓存名称
        /// </summary>
        /// <param name="companyid"></param>
        /// <param name="chatsessionid"></param>
        /// <returns></returns>
        public static string GetServiceReceiveQueueName(int companyid, Guid chatsessionid)
        {
            return string.Format(_ServiceReceiveQueueBase, companyid, chatsessionid.ToString().ToLower());
        }

        /// <summary>
        /// Session log data keyed by Guid alone, "ChatLogData.{guid}", without a company id.
        /// </summary>
        private static string _ChatLogDataBase = "ChatLogData.{0}";
        /// <summary>
        /// 获取会话Log数据的缓存名称
        /// </summary>
        /// <param name="chatsessionid"></param>
        /// <returns></returns>
        public static string GetChatLogDataName(Guid chatsessionid)
        {
            return string.Format(_ChatLogDataBase, chatsessionid.ToString().ToLower());
        }

        #endregion

        #region [ 发送给客户端小飘条的消息 ]

        /// <summary>
        /// These three names share the "{id}.VisitorCard." start and differ by the suffix Email,
        /// Language or Track; for company 7 this one is "7.VisitorCard.Email".
        /// </summary>
        private static string _VisitorCardCookieBase = "{0}.VisitorCard.Email";
        /// <summary>
        /// 获取访客名片Cookie名称
        /// </summary>
        /// <param name="companyid"></param>
        /// <returns></returns>
        public static string GetVisitorCardCookieName(int companyid)
        {
            return string.Format(_VisitorCardCookieBase, companyid);
        }

        private static string _VisitorLangCookieBase = "{0}.VisitorCard.Language";
        /// <summary>
        /// 获取访客语言Cookie名称
        /// </summary>
        /// <param name="companyid"></param>
        /// <returns></returns>
        public static string GetVisitorLanguageCookieName(int companyid)
        {
            return string.Format(_VisitorLangCookieBase, companyid);
        }

        private static string _VisitorTrackCookieBase = "{0}.VisitorCard.Track";
        /// <summary>
        /// 获取访客访问轨迹Cookie名称
        /// </summary>
        /// <param name="companyid"></param>
        /// <returns></returns>
        public static string GetVisitorTrackSessionName(int companyid)
        {
            // Formats the Track pattern, returning "7.VisitorCard.Track" for company 7.
            return string.Format(_VisitorTrackCookieBase, companyid);
        }

        /// <summary>
        /// One name per company, "7.Visitor.Session", with no visitor id in it.
        /// </summary>
        private static string _VisitorSessionBase = "{0}.Visitor.Session";
        /// <summary>
        /// 获取访客Session缓存名称
        /// </summary>
        /// <param name="companyid"></param>
        /// <returns></returns>
        public static string GetVisitorSessionName(int companyid)
        {
            return string.Format(_VisitorSessionBase, companyid);
        }

        private static string _InviteBase = "{0}.Invite.{1}";
        /// <summary>
        /// 获取邀请消息的缓存名称
        /// </summary>
        /// <param name="companyid"></param>
        /// <param name="visitorid"></param>
        /// <returns></returns>
        public static string GetInviteName(int companyid, Guid visitorid)
        {
            // One invite key per visitor within a company, "7.Invite.{guid}", with the Guid
            // lowercased like the other Guid keys.
            return string.Format(_InviteBase, companyid, visitorid.ToString().ToLower());
        }

        /// <summary>
        /// Shape "{company}.MonChatList.{guid}", distinct from both monitor keys above.
        /// </summary>
        private static string _MonitorChatListBase = "{0}.MonChatList.{1}";
        /// <summary>
        /// 获取监控会话列表的缓存名称
        /// </summary>
        /// <param name="companyid"></param>
        /// <param name="chatsessionid"></param>
        /// <returns></returns>
        public static string GetMonitorChatListName(int companyid, Guid chatsessionid)
        {
            return string.Format(_MonitorChatListBase, companyid, chatsessionid.ToString().ToLower());
        }

        #endregion

        #region [ 离线留言缓存 ]

        /// <summary>
        /// The pattern is only the placeholder, so the key is the bare lowercased message Guid with
        /// no prefix. It has no company or feature part to set it apart from other keys.
        /// </summary>
        private static string _OfflineMessageBase = "{0}";
        /// <summary>
        /// 获取离线留言的缓存名称
        /// </summary>
        /// <param name="messageid"></param>
        /// <returns></returns>
        public static string GetOfflineMessageName(Guid messageid)
        {
            return string.Format(_OfflineMessageBase, messageid.ToString().ToLower());
        }

        #endregion
    }
}
