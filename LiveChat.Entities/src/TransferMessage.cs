/*
 * Parses chat transfer messages (send, accept and reject) into one TransferEventArgs and raises
 * the transfer handler, with the message code as the transfer type. The layout from field 7 on
 * depends on both the code and whether the logged-in user is a monitor user, so monitor and
 * ordinary clients read the same positions differently. Any other code still raises the handler
 * with only the type set. While the main form is closed, the message is re-queued after one
 * second.
 */
namespace LiveChat.Entities
{
    using System;

    public class TransferMessage : MessageBase
    {
        public TransferMessage(string code, string messageData) : base(code, messageData)
        {
        }

        public override void dispatch(Session clientSession)
        {
            if (LCUser.IsMainFormOpened)
            {
                string[] msgInfoArr = this.rawMessage.Split(new string[] { MessageClass.MessageSplitTag }, StringSplitOptions.None);
                TransferEventArgs te = new TransferEventArgs();
                te.TransferType = this.messageCode;
                // Fields 2 to 6 have the same meaning for all three codes: sender user id, old
                // chat session, target user id, visitor and new chat session.
                if (this.messageCode == "SendTransfer")
                {
                    te.AutoUserId = int.Parse(msgInfoArr[2]);
                    te.ChatSessionId = new Guid(msgInfoArr[3]);
                    te.TargetAutoUserId = int.Parse(msgInfoArr[4]);
                    te.VisitorId = new Guid(msgInfoArr[5]);
                    te.NewChatSessionId = new Guid(msgInfoArr[6]);
                    te.UserName = msgInfoArr[7];

                    // Field 8 holds the target's user name for monitor users and the chat id for
                    // other users; field 9 is the group id for both.
                    if (LCUser.UserType == UserType.MonitorUser)
                    {
                        te.TargetUserName = msgInfoArr[8];
                    }
                    else
                    {
                        te.ChatId = msgInfoArr[8];
                    }
                    te.GroupId = int.Parse(msgInfoArr[9]);
                }
                else if (this.messageCode == "AcceptTransfer")
                {
                    te.AutoUserId = int.Parse(msgInfoArr[2]);
                    te.ChatSessionId = new Guid(msgInfoArr[3]);
                    te.TargetAutoUserId = int.Parse(msgInfoArr[4]);
                    te.VisitorId = new Guid(msgInfoArr[5]);
                    te.NewChatSessionId = new Guid(msgInfoArr[6]);
                    // Monitor users get both user names and a group id in fields 7 to 9; other
                    // users get only the target name, in field 7.
                    if (LCUser.UserType == UserType.MonitorUser)
                    {
                        te.UserName = msgInfoArr[7];
                        te.TargetUserName = msgInfoArr[8];
                        te.GroupId = int.Parse(msgInfoArr[9]);
                    }
                    else
                    {
                        te.TargetUserName = msgInfoArr[7];
                    }
                }
                else if (this.messageCode == "RejectTransfer")
                {
                    te.AutoUserId = int.Parse(msgInfoArr[2]);
                    te.ChatSessionId = new Guid(msgInfoArr[3]);
                    te.TargetAutoUserId = int.Parse(msgInfoArr[4]);
                    te.VisitorId = new Guid(msgInfoArr[5]);
                    te.NewChatSessionId = new Guid(msgInfoArr[6]);
                    // The timeout flag is in field 9 for monitor users and in field 7 for other
                    // users. bool.Parse throws unless the field reads true or false.
                    if (LCUser.UserType == UserType.MonitorUser)
                    {
                        te.UserName = msgInfoArr[7];
                        te.TargetUserName = msgInfoArr[8];
                        te.IsTimeOut = bool.Parse(msgInfoArr[9]);
                    }
                    else
                    {
                        te.IsTimeOut = bool.Parse ( msgInfoArr[7]);
                    }
                }
                UserMessageProcessor.ExecuteTransferMessage(this, te);
            }
            else
            {
                System.Threading.Thread.Sleep(1000);
                UserMessageProcessor.AddJob(new LC_AsyncMessageTask(this.rawMessage + MessageClass.MessageEnd, clientSession));
            }
        }
    }
}
