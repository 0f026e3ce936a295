/*
 * Announces that a service user connected, passing the company id from field 4 and a
 * customer-service flag to the connected handler, and re-queues the message after one second while
 * the main form is closed.
 */
using System;

namespace LiveChat.Entities
{
    public class ServiceConnectedMessage : MessageBase
    {
        public ServiceConnectedMessage(string code, string messageData)
            : base(code, messageData)
        {
        }

        public override void dispatch(Session clientSession)
        {
            string[] strPartList = this.rawMessage.Split(new string[] { MessageClass.MessageSplitTag }, 5, StringSplitOptions.None);
            if (LCUser.IsMainFormOpened)
            {
                int companyId = int.Parse(strPartList[4]);
                string str_IsCS = strPartList[3];
                DefaultEventArgs de = new DefaultEventArgs(companyId);
                // The flag is a case-insensitive comparison with "true", so any other text,
                // including an empty field, counts as false instead of throwing as bool.Parse
                // would.
                de.IsSuccess = str_IsCS.ToLower() == "true";
                UserMessageProcessor.ExecuteServiceConnected(this, de);
            }
            else
            {
                System.Threading.Thread.Sleep(1000);
                UserMessageProcessor.AddJob(new LC_AsyncMessageTask(this.rawMessage + MessageClass.MessageEnd, clientSession));
            }
        }
    }
}
