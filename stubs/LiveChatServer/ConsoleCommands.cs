/*
 * Part of the LiveChat server stand-in (see ChatServer.cs): the commands typed on its console,
 * which play the visitors (the real server hears of them from the website) and push notices to
 * the clients.
 */
using System;
using LiveChat.Entities;

namespace LiveChat.Server
{
    public class ConsoleCommands
    {
        private ChatServer server;

        public ConsoleCommands(ChatServer server)
        {
            this.server = server;
        }

        /// <summary>
        /// Runs one command line:
        /// browse name url, visitor name, say name text, rate name 1-4 [comment], leave name, message
        /// name text, update [url], knowledge.
        /// </summary>
        public void Execute(string line)
        {
            string[] p = line.Trim().Split(new char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            string name = p.Length > 1 ? p[1] : null;
            string rest = p.Length > 2 ? p[2] : "";
            switch (p.Length == 0 ? "" : p[0])
            {
                case "update":
                    server.SendToAll(MessageClass.GetUpdateMessage(name ?? ""));
                    return;
                case "knowledge":
                    server.SendToType(server.CompanyId, UserType.ServiceUser, MessageClass.GetKnowledgeUpdateMessage(DateTime.Now));
                    return;
            }
            if (name == null)
            {
                Console.WriteLine("commands: browse <name> <url>, visitor <name>, say <name> <text>, rate <name> <1-4> [comment], leave <name>, message <name> <text>, update [url], knowledge");
                return;
            }
            switch (p[0])
            {
                case "browse":
                    server.Router.Browse(name, rest);
                    break;
                case "visitor":
                    server.Router.Request(name);
                    break;
                case "say":
                    server.Router.Say(name, rest);
                    break;
                case "rate":
                    server.Router.Rate(name, rest);
                    break;
                case "leave":
                    server.Router.Leave(name);
                    break;
                case "message":
                    server.Router.LeaveMessage(name, rest);
                    break;
            }
        }
    }
}
