/*
 * Handles a server message that breaks off a chat. With the main form open, it parses the user,
 * visitor and session fields, marks the chat as ended with the tag "BreakChat", and raises the
 * end-chat handler. Otherwise it waits one second and re-queues the raw message as a new
 * asynchronous task.
 */
namespace LiveChat.Entities
{
    using System;

    public class BreakChatMessage : MessageBase
    {
        public BreakChatMessage(string code, string messageData) : base(code, messageData)
        {
        }

        public override void dispatch(Session clientSession)
        {
            if (LCUser.IsMainFormOpened)
            {
                string[] msgInfoArr = this.rawMessage.Split(new string[] { MessageClass.MessageSplitTag }, StringSplitOptions.None);
                int companyId = int.Parse(msgInfoArr[2]);
                string senderChatId = msgInfoArr[3];
                // Only the first character of the sender field is kept, lower-cased, so "Visitor"
                // becomes "v". An empty field is passed on unchanged.
                if (!String.IsNullOrEmpty(senderChatId))
                {
                    senderChatId = senderChatId[0].ToString().ToLower();
                }
                string userName = msgInfoArr[4];
                int userId = int.Parse(msgInfoArr[5]);
                Guid visitorId = new Guid(msgInfoArr[6]);
                Guid chatSessionId = new Guid(msgInfoArr[7]);

                ChatSessionEventArgs ce = new ChatSessionEventArgs();
                ce.AutoUserId = userId;
                ce.ChatSessionId = chatSessionId;
                ce.ChatStatus = ChatStatus.Ended;
                ce.VisitorId = visitorId;
                ce.Tag = "BreakChat";
                ce.LogName = userName;
                ce.Sender = senderChatId;
                UserMessageProcessor.ExecuteEndChat(this, ce);
            }
            else
            {
                System.Threading.Thread.Sleep(1000);
                UserMessageProcessor.AddJob(new LC_AsyncMessageTask(this.rawMessage + MessageClass.MessageEnd, clientSession));
            }
        }
    }
}
