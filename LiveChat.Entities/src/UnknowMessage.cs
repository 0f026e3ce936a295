/*
 * Handles messages with an unrecognized code. Once the main form is open, it logs the code and
 * raises ExecuteOnUnknowMessage with the session and the full raw text; otherwise it waits a
 * second and re-queues.
 */
using LiveChat.ToolKit;

namespace LiveChat.Entities
{
    public class UnknowMessage : MessageBase
    {
        public UnknowMessage(string code, string messageData) : base(code, messageData) { }

        public override void dispatch(Session clientSession)
        {
            if (LCUser.IsMainFormOpened)
            {
                UserErrorLog.Log("[注意] 收到未知消息", messageCode);
                // Passes rawMessage instead of parsed fields, so interpreting the message is left
                // to the handler.
                UserMessageProcessor.ExecuteOnUnknowMessage(this, new MessageEventArgs(clientSession, this.rawMessage));
            }
            else
            {
                System.Threading.Thread.Sleep(1000);
                UserMessageProcessor.AddJob(new LC_AsyncMessageTask(rawMessage + MessageClass.MessageEnd, clientSession));
            }
        }
    }
}
