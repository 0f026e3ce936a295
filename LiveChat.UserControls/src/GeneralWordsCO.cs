using System.Data;

namespace LiveChat.UserControls
{
    /// <summary>
    /// 客服的常用词 (GeneralWord.Dat): 目录表 GeneralWordDirectory (DirectoryId, DirectoryName)
    /// 与常用词表 GeneralWord (WordId, WordName, DirectoryId; 根目录为 -1)
    /// </summary>
    public class GeneralWordsCO
    {
        private DataSet m_WordData;

        /// <summary>
        /// 常用词文件的路径
        /// </summary>
        public string GeneralWordFileUrl;

        /// <summary>
        /// 从 GeneralWordFileUrl 读取常用词
        /// </summary>
        public void LoadWordData()
        {
            DataSet ds = CreateWordData();
            ds.ReadXml(GeneralWordFileUrl, XmlReadMode.IgnoreSchema);
            ds.AcceptChanges();
            m_WordData = ds;
        }

        /// <summary>
        /// 已读取的常用词; 未读取时为空的常用词表
        /// </summary>
        public DataSet GetWordData()
        {
            if (m_WordData == null)
            {
                m_WordData = CreateWordData();
            }
            return m_WordData;
        }

        private static DataSet CreateWordData()
        {
            DataSet ds = new DataSet("GeneralWords");
            DataTable dir = ds.Tables.Add("GeneralWordDirectory");
            DataColumn dirid = dir.Columns.Add("DirectoryId", typeof(int));
            dirid.AutoIncrement = true;
            dirid.AutoIncrementSeed = 1;
            dir.Columns.Add("DirectoryName", typeof(string));
            dir.PrimaryKey = new DataColumn[] { dirid };

            DataTable word = ds.Tables.Add("GeneralWord");
            DataColumn wordid = word.Columns.Add("WordId", typeof(int));
            wordid.AutoIncrement = true;
            wordid.AutoIncrementSeed = 1;
            word.Columns.Add("WordName", typeof(string));
            word.Columns.Add("DirectoryId", typeof(int)).DefaultValue = -1;
            word.PrimaryKey = new DataColumn[] { wordid };
            return ds;
        }
    }
}
