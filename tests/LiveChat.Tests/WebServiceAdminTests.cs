using System;
using System.Data;
using System.Linq;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using LiveChat.Entities;
using LiveChat.Server;
using LiveChat.UserControls.LCUserService;
using LiveChat.UserControls.LiveChatWS;
using Xunit;

namespace LiveChat.Tests
{
    /// <summary>
    /// The administrator's saves and the password reset, through the client's own web-service clients,
    /// against the server stand-in's web services on a free loopback port.
    /// </summary>
    [Collection("LCUser")]
    public class WebServiceAdminTests : IDisposable
    {
        private string usersFile = Path.GetTempFileName();
        private Store store;
        private WebServer server;
        private string webRoot;
        private LiveChatServiceSoapClient service;

        public WebServiceAdminTests()
        {
            File.WriteAllLines(usersFile, new[] { "10001,agent,secret,ServiceUser", "10001,admin,secret,Administrator" });
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            webRoot = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/livechat/";
            free.Stop();
            store = new Store(usersFile + ".xml", usersFile);
            server = new WebServer(store, webRoot);
            server.Start();
            service = new LiveChatServiceSoapClient(Binding(), new EndpointAddress(webRoot + "LiveChatService.asmx"));
        }

        public void Dispose()
        {
            server.Stop();
            File.Delete(usersFile);
            File.Delete(usersFile + ".xml");
        }

        private static BasicHttpBinding Binding()
        {
            BasicHttpBinding binding = new BasicHttpBinding();
            binding.MaxReceivedMessageSize = 67108864;
            return binding;
        }

        private DataSet Read(string xml)
        {
            return (DataSet)Serializer.ConvertToObject(xml, typeof(DataSet));
        }

        [Fact]
        public void SavedGroupComesBackAndRepeatedNameIsRefused()
        {
            DataTable group = new DataTable();
            foreach (string column in new[] { "GroupId", "GroupName", "GroupMemo", "CompanyId", "Deleted", "IsDefault", "Timeout", "Email", "EmailUserName", "EmailPassword", "SmtpServer", "Greeting", "Sign", "ServiceSubject", "VisitorFilter", "UserCount" })
            {
                group.Columns.Add(column);
            }
            group.Rows.Add(null, "Sales", "memo", 10001, false, false, 60, "s@x.example", "", "", "smtp.x.example:25", "hi", "bye", "a,b", "", 0);
            DataSet sent = new DataSet();
            sent.Tables.Add(group);
            bool isNew;
            string xml;

            Assert.True(service.LC_SaveGroup(out isNew, out xml, Guid.Empty, 10001, 2, 0, Serializer.ConvertToString(sent)));
            Assert.True(isNew);
            DataRow saved = Read(service.LC_GetGroups(Guid.Empty, 10001, 2)).Tables[0].Select("GroupName='Sales'")[0];
            Assert.Equal("smtp.x.example:25", saved["SmtpServer"]);
            Assert.Equal(Read(xml).Tables[0].Rows[0]["GroupId"].ToString(), saved["GroupId"].ToString());
            Assert.False(service.LC_SaveGroup(out isNew, out xml, Guid.Empty, 10001, 2, 0, Serializer.ConvertToString(sent)));
            Assert.Equal("REPEATNAME", xml);
        }

        [Fact]
        public void SavedUserComesBackInTheFormsColumnOrder()
        {
            DataSet sent = new DataSet();
            DataTable user = sent.Tables.Add();
            foreach (string column in Store.UserColumns)
            {
                user.Columns.Add(column);
            }
            DataRow row = user.NewRow();
            row["UserId"] = "agent2";
            row["UserName"] = "Ann";
            row["UserPassword"] = "secret";
            row["RoleId"] = 4;
            row["PowerId"] = 3;
            row["QueueLength"] = 2;
            row["MaxConnection"] = 4;
            row["GroupIdList"] = "1";
            user.Rows.Add(row);
            bool isNew;
            string info;
            int id;

            Assert.True(service.LC_SaveUser(out isNew, out info, out id, Guid.Empty, 10001, 2, 0, sent));
            DataTable users = Read(service.LC_GetUsers(Guid.Empty, 10001, 2)).Tables[0];
            Assert.Equal(Store.UserColumns, users.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray());
            DataRow saved = users.Select("AutoUserId=" + id)[0];
            Assert.Equal("Ann", saved["UserName"]);
            Assert.Equal("Default", saved["GroupNameList"]);
            Assert.Equal("4", saved["MaxConnection"].ToString());
            Assert.False(service.LC_SaveUser(out isNew, out info, out id, Guid.Empty, 10001, 2, 0, sent));
            Assert.Equal("REPEATID", info);
        }

        [Fact]
        public void UserAddedByTheAdministratorLogsOnWithItsGroupsRightsAndChatLimit()
        {
            DataSet sent = new DataSet();
            DataTable user = sent.Tables.Add();
            foreach (string column in Store.UserColumns)
            {
                user.Columns.Add(column);
            }
            user.Rows.Add(0, "agent2", "Ann", "", "secret", "1", "", 4, 3, null, 2, 4);
            bool isNew;
            string info;
            int id;
            Assert.True(service.LC_SaveUser(out isNew, out info, out id, Guid.Empty, 10001, 2, 0, sent));
            ChatServer chat = new ChatServer(store, webRoot);
            chat.Start(0);
            try
            {
                LogonEventArgs result = null;
                ManualResetEventSlim done = new ManualResetEventSlim();
                LCUser.Init();
                LCUser.ServerIP = "127.0.0.1";
                LCUser.ServerPort = chat.Port;
                LCUser.CompanyId = 10001;
                LCUser.UserId = "agent2";
                // Saved lower-cased, as the user form does; typed with a capital.
                LCUser.Password = "Secret";
                UserMessageProcessor.ClearEvents();
                UserMessageProcessor.OnLogon += (s, e) => { result = e; done.Set(); };
                UserMessageProcessor.OnConnectedServer += (s, e) => LCUser.Logon();
                LCUser.Status = UserStastus.Online;
                LCUser.Connect();

                Assert.True(done.Wait(10000), "no logon reply");
                Assert.Equal(LogonResult.Successed, result.LogonResult);
                Assert.Equal(UserType.ServiceUser, result.UserType);
                Assert.Equal(id, LCUser.AutoUserId);
                Assert.Equal(4, LCUser.User.MaxChatingCount);
                Assert.Equal(3, LCUser.User.PowerId);
                Assert.Equal(new[] { "Default" }, LCUser.User.UserGroupsName);
            }
            finally
            {
                LCUser.Disconnect();
                chat.Stop();
            }
        }

        [Fact]
        public void SavedKnowledgeDirectoryAndItemComeBackInTheirDirectory()
        {
            string err, op;
            KnowledgeClass dir = new KnowledgeClass { IsDirectory = true, Title = "Billing", Content = "" };
            Assert.True(service.LC_ServiceSubmitKnowledge(out err, out op, Guid.Empty, 10001, 2, Serializer.ConvertToString(dir)));
            DataSet top = Read(service.LC_GetKnowledge(Guid.Empty, 10001, 2, 0, false, DateTime.MinValue, DateTime.MaxValue, "", ""));
            int dirId = Convert.ToInt32(top.Tables["DirectoryListEntity"].Rows[0]["DirectoryId"]);
            KnowledgeClass item = new KnowledgeClass { DirectoryId = dirId, Title = "Invoices", Content = "Monthly.", KeyWord = "pay" };

            Assert.True(service.LC_ServiceSubmitKnowledge(out err, out op, Guid.Empty, 10001, 2, Serializer.ConvertToString(item)));
            DataTable items = Read(service.LC_GetKnowledge(Guid.Empty, 10001, 2, dirId, false, DateTime.MinValue, DateTime.MaxValue, "", "")).Tables["KnowledgeListEntity"];
            Assert.Equal("Invoices", items.Rows[0]["Title"]);
            Assert.Equal("admin", items.Rows[0]["UserName"]);
            Assert.Equal(1, Read(service.LC_GetKnowledge(Guid.Empty, 10001, 2, 0, true, DateTime.Today, DateTime.Today, "Title", "")).Tables["KnowledgeListEntity"].Rows.Count);
            Assert.Equal(0, service.LC_GetUncheckKnowledgeCount(Guid.Empty, 10001, 2));
            item.DirectoryId = 99;
            Assert.False(service.LC_ServiceSubmitKnowledge(out err, out op, Guid.Empty, 10001, 2, Serializer.ConvertToString(item)));
            Assert.Equal("DIRNOTEXIST", err);
        }

        [Fact]
        public void SavedSettingComesBackForTheAgent()
        {
            TestSystemSetting setting = (TestSystemSetting)Serializer.ConvertToObject(service.LC_GetSetting(Guid.Empty, 10001, 2), typeof(TestSystemSetting));
            Assert.False(setting.AutoResponsion.Value);
            setting.AutoResponsion = true;
            setting.AutoResponsionGreeting = "Hello";

            Assert.Equal("", service.LC_SaveSetting(Guid.Empty, 10001, 2, Serializer.ConvertToString(setting)));
            setting = (TestSystemSetting)Serializer.ConvertToObject(service.LC_GetSetting(Guid.Empty, 10001, 1), typeof(TestSystemSetting));
            Assert.True(setting.AutoResponsion.Value);
            Assert.Equal("Hello", setting.AutoResponsionGreeting);
        }

        [Fact]
        public void PasswordResetByAdministratorsUserId()
        {
            LiveChatWSSoapClient ws = new LiveChatWSSoapClient(Binding(), new EndpointAddress(webRoot.Replace("/livechat/", "/LiveChatCP/") + "LiveChat.asmx"));
            string message;

            Assert.Equal(0, ws.resetLiveChatPassword("10001", 1, "agent", out message));
            Assert.Equal("INACCURACY", message);
            Assert.Equal(1, ws.resetLiveChatPassword("10001", 1, "admin", out message));
            Assert.Equal("INVALIDPASSWORD", service.LC_ChangePassWord(Guid.Empty, 10001, 2, "secret", "secret9"));
        }
    }
}
