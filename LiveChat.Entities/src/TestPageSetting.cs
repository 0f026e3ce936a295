/*
 * Serializable record of one company's page layout. It holds images as byte arrays, the request
 * picture's position and size, and texts and flags for the chat, group-selection and
 * offline-message windows. Every field starts null. Most setters assign only when the new value
 * differs, so after a set the stored value always equals the one given. The != test compares
 * references for arrays, contents for strings and lifted values for nullables.
 */
using System;


namespace LiveChat.Entities
{
    [Serializable]
    public class TestPageSetting
    {
        private Nullable<int> m_companyid = null;

        private byte[] m_LinkIcon = null;

        private byte[] m_RequestPicture = null;

        private byte[] m_ChatPicture = null;

        private byte[] m_ProcessPicture = null;

        private Nullable<int> m_RequestPictureTop = null;

        private Nullable<int> m_RequestPictureLeft = null;

        private Nullable<int> m_RequestPictureWidth = null;

        private Nullable<int> m_RequestPictureHeight = null;

        private string m_RequestText = null;

        private Nullable<bool> m_EnableProcess = null;

        private string m_VisitorNameType = null;

        private Nullable<bool> m_RequireVisitorInfo = null;

        private Nullable<bool> m_IsUpdated = null;
        //分组访客选择页面[Y]是否重复显示 [N]不重复
        private string m_ShowGroupType = null;
        /// <summary>
        /// This public field also backs SelectionShowType, so a write through either one changes
        /// the same value.
        /// </summary>
        public string m_SelectionShowType = null;

        //分组访客选择页面 对话窗口输入要求
        private string m_ProcessRequiredInput = null;
        //分组访客选择页面 访客姓名名称
        private string m_ProcessExpName = null;
        //分组访客选择页面 访客姓名名称
        private string m_ProcessExpName2 = null;
        //下线留言窗口 对话窗口输入要求
        private string m_RequiredOMExp = null;
        //下线留言窗口 访客姓名名称
        private string m_OMExpName = null;
        //下线留言窗口 访客姓名名称
        private string m_OMExpName2 = null;

        /// <summary>
        /// Leaves every field null; callers set only what they need.
        /// </summary>
        public TestPageSetting()
        {
        }

        public Nullable<int> CompanyId
        {
            get
            {
                return this.m_companyid;
            }
            set
            {
                // CompanyId has no inequality test and assigns directly.
                this.m_companyid = value;
            }
        }




        public byte[] LinkIcon
        {
            get
            {
                return this.m_LinkIcon;
            }
            set
            {
                // Arrays compare by reference, so a new array with the same bytes still replaces
                // the old one. The array is stored, not copied, and the getter returns that same
                // array, so later changes to its bytes show through.
                if ((this.m_LinkIcon != value))
                {
                    this.m_LinkIcon = value;
                }
            }
        }

        public byte[] RequestPicture
        {
            get
            {
                return this.m_RequestPicture;
            }
            set
            {
                // Uses the same reference test as LinkIcon; null differs from any stored array, so
                // assigning null clears the picture.
                if ((this.m_RequestPicture != value))
                {
                    this.m_RequestPicture = value;
                }
            }
        }

        public byte[] ChatPicture
        {
            get
            {
                return this.m_ChatPicture;
            }
            set
            {
                // Stored by reference, so if a caller edits the array afterwards, this record's
                // picture changes too.
                if ((this.m_ChatPicture != value))
                {
                    this.m_ChatPicture = value;
                }
            }
        }

        public byte[] ProcessPicture
        {
            get
            {
                return this.m_ProcessPicture;
            }
            set
            {
                // A null value compared with a stored array counts as different, so setting null
                // replaces the picture.
                if ((this.m_ProcessPicture != value))
                {
                    this.m_ProcessPicture = value;
                }
            }
        }

        public Nullable<int> RequestPictureTop
        {
            get
            {
                return this.m_RequestPictureTop;
            }
            set
            {
                // The comparison is lifted: null != null is false and 5 != null is true, so
                // setting null clears a stored number and setting null again does nothing.
                if ((this.m_RequestPictureTop != value))
                {
                    this.m_RequestPictureTop = value;
                    
                }
            }
        }

        public Nullable<int> RequestPictureLeft
        {
            get
            {
                return this.m_RequestPictureLeft;
            }
            set
            {
                // Same lifted test as RequestPictureTop; any int, including a negative one, is
                // stored as given.
                if ((this.m_RequestPictureLeft != value))
                {
                    this.m_RequestPictureLeft = value;
                }
            }
        }

        public Nullable<int> RequestPictureWidth
        {
            get
            {
                return this.m_RequestPictureWidth;
            }
            set
            {
                // Width and height, like top and left, are independent nullable values with no
                // range check, so a zero or negative size is kept.
                if ((this.m_RequestPictureWidth != value))
                {
                    this.m_RequestPictureWidth = value;
                }
            }
        }

        public Nullable<int> RequestPictureHeight
        {
            get
            {
                return this.m_RequestPictureHeight;
            }
            set
            {
                if ((this.m_RequestPictureHeight != value))
                {
                   this.m_RequestPictureHeight = value;
               
                }
            }
        }

        public string RequestText
        {
            get
            {
                return this.m_RequestText;
            }
            set
            {
                // String != compares contents, so an equal but separate string leaves the old
                // instance in place.
                if ((this.m_RequestText != value))
                {
                    this.m_RequestText = value;
                }
            }
        }

        public Nullable<bool> EnableProcess
        {
            get
            {
                return this.m_EnableProcess;
            }
            set
            {
                // Holds three states: true, false, or null for unset. The test treats null and
                // false as different values.
                if ((this.m_EnableProcess != value))
                {
                   this.m_EnableProcess = value;
                }
            }
        }

        public string VisitorNameType
        {
            get
            {
                return this.m_VisitorNameType;
            }
            set
            {
                // Stored as given; no set of allowed values is enforced here.
                if ((this.m_VisitorNameType != value))
                {
                    this.m_VisitorNameType = value;
                }
            }
        }

        public Nullable<bool> RequireVisitorInfo
        {
            get
            {
                return this.m_RequireVisitorInfo;
            }
            set
            {
                // Independent of any other flag in this record; null, true and false are each kept
                // as given.
                if ((this.m_RequireVisitorInfo != value))
                {
                    this.m_RequireVisitorInfo = value;
                }
            }
        }

        public Nullable<bool> IsUpdated
        {
            get
            {
                return this.m_IsUpdated;
            }
            set
            {
                // IsUpdated changes only through this setter. Nothing in this class sets it when
                // other properties change.
                if ((this.m_IsUpdated != value))
                {
                    this.m_IsUpdated = value;
                }
            }
        }

        public string ShowGroupType
        {
            get
            {
                return this.m_ShowGroupType;
            }
            set
            {
                if ((this.m_ShowGroupType != value))
                {
                    // Stored as given, with no check that the value is Y or N.
                    this.m_ShowGroupType = value;
                   
                }
            }
        }

        public string SelectionShowType
        {
            get
            {
                return this.m_SelectionShowType;
            }
            set
            {
                if ((this.m_SelectionShowType != value))
                {
                    // Writes the same field that is also public as m_SelectionShowType.
                    this.m_SelectionShowType = value;

                }
            }
        }

        public string ProcessRequired
        {
            get
            {
                return this.m_ProcessRequiredInput;
            }
            set
            {
                // ProcessRequired reads and writes m_ProcessRequiredInput; the property name drops
                // the Input suffix.
                if ((this.m_ProcessRequiredInput != value))
                {
                    this.m_ProcessRequiredInput = value;
                }
            }
        }
        public string ProcessExpName
        {
            get
            {
                return this.m_ProcessExpName;
            }
            set
            {
                if ((this.m_ProcessExpName != value))
                {
                    this.m_ProcessExpName = value;
                }
            }
        }
        public string ProcessExpName2
        {
            get
            {
                return this.m_ProcessExpName2;
            }
            set
            {
                // ProcessExpName and ProcessExpName2 are separate fields, so setting one leaves
                // the other unchanged.
                if ((this.m_ProcessExpName2!= value))
                {
                    this.m_ProcessExpName2 = value;
                }
            }
        }


        public string RequiredOMExp
        {
            get
            {
                return this.m_RequiredOMExp;
            }
            set
            {
                // The offline-message fields mirror the group-selection ones: one required-input
                // text and two name texts, each stored on its own.
                if ((this.m_RequiredOMExp != value))
                {
                    this.m_RequiredOMExp = value;
                }
            }
        }

        public string OMExpName
        {
            get
            {
                return this.m_OMExpName;
            }
            set
            {
                if ((this.m_OMExpName != value))
                {

                    this.m_OMExpName = value;
                }
            }
        }
        public string OMExpName2
        {
            get
            {
                return this.m_OMExpName2;
            }
            set
            {
                if ((this.m_OMExpName2 != value))
                {
                    // Like OMExpName, this keeps the old instance when the new string has equal
                    // contents.
                    this.m_OMExpName2 = value;
                }
            }
        }
    }

}
