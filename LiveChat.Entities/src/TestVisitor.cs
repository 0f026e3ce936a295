/*
 * Serializable data holders for website visitors: a visitor card with its custom fields, a live
 * visitor record, and page-visit track entries. None of them contain logic; values are set and
 * read by other code. TestVisitor objects are what LCUser stores in VisitorDict_All and returns
 * from FindVisitorById. TestTrack carries a VisitorId of the same type as TestVisitor.VisitorId,
 * the only link between those two classes here.
 */
using System;

namespace LiveChat.Entities
{
    /// <summary>
    /// Marked Serializable with public fields, so runtime serialization stores each field by name;
    /// renaming a field breaks reading data serialized earlier.
    /// </summary>
    [Serializable]
    public class TestVisitorCard
    {
        public bool IsNew;
        public int ChangeType;

        public Guid VisitorCardId;

        public int CompanyId;

        public string VisitorAccount;

        public string VisitorNickName;

        public bool EmailApproved;


        public string VisitorGroupName;


        public int VisitorEmotion;


        public string MemberCode;

        public string CompanyName;

        public string TelephoneNumber;


        public int VisitTimes;


        public DateTime LastVisitDate;


        public string LastVisitIP;

        public DateTime CreateDate;

        /// <summary>
        /// May be null; nothing here creates the array, and each entry carries its own
        /// VisitorCardId.
        /// </summary>
        public TestVisitorCardCustomField[] CustomFields;
    }

    /// <summary>
    /// A name and value pair stored as strings, with its own id and the id of a card.
    /// </summary>
    [Serializable]
    public class TestVisitorCardCustomField
    {
        public Guid VSFieldId;

        public Guid VisitorCardId;

        public string VSFieldName;

        public string VSFieldValue;
    }

       
        /// <summary>
        /// Properties wrap private fields, so runtime serialization stores the rc_ and m_ fields
        /// rather than the property names.
        /// </summary>
        [Serializable]
        public class TestVisitor
        {
            /// <summary>
            /// These rc_ fields are separate from the fields behind VisitorName and IP, so setting
            /// RC_VisitorName or RC_IP does not change those, and the reverse also holds.
            /// </summary>
            int rc_visitorno;
            string rc_visitorname;
            string rc_chatcolor;
            int rc_chatstatus;
            string rc_ip;

            public int RC_VisitorNO
            {
                get
                {
                    return rc_visitorno;
                }
                set
                {
                    rc_visitorno = value;
                }
            }

            public string RC_VisitorName
            {
                get
                {
                    return rc_visitorname;
                }
                set
                {
                    rc_visitorname = value;
                }
            }



            public string RC_ChatColor
            {
                get
                {
                    return rc_chatcolor;
                }
                set
                {
                    rc_chatcolor = value;
                }
            }


            public int RC_ChatStatus
            {
                get
                {
                    return rc_chatstatus;
                }
                set
                {
                    rc_chatstatus = value;
                }
            }

            public string RC_IP
            {
                get
                {
                    return rc_ip;
                }
                set
                {
                    rc_ip = value;
                }
            }

            Guid m_VisitorId;

            public Guid VisitorId
            {
                get { return m_VisitorId; }
                set { m_VisitorId = value; }
            }

            bool m_SaveVisitor;

            public bool SaveVisitor
            {
                get { return m_SaveVisitor; }
                set { m_SaveVisitor = value; }
            }

            string m_VisitorName;

            public string VisitorName
            {
                get { return m_VisitorName; }
                set { m_VisitorName = value; }
            }

            string m_VisitorEmail;

            public string VisitorEmail
            {
                get { return m_VisitorEmail; }
                set { m_VisitorEmail = value; }
            }


            int m_CompanyId;

            public int CompanyId
            {
                get { return m_CompanyId; }
                set { m_CompanyId = value; }
            }

            int m_WebSiteId;

            public int WebSiteId
            {
                get { return m_WebSiteId; }
                set { m_WebSiteId = value; }
            }

            string m_Url;

            public string Url
            {
                get { return m_Url; }
                set { m_Url = value; }
            }

            string m_Title;

            public string Title
            {
                get { return m_Title; }
                set { m_Title = value; }
            }

            string m_Referrer;

            public string Referrer
            {
                get { return m_Referrer; }
                set { m_Referrer = value; }
            }

            string m_IP;

            public string IP
            {
                get { return m_IP; }
                set { m_IP = value; }
            }

            /// <summary>
            /// Location and LocationNew are independent fields; neither is derived from the other.
            /// </summary>
            string m_Location;

            public string Location
            {
                get { return m_Location; }
                set { m_Location = value; }
            }

            string m_Enginer;

            public string Enginer
            {
                get { return m_Enginer; }
                set { m_Enginer = value; }
            }

            string m_Keyword;

            public string Keyword
            {
                get { return m_Keyword; }
                set { m_Keyword = value; }
            }

            /// <summary>
            /// CreateTime and CreateTimeString are stored separately; the string is not computed
            /// from the DateTime.
            /// </summary>
            DateTime m_CreateTime;

            public DateTime CreateTime
            {
                get { return m_CreateTime; }
                set { m_CreateTime = value; }
            }

            string m_CreateTimeString;

            public string CreateTimeString
            {
                get { return m_CreateTimeString; }
                set { m_CreateTimeString = value; }
            }

            DateTime m_LastActivate;

            public DateTime LastActivate
            {
                get { return m_LastActivate; }
                set { m_LastActivate = value; }
            }

            int m_Status;

            public int Status
            {
                get { return m_Status; }
                set { m_Status = value; }
            }

            int m_ServiceUserId;

            public int ServiceUserId
            {
                get { return m_ServiceUserId; }
                set { m_ServiceUserId = value; }
            }

            int m_LogonTimes;

            public int LogonTimes
            {
                get { return m_LogonTimes; }
                set { m_LogonTimes = value; }
            }

            /// <summary>
            /// Separate from SaveVisitor; the two flags are set independently.
            /// </summary>
            bool m_IsSaved;

            public bool IsSaved
            {
                get { return m_IsSaved; }
                set { m_IsSaved = value; }
            }

            string m_Lang;

            public string Lang
            {
                get { return m_Lang; }
                set { m_Lang = value; }
            }

            string m_LocationNew;

            public string LocationNew
            {
                get { return m_LocationNew; }
                set { m_LocationNew = value; }
            }
        }


        /// <summary>
        /// One page view by a visitor: address, title and visit time.
        /// </summary>
        [Serializable]
        public class TestTrack
        {
            Guid m_VisitorId;

            public Guid VisitorId
            {
                get { return m_VisitorId; }
                set { m_VisitorId = value; }
            }

            Guid m_TrackId;


            public Guid TrackId
            {
                get { return m_TrackId; }
                set { m_TrackId = value; }
            }

            string m_Url;


            public string Url
            {
                get { return m_Url; }
                set { m_Url = value; }
            }

            string m_Title;


            public string Title
            {
                get { return m_Title; }
                set { m_Title = value; }
            }

            /// <summary>
            /// Left unset, it holds default(DateTime), which is DateTime.MinValue.
            /// </summary>
            DateTime m_VisitTime;


            public DateTime VisitTime
            {
                get { return m_VisitTime; }
                set { m_VisitTime = value; }
            }
        }
    }
