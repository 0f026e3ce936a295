using System;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using LiveChat.Entities;
using LiveChat.Server;
using LiveChat.UserControls.LCUserService;
using Xunit;

namespace LiveChat.Tests
{
    /// <summary>
    /// The agent's and the supervisor's web-service operations through the client's own
    /// LiveChatServiceSoapClient, against the server stand-in's web service on a free loopback port,
    /// over chats recorded in its store.
    /// </summary>
    public class WebServiceAgentMonitorTests : IDisposable
    {
        private string usersFile = Path.GetTempFileName();
        private Store store;
        private WebServer server;
        private LiveChatServiceSoapClient service;

        public WebServiceAgentMonitorTests()
        {
            File.WriteAllLines(usersFile, new[] { "10001,agent,secret,ServiceUser", "10001,boss,secret,MonitorUser" });
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            string webRoot = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/livechat/";
            free.Stop();
            store = new Store(usersFile + ".xml", usersFile);
            server = new WebServer(store, webRoot);
            server.Start();
            BasicHttpBinding binding = new BasicHttpBinding();
            binding.MaxReceivedMessageSize = 67108864;
            service = new LiveChatServiceSoapClient(binding, new EndpointAddress(webRoot + "LiveChatService.asmx"));
        }

        public void Dispose()
        {
            server.Stop();
            File.Delete(usersFile);
            File.Delete(usersFile + ".xml");
        }

        /// <summary>
        /// A chat of agent 1 as the TCP side records it: the chat, a visitor's and an agent's line.
        /// </summary>
        private Guid RecordChat(DateTime start, string visitor, int satisfaction)
        {
            Guid session = Guid.NewGuid();
            lock (store.Lock)
            {
                store.Data.Tables["Chats"].Rows.Add(session, 10001, visitor + "-1", 1, 1, Guid.NewGuid(), visitor, "", "127.0.0.2", "China Beijing Beijing", "EN",
                    start, start.AddMinutes(5), true, satisfaction, "slow", start.AddMinutes(5));
                store.Data.Tables["ChatMessages"].Rows.Add(store.NextId("ChatMessages"), session, "v", 0, "0hello", start.AddMinutes(1));
                store.Data.Tables["ChatMessages"].Rows.Add(store.NextId("ChatMessages"), session, "s", 1, "0hi", start.AddMinutes(2));
                store.Save();
            }
            return session;
        }

        [Fact]
        public void SupervisorStatisticsFollowTheRecordedChats()
        {
            DateTime day = DateTime.Today.AddDays(-1);
            Guid first = RecordChat(day.AddHours(9), "ann", 1);
            RecordChat(day.AddHours(9.5), "bob", 4);
            RecordChat(day.AddHours(15), "cid", 4);
            lock (store.Lock)
            {
                store.Data.Tables["Logons"].Rows.Add(1, 10001, 1, day.AddHours(10), DBNull.Value);
            }

            string online;
            DataSet users = (DataSet)Serializer.ConvertToObject(service.LC_MonitorGetGroupUsers(out online, Guid.Empty, 10001, 2, 0), typeof(DataSet));
            Assert.Equal("1", online);
            Assert.Equal(1, users.Tables["UserListEntity"].Select("UserId='agent'")[0]["LogonStatus"]);

            int count;
            DataTable history = Read(service.LC_MonitorGetHistory(out count, Guid.Empty, 10001, 2, "userid", "agent", day, day.AddDays(1), true, 2, 1));
            Assert.Equal(3, count);
            Assert.Equal(new object[] { "cid", "bob" }, new object[] { history.Rows[0]["VisitorName"], history.Rows[1]["VisitorName"] });

            DataTable log = Read(service.LC_MonitorGetChatLogs(Guid.Empty, 10001, 2, first, true));
            Assert.Equal(new[] { ((int)'v').ToString(), ((int)'s').ToString() }, new[] { log.Rows[0]["Sender"].ToString(), log.Rows[1]["Sender"].ToString() });

            DataRow performance = Read(service.LC_MonitorGetPerformance(Guid.Empty, 10001, 2, 0, day.Year, day.Month, day.Day, day.Month, day.Day, true)).Rows[0];
            Assert.Equal(new object[] { 1, 3, 1, 14 * 3600L }, new object[] { performance["Statistic_AutoUserId"], performance["ChatCount"], performance["Statistic_ID"], performance["OnlineTicks"] });

            DataTable satisfaction = Read(service.LC_MonitorGetSatisfaction(Guid.Empty, 10001, 2, 1, day.Year, day.Month, day.Day, day.Month, day.Day, false));
            Assert.Equal(2, satisfaction.Select("SatisfactionId=4")[0]["Count"]);
            Assert.Equal(2, Read(service.LC_MonitorGetSatisfactionDetail(Guid.Empty, 10001, 2, 1, day, day, false, "")).Rows.Count);

            DataTable hours = Read(service.LC_MonitorGetTimeStats(Guid.Empty, 10001, 2, day, day, 1));
            Assert.Equal(2, hours.Select("TimeOrDate=9")[0]["VisitorCount"]);
            Assert.Equal(1d / 3, (double)hours.Select("TimeOrDate=15")[0]["Percentage"], 6);

            Assert.Equal(3, Read(service.LC_MonitorGetLocationStatistics(Guid.Empty, 10001, 2, 20, 1)).Rows[0]["Count"]);
        }

        [Fact]
        public void SettingSavedComesBackToTheAgent()
        {
            TestSystemSetting setting = (TestSystemSetting)Serializer.ConvertToObject(service.LC_GetSetting(Guid.Empty, 10001, 1), typeof(TestSystemSetting));
            setting.AutoResponsion = true;
            setting.AutoResponsionGreeting = "Welcome";

            Assert.Equal("", service.LC_SaveSetting(Guid.Empty, 10001, 2, Serializer.ConvertToString(setting)));
            TestSystemSetting read = (TestSystemSetting)Serializer.ConvertToObject(service.LC_GetSetting(Guid.Empty, 10001, 1), typeof(TestSystemSetting));
            Assert.True(read.AutoResponsion.Value);
            Assert.Equal("Welcome", read.AutoResponsionGreeting);
        }

        [Fact]
        public void VisitorCardSavedByTheAgentComesBack()
        {
            DataSet form = new DataSet();
            DataTable card = form.Tables.Add();
            foreach (string column in new[] { "VisitorAccount", "VisitorNickName", "VisitorId", "VSFieldId_1", "Custom_Name_1", "Custom_Value_1" })
            {
                card.Columns.Add(column);
            }
            card.Rows.Add("ann@example.com", "Ann", "", "", "Phone", "123");
            Guid id = Guid.NewGuid();
            bool isNew;
            string info;

            Assert.True(service.LC_SaveVisitorCard(out isNew, out info, Guid.Empty, 10001, 1, "ann@example.com", "", id, form));
            TestVisitorCard saved = (TestVisitorCard)Serializer.ConvertToObject(service.LC_GetVisitorCard(Guid.Empty, 10001, 1, "ann@example.com"), typeof(TestVisitorCard));
            Assert.Equal(id, saved.VisitorCardId);
            Assert.Equal("Ann", saved.VisitorNickName);
            Assert.Equal("123", saved.CustomFields[0].VSFieldValue);
        }

        private static DataTable Read(string xml)
        {
            return ((DataSet)Serializer.ConvertToObject(xml, typeof(DataSet))).Tables[0];
        }
    }
}
