/*
 * Carries one file sent in a chat: the owning company, the visitor, the automatic-dialogue number,
 * an identifying Guid, and the file's name, size and raw bytes. Each property simply reads or
 * writes its private field.
 */
using System;

namespace LiveChat.Entities
{
    /// <summary>
    /// 文件实体
    /// </summary>
    [Serializable]
    public class FileEntity
    {
        /// <summary>
        /// All fields start at their defaults: ids are 0, Guids are empty, the size is 0, and the
        /// name and content are null.
        /// </summary>
        public FileEntity()
        {
        }

        private int m_CompanyId;

        /// <summary>
        /// 公司ID
        /// </summary>
        public int CompanyId
        {
            get { return m_CompanyId; }
            set { m_CompanyId = value; }
        }

        private int m_AutoUserId;

        /// <summary>
        /// 自动对话的编号
        /// </summary>
        public int AutoUserId
        {
            get { return m_AutoUserId; }
            set { m_AutoUserId = value; }
        }

        private Guid m_VisitorId;

        /// <summary>
        /// 访客ID
        /// </summary>
        public Guid VisitorId
        {
            get { return m_VisitorId; }
            set { m_VisitorId = value; }
        }

        private Guid m_FileId;

        /// <summary>
        /// 文件标识Id
        /// </summary>
        public Guid FileId
        {
            get { return m_FileId; }
            set { m_FileId = value; }
        }

        /// <summary>
        /// Stored on its own and never computed from FileContent, so the two values can differ.
        /// </summary>
        private long m_FileSize;

        /// <summary>
        /// 文件大小
        /// </summary>
        public long FileSize
        {
            get { return m_FileSize; }
            set { m_FileSize = value; }
        }

        private string m_FileName;

        /// <summary>
        /// 文件名称
        /// </summary>
        public string FileName
        {
            get { return m_FileName; }
            set { m_FileName = value; }
        }

        /// <summary>
        /// The setter keeps the array reference it is given and the getter returns that same
        /// reference, so edits made through either side show in the other.
        /// </summary>
        private byte[] m_FileContent;

        /// <summary>
        /// 文件内容
        /// </summary>
        public byte[] FileContent
        {
            get { return m_FileContent; }
            set { m_FileContent = value; }
        }
    }
}
