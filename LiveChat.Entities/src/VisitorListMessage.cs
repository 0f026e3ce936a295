/*
 * Forwards the current and total visitor counts from a visitor list reply to the visitor-list
 * handler, re-queuing the message after one second while the main form is closed.
 */
using System;

namespace LiveChat.Entities
{
    public class VisitorListMessage : MessageBase
    {
        public VisitorListMessage(string code, string messageData)
            : base(code, messageData)
        {
        }

        public override void dispatch(Session clientSession)
        {
            // Fields 1 to 3 are parsed before the form check, so a malformed flag or count throws
            // instead of being re-queued. The limit of 5 keeps the remainder whole in field 4.
            string[] strPartList = this.rawMessage.Split(new string[] { MessageClass.MessageSplitTag }, 5, StringSplitOptions.None);
            bool isNewCustomer = bool.Parse(strPartList[1]);
            int currentCount = int.Parse(strPartList[2]);
            int totalCount = int.Parse(strPartList[3]);
            string str = strPartList[4].ToString();
            if (LCUser.IsMainFormOpened)
            {
                UserMessageProcessor.ExecuteVisitorList(this, new MessageEventArgs(clientSession, "", currentCount, totalCount));
            }
            else
            {
                System.Threading.Thread.Sleep(1000);
                UserMessageProcessor.AddJob(new LC_AsyncMessageTask(this.rawMessage + MessageClass.MessageEnd, clientSession));
            }
        }
    }
}
