/*
 * Stand-in for the LiveChat server's data web service (LiveChatService.asmx), which is not part of
 * this repository. The contract holds only the operations that the client calls, named as in the
 * client's LCUserService/Reference.cs (same namespace and actions, sync only); every answer is read
 * from the store and every save written to it. This part holds the shared helpers, the company's
 * settings, the administrator's operations and the passwords; the agent's and the supervisor's
 * operations are in the other LiveChatService.*.cs parts.
 */
using System;
using System.Data;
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

        private string CompanyValue(int companyId, string column)
        {
            lock (store.Lock)
            {
                DataRow row = Company(companyId);
                return row == null ? "" : (string)row[column];
            }
        }
    }
}
