using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using LiveChat.Entities;
using LiveChat.ToolKit;
using LiveChat.ToolKit.Encrypt;
using Xunit;

namespace LiveChat.Tests
{
    public class ToolKitTests
    {
        [Fact]
        public void ValidatorCollectionFailsWhenOneFieldFails()
        {
            var validators = new ValidatorCollection();
            validators.Add(new RequireValidator("ann"));
            validators.Add(new RegexValidator("abc123", "^[a-z0-9]{6,}$"));
            validators.Add(new CompareValidator("secret", "secret"));
            validators.Validate();
            Assert.True(validators.IsValid);
            validators.Add(new RequireValidator("  "));
            validators.Validate();
            Assert.False(validators.IsValid);
        }

        [Fact]
        public void EncryptedStringDecryptsBack()
        {
            string secret = AymmetricalEncrypt.EncryptString("密码 abc");
            Assert.NotEqual("密码 abc", secret);
            Assert.Equal("密码 abc", AymmetricalEncrypt.DecryptString(secret));
        }

        [Fact]
        public void SpecialSymbolsBecomeAtCodes()
        {
            Assert.Equal("a@1b@@1@9", SpecialSymbolTranslater.Translate("a/b@1|"));
            Assert.Equal("a@1b@@1@9", CommonClass.SpecialSymbolTranslater("a/b@1|"));
        }

        public class Row
        {
            public int Id { get; set; }
            public string Name { get; set; }
        }

        [Fact]
        public void ArrayToDataSetKeepsPropertyTypes()
        {
            var ds = ArrayToDataSet.ObjectArrayToDataSet(new object[] { new Row { Id = 3, Name = "x" } }, null);
            Assert.Equal(typeof(int), ds.Tables["Row"].Columns["Id"].DataType);
            Assert.Equal(typeof(string), ds.Tables["Row"].Columns["Name"].DataType);
            Assert.Equal(3, ds.Tables["Row"].Rows[0]["Id"]);
        }

        [Fact]
        public void ExceptionToolSavesToItsFile()
        {
            File.Delete("exceptions.txt");
            ExceptionTool.Save(new InvalidOperationException("disk full"));
            Assert.Contains("disk full", File.ReadAllText("exceptions.txt"));
        }

        [Fact]
        public void MailPosterSendsThroughSmtp()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Task<string> server = Task.Run(() =>
            {
                var log = new StringBuilder();
                using (TcpClient c = listener.AcceptTcpClient())
                using (var reader = new StreamReader(c.GetStream()))
                using (var writer = new StreamWriter(c.GetStream()) { AutoFlush = true, NewLine = "\r\n" })
                {
                    writer.WriteLine("220 test");
                    string line;
                    bool data = false;
                    while ((line = reader.ReadLine()) != null)
                    {
                        log.AppendLine(line);
                        if (data) { if (line == ".") { data = false; writer.WriteLine("250 queued"); } continue; }
                        if (line.StartsWith("DATA")) { data = true; writer.WriteLine("354 go on"); }
                        else if (line.StartsWith("EHLO")) writer.WriteLine("250-test\r\n250 AUTH LOGIN");
                        else if (line.StartsWith("AUTH")) { writer.WriteLine("334 VXNlcm5hbWU6"); reader.ReadLine(); writer.WriteLine("334 UGFzc3dvcmQ6"); reader.ReadLine(); writer.WriteLine("235 ok"); }
                        else if (line.StartsWith("QUIT")) { writer.WriteLine("221 bye"); break; }
                        else writer.WriteLine("250 ok");
                    }
                }
                return log.ToString();
            });
            var mail = new Mail("127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port, "u", "p", "a@x.test", new[] { "b@x.test" }, "Hello", "Body text");
            new MailPoster().Send(mail);
            string log2 = server.Result;
            listener.Stop();
            Assert.Contains("RCPT TO:<b@x.test>", log2);
            Assert.Contains("Subject: Hello", log2);
            Assert.DoesNotContain("AUTH", log2);
        }
    }
}
