using System.Collections.Generic;
using TalveRa;
using Xunit;

namespace LiveChat.Tests
{
    public class TalveRaTests
    {
        private class RecordingSmartClient : ISmartClientHandler
        {
            public readonly List<string> Calls = new List<string>();

            public void OnStatusChange(string status) { Calls.Add("status " + status); }
            public void OnNotificationBadgeChange(int unreadMessages) { Calls.Add("badge " + unreadMessages); }
            public void OnNotificationShow(string title, string message, string tag, string afterClick) { Calls.Add(string.Join("|", "show", title, message, tag, afterClick)); }
            public void OnNotificationClose(string[] tags) { Calls.Add("close " + string.Join(",", tags)); }
            public void OnLog(string msg) { Calls.Add("log " + msg); }
            public void OnCopyToClipboard(string text) { Calls.Add("copy " + text); }
            public void OnLoginForm() { Calls.Add("login form"); }
            public void OnAgentLogin(string login, string appUrl) { Calls.Add(string.Join("|", "login", login, appUrl)); }
            public void OnConnectionEvent(string type, string license, string agent, ulong timestamp, string message) { Calls.Add(string.Join("|", "event", type, license, agent, timestamp, message)); }
            public void OnDebug(string msg) { Calls.Add("debug " + msg); }
            public void OnReloadApp() { Calls.Add("reload"); }
        }

        [Fact]
        public void PageCallbacksReachTheShellWithParsedValues()
        {
            var client = new RecordingSmartClient();
            var page = new MainBrowserJSObject(client);

            page.OnNotificationShow_string("{\"title\":\"New chat\",\"body\":\"Hi\",\"tag\":\"c1\",\"afterClick\":{\"scrollActiveWindow\":true,\"targetPage\":\"chats\"}}");
            page.OnNotificationClose_string("[\"c1\",\"c2\"]");
            page.OnAgentLogin_string("{\"login\":\"agent@example.com\",\"appUrl\":\"https://my.chatvendor.example/\"}");
            page.OnConnectionEvent_string("{\"timestamp\":1450000000123,\"type\":\"connectionLost\",\"license\":\"42\",\"agent\":\"a1\",\"message\":\"lost\"}");
            page.OnLoginFormDisplayed();

            Assert.Equal(new[]
            {
                "show|New chat|Hi|c1|{\"scrollActiveWindow\":true,\"targetPage\":\"chats\"}",
                "close c1,c2",
                "login|agent@example.com|https://my.chatvendor.example/",
                "event|connectionLost|42|a1|1450000000123|lost",
                "login form",
            }, client.Calls);
        }

        [Fact]
        public void PopupUrlIsAllowedOnceWhenRemoved()
        {
            PopupUrlList.AddUrl("https://www.dropbox.com/chooser?k=1");

            Assert.True(PopupUrlList.HasUrl("https://www.dropbox.com/chooser?k=1", false));
            Assert.True(PopupUrlList.HasUrl("https://www.dropbox.com/chooser?k=1", true));
            Assert.False(PopupUrlList.HasUrl("https://www.dropbox.com/chooser?k=1", true));
        }
    }
}
