using System.Data;
using System.IO;
using LiveChat.UserControls;
using Xunit;

namespace LiveChat.Tests
{
    public class ServicePanelsTests
    {
        // The general-words panel's job: a new user gets the empty word tables, written with their
        // schema; later edits are written without it; the next start loads the file back.
        [Fact]
        public void GeneralWordsFileIsLoadedBackAfterEdits()
        {
            string path = Path.GetTempFileName();
            DataSet words = new GeneralWordsCO().GetWordData();
            words.WriteXml(path, XmlWriteMode.WriteSchema);

            DataRow dir = words.Tables["GeneralWordDirectory"].NewRow();
            dir[1] = "Greetings";
            words.Tables["GeneralWordDirectory"].Rows.Add(dir);
            DataRow word = words.Tables["GeneralWord"].NewRow();
            word["WordName"] = "Hello, how can I help?";
            word["DirectoryId"] = dir[0];
            words.Tables["GeneralWord"].Rows.Add(word);
            words.AcceptChanges();
            words.WriteXml(path);

            GeneralWordsCO co = new GeneralWordsCO();
            co.GeneralWordFileUrl = path;
            co.LoadWordData();
            DataSet loaded = co.GetWordData();
            File.Delete(path);

            DataRow found = loaded.Tables["GeneralWordDirectory"].Rows.Find(dir[0]);
            Assert.Equal("Greetings", found[1]);
            DataRow[] rows = loaded.Tables["GeneralWord"].Select("DirectoryId='" + dir[0] + "'", "WordId DESC");
            Assert.Equal("Hello, how can I help?", rows[0]["WordName"]);
            // a word added after loading gets a new id
            DataRow next = loaded.Tables["GeneralWord"].NewRow();
            next["WordName"] = "Bye";
            loaded.Tables["GeneralWord"].Rows.Add(next);
            Assert.NotEqual(rows[0]["WordId"], next["WordId"]);
        }
    }
}
