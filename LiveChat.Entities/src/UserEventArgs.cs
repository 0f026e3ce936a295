using System;

namespace LiveChat.Entities
{
    public class UserEventArgs : EventArgs
    {
        public string MessageCode;
        public bool Result;
        public int AutoUserId;
        public int TargetAutoUserId;
        public bool Enable;
        public string LogonName;
        public string ResultInfo;
        public string UserType;
        public UserStastus Status;
    }
}
