using System;
using System.IO;
using System.Threading;
using LiveChat.Entities;
using LiveChat.Server;
using Xunit;

namespace LiveChat.Tests
{
    /// <summary>
    /// The logon job as LCLogonMainGrid runs it (LCUser fields, then LCUser.Connect and, once
    /// connected, LCUser.Logon), against the server stand-in on a free loopback port. LCUser and
    /// UserMessageProcessor are global state, so these tests run one at a time and disconnect after.
    /// </summary>
    [Collection("LCUser")]
    public class LiveChatServerTests : IDisposable
    {
        private const int Timeout = 10000;
        private string usersFile = Path.GetTempFileName();
        private ChatServer server;

        public LiveChatServerTests()
        {
            File.WriteAllLines(usersFile, new[] { "10001,agent,secret,ServiceUser", "10001,boss,secret2,MonitorUser" });
            server = new ChatServer(new Store(usersFile + ".xml", usersFile), "http://127.0.0.1/livechat");
            server.Start(0);
        }

        public void Dispose()
        {
            LCUser.Disconnect();
            server.Stop();
            File.Delete(usersFile);
            File.Delete(usersFile + ".xml");
        }

        private LogonEventArgs LogOn(string userId, string password)
        {
            LogonEventArgs result = null;
            ManualResetEventSlim done = new ManualResetEventSlim();
            LCUser.Init();
            LCUser.ServerIP = "127.0.0.1";
            LCUser.ServerPort = server.Port;
            LCUser.CompanyId = 10001;
            LCUser.UserId = userId;
            LCUser.Password = password;
            LCUser.Disconnect();
            UserMessageProcessor.ClearEvents();
            UserMessageProcessor.OnLogon += (s, e) => { result = e; done.Set(); };
            UserMessageProcessor.OnConnectedServer += (s, e) => LCUser.Logon();
            LCUser.Status = UserStastus.Online;
            LCUser.Connect();
            Assert.True(done.Wait(Timeout), "no logon reply");
            return result;
        }

        [Fact]
        public void KnownUserAndPasswordLogOnWithTheUsersType()
        {
            LogonEventArgs e = LogOn("boss", "secret2");

            Assert.Equal(LogonResult.Successed, e.LogonResult);
            Assert.Equal(UserType.MonitorUser, e.UserType);
            Assert.Equal("boss", LCUser.User.UserId);
            Assert.Equal(2, LCUser.AutoUserId);
        }

        [Fact]
        public void WrongPasswordIsRefused()
        {
            LogonEventArgs e = LogOn("agent", "secret2");

            Assert.Equal(LogonResult.InvalidPassword, e.LogonResult);
            Assert.Equal(UserType.UNKNOW, e.UserType);
        }

        [Fact]
        public void UserChatReachesTheUserItNames()
        {
            Assert.Equal(LogonResult.Successed, LogOn("agent", "secret").LogonResult);
            // What the main window sets once it is up; until then chat messages wait.
            LCUser.IsMainFormReady = true;
            LCUser.IsMainFormOpened = true;
            UserMessageEventArgs received = null;
            ManualResetEventSlim done = new ManualResetEventSlim();
            UserMessageProcessor.OnUserMessage += (s, e) => { received = e; done.Set(); };

            // LCUser holds one connection per process, so the other user talks through its own TcpCli.
            Guid chatId = Guid.NewGuid();
            TcpCli other = new TcpCli();
            other.ConnectedServer += (s, e) =>
            {
                other.Send(MessageClass.GetLogonMessage(10001, "boss", "secret2", false, "1.0"));
                other.Send(MessageClass.GetUserChatMessage(10001, 2, chatId, false, "boss", false, LCUser.AutoUserId, "hello agent"));
            };
            other.Connect("127.0.0.1", server.Port);
            try
            {
                Assert.True(done.Wait(Timeout), "no chat message");
                Assert.Equal("hello agent", received.Message);
                Assert.Equal(2, received.AutoUserId);
                Assert.Equal(chatId, received.ChatSessionId);
                Assert.Equal(1, received.TargetAutoUserId);
            }
            finally
            {
                other.Close();
            }
        }
    }
}
