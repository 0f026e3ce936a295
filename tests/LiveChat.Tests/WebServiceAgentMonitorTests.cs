using System;
using System.Collections.Concurrent;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using LiveChat.Entities;
using LiveChat.Server;
using LiveChat.UserControls.LCUserService;
using Xunit;

namespace LiveChat.Tests
{
    /// <summary>
    /// The agent's and the supervisor's web-service operations through the client's own
    /// LiveChatServiceSoapClient, against the server stand-in's web service on a free loopback port,
    /// over chats that the running stand-in (TCP side and console) recorded in its store. Under Mono
    /// the tests run on thread-pool threads, and these block several of them while the stand-in
    /// works; they run alone, after the others, so that no other test waits for a thread.
    /// </summary>
    [Collection("WebServiceAgentMonitor")]
    public class WebServiceAgentMonitorTests : IDisposable
    {
        [CollectionDefinition("WebServiceAgentMonitor", DisableParallelization = true)]
        public class Alone
        {
        }

        private string usersFile = Path.GetTempFileName();
        private Store store;
        private WebServer server;
        private ChatServer chatServer;
        private ConsoleCommands console;
        private TcpCli agent = new TcpCli();
        private BlockingCollection<string> agentInbox = new BlockingCollection<string>();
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
            chatServer = new ChatServer(store, webRoot);
            chatServer.Start(0);
            console = new ConsoleCommands(chatServer);
            BasicHttpBinding binding = new BasicHttpBinding();
            binding.MaxReceivedMessageSize = 67108864;
            service = new LiveChatServiceSoapClient(binding, new EndpointAddress(webRoot + "LiveChatService.asmx"));
        }

        public void Dispose()
        {
            agent.Close();
            chatServer.Stop();
            server.Stop();
            File.Delete(usersFile);
            File.Delete(usersFile + ".xml");
        }

        /// <summary>
        /// A chat of a visitor typed on the stand-in's console with the agent, who answers through
        /// its own TcpCli; the visitor rates it and leaves. Returns the chat's session.
        /// </summary>
        private Guid RoutedChat(string name, string rating)
        {
            console.Execute("visitor " + name);
            string[] request = AgentGets("SendRequest");
            Guid chat = new Guid(request[6]);
            agent.Send(MessageClass.GetAcceptRequestMessage(10001, 1, new Guid(request[3])));
            Until(() => store.Data.Tables["Chats"].Rows.Find(chat) != null);
            console.Execute("say " + name + " hello");
            agent.Send(MessageClass.GetServiceChatMessage(10001, 1, chat, false, "black", 12, "0hi"));
            Until(() => store.Data.Tables["ChatMessages"].Select("ChatSessionId='" + chat + "'").Length == 2);
            console.Execute("rate " + name + " " + rating);
            return chat;
        }

        /// <summary>
        /// Waits until the store holds what the stand-in is to record.
        /// </summary>
        private void Until(Func<bool> recorded)
        {
            for (int i = 0; i < 300; i++)
            {
                lock (store.Lock)
                {
                    if (recorded())
                    {
                        return;
                    }
                }
                Thread.Sleep(50);
            }
            throw new TimeoutException("not recorded");
        }

        /// <summary>
        /// The values of the next message with that word that the agent receives.
        /// </summary>
        private string[] AgentGets(string word)
        {
            string message;
            while (agentInbox.TryTake(out message, 15000))
            {
                string[] p = message.Substring(0, message.Length - MessageClass.MessageEnd.Length).Split(new string[] { MessageClass.MessageSplitTag }, StringSplitOptions.None);
                if (p[0] == word)
                {
                    return p;
                }
            }
            throw new TimeoutException("no " + word);
        }

        [Fact]
        public void SupervisorSeesTheChatsThatTheStandInRecorded()
        {
            agent.ReceivedDatagram += (s, e) => agentInbox.Add(e.Client.Datagram);
            agent.ConnectedServer += (s, e) => agent.Send(MessageClass.GetLogonMessage(10001, "agent", "secret", false, "1.0.0.0"));
            agent.Connect("127.0.0.1", chatServer.Port);
            AgentGets("WebRoot");
            Guid first = RoutedChat("Ann", "1");

            string online;
            DataSet users = (DataSet)Serializer.ConvertToObject(service.LC_MonitorGetGroupUsers(out online, Guid.Empty, 10001, 2, 0), typeof(DataSet));
            Assert.Equal("1", online);
            Assert.Equal(1, users.Tables["UserListEntity"].Select("UserId='agent'")[0]["LogonStatus"]);
            Assert.Equal(first, Read(service.LC_MonitorGetChatList(Guid.Empty, 10001, 2, 1)).Rows[0]["ChatSessionId"]);
            DataTable log = Read(service.LC_MonitorGetChatLogs(Guid.Empty, 10001, 2, first, true));
            Assert.Equal(new[] { ((int)'v').ToString(), ((int)'s').ToString() }, new[] { log.Rows[0]["Sender"].ToString(), log.Rows[1]["Sender"].ToString() });
            console.Execute("leave Ann");
            RoutedChat("Bob", "4 slow");
            console.Execute("leave Bob");
            Assert.Equal(0, Read(service.LC_MonitorGetChatList(Guid.Empty, 10001, 2, 1)).Rows.Count);

            DateTime day = DateTime.Today;
            int count;
            DataTable history = Read(service.LC_MonitorGetHistory(out count, Guid.Empty, 10001, 2, "userid", "agent", day, day, true, 1, 1));
            Assert.Equal(2, count);
            Assert.Equal("Bob", history.Rows[0]["VisitorName"]);
            DataRow performance = Read(service.LC_MonitorGetPerformance(Guid.Empty, 10001, 2, 0, day.Year, day.Month, day.Day, day.Month, day.Day, true)).Rows[0];
            Assert.Equal(new object[] { 1, 2, 1 }, new object[] { performance["Statistic_AutoUserId"], performance["ChatCount"], performance["Statistic_ID"] });
            DataTable satisfaction = Read(service.LC_MonitorGetSatisfaction(Guid.Empty, 10001, 2, 1, day.Year, day.Month, day.Day, day.Month, day.Day, false));
            Assert.Equal(new object[] { 1, 1 }, new object[] { satisfaction.Select("SatisfactionId=1")[0]["Count"], satisfaction.Select("SatisfactionId=4")[0]["Count"] });
            Assert.Equal("slow", Read(service.LC_MonitorGetSatisfactionDetail(Guid.Empty, 10001, 2, 1, day, day, false, "")).Rows[0]["SC_Comment"]);
            DataRow days = Read(service.LC_MonitorGetTimeStats(Guid.Empty, 10001, 2, day, day, 3)).Rows[0];
            Assert.Equal(new object[] { day.Day, 2, 1d }, days.ItemArray);
            Assert.Equal(2, Read(service.LC_MonitorGetLocationStatistics(Guid.Empty, 10001, 2, 20, 1)).Rows[0]["Count"]);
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
