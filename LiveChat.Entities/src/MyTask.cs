/*
 * Holds a file name that either the one-argument constructor or the FileName setter can supply.
 * The parameterless constructor leaves the name null until it is set.
 */
using System.Web;

namespace LiveChat.Entities
{
    public class MyTask
    {
        private string _filename;
        public MyTask()
        {
        }

        public MyTask(string file)
        {
            this._filename = file;
        }
        /// <summary>
        /// File name 文件名
        /// </summary>
        public string FileName
        {
            set
            {
                this._filename = value;
            }
            get
            {
                return this._filename;
            }
        }
        /// <summary>
        /// Download 下载
        /// </summary>
        /// <param name="str">您的上传文件URL地址</param>
        public string DownLoad(string str)
        {
            return str;
        }
    }
}
