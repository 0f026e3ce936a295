/*
 * Stand-in for the LiveChat server's data web service, the agent's part: the agent's ongoing chats
 * and visitors, offline messages with their lock, visitor cards with their visits, chats and tracks,
 * the chat history and chat logs, and file upload, all read from and written to the store.
 */
using System;
using System.Data;
using System.Reflection;
using System.ServiceModel;
using LiveChat.Entities;

namespace LiveChat.Server
{
    public partial interface LiveChatServiceSoap
    {
        [OperationContract(Action = "http://www.lc.elratra.com/LC_GetServiceChatingList", ReplyAction = "*")]
        string LC_GetServiceChatingList(Guid authcode, int companyid, int userid);

        [OperationContract(Action = "http://www.lc.elratra.com/LC_GetSpecifiedVisitor", ReplyAction = "*")]
        string LC_GetSpecifiedVisitor(Guid authcode, int GetSpecifiedVisitor_Cid, int userid, string visitorid);

        [OperationContract(Action = "http://www.lc.elratra.com/LC_ServiceGetOfflineMessage", ReplyAction = "*")]
        string LC_ServiceGetOfflineMessage(out int _recordcount, out int _pagecount, Guid authcode, int _companyid, int _userid, int _pagesize, int _currentpage);

        [OperationContract(Action = "http://www.lc.elratra.com/LC_GetOfflineMessageLocker", ReplyAction = "*")]
        string LC_GetOfflineMessageLocker(Guid authcode, int companyid, int userid, Guid messageid, bool islockoperation);

        [OperationContract(Action = "http://www.lc.elratra.com/LC_GetMessageInfoById", ReplyAction = "*")]
        string LC_GetMessageInfoById(Guid authcode, int companyid, int userid, Guid messageId);

        [OperationContract(Action = "http://www.lc.elratra.com/LC_GetVisitorCard", ReplyAction = "*")]
        string LC_GetVisitorCard(Guid authcode, int companyid, int userid, string email);

        [OperationContract(Action = "http://www.lc.elratra.com/LC_SaveVisitorCard", ReplyAction = "*")]
        bool LC_SaveVisitorCard(out bool isNew, out string returnInfo, Guid authcode, int companyid, int autouserid, string email, string initEmail, Guid visitorcardid, DataSet vc_dataset);

        [OperationContract(Action = "http://www.lc.elratra.com/LC_GetVisitorHistory", ReplyAction = "*")]
        string LC_GetVisitorHistory(out int rowcount, Guid authcode, int companyid, int userid, Guid visitorcardId, int pagesize, int currentpage);

        [OperationContract(Action = "http://www.lc.elratra.com/LC_GetVisitorChatHistory", ReplyAction = "*")]
        string LC_GetVisitorChatHistory(out int rowcount, Guid authcode, int companyid, int userid, Guid visitorcardid, int pagesize, int currentpage);

        [OperationContract(Action = "http://www.lc.elratra.com/LC_ServiceGetTrack40", ReplyAction = "*")]
        string LC_ServiceGetTrack40(Guid authcode, int gt_cid, int gt_uid, string gt_vidstr, int gt_mycount);

        [OperationContract(Action = "http://www.lc.elratra.com/LC_ServiceGetHistory", ReplyAction = "*")]
        string LC_ServiceGetHistory(out int gsch_return_count, Guid authcode, int gsch_cid, int gsch_uid, string gsch_ip, string gsch_name, string gsch_chatid, DateTime gsch_start, DateTime gsch_end, int gsch_pagesize, int gsch_curpage);

        [OperationContract(Action = "http://www.lc.elratra.com/LC_ServiceGetChatLog", ReplyAction = "*")]
        string LC_ServiceGetChatLog(Guid authcode, int gcld_cid, int gcld_uid, Guid gcld_sessionid);

        [OperationContract(Action = "http://www.lc.elratra.com/LC_GetChatHistoryByVisitorAndService", ReplyAction = "*")]
        string LC_GetChatHistoryByVisitorAndService(out int gsch_return_count, Guid authcode, Guid visitorcardid, int gsch_cid, int gsch_uid, string gsch_ip, string gsch_name, string gsch_chatid, DateTime gsch_start, DateTime gsch_end, int gsch_pagesize, int gsch_curpage);

        [OperationContract(Action = "http://www.lc.elratra.com/LC_UploadFileByChat", ReplyAction = "*")]
        int LC_UploadFileByChat(Guid authcode, int companyid, int userid, string xml);
    }

    public partial class LiveChatService
    {
        /// <summary>
        /// The agent's chats that have not ended, "" when none.
        /// </summary>
        public string LC_GetServiceChatingList(Guid authcode, int companyid, int userid)
        {
            lock (store.Lock)
            {
                DataTable chats = Rows("ChatingList", "Chats", "CompanyId=" + companyid + " and AutoUserId=" + userid + " and IsChatEnd=false", "CreateTime", "ChatSessionId", "VisitorId", "ChatId");
                return chats.Rows.Count == 0 ? "" : Xml(chats);
            }
        }

        public string LC_GetSpecifiedVisitor(Guid authcode, int GetSpecifiedVisitor_Cid, int userid, string visitorid)
        {
            lock (store.Lock)
            {
                DataRow row = store.Data.Tables["Visitors"].Rows.Find(new Guid(visitorid));
                if (row == null || (int)row["CompanyId"] != GetSpecifiedVisitor_Cid)
                {
                    return "";
                }
                TestVisitor visitor = new TestVisitor();
                Fill(visitor, row);
                visitor.IP = row["VisitorIP"].ToString();
                visitor.Enginer = row["Engine"].ToString();
                visitor.Keyword = row["SearchKey"].ToString();
                return Serializer.ConvertToString(visitor);
            }
        }

        /// <summary>
        /// Sets each public field or property of target that has a column of the same name in row
        /// to the row's value, where it has one.
        /// </summary>
        private static void Fill(object target, DataRow row)
        {
            foreach (MemberInfo member in target.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance))
            {
                if (row.Table.Columns.Contains(member.Name) && !(row[member.Name] is DBNull))
                {
                    if (member is FieldInfo)
                    {
                        ((FieldInfo)member).SetValue(target, row[member.Name]);
                    }
                    else if (member is PropertyInfo && ((PropertyInfo)member).CanWrite)
                    {
                        ((PropertyInfo)member).SetValue(target, row[member.Name], null);
                    }
                }
            }
        }

        /// <summary>
        /// The offline messages left for the agent's groups, newest first, one page.
        /// </summary>
        public string LC_ServiceGetOfflineMessage(out int _recordcount, out int _pagecount, Guid authcode, int _companyid, int _userid, int _pagesize, int _currentpage)
        {
            lock (store.Lock)
            {
                DataRow user = User(_companyid, _userid);
                string groups = user == null ? "0" : "0," + user["GroupIdList"];
                DataTable messages = Rows("OfflineMessages", "OfflineMessages", "CompanyId=" + _companyid + " and GroupId in (" + groups.TrimEnd(',') + ")", "CreateTime desc",
                    "MessageId", "Visitorname", "Visitoremail", "Content", "CreateTime", "ReplyContent", "Replied", "AutoUserId");
                _recordcount = messages.Rows.Count;
                _pagecount = (_recordcount + _pagesize - 1) / _pagesize;
                return _recordcount == 0 ? "" : Xml(Page(messages, _pagesize, _currentpage));
            }
        }

        /// <summary>
        /// Locks the message for the agent (while no one else holds it) or unlocks it (when the agent
        /// holds it), answering with the TCP message that the client dispatches.
        /// </summary>
        public string LC_GetOfflineMessageLocker(Guid authcode, int companyid, int userid, Guid messageid, bool islockoperation)
        {
            lock (store.Lock)
            {
                DataRow message = store.Data.Tables["OfflineMessages"].Rows.Find(messageid);
                LockResult result;
                if (message == null || (int)message["CompanyId"] != companyid)
                {
                    result = islockoperation ? LockResult.LockError : LockResult.UnlockError;
                }
                else if (message["LockedBy"] is int && (int)message["LockedBy"] != 0 && (int)message["LockedBy"] != userid)
                {
                    result = islockoperation ? LockResult.Locked : LockResult.UnlockError;
                }
                else
                {
                    message["LockedBy"] = islockoperation ? userid : 0;
                    store.Save();
                    result = islockoperation ? LockResult.LockSucceed : LockResult.UnlockSucceed;
                }
                return MessageClass.GetLockOfflineMessageResult(companyid, userid, messageid, result) + MessageClass.MessageEndTag;
            }
        }

        /// <summary>
        /// The reply stored for the message, "" while it has none.
        /// </summary>
        public string LC_GetMessageInfoById(Guid authcode, int companyid, int userid, Guid messageId)
        {
            lock (store.Lock)
            {
                DataRow message = store.Data.Tables["OfflineMessages"].Rows.Find(messageId);
                return message == null || (int)message["CompanyId"] != companyid ? "" : message["ReplyContent"].ToString();
            }
        }

        /// <summary>
        /// The card whose account is the e-mail, with its custom fields; "" when there is none.
        /// </summary>
        public string LC_GetVisitorCard(Guid authcode, int companyid, int userid, string email)
        {
            lock (store.Lock)
            {
                DataRow[] rows = store.Data.Tables["VisitorCards"].Select("CompanyId=" + companyid + " and VisitorAccount='" + email.Replace("'", "''") + "'");
                if (rows.Length == 0)
                {
                    return "";
                }
                TestVisitorCard card = new TestVisitorCard();
                Fill(card, rows[0]);
                DataRow[] fields = store.Data.Tables["VisitorCardFields"].Select("VisitorCardId='" + card.VisitorCardId + "'");
                card.CustomFields = new TestVisitorCardCustomField[fields.Length];
                for (int i = 0; i < fields.Length; i++)
                {
                    card.CustomFields[i] = new TestVisitorCardCustomField();
                    Fill(card.CustomFields[i], fields[i]);
                }
                return Serializer.ConvertToString(card);
            }
        }

        /// <summary>
        /// Saves the card of the form's one row under its id with the e-mail as its account, its filled
        /// custom fields (Custom_Name_n, Custom_Value_n, VSFieldId_n) in place of the old ones, and
        /// ties the row's visitor to it.
        /// </summary>
        public bool LC_SaveVisitorCard(out bool isNew, out string returnInfo, Guid authcode, int companyid, int autouserid, string email, string initEmail, Guid visitorcardid, DataSet vc_dataset)
        {
            lock (store.Lock)
            {
                DataRow form = vc_dataset.Tables[0].Rows[0];
                DataTable cards = store.Data.Tables["VisitorCards"];
                DataRow card = cards.Rows.Find(visitorcardid);
                isNew = card == null;
                if (isNew)
                {
                    card = cards.NewRow();
                }
                foreach (DataColumn column in cards.Columns)
                {
                    if (form.Table.Columns.Contains(column.ColumnName))
                    {
                        card[column.ColumnName] = form[column.ColumnName];
                    }
                }
                card["VisitorCardId"] = visitorcardid;
                card["CompanyId"] = companyid;
                card["VisitorAccount"] = email;
                if (isNew)
                {
                    cards.Rows.Add(card);
                }
                foreach (DataRow field in store.Data.Tables["VisitorCardFields"].Select("VisitorCardId='" + visitorcardid + "'"))
                {
                    field.Delete();
                }
                for (int n = 1; form.Table.Columns.Contains("Custom_Name_" + n); n++)
                {
                    if (form["Custom_Name_" + n].ToString() != "")
                    {
                        string id = form["VSFieldId_" + n].ToString();
                        store.Data.Tables["VisitorCardFields"].Rows.Add(id == "" ? Guid.NewGuid() : new Guid(id), visitorcardid, form["Custom_Name_" + n], form["Custom_Value_" + n]);
                    }
                }
                Guid visitorId;
                DataRow visitor = Guid.TryParse(form["VisitorId"].ToString(), out visitorId) ? store.Data.Tables["Visitors"].Rows.Find(visitorId) : null;
                if (visitor != null)
                {
                    visitor["VisitorCardId"] = visitorcardid;
                }
                store.Save();
                returnInfo = "";
                return true;
            }
        }

        /// <summary>
        /// The filter of the visitors tied to the card.
        /// </summary>
        private string CardVisitors(Guid visitorCardId)
        {
            string ids = "";
            foreach (DataRow visitor in store.Data.Tables["Visitors"].Select("VisitorCardId='" + visitorCardId + "'"))
            {
                ids += ",'" + visitor["VisitorId"] + "'";
            }
            return ids == "" ? "1=2" : "VisitorId in (" + ids.Substring(1) + ")";
        }

        /// <summary>
        /// The visits of the card's visitors, newest first, one page.
        /// </summary>
        public string LC_GetVisitorHistory(out int rowcount, Guid authcode, int companyid, int userid, Guid visitorcardId, int pagesize, int currentpage)
        {
            lock (store.Lock)
            {
                DataTable visits = Rows("Visits", "Visitors", "CompanyId=" + companyid + " and " + CardVisitors(visitorcardId), "CreateTime desc",
                    "VisitorId", "VisitorName", "VisitorIP", "CreateTime", "EndTime", "Engine", "SearchKey", "Url");
                rowcount = visits.Rows.Count;
                return Xml(Page(visits, pagesize, currentpage));
            }
        }

        /// <summary>
        /// The chats of the card's visitors, newest first, one page.
        /// </summary>
        public string LC_GetVisitorChatHistory(out int rowcount, Guid authcode, int companyid, int userid, Guid visitorcardid, int pagesize, int currentpage)
        {
            lock (store.Lock)
            {
                return ChatHistory(out rowcount, companyid, CardVisitors(visitorcardid), "", "", "", DateTime.MinValue, DateTime.MaxValue, pagesize, currentpage);
            }
        }

        /// <summary>
        /// The company's chats of filter started between start and end whose visitor IP, visitor name
        /// and chat id contain the given texts, newest first, one page as CacheChatList.
        /// </summary>
        private string ChatHistory(out int count, int companyId, string filter, string ip, string name, string chatId, DateTime start, DateTime end, int pageSize, int page)
        {
            DataTable list = HistoryTable("CacheChatList");
            foreach (DataRow chat in store.Data.Tables["Chats"].Select("CompanyId=" + companyId + " and " + filter + " and CreateTime>=#" + start.ToString("s") + "# and CreateTime<=#" + end.ToString("s") + "#", "CreateTime desc"))
            {
                if (chat["VisitorIP"].ToString().Contains(ip) && chat["VisitorName"].ToString().ToLower().Contains(name.ToLower()) && chat["ChatId"].ToString().Contains(chatId))
                {
                    AddHistoryRow(list, chat, store.Data.Tables["Users"].Rows.Find(chat["AutoUserId"]));
                }
            }
            count = list.Rows.Count;
            return Xml(Page(list, pageSize, page));
        }

        public string LC_ServiceGetTrack40(Guid authcode, int gt_cid, int gt_uid, string gt_vidstr, int gt_mycount)
        {
            lock (store.Lock)
            {
                return Xml(Rows("Tracks", "Tracks", "CompanyId=" + gt_cid + " and VisitorId='" + new Guid(gt_vidstr) + "'", "VisitTime desc", "TrackId", "VisitTime", "VisitPageTitle", "VisitPage"));
            }
        }

        /// <summary>
        /// The agent's own chats, filtered as the history tab asks.
        /// </summary>
        public string LC_ServiceGetHistory(out int gsch_return_count, Guid authcode, int gsch_cid, int gsch_uid, string gsch_ip, string gsch_name, string gsch_chatid, DateTime gsch_start, DateTime gsch_end, int gsch_pagesize, int gsch_curpage)
        {
            lock (store.Lock)
            {
                return ChatHistory(out gsch_return_count, gsch_cid, "AutoUserId=" + gsch_uid, gsch_ip, gsch_name, gsch_chatid, gsch_start, gsch_end, gsch_pagesize, gsch_curpage);
            }
        }

        /// <summary>
        /// The agent's chats with the card's visitors, filtered as the history tab asks.
        /// </summary>
        public string LC_GetChatHistoryByVisitorAndService(out int gsch_return_count, Guid authcode, Guid visitorcardid, int gsch_cid, int gsch_uid, string gsch_ip, string gsch_name, string gsch_chatid, DateTime gsch_start, DateTime gsch_end, int gsch_pagesize, int gsch_curpage)
        {
            lock (store.Lock)
            {
                return ChatHistory(out gsch_return_count, gsch_cid, "AutoUserId=" + gsch_uid + " and " + CardVisitors(visitorcardid), gsch_ip, gsch_name, gsch_chatid, gsch_start, gsch_end, gsch_pagesize, gsch_curpage);
            }
        }

        public string LC_ServiceGetChatLog(Guid authcode, int gcld_cid, int gcld_uid, Guid gcld_sessionid)
        {
            return LC_MonitorGetChatLogData(authcode, gcld_cid, gcld_uid, gcld_sessionid);
        }

        /// <summary>
        /// Keeps the file (FileEntity XML) in the store; 1 when kept.
        /// </summary>
        public int LC_UploadFileByChat(Guid authcode, int companyid, int userid, string xml)
        {
            FileEntity file = (FileEntity)Serializer.ConvertToObject(xml, typeof(FileEntity));
            lock (store.Lock)
            {
                DataRow row = store.Data.Tables["Files"].Rows.Find(file.FileId) ?? store.Data.Tables["Files"].Rows.Add(file.FileId);
                row.ItemArray = new object[] { file.FileId, companyid, userid, file.VisitorId.ToString(), file.FileName, file.FileSize, Convert.ToBase64String(file.FileContent) };
                store.Save();
                return 1;
            }
        }
    }
}
