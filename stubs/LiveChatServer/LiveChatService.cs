/*
 * Stand-in for the LiveChat server's data web service (LiveChatService.asmx), which is not part of
 * this repository. The contract holds only the operations that the client calls, named as in the
 * client's LCUserService/Reference.cs (same namespace and actions, sync only); every answer is read
 * from the store and every save written to it. This part holds the shared helpers and the company's
 * record and settings; LiveChatService.Admin.cs the administrator's groups, users, knowledge base,
 * system log and the password change; the agent's and the supervisor's operations are in the other
 * LiveChatService.*.cs parts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using System.ServiceModel;
using LiveChat.Entities;

namespace LiveChat.Server
{
    [ServiceContract(Namespace = "http://www.lc.elratra.com/")]
    public partial interface LiveChatServiceSoap
    {
        [OperationContract(Action = "http://www.lc.elratra.com/LC_GetCompany", ReplyAction = "*")]
        string LC_GetCompany(Guid authcode, int companyid, int userid);

        [OperationContract(Action = "http://www.lc.elratra.com/LC_GetSetting", ReplyAction = "*")]
        string LC_GetSetting(Guid authcode, int companyid, int userid);

        [OperationContract(Action = "http://www.lc.elratra.com/LC_GetPageSetting", ReplyAction = "*")]
        string LC_GetPageSetting(Guid authcode, int companyid, int userid);

        [OperationContract(Action = "http://www.lc.elratra.com/LC_GetRejectedWords", ReplyAction = "*")]
        string LC_GetRejectedWords(Guid authcode, int companyid, int userid);

        [OperationContract(Action = "http://www.lc.elratra.com/LC_SaveCompany", ReplyAction = "*")]
        string LC_SaveCompany(Guid authcode, int sci_cid, int userid, string xml);

        [OperationContract(Action = "http://www.lc.elratra.com/LC_SaveSetting", ReplyAction = "*")]
        string LC_SaveSetting(Guid authcode, int uss_cid, int uss_uid, string uss_xml);

        [OperationContract(Action = "http://www.lc.elratra.com/LC_SavePageSetting", ReplyAction = "*")]
        string LC_SavePageSetting(Guid authcode, int sps_cid, int sps_uid, string sps_xml);

        [OperationContract(Action = "http://www.lc.elratra.com/LC_GetDefaultSetting", ReplyAction = "*")]
        string LC_GetDefaultSetting();

        [OperationContract(Action = "http://www.lc.elratra.com/LC_GetDefaultPageSetting", ReplyAction = "*")]
        string LC_GetDefaultPageSetting();

        [OperationContract(Action = "http://www.lc.elratra.com/LC_GetRejectedIPs", ReplyAction = "*")]
        string LC_GetRejectedIPs(Guid authcode, int companyid, int userid);

        [OperationContract(Action = "http://www.lc.elratra.com/LC_SaveRejectedWord", ReplyAction = "*")]
        string LC_SaveRejectedWord(Guid authcode, int urw_cid, int urw_uid, string urw_word);

        [OperationContract(Action = "http://www.lc.elratra.com/LC_SaveRejectedIP", ReplyAction = "*")]
        string LC_SaveRejectedIP(Guid authcode, int urip_cid, int urip_uid, string urip_iplist);

        [OperationContract(Action = "http://www.lc.elratra.com/LC_GetCompanyNews", ReplyAction = "*")]
        string LC_GetCompanyNews(Guid authcode, int companyid, int userid);

        [OperationContract(Action = "http://www.lc.elratra.com/LC_GetChatSessionHistory", ReplyAction = "*")]
        DataSet LC_GetChatSessionHistory(Guid authcode, int companyid, int userid, string condition);

        [OperationContract(Action = "http://www.lc.elratra.com/DeleteChatHistory", ReplyAction = "*")]
        bool DeleteChatHistory(Guid authcode, int companyid, int userid, string condition);

        [OperationContract(Action = "http://www.lc.elratra.com/DeleteOfflineMessage", ReplyAction = "*")]
        bool DeleteOfflineMessage(Guid authcode, int companyid, int userid, string condition);
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public partial class LiveChatService : LiveChatServiceSoap
    {
        private Store store;

        public LiveChatService(Store store)
        {
            this.store = store;
        }

        /// <summary>
        /// The rows of a store table that match filter (a DataTable expression, "" for all), sorted,
        /// with the given columns in that order, as a new table of the given name.
        /// </summary>
        private DataTable Rows(string name, string table, string filter, string sort, params string[] columns)
        {
            return new DataView(store.Data.Tables[table], filter, sort, DataViewRowState.CurrentRows).ToTable(name, false, columns);
        }

        /// <summary>
        /// DataSet XML with its schema, as the client's Serializer reads it.
        /// </summary>
        private static string Xml(params DataTable[] tables)
        {
            DataSet set = new DataSet();
            set.Tables.AddRange(tables);
            return Serializer.ConvertToString(set);
        }

        private DataRow Company(int companyId)
        {
            return store.Data.Tables["Company"].Rows.Find(companyId);
        }

        /// <summary>
        /// The user of that company, or null.
        /// </summary>
        private DataRow User(int companyId, int autoUserId)
        {
            DataRow user = store.Data.Tables["Users"].Rows.Find(autoUserId);
            return user != null && (int)user["CompanyId"] == companyId ? user : null;
        }

        /// <summary>
        /// Records a change in the system log: module, sub-module and operation are the keys of the
        /// SystemLogLanguage resources. The caller saves the store.
        /// </summary>
        private void Log(int companyId, int autoUserId, string module, string subModule, string operation, string oldData, string newData)
        {
            DataRow user = User(companyId, autoUserId);
            store.Data.Tables["SystemLog"].Rows.Add(store.NextId("SystemLog"), companyId, autoUserId, user == null ? "" : user["UserId"],
                user == null ? "" : user["UserName"], module, subModule, operation, oldData, newData, DateTime.Now);
        }

        /// <summary>
        /// The settings of a new company.
        /// </summary>
        public static string DefaultSetting(int companyId)
        {
            TestSystemSetting setting = new TestSystemSetting();
            setting.CompanyId = companyId;
            setting.BlacklistTimeout = 30;
            setting.WebStyle = 0;
            setting.RequireVisitorInfo = false;
            setting.AutoSendRequest = 0;
            setting.AutoSendRequestTimeSpan = 30;
            setting.DisplayCompanyTitle = false;
            setting.CompanyTitle = "";
            setting.DisplayServiceUserTitle = false;
            setting.ServiceUserTitle = "";
            setting.AutoResponsion = false;
            setting.AutoResponsionGreeting = "";
            setting.MaxConnection = 6;
            setting.QueueLength = 5;
            setting.WebLanguage = "EN";
            setting.WinLanguage = "EN";
            setting.FileSizeLimit = 1024;
            setting.FilesExtLimit = "";
            setting.VisitorInfomation = 0;
            setting.ServiceInfomation = "";
            setting.VisitorFunctions = 0;
            setting.ServiceFunctions = 15;
            setting.PopInterval = 0;
            return Serializer.ConvertToString(setting);
        }

        /// <summary>
        /// The visitor pages' settings of a new company: no pictures.
        /// </summary>
        public static string DefaultPageSetting(int companyId)
        {
            TestPageSetting setting = new TestPageSetting();
            setting.CompanyId = companyId;
            setting.RequestPictureTop = 100;
            setting.RequestPictureLeft = 100;
            setting.RequestPictureWidth = 300;
            setting.RequestPictureHeight = 200;
            setting.RequestText = "";
            setting.EnableProcess = false;
            setting.VisitorNameType = "";
            setting.RequireVisitorInfo = false;
            setting.IsUpdated = false;
            setting.ShowGroupType = "Online";
            setting.SelectionShowType = "MostFree";
            setting.ProcessRequired = "";
            setting.ProcessExpName = "";
            setting.ProcessExpName2 = "";
            setting.RequiredOMExp = "";
            setting.OMExpName = "";
            setting.OMExpName2 = "";
            return Serializer.ConvertToString(setting);
        }

        /// <summary>
        /// The company record is data, not a grant: it carries no expiry date and edition 0 (no
        /// premium features), whatever a client saves.
        /// </summary>
        public string LC_GetCompany(Guid authcode, int companyid, int userid)
        {
            lock (store.Lock)
            {
                DataRow row = Company(companyid);
                if (row == null)
                {
                    return "";
                }
                TestCompany company = new TestCompany();
                company.CompanyId = companyid;
                company.CompanyGuId = (Guid)row["CompanyGuId"];
                company.CompanyName = (string)row["CompanyName"];
                company.ContactName = (string)row["ContactName"];
                company.ContactEmail = (string)row["ContactEmail"];
                company.MemberCode = (string)row["MemberCode"];
                company.ServiceUserNum = (int)row["ServiceUserNum"];
                company.MonitorUserNum = (int)row["MonitorUserNum"];
                company.MaxConnectionNum = (int)row["MaxConnectionNum"];
                company.WebSiteId = (int)row["WebSiteId"];
                return Serializer.ConvertToString(company);
            }
        }

        public string LC_GetSetting(Guid authcode, int companyid, int userid)
        {
            return CompanyValue(companyid, "Setting");
        }

        public string LC_GetPageSetting(Guid authcode, int companyid, int userid)
        {
            return CompanyValue(companyid, "PageSetting");
        }

        public string LC_GetRejectedWords(Guid authcode, int companyid, int userid)
        {
            return CompanyValue(companyid, "RejectedWords");
        }

        public string LC_GetRejectedIPs(Guid authcode, int companyid, int userid)
        {
            return CompanyValue(companyid, "RejectedIPs");
        }

        private string CompanyValue(int companyId, string column)
        {
            lock (store.Lock)
            {
                DataRow row = Company(companyId);
                return row == null ? "" : (string)row[column];
            }
        }

        /// <summary>
        /// Keeps the names and the contact; the company's other fields are not the client's to set.
        /// </summary>
        public string LC_SaveCompany(Guid authcode, int sci_cid, int userid, string xml)
        {
            TestCompany company = (TestCompany)Serializer.ConvertToObject(xml, typeof(TestCompany));
            lock (store.Lock)
            {
                DataRow row = Company(sci_cid);
                if (row == null)
                {
                    return "INVALIDCOMPANY";
                }
                row["CompanyName"] = company.CompanyName ?? "";
                row["ContactName"] = company.ContactName ?? "";
                row["ContactEmail"] = company.ContactEmail ?? "";
                Log(sci_cid, userid, "SettingModule", "SystemSetting", "UpdateSettingSuccess", "", "");
                store.Save();
                return "";
            }
        }

        public string LC_SaveSetting(Guid authcode, int uss_cid, int uss_uid, string uss_xml)
        {
            TestSystemSetting setting = (TestSystemSetting)Serializer.ConvertToObject(uss_xml, typeof(TestSystemSetting));
            setting.CompanyId = uss_cid;
            return SaveCompanyValue(uss_cid, uss_uid, "Setting", Serializer.ConvertToString(setting), "SystemSetting", "UpdateSettingSuccess");
        }

        public string LC_SavePageSetting(Guid authcode, int sps_cid, int sps_uid, string sps_xml)
        {
            TestPageSetting setting = (TestPageSetting)Serializer.ConvertToObject(sps_xml, typeof(TestPageSetting));
            setting.CompanyId = sps_cid;
            string result = SaveCompanyValue(sps_cid, sps_uid, "PageSetting", Serializer.ConvertToString(setting), "PageSetting", "UpdatePageSettingSuccess");
            return result == "" ? "" : "UPDATEPAGESETTINGERROR";
        }

        public string LC_SaveRejectedWord(Guid authcode, int urw_cid, int urw_uid, string urw_word)
        {
            return SaveCompanyValue(urw_cid, urw_uid, "RejectedWords", urw_word ?? "", "RejectedWord", "UpdateRejectedWordSuccess");
        }

        public string LC_SaveRejectedIP(Guid authcode, int urip_cid, int urip_uid, string urip_iplist)
        {
            return SaveCompanyValue(urip_cid, urip_uid, "RejectedIPs", urip_iplist ?? "", "WebSetting", "UpdateSettingSuccess");
        }

        /// <summary>
        /// "" when saved, else the error code.
        /// </summary>
        private string SaveCompanyValue(int companyId, int userId, string column, string value, string subModule, string operation)
        {
            lock (store.Lock)
            {
                DataRow row = Company(companyId);
                if (row == null)
                {
                    return "INVALIDCOMPANY";
                }
                string old = (string)row[column];
                row[column] = value;
                Log(companyId, userId, "SettingModule", subModule, operation, column.StartsWith("Rejected") ? old : "", column.StartsWith("Rejected") ? value : "");
                store.Save();
                return "";
            }
        }

        public string LC_GetDefaultSetting()
        {
            return DefaultSetting(0);
        }

        public string LC_GetDefaultPageSetting()
        {
            return DefaultPageSetting(0);
        }

        /// <summary>
        /// The company's news, "" when it has none.
        /// </summary>
        public string LC_GetCompanyNews(Guid authcode, int companyid, int userid)
        {
            lock (store.Lock)
            {
                DataTable news = Rows("CompanyNews", "CompanyNews", "CompanyId=" + companyid, "CreateTime desc", "NewsId", "Title", "Url", "CreateTime");
                return news.Rows.Count == 0 ? "" : Xml(news);
            }
        }

        /// <summary>
        /// condition: " WHERE CreateTime&lt;'date' and (AutoUserId='1' or ...)": the sessions of those
        /// agents that began before the date, in column SESSIONID.
        /// </summary>
        public DataSet LC_GetChatSessionHistory(Guid authcode, int companyid, int userid, string condition)
        {
            DateTime before = DateTime.Parse(Regex.Match(condition, "CreateTime<'([^']*)'").Groups[1].Value);
            List<string> users = new List<string>();
            foreach (Match user in Regex.Matches(condition, @"AutoUserId='(\d+)'"))
            {
                users.Add(user.Groups[1].Value);
            }
            DataSet set = new DataSet();
            DataTable sessions = set.Tables.Add("Sessions");
            sessions.Columns.Add("SESSIONID", typeof(Guid));
            lock (store.Lock)
            {
                foreach (DataRow chat in store.Data.Tables["Chats"].Select("CompanyId=" + companyid))
                {
                    if ((DateTime)chat["CreateTime"] < before && users.Contains(chat["AutoUserId"].ToString()))
                    {
                        sessions.Rows.Add(chat["ChatSessionId"]);
                    }
                }
            }
            return set;
        }

        /// <summary>
        /// condition: " WHERE (Sessionid='guid' or ...)": those chats go with their messages.
        /// </summary>
        public bool DeleteChatHistory(Guid authcode, int companyid, int userid, string condition)
        {
            lock (store.Lock)
            {
                foreach (Match id in Regex.Matches(condition, "'([0-9a-fA-F-]{36})'"))
                {
                    DataRow chat = store.Data.Tables["Chats"].Rows.Find(new Guid(id.Groups[1].Value));
                    if (chat != null && (int)chat["CompanyId"] == companyid)
                    {
                        foreach (DataRow message in store.Data.Tables["ChatMessages"].Select())
                        {
                            if (message["ChatSessionId"].Equals(chat["ChatSessionId"]))
                            {
                                message.Delete();
                            }
                        }
                        chat.Delete();
                    }
                }
                store.Save();
                return true;
            }
        }

        /// <summary>
        /// condition from the agent: " where (MessageId='guid' or ...)"; from the administrator:
        /// " WHERE CreateTime&lt;'date' and (GroupId='1' or ...)".
        /// </summary>
        public bool DeleteOfflineMessage(Guid authcode, int companyid, int userid, string condition)
        {
            Match date = Regex.Match(condition, "CreateTime<'([^']*)'");
            DateTime before = date.Success ? DateTime.Parse(date.Groups[1].Value) : DateTime.MinValue;
            List<string> ids = new List<string>();
            foreach (Match id in Regex.Matches(condition, date.Success ? @"GroupId='(\d+)'" : "MessageId='([^']*)'"))
            {
                ids.Add(id.Groups[1].Value.ToLowerInvariant());
            }
            lock (store.Lock)
            {
                foreach (DataRow message in store.Data.Tables["OfflineMessages"].Select("CompanyId=" + companyid))
                {
                    if (date.Success ? (DateTime)message["CreateTime"] < before && ids.Contains(message["GroupId"].ToString()) : ids.Contains(message["MessageId"].ToString()))
                    {
                        message.Delete();
                    }
                }
                store.Save();
                return true;
            }
        }
    }
}
