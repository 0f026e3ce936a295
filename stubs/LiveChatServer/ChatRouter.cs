/*
 * Part of the LiveChat server stand-in (see ChatServer.cs): the visitors typed on its console and
 * their chats with the agents. It sends visitors and their requests and lines to the agents,
 * routes what the agents and supervisors send about a chat (accept, chat, end, transfer,
 * blacklist, watch, talk into, break) and prints what reaches a visitor. Every message is built
 * with MessageClass.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using LiveChat.Entities;

namespace LiveChat.Server
{
    public class ChatRouter
    {
        private ChatServer server;
        private ChatRecorder recorder;
        private object sync = new object();
        /// <summary>
        /// The visitors by the name typed on the console.
        /// </summary>
        private Dictionary<string, Visitor> visitors = new Dictionary<string, Visitor>();
        /// <summary>
        /// Pending requests and open chats by chat session id.
        /// </summary>
        private Dictionary<Guid, Chat> chats = new Dictionary<Guid, Chat>();
        private int visitorCount;
        private int chatCount;

        public ChatRouter(ChatServer server, ChatRecorder recorder)
        {
            this.server = server;
            this.recorder = recorder;
        }

        /// <summary>
        /// Routes a word an agent or supervisor sent about a visitor or chat; false for other words.
        /// Index 0 is the word, index n+1 the value of the builder's placeholder {n}.
        /// </summary>
        public bool Handle(TestLiveUser sender, string[] p)
        {
            switch (p[0])
            {
                case "AcceptRequest":
                    AcceptRequest(int.Parse(p[1]), int.Parse(p[2]), new Guid(p[3]));
                    break;
                case "Chat":
                    AgentChat(int.Parse(p[1]), int.Parse(p[2]), new Guid(p[3]), bool.Parse(p[4]), p[5], int.Parse(p[6]), p[7]);
                    break;
                case "InputPrompting":
                    Console.WriteLine("agent {0} is typing", p[2]);
                    break;
                case "EndChat":
                    EndChat(new Guid(p[1]), int.Parse(p[2]), new Guid(p[3]), int.Parse(p[4]));
                    break;
                case "AddToBlackList":
                    Blacklist(int.Parse(p[1]), (UserType)Enum.Parse(typeof(UserType), p[2], true), p[3], int.Parse(p[4]), new Guid(p[5]));
                    break;
                case "AddToBlacklist":
                    Blacklist(int.Parse(p[1]), UserType.MonitorUser, sender == null ? "" : sender.UserId, int.Parse(p[2]), new Guid(p[3]));
                    break;
                case "SendTransfer":
                    SendTransfer(int.Parse(p[1]), int.Parse(p[2]), new Guid(p[3]), int.Parse(p[4]), new Guid(p[5]), new Guid(p[6]), p[7], p[8], int.Parse(p[9]));
                    break;
                case "AcceptTransfer":
                    AcceptTransfer(int.Parse(p[1]), int.Parse(p[2]), new Guid(p[3]), int.Parse(p[4]), new Guid(p[5]), new Guid(p[6]), p[7], int.Parse(p[8]));
                    break;
                case "RejectTransfer":
                    RejectTransfer(int.Parse(p[1]), int.Parse(p[2]), new Guid(p[3]), int.Parse(p[4]), new Guid(p[5]), new Guid(p[6]), bool.Parse(p[7]));
                    break;
                case "SendInvite":
                    Invite(int.Parse(p[2]), new Guid(p[3]), p[4]);
                    break;
                case "GetSpecifiedVisitor":
                    SendVisitor(sender, new Guid(p[2]));
                    break;
                case "StartMonitor":
                    Watch(new Guid(p[3]), int.Parse(p[4]));
                    break;
                case "StopMonitor":
                    StopWatching(new Guid(p[3]), int.Parse(p[2]));
                    break;
                case "MonitorChat":
                    MonitorChat(int.Parse(p[1]), int.Parse(p[2]), new Guid(p[3]), p[5], int.Parse(p[6]), p[7]);
                    break;
                case "BreakChat":
                    BreakChat(int.Parse(p[1]), int.Parse(p[2]), new Guid(p[3]));
                    break;
                default:
                    return false;
            }
            return true;
        }

        #region the visitor's side, typed on the console

        /// <summary>
        /// A visitor opens a page: a new one joins, a known one's data is sent again.
        /// </summary>
        public void Browse(string name, string url)
        {
            int co = server.CompanyId;
            lock (sync)
            {
                Visitor visitor;
                if (!visitors.TryGetValue(name, out visitor))
                {
                    visitor = new Visitor();
                    visitor.Name = name;
                    visitor.Ip = "127.0.0." + (++visitorCount);
                    visitor.Url = url;
                    visitors[name] = visitor;
                    recorder.Visit(co, visitor);
                    // JoinVisitor's parser URL-decodes the name, location and title.
                    server.SendToType(co, UserType.ServiceUser, MessageClass.GetVisitorLogonMessage(co, 1, visitor.Id, Uri.EscapeDataString(name), "", DateTime.Now, url, "", "", "", visitor.Ip, 1, Uri.EscapeDataString(visitor.Location), Uri.EscapeDataString(url)));
                    return;
                }
                visitor.Url = url;
                recorder.Visit(co, visitor);
                server.SendToType(co, UserType.ServiceUser, VisitorData(co, visitor));
                if (visitor.Chat != null && visitor.Chat.Accepted)
                {
                    // VisitorData sets the visitor back to browsing.
                    server.SendToType(co, UserType.ServiceUser, MessageClass.GetVisitorStatusChangeMessage(co, visitor.Id, VisitorStatus.Chating, visitor.Chat.AgentId, false, "", ""));
                }
            }
        }

        /// <summary>
        /// A visitor asks for a chat: the request goes to the agent who invited the visitor, else
        /// to the first Online agent. An unknown visitor browses first; an invited one first
        /// accepts the invitation.
        /// </summary>
        public void Request(string name)
        {
            int co = server.CompanyId;
            bool known;
            lock (sync)
            {
                known = visitors.ContainsKey(name);
            }
            if (!known)
            {
                Browse(name, "");
                // The agent drops a request for a visitor it does not know yet.
                Thread.Sleep(2000);
            }
            Visitor visitor;
            Chat chat = new Chat();
            lock (sync)
            {
                if (!visitors.TryGetValue(name, out visitor))
                {
                    return;
                }
                if (visitor.Blacklisted)
                {
                    Console.WriteLine("{0} is on the blacklist: refused", name);
                    return;
                }
                TestLiveUser agent = visitor.InvitedBy == 0 ? null : server.FindUser(co, visitor.InvitedBy);
                if (agent == null)
                {
                    agent = server.FindUsers(co, UserType.ServiceUser).Find(user => user.Status == UserStastus.Online);
                }
                if (agent == null)
                {
                    Console.WriteLine("no agent online for {0}", name);
                    return;
                }
                chat.Visitor = visitor;
                chat.CompanyId = co;
                chat.AgentId = agent.AutoUserId;
                chat.ChatId = (++chatCount).ToString();
                visitor.Chat = chat;
                chats[chat.Id] = chat;
            }
            if (visitor.InvitedBy == chat.AgentId)
            {
                server.SendTo(co, chat.AgentId, MessageClass.GetVisitorAcceptInviteMessage(co, 1, visitor.Id, chat.AgentId, chat.Id, chat.ChatId, visitor.Lang));
                Thread.Sleep(1500);
            }
            visitor.InvitedBy = 0;
            server.SendTo(co, chat.AgentId, MessageClass.GetVisitorRequestMessage(co, 1, visitor.Id, 0, chat.AgentId, chat.Id, chat.ChatId, visitor.Lang, name, ""));
            Console.WriteLine("{0} asks agent {1} for chat {2}", name, chat.AgentId, chat.ChatId);
        }

        /// <summary>
        /// A visitor writes: the line goes to the chat's agent and its watchers.
        /// </summary>
        public void Say(string name, string text)
        {
            lock (sync)
            {
                Chat chat = visitors.ContainsKey(name) ? visitors[name].Chat : null;
                if (chat == null)
                {
                    Console.WriteLine("{0} has no chat", name);
                    return;
                }
                string message = MessageClass.GetVisitorSendMessage(chat.CompanyId, 1, chat.Visitor.Id, chat.AgentId, chat.Id, DateTime.Now, "black", 12, false, 0, "0" + text);
                server.SendTo(chat.CompanyId, chat.AgentId, message);
                ToWatchers(chat, message);
                if (chat.Accepted)
                {
                    recorder.Line(chat.Id, "v", 0, "0" + text);
                }
            }
        }

        /// <summary>
        /// A visitor rates the chat: "1" very satisfied … "4" unsatisfied, then an optional comment.
        /// </summary>
        public void Rate(string name, string text)
        {
            lock (sync)
            {
                Chat chat = visitors.ContainsKey(name) ? visitors[name].Chat : null;
                string[] p = text.Split(new char[] { ' ' }, 2);
                if (chat == null || !chat.Accepted)
                {
                    Console.WriteLine("{0} has no chat", name);
                    return;
                }
                recorder.Rated(chat.Id, int.Parse(p[0]), p.Length > 1 ? p[1] : "");
            }
        }

        /// <summary>
        /// A visitor leaves a message while no agent chats: it is stored for the agents' offline
        /// messages, and the agents get the number of unreplied ones.
        /// </summary>
        public void LeaveMessage(string name, string text)
        {
            int co = server.CompanyId;
            bool known;
            lock (sync)
            {
                known = visitors.ContainsKey(name);
            }
            if (!known)
            {
                Browse(name, "");
            }
            int count;
            lock (sync)
            {
                count = recorder.OfflineMessage(co, visitors[name], text);
            }
            server.SendToType(co, UserType.ServiceUser, MessageClass.UnreplyOfflineMessageCount(count));
            Console.WriteLine("{0} left a message; {1} unreplied", name, count);
        }

        /// <summary>
        /// A visitor leaves: its request or chat ends, and the agents see it go.
        /// </summary>
        public void Leave(string name)
        {
            int co = server.CompanyId;
            lock (sync)
            {
                Visitor visitor;
                if (!visitors.TryGetValue(name, out visitor))
                {
                    return;
                }
                Chat chat = visitor.Chat;
                if (chat != null)
                {
                    string message = MessageClass.GetVisitorEndChatMessage(chat.Id, co, visitor.Id, chat.AgentId);
                    server.SendTo(co, chat.AgentId, message);
                    server.SendToType(co, UserType.MonitorUser, message);
                    End(chat);
                }
                server.SendToType(co, UserType.ServiceUser, MessageClass.GetVisitorStatusChangeMessage(co, visitor.Id, VisitorStatus.Offline, 0, false, "", ""));
                visitors.Remove(name);
                recorder.Left(visitor);
            }
        }

        #endregion

        #region the agents' and supervisors' side

        /// <summary>
        /// A newly logged-on agent gets the visitors there are.
        /// </summary>
        public void SendVisitors(TestLiveUser agent)
        {
            lock (sync)
            {
                foreach (Visitor visitor in visitors.Values)
                {
                    server.SendTo(agent.CompanyId, agent.AutoUserId, VisitorData(agent.CompanyId, visitor));
                }
            }
        }

        /// <summary>
        /// GetSpecifiedVisitor: the visitor's data, to the user who asked.
        /// </summary>
        private void SendVisitor(TestLiveUser sender, Guid visitorId)
        {
            lock (sync)
            {
                Visitor visitor = Find(visitorId);
                if (sender != null && visitor != null)
                {
                    server.SendTo(sender.CompanyId, sender.AutoUserId, VisitorData(sender.CompanyId, visitor));
                }
            }
        }

        /// <summary>
        /// An agent logged out, dropped or went hidden: its chats end. A supervisor stops watching.
        /// </summary>
        public void UserLeft(TestLiveUser user)
        {
            lock (sync)
            {
                foreach (Chat chat in new List<Chat>(chats.Values))
                {
                    chat.Watchers.Remove(user.AutoUserId);
                    if (user.UserType == UserType.ServiceUser && chat.CompanyId == user.CompanyId && chat.AgentId == user.AutoUserId)
                    {
                        server.SendToType(chat.CompanyId, UserType.MonitorUser, MessageClass.GetServiceEndChatMessage(chat.Id, chat.CompanyId, chat.Visitor.Id, chat.AgentId));
                        server.SendToType(chat.CompanyId, UserType.ServiceUser, MessageClass.GetVisitorStatusChangeMessage(chat.CompanyId, chat.Visitor.Id, VisitorStatus.ViewPage, 0, false, "", ""));
                        Console.WriteLine("to {0}: agent {1} has left the chat", chat.Visitor.Name, user.UserId);
                        End(chat);
                    }
                }
            }
        }

        /// <summary>
        /// AcceptRequest values: company, agent, visitor. The agent takes the visitor's request.
        /// </summary>
        private void AcceptRequest(int co, int agentId, Guid visitorId)
        {
            lock (sync)
            {
                Visitor visitor = Find(visitorId);
                if (visitor == null || visitor.Chat == null)
                {
                    return;
                }
                Chat chat = visitor.Chat;
                chat.AgentId = agentId;
                chat.Accepted = true;
                chat.Start = DateTime.Now;
                server.SendToType(co, UserType.MonitorUser, MessageClass.Monitor_ServiceStartChatMessage(co, agentId, chat.Id, ""));
                server.SendToType(co, UserType.ServiceUser, MessageClass.GetVisitorStatusChangeMessage(co, visitorId, VisitorStatus.Chating, agentId, false, "", ""));
                recorder.Started(chat);
                Console.WriteLine("to {0}: agent {1} accepted chat {2}", visitor.Name, agentId, chat.ChatId);
            }
        }

        /// <summary>
        /// Chat values: company, agent, chat, auto reply, colour, size, a type code and the text.
        /// The line is shown to the visitor and copied to the watchers, never back to the agent.
        /// </summary>
        private void AgentChat(int co, int agentId, Guid chatSessionId, bool isAutoReply, string color, int size, string text)
        {
            lock (sync)
            {
                Chat chat;
                if (!chats.TryGetValue(chatSessionId, out chat))
                {
                    return;
                }
                Console.WriteLine("to {0}: {1}", chat.Visitor.Name, text.Substring(1));
                ToWatchers(chat, MessageClass.GetServiceChatMessage(co, agentId, chatSessionId, isAutoReply, color, size, text));
                recorder.Line(chatSessionId, isAutoReply ? "r" : "s", agentId, text);
            }
        }

        /// <summary>
        /// EndChat values: chat, company, visitor, agent. The agent closed the chat.
        /// </summary>
        private void EndChat(Guid chatSessionId, int co, Guid visitorId, int agentId)
        {
            lock (sync)
            {
                Chat chat;
                if (!chats.TryGetValue(chatSessionId, out chat))
                {
                    return;
                }
                server.SendToType(co, UserType.MonitorUser, MessageClass.GetServiceEndChatMessage(chatSessionId, co, visitorId, agentId));
                server.SendToType(co, UserType.ServiceUser, MessageClass.GetVisitorStatusChangeMessage(co, visitorId, VisitorStatus.ViewPage, 0, false, "", ""));
                Console.WriteLine("to {0}: the agent ended the chat", chat.Visitor.Name);
                End(chat);
            }
        }

        /// <summary>
        /// An agent (AddToBlackList) or supervisor (AddToBlacklist) put the visitor on the
        /// blacklist: the chat ends and later requests are refused.
        /// </summary>
        private void Blacklist(int co, UserType senderType, string logonName, int senderId, Guid visitorId)
        {
            lock (sync)
            {
                Visitor visitor = Find(visitorId);
                if (visitor == null)
                {
                    return;
                }
                Chat chat = visitor.Chat;
                string message = MessageClass.GetOperationLogMessage_AddToBlackList(co, senderType, logonName, senderId, visitorId, chat == null ? Guid.Empty : chat.Id, false);
                if (chat != null || senderType == UserType.ServiceUser)
                {
                    server.SendTo(co, chat != null ? chat.AgentId : senderId, message);
                }
                server.SendToType(co, UserType.MonitorUser, message);
                server.SendToType(co, UserType.ServiceUser, MessageClass.GetVisitorStatusChangeMessage(co, visitorId, VisitorStatus.BlackList, 0, false, "", ""));
                visitor.Blacklisted = true;
                if (chat != null)
                {
                    End(chat);
                }
                Console.WriteLine("to {0}: you are on the blacklist ({1})", visitor.Name, logonName);
            }
        }

        /// <summary>
        /// SendTransfer values: company, agent A, chat, agent B, visitor, new chat, A's name, chat
        /// id, group. Relayed to B; supervisors get their layout with both logon names.
        /// </summary>
        private void SendTransfer(int co, int fromId, Guid chatSessionId, int toId, Guid visitorId, Guid newChatSessionId, string userName, string chatId, int groupId)
        {
            server.SendTo(co, toId, MessageClass.GetServiceUserTransferMessage(co, fromId, chatSessionId, toId, visitorId, newChatSessionId, userName, chatId, groupId));
            server.SendToType(co, UserType.MonitorUser, MessageClass.GetServiceTransferChatMessage(co, fromId, chatSessionId, toId, visitorId, newChatSessionId, LogonName(co, fromId), LogonName(co, toId), groupId));
        }

        /// <summary>
        /// AcceptTransfer values: company, agent B, chat, agent A, visitor, new chat, B's logon
        /// name, group. A is told and its chat ends; B gets the new chat as a request.
        /// </summary>
        private void AcceptTransfer(int co, int toId, Guid chatSessionId, int fromId, Guid visitorId, Guid newChatSessionId, string logonName, int groupId)
        {
            server.SendTo(co, fromId, MessageClass.GetServiceAcceptTransfer(co, toId, chatSessionId, fromId, visitorId, newChatSessionId, logonName, groupId));
            server.SendToType(co, UserType.MonitorUser, MessageClass.GetServiceAcceptTransferChat(co, toId, chatSessionId, fromId, visitorId, newChatSessionId, LogonName(co, fromId), LogonName(co, toId), groupId));
            lock (sync)
            {
                Chat old;
                if (!chats.TryGetValue(chatSessionId, out old))
                {
                    return;
                }
                Chat chat = new Chat();
                chat.Id = newChatSessionId;
                chat.Visitor = old.Visitor;
                chat.CompanyId = co;
                chat.AgentId = toId;
                chat.ChatId = old.ChatId;
                End(old);
                old.Visitor.Chat = chat;
                chats[chat.Id] = chat;
                server.SendTo(co, fromId, MessageClass.GetVisitorEndChatMessage(chatSessionId, co, visitorId, fromId));
                server.SendTo(co, toId, MessageClass.GetVisitorRequestMessage(co, 1, visitorId, groupId, toId, newChatSessionId, chat.ChatId, chat.Visitor.Lang, chat.Visitor.Name, ""));
                Console.WriteLine("to {0}: transferred to agent {1}", chat.Visitor.Name, logonName);
            }
        }

        /// <summary>
        /// RejectTransfer values: company, agent B, chat, agent A, visitor, new chat, timeout.
        /// </summary>
        private void RejectTransfer(int co, int toId, Guid chatSessionId, int fromId, Guid visitorId, Guid newChatSessionId, bool isTimeout)
        {
            server.SendTo(co, fromId, MessageClass.GetServiceRejectTransfer(co, toId, chatSessionId, fromId, visitorId, newChatSessionId, isTimeout));
            server.SendToType(co, UserType.MonitorUser, MessageClass.GetServiceRejectTransferChat(co, toId, chatSessionId, fromId, visitorId, newChatSessionId, LogonName(co, fromId), LogonName(co, toId), isTimeout));
        }

        /// <summary>
        /// SendInvite: shown to the visitor, whose next request goes to that agent.
        /// </summary>
        private void Invite(int agentId, Guid visitorId, string text)
        {
            lock (sync)
            {
                Visitor visitor = Find(visitorId);
                if (visitor != null)
                {
                    visitor.InvitedBy = agentId;
                    Console.WriteLine("to {0}: agent {1} invites you: {2}", visitor.Name, agentId, text);
                }
            }
        }

        /// <summary>
        /// StartMonitor: the supervisor gets the chat's later lines.
        /// </summary>
        private void Watch(Guid chatSessionId, int monitorId)
        {
            lock (sync)
            {
                Chat chat;
                if (chats.TryGetValue(chatSessionId, out chat) && !chat.Watchers.Contains(monitorId))
                {
                    chat.Watchers.Add(monitorId);
                }
            }
        }

        /// <summary>
        /// StopMonitor (the monitor zone's End Monitor): the supervisor gets no more of the chat.
        /// </summary>
        private void StopWatching(Guid chatSessionId, int monitorId)
        {
            lock (sync)
            {
                Chat chat;
                if (chats.TryGetValue(chatSessionId, out chat))
                {
                    chat.Watchers.Remove(monitorId);
                }
            }
        }

        /// <summary>
        /// MonitorChat values: company, supervisor, chat, False, colour, size, text. Goes to the
        /// agent and every watcher, the sender too: its page shows only what comes back.
        /// </summary>
        private void MonitorChat(int co, int monitorId, Guid chatSessionId, string color, int size, string text)
        {
            lock (sync)
            {
                Chat chat;
                if (!chats.TryGetValue(chatSessionId, out chat))
                {
                    return;
                }
                string message = MessageClass.GetMonitorChatMessage(co, monitorId, chatSessionId, color, size, text);
                server.SendTo(co, chat.AgentId, message);
                ToWatchers(chat, message);
                if (!chat.Watchers.Contains(monitorId))
                {
                    server.SendTo(co, monitorId, message);
                }
                recorder.Line(chatSessionId, "m", monitorId, text);
                Console.WriteLine("supervisor {0} in chat {1}: {2}", monitorId, chat.ChatId, text.Substring(1));
            }
        }

        /// <summary>
        /// BreakChat values: company, supervisor, chat. The supervisor ends the chat.
        /// </summary>
        private void BreakChat(int co, int monitorId, Guid chatSessionId)
        {
            lock (sync)
            {
                Chat chat;
                if (!chats.TryGetValue(chatSessionId, out chat))
                {
                    return;
                }
                string message = MessageClass.GetOperationLogMessage_BreakChat(co, UserType.MonitorUser, LogonName(co, monitorId), monitorId, chat.Visitor.Id, chatSessionId, false);
                server.SendTo(co, chat.AgentId, message);
                server.SendToType(co, UserType.MonitorUser, message);
                server.SendToType(co, UserType.ServiceUser, MessageClass.GetVisitorStatusChangeMessage(co, chat.Visitor.Id, VisitorStatus.ViewPage, 0, false, "", ""));
                Console.WriteLine("to {0}: a supervisor ended the chat", chat.Visitor.Name);
                End(chat);
            }
        }

        #endregion

        private Visitor Find(Guid visitorId)
        {
            foreach (Visitor visitor in visitors.Values)
            {
                if (visitor.Id == visitorId)
                {
                    return visitor;
                }
            }
            return null;
        }

        private string VisitorData(int co, Visitor visitor)
        {
            return MessageClass.GetVisitorDataMessage(co, 1, visitor.Id, visitor.Name, "", DateTime.Now, visitor.Url, "", "", "", visitor.Ip, 1, visitor.Chat != null && visitor.Chat.Accepted ? visitor.Chat.AgentId : 0, visitor.Lang, visitor.Location, visitor.Url);
        }

        private string LogonName(int co, int autoUserId)
        {
            TestLiveUser user = server.FindUser(co, autoUserId);
            return user == null ? "" : user.UserId;
        }

        private void ToWatchers(Chat chat, string message)
        {
            foreach (int watcher in chat.Watchers)
            {
                server.SendTo(chat.CompanyId, watcher, message);
            }
        }

        /// <summary>
        /// Forgets a request or chat; an accepted chat's end is recorded.
        /// </summary>
        private void End(Chat chat)
        {
            if (chat.Accepted)
            {
                recorder.Ended(chat);
            }
            chats.Remove(chat.Id);
            if (chat.Visitor.Chat == chat)
            {
                chat.Visitor.Chat = null;
            }
        }
    }
}
