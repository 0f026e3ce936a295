using System;

namespace LiveChat.Entities
{
    public class VisitorChangeStatusEventArgs : EventArgs
    {
        public Guid VisitorId;
        public int VisitorStatus;
        public int ServiceId;
        public bool ResetInfo;
        public string VisitorName;
        public string VisitorEmail;
        public string Lang;

        public VisitorChangeStatusEventArgs(Guid visitorId, int visitorStatus, int serviceId, bool resetInfo, string visitorName, string visitorEmail, string lang)
        {
            VisitorId = visitorId;
            VisitorStatus = visitorStatus;
            ServiceId = serviceId;
            ResetInfo = resetInfo;
            VisitorName = visitorName;
            VisitorEmail = visitorEmail;
            Lang = lang;
        }
    }
}
