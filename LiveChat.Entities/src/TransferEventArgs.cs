using System;

namespace LiveChat.Entities
{
    public class TransferEventArgs : EventArgs
    {
        public string TransferType;
        public int AutoUserId;
        public Guid ChatSessionId;
        public int TargetAutoUserId;
        public Guid VisitorId;
        public Guid NewChatSessionId;
        public string UserName;
        public string TargetUserName;
        public string ChatId;
        public int GroupId;
        public bool IsTimeOut;
        public string TempMessage;
    }
}
