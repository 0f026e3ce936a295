/*
 * Records LCUser.curWinSystemDateTime as the time of the last server feedback, then raises
 * ExecuteServerFeedback without reading any message fields.
 */
using LiveChat.ToolKit;

namespace LiveChat.Entities
{
    public class ServerFeebackMessage : MessageBase
    {
        public ServerFeebackMessage(string code, string messageData) : base(code, messageData) { }

        public override void dispatch(Session clientSession)
        {
            LCUser.LastServerFeeback = LCUser.curWinSystemDateTime;
            UserMessageProcessor.ExecuteServerFeedback(this, new DefaultEventArgs());
        }
    }
}
