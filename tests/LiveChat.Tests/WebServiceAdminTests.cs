using System;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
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
    public class WebServiceAdminTests : IDisposable
    {
        private string usersFile = Path.GetTempFileName();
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
            server = new WebServer(new Store(usersFile + ".xml", usersFile), webRoot);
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

        [Fact]
        public void PasswordResetByAdministratorsUserId()
        {
            LiveChatWSSoapClient ws = new LiveChatWSSoapClient(Binding(), new EndpointAddress(webRoot.Replace("/livechat/", "/LiveChatCP/") + "LiveChat.asmx"));
            string message;

            Assert.Equal(0, ws.resetLiveChatPassword("10001", 1, "agent", out message));
            Assert.Equal("INACCURACY", message);
            Assert.Equal(1, ws.resetLiveChatPassword("10001", 1, "admin", out message));
            TestCompany company = (TestCompany)Serializer.ConvertToObject(service.LC_GetCompany(Guid.Empty, 10001, 2), typeof(TestCompany));
            Assert.Equal(0, company.ServiceType);
        }
    }
}
