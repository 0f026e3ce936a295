using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using LiveChat.Entities;
using Xunit;

namespace LiveChat.Tests
{
    public class TcpCliTests
    {
        static string Message(string word)
        {
            return word + MessageClass.MessageSplitTag + "1" + MessageClass.MessageEnd + MessageClass.MessageEndTag;
        }

        [Fact]
        public void SendsAndRaisesWholeMessagesOutOfSplitReads()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var client = new TcpCli();
            var received = new BlockingCollection<string>();
            client.ReceivedDatagram += (s, e) => received.Add(e.Client.Datagram);
            client.Connect("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
            using (Socket server = listener.AcceptSocket())
            {
                Assert.True(SpinWait.SpinUntil(() => client.IsConnected, 5000));
                client.Send(Message("Ping"));
                var text = new StringBuilder();
                var buffer = new byte[8192];
                while (!text.ToString().Contains(MessageClass.MessageEndTag))
                {
                    text.Append(Encoding.Unicode.GetString(buffer, 0, server.Receive(buffer)));
                }
                Assert.StartsWith(Message("Ping"), text.ToString());

                byte[] data = Encoding.Unicode.GetBytes(Message("A") + Message("B") + Message("C"));
                int cut = data.Length - 41;
                server.Send(data.Take(cut).ToArray());
                Thread.Sleep(300);
                server.Send(data.Skip(cut).ToArray());
                string[] words = Enumerable.Range(0, 3).Select(i =>
                {
                    string d;
                    Assert.True(received.TryTake(out d, 5000));
                    return d;
                }).ToArray();
                Assert.Equal(new[] { "A", "B", "C" }.Select(w => w + MessageClass.MessageSplitTag + "1" + MessageClass.MessageEnd), words);
            }
            client.Close();
            listener.Stop();
        }

        [Fact]
        public void ResolverKeepsATagThatStartsTheRest()
        {
            string raw = "a##b";
            Assert.Equal(new[] { "a#", "#" }, new DatagramResolver("#").Resolve(ref raw));
            Assert.Equal("b", raw);
        }
    }
}
