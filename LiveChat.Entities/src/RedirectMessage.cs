/*
 * Passes the URL in field 1 to ExecuteRedirect, wrapped in DefaultEventArgs, without checking
 * whether the main form is open.
 */
using System;
using LiveChat.ToolKit;

namespace LiveChat.Entities
{
    public class RedirectMessage : MessageBase
    {
        public RedirectMessage(string code, string messageData) : base(code, messageData) { }

        public override void dispatch(Session clientSession)
        {

            var parameters = rawMessage.Split(new string[] { MessageClass.MessageSplitTag }, StringSplitOptions.None);

            // The split has no limit, so a separator inside the URL would cut it there.
            string redirectUrl = parameters[1];

            DefaultEventArgs eArg = new DefaultEventArgs(redirectUrl);

            UserMessageProcessor.ExecuteRedirect(this, eArg);

        }
    }
}
