/*
 * Handles a server message reporting that a visitor was put on the black list. Once the main form
 * is open, it splits the raw text into positional fields, packs them into chat-session event
 * arguments marked as ended and tagged "AddToBlackList", and raises the black-list handler. Before
 * the form is open, it waits one second and queues the raw text again with the end marker
 * appended, so the message is dispatched later.
 */
namespace LiveChat.Entities
{
    using System;

    public class AddToBlackLisMessage : MessageBase
    {
        public AddToBlackLisMessage(string code, string messageData) : base(code, messageData)
        {
        }

        public override void dispatch(Session clientSession)
        {
            if (LCUser.IsMainFormOpened)
            {
                // Fields are positional: 3 is the sender, 4 the user name, 5 the user id, 6 the
                // visitor GUID and 7 the chat GUID. A message with fewer than eight parts, or a
                // malformed number or GUID, throws here.
                string[] msgInfoArr = this.rawMessage.Split(new string[] { MessageClass.MessageSplitTag }, StringSplitOptions.None);
                int companyId = int.Parse(msgInfoArr[2]);
                string userName = msgInfoArr[4];
                int userId = int.Parse(msgInfoArr[5]);
                Guid visitorId = new Guid(msgInfoArr[6]);
                Guid chatId = new Guid(msgInfoArr[7]);
                string senderId = msgInfoArr[3];
                ChatSessionEventArgs ce = new ChatSessionEventArgs();
                ce.AutoUserId = userId;
                ce.ChatSessionId = chatId;
                ce.ChatStatus = ChatStatus.Ended;
                ce.VisitorId = visitorId;
                ce.Tag = "AddToBlackList";
                ce.LogName = userName;
                ce.Sender = senderId;
                UserMessageProcessor.ExecuteAddToBlackList(this, ce);
            }
            else
            {
                System.Threading.Thread.Sleep(1000);
                UserMessageProcessor.AddJob(new LC_AsyncMessageTask(this.rawMessage + MessageClass.MessageEnd, clientSession));
            }
        }
    }
}
