/*
 * When the main form is open, copies the logon name, user type and the two user ids from a logout
 * notice into UserEventArgs and raises ExecuteLogoutService. Otherwise the message is delayed one
 * second and re-queued.
 */
using System;
using LiveChat.ToolKit;

namespace LiveChat.Entities
{
    public class LogoutServiceMessage : MessageBase

    {
        public LogoutServiceMessage(string code, string messageData) : base(code, messageData) { }

        public override void dispatch(Session clientSession)
        {
            if (LCUser.IsMainFormOpened)
            {
                // The split has no limit and indices up to 6 are read, so a message with fewer
                // than seven fields throws IndexOutOfRangeException.
                var parameters = rawMessage.Split(new string[] { MessageClass.MessageSplitTag }, StringSplitOptions.None);
                int companyId = int.Parse(parameters[1]);
                UserEventArgs arg = new UserEventArgs();

                arg.AutoUserId = int.Parse(parameters[5]);
                arg.LogonName = parameters[4];
                arg.TargetAutoUserId = int.Parse(parameters[6]);
                // The user type is passed on as the raw string, not parsed.
                arg.UserType = parameters[3];

                UserMessageProcessor.ExecuteLogoutService(this, arg);
            }
            else
            {
                System.Threading.Thread.Sleep(1000);
                UserMessageProcessor.AddJob(new LC_AsyncMessageTask(rawMessage + MessageClass.MessageEnd, clientSession));
            }
        }
    }
}
