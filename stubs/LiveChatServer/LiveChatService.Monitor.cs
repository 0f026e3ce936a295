/*
 * Stand-in for the LiveChat server's data web service, the supervisor's part: the groups and agents
 * with who is logged on, the agents' chats and chat logs, the chat history, and the data center's
 * statistics, all read from the store (its users' logon states, logons, chats and chat messages as
 * the TCP side records them). Statistics are computed over the dates and agents that the request names.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;

namespace LiveChat.Server
{
    public partial interface LiveChatServiceSoap
    {
        [OperationContract(Action = "http://www.lc.elratra.com/LC_MonitorGetGroupUsers", ReplyAction = "*")]
        string LC_MonitorGetGroupUsers(out string onlineusers, Guid authcode, int mggu_cid, int mggu_uid, int mggu_gid);

        [OperationContract(Action = "http://www.lc.elratra.com/LC_MonitorGetChatList", ReplyAction = "*")]
        string LC_MonitorGetChatList(Guid authcode, int mguc_cid, int mguc_uid, int mguc_sid);

        [OperationContract(Action = "http://www.lc.elratra.com/LC_MonitorGetChatLogs", ReplyAction = "*")]
        string LC_MonitorGetChatLogs(Guid authcode, int gcl_cid, int gcl_uid, Guid gcl_chatsessionid, bool gcl_authorize);

        [OperationContract(Action = "http://www.lc.elratra.com/LC_MonitorGetHistory", ReplyAction = "*")]
        string LC_MonitorGetHistory(out int returncount, Guid authcode, int gch_cid, int gch_uid, string gch_column, string gch_value, DateTime gch_start, DateTime gch_end, bool gch_isPrecise, int gch_pagesize, int gch_curpage);

        [OperationContract(Action = "http://www.lc.elratra.com/LC_MonitorGetChatLogData", ReplyAction = "*")]
        string LC_MonitorGetChatLogData(Guid authcode, int gcld_cid, int gcld_uid, Guid gcld_sessionid);

        [OperationContract(Action = "http://www.lc.elratra.com/LC_MonitorGetPerformance", ReplyAction = "*")]
        string LC_MonitorGetPerformance(Guid authcode, int gp_cid, int gp_uid, int gp_foruserid, int gp_year, int gp_month, int gp_day, int gp_tomonth, int gp_today, bool gp_count);

        [OperationContract(Action = "http://www.lc.elratra.com/LC_MonitorGetSatisfaction", ReplyAction = "*")]
        string LC_MonitorGetSatisfaction(Guid authcode, int gs_cid, int gs_uid, int gs_foruserid, int gs_year, int gs_month, int gs_day, int gs_tomonth, int gs_today, bool gs_count);

        [OperationContract(Action = "http://www.lc.elratra.com/LC_MonitorGetSatisfactionDetail", ReplyAction = "*")]
        string LC_MonitorGetSatisfactionDetail(Guid authcode, int gsd_cid, int gsd_uid, int gsd_forid, DateTime gsd_start, DateTime gsd_end, bool gsd_iscount, string gsd_winkey);

        [OperationContract(Action = "http://www.lc.elratra.com/LC_MonitorGetTimeStats", ReplyAction = "*")]
        string LC_MonitorGetTimeStats(Guid authcode, int gts_cid, int gts_uid, DateTime gts_start, DateTime gts_end, int gts_flogtype);

        [OperationContract(Action = "http://www.lc.elratra.com/LC_MonitorGetLocationStatistics", ReplyAction = "*")]
        string LC_MonitorGetLocationStatistics(Guid authcode, int gls_cid, int gls_uid, int gls_pagesize, int gls_curpage);

        [OperationContract(Action = "http://www.lc.elratra.com/LC_GetMonitorSystemLog", ReplyAction = "*")]
        string LC_GetMonitorSystemLog(Guid authcode, int gsl_cid, int gsl_uid, bool gsl_forExport, int gsl_pagesize, int gsl_curpage, DateTime gsl_starttime, DateTime gsl_endtime, string gsl_filter, string gsl_keyword);
    }

    public partial class LiveChatService
    {
        /// <summary>
        /// The company's groups and users, with onlineusers the comma list of the AutoUserIds of
        /// those logged on (LogonStatus, kept by the TCP side, not 0). gid 0 = all groups.
        /// </summary>
        public string LC_MonitorGetGroupUsers(out string onlineusers, Guid authcode, int mggu_cid, int mggu_uid, int mggu_gid)
        {
            lock (store.Lock)
            {
                string inGroup = mggu_gid == 0 ? "" : " and ','+GroupIdList+',' like '%," + mggu_gid + ",%'";
                DataTable groups = Rows("GroupListEntity", "Groups", "CompanyId=" + mggu_cid + " and Deleted=false" + (mggu_gid == 0 ? "" : " and GroupId=" + mggu_gid), "GroupId", "GroupId", "GroupName");
                DataTable users = Rows("UserListEntity", "Users", "CompanyId=" + mggu_cid + inGroup, "AutoUserId", "AutoUserId", "UserId", "UserName", "RoleId", "GroupIdList",
                    "LogonStatus", "Enabled", "Email", "LastLoginTime", "LastLoginIP");
                List<string> online = new List<string>();
                foreach (DataRow user in users.Select("LogonStatus<>0"))
                {
                    online.Add(user["AutoUserId"].ToString());
                }
                onlineusers = string.Join(",", online.ToArray());
                return Xml(groups, users);
            }
        }

        /// <summary>
        /// The agent's (sid) chats that have not ended.
        /// </summary>
        public string LC_MonitorGetChatList(Guid authcode, int mguc_cid, int mguc_uid, int mguc_sid)
        {
            lock (store.Lock)
            {
                DataTable chats = Rows("ChatList", "Chats", "CompanyId=" + mguc_cid + " and AutoUserId=" + mguc_sid + " and IsChatEnd=false", "CreateTime",
                    "ChatSessionId", "AutoUserId", "VisitorId", "IsChatEnd", "VisitorName");
                chats.Columns["AutoUserId"].ColumnName = "ServiceId";
                return Xml(chats);
            }
        }

        /// <summary>
        /// A chat's log in order; Sender as the character code of the role letter. "" for a chat
        /// that the store does not hold.
        /// </summary>
        public string LC_MonitorGetChatLogs(Guid authcode, int gcl_cid, int gcl_uid, Guid gcl_chatsessionid, bool gcl_authorize)
        {
            lock (store.Lock)
            {
                if (Chat(gcl_cid, gcl_chatsessionid) == null)
                {
                    return "";
                }
                DataTable log = Rows("ChatLog", "ChatMessages", "ChatSessionId='" + gcl_chatsessionid + "'", "LogId", "Content", "SendTime", "Sender");
                foreach (DataRow row in log.Rows)
                {
                    row["Sender"] = ((int)((string)row["Sender"])[0]).ToString();
                }
                return Xml(log);
            }
        }

        /// <summary>
        /// A chat's log in order; Sender as the role letter. "" for a chat that the store does not hold.
        /// </summary>
        public string LC_MonitorGetChatLogData(Guid authcode, int gcld_cid, int gcld_uid, Guid gcld_sessionid)
        {
            lock (store.Lock)
            {
                if (Chat(gcld_cid, gcld_sessionid) == null)
                {
                    return "";
                }
                return Xml(Rows("ChatLog", "ChatMessages", "ChatSessionId='" + gcld_sessionid + "'", "LogId", "LogId", "SendTime", "Content", "Sender"));
            }
        }

        private DataRow Chat(int companyId, Guid chatSessionId)
        {
            DataRow chat = store.Data.Tables["Chats"].Rows.Find(chatSessionId);
            return chat != null && (int)chat["CompanyId"] == companyId ? chat : null;
        }

        /// <summary>
        /// The company's chats started from start to the end of end's day whose column matches value
        /// (any when column is ""): the agent's userid or username, the visitor's visitorname,
        /// visitorip or email, or the chatid; exact when isPrecise, else a part. Newest first, one
        /// page as CacheChatList; returncount = all that match.
        /// </summary>
        public string LC_MonitorGetHistory(out int returncount, Guid authcode, int gch_cid, int gch_uid, string gch_column, string gch_value, DateTime gch_start, DateTime gch_end, bool gch_isPrecise, int gch_pagesize, int gch_curpage)
        {
            lock (store.Lock)
            {
                DataTable list = HistoryTable("CacheChatList");
                foreach (DataRow chat in store.Data.Tables["Chats"].Select("CompanyId=" + gch_cid + " and CreateTime>=#" + gch_start.ToString("s") + "#", "CreateTime desc"))
                {
                    DataRow agent = store.Data.Tables["Users"].Rows.Find(chat["AutoUserId"]);
                    string found = "";
                    switch (gch_column.ToLower())
                    {
                        case "userid": found = agent == null ? "" : (string)agent["UserId"]; break;
                        case "username": found = agent == null ? "" : (string)agent["UserName"]; break;
                        case "visitorname": found = chat["VisitorName"].ToString(); break;
                        case "visitorip": found = chat["VisitorIP"].ToString(); break;
                        case "email": found = chat["VisitorEmail"].ToString(); break;
                        case "chatid": found = chat["ChatId"].ToString(); break;
                    }
                    if (((DateTime)chat["CreateTime"]).Date <= gch_end && (gch_column == "" || (gch_isPrecise ? found.Equals(gch_value, StringComparison.OrdinalIgnoreCase) : found.ToLower().Contains(gch_value.ToLower()))))
                    {
                        AddHistoryRow(list, chat, agent);
                    }
                }
                returncount = list.Rows.Count;
                return returncount == 0 ? "" : Xml(Page(list, gch_pagesize, gch_curpage));
            }
        }

        /// <summary>
        /// The chat list's columns as the history screens read them.
        /// </summary>
        private static DataTable HistoryTable(string name)
        {
            DataTable list = new DataTable(name);
            list.Columns.Add("ChatSessionId", typeof(Guid));
            list.Columns.Add("CreateTime", typeof(DateTime));
            foreach (string column in new[] { "ChatId", "VisitorName", "VisitorEmail", "VisitorIP", "ServiceName", "EndTime", "UserId" })
            {
                list.Columns.Add(column);
            }
            return list;
        }

        /// <summary>
        /// An open chat's EndTime is now: the screens read a time from it.
        /// </summary>
        private static void AddHistoryRow(DataTable list, DataRow chat, DataRow agent)
        {
            list.Rows.Add(chat["ChatSessionId"], chat["CreateTime"], chat["ChatId"], chat["VisitorName"], chat["VisitorEmail"], chat["VisitorIP"],
                agent == null ? "" : agent["UserName"], ((chat["EndTime"] as DateTime?) ?? DateTime.Now).ToString("s"), agent == null ? "" : agent["UserId"]);
        }

        /// <summary>
        /// Rows of page (1-based) of the given size, as a new table of the same name.
        /// </summary>
        private static DataTable Page(DataTable list, int pageSize, int page)
        {
            DataTable result = list.Clone();
            for (int i = (Math.Max(page, 1) - 1) * pageSize; i < list.Rows.Count && i < Math.Max(page, 1) * pageSize; i++)
            {
                result.ImportRow(list.Rows[i]);
            }
            return result;
        }

        /// <summary>
        /// The company's agents that a statistic covers: forUserId, or all (0).
        /// </summary>
        private DataRow[] Agents(int companyId, int forUserId)
        {
            return store.Data.Tables["Users"].Select("CompanyId=" + companyId + " and RoleId=4" + (forUserId == 0 ? "" : " and AutoUserId=" + forUserId), "AutoUserId");
        }

        /// <summary>
        /// The agent's chats started from start (inclusive) to end (exclusive).
        /// </summary>
        private DataRow[] Chats(int companyId, object autoUserId, DateTime start, DateTime end, string filter)
        {
            return store.Data.Tables["Chats"].Select("CompanyId=" + companyId + " and AutoUserId=" + autoUserId + " and CreateTime>=#" + start.ToString("s")
                + "# and CreateTime<#" + end.ToString("s") + "#" + filter, "CreateTime");
        }

        /// <summary>
        /// The periods of a statistic from year-month-day to year-tomonth-today: the whole range when
        /// count, else each day of it.
        /// </summary>
        private static List<DateTime[]> Periods(int year, int month, int day, int tomonth, int today, bool count)
        {
            DateTime start = new DateTime(year, month, day);
            DateTime end = new DateTime(year, tomonth, today).AddDays(1);
            List<DateTime[]> periods = new List<DateTime[]>();
            for (DateTime from = start; from < end; from = from.AddDays(1))
            {
                periods.Add(new[] { count ? start : from, count ? end : from.AddDays(1) });
                if (count)
                {
                    break;
                }
            }
            return periods;
        }

        /// <summary>
        /// Per agent and period (the range when count, else each day): the chats started and the
        /// seconds logged on (OnlineTicks); Statistic_ID = the period's days. Periods with neither are left out.
        /// </summary>
        public string LC_MonitorGetPerformance(Guid authcode, int gp_cid, int gp_uid, int gp_foruserid, int gp_year, int gp_month, int gp_day, int gp_tomonth, int gp_today, bool gp_count)
        {
            lock (store.Lock)
            {
                DataTable table = new DataTable("Performance");
                table.Columns.Add("Statistic_AutoUserId", typeof(int));
                table.Columns.Add("Statistic_ID", typeof(int));
                table.Columns.Add("ChatCount", typeof(int));
                table.Columns.Add("OnlineTicks", typeof(long));
                foreach (string column in new[] { "Statistic_Month", "Statistic_Day", "Statistic_ToMonth", "Statistic_ToDay" })
                {
                    table.Columns.Add(column, typeof(int));
                }
                foreach (DataRow agent in Agents(gp_cid, gp_foruserid))
                {
                    foreach (DateTime[] period in Periods(gp_year, gp_month, gp_day, gp_tomonth, gp_today, gp_count))
                    {
                        int chats = Chats(gp_cid, agent["AutoUserId"], period[0], period[1], "").Length;
                        long seconds = 0;
                        foreach (DataRow logon in store.Data.Tables["Logons"].Select("AutoUserId=" + agent["AutoUserId"]))
                        {
                            DateTime from = (DateTime)logon["LogonTime"] > period[0] ? (DateTime)logon["LogonTime"] : period[0];
                            DateTime to = logon["LogoutTime"] is DBNull ? DateTime.Now : (DateTime)logon["LogoutTime"];
                            seconds += Math.Max(0, (long)((to < period[1] ? to : period[1]) - from).TotalSeconds);
                        }
                        if (chats > 0 || seconds > 0)
                        {
                            DateTime last = period[1].AddDays(-1);
                            table.Rows.Add(agent["AutoUserId"], (period[1] - period[0]).Days, chats, seconds, period[0].Month, period[0].Day, last.Month, last.Day);
                        }
                    }
                }
                return table.Rows.Count == 0 ? "" : Xml(table);
            }
        }

        /// <summary>
        /// Per agent, period (the range when count, else each day) and rating (SatisfactionId 1 very
        /// satisfied … 4 unsatisfied): the number of rated chats started in it.
        /// </summary>
        public string LC_MonitorGetSatisfaction(Guid authcode, int gs_cid, int gs_uid, int gs_foruserid, int gs_year, int gs_month, int gs_day, int gs_tomonth, int gs_today, bool gs_count)
        {
            lock (store.Lock)
            {
                DataTable table = new DataTable("Satisfaction");
                foreach (string column in new[] { "Satisfaction_ID", "Satisfaction_AutoUserId", "Satisfaction_Month", "Satisfaction_Day", "Satisfaction_ToMonth", "Satisfaction_ToDay", "SatisfactionId", "Count" })
                {
                    table.Columns.Add(column, typeof(int));
                }
                foreach (DataRow agent in Agents(gs_cid, gs_foruserid))
                {
                    foreach (DateTime[] period in Periods(gs_year, gs_month, gs_day, gs_tomonth, gs_today, gs_count))
                    {
                        for (int rating = 1; rating <= 4; rating++)
                        {
                            int chats = Chats(gs_cid, agent["AutoUserId"], period[0], period[1], " and SatisfactionId=" + rating).Length;
                            if (chats > 0)
                            {
                                DateTime last = period[1].AddDays(-1);
                                table.Rows.Add(table.Rows.Count + 1, agent["AutoUserId"], period[0].Month, period[0].Day, last.Month, last.Day, rating, chats);
                            }
                        }
                    }
                }
                return table.Rows.Count == 0 ? "" : Xml(table);
            }
        }

        /// <summary>
        /// The agent's chats rated unsatisfied (4) with their comments, started from the day of start
        /// to the day of end when iscount, else on the day of start.
        /// </summary>
        public string LC_MonitorGetSatisfactionDetail(Guid authcode, int gsd_cid, int gsd_uid, int gsd_forid, DateTime gsd_start, DateTime gsd_end, bool gsd_iscount, string gsd_winkey)
        {
            lock (store.Lock)
            {
                DataTable table = new DataTable("SatisfactionDetail");
                table.Columns.Add("CreateDate", typeof(DateTime));
                foreach (string column in new[] { "ChatId", "SC_Comment", "SC_Id", "SC_ChatSessionId" })
                {
                    table.Columns.Add(column);
                }
                foreach (DataRow chat in Chats(gsd_cid, gsd_forid, gsd_start.Date, (gsd_iscount ? gsd_end : gsd_start).Date.AddDays(1), " and SatisfactionId=4"))
                {
                    table.Rows.Add(chat["CreateTime"], chat["ChatId"], chat["SC_Comment"], chat["ChatSessionId"], chat["ChatSessionId"]);
                }
                return Xml(table);
            }
        }

        /// <summary>
        /// The company's chats started from the day of start to the day of end, counted by hour of
        /// day (type 1, 0-23), weekday (2, 1 = Sunday … 7) or day of month (3, 1-31), with each
        /// slot's share of all (a fraction). "" when there are none.
        /// </summary>
        public string LC_MonitorGetTimeStats(Guid authcode, int gts_cid, int gts_uid, DateTime gts_start, DateTime gts_end, int gts_flogtype)
        {
            lock (store.Lock)
            {
                DataRow[] chats = store.Data.Tables["Chats"].Select("CompanyId=" + gts_cid + " and CreateTime>=#" + gts_start.Date.ToString("s") + "# and CreateTime<#" + gts_end.Date.AddDays(1).ToString("s") + "#");
                SortedDictionary<int, int> counts = new SortedDictionary<int, int>();
                foreach (DataRow chat in chats)
                {
                    DateTime time = (DateTime)chat["CreateTime"];
                    int slot = gts_flogtype == 1 ? time.Hour : gts_flogtype == 2 ? (int)time.DayOfWeek + 1 : time.Day;
                    counts[slot] = counts.ContainsKey(slot) ? counts[slot] + 1 : 1;
                }
                DataTable table = new DataTable("TimeStats");
                table.Columns.Add("TimeOrDate", typeof(int));
                table.Columns.Add("VisitorCount", typeof(int));
                table.Columns.Add("Percentage", typeof(double));
                foreach (KeyValuePair<int, int> count in counts)
                {
                    table.Rows.Add(count.Key, count.Value, (double)count.Value / chats.Length);
                }
                return chats.Length == 0 ? "" : Xml(table);
            }
        }

        /// <summary>
        /// The company's chats counted by the visitor's location, most first, one page; Percentage in
        /// percent of all chats; RecordCount = the number of locations. A page's rows come in
        /// ascending order, as the data center reads them from the last. "" when there are none.
        /// </summary>
        public string LC_MonitorGetLocationStatistics(Guid authcode, int gls_cid, int gls_uid, int gls_pagesize, int gls_curpage)
        {
            lock (store.Lock)
            {
                DataRow[] chats = store.Data.Tables["Chats"].Select("CompanyId=" + gls_cid);
                Dictionary<string, int> counts = new Dictionary<string, int>();
                foreach (DataRow chat in chats)
                {
                    string location = chat["Location"].ToString();
                    counts[location] = counts.ContainsKey(location) ? counts[location] + 1 : 1;
                }
                DataTable table = new DataTable("LocationStatistics");
                table.Columns.Add("LocationName");
                table.Columns.Add("Count", typeof(int));
                table.Columns.Add("Percentage", typeof(decimal));
                table.Columns.Add("RecordCount", typeof(int));
                foreach (KeyValuePair<string, int> count in counts)
                {
                    table.Rows.Add(count.Key, count.Value, Math.Round(count.Value * 100m / chats.Length, 2), counts.Count);
                }
                table.DefaultView.Sort = "Count desc, LocationName";
                DataTable page = Page(table.DefaultView.ToTable(), gls_pagesize, gls_curpage);
                page.DefaultView.Sort = "Count, LocationName desc";
                return chats.Length == 0 ? "" : Xml(page.DefaultView.ToTable());
            }
        }

        /// <summary>
        /// The company's system log, as the administrator's LC_GetSystemLog gives it.
        /// </summary>
        public string LC_GetMonitorSystemLog(Guid authcode, int gsl_cid, int gsl_uid, bool gsl_forExport, int gsl_pagesize, int gsl_curpage, DateTime gsl_starttime, DateTime gsl_endtime, string gsl_filter, string gsl_keyword)
        {
            return LC_GetSystemLog(authcode, gsl_cid, gsl_uid, gsl_forExport, gsl_pagesize, gsl_curpage, gsl_starttime, gsl_endtime, gsl_filter, gsl_keyword);
        }
    }
}
