/*
 * Marks one company's visitor for clean-up, recording the stage to run and a retry count.
 */
using System;

namespace LiveChat.Entities
{
    [Serializable]
    public class ClearVisitorList
    {
        /// <summary>
        /// 经销商ID
        /// </summary>
        public int CompanyId;

        /// <summary>
        /// VisitorId
        /// </summary>
        public Guid VisitorId;

        /// <summary>
        /// 执行阶段
        /// 0：执行访客沉淀，1：执行访客清理（包含访客沉淀和访客记录清理）
        /// </summary>
        public int Step;

        /// <summary>
        /// 未发现客户登录次数
        /// </summary>
        public int TryTimes;

        /// <summary>
        /// Sets only the two keys. Step and TryTimes stay 0, so a new entry starts at stage 0 with
        /// no tries counted.
        /// </summary>
        public ClearVisitorList(int companyid, Guid visitorid)
        {
            this.CompanyId = companyid;
            this.VisitorId = visitorid;
        }
    }
}
