/*
 * Holds a file name, set through the constructor or the FileName property, and DownLoad returns
 * its argument unchanged without touching that file.
 */
namespace LiveChat.UserControls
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

        public string DownLoad(string str)
        {
            return str;
        }



    }
}
