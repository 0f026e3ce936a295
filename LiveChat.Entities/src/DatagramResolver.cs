/*
 * Splits a raw string into messages that each end with a fixed end tag. It returns the complete
 * messages with the tag kept on each and leaves the unfinished tail in the ref argument. The tag
 * is fixed at construction and can be neither null nor empty.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace LiveChat.Entities
{
    /// <summary>
    /// 信息解析器
    /// 用于从接收到的Datagram字符串中解析出信息
    /// </summary>
    [Serializable]
    public class DatagramResolver
    {
        private string endTag;

        /// <summary>
        /// 结束标记符号
        /// </summary>
        private string EndTag
        {
            get { return endTag; }
        }
        /// <summary>
        /// 构造函数，保护型
        /// </summary>
        protected DatagramResolver() { }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="endTag">结束标记符号</param>
        public DatagramResolver(string endTag)
        {
            if (endTag == null)
            {
                throw new System.ArgumentNullException("结束标记不能为null");
            }
            // An empty tag would match at every index.
            if (endTag == "")
            {
                throw new System.ArgumentException("结束标记符号不能为空字符串");
            }
            this.endTag = endTag;
        }
        /// <summary>
        /// 解析Datagram字符串
        /// </summary>
        /// <param name="datagrams">[in,out]原始Datagram字符串，函数执行结束后将保存未完成解析的Datagram字符串</param>
        /// <returns>returns:解析出来的Datagram信息数组</returns>
        public virtual string[] Resolve(ref string rawDatagram)
        {
            try
            {
                ArrayList datagrams = new ArrayList();
                int lastTagIndex = -1;
                #region 根据跟在Datagram后面的终结符号将正确的Datagrams解析出来
                //根据跟在Datagram后面的终结符号将正确的Datagrams解析出来
                //有可能收到的Datagram包含多个正确的Datagram
                //比如收到describe post describe post 或这 describe + post describe post
                //顺序这样，则可解析出describe和post两个Datagram
                while (true)
                {
                    lastTagIndex = rawDatagram.IndexOf(endTag, lastTagIndex + 1);
                    if (lastTagIndex == -1)
                    {
                        break;
                    }
                    // Each message runs from index 0 through the end of the tag, so the tag stays
                    // attached.
                    string datagram = rawDatagram.Substring(0, lastTagIndex + this.endTag.Length);
                    datagrams.Add(datagram);
                    if ((lastTagIndex + endTag.Length) >= rawDatagram.Length)
                    {
                        // When the tag ends the string, nothing is left over and rawDatagram
                        // becomes empty.
                        rawDatagram = "";
                        break;
                    }
                    // Trace with tag X: "abXcdXef" yields "abX" and leaves "cdXef". The next pass
                    // yields "cdX" and leaves "ef", which stays in rawDatagram when no further tag
                    // is found.
                    rawDatagram = rawDatagram.Substring(
                        lastTagIndex + endTag.Length,
                        rawDatagram.Length - datagram.Length);
                    //原数据移除后，重新复位从0开始计数
                    lastTagIndex = -1;
                }
                #endregion
                string[] array = new string[datagrams.Count];
                datagrams.CopyTo(array);
                return array;
            }
            catch
            {
                // Any failure, such as a null rawDatagram, returns an empty array and leaves the
                // argument as it was.
                return new string[]{};
            }
        }
    }
}
