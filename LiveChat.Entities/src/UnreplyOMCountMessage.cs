/*
 * Stores the count of unreplied offline messages on LCUser and, once the main form is open, raises
 * the count handler with it; before then the message is re-queued after one second.
 */
using System;

namespace LiveChat.Entities
{
    public class UnreplyOMCountMessage : MessageBase
    {
        public UnreplyOMCountMessage(string code, string messageData)
            : base(code, messageData)
        {
        }

        public override void dispatch(Session clientSession)
        {
            string[] strPartList = this.rawMessage.Split(new string[] { MessageClass.MessageSplitTag }, 2, StringSplitOptions.None);
            // The count is stored before the form check, so it is current even while the
            // notification is deferred, and each retry stores it again.
            LCUser.UnreplyOfflineMessageCount = int.Parse(strPartList[1]);
            if (LCUser.IsMainFormOpened)
            {
                UserMessageProcessor.ExecuteOfflineMessageCount(this, new MessageEventArgs(clientSession, "", LCUser.UnreplyOfflineMessageCount));
            }
            else
            {
                System.Threading.Thread.Sleep(1000);
                UserMessageProcessor.AddJob(new LC_AsyncMessageTask(this.rawMessage + MessageClass.MessageEnd, clientSession));
            }
        }
    }
}
