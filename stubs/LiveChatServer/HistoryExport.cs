/*
 * Part of the LiveChat server stand-in (see ChatServer.cs): the supervisor's export of recorded
 * chats. GetChatHistoryToDownload gets the URL of a DataSet XML file (tables List and ChatLogs),
 * served over HTTP under the web root's ChatHistory/ from the first export on; the agent's knowledge
 * download is served there too.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Net;
using System.Text;
using System.Threading;
using LiveChat.Entities;

namespace LiveChat.Server
{
    public class HistoryExport
    {
        private Store store;
        private string prefix;
        private HttpListener listener;
        /// <summary>
        /// The exported files by name.
        /// </summary>
        private Dictionary<string, string> files = new Dictionary<string, string>();

        public HistoryExport(Store store, string webRoot)
        {
            this.store = store;
            prefix = webRoot.TrimEnd('/') + "/ChatHistory/";
        }

        /// <summary>
        /// The URL of the company's chats begun from start to the end of end's day that match the search:
        /// column group or user (a list of ids), username, userid (the agent), visitorname,
        /// visitorip, email or chatid, equal to value when precise, else holding it; "" for all.
        /// </summary>
        public string Export(int companyId, string column, string value, DateTime start, DateTime end, bool isPrecise)
        {
            DataSet export = new DataSet("ChatHistory");
            DataTable list = export.Tables.Add("List");
            foreach (string name in new string[] { "SessionId", "ChatId", "IP", "VisitorName", "VisitorEmail", "UserId", "UserName", "GroupId", "CreateTime", "EndTime" })
            {
                list.Columns.Add(name);
            }
            DataTable logs = export.Tables.Add("ChatLogs");
            foreach (string name in new string[] { "SessionId", "Sender", "Content", "SendTime" })
            {
                logs.Columns.Add(name);
            }
            List<string> ids = new List<string>(value.Split(','));
            lock (store.Lock)
            {
                foreach (DataRow chat in store.Data.Tables["Chats"].Select("CompanyId=" + companyId, "CreateTime"))
                {
                    DataRow agent = store.Data.Tables["Users"].Rows.Find(chat["AutoUserId"]);
                    string userId = agent == null ? "" : (string)agent["UserId"];
                    string userName = agent == null ? "" : (string)agent["UserName"];
                    DateTime created = (DateTime)chat["CreateTime"];
                    if (created < start || created.Date > end || !Matches(column, value, isPrecise, ids, chat, userId, userName))
                    {
                        continue;
                    }
                    list.Rows.Add(chat["ChatSessionId"], chat["ChatId"], chat["VisitorIP"], chat["VisitorName"], chat["VisitorEmail"], userId, userName, chat["GroupId"], chat["CreateTime"], chat["EndTime"]);
                    foreach (DataRow log in store.Data.Tables["ChatMessages"].Select("ChatSessionId='" + chat["ChatSessionId"] + "'", "LogId"))
                    {
                        logs.Rows.Add(log["ChatSessionId"], log["Sender"], log["Content"], log["SendTime"]);
                    }
                }
            }
            return Publish(Serializer.ConvertToString(export));
        }

        /// <summary>
        /// The URL under which the text is served from now on (also the agent's knowledge file).
        /// </summary>
        public string Publish(string text)
        {
            string file = Guid.NewGuid() + ".xml";
            lock (files)
            {
                files[file] = text;
                if (listener == null)
                {
                    listener = new HttpListener();
                    listener.Prefixes.Add(prefix);
                    listener.Start();
                    new Thread(Serve) { IsBackground = true }.Start();
                }
            }
            return prefix + file;
        }

        private static bool Matches(string column, string value, bool isPrecise, List<string> ids, DataRow chat, string userId, string userName)
        {
            string text;
            switch (column)
            {
                case "group":
                    return ids.Contains(chat["GroupId"].ToString());
                case "user":
                    return ids.Contains(chat["AutoUserId"].ToString());
                case "username":
                    text = userName;
                    break;
                case "userid":
                    text = userId;
                    break;
                case "visitorname":
                    text = chat["VisitorName"].ToString();
                    break;
                case "visitorip":
                    text = chat["VisitorIP"].ToString();
                    break;
                case "email":
                    text = chat["VisitorEmail"].ToString();
                    break;
                case "chatid":
                    text = chat["ChatId"].ToString();
                    break;
                default:
                    return true;
            }
            return isPrecise ? text == value : text.Contains(value);
        }

        /// <summary>
        /// Answers each GET under ChatHistory/ with the file of that name, or 404.
        /// </summary>
        private void Serve()
        {
            try
            {
                while (true)
                {
                    HttpListenerContext context = listener.GetContext();
                    string text;
                    lock (files)
                    {
                        files.TryGetValue(context.Request.Url.Segments[context.Request.Url.Segments.Length - 1], out text);
                    }
                    if (text == null)
                    {
                        context.Response.StatusCode = 404;
                    }
                    else
                    {
                        byte[] data = Encoding.UTF8.GetBytes(text);
                        context.Response.ContentType = "text/xml; charset=utf-8";
                        context.Response.ContentLength64 = data.Length;
                        context.Response.OutputStream.Write(data, 0, data.Length);
                    }
                    context.Response.Close();
                }
            }
            catch (HttpListenerException)
            {
                // Stop ends the loop.
            }
            catch (ObjectDisposedException)
            {
            }
        }

        public void Stop()
        {
            lock (files)
            {
                if (listener != null)
                {
                    listener.Close();
                }
            }
        }
    }
}
