/*
 * Stand-in for the LiveChat server's TCP side, which is not part of this repository: a console
 * program that lets the client log on and chat on this machine. Start it before the client with
 * the port (the client's ASYNCSocketPort setting, 5222 by default) and, optionally, the web root
 * URL to hand out. The users are read from users.txt beside the program. Visitors and notices are
 * typed on its console (see ConsoleCommands).
 */
using System;
using System.IO;
using System.Threading;

namespace LiveChat.Server
{
    class Program
    {
        static void Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("usage: LiveChatServer <port> [web root URL]");
                return;
            }
            ChatServer server = new ChatServer(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "users.txt"), args.Length > 1 ? args[1] : "");
            server.Start(int.Parse(args[0]));
            Console.WriteLine("LiveChat server stand-in listening on 127.0.0.1:{0}", server.Port);
            ConsoleCommands commands = new ConsoleCommands(server);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                commands.Execute(line);
            }
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
