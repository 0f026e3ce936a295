/*
 * Turns a visitor chat line into UserMessageEventArgs with Sender "V" and raises
 * ExecuteVisitorChatMessage. While the main form is closed, it re-queues the raw message after a
 * one-second wait instead.
 */
using System;
using LiveChat.ToolKit;

namespace LiveChat.Entities
{
    public class VisitorChatMessageMessage : MessageBase

    {
        public VisitorChatMessageMessage(string code, string messageData) : base(code, messageData) { }


        public override void dispatch(Session clientSession)
        {
            if (LCUser.IsMainFormOpened)
            {
                // Limit 12 keeps the message text whole in parameters[11]. Fields 2 and 6 are not
                // read. Every parsed field throws on a bad value, for example a non-numeric size
                // in field 8 or a non-Guid in field 3 or 5.
                var parameters = rawMessage.Split(new string[] { MessageClass.MessageSplitTag }, 12, StringSplitOptions.None);
                int companyId = int.Parse(parameters[1]);
                Guid visitorId = new Guid(parameters[3]);
                int autoUserId = int.Parse(parameters[4]);
                Guid sessionId = new Guid(parameters[5]);
                string color = parameters[7];
                int size = int.Parse(parameters[8]);
                bool autoReply = bool.Parse(parameters[9]);
                int knowlegdeId = int.Parse(parameters[10]);
                string message = parameters[11];

                UserMessageEventArgs arg = new UserMessageEventArgs();
                arg.AutoUserId = autoUserId;
                arg.ChatSessionId = sessionId;
                arg.Color = color;
                arg.CompanyId = companyId;
                arg.Message = message;
                arg.Size = size;
                arg.SourceMessage = rawMessage;
                arg.VisitorId = visitorId;
                arg.IsAutoReply = autoReply;
                arg.KnowledgeId = knowlegdeId;
                // "V" marks visitor text, as distinct from the "m", "r" and "s" tags that
                // UserChatMessage sets.
                arg.Sender = "V";
                UserMessageProcessor.ExecuteVisitorChatMessage(this, arg);
            }
            else
            {
                System.Threading.Thread.Sleep(1000);
                UserMessageProcessor.AddJob(new LC_AsyncMessageTask(rawMessage + MessageClass.MessageEnd, clientSession));
            }
        }
    }
}
