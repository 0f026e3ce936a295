/*
 * Passes the file name in field 1 to ExecuteUpdate as DefaultEventArgs, immediately and without
 * the main-form check.
 */
using System;
using LiveChat.ToolKit;

namespace LiveChat.Entities
{
    public class UpdateMessage : MessageBase
    {
        public UpdateMessage(string code, string messageData) : base(code, messageData) { }

        public override void dispatch(Session clientSession)
        {

            // The split has no limit, so a separator inside the file name truncates it.
            var parameters = rawMessage.Split(new string[] { MessageClass.MessageSplitTag }, StringSplitOptions.None);

            string fileName = parameters[1];

            DefaultEventArgs eArg = new DefaultEventArgs(fileName);

            UserMessageProcessor.ExecuteUpdate(this, eArg);

        }
    }
}
