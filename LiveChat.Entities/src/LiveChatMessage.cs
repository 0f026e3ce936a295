/*
 * Passes the payload of a live chat message, tagged with its message code, to the live-chat
 * handler, or re-queues it after one second while the main form is closed.
 */
using System;

namespace LiveChat.Entities
{
    public class LiveChatMessage : MessageBase
    {
        public LiveChatMessage(string code, string messageData)
            : base(code, messageData)
        {
        }

        public override void dispatch(Session clientSession)
        {
            // A limit of 4 keeps the data field whole even if it contains the split tag; a message
            // with fewer than four parts throws here.
            string[] strPartList = this.rawMessage.Split(new string[] { MessageClass.MessageSplitTag }, 4, StringSplitOptions.None);
            string chatSessionId = strPartList[1];
            string visitorId = strPartList[2];
            string data = strPartList[3];

            if (LCUser.IsMainFormOpened)
            {
                DefaultEventArgs e = new DefaultEventArgs(data);
                e.Code = this.messageCode;
                UserMessageProcessor.ExecuteLiveChatMessage(this, e);
            }
            else
            {
                System.Threading.Thread.Sleep(1000);
                UserMessageProcessor.AddJob(new LC_AsyncMessageTask(this.rawMessage + MessageClass.MessageEnd, clientSession));
            }
        }
    }

}
