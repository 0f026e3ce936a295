/*
 * Turns the status text of an offline-message lock reply into a LockResult and passes its name,
 * together with the offline message id from field 3, to the lock-result handler. While the main
 * form is closed, it waits one second and re-queues the message.
 */
using System;

namespace LiveChat.Entities
{
    public class OfflineMessageLockResultMessage : MessageBase
    {
        public OfflineMessageLockResultMessage(string code, string messageData)
            : base(code, messageData)
        {
        }

        public override void dispatch(Session clientSession)
        {
            string[] strPartList = this.rawMessage.Split(new string[] { MessageClass.MessageSplitTag }, StringSplitOptions.None);
            // Matching is exact and case-sensitive; status text that matches no case below, such
            // as "locked", leaves this default of UnlockSucceed.
            LockResult result = LockResult.UnlockSucceed;
            string oMsgId = strPartList[3].ToString();

            switch (strPartList[4])
            {
                case "LockSucceed":
                    result = LockResult.LockSucceed;
                    break;
                case "LockError":
                    result = LockResult.LockError;
                    break;
                case "Locked":
                    result = LockResult.Locked;
                    break;
                case "UnlockSucceed":
                    result = LockResult.UnlockSucceed;
                    break;
                case "UnlockError":
                    result = LockResult.UnlockError;
                    break;
            }

            if (LCUser.IsMainFormOpened)
            {
                // The handler receives the enum's name as text, such as "Locked", not the enum
                // value.
                UserMessageProcessor.ExcuteOfflineMessageLockResult(this, new MessageEventArgs(clientSession, "", result.ToString(), oMsgId));
            }
            else
            {
                System.Threading.Thread.Sleep(1000);
                UserMessageProcessor.AddJob(new LC_AsyncMessageTask(this.rawMessage + MessageClass.MessageEnd, clientSession));
            }
        }
    }
}
