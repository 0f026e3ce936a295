/*
 * Reports the outcome of setting a default group to the set-default-group handler, without waiting
 * for the main form.
 */
using System;

namespace LiveChat.Entities
{
    public class SetDefaultGroupResultMessage : MessageBase
    {
        public SetDefaultGroupResultMessage(string code, string messageData)
            : base(code, messageData)
        {
        }

        public override void dispatch(Session clientSession)
        {
            string[] strPartList = this.rawMessage.Split(new string[] { MessageClass.MessageSplitTag }, StringSplitOptions.None);
            bool isSuccess = bool.Parse( strPartList[1].ToString());
            int groupId = int.Parse(strPartList[2]);

            // On failure the handler receives -1 in place of a group id. Field 2 is parsed before
            // this branch, so it must be numeric even for a failed result.
            if (isSuccess)
            {
                UserMessageProcessor.ExecuteSetDefaultGroup(this, new DefaultEventArgs(groupId));
            }
            else
            {
                UserMessageProcessor.ExecuteSetDefaultGroup(this, new DefaultEventArgs(-1));
            }
        }
    }
}
