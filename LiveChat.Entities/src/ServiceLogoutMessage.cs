/*
 * Reports a service user's logout to the logout handler with the company id from field 2, waiting
 * one second and re-queuing the message while the main form is not yet open.
 */
using System;

namespace LiveChat.Entities
{
    public class ServiceLogoutMessage : MessageBase
    {
        public ServiceLogoutMessage(string code, string messageData)
            : base(code, messageData)
        {
        }

        public override void dispatch(Session clientSession)
        {
            string[] strPartList = this.rawMessage.Split(new string[] { MessageClass.MessageSplitTag }, 5, StringSplitOptions.None);
            if (LCUser.IsMainFormOpened)
            {
                // A non-numeric company id makes int.Parse throw before the handler is raised.
                int companyId = int.Parse(strPartList[2]);
                UserMessageProcessor.ExecuteServiceLogout(this, new DefaultEventArgs(companyId));
            }
            else
            {
                System.Threading.Thread.Sleep(1000);
                UserMessageProcessor.AddJob(new LC_AsyncMessageTask(this.rawMessage + MessageClass.MessageEnd, clientSession));
            }
        }
    }
}
