/*
 * Stand-in for the LiveChat server's data web service, part 2: the administrator's groups, users,
 * knowledge base and system log, and the password change. See LiveChatService.cs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;
using LiveChat.Entities;

namespace LiveChat.Server
{
    public partial interface LiveChatServiceSoap
    {
        [OperationContract(Action = "http://www.lc.elratra.com/LC_GetGroups", ReplyAction = "*")]
        string LC_GetGroups(Guid authcode, int companyid, int userid);

        [OperationContract(Action = "http://www.lc.elratra.com/LC_SaveGroup", ReplyAction = "*")]
        bool LC_SaveGroup(out bool isnew, out string xml, Guid authcode, int ug_cid, int ug_uid, int ug_gid, string ug_xml);

        [OperationContract(Action = "http://www.lc.elratra.com/LC_GetUsers", ReplyAction = "*")]
        string LC_GetUsers(Guid authcode, int companyid, int userid);

        [OperationContract(Action = "http://www.lc.elratra.com/LC_SaveUser", ReplyAction = "*")]
        bool LC_SaveUser(out bool isNew, out string returnInfo, out int newuserid, Guid authcode, int uu_cid, int uu_uid, int uu_modiuid, DataSet uu_dataset);

        [OperationContract(Action = "http://www.lc.elratra.com/LC_ChangePassWord", ReplyAction = "*")]
        string LC_ChangePassWord(Guid authcode, int companyid, int userid, string oldPassWord, string newPassWord);

        [OperationContract(Action = "http://www.lc.elratra.com/LC_GetKnowledge", ReplyAction = "*")]
        string LC_GetKnowledge(Guid authcode, int gk_cid, int gk_uid, int gk_did, bool gk_issearch, DateTime gk_starttime, DateTime gk_endtime, string gk_filter, string gk_keyword);

        [OperationContract(Action = "http://www.lc.elratra.com/LC_GetUncheckKnowledge", ReplyAction = "*")]
        string LC_GetUncheckKnowledge(Guid authcode, int gk_cid, int gk_uid);

        [OperationContract(Action = "http://www.lc.elratra.com/LC_GetUncheckKnowledgeCount", ReplyAction = "*")]
        int LC_GetUncheckKnowledgeCount(Guid authcode, int cid, int uid);

        [OperationContract(Action = "http://www.lc.elratra.com/LC_CheckKnowledge", ReplyAction = "*")]
        bool LC_CheckKnowledge(Guid authcode, int cid, int uid, string idlist);

        [OperationContract(Action = "http://www.lc.elratra.com/LC_GetKnowledgeMoveDirectory", ReplyAction = "*")]
        string LC_GetKnowledgeMoveDirectory(Guid authcode, int gkdl_cid, int userid);

        [OperationContract(Action = "http://www.lc.elratra.com/LC_ServiceUpdateKnowledge", ReplyAction = "*")]
        bool LC_ServiceUpdateKnowledge(Guid authcode, int companyid, int autouserid, int knowledgeid, bool blnUpdate);

        [OperationContract(Action = "http://www.lc.elratra.com/LC_ServiceSubmitKnowledge", ReplyAction = "*")]
        bool LC_ServiceSubmitKnowledge(out string sk_errot, out string sk_operat, Guid authcode, int sk_cid, int sk_uid, string sk_xml);

        [OperationContract(Action = "http://www.lc.elratra.com/LC_GetSystemLog", ReplyAction = "*")]
        string LC_GetSystemLog(Guid authcode, int gsl_cid, int gsl_uid, bool gsl_forExport, int gsl_pagesize, int gsl_curpage, DateTime gsl_starttime, DateTime gsl_endtime, string gsl_filter, string gsl_keyword);

        [OperationContract(Action = "http://www.lc.elratra.com/DeleteSystemLog", ReplyAction = "*")]
        int DeleteSystemLog(Guid authcode, int companyid, int userid, int deltype, string condition);
    }

    public partial class LiveChatService
    {
        private static readonly string[] GroupColumns = { "GroupId", "GroupName", "GroupMemo", "CompanyId", "Deleted", "IsDefault", "Timeout", "Email", "EmailUserName", "EmailPassword", "SmtpServer", "Greeting", "Sign", "ServiceSubject", "VisitorFilter" };
        private static readonly string[] KnowledgeColumns = { "KnowledgeId", "DirectoryId", "Title", "Content", "UserName", "UpdateTime", "KeyWord", "IsPrivate" };

        /// <summary>
        /// The company's groups, each with its number of users.
        /// </summary>
        public string LC_GetGroups(Guid authcode, int companyid, int userid)
        {
            lock (store.Lock)
            {
                DataTable groups = Rows("Groups", "Groups", "Deleted=false and CompanyId=" + companyid, "GroupId", GroupColumns);
                groups.Columns.Add("UserCount", typeof(int));
                foreach (DataRow group in groups.Rows)
                {
                    group["UserCount"] = UserCount((int)group["GroupId"]);
                }
                return Xml(groups);
            }
        }

        /// <summary>
        /// The group's agents and supervisors.
        /// </summary>
        private int UserCount(int groupId)
        {
            return store.Data.Tables["Users"].Select("RoleId<>1 and ','+GroupIdList+',' like '%," + groupId + ",%'").Length;
        }

        /// <summary>
        /// Adds (ug_gid 0) or changes a group from the one row of ug_xml; a name that another group of
        /// the company has is refused with REPEATNAME.
        /// </summary>
        public bool LC_SaveGroup(out bool isnew, out string xml, Guid authcode, int ug_cid, int ug_uid, int ug_gid, string ug_xml)
        {
            DataRow sent = ((DataSet)Serializer.ConvertToObject(ug_xml, typeof(DataSet))).Tables[0].Rows[0];
            isnew = ug_gid == 0;
            lock (store.Lock)
            {
                DataTable table = store.Data.Tables["Groups"];
                DataRow group = isnew ? table.NewRow() : table.Rows.Find(ug_gid);
                if (group == null || (!isnew && (int)group["CompanyId"] != ug_cid))
                {
                    xml = "GROUPNOTEXIST";
                    return false;
                }
                foreach (DataRow other in table.Select("Deleted=false and CompanyId=" + ug_cid))
                {
                    if (other != group && (string)other["GroupName"] == sent["GroupName"].ToString())
                    {
                        xml = "REPEATNAME";
                        return false;
                    }
                }
                if (isnew)
                {
                    group["GroupId"] = store.NextId("Groups");
                    group["CompanyId"] = ug_cid;
                    group["Deleted"] = false;
                    group["IsDefault"] = false;
                    table.Rows.Add(group);
                }
                foreach (string column in new[] { "GroupName", "GroupMemo", "Email", "EmailUserName", "EmailPassword", "SmtpServer", "Greeting", "Sign", "ServiceSubject", "VisitorFilter" })
                {
                    group[column] = sent.Table.Columns.Contains(column) ? sent[column].ToString() : "";
                }
                group["Timeout"] = sent["Timeout"] is DBNull ? 30 : Convert.ToInt32(sent["Timeout"]);
                Log(ug_cid, ug_uid, "UserAdminModule", "Group", isnew ? "AddGroupSuccess" : "UpdateGroupSuccess", "", (string)group["GroupName"]);
                store.Save();
                DataTable saved = Rows("Groups", "Groups", "GroupId=" + group["GroupId"], "", GroupColumns);
                saved.Columns.Add("UserCount", typeof(int));
                saved.Rows[0]["UserCount"] = UserCount((int)group["GroupId"]);
                xml = Xml(saved);
                return true;
            }
        }

        /// <summary>
        /// The company's agents and supervisors (not its administrators), with the 29 columns of the
        /// administrator's user form in its order.
        /// </summary>
        public string LC_GetUsers(Guid authcode, int companyid, int userid)
        {
            lock (store.Lock)
            {
                return Xml(UserRows("RoleId<>1 and CompanyId=" + companyid));
            }
        }

        private DataTable UserRows(string filter)
        {
            DataTable users = Rows("Users", "Users", filter, "AutoUserId", Store.UserColumns);
            foreach (DataRow user in users.Rows)
            {
                List<string> names = new List<string>();
                foreach (string id in user["GroupIdList"].ToString().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    DataRow group = store.Data.Tables["Groups"].Rows.Find(int.Parse(id));
                    if (group != null && !(bool)group["Deleted"])
                    {
                        names.Add((string)group["GroupName"]);
                    }
                }
                user["GroupNameList"] = string.Join(",", names);
            }
            return users;
        }

        /// <summary>
        /// Adds (uu_modiuid 0) or changes a user from the one row of uu_dataset. A user id is unique in
        /// its company (REPEATID); an empty password on a change keeps the old one.
        /// </summary>
        public bool LC_SaveUser(out bool isNew, out string returnInfo, out int newuserid, Guid authcode, int uu_cid, int uu_uid, int uu_modiuid, DataSet uu_dataset)
        {
            DataRow sent = uu_dataset.Tables[0].Rows[0];
            isNew = uu_modiuid == 0;
            newuserid = 0;
            lock (store.Lock)
            {
                DataTable table = store.Data.Tables["Users"];
                DataRow user = isNew ? table.NewRow() : User(uu_cid, uu_modiuid);
                string userId = sent["UserId"].ToString().Trim();
                if (user == null || userId == "" || (isNew && sent["UserPassword"].ToString() == ""))
                {
                    returnInfo = "INVALIDUSER";
                    return false;
                }
                foreach (DataRow other in table.Select("CompanyId=" + uu_cid))
                {
                    if (other != user && ((string)other["UserId"]).Equals(userId, StringComparison.OrdinalIgnoreCase))
                    {
                        returnInfo = "REPEATID";
                        return false;
                    }
                }
                if (isNew)
                {
                    newuserid = store.NextId("Users");
                    user["AutoUserId"] = newuserid;
                    user["CompanyId"] = uu_cid;
                    user["Enabled"] = true;
                    user["LogonStatus"] = 0;
                    user["LastLoginTime"] = "";
                    user["LastLoginIP"] = "";
                    user["Language"] = "EN";
                    table.Rows.Add(user);
                }
                user["UserId"] = userId;
                if (sent["UserPassword"].ToString() != "")
                {
                    user["UserPassword"] = sent["UserPassword"].ToString();
                }
                foreach (string column in new[] { "UserName", "Email", "GroupIdList", "Name1", "Value1", "Name2", "Value2", "Name3", "Value3", "Name4", "Value4", "Name5", "Value5", "Name6", "Value6" })
                {
                    user[column] = sent[column].ToString();
                }
                user["RoleId"] = Convert.ToInt64(sent["RoleId"]);
                user["PowerId"] = sent["PowerId"] is DBNull ? 0 : Convert.ToInt64(sent["PowerId"]);
                user["QueueLength"] = sent["QueueLength"] is DBNull ? 0 : Convert.ToInt32(sent["QueueLength"]);
                user["MaxConnection"] = sent["MaxConnection"] is DBNull ? 0 : Convert.ToInt32(sent["MaxConnection"]);
                user["UseServiceCard"] = !(sent["UseServiceCard"] is DBNull) && Convert.ToBoolean(sent["UseServiceCard"]);
                Log(uu_cid, uu_uid, "UserAdminModule", "User", isNew ? "AddUserSuccess" : "UpdateUserSuccess", "", userId);
                store.Save();
                returnInfo = Xml(UserRows("AutoUserId=" + user["AutoUserId"]));
                return true;
            }
        }

        /// <summary>
        /// The "other settings" tab sends both passwords on every save, empty when unchanged.
        /// </summary>
        public string LC_ChangePassWord(Guid authcode, int companyid, int userid, string oldPassWord, string newPassWord)
        {
            lock (store.Lock)
            {
                DataRow user = User(companyid, userid);
                if (user == null)
                {
                    return "INVALIDUSER";
                }
                if (newPassWord == "")
                {
                    return "";
                }
                if (!string.Equals((string)user["UserPassword"], oldPassWord, StringComparison.OrdinalIgnoreCase))
                {
                    Log(companyid, userid, "SystemManagement", "Password", "ChangePasswordFail", "", "");
                    store.Save();
                    return "INVALIDPASSWORD";
                }
                user["UserPassword"] = newPassWord;
                Log(companyid, userid, "SystemManagement", "Password", "ChangePasswordSuccess", "", "");
                store.Save();
                return "UPDATEPASSWORDSUCCEED";
            }
        }

        /// <summary>
        /// Browsing (gk_issearch false): the sub-directories of gk_did (0 the top) and its checked
        /// items. Searching: the checked items changed from gk_starttime to the end of gk_endtime's
        /// day, of directory gk_did when it is above 0, whose title (gk_filter Title) or key words
        /// (Keyword) hold one of the words of gk_keyword (all items when it is empty). The item
        /// table comes first.
        /// </summary>
        public string LC_GetKnowledge(Guid authcode, int gk_cid, int gk_uid, int gk_did, bool gk_issearch, DateTime gk_starttime, DateTime gk_endtime, string gk_filter, string gk_keyword)
        {
            lock (store.Lock)
            {
                string filter = "Checked=true and CompanyId=" + gk_cid + (!gk_issearch || gk_did > 0 ? " and DirectoryId=" + gk_did : "");
                DataTable items = Rows("KnowledgeListEntity", "Knowledge", filter, "Title", KnowledgeColumns);
                if (!gk_issearch)
                {
                    return Xml(items, Rows("DirectoryListEntity", "KnowledgeDirectories", "CompanyId=" + gk_cid + " and " + (gk_did == 0 ? "ParentId is null" : "ParentId=" + gk_did),
                        "DirectoryName", "DirectoryId", "ParentId", "DirectoryName", "UpdateTime"));
                }
                string[] words = (gk_keyword ?? "").Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (DataRow item in items.Select())
                {
                    string text = item[gk_filter == "Keyword" ? "KeyWord" : "Title"].ToString();
                    DateTime time = (DateTime)item["UpdateTime"];
                    if (time < gk_starttime || time.Date > gk_endtime || (words.Length > 0 && !Array.Exists(words, word => text.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0)))
                    {
                        items.Rows.Remove(item);
                    }
                }
                return Xml(items);
            }
        }

        /// <summary>
        /// Items that wait for the administrator's check, "" when there are none.
        /// </summary>
        public string LC_GetUncheckKnowledge(Guid authcode, int gk_cid, int gk_uid)
        {
            lock (store.Lock)
            {
                DataTable items = Rows("KnowledgeListEntity", "Knowledge", "Checked=false and CompanyId=" + gk_cid, "UpdateTime desc", KnowledgeColumns);
                return items.Rows.Count == 0 ? "" : Xml(items);
            }
        }

        public int LC_GetUncheckKnowledgeCount(Guid authcode, int cid, int uid)
        {
            lock (store.Lock)
            {
                return store.Data.Tables["Knowledge"].Select("Checked=false and CompanyId=" + cid).Length;
            }
        }

        /// <summary>
        /// Checks the items of the comma list; false when none of them exists.
        /// </summary>
        public bool LC_CheckKnowledge(Guid authcode, int cid, int uid, string idlist)
        {
            lock (store.Lock)
            {
                bool found = false;
                foreach (string id in idlist.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    DataRow item = store.Data.Tables["Knowledge"].Rows.Find(int.Parse(id));
                    if (item != null && (int)item["CompanyId"] == cid)
                    {
                        item["Checked"] = true;
                        found = true;
                        Log(cid, uid, "KnowledgeAdminModule", "Knowledge", "VerifyKnowledgeSuccess", "", (string)item["Title"]);
                    }
                }
                store.Save();
                return found;
            }
        }

        /// <summary>
        /// Every directory of the company; ParentId is null at the top.
        /// </summary>
        public string LC_GetKnowledgeMoveDirectory(Guid authcode, int gkdl_cid, int userid)
        {
            lock (store.Lock)
            {
                return Xml(Rows("DirectoryListEntity", "KnowledgeDirectories", "CompanyId=" + gkdl_cid, "DirectoryName", "DirectoryId", "ParentId", "DirectoryName"));
            }
        }

        /// <summary>
        /// The FAQ maintenance: blnUpdate true makes the item internal (IsPrivate), false a FAQ item.
        /// </summary>
        public bool LC_ServiceUpdateKnowledge(Guid authcode, int companyid, int autouserid, int knowledgeid, bool blnUpdate)
        {
            lock (store.Lock)
            {
                DataRow item = store.Data.Tables["Knowledge"].Rows.Find(knowledgeid);
                if (item == null || (int)item["CompanyId"] != companyid)
                {
                    return false;
                }
                item["IsPrivate"] = blnUpdate;
                Log(companyid, autouserid, "KnowledgeAdminModule", "FAQ", blnUpdate ? "SetKnowledge" : "SetFAQ", "", (string)item["Title"]);
                store.Save();
                return true;
            }
        }

        /// <summary>
        /// Adds (MyId 0) or changes a directory or an item (KnowledgeClass XML). An agent's item waits
        /// for the administrator's check when the company's EnableKnowledgeVerify is set.
        /// </summary>
        public bool LC_ServiceSubmitKnowledge(out string sk_errot, out string sk_operat, Guid authcode, int sk_cid, int sk_uid, string sk_xml)
        {
            KnowledgeClass sent = (KnowledgeClass)Serializer.ConvertToObject(sk_xml, typeof(KnowledgeClass));
            sk_operat = "";
            lock (store.Lock)
            {
                DataRow user = User(sk_cid, sk_uid);
                DataTable table = store.Data.Tables[sent.IsDirectory ? "KnowledgeDirectories" : "Knowledge"];
                DataRow row = sent.MyId == 0 ? table.NewRow() : table.Rows.Find(sent.MyId);
                sk_errot = user == null || string.IsNullOrEmpty(sent.Title) ? "INVALIDDATA"
                    : row == null || (sent.MyId != 0 && (int)row["CompanyId"] != sk_cid) ? (sent.IsDirectory ? "DIRNOTEXIST" : "ITEMNOTEXIST")
                    : sent.DirectoryId != 0 && store.Data.Tables["KnowledgeDirectories"].Select("CompanyId=" + sk_cid + " and DirectoryId=" + sent.DirectoryId).Length == 0 ? "DIRNOTEXIST" : "";
                if (sk_errot != "")
                {
                    return false;
                }
                string parent = sent.IsDirectory ? (sent.DirectoryId == 0 ? "ParentId is null" : "ParentId=" + sent.DirectoryId) : "DirectoryId=" + sent.DirectoryId;
                foreach (DataRow other in table.Select("CompanyId=" + sk_cid + " and " + parent))
                {
                    if (other != row && (string)other[sent.IsDirectory ? "DirectoryName" : "Title"] == sent.Title)
                    {
                        sk_errot = "REPEATNAME";
                        return false;
                    }
                }
                if (sent.MyId == 0)
                {
                    row[0] = store.NextId(table.TableName);
                    row["CompanyId"] = sk_cid;
                    table.Rows.Add(row);
                }
                row["UpdateTime"] = DateTime.Now;
                if (sent.IsDirectory)
                {
                    row["DirectoryName"] = sent.Title;
                    row["ParentId"] = sent.DirectoryId == 0 ? (object)DBNull.Value : sent.DirectoryId;
                }
                else
                {
                    TestSystemSetting setting = (TestSystemSetting)Serializer.ConvertToObject((string)Company(sk_cid)["Setting"], typeof(TestSystemSetting));
                    row["DirectoryId"] = sent.DirectoryId;
                    row["Title"] = sent.Title;
                    row["Content"] = sent.Content ?? "";
                    row["KeyWord"] = sent.KeyWord ?? "";
                    row["IsPrivate"] = sent.IsPrivate;
                    row["Checked"] = (long)user["RoleId"] == 1 || !setting.EnableKnowledgeVerify;
                    row["AutoUserId"] = sk_uid;
                    row["UserName"] = user["UserName"];
                }
                Log(sk_cid, sk_uid, "KnowledgeAdminModule", sent.IsDirectory ? "KnowledgeDirectory" : "Knowledge",
                    sent.IsDirectory ? (sent.MyId == 0 ? "AddKnowledgeDirectorySuccess" : "RenameKnowledgeDirectorySuccess") : (sent.MyId == 0 ? "AddKnowledgeSuccess" : "UpdateKnowledgeSuccess"), "", sent.Title);
                store.Save();
                return true;
            }
        }

        /// <summary>
        /// The company's log entries from gsl_starttime to the end of gsl_endtime's day, newest
        /// first; gsl_filter (Module, SubModule or Operation) with gsl_keyword (resource keys, comma-
        /// or space-separated) keeps the entries with one of those keys. Each row carries the total in RecordCount. For export all of them
        /// in a ReturnSystemLog message, else page gsl_curpage (from 1) of gsl_pagesize rows.
        /// </summary>
        public string LC_GetSystemLog(Guid authcode, int gsl_cid, int gsl_uid, bool gsl_forExport, int gsl_pagesize, int gsl_curpage, DateTime gsl_starttime, DateTime gsl_endtime, string gsl_filter, string gsl_keyword)
        {
            lock (store.Lock)
            {
                DataTable log = Rows("SystemLog", "SystemLog", "CompanyId=" + gsl_cid, "CreateTime desc, LogId desc",
                    "LogId", "UserId", "UserName", "Module", "SubModule", "Operation", "OldData", "NewData", "CreateTime");
                string[] keys = (gsl_keyword ?? "").Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                bool byKey = keys.Length > 0 && (gsl_filter == "Module" || gsl_filter == "SubModule" || gsl_filter == "Operation");
                foreach (DataRow entry in log.Select())
                {
                    DateTime time = (DateTime)entry["CreateTime"];
                    if (time < gsl_starttime || time.Date > gsl_endtime || (byKey && Array.IndexOf(keys, entry[gsl_filter].ToString()) < 0))
                    {
                        log.Rows.Remove(entry);
                    }
                }
                int count = log.Rows.Count;
                if (!gsl_forExport)
                {
                    for (int i = count - 1; i >= 0; i--)
                    {
                        if (i < (gsl_curpage - 1) * gsl_pagesize || i >= gsl_curpage * gsl_pagesize)
                        {
                            log.Rows.RemoveAt(i);
                        }
                    }
                }
                log.Columns.Add("RecordCount", typeof(int));
                foreach (DataRow entry in log.Rows)
                {
                    entry["RecordCount"] = count;
                }
                return gsl_forExport ? MessageClass.ReturnSystemLog(true, false, Xml(log)) : Xml(log);
            }
        }

        /// <summary>
        /// deltype 1: the entries of the comma list of LogIds; 0: the entries before the date in
        /// condition. Returns how many were deleted.
        /// </summary>
        public int DeleteSystemLog(Guid authcode, int companyid, int userid, int deltype, string condition)
        {
            lock (store.Lock)
            {
                DateTime before = deltype == 0 ? DateTime.Parse(condition) : DateTime.MinValue;
                List<string> ids = new List<string>(condition.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                int count = 0;
                foreach (DataRow entry in store.Data.Tables["SystemLog"].Select("CompanyId=" + companyid))
                {
                    if (deltype == 0 ? (DateTime)entry["CreateTime"] < before : ids.Contains(entry["LogId"].ToString()))
                    {
                        entry.Delete();
                        count++;
                    }
                }
                if (count > 0)
                {
                    Log(companyid, userid, "SystemManagement", "SystemLog", "ClearLog", "", count.ToString());
                }
                store.Save();
                return count;
            }
        }
    }
}
