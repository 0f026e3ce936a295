/*
 * Appends error records to text files under LogDirectorPath and creates the folders and files it
 * needs. Both Log overloads end in the Exception overload. That overload picks a daily file, or an
 * hourly file inside a daily folder when CreateDayPath is set. It writes a timestamped header, the
 * stack trace and a separator line. Any failure while writing is swallowed, so a call to Log never
 * throws.
 */
using System;
using System.Web;
using System.Data.SqlClient;
using System.IO;

namespace LiveChat.Entities
{
   public static class ErrorLoger
    {
        /// <summary>
        /// 错误日志开启标识
        /// </summary>
        public static bool EnableStepLog = false;

        /// <summary>
        /// 是否建立日志目录
        /// </summary>
       public static bool CreateDayPath = false;
       /// <summary>
        /// 错误日志存储目录
        /// </summary>
       public static string LogDirectorPath = @"Log";

       /// <summary>
       /// 消息错误日志
       /// </summary>
       /// <param name="message"></param>
        public static void Log(string message,string customMess)
        {
            // A new Exception that was never thrown has a null StackTrace, so records written this
            // way get an empty line where the trace would be.
            LiveChat.Entities.ErrorLoger.Log(new Exception(message),customMess);
        }


        /// <summary>
        /// 加入错误日志事件
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="customMess"></param>
        public static void Log(Exception ex, string customMess)
        {
            // A null or empty LogDirectorPath turns logging off completely.
            if (string.IsNullOrEmpty(LogDirectorPath))
            {
                return;
            }
            StreamWriter sw = null;
            try
            {
                // A relative path such as the default Log is resolved against the process's
                // current directory.
                if (!Directory.Exists(LogDirectorPath))
                {
                    Directory.CreateDirectory(LogDirectorPath);
                }
                DateTime now = System.DateTime.Now;
                if (CreateDayPath)
                {
                    if (!Directory.Exists(LogDirectorPath + @"\" + now.ToString("yyyyMMdd")))
                    {
                        Directory.CreateDirectory(LogDirectorPath + @"\" + now.ToString("yyyyMMdd"));
                    }
                }

                string FilePath = LogDirectorPath + @"\" + now.ToString("yyyy-MM-dd") + ".txt";
                if (CreateDayPath)
                {
                    // With CreateDayPath set, the file sits in a yyyyMMdd folder and is named
                    // yyyyMMdd_HH, so each hour gets its own file. Without it there is one
                    // yyyy-MM-dd file per day.
                    FilePath = LogDirectorPath + @"\" + now.ToString("yyyyMMdd") + @"\" + now.ToString("yyyyMMdd_HH") + ".txt";
                }
                FileInfo objFile = new FileInfo(FilePath);
                if (!objFile.Exists)
                {
                    sw = objFile.CreateText();
                }
                else//如果不为空则在最后添加内容
                {
                    sw = objFile.AppendText();
                }
                //开始写入 

                sw.WriteLine("[" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "]" + ex.Message.Replace(MessageClass.MessageSplitTag, "|").Replace(MessageClass.MessageEnd, "囧") + ((customMess.Length > 0) ? "(" + customMess.Replace(MessageClass.MessageSplitTag, "|").Replace(MessageClass.MessageEnd, "囧") + ")" : ""));
                // The header written just before this line replaces MessageClass.MessageSplitTag
                // with "|" and MessageClass.MessageEnd with "囧" in both texts, so a record never
                // holds either marker. customMess is added in parentheses only when it is
                // non-empty.
                sw.WriteLine(ex.StackTrace);
                sw.WriteLine("------------------------------------------------------------");
                sw.WriteLine();

            }
            catch
            {

            }
            finally
            {
                // Closing flushes the writer and releases the file, even after a failed write.
                if (sw != null)
                {
                    sw.Close();
                }
            }
            return;
        }




    }
}
