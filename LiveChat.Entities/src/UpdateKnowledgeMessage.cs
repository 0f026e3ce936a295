/*
 * Records a new knowledge base update time from field 1 into LCUser.KnowledgeLastUpdate and raises
 * ExecuteKnowledgeUpdate with the original date string. While the main form is closed, this is
 * deferred by re-queuing the message.
 */
using System;
using LiveChat.ToolKit;

namespace LiveChat.Entities
{
    public class UpdateKnowledgeMessage : MessageBase

    {
        public UpdateKnowledgeMessage(string code, string messageData) : base(code, messageData) { }


        public override void dispatch(Session clientSession)
        {
            if (LCUser.IsMainFormOpened)
            {

                var parameters = rawMessage.Split(new string[] { MessageClass.MessageSplitTag }, StringSplitOptions.None);
                DateTime parsedDate = DateTime.MinValue;
                // TryParse uses the current culture, so the same text may parse differently on
                // other systems. On failure only an error is logged and no event is raised.
                if (DateTime.TryParse(parameters[1], out parsedDate))
                {
                    LCUser.KnowledgeLastUpdate = parsedDate;
                    UserMessageProcessor.ExecuteKnowledgeUpdate(this, new DefaultEventArgs(parameters[1]));
                }
                else
                {
                    UserErrorLog.Log("知识库版本获取过程中遇到错误", parameters[1]);
                }
            }
            else
            {
                // Waits five seconds before re-queuing, instead of the one second used by the
                // other messages.
                System.Threading.Thread.Sleep(5000);
                UserMessageProcessor.AddJob(new LC_AsyncMessageTask(rawMessage + MessageClass.MessageEnd, clientSession));
            }
        }
    }
}
