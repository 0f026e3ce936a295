/*
 * Stand-in for the LiveChat server's TCP side, which is not part of this repository. It listens on
 * 127.0.0.1 and speaks the client's framing: MessageClass's tags, text encoded by the Coder that
 * TcpCli uses. It answers Logon from the store's users with the Connected reply and then WebRoot,
 * answers SocketTest, closes the connection on Logout and relays UserChat to the logged-on user
 * that it names; it keeps each user's status and tells supervisors and administrators of agents
 * who come and go. Visitors and chats are routed by ChatRouter, the words on the store are answered
 * by StoreRequests. Every reply is built with MessageClass.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using LiveChat.Entities;

namespace LiveChat.Server
{
    public class ChatServer
    {
        private Store store;
        /// <summary>
        /// Every open connection, with its user once it has logged on.
        /// </summary>
        private Dictionary<Socket, TestLiveUser> sessions = new Dictionary<Socket, TestLiveUser>();
        private Coder coder = new Coder(Coder.EncodingMothord.Unicode);
        private string webRoot;
        private TcpListener listener;
        private ChatRouter router;
        private ChatRecorder recorder;
        private StoreRequests requests;
        private HistoryExport export;

        /// <summary>
        /// store: the users (table Users) that may log on.
        /// </summary>
        public ChatServer(Store store, string webRoot)
        {
            this.store = store;
            this.webRoot = webRoot;
            recorder = new ChatRecorder(store);
            recorder.AllLoggedOut();
            router = new ChatRouter(this, recorder);
            export = new HistoryExport(store, webRoot);
            requests = new StoreRequests(this, store, export);
        }

        public ChatRouter Router
        {
            get { return router; }
        }

        /// <summary>
        /// The first company of the store: the one the console's visitors visit.
        /// </summary>
        public int CompanyId
        {
            get
            {
                lock (store.Lock)
                {
                    return (int)store.Data.Tables["Company"].Rows[0]["CompanyId"];
                }
            }
        }

        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        public void Start(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
            export.Stop();
            lock (sessions)
            {
                foreach (Socket client in new List<Socket>(sessions.Keys))
                {
                    client.Close();
                }
            }
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    Socket client = listener.AcceptSocket();
                    lock (sessions)
                    {
                        sessions[client] = null;
                    }
                    new Thread(() => Receive(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
                // Stop ends the loop.
            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// Reads one connection until it closes or logs out. A message is the text up to
        /// MessageEndTag, ending in MessageEnd; the text after the last tag waits for the next read.
        /// </summary>
        private void Receive(Socket client)
        {
            Coder decoder = new Coder(Coder.EncodingMothord.Unicode);
            byte[] buffer = new byte[TcpCli.DefaultBufferSize];
            string text = "";
            bool loggedOut = false;
            try
            {
                int read;
                while ((read = client.Receive(buffer)) > 0)
                {
                    string[] pieces = (text + decoder.GetEncodingString(buffer, read)).Split(new string[] { MessageClass.MessageEndTag }, StringSplitOptions.None);
                    text = pieces[pieces.Length - 1];
                    for (int i = 0; i < pieces.Length - 1; i++)
                    {
                        string message = pieces[i].Trim();
                        if (message.EndsWith(MessageClass.MessageEnd) && !Handle(client, message.Substring(0, message.Length - MessageClass.MessageEnd.Length)))
                        {
                            loggedOut = true;
                            return;
                        }
                    }
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            finally
            {
                TestLiveUser user;
                lock (sessions)
                {
                    sessions.TryGetValue(client, out user);
                    sessions.Remove(client);
                }
                client.Close();
                if (user != null)
                {
                    Left(user, loggedOut);
                }
            }
        }

        /// <summary>
        /// Answers one message; false when the connection is to close.
        /// </summary>
        private bool Handle(Socket client, string message)
        {
            // Index 0 is the command, index n+1 the value of the builder's placeholder {n}.
            string[] p = message.Split(new string[] { MessageClass.MessageSplitTag }, StringSplitOptions.None);
            Console.WriteLine("{0} {1}", client.RemoteEndPoint, p[0]);
            switch (p[0])
            {
                case "Logon":
                    Logon(client, int.Parse(p[1]), p[2], p[3], bool.Parse(p[4]));
                    break;
                case "SocketTest":
                    Send(client, MessageClass.GetSocketTest(int.Parse(p[1]), int.Parse(p[2]), int.Parse(p[3])));
                    break;
                case "Logout":
                    return false;
                case "UserChat":
                    Relay(client, p);
                    break;
                case "Reconnect":
                    Reconnect(client, int.Parse(p[1]), int.Parse(p[2]), p[3], p[4]);
                    break;
                case "UserChangeStatus":
                    ChangeStatus(int.Parse(p[1]), int.Parse(p[2]), (UserStastus)Enum.Parse(typeof(UserStastus), p[3], true));
                    break;
                case "GetChatHistoryToDownload":
                    Send(client, MessageClass.ReturnChatHistoryUrlMessage(true, export.Export(int.Parse(p[1]), p[3], p[4], DateTime.Parse(p[5]), DateTime.Parse(p[6]), bool.Parse(p[7]))));
                    break;
                case "ExitUser":
                case "DisableUser":
                    Operate(p[0], int.Parse(p[1]), int.Parse(p[2]), int.Parse(p[3]));
                    break;
                default:
                    TestLiveUser sender;
                    lock (sessions)
                    {
                        sender = sessions[client];
                    }
                    if (!router.Handle(sender, p))
                    {
                        requests.Handle(sender, p);
                    }
                    break;
            }
            return true;
        }

        private void Logon(Socket client, int companyId, string userId, string password, bool invisible)
        {
            LogonResult result = LogonResult.InvalidUserID;
            TestLiveUser user = null;
            lock (store.Lock)
            {
                foreach (DataRow row in store.Data.Tables["Users"].Select("CompanyId=" + companyId))
                {
                    if ((string)row["UserId"] == userId)
                    {
                        result = !string.Equals((string)row["UserPassword"], password, StringComparison.OrdinalIgnoreCase) ? LogonResult.InvalidPassword : !(bool)row["Enabled"] ? LogonResult.AccountDisabled : LogonResult.Successed;
                        if (result == LogonResult.Successed)
                        {
                            user = LogonUser(row, invisible);
                        }
                        break;
                    }
                }
            }
            if (user == null)
            {
                Send(client, MessageClass.GetLogonResultMessage(UserType.UNKNOW, result, "", ""));
                return;
            }
            lock (sessions)
            {
                sessions[client] = user;
            }
            recorder.LoggedOn(user, ((IPEndPoint)client.RemoteEndPoint).Address.ToString());
            Send(client, MessageClass.GetLogonResultMessage(user.UserType, result, "", Serializer.ConvertToString(user)));
            Send(client, MessageClass.GetWebRootMessage(webRoot));
            if (user.UserType == UserType.ServiceUser)
            {
                Connected(user);
                // Chats left by a connection that dropped and never reconnected end.
                router.UserLeft(user);
                router.SendVisitors(user);
            }
        }

        /// <summary>
        /// Reconnect values: company, AutoUserId, password, status. A known, enabled user and its
        /// password bind the new connection to the user again; the reply carries a new AuthCode,
        /// and supervisors and administrators hear that an agent is back, as at its logon.
        /// Others get no reply and their chats end; the client gives up after its retries.
        /// </summary>
        private void Reconnect(Socket client, int companyId, int autoUserId, string password, string status)
        {
            TestLiveUser user = null;
            lock (store.Lock)
            {
                DataRow row = store.Data.Tables["Users"].Rows.Find(autoUserId);
                if (row != null && (int)row["CompanyId"] == companyId && string.Equals((string)row["UserPassword"], password, StringComparison.OrdinalIgnoreCase) && (bool)row["Enabled"])
                {
                    user = LogonUser(row, false);
                    user.Status = (UserStastus)Enum.Parse(typeof(UserStastus), status, true);
                }
            }
            if (user == null)
            {
                router.UserLeft(new TestLiveUser { CompanyId = companyId, AutoUserId = autoUserId, UserType = UserType.ServiceUser });
                return;
            }
            lock (sessions)
            {
                sessions[client] = user;
            }
            recorder.LoggedOn(user, ((IPEndPoint)client.RemoteEndPoint).Address.ToString());
            Send(client, MessageClass.GetReconnectMessage(companyId, autoUserId, user.AuthCode.ToString(), user.Status));
            if (user.UserType == UserType.ServiceUser)
            {
                Connected(user);
            }
        }

        /// <summary>
        /// Supervisors and administrators hear that the agent is connected.
        /// </summary>
        private void Connected(TestLiveUser user)
        {
            string connected = MessageClass.GetServiceLogonMessage(UserType.ServiceUser, LogonResult.Successed, "True", user.AutoUserId.ToString());
            SendToType(user.CompanyId, UserType.MonitorUser, connected);
            SendToType(user.CompanyId, UserType.Administrator, connected);
        }

        /// <summary>
        /// A user logged out or the connection dropped: supervisors and administrators hear of it.
        /// The agent's chats end at a logout; across a drop they wait for its Reconnect.
        /// </summary>
        private void Left(TestLiveUser user, bool loggedOut)
        {
            if (loggedOut)
            {
                router.UserLeft(user);
            }
            recorder.LoggedOut(user);
            if (user.UserType == UserType.ServiceUser)
            {
                string logout = MessageClass.GetServiceLogoutMessage(user.CompanyId, user.AutoUserId);
                SendToType(user.CompanyId, UserType.MonitorUser, logout);
                SendToType(user.CompanyId, UserType.Administrator, logout);
            }
        }

        /// <summary>
        /// UserChangeStatus values: company, AutoUserId, status, log flag. Requests go only to
        /// Online agents; hidden or offline agents lose their chats.
        /// </summary>
        private void ChangeStatus(int companyId, int autoUserId, UserStastus status)
        {
            TestLiveUser user = FindUser(companyId, autoUserId);
            if (user == null)
            {
                return;
            }
            user.Status = status;
            recorder.StatusChanged(user);
            if (status == UserStastus.Invisible || status == UserStastus.Offline)
            {
                router.UserLeft(user);
            }
        }

        /// <summary>
        /// ExitUser and DisableUser values: company, supervisor, target user. The target agent is
        /// logged out (its chats end) or also disabled; supervisors and administrators are told.
        /// </summary>
        private void Operate(string word, int companyId, int operatorId, int targetId)
        {
            TestLiveUser sender = FindUser(companyId, operatorId);
            TestLiveUser target = FindUser(companyId, targetId);
            string logonName = sender == null ? "" : sender.UserId;
            string message = word == "ExitUser"
                ? MessageClass.GetExitUserMessage(companyId, UserType.MonitorUser, logonName, operatorId, targetId, false)
                : MessageClass.GetDisableUserMessage(companyId, UserType.MonitorUser, logonName, operatorId, targetId, false);
            if (word == "DisableUser")
            {
                requests.SetEnabled(targetId, false);
            }
            SendTo(companyId, targetId, message);
            SendToType(companyId, UserType.MonitorUser, message);
            SendToType(companyId, UserType.Administrator, message);
            if (target != null)
            {
                router.UserLeft(target);
            }
            Console.WriteLine("{0} {1} by {2}", word, targetId, logonName);
        }

        /// <summary>
        /// The logged-on user of the company with that AutoUserId, null when none.
        /// </summary>
        public TestLiveUser FindUser(int companyId, int autoUserId)
        {
            lock (sessions)
            {
                foreach (TestLiveUser user in sessions.Values)
                {
                    if (user != null && user.CompanyId == companyId && user.AutoUserId == autoUserId)
                    {
                        return user;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The logged-on users of the company whose type is one of those given.
        /// </summary>
        public List<TestLiveUser> FindUsers(int companyId, params UserType[] types)
        {
            List<TestLiveUser> found = new List<TestLiveUser>();
            lock (sessions)
            {
                foreach (TestLiveUser user in sessions.Values)
                {
                    if (user != null && user.CompanyId == companyId && Array.IndexOf(types, user.UserType) >= 0)
                    {
                        found.Add(user);
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// Sends to each connection of the company's user with that AutoUserId.
        /// </summary>
        public void SendTo(int companyId, int autoUserId, string message)
        {
            SendWhere(user => user.CompanyId == companyId && user.AutoUserId == autoUserId, message);
        }

        /// <summary>
        /// Sends to each logged-on user of the company of that type.
        /// </summary>
        public void SendToType(int companyId, UserType type, string message)
        {
            SendWhere(user => user.CompanyId == companyId && user.UserType == type, message);
        }

        /// <summary>
        /// Sends to every logged-on user.
        /// </summary>
        public void SendToAll(string message)
        {
            SendWhere(user => true, message);
        }

        private void SendWhere(Predicate<TestLiveUser> to, string message)
        {
            List<Socket> targets = new List<Socket>();
            lock (sessions)
            {
                foreach (KeyValuePair<Socket, TestLiveUser> session in sessions)
                {
                    if (session.Value != null && to(session.Value))
                    {
                        targets.Add(session.Key);
                    }
                }
            }
            foreach (Socket target in targets)
            {
                Send(target, message);
            }
        }

        /// <summary>
        /// The logon's user data from the user's row: role, rights, groups, language and chat limits.
        /// </summary>
        private TestLiveUser LogonUser(DataRow row, bool invisible)
        {
            TestLiveUser user = new TestLiveUser();
            user.CompanyId = (int)row["CompanyId"];
            user.AutoUserId = (int)row["AutoUserId"];
            user.UserId = (string)row["UserId"];
            user.UserName = (string)row["UserName"];
            user.RoleId = (long)row["RoleId"];
            user.UserType = user.RoleId == 4 ? UserType.ServiceUser : user.RoleId == 2 ? UserType.MonitorUser : UserType.Administrator;
            user.PowerId = (long)row["PowerId"];
            user.Language = (string)row["Language"];
            user.MaxChatingCount = (int)row["MaxConnection"];
            user.MaxWaitingCount = (int)row["QueueLength"];
            List<int> groups = new List<int>();
            List<string> names = new List<string>();
            foreach (string id in ((string)row["GroupIdList"]).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                DataRow group = store.Data.Tables["Groups"].Rows.Find(int.Parse(id));
                if (group != null)
                {
                    groups.Add(int.Parse(id));
                    names.Add((string)group["GroupName"]);
                }
            }
            user.UserGroups = groups.ToArray();
            user.UserGroupsName = names.ToArray();
            user.LogonTime = DateTime.Now;
            user.Status = invisible ? UserStastus.Invisible : UserStastus.Online;
            user.AuthCode = Guid.NewGuid();
            return user;
        }

        /// <summary>
        /// UserChat values: company, sender, chat id, group flag, user info, system flag, receiver,
        /// text. It goes to the logged-on user of the sender's company whose AutoUserId is the receiver.
        /// </summary>
        private void Relay(Socket client, string[] p)
        {
            Socket target = null;
            lock (sessions)
            {
                TestLiveUser sender = sessions[client];
                if (sender == null)
                {
                    return;
                }
                foreach (KeyValuePair<Socket, TestLiveUser> session in sessions)
                {
                    if (session.Value != null && session.Value.CompanyId == sender.CompanyId && session.Value.AutoUserId == int.Parse(p[7]))
                    {
                        target = session.Key;
                    }
                }
            }
            if (target != null)
            {
                Send(target, MessageClass.GetUserChatMessage(int.Parse(p[1]), int.Parse(p[2]), new Guid(p[3]), bool.Parse(p[4]), p[5], bool.Parse(p[6]), int.Parse(p[7]), p[8]));
            }
        }

        private void Send(Socket client, string message)
        {
            byte[] data = coder.GetEncodingBytes(message);
            try
            {
                lock (client)
                {
                    client.Send(data);
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }
    }
}
