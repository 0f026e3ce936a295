/*
 * Appends exception details to one text file per day inside a log folder. The two convenience
 * overloads forward to Log(Exception, string), which does the work. It returns at once when the
 * folder path is null or empty, creates the folder when missing, then writes a timestamped message
 * line, the stack trace, a separator and a blank line.
 */
using System;
using System.Web;
using System.IO;

namespace LiveChat.Entities
{
    /// <summary>
    /// 错误日志记录
    /// </summary>
    public static class UserErrorLog
    {
        /// <summary>
        /// Relative by default, so it resolves against the process's current directory; setting it
        /// to null or empty turns logging off.
        /// </summary>
        public static string LogDirectorPath = "Log";

        /// <summary>
        /// 记录堆栈信息
        /// </summary>
        /// <param name="message">错误信息</param>
        public static void Log(string message, string customMess)
        {
            // This wrapped exception was never thrown, so its StackTrace is null and the logged
            // trace line comes out blank.
            Log(new Exception(message), customMess);
        }

        public static void Log(Exception ex)
        {
            Log(ex, "");
        }

        /// <summary>
        /// 记录堆栈信息
        /// </summary>
        /// <param name="ex">错误信息</param>
        public static void Log(Exception ex, string customMess)
        {
            if (string.IsNullOrEmpty(LogDirectorPath))
            {
                return;
            }
            StreamWriter sw = null;
            try
            {
                if (!Directory.Exists(LogDirectorPath))
                {
                    Directory.CreateDirectory(LogDirectorPath);
                }
                // The name is the day in yyyy-MM-dd form, so every call on the same day appends to
                // the same file.
                var sFilePath = LogDirectorPath + "\\" + DateTime.Now.ToString("yyyy-MM-dd") + ".txt";
                var fileInfo = new FileInfo(sFilePath);

                if (!fileInfo.Exists)
                {
                    sw = fileInfo.CreateText();
                }
                else
                {
                    sw = fileInfo.AppendText();
                }
                // MessageClass delimiter tokens are replaced in both the message and the custom
                // text; the custom text is added in parentheses only when it is non-empty.
                sw.WriteLine("[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")
                    + "]" + ex.Message.Replace(MessageClass.MessageSplitTag, "|").Replace(MessageClass.MessageEnd, "囧")
                    + (!string.IsNullOrEmpty(customMess) ? "(" + customMess.Replace(MessageClass.MessageSplitTag, "|").Replace(MessageClass.MessageEnd, "囧") + ")" : ""));
                sw.WriteLine(ex.StackTrace);
                sw.WriteLine("------------------------------------------------------------");
                sw.WriteLine();
            }
            catch { }
            finally
            {
                // Runs after a failure too; any exception raised in the try, including one from a
                // null ex, is swallowed by the empty catch.
                if (sw != null) { sw.Close(); }
            }
        }
    }
}
