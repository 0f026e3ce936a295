/*
 * Starts a chat session on the client by building ChatSessionEventArgs, with status Chating and an
 * empty Guid as the chat type, and raising ExecuteStartChat. While the main form is closed, it
 * instead re-queues the message after a one-second wait.
 */
using System;
using LiveChat.ToolKit;

namespace LiveChat.Entities
{
    public class StartChatMessage : MessageBase

    {
        public StartChatMessage(string code, string messageData) : base(code, messageData) { }

        public override void dispatch(Session clientSession)
        {

            // Limit 5 leaves the timestamp field, and anything after it, in parameters[4]. This
            // split runs even when the message is then re-queued.
            var parameters = rawMessage.Split(new string[] { MessageClass.MessageSplitTag }, 5, StringSplitOptions.None);
            //M0012| curCompanyId | curAutoUserId |sessionId |CurWinUtcDateTime
            if (LCUser.IsMainFormOpened)
            {
                int companyId = int.Parse(parameters[1]);
                int autoUserId = int.Parse(parameters[2]);
                Guid sessionId = new Guid(parameters[3]);
                string curWinUtcDateTime =parameters[4];

                // The timestamp is passed through as the unparsed string from the message.
                UserMessageProcessor.ExecuteStartChat(this, new ChatSessionEventArgs(sessionId, autoUserId, Guid.Empty, ChatStatus.Chating, curWinUtcDateTime));
            }
            else
            {
                System.Threading.Thread.Sleep(1000);
                UserMessageProcessor.AddJob(new LC_AsyncMessageTask(rawMessage + MessageClass.MessageEnd, clientSession));
            }
        }
    }
}
