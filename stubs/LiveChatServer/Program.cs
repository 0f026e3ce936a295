/*
 * Stand-in for the LiveChat server, which is not part of this repository: a console program that
 * lets the client log on, chat and use the server's two web services on this machine. Start it
 * before the client with the port (the client's ASYNCSocketPort setting, 5222 by default) and,
 * optionally, the web root URL to hand out and serve the web services under (default
 * http://127.0.0.1:8081/livechat/). Its data is kept in store.xml beside the program; at first
 * start its users are read from users.txt beside the program. Visitors and notices are typed on
 * its console (see ConsoleCommands).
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
            string webRoot = args.Length > 1 ? args[1] : "http://127.0.0.1:8081/livechat/";
            Store store = new Store(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "store.xml"), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "users.txt"));
            ChatServer server = new ChatServer(store, webRoot);
            server.Start(int.Parse(args[0]));
            Console.WriteLine("LiveChat server stand-in listening on 127.0.0.1:{0}", server.Port);
            new WebServer(store, webRoot).Start();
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
