/*
 * Bundles a message string with the Session it belongs to, so the two travel together as one
 * asynchronous work item. Neither is checked for null, and both stay settable after construction.
 */
using System.Web;

namespace LiveChat.Entities
{
    /// <summary>
    /// 异步的消息任务
    /// </summary>
    public class LC_AsyncMessageTask
    {
        private string m_message;
        private Session m_client;
        public LC_AsyncMessageTask(string message, Session client)
        {
            m_message = message;
            m_client = client;
        }

        public string Message
        {
            get { return m_message; }
            set { m_message = value; }
        }

        public Session Client
        {
            get { return m_client; }
            set { m_client = value; }
        }
    }
}
