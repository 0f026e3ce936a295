/*
 * Part of the LiveChat server stand-in (see ChatServer.cs): a visitor typed on the stand-in's
 * console, where the real server hears of visitors from the website.
 */
using System;

namespace LiveChat.Server
{
    public class Visitor
    {
        public string Name;
        public Guid Id = Guid.NewGuid();
        public string Ip;
        public string Url;
        public string Lang = "EN";
        public string Location = "China Beijing Beijing";
        /// <summary>
        /// The agent who invited the visitor, 0 when none did.
        /// </summary>
        public int InvitedBy;
        /// <summary>
        /// The visitor's pending request or open chat, null when neither.
        /// </summary>
        public Chat Chat;
        public bool Blacklisted;
    }
}
