/*
 * Relays a service user's status change, with the group id, to the status-change handler once the
 * main form is open; otherwise it waits one second and retries through the job queue.
 */
using System;

namespace LiveChat.Entities
{

    public class ServiceChangeStatusMessage : MessageBase
    {
        public ServiceChangeStatusMessage(string code, string messageData)
            : base(code, messageData)
        {
        }

        public override void dispatch(Session clientSession)
        {
            string[] strPartList = this.rawMessage.Split(new string[] { MessageClass.MessageSplitTag }, StringSplitOptions.None);
            if (LCUser.IsMainFormOpened)
            {
                int autoUserId = int.Parse(strPartList[1]);
                int groupId = int.Parse(strPartList[2]);
                // Enum.Parse accepts a case-sensitive UserStastus member name or a numeric string
                // and throws on any other text, which stops the dispatch.
                UserStastus currentStatus = (UserStastus)Enum.Parse(typeof(UserStastus), strPartList[3]);
                UserMessageProcessor.ExecuteServiceChangeStatus(this, new ServiceChangeStatusEventArgs(groupId, currentStatus));
            }
            else
            {
                System.Threading.Thread.Sleep(1000);
                UserMessageProcessor.AddJob(new LC_AsyncMessageTask(this.rawMessage + MessageClass.MessageEnd, clientSession));
            }
        }
    }
}
