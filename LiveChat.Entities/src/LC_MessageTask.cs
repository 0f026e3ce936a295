/*
 * Wraps a single message string as a task object; the string is stored as given, null included,
 * and can be replaced through Message.
 */
using System.Web;

namespace LiveChat.Entities
{
    /// <summary>
    /// 消息任务
    /// </summary>
    public class LC_MessageTask
    {
        private string m_message;

        public LC_MessageTask(string str)
            : base()
        {
            m_message = str;
        }

        public string Message
        {
            get { return m_message; }
            set { m_message = value; }
        }
    }
}
