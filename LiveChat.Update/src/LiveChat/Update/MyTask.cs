/*
 * Wraps a file name that either constructor may set.
 */
namespace LiveChat.Update
{
    public class MyTask
    {
        private string _filename;

        public MyTask()
        {
        }

        public MyTask(string file)
        {
            _filename = file;
        }

        public string FileName
        {
            get { return _filename; }
            set { _filename = value; }
        } 

        /// <summary>
        /// Returns its argument unchanged; FileName is not read.
        /// </summary>
        public string DownLoad(string str)
        {         
            return str;
        }
    }
}
