/*
 * Part of the LiveChat server stand-in (see ChatServer.cs): writes what the users, visitors and
 * chats do into the store (the users' LogonStatus and last logon, tables Logons, Visitors, Tracks,
 * Chats, ChatMessages, OfflineMessages), where the web services read the users' states, online
 * times, chat histories, statistics and offline messages.
 */
using System;
using System.Data;
using LiveChat.Entities;

namespace LiveChat.Server
{
    public class ChatRecorder
    {
        private Store store;

        public ChatRecorder(Store store)
        {
            this.store = store;
        }

        /// <summary>
        /// A user logged on (or reconnected) from that address: its LogonStatus is its status + 1
        /// (0 is logged out), and its logon time is kept.
        /// </summary>
        public void LoggedOn(TestLiveUser user, string ip)
        {
            lock (store.Lock)
            {
                DataRow row = store.Data.Tables["Users"].Rows.Find(user.AutoUserId);
                if (row != null)
                {
                    row["LogonStatus"] = (int)user.Status + 1;
                    row["LastLoginTime"] = user.LogonTime.ToString();
                    row["LastLoginIP"] = ip;
                }
                store.Data.Tables["Logons"].Rows.Add(store.NextId("Logons"), user.CompanyId, user.AutoUserId, user.LogonTime, DBNull.Value);
                store.Save();
            }
        }

        /// <summary>
        /// At start nobody is logged on and no chat is open, whatever the store kept from the last
        /// run: its open logons and chats ended at their start.
        /// </summary>
        public void AllLoggedOut()
        {
            lock (store.Lock)
            {
                foreach (DataRow row in store.Data.Tables["Users"].Rows)
                {
                    row["LogonStatus"] = 0;
                }
                foreach (DataRow logon in store.Data.Tables["Logons"].Select("LogoutTime is null"))
                {
                    logon["LogoutTime"] = logon["LogonTime"];
                }
                foreach (DataRow chat in store.Data.Tables["Chats"].Select("IsChatEnd=false"))
                {
                    chat["EndTime"] = chat["CreateTime"];
                    chat["IsChatEnd"] = true;
                }
                store.Save();
            }
        }

        public void StatusChanged(TestLiveUser user)
        {
            lock (store.Lock)
            {
                DataRow row = store.Data.Tables["Users"].Rows.Find(user.AutoUserId);
                if (row != null)
                {
                    row["LogonStatus"] = (int)user.Status + 1;
                    store.Save();
                }
            }
        }

        /// <summary>
        /// A user logged out or dropped: LogonStatus 0 and the end of its open logons.
        /// </summary>
        public void LoggedOut(TestLiveUser user)
        {
            lock (store.Lock)
            {
                DataRow row = store.Data.Tables["Users"].Rows.Find(user.AutoUserId);
                if (row != null)
                {
                    row["LogonStatus"] = 0;
                }
                foreach (DataRow logon in store.Data.Tables["Logons"].Select("AutoUserId=" + user.AutoUserId + " and LogoutTime is null"))
                {
                    logon["LogoutTime"] = DateTime.Now;
                }
                store.Save();
            }
        }

        /// <summary>
        /// A visitor opened a page: its visit (once) and the page.
        /// </summary>
        public void Visit(int companyId, Visitor visitor)
        {
            lock (store.Lock)
            {
                if (store.Data.Tables["Visitors"].Rows.Find(visitor.Id) == null)
                {
                    store.Data.Tables["Visitors"].Rows.Add(visitor.Id, companyId, 1, Guid.Empty, visitor.Name, "", visitor.Ip, visitor.Location, visitor.Lang,
                        visitor.Url, visitor.Url, "", "", "", DateTime.Now, DBNull.Value);
                }
                store.Data.Tables["Tracks"].Rows.Add(Guid.NewGuid(), visitor.Id, companyId, DateTime.Now, visitor.Url, visitor.Url);
                store.Save();
            }
        }

        /// <summary>
        /// The visitor left the site.
        /// </summary>
        public void Left(Visitor visitor)
        {
            lock (store.Lock)
            {
                DataRow row = store.Data.Tables["Visitors"].Rows.Find(visitor.Id);
                if (row != null)
                {
                    row["EndTime"] = DateTime.Now;
                    store.Save();
                }
            }
        }

        /// <summary>
        /// An agent accepted the chat; its group is the agent's first.
        /// </summary>
        public void Started(Chat chat)
        {
            lock (store.Lock)
            {
                DataRow agent = store.Data.Tables["Users"].Rows.Find(chat.AgentId);
                string groups = agent == null ? "" : (string)agent["GroupIdList"];
                int groupId = groups.Length == 0 ? 0 : int.Parse(groups.Split(',')[0]);
                store.Data.Tables["Chats"].Rows.Add(chat.Id, chat.CompanyId, chat.ChatId, groupId, chat.AgentId, chat.Visitor.Id, chat.Visitor.Name, "",
                    chat.Visitor.Ip, chat.Visitor.Location, chat.Visitor.Lang, chat.Start, DBNull.Value, false, 0, "", DBNull.Value);
                store.Save();
            }
        }

        /// <summary>
        /// A line of an accepted chat. sender: v visitor, s agent, r agent's auto reply, m supervisor;
        /// content: the type character and the text.
        /// </summary>
        public void Line(Guid chatSessionId, string sender, int autoUserId, string content)
        {
            lock (store.Lock)
            {
                store.Data.Tables["ChatMessages"].Rows.Add(store.NextId("ChatMessages"), chatSessionId, sender, autoUserId, content, DateTime.Now);
                store.Save();
            }
        }

        /// <summary>
        /// The visitor rated the chat (SatisfactionId 1 very satisfied … 4 unsatisfied) with a comment.
        /// </summary>
        public void Rated(Guid chatSessionId, int satisfactionId, string comment)
        {
            lock (store.Lock)
            {
                DataRow row = store.Data.Tables["Chats"].Rows.Find(chatSessionId);
                row["SatisfactionId"] = satisfactionId;
                row["SC_Comment"] = comment;
                row["SatisfactionTime"] = DateTime.Now;
                store.Save();
            }
        }

        public void Ended(Chat chat)
        {
            lock (store.Lock)
            {
                DataRow row = store.Data.Tables["Chats"].Rows.Find(chat.Id);
                if (row != null)
                {
                    row["EndTime"] = DateTime.Now;
                    row["IsChatEnd"] = true;
                    store.Save();
                }
            }
        }

        /// <summary>
        /// A visitor left a message for the company's default group; returns the number of the
        /// company's unreplied messages.
        /// </summary>
        public int OfflineMessage(int companyId, Visitor visitor, string text)
        {
            lock (store.Lock)
            {
                DataRow[] groups = store.Data.Tables["Groups"].Select("CompanyId=" + companyId + " and IsDefault=true");
                store.Data.Tables["OfflineMessages"].Rows.Add(Guid.NewGuid(), companyId, groups.Length == 0 ? 0 : groups[0]["GroupId"], visitor.Id, visitor.Name, "",
                    text, DateTime.Now, "", false, 0, DBNull.Value, 0);
                store.Save();
                return store.Data.Tables["OfflineMessages"].Select("CompanyId=" + companyId + " and Replied=false").Length;
            }
        }
    }
}
