/*
 * Maps user administration replies into one UserEventArgs and raises ExecuteUserEvent. The message
 * code decides which fields are read and what they mean. If the main form is not open, the message
 * is re-queued after a one-second wait.
 */
using System;
using LiveChat.ToolKit;

namespace LiveChat.Entities
{
    public class OperateUserMessage : MessageBase

    {
        public OperateUserMessage(string code, string messageData) : base(code, messageData) { }


        public override void dispatch(Session clientSession)
        {
            if (LCUser.IsMainFormOpened)
            {
                var parameters = rawMessage.Split(new string[] { MessageClass.MessageSplitTag }, StringSplitOptions.None);
                UserEventArgs arg = new UserEventArgs();
                // Set before the switch so handlers can tell the cases apart. A code not listed
                // below still raises the event, with only MessageCode filled in.
                arg.MessageCode = this.messageCode;
                switch (messageCode)
                {
                    // A disable notice carries no result flag, so Result is forced true and Enable
                    // false. Fields 4 to 6 hold the logon name and the acting and target user ids.
                    case "DisableService":
                        arg.Result = true;
                        arg.AutoUserId = int.Parse(parameters[5]);
                        arg.TargetAutoUserId = int.Parse(parameters[6]);

                        arg.Enable = false;

                        arg.LogonName = parameters[4];
                        break;
                    // Field 1 is the result flag, field 2 the target id and field 3 the result
                    // text. With no split limit, a separator inside the text cuts it at that
                    // point.
                    case "DeleteUserResult":
                        arg.Result = Boolean.Parse(parameters[1]);
                        arg.TargetAutoUserId = int.Parse(parameters[2]);
                        arg.ResultInfo = parameters[3].ToString();
                        break;
                    // Same layout as the delete reply, except the new enabled state is in field 3
                    // and the text moves to field 4.
                    case "EnableUserResult":
                        arg.Result = Boolean.Parse(parameters[1]);
                        arg.TargetAutoUserId = int.Parse(parameters[2]);
                        arg.Enable = Boolean.Parse(parameters[3]);
                        arg.ResultInfo = parameters[4].ToString();
                        break;
                }
                UserMessageProcessor.ExecuteUserEvent(this, arg);
            }
            else
            {
                System.Threading.Thread.Sleep(1000);
                UserMessageProcessor.AddJob(new LC_AsyncMessageTask(rawMessage + MessageClass.MessageEnd, clientSession));
            }
        }

    }
}
