/*
 * Reports a visitor status change. Fields 2 to 8 give the visitor id, previous and new status,
 * online flag and three URLs, which go to ExecuteVisitorChangeStatus in one
 * VisitorChangeStatusEventArgs. With the main form closed, the message is re-queued after a
 * one-second pause.
 */
using System;
using LiveChat.ToolKit;

namespace LiveChat.Entities
{
    public class VisitorChangeStatusMessage : MessageBase
    {
        public VisitorChangeStatusMessage(string code, string messageData) : base(code, messageData) { }


        public override void dispatch(Session clientSession)
        {
            if (LCUser.IsMainFormOpened)
            {
                // Field 1 is not read. Limit 9 means the last URL holds the rest of the message,
                // separators included.
                var parameters = rawMessage.Split(new string[] { MessageClass.MessageSplitTag }, 9, StringSplitOptions.None);

                Guid visitorId = new Guid(parameters[2]);
                int previousStatus = int.Parse(parameters[3]);
                int status = int.Parse(parameters[4]);
                bool isOnline = bool.Parse(parameters[5]);
                string introduceUrl = parameters[6].ToString();
                string refererUrh = parameters[7].ToString();
                string currentUrl = parameters[8].ToString();
                UserMessageProcessor.ExecuteVisitorChangeStatus(this, new VisitorChangeStatusEventArgs(visitorId, previousStatus, status, isOnline, introduceUrl, refererUrh, currentUrl));

            }
            else
            {
                System.Threading.Thread.Sleep(1000);
                UserMessageProcessor.AddJob(new LC_AsyncMessageTask(rawMessage + MessageClass.MessageEnd, clientSession));
            }
        }
    }
}
