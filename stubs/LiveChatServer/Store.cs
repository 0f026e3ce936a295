/*
 * Stand-in for the LiveChat server's database, which is not part of this repository: one DataSet,
 * kept as DataSet XML with its schema in a file beside the program (store.xml). The TCP side and the
 * two web services read and write it; at first start its users are those of users.txt. The columns
 * are named as the client reads them from the web services.
 */
using System;
using System.Data;
using System.IO;

namespace LiveChat.Server
{
    public class Store
    {
        /// <summary>
        /// The users' columns in the order the administrator's user form copies them (ItemArray).
        /// </summary>
        public static readonly string[] UserColumns = { "AutoUserId", "UserId", "UserName", "Email", "UserPassword", "GroupIdList", "GroupNameList", "RoleId", "PowerId", "Enabled", "QueueLength", "MaxConnection", "LogonStatus", "LastLoginTime", "LastLoginIP", "Picture", "UseServiceCard", "Name1", "Value1", "Name2", "Value2", "Name3", "Value3", "Name4", "Value4", "Name5", "Value5", "Name6", "Value6" };

        public readonly DataSet Data = new DataSet("LiveChatStore");
        /// <summary>
        /// Held by whoever reads or writes Data.
        /// </summary>
        public readonly object Lock = new object();
        private string file;

        /// <summary>
        /// file: the store; when it does not exist yet, the users of usersFile ("company id,user
        /// id,password,user type" a line; blank lines and lines starting with # skipped; the n-th user
        /// gets AutoUserId n) and their companies are written into a new one.
        /// </summary>
        public Store(string file, string usersFile)
        {
            this.file = file;
            Table("Company", "CompanyId", typeof(int), "CompanyGuId", typeof(Guid), "CompanyName", "ContactName", "ContactEmail", "MemberCode",
                "ServiceUserNum", typeof(int), "MonitorUserNum", typeof(int), "MaxConnectionNum", typeof(int), "WebSiteId", typeof(int),
                "Setting", "PageSetting", "RejectedWords", "RejectedIPs");
            Table("Groups", "GroupId", typeof(int), "CompanyId", typeof(int), "GroupName", "GroupMemo", "Deleted", typeof(bool), "IsDefault", typeof(bool),
                "Timeout", typeof(int), "Email", "EmailUserName", "EmailPassword", "SmtpServer", "Greeting", "Sign", "ServiceSubject", "VisitorFilter");
            Table("Users", "AutoUserId", typeof(int), "UserId", "UserName", "Email", "UserPassword", "GroupIdList", "GroupNameList", "RoleId", typeof(long),
                "PowerId", typeof(long), "Enabled", typeof(bool), "QueueLength", typeof(int), "MaxConnection", typeof(int), "LogonStatus", typeof(int),
                "LastLoginTime", "LastLoginIP", "Picture", typeof(byte[]), "UseServiceCard", typeof(bool), "Name1", "Value1", "Name2", "Value2",
                "Name3", "Value3", "Name4", "Value4", "Name5", "Value5", "Name6", "Value6", "CompanyId", typeof(int), "Language");
            Table("Logons", "LogonId", typeof(int), "CompanyId", typeof(int), "AutoUserId", typeof(int), "LogonTime", typeof(DateTime), "LogoutTime", typeof(DateTime));
            Table("KnowledgeDirectories", "DirectoryId", typeof(int), "CompanyId", typeof(int), "ParentId", typeof(int), "DirectoryName", "UpdateTime", typeof(DateTime));
            Table("Knowledge", "KnowledgeId", typeof(int), "CompanyId", typeof(int), "DirectoryId", typeof(int), "Title", "Content", "KeyWord",
                "IsPrivate", typeof(bool), "Checked", typeof(bool), "AutoUserId", typeof(int), "UserName", "UpdateTime", typeof(DateTime));
            Table("SystemLog", "LogId", typeof(int), "CompanyId", typeof(int), "AutoUserId", typeof(int), "UserId", "UserName", "Module", "SubModule", "Operation",
                "OldData", "NewData", "CreateTime", typeof(DateTime));
            Table("CompanyNews", "NewsId", typeof(Guid), "CompanyId", typeof(int), "AutoUserId", typeof(int), "Title", "Url", "CreateTime", typeof(DateTime));
            Table("Chats", "ChatSessionId", typeof(Guid), "CompanyId", typeof(int), "ChatId", "GroupId", typeof(int), "AutoUserId", typeof(int),
                "VisitorId", typeof(Guid), "VisitorName", "VisitorEmail", "VisitorIP", "Location", "Lang", "CreateTime", typeof(DateTime),
                "EndTime", typeof(DateTime), "IsChatEnd", typeof(bool), "SatisfactionId", typeof(int), "SC_Comment", "SatisfactionTime", typeof(DateTime));
            Table("ChatMessages", "LogId", typeof(int), "ChatSessionId", typeof(Guid), "Sender", "AutoUserId", typeof(int), "Content", "SendTime", typeof(DateTime));
            Table("OfflineMessages", "MessageId", typeof(Guid), "CompanyId", typeof(int), "GroupId", typeof(int), "VisitorId", typeof(Guid), "Visitorname",
                "Visitoremail", "Content", "CreateTime", typeof(DateTime), "ReplyContent", "Replied", typeof(bool), "AutoUserId", typeof(int),
                "ReplyTime", typeof(DateTime), "LockedBy", typeof(int));
            Table("Visitors", "VisitorId", typeof(Guid), "CompanyId", typeof(int), "WebSiteId", typeof(int), "VisitorCardId", typeof(Guid), "VisitorName",
                "VisitorEmail", "VisitorIP", "Location", "Lang", "Url", "Title", "Referrer", "Engine", "SearchKey", "CreateTime", typeof(DateTime),
                "EndTime", typeof(DateTime));
            Table("Tracks", "TrackId", typeof(Guid), "VisitorId", typeof(Guid), "CompanyId", typeof(int), "VisitTime", typeof(DateTime), "VisitPageTitle", "VisitPage");
            Table("VisitorCards", "VisitorCardId", typeof(Guid), "CompanyId", typeof(int), "VisitorAccount", "VisitorNickName", "EmailApproved", typeof(bool),
                "VisitorGroupName", "VisitorEmotion", typeof(int), "MemberCode", "CompanyName", "TelephoneNumber", "VisitTimes", typeof(int),
                "LastVisitDate", typeof(DateTime), "LastVisitIP", "CreateDate", typeof(DateTime));
            Table("VisitorCardFields", "VSFieldId", typeof(Guid), "VisitorCardId", typeof(Guid), "VSFieldName", "VSFieldValue");
            Table("Files", "FileId", typeof(Guid), "CompanyId", typeof(int), "AutoUserId", typeof(int), "VisitorId", "FileName", "FileSize", typeof(long), "FileContent");
            if (File.Exists(file))
            {
                Data.ReadXml(file, XmlReadMode.IgnoreSchema);
                return;
            }
            foreach (string line in File.ReadAllLines(usersFile))
            {
                if (line.Trim().Length == 0 || line.Trim().StartsWith("#"))
                {
                    continue;
                }
                string[] user = Array.ConvertAll(line.Split(','), field => field.Trim());
                int companyId = int.Parse(user[0]);
                if (Data.Tables["Company"].Rows.Find(companyId) == null)
                {
                    AddCompany(companyId);
                }
                DataRow group = Data.Tables["Groups"].Select("CompanyId=" + companyId + " and IsDefault=true")[0];
                // RoleId: 4 agent, 2 supervisor, 1 administrator; an agent may view and reply offline messages.
                int role = user[3] == "ServiceUser" ? 4 : user[3] == "MonitorUser" ? 2 : 1;
                DataRow row = Data.Tables["Users"].NewRow();
                row.ItemArray = new object[] { NextId("Users"), user[1], user[1], "", user[2], group["GroupId"].ToString(), "", role, role == 4 ? 3 : 0, true, role == 4 ? 5 : 0, role == 4 ? 6 : 0, 0,
                    "", "", null, false, "", "", "", "", "", "", "", "", "", "", "", "", companyId, "EN" };
                Data.Tables["Users"].Rows.Add(row);
            }
            Save();
        }

        /// <summary>
        /// A new company with its default group 1 and default settings (no expiry date, no edition: see LC_GetCompany).
        /// </summary>
        private void AddCompany(int companyId)
        {
            Data.Tables["Company"].Rows.Add(companyId, Guid.NewGuid(), companyId.ToString(), "", "", "", 0, 0, 0, 1,
                LiveChatService.DefaultSetting(companyId), LiveChatService.DefaultPageSetting(companyId), "", "");
            Data.Tables["Groups"].Rows.Add(NextId("Groups"), companyId, "Default", "", false, true, 60, "", "", "", "", "", "", "", "");
        }

        /// <summary>
        /// Columns are given as a name, followed by its type unless it is a string; the first is the key.
        /// </summary>
        private void Table(string name, params object[] columns)
        {
            DataTable table = Data.Tables.Add(name);
            for (int i = 0; i < columns.Length; i++)
            {
                string column = (string)columns[i];
                table.Columns.Add(column, i + 1 < columns.Length && columns[i + 1] is Type ? (Type)columns[++i] : typeof(string));
            }
            table.PrimaryKey = new DataColumn[] { table.Columns[0] };
        }

        /// <summary>
        /// The next number for the integer key of the table: one more than the highest.
        /// </summary>
        public int NextId(string table)
        {
            int max = 0;
            foreach (DataRow row in Data.Tables[table].Rows)
            {
                if (row.RowState != DataRowState.Deleted)
                {
                    max = Math.Max(max, (int)row[0]);
                }
            }
            return max + 1;
        }

        /// <summary>
        /// Writes the store to its file; call it holding Lock after a change.
        /// </summary>
        public void Save()
        {
            Data.AcceptChanges();
            Data.WriteXml(file, XmlWriteMode.WriteSchema);
        }
    }
}
