/*
 * Receives calls with plain or JSON-string arguments and forwards them to an ISmartClientHandler.
 * Methods ending in _string first deserialize their JSON into small private classes with
 * Newtonsoft.Json and pass on the fields; the others forward their argument unchanged. Every
 * forwarding call is skipped while the handler is null, but deserialization still runs first.
 */
using System;
using Newtonsoft.Json;

namespace TalveRa
{
    internal class MainBrowserJSObject
    {
        /// <summary>
        /// Target of every forwarded call; while null, calls are dropped silently.
        /// </summary>
        ISmartClientHandler SmartClient;

        public MainBrowserJSObject(ISmartClientHandler sc)
        {
            SmartClient = sc;
        }

        /// <summary>
        /// These classes only hold deserialized JSON; keys missing from the input keep the initial
        /// values shown.
        /// </summary>
        private class AfterClick
        {
            public Boolean scrollActiveWindow = false;
            public String targetPage = "";
        }

        private class NotificationShowInfo
        {
            public AfterClick afterClick = null;
            public String title = "";
            public String body = "";
            public String tag = "";
        }

        private class AgentInfo
        {
            public String login = "";
            public String appUrl = "";
        }

        private class ConnectionEvent
        {
            public ulong timestamp = 0;
            public String type = "";
            public String license = "";
            public String agent = "";
            public String message = "";
        }

        public void OnStatusChange(string status)
        {
            if (SmartClient != null)
            {
                SmartClient.OnStatusChange(status);
            }
        }

        public void OnNotificationBadgeChange(int unreadMessages)
        {
            if (SmartClient != null)
            {
                SmartClient.OnNotificationBadgeChange(unreadMessages);
            }
        }

        public void OnNotificationShow_string(string strNotification)
        {
            // notification parameters in json string
            NotificationShowInfo param = JsonConvert.DeserializeObject<NotificationShowInfo>(strNotification);
            // afterClick is turned back into a JSON string so the handler gets it as one opaque
            // value. A missing afterClick serializes to the text "null".
            String afterClick = JsonConvert.SerializeObject(param.afterClick);
            if (SmartClient != null)
            {
                SmartClient.OnNotificationShow(param.title, param.body, param.tag, afterClick);
            }
        }

        public void OnNotificationClose_string(string strTags)
        {
            // Expects a JSON array of tag strings.
            string[] tags = JsonConvert.DeserializeObject<string[]>(strTags);
            if (SmartClient != null)
            {
                SmartClient.OnNotificationClose(tags);
            }
        }

        public void OnLog(string msg)
        {
            if (SmartClient != null)
            {
                SmartClient.OnLog(msg);
            }
        }

        public void OnCopyToClipboard(string text)
        {
            if (SmartClient != null)
            {
                SmartClient.OnCopyToClipboard(text);
            }
        }

        public void OnLoginFormDisplayed()
        {
            if (SmartClient != null)
            {
                SmartClient.OnLoginForm();
            }
        }

        public void OnAgentLogin_string(string strAgentInfo)
        {
            AgentInfo param = JsonConvert.DeserializeObject<AgentInfo>(strAgentInfo);
            if (SmartClient != null)
            {
                SmartClient.OnAgentLogin(param.login, param.appUrl);
            }
        }

        public void OnConnectionEvent_string(string strEvent)
        {
            ConnectionEvent param = JsonConvert.DeserializeObject<ConnectionEvent>(strEvent);
            if (SmartClient != null)
            {
                // The argument order differs from the field order: timestamp is passed fourth,
                // after agent.
                SmartClient.OnConnectionEvent(param.type, param.license, param.agent, param.timestamp, param.message);
            }
        }

        public void OnDebug(string msg)
        {
            if (SmartClient != null)
            {
                SmartClient.OnDebug(msg);
            }
        }
    }
}
