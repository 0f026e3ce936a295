/*
 * Turns an end-of-chat notice into ChatSessionEventArgs with status Ended and raises
 * ExecuteEndChat once the main form is open. Before the form is open, it sleeps one second and
 * re-queues the raw message with MessageClass.MessageEnd appended.
 */
using System;
using LiveChat.ToolKit;

namespace LiveChat.Entities
{
    public class EndChatMessage : MessageBase


    {
        public EndChatMessage(string code, string messageData) : base(code, messageData) { }

        public override void dispatch(Session clientSession)
        {
            // With limit 5, parameters[4] (the ending status) must be an integer with no trailing
            // fields, because int.Parse rejects any extra separator text.
            var parameters = rawMessage.Split(new string[] { MessageClass.MessageSplitTag }, 5, StringSplitOptions.None);

            if (LCUser.IsMainFormOpened)
            {

                Guid visitorId = new Guid(parameters[1]);
                int previousAutoUserId = int.Parse(parameters[2].ToString());
                Guid endingChatType = new Guid(parameters[3]);
                int EndingStatus = int.Parse(parameters[4]);
                // Blocks the dispatching thread for two seconds before the event is raised.
                System.Threading.Thread.Sleep(2000);
                UserMessageProcessor.ExecuteEndChat(this, new ChatSessionEventArgs(visitorId, EndingStatus, endingChatType, ChatStatus.Ended, messageCode));
                
            }
            else
            {
                System.Threading.Thread.Sleep(1000);
                UserMessageProcessor.AddJob(new LC_AsyncMessageTask(rawMessage + MessageClass.MessageEnd, clientSession));
            }
        }
    }
}
