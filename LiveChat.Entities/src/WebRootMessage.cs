/*
 * Stores the web root from field 1 in LCUser.WebRoot, normalised to end in a slash. It raises
 * ExecuteWebRoot once the main form is ready; otherwise it re-queues the message after one second.
 */
using System;
using LiveChat.ToolKit;

namespace LiveChat.Entities
{
    public class WebRootMessage : MessageBase

    {
        public WebRootMessage(string code, string messageData) : base(code, messageData) { }

        public override void dispatch(Session clientSession)
        {
            var parameters = rawMessage.Split(new string[] { MessageClass.MessageSplitTag }, 2, StringSplitOptions.None);
            // Limit 2 makes field 1 everything after the first separator. An empty value clears
            // WebRoot to "".
            if (!String.IsNullOrEmpty(parameters[1]))
            {
                LCUser.WebRoot = parameters[1].Trim();
                // The value is trimmed and given one trailing slash: " abc " becomes "abc/", while
                // "abc/" stays as it is.
                if (!LCUser.WebRoot.EndsWith("/")) LCUser.WebRoot += "/";
            }
            else LCUser.WebRoot = "";

            // This checks IsMainFormReady rather than IsMainFormOpened. LCUser.WebRoot is already
            // set above, even when the event is deferred.
            if (LCUser.IsMainFormReady)
            {
                UserMessageProcessor.ExecuteWebRoot(this, new MessageEventArgs(clientSession, LCUser.WebRoot));
            }
            else
            {
                System.Threading.Thread.Sleep(1000);
                UserMessageProcessor.AddJob(new LC_AsyncMessageTask(rawMessage + MessageClass.MessageEnd, clientSession));
            }
        }
    }
}
