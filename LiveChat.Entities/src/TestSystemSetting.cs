/*
 * Serializable record of one company's chat settings, held as public fields. Most fields are
 * nullable, so null is a state distinct from false or zero, and a null field carries no value.
 */
using System;

namespace LiveChat.Entities
{
    /// <summary>
    /// 公司设置主表
    /// </summary>
    [Serializable]
    public class TestSystemSetting
    {

        public int? CompanyId;
        public int? BlacklistTimeout;
        public int? WebStyle;
        public bool? RequireVisitorInfo;
        public int? AutoSendRequest;
        public int? AutoSendRequestTimeSpan;
        public bool? DisplayCompanyTitle;
        public string CompanyTitle;
        public bool? DisplayServiceUserTitle;
        public string ServiceUserTitle;
        public bool? AutoResponsion;
        public string AutoResponsionGreeting;
        public int? MaxConnection;
        public int? QueueLength;
        public string WebLanguage;
        public string WinLanguage;
        /// <summary>
        /// Unlike the rest, these two are plain bools: they start false and cannot be null.
        /// </summary>
        public bool ShowCopyright;
        public bool EnableKnowledgeVerify; //知识库审查
        public string CompanyUrl = null;


        public int? FileSizeLimit;
        public string FilesExtLimit;

        /// <summary>
        /// VisitorInfomation and VisitorFunctions are ints, while ServiceInfomation is a string.
        /// </summary>
        public int? VisitorInfomation;
        public string ServiceInfomation;
        public int? VisitorFunctions;
        public int? ServiceFunctions; //客服端功能限制开关
        public int? PopInterval;
    }

}
