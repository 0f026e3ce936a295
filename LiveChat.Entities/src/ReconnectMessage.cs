/*
 * Acknowledges a reconnect. It reads the company id, user id and a Guid from the message and
 * always reports success to ExecuteReconect, without waiting for the main form.
 */
using System;
using LiveChat.ToolKit;

namespace LiveChat.Entities
{
    public class ReconnectMessage : MessageBase


    {
        public ReconnectMessage(string code, string messageData) : base(code, messageData) { }

        public override void dispatch(Session clientSession)
        {

            var parameters = rawMessage.Split(new string[] { MessageClass.MessageSplitTag }, StringSplitOptions.None);
            // Both ids must parse as integers, or int.Parse throws before the event is raised.
            int companyId = int.Parse(parameters[1]);
            int autoUserId = int.Parse(parameters[2]);
            string guid = parameters[3];

            DefaultEventArgs eArg = new DefaultEventArgs();
            eArg.IsSuccess = true;
            // new Guid throws FormatException if field 3 is not a valid Guid.
            eArg.MyGuid = new Guid(parameters[3]);

            UserMessageProcessor.ExecuteReconect(this, eArg);

        }
    }
}
