/*
 * Holds one file's name, size and percent as plain values with no checks; the name starts empty
 * and the numbers start at zero.
 */
namespace LiveChat.Update
{
    public class MyFile
    {
        private int m_Percent;
        private long m_FileSize;
        private string m_FileName = "";

        public MyFile()
        {
        }

        #region 属性

        public int Percent
        {
            get { return m_Percent; }
            set { m_Percent = value; }
        }

        public long FileSize
        {
            get { return m_FileSize; }
            set { m_FileSize = value; }
        }

        public string FileName
        {
            get { return m_FileName; }
            set { m_FileName = value; }
        }
       
        #endregion
    }
}
