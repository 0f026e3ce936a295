/*
 * Reports the outcome of a knowledge download. Fields 1 and 2 become a success flag and message on
 * the DefaultEventArgs passed to ExecuteDownloadKnowledge. While the main form is not open, the
 * message is put back on the job queue after a one-second wait instead.
 */
using System;
using LiveChat.ToolKit;

namespace LiveChat.Entities
{
    public class DownloadKnowledgeMessage : MessageBase

    {
        public DownloadKnowledgeMessage(string code, string messageData) : base(code, messageData) { }

        public override void dispatch(Session clientSession)
        {

            // Limit 3 keeps any separators inside the message text in parameters[2].
            var parameters = rawMessage.Split(new string[] { MessageClass.MessageSplitTag }, 3, StringSplitOptions.None);
            if (LCUser.IsMainFormOpened)
            {
                // bool.Parse accepts only "True" or "False", ignoring case and surrounding
                // whitespace, and throws on anything else.
                bool success = bool.Parse(parameters[1]);
                string messag = parameters[2];
                DefaultEventArgs as1 = new DefaultEventArgs(success);
                as1.MyMessage = messag;
                UserMessageProcessor.ExecuteDownloadKnowledge(this, as1);
            }
            else
            {
                System.Threading.Thread.Sleep(1000);
                UserMessageProcessor.AddJob(new LC_AsyncMessageTask(rawMessage + MessageClass.MessageEnd, clientSession));
            }
        }

    }
}
