using System;

namespace LiveChat.Entities
{
    public class ChatSessionEventArgs : EventArgs
    {
        public Guid ChatSessionId;
        public int AutoUserId;
        public Guid VisitorId;
        public ChatStatus ChatStatus;
        public string Tag;
        public string LogName;
        public string Sender;
        public string ChatID;

        public ChatSessionEventArgs() { }

        public ChatSessionEventArgs(Guid chatSessionId, int autoUserId, Guid visitorId, ChatStatus chatStatus, string tag)
        {
            ChatSessionId = chatSessionId;
            AutoUserId = autoUserId;
            VisitorId = visitorId;
            ChatStatus = chatStatus;
            Tag = tag;
        }
    }
}
