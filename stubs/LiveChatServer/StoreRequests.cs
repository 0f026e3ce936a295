/*
 * Part of the LiveChat server stand-in (see ChatServer.cs): the words the consoles send that read
 * or change the store: the administrator's operations on groups, users and knowledge, the agent's
 * knowledge download, password, language and offline-message replies. The administrator's
 * operations and password changes are written to the system log. Each answer is built with
 * MessageClass.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LiveChat.Entities;

namespace LiveChat.Server
{
    public class StoreRequests
    {
        private ChatServer server;
        private Store store;
        private HistoryExport files;

        public StoreRequests(ChatServer server, Store store, HistoryExport files)
        {
            this.server = server;
            this.store = store;
            this.files = files;
        }

        /// <summary>
        /// Answers a word that reads or changes the store; false for other words. Index 0 is the
        /// word, index n+1 the value of the builder's placeholder {n}.
        /// </summary>
        public bool Handle(TestLiveUser sender, string[] p)
        {
            if (sender == null)
            {
                return false;
            }
            switch (p[0])
            {
                case "UpdatePassword":
                    bool changed = UpdatePassword(int.Parse(p[2]), p[3], p[4]);
                    Log(sender, "SystemManagement", "Password", changed ? "ChangePasswordSuccess" : "ChangePasswordFail", "");
                    Reply(sender, MessageClass.GetSystemInfoMessage(changed ? "UPDATEPASSWORDSUCCEED" : "INVALIDPASSWORD"));
                    break;
                case "ChangeLanguage":
                    sender.Language = p[3];
                    Change("Users", int.Parse(p[2]), row => row["Language"] = p[3]);
                    break;
                case "GetDownKnowledge":
                    Reply(sender, MessageClass.ReturnDownKnowledgeMessage(true, files.Publish(Knowledge(sender.CompanyId, sender.AutoUserId))));
                    break;
                case "ReplyOfflineMessage":
                    ReplyOfflineMessage(sender.AutoUserId, new Guid(p[3]), p[4]);
                    break;
                case "DeleteGroup":
                    foreach (int id in Ids(p[3]))
                    {
                        Change("Groups", id, row => row["Deleted"] = true);
                    }
                    Log(sender, "UserAdminModule", "Group", "DeleteGroupSuccess", p[3]);
                    Reply(sender, MessageClass.Get_DeleteGroupResultMessage(true, p[3]));
                    break;
                case "SetDefaultGroup":
                    bool set = SetDefaultGroup(sender.CompanyId, int.Parse(p[3]));
                    if (set)
                    {
                        Log(sender, "UserAdminModule", "Group", "SetDefaultGroupSuccess", p[3]);
                    }
                    Reply(sender, MessageClass.Get_ReturnSetDefaultGroupMessage(set, int.Parse(p[3])));
                    break;
                case "DeleteUser":
                    bool deleted = Change("Users", int.Parse(p[3]), row => row.Delete());
                    if (deleted)
                    {
                        Log(sender, "UserAdminModule", "User", "DeleteUserSuccess", p[3]);
                    }
                    Reply(sender, MessageClass.Get_ReturnDeleteUserMessage(deleted, int.Parse(p[3]), deleted ? "" : "no such user"));
                    break;
                case "EnableUser":
                    EnableUser(sender, int.Parse(p[3]), bool.Parse(p[4]));
                    break;
                case "DeleteKnowledge":
                    DeleteKnowledge(Ids(p[3]), Ids(p[4]));
                    Log(sender, "KnowledgeAdminModule", p[3].Length > 0 ? "KnowledgeDirectory" : "Knowledge", p[3].Length > 0 ? "DeleteKnowledgeDirectorySuccess" : "DeleteKnowledgeSuccess", p[3] + ";" + p[4]);
                    Reply(sender, MessageClass.Return_DeleteKnowledgeMessage(true, ""));
                    break;
                case "MoveKnowledge":
                    string refused = MoveKnowledge(int.Parse(p[3]), Ids(p[4]), Ids(p[5]));
                    Log(sender, "KnowledgeAdminModule", p[4].Length > 0 ? "KnowledgeDirectory" : "Knowledge", p[4].Length > 0 ? "MoveKnowledgeDirectorySuccess" : "MoveKnowledgeSuccess", p[4] + ";" + p[5]);
                    Reply(sender, MessageClass.Return_MoveKnowledgeMessage(true, refused));
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Enables or disables a user; false when there is no such user.
        /// </summary>
        public bool SetEnabled(int autoUserId, bool enabled)
        {
            return Change("Users", autoUserId, row => row["Enabled"] = enabled);
        }

        /// <summary>
        /// A row of the system log for what the user did.
        /// </summary>
        private void Log(TestLiveUser user, string module, string subModule, string operation, string newData)
        {
            lock (store.Lock)
            {
                store.Data.Tables["SystemLog"].Rows.Add(store.NextId("SystemLog"), user.CompanyId, user.AutoUserId, user.UserId, user.UserName, module, subModule, operation, "", newData, DateTime.Now);
                store.Save();
            }
        }

        private void Reply(TestLiveUser sender, string message)
        {
            server.SendTo(sender.CompanyId, sender.AutoUserId, message);
        }

        /// <summary>
        /// Changes the row of the table with that key and saves; false when there is none.
        /// </summary>
        private bool Change(string table, int key, Action<DataRow> change)
        {
            lock (store.Lock)
            {
                DataRow row = store.Data.Tables[table].Rows.Find(key);
                if (row == null)
                {
                    return false;
                }
                change(row);
                store.Save();
                return true;
            }
        }

        private static List<int> Ids(string list)
        {
            List<int> ids = new List<int>();
            foreach (string id in list.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                ids.Add(int.Parse(id));
            }
            return ids;
        }

        private bool UpdatePassword(int autoUserId, string oldPassword, string newPassword)
        {
            lock (store.Lock)
            {
                DataRow row = store.Data.Tables["Users"].Rows.Find(autoUserId);
                if (row == null || !string.Equals((string)row["UserPassword"], oldPassword, StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
                row["UserPassword"] = newPassword;
                store.Save();
                return true;
            }
        }

        /// <summary>
        /// The company's checked knowledge, the agent's own private items included, as DataSet XML
        /// with the tables dir (DirectoryId, DirectoryName, ParentId) and item (DirectoryId, Title,
        /// Content).
        /// </summary>
        private string Knowledge(int companyId, int autoUserId)
        {
            DataSet knowledge = new DataSet("Knowledge");
            DataTable dir = knowledge.Tables.Add("dir");
            dir.Columns.Add("DirectoryId", typeof(int));
            dir.Columns.Add("DirectoryName", typeof(string));
            dir.Columns.Add("ParentId", typeof(int));
            DataTable item = knowledge.Tables.Add("item");
            item.Columns.Add("DirectoryId", typeof(int));
            item.Columns.Add("Title", typeof(string));
            item.Columns.Add("Content", typeof(string));
            lock (store.Lock)
            {
                foreach (DataRow row in store.Data.Tables["KnowledgeDirectories"].Select("CompanyId=" + companyId, "DirectoryId"))
                {
                    dir.Rows.Add(row["DirectoryId"], row["DirectoryName"], row["ParentId"]);
                }
                foreach (DataRow row in store.Data.Tables["Knowledge"].Select("CompanyId=" + companyId + " and Checked=true and (IsPrivate=false or AutoUserId=" + autoUserId + ")", "KnowledgeId"))
                {
                    item.Rows.Add(row["DirectoryId"], row["Title"], row["Content"]);
                }
            }
            return Serializer.ConvertToString(knowledge);
        }

        /// <summary>
        /// ReplyOfflineMessage values: company, agent, message id, the reply or CLOSE (closed
        /// without a reply). The message counts as replied and is unlocked.
        /// </summary>
        private void ReplyOfflineMessage(int autoUserId, Guid messageId, string text)
        {
            lock (store.Lock)
            {
                DataRow row = store.Data.Tables["OfflineMessages"].Rows.Find(messageId);
                if (row == null)
                {
                    return;
                }
                row["Replied"] = true;
                row["LockedBy"] = 0;
                if (text != "CLOSE")
                {
                    row["ReplyContent"] = text;
                    row["AutoUserId"] = autoUserId;
                    row["ReplyTime"] = DateTime.Now;
                    Console.WriteLine("to {0}: {1}", row["Visitorname"], text);
                }
                store.Save();
            }
        }

        private bool SetDefaultGroup(int companyId, int groupId)
        {
            lock (store.Lock)
            {
                DataRow group = store.Data.Tables["Groups"].Rows.Find(groupId);
                if (group == null || (int)group["CompanyId"] != companyId)
                {
                    return false;
                }
                foreach (DataRow row in store.Data.Tables["Groups"].Select("CompanyId=" + companyId))
                {
                    row["IsDefault"] = row == group;
                }
                store.Save();
                return true;
            }
        }

        /// <summary>
        /// EnableUser values: company, administrator, user, enable. A disabled user is told, and so
        /// are the supervisors.
        /// </summary>
        private void EnableUser(TestLiveUser sender, int targetId, bool enable)
        {
            bool found = SetEnabled(targetId, enable);
            if (found)
            {
                Log(sender, "UserAdminModule", "User", enable ? "EnableUser" : "DisableUser", targetId.ToString());
            }
            Reply(sender, MessageClass.Get_ReturnEnableUserMessage(found, targetId, enable, found ? "" : "no such user"));
            if (found && !enable)
            {
                string message = MessageClass.GetDisableUserMessage(sender.CompanyId, UserType.Administrator, sender.UserId, sender.AutoUserId, targetId, false);
                server.SendTo(sender.CompanyId, targetId, message);
                server.SendToType(sender.CompanyId, UserType.MonitorUser, message);
            }
        }

        /// <summary>
        /// Deletes the directories with their items and subdirectories, and the items.
        /// </summary>
        private void DeleteKnowledge(List<int> directories, List<int> items)
        {
            lock (store.Lock)
            {
                for (int i = 0; i < directories.Count; i++)
                {
                    foreach (DataRow row in store.Data.Tables["KnowledgeDirectories"].Select("ParentId=" + directories[i]))
                    {
                        directories.Add((int)row["DirectoryId"]);
                    }
                    foreach (DataRow row in store.Data.Tables["Knowledge"].Select("DirectoryId=" + directories[i]))
                    {
                        row.Delete();
                    }
                    DataRow directory = store.Data.Tables["KnowledgeDirectories"].Rows.Find(directories[i]);
                    if (directory != null)
                    {
                        directory.Delete();
                    }
                }
                foreach (int id in items)
                {
                    DataRow item = store.Data.Tables["Knowledge"].Rows.Find(id);
                    if (item != null)
                    {
                        item.Delete();
                    }
                }
                store.Save();
            }
        }

        /// <summary>
        /// MoveKnowledge values: company, administrator, target directory, directory ids, item ids.
        /// Returns "" when all moved, else the directories that would move into themselves.
        /// </summary>
        private string MoveKnowledge(int target, List<int> directories, List<int> items)
        {
            string refused = "";
            lock (store.Lock)
            {
                foreach (int id in directories)
                {
                    DataRow directory = store.Data.Tables["KnowledgeDirectories"].Rows.Find(id);
                    if (directory != null && IsWithin(target, id))
                    {
                        refused += id + ",";
                    }
                    else if (directory != null)
                    {
                        directory["ParentId"] = target == 0 ? (object)DBNull.Value : target;
                    }
                }
                foreach (int id in items)
                {
                    DataRow item = store.Data.Tables["Knowledge"].Rows.Find(id);
                    if (item != null)
                    {
                        item["DirectoryId"] = target;
                    }
                }
                store.Save();
            }
            return refused.TrimEnd(',');
        }

        /// <summary>
        /// Whether the directory is the other one or lies below it.
        /// </summary>
        private bool IsWithin(int directoryId, int otherId)
        {
            while (directoryId != 0)
            {
                if (directoryId == otherId)
                {
                    return true;
                }
                DataRow row = store.Data.Tables["KnowledgeDirectories"].Rows.Find(directoryId);
                directoryId = row == null || row["ParentId"] == DBNull.Value ? 0 : (int)row["ParentId"];
            }
            return false;
        }
    }
}
