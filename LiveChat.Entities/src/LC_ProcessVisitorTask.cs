/*
 * Carries the inputs for one visitor-processing job: a status flag, an integer company id and a
 * visitor Guid. Values are stored without checks, so a zero id or Guid.Empty passes through
 * unchanged, and every field stays settable.
 */
using System;
using System.Web;

namespace LiveChat.Entities
{
    /// <summary>
    /// 异步的处理Visitor数组的消息多线程
    /// </summary>
    public class LC_ProcessVisitorTask
    {
        private bool m_isOtherStatus;
        private int m_CompanyId;
        private Guid m_VisitorId;

        public LC_ProcessVisitorTask(bool isother, int cid, Guid vid)
        {
            m_isOtherStatus = isother;
            m_CompanyId = cid;
            m_VisitorId = vid;
        }

        public bool IsOtherStatus
        {
            get { return m_isOtherStatus; }
            set { m_isOtherStatus = value; }
        }

        public int CompanyId
        {
            get { return m_CompanyId; }
            set { m_CompanyId = value; }
        }

        public Guid VisitorId
        {
            get { return m_VisitorId; }
            set { m_VisitorId = value; }
        }
    }
}
