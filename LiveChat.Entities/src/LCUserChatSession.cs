/*
 * Records one chat session: its id, its company, the Organiger id, whether it is a group chat, its
 * participants as one string, and its start and end times. Every property is nullable, so null
 * marks a value not yet known, as distinct from zero or false.
 */
using System;

namespace LiveChat.Entities
{
    [Serializable]
    public class LCUserChatSession
    {
        private Guid? m_SessionId;
        /// <summary>
        /// 记录标识
        /// </summary>
        public Guid? SessionId
        {
            get { return m_SessionId; }
            set { m_SessionId = value; }
        }
        private int? m_CompanyId;
        /// <summary>
        /// 公司Id
        /// </summary>
        public int? CompanyId
        {
            get { return m_CompanyId; }
            set { m_CompanyId = value; }
        }
        private int? m_Organiger;
        /// <summary>
        /// 主发起人Id
        /// </summary>
        public int? Organiger
        {
            get { return m_Organiger; }
            set { m_Organiger = value; }
        }
        /// <summary>
        /// Has three states: true, false, or null when not set.
        /// </summary>
        private bool? m_IsGroupChat;
        /// <summary>
        /// 是否群聊
        /// </summary>
        public bool? IsGroupChat
        {
            get { return m_IsGroupChat; }
            set { m_IsGroupChat = value; }
        }
        /// <summary>
        /// The participants are kept as a single string, and nothing here splits or checks it.
        /// </summary>
        private string m_UserInfo;
        /// <summary>
        /// 参与者Id
        /// </summary>
        public string UserInfo
        {
            get { return m_UserInfo; }
            set { m_UserInfo = value; }
        }
        private DateTime? m_CreateTime;
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime? CreateTime
        {
            get { return m_CreateTime; }
            set { m_CreateTime = value; }
        }

        /// <summary>
        /// Independent of CreateTime; nothing here makes it later than CreateTime.
        /// </summary>
        private DateTime? m_EndTime;
        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime? EndTime
        {
            get { return m_EndTime; }
            set { m_EndTime = value; }
        }
    }
}
