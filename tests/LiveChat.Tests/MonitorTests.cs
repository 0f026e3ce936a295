using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using LiveChat.Entities;
using LiveChat.UserControls;
using Xunit;

namespace LiveChat.Tests
{
    public class MonitorTests
    {
        [Fact]
        public void RobotMessageMarkupBecomesPlainText()
        {
            string html = "<div>1、<a href=\"#\" style='color:blue' onclick=\"f('1')\">Title</a><br/>2、&lt;b&gt; &amp; x</div>";
            Assert.Equal("1、Title\n2、<b> & x\n", HtmlFromXamlConverter.ConvertXamlToString(html));
            Assert.Equal("x\ny\nz", HtmlFromXamlConverter.ConvertXamlToString("<span><p>x</p><p>y</p>z</span>"));
        }

        [Fact]
        public void ChatMessageQuotesChangeOnlyInsideTags()
        {
            Assert.Equal("<img src='/Faces/1.png' alt='x'/>say \"hi\" <b>x</b>",
                MessageConverter.TransferMessageForRTB("<img src=\"/Faces/1.png\" alt=\"x\"/>say \"hi\" <b>x</b>"));
        }

        [Fact]
        public void LocationDataFilesNameProvincesCitiesAndCountries()
        {
            string dir = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "LiveChat.Client")))
            {
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            }
            string config = Path.Combine(dir, "LiveChat.Client", "config");
            Dictionary<string, string[]> china, world;
            using (Stream stream = File.OpenRead(Path.Combine(config, "China.dat")))
            {
                china = (Dictionary<string, string[]>)new BinaryFormatter().Deserialize(stream);
            }
            using (Stream stream = File.OpenRead(Path.Combine(config, "World.dat")))
            {
                world = (Dictionary<string, string[]>)new BinaryFormatter().Deserialize(stream);
            }
            string guangdong = china.Keys.Single(k => k.Split('|').Contains("Guangdong"));
            Assert.Equal("广东", CommonClass.GetLanguageStringForSimple(guangdong, MessageClass.LanguageTypeForZH_CN));
            Assert.Contains(china[guangdong], c => CommonClass.GetLanguageStringForSimple(c, MessageClass.LanguageTypeForEN) == "Shenzhen");
            Assert.Contains(world.Keys, k => k.Split('|').Contains("Japan"));
        }
    }
}
