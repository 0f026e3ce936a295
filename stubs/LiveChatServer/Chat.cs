/*
 * Part of the LiveChat server stand-in (see ChatServer.cs): a chat between a visitor and an
 * agent, from the request until its end.
 */
using System;
using System.Collections.Generic;

namespace LiveChat.Server
{
    public class Chat
    {
        public Guid Id = Guid.NewGuid();
        public Visitor Visitor;
        public int CompanyId;
        public int AgentId;
        public string ChatId;
        /// <summary>
        /// Set once the agent accepted the request.
        /// </summary>
        public bool Accepted;
        public DateTime Start = DateTime.Now;
        /// <summary>
        /// The supervisors who sent StartMonitor for the chat.
        /// </summary>
        public List<int> Watchers = new List<int>();
    }
}
