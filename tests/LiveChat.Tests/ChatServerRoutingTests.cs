using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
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
            // The shipped users.txt; AutoUserIds: agent 1, monitor 2, admin 3, agent2 4.
            File.Copy(Path.Combine(AppContext.BaseDirectory, "users.txt"), usersFile, true);
            store = new Store(usersFile + ".xml", usersFile);
            System.Net.Sockets.TcpListener free = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            free.Start();
            server = new ChatServer(store, "http://127.0.0.1:" + ((System.Net.IPEndPoint)free.LocalEndpoint).Port + "/livechat/");
            free.Stop();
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
            // The server writes each logout into the store file: wait for them before deleting it.
            SpinWait.SpinUntil(() => { lock (store.Lock) return store.Data.Tables["Users"].Select("LogonStatus<>0").Length == 0; }, Timeout);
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
            LogOn("agent", "agentpass");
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
            LogOn("monitor", "monitorpass");
            BlockingCollection<ChatSessionEventArgs> starts = new BlockingCollection<ChatSessionEventArgs>();
            BlockingCollection<UserMessageEventArgs> visitorLines = new BlockingCollection<UserMessageEventArgs>();
            BlockingCollection<UserMessageEventArgs> lines = new BlockingCollection<UserMessageEventArgs>();
            UserMessageProcessor.OnChatStart += (s, e) => starts.Add(e);
            UserMessageProcessor.OnReceiveVisitorChatMessage += (s, e) => visitorLines.Add(e);
            UserMessageProcessor.OnUserMessage += (s, e) => lines.Add(e);
            PeerLogOn("agent", "agentpass");
            console.Execute("visitor Bob");
            string[] request = PeerGets("SendRequest");
            peer.Send(MessageClass.GetAcceptRequestMessage(Company, 1, new Guid(request[3])));
            ChatSessionEventArgs start = Wait(starts);
            Assert.Equal(1, start.AutoUserId);
            Assert.Equal(ChatStatus.Chating, start.ChatStatus);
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
            // End Monitor: the visitor's later lines no longer reach the supervisor.
            LCUser.Send(MessageClass.GetStopMonitorMessage(Company, LCUser.AutoUserId, chat));
            Thread.Sleep(500);
            console.Execute("say Bob hello?");
            Assert.False(visitorLines.TryTake(out _, 1000));

            // The export of the agent's chats, downloaded from its URL as the export window does.
            BlockingCollection<DefaultEventArgs> exports = new BlockingCollection<DefaultEventArgs>();
            UserMessageProcessor.DownloadHistoryEvent += (s, e) => exports.Add(e);
            LCUser.Send(MessageClass.GetChatHisitorDownloadMessage(Company, LCUser.AutoUserId, "user", "1", DateTime.Today, DateTime.Today, true, 0, 1));
            DefaultEventArgs export = Wait(exports);
            Assert.True(export.IsSuccess);
            string file = Path.GetTempFileName();
            new System.Net.WebClient().DownloadFile(export.MyMessage, file);
            System.Data.DataSet history = (System.Data.DataSet)Serializer.ConvertFileToObject(file, typeof(System.Data.DataSet));
            File.Delete(file);
            Assert.Equal(chat.ToString(), history.Tables["List"].Rows[0]["SessionId"]);
            Assert.Equal("agent", history.Tables["List"].Rows[0]["UserId"]);
            Assert.Equal(4, history.Tables["ChatLogs"].Rows.Count);

            // The chat's end reaches the supervisor who no longer watches it, as its start did.
            BlockingCollection<ChatSessionEventArgs> ends = new BlockingCollection<ChatSessionEventArgs>();
            UserMessageProcessor.OnChatEnd += (s, e) => ends.Add(e);
            console.Execute("leave Bob");
            Assert.Equal(chat, Wait(ends).ChatSessionId);
        }

        [Fact]
        public void SecondAgentTakesATransferredChat()
        {
            LogOn("agent2", "agent2pass");
            BlockingCollection<TransferEventArgs> transfers = new BlockingCollection<TransferEventArgs>();
            BlockingCollection<MessageEventArgs> requests = new BlockingCollection<MessageEventArgs>();
            UserMessageProcessor.OnTransferChat += (s, e) => transfers.Add(e);
            UserMessageProcessor.OnReceiveVisitorChatRequest += (s, e) => requests.Add(e);
            // agent2 is busy, so the visitor's request goes to the first agent.
            LCUser.Send(MessageClass.GetUserStatusChangeMessage(Company, LCUser.AutoUserId, UserStastus.Busy, false));
            // The state the supervisor's and administrator's lists show: status + 1 while logged on.
            Assert.True(SpinWait.SpinUntil(() => { lock (store.Lock) return (int)store.Data.Tables["Users"].Rows.Find(4)["LogonStatus"] == 3; }, Timeout), "no status kept");
            PeerLogOn("agent", "agentpass");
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

        [Fact]
        public void SupervisorBreaksAChatAndABlacklistedVisitorIsRefused()
        {
            LogOn("agent", "agentpass");
            BlockingCollection<MessageEventArgs> requests = new BlockingCollection<MessageEventArgs>();
            BlockingCollection<ChatSessionEventArgs> ends = new BlockingCollection<ChatSessionEventArgs>();
            BlockingCollection<ChatSessionEventArgs> blacklisted = new BlockingCollection<ChatSessionEventArgs>();
            UserMessageProcessor.OnReceiveVisitorChatRequest += (s, e) => requests.Add(e);
            UserMessageProcessor.OnChatEnd += (s, e) => ends.Add(e);
            UserMessageProcessor.OnAddToBlackList += (s, e) => blacklisted.Add(e);
            PeerLogOn("monitor", "monitorpass");
            console.Execute("visitor Eve");
            MessageEventArgs request = Wait(requests);
            Guid visitor = ((TestVisitor)request.MyParams[0]).VisitorId, chat = (Guid)request.MyParams[1];
            LCUser.Send(MessageClass.GetAcceptRequestMessage(Company, LCUser.AutoUserId, visitor));
            PeerGets("StartChat");

            peer.Send(MessageClass.GetBreakChatMessage(Company, 2, chat));
            ChatSessionEventArgs broken = Wait(ends);
            Assert.Equal("BreakChat", broken.Tag);
            Assert.Equal(chat, broken.ChatSessionId);
            Assert.Equal(2, broken.AutoUserId);

            console.Execute("visitor Eve");
            chat = (Guid)Wait(requests).MyParams[1];
            LCUser.Send(MessageClass.AddToBlackList(Company, UserType.ServiceUser, "agent", LCUser.AutoUserId, visitor, chat));
            Assert.Equal(visitor, Wait(blacklisted).VisitorId);
            Assert.Equal(visitor.ToString(), PeerGets("AddToBlackList")[6]);
            console.Execute("visitor Eve");
            MessageEventArgs refused;
            Assert.False(requests.TryTake(out refused, 3000), "a blacklisted visitor's request went through");
        }

        /// <summary>
        /// The server drops the agent's connection, and no other, as a network fault does.
        /// </summary>
        private void Drop()
        {
            Dictionary<Socket, TestLiveUser> sessions = (Dictionary<Socket, TestLiveUser>)typeof(ChatServer).GetField("sessions", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(server);
            lock (sessions)
            {
                foreach (KeyValuePair<Socket, TestLiveUser> session in sessions)
                {
                    if (session.Value.AutoUserId == 1)
                    {
                        session.Key.Shutdown(SocketShutdown.Both);
                    }
                }
            }
            Assert.True(SpinWait.SpinUntil(() => server.FindUser(Company, 1) == null, Timeout), "not dropped");
        }

        [Fact]
        public void DroppedAgentReconnectsTwiceKeepsItsChatAndEndsItAtLogout()
        {
            LogOn("agent", "agentpass");
            BlockingCollection<DefaultEventArgs> reconnects = new BlockingCollection<DefaultEventArgs>();
            BlockingCollection<MessageEventArgs> requests = new BlockingCollection<MessageEventArgs>();
            BlockingCollection<UserMessageEventArgs> lines = new BlockingCollection<UserMessageEventArgs>();
            UserMessageProcessor.OnReconnect += (s, e) => reconnects.Add(e);
            UserMessageProcessor.OnReceiveVisitorChatRequest += (s, e) => requests.Add(e);
            UserMessageProcessor.OnReceiveVisitorChatMessage += (s, e) => lines.Add(e);
            console.Execute("visitor Dan");
            MessageEventArgs request = Wait(requests);
            Guid chat = (Guid)request.MyParams[1];
            LCUser.Send(MessageClass.GetAcceptRequestMessage(Company, LCUser.AutoUserId, ((TestVisitor)request.MyParams[0]).VisitorId));
            Assert.True(SpinWait.SpinUntil(() => { lock (store.Lock) return store.Data.Tables["Chats"].Rows.Find(chat) != null; }, Timeout), "the chat is not recorded");
            PeerLogOn("monitor", "monitorpass");

            // As the console's heart beat does after each drop.
            for (int drop = 1; drop <= 2; drop++)
            {
                Drop();
                UserMessageProcessor.Reconnect();
                Assert.NotEqual(Guid.Empty, Wait(reconnects).MyGuid);
                Assert.Equal("1", PeerGets("ServiceLogout")[2]);
                Assert.Equal("1", PeerGets("ServiceConnected")[4]);
                console.Execute("say Dan still there?");
                Assert.Equal(chat, Wait(lines).ChatSessionId);
            }

            // A reconnect that fails while the server is away, then one that succeeds, as the heart beat's:
            // the agent reconnects once, and supervisors hear of it once, before its next message.
            int port = LCUser.ServerPort;
            LCUser.ServerPort = 1;
            UserMessageProcessor.Reconnect();
            LCUser.ServerPort = port;
            UserMessageProcessor.Reconnect();
            Wait(reconnects);
            LCUser.Send(MessageClass.GetUserChatMessage(Company, LCUser.AutoUserId, Guid.NewGuid(), false, "agent", false, 2, "back"));
            int connected = 0;
            string message;
            while (peerInbox.TryTake(out message, Timeout) && !message.StartsWith("UserChat"))
            {
                connected += message.StartsWith("ServiceConnected") ? 1 : 0;
            }
            Assert.Equal(1, connected);

            LCUser.Logout();
            Assert.True(SpinWait.SpinUntil(() => { lock (store.Lock) return (bool)store.Data.Tables["Chats"].Rows.Find(chat)["IsChatEnd"]; }, Timeout), "the chat did not end at logout");
        }

        [Fact]
        public void AgentHearsOfOfflineMessagesDownloadsTheKnowledgeAndChangesLanguageAndPassword()
        {
            lock (store.Lock)
            {
                store.Data.Tables["KnowledgeDirectories"].Rows.Add(1, Company, DBNull.Value, "Shipping", DateTime.Now);
                store.Data.Tables["Knowledge"].Rows.Add(1, Company, 1, "When", "In two days", "", false, true, 4, "root", DateTime.Now);
                store.Data.Tables["Knowledge"].Rows.Add(2, Company, 1, "Unchecked", "-", "", false, false, 4, "root", DateTime.Now);
            }
            LogOn("agent", "agentpass");
            BlockingCollection<MessageEventArgs> counts = new BlockingCollection<MessageEventArgs>();
            BlockingCollection<DefaultEventArgs> downloads = new BlockingCollection<DefaultEventArgs>();
            UserMessageProcessor.OnReceivedUnreplyMessageCount += (s, e) => counts.Add(e);
            UserMessageProcessor.DownloadKnowledgeEvent += (s, e) => downloads.Add(e);

            console.Execute("message Dee please call me back");
            Assert.Equal(1, (int)Wait(counts).MyParams[0]);
            lock (store.Lock)
            {
                Assert.Equal("please call me back", store.Data.Tables["OfflineMessages"].Rows[0]["Content"]);
            }

            LCUser.Send(MessageClass.GetDownKnowledgeMessage(Company, LCUser.AutoUserId));
            DefaultEventArgs download = Wait(downloads);
            Assert.True(download.IsSuccess);
            System.Data.DataSet knowledge = (System.Data.DataSet)Serializer.ConvertToObject(new System.Net.WebClient { Encoding = System.Text.Encoding.UTF8 }.DownloadString(download.MyMessage), typeof(System.Data.DataSet));
            Assert.Equal("Shipping", knowledge.Tables["dir"].Rows[0]["DirectoryName"]);
            Assert.Equal(1, knowledge.Tables["item"].Rows.Count);
            Assert.Equal("In two days", knowledge.Tables["item"].Rows[0]["Content"]);

            LCUser.Send(MessageClass.GetChangeLanguageMessage(Company, LCUser.AutoUserId, "zh-TW"));
            Assert.True(SpinWait.SpinUntil(() => { lock (store.Lock) return (string)store.Data.Tables["Users"].Rows.Find(1)["Language"] == "zh-TW"; }, Timeout), "no language kept");

            // The shipped password passes the password change's rule (LCServiceModifyPassword.CheckInput).
            Assert.Matches(@"^[a-zA-Z0-9]{6,14}$", LCUser.Password);
            LCUser.Send(MessageClass.Get_UpdatePassMessage(Company, LCUser.AutoUserId, LCUser.Password, "newpass7"));
            Assert.True(SpinWait.SpinUntil(() => { lock (store.Lock) return (string)store.Data.Tables["Users"].Rows.Find(1)["UserPassword"] == "newpass7"; }, Timeout), "no password kept");
        }

        [Fact]
        public void AdministratorsOperationsChangeTheStoreAndAreAnswered()
        {
            lock (store.Lock)
            {
                store.Data.Tables["KnowledgeDirectories"].Rows.Add(1, Company, DBNull.Value, "Top", DateTime.Now);
                store.Data.Tables["KnowledgeDirectories"].Rows.Add(2, Company, 1, "Below", DateTime.Now);
                store.Data.Tables["Knowledge"].Rows.Add(1, Company, 2, "Q", "A", "", false, true, 4, "root", DateTime.Now);
            }
            LogOn("admin", "adminpass");
            BlockingCollection<UserEventArgs> users = new BlockingCollection<UserEventArgs>();
            BlockingCollection<DefaultEventArgs> knowledge = new BlockingCollection<DefaultEventArgs>();
            UserMessageProcessor.OnUserEvent += (s, e) => users.Add(e);
            UserMessageProcessor.OnKnowledgeOperate += (s, e) => knowledge.Add(e);
            PeerLogOn("agent", "agentpass");

            LCUser.Send(MessageClass.Get_EnableUserMessage(Company, LCUser.AutoUserId, 1, false));
            UserEventArgs enabled = Wait(users);
            Assert.Equal("EnableUserResult", enabled.MessageCode);
            Assert.True(enabled.Result);
            Assert.False(enabled.Enable);
            Assert.Equal("1", PeerGets("DisableService")[6]);

            // A directory cannot move into its own subdirectory.
            LCUser.Send(MessageClass.Get_MoveKnowledgeMessage(Company, LCUser.AutoUserId, 2, "1", ""));
            DefaultEventArgs moved = Wait(knowledge);
            Assert.Equal("MoveKnowledgeResult", moved.Code);
            Assert.Equal("1", moved.MyMessage);
            LCUser.Send(MessageClass.Get_DeleteKnowledgeMessage(Company, LCUser.AutoUserId, "1", ""));
            Assert.True(Wait(knowledge).IsSuccess);
            lock (store.Lock)
            {
                Assert.False((bool)store.Data.Tables["Users"].Rows.Find(1)["Enabled"]);
                Assert.Equal(0, store.Data.Tables["KnowledgeDirectories"].Rows.Count);
                Assert.Equal(0, store.Data.Tables["Knowledge"].Rows.Count);
                Assert.Single(store.Data.Tables["SystemLog"].Select("Operation='DisableUser' and NewData='1'"));
            }
        }
    }
}
