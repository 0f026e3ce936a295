using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using LiveChat.Entities;
using LiveChat.Server;
using Xunit;

namespace LiveChat.Tests
{
    /// <summary>
    /// Chats routed by the server stand-in between a visitor typed on its console, agents and a
    /// supervisor. The user under test logs on through LCUser and gets its messages through
    /// UserMessageProcessor, as the consoles do; the other users talk through their own TcpCli.
    /// </summary>
    [Collection("LCUser")]
    public class ChatServerRoutingTests : IDisposable
    {
        private const int Timeout = 15000;
        private const int Company = 10001;
        private string usersFile = Path.GetTempFileName();
        private Store store;
        private ChatServer server;
        private ConsoleCommands console;
        private TcpCli peer;
        private BlockingCollection<string> peerInbox = new BlockingCollection<string>();

        public ChatServerRoutingTests()
        {
            // AutoUserIds: agent 1, boss 2, agent2 3.
            File.WriteAllLines(usersFile, new[] { "10001,agent,a,ServiceUser", "10001,boss,b,MonitorUser", "10001,agent2,c,ServiceUser" });
            store = new Store(usersFile + ".xml", usersFile);
            server = new ChatServer(store, "http://127.0.0.1/livechat/");
            server.Start(0);
            console = new ConsoleCommands(server);
        }

        public void Dispose()
        {
            LCUser.Disconnect();
            if (peer != null)
            {
                peer.Close();
            }
            server.Stop();
            File.Delete(usersFile);
            File.Delete(usersFile + ".xml");
        }

        /// <summary>
        /// Logs on through LCUser as LCLogonMainGrid does, with the main window up. Visitors are
        /// kept in LCUser.VisitorDict_All, as the agent console does.
        /// </summary>
        private void LogOn(string userId, string password)
        {
            ManualResetEventSlim done = new ManualResetEventSlim();
            LCUser.Init();
            LCUser.ServerIP = "127.0.0.1";
            LCUser.ServerPort = server.Port;
            LCUser.CompanyId = Company;
            LCUser.UserId = userId;
            LCUser.Password = password;
            LCUser.Disconnect();
            UserMessageProcessor.ClearEvents();
            UserMessageProcessor.OnLogon += (s, e) => done.Set();
            UserMessageProcessor.OnConnectedServer += (s, e) => LCUser.Logon();
            UserMessageProcessor.OnJoinVisitor += (s, e) => Keep((TestVisitor)e.MyParams[0]);
            UserMessageProcessor.OnReceiveVisitorData += (s, e) => Keep((TestVisitor)e.MyParams[0]);
            LCUser.Status = UserStastus.Online;
            LCUser.Connect();
            Assert.True(done.Wait(Timeout), "no logon reply");
            LCUser.IsMainFormReady = true;
            LCUser.IsMainFormOpened = true;
        }

        private static void Keep(TestVisitor visitor)
        {
            lock (LCUser.VisitorDict_All)
            {
                LCUser.VisitorDict_All[visitor.VisitorId] = visitor;
            }
        }

        /// <summary>
        /// Logs the other user on through its own TcpCli; what it receives goes to peerInbox.
        /// </summary>
        private void PeerLogOn(string userId, string password)
        {
            peer = new TcpCli();
            peer.ReceivedDatagram += (s, e) => peerInbox.Add(e.Client.Datagram);
            peer.ConnectedServer += (s, e) => peer.Send(MessageClass.GetLogonMessage(Company, userId, password, false, "1.0.0.0"));
            peer.Connect("127.0.0.1", server.Port);
            PeerGets("WebRoot");
        }

        /// <summary>
        /// The values of the next message with that word that the other user receives.
        /// </summary>
        private string[] PeerGets(string word)
        {
            string message;
            while (peerInbox.TryTake(out message, Timeout))
            {
                string[] p = message.Substring(0, message.Length - MessageClass.MessageEnd.Length).Split(new string[] { MessageClass.MessageSplitTag }, StringSplitOptions.None);
                if (p[0] == word)
                {
                    return p;
                }
            }
            throw new TimeoutException("no " + word);
        }

        /// <summary>
        /// The recorded lines of the chat, as sender letter and content.
        /// </summary>
        private string Recorded(Guid chat)
        {
            lock (store.Lock)
            {
                string lines = "";
                foreach (System.Data.DataRow row in store.Data.Tables["ChatMessages"].Select("ChatSessionId='" + chat + "'", "LogId"))
                {
                    lines += row["Sender"] + ":" + row["Content"] + "|";
                }
                return lines;
            }
        }

        private static T Wait<T>(BlockingCollection<T> received)
        {
            T item;
            Assert.True(received.TryTake(out item, Timeout), "nothing received");
            return item;
        }

        [Fact]
        public void AgentTakesAVisitorsChatTalksSeesTheVisitorLeaveAndGetsTheUpdate()
        {
            LogOn("agent", "a");
            BlockingCollection<MessageEventArgs> requests = new BlockingCollection<MessageEventArgs>();
            BlockingCollection<UserMessageEventArgs> lines = new BlockingCollection<UserMessageEventArgs>();
            BlockingCollection<ChatSessionEventArgs> ends = new BlockingCollection<ChatSessionEventArgs>();
            BlockingCollection<DefaultEventArgs> updates = new BlockingCollection<DefaultEventArgs>();
            UserMessageProcessor.OnReceiveVisitorChatRequest += (s, e) => requests.Add(e);
            UserMessageProcessor.OnReceiveVisitorChatMessage += (s, e) => lines.Add(e);
            UserMessageProcessor.OnChatEnd += (s, e) => ends.Add(e);
            UserMessageProcessor.OnUpdate += (s, e) => updates.Add(e);
            console.Execute("visitor Ann");
            MessageEventArgs request = Wait(requests);
            TestVisitor visitor = (TestVisitor)request.MyParams[0];
            Guid chat = (Guid)request.MyParams[1];
            Assert.Equal("Ann", visitor.VisitorName);
            LCUser.Send(MessageClass.GetAcceptRequestMessage(Company, LCUser.AutoUserId, visitor.VisitorId));
            Assert.True(SpinWait.SpinUntil(() => { lock (store.Lock) return store.Data.Tables["Chats"].Rows.Find(chat) != null; }, Timeout), "the chat is not recorded");

            console.Execute("say Ann hello there");
            UserMessageEventArgs line = Wait(lines);
            Assert.Equal("0hello there", line.Message);
            Assert.Equal(chat, line.ChatSessionId);
            LCUser.Send(MessageClass.GetServiceChatMessage(Company, LCUser.AutoUserId, chat, false, "black", 12, "0how can I help?"));
            Assert.True(SpinWait.SpinUntil(() => Recorded(chat) == "v:0hello there|s:0how can I help?|", Timeout), Recorded(chat));

            console.Execute("leave Ann");
            ChatSessionEventArgs end = Wait(ends);
            Assert.Equal(chat, end.ChatSessionId);
            Assert.Equal(visitor.VisitorId, end.VisitorId);
            lock (store.Lock)
            {
                System.Data.DataRow recorded = store.Data.Tables["Chats"].Rows.Find(chat);
                Assert.Equal(LCUser.AutoUserId, recorded["AutoUserId"]);
                Assert.Equal("Ann", recorded["VisitorName"]);
                Assert.True((bool)recorded["IsChatEnd"]);
            }
            console.Execute("update http://127.0.0.1/update/");
            Assert.Equal("http://127.0.0.1/update/", Wait(updates).MyMessage);
        }

        [Fact]
        public void SupervisorWatchingAChatGetsItsLinesAndTalksIntoIt()
        {
            LogOn("boss", "b");
            BlockingCollection<ChatSessionEventArgs> starts = new BlockingCollection<ChatSessionEventArgs>();
            BlockingCollection<UserMessageEventArgs> visitorLines = new BlockingCollection<UserMessageEventArgs>();
            BlockingCollection<UserMessageEventArgs> lines = new BlockingCollection<UserMessageEventArgs>();
            UserMessageProcessor.OnChatStart += (s, e) => starts.Add(e);
            UserMessageProcessor.OnReceiveVisitorChatMessage += (s, e) => visitorLines.Add(e);
            UserMessageProcessor.OnUserMessage += (s, e) => lines.Add(e);
            PeerLogOn("agent", "a");
            console.Execute("visitor Bob");
            string[] request = PeerGets("SendRequest");
            peer.Send(MessageClass.GetAcceptRequestMessage(Company, 1, new Guid(request[3])));
            ChatSessionEventArgs start = Wait(starts);
            Assert.Equal(1, start.AutoUserId);
            Guid chat = start.ChatSessionId;
            LCUser.Send(MessageClass.GetStartMonitorMessage(Company, 1, chat, LCUser.AutoUserId));
            Thread.Sleep(500);

            console.Execute("say Bob is anyone there?");
            Assert.Equal("0is anyone there?", Wait(visitorLines).Message);
            peer.Send(MessageClass.GetServiceChatMessage(Company, 1, chat, false, "black", 12, "0yes"));
            UserMessageEventArgs agentLine = Wait(lines);
            Assert.Equal("s", agentLine.Sender);
            Assert.Equal("0yes", agentLine.Message);
            LCUser.Send(MessageClass.GetMonitorChatMessage(Company, LCUser.AutoUserId, chat, "orange", 12, "0a supervisor here"));
            Assert.Equal("m", Wait(lines).Sender);
            Assert.Equal("0a supervisor here", PeerGets("MonitorChat")[7]);
        }

        [Fact]
        public void SecondAgentTakesATransferredChat()
        {
            LogOn("agent2", "c");
            BlockingCollection<TransferEventArgs> transfers = new BlockingCollection<TransferEventArgs>();
            BlockingCollection<MessageEventArgs> requests = new BlockingCollection<MessageEventArgs>();
            UserMessageProcessor.OnTransferChat += (s, e) => transfers.Add(e);
            UserMessageProcessor.OnReceiveVisitorChatRequest += (s, e) => requests.Add(e);
            // agent2 is busy, so the visitor's request goes to the first agent.
            LCUser.Send(MessageClass.GetUserStatusChangeMessage(Company, LCUser.AutoUserId, UserStastus.Busy, false));
            PeerLogOn("agent", "a");
            console.Execute("visitor Cy");
            string[] request = PeerGets("SendRequest");
            Guid visitor = new Guid(request[3]), chat = new Guid(request[6]), newChat = Guid.NewGuid();
            peer.Send(MessageClass.GetAcceptRequestMessage(Company, 1, visitor));
            peer.Send(MessageClass.GetServiceUserTransferMessage(Company, 1, chat, LCUser.AutoUserId, visitor, newChat, "agent", request[7], 5));

            TransferEventArgs transfer = Wait(transfers);
            Assert.Equal("SendTransfer", transfer.TransferType);
            Assert.Equal(newChat, transfer.NewChatSessionId);
            Assert.Equal(5, transfer.GroupId);
            LCUser.Send(MessageClass.GetServiceAcceptTransfer(Company, LCUser.AutoUserId, chat, 1, visitor, newChat, "agent2", 5));
            Assert.Equal(newChat, (Guid)Wait(requests).MyParams[1]);
            Assert.Equal("agent2", PeerGets("AcceptTransfer")[7]);
            Assert.Equal(chat.ToString(), PeerGets("EndChat")[1]);

            LCUser.Send(MessageClass.GetAcceptRequestMessage(Company, LCUser.AutoUserId, visitor));
            Thread.Sleep(500);
            BlockingCollection<UserMessageEventArgs> lines = new BlockingCollection<UserMessageEventArgs>();
            UserMessageProcessor.OnReceiveVisitorChatMessage += (s, e) => lines.Add(e);
            console.Execute("say Cy thanks");
            Assert.Equal(newChat, Wait(lines).ChatSessionId);
        }
    }
}
