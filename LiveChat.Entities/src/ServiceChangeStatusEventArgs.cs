using System;

namespace LiveChat.Entities
{
    public class ServiceChangeStatusEventArgs : EventArgs
    {
        public int GroupId;
        public UserStastus Status;

        public ServiceChangeStatusEventArgs(int groupId, UserStastus status)
        {
            GroupId = groupId;
            Status = status;
        }
    }
}
