using System;

namespace LiveChat.Entities
{
    public class UserMessageEventArgs : EventArgs
    {
        public bool IsUserChat;
        public int CompanyId;
        public int AutoUserId;
        public Guid ChatSessionId;
        public bool IsGroupChat;
        public string UserChatInfo;
        public bool IsSystemMessage;
        public int TargetAutoUserId;
        public string Message;
        public string SourceMessage;
        public string Color;
        public int Size;
        public bool IsAutoReply;
        public string Sender;
        public Guid VisitorId;
        public int KnowledgeId;
    }
}
