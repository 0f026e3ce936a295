/*
 * Extends the session record with the client's own user-info string and two flags that track
 * whether the chat has started and whether it has been marked closed.
 */
using System;

namespace LiveChat.Entities
{
    /// <summary>
    /// 会话记录实体
    /// </summary>
    [Serializable]
    public class LCUserChatSessionClass : LCUserChatSession
    {
        /// <summary>
        /// 客户端userInfo字符串
        /// </summary>
        private string m_CurrentUserInfo;
        /// <summary>
        /// Kept apart from the inherited UserInfo; nothing here keeps the two in step.
        /// </summary>
        public string CurrentUserInfo
        {
            get { return m_CurrentUserInfo; }
            set { m_CurrentUserInfo = value; }
        }

        /// <summary>
        /// 为发起人时，会话被双方确认表示开始正式对话
        /// </summary>
        private bool m_IsChatStart;
        /// <summary>
        /// Unlike the base class's nullable fields, this is a plain bool that starts false.
        /// </summary>
        public bool IsChatStart
        {
            get { return m_IsChatStart; }
            set { m_IsChatStart = value; }
        }

        /// <summary>
        /// 有一方客户端申请关闭会话则标记一次关闭
        /// </summary>
        private bool m_IsChatEnd;
        public bool IsChatEnd
        {
            get { return m_IsChatEnd; }
            set { m_IsChatEnd = value; }
        }
    }
}
