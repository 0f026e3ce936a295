using System.Data;
using System.IO;
using LiveChat.Entities;
using Xunit;

namespace LiveChat.Tests
{
    public class SerializerTests
    {
        [Fact]
        public void DataSetRoundTripsThroughTextAndFile()
        {
            var ds = new DataSet();
            ds.Tables.Add("T").Columns.Add("Id", typeof(int));
            ds.Tables[0].Rows.Add(5);
            string path = Path.GetTempFileName();
            File.WriteAllText(path, Serializer.ConvertToString(ds));
            var back = (DataSet)Serializer.ConvertFileToObject(path, typeof(DataSet));
            Assert.Equal(5, back.Tables["T"].Rows[0]["Id"]);
            File.Delete(path);
        }
    }
}
