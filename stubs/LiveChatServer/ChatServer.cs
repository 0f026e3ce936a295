/*
 * Stand-in for the LiveChat server's TCP side, which is not part of this repository. It listens on
 * 127.0.0.1 and speaks the client's framing: MessageClass's tags, text encoded by the Coder that
 * TcpCli uses. It answers Logon from the store's users with the Connected reply and then WebRoot,
 * answers SocketTest, closes the connection on Logout and relays UserChat to the logged-on user
 * that it names. Every reply is built with MessageClass; other requests are only logged.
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

        /// <summary>
        /// store: the users (table Users) that may log on.
        /// </summary>
        public ChatServer(Store store, string webRoot)
        {
            this.store = store;
            this.webRoot = webRoot;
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
                lock (sessions)
                {
                    sessions.Remove(client);
                }
                client.Close();
            }
        }

        /// <summary>
        /// Answers one message; false when the connection is to close.
        /// </summary>
        private bool Handle(Socket client, string message)
        {
            // Index 0 is the command, index n+1 the value of the builder's placeholder {n}.
            string[] p = message.Split(new string[] { MessageClass.MessageSplitTag }, 9, StringSplitOptions.None);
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
                        result = (string)row["UserPassword"] != password ? LogonResult.InvalidPassword : !(bool)row["Enabled"] ? LogonResult.AccountDisabled : LogonResult.Successed;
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
            Send(client, MessageClass.GetLogonResultMessage(user.UserType, result, "", Serializer.ConvertToString(user)));
            Send(client, MessageClass.GetWebRootMessage(webRoot));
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
