/*
 * Reports the result of a knowledge-base delete or move to the knowledge-operate handler. The
 * event is tagged with the message code so one handler can tell the two apart. Any other code is
 * ignored, and neither branch waits for the main form.
 */
using System;

namespace LiveChat.Entities
{
    public class KnowledgeResultMessage : MessageBase
    {
        public KnowledgeResultMessage(string code, string messageData)
            : base(code, messageData)
        {
        }

        public override void dispatch(Session clientSession)
        {
            if (this.messageCode == "DeleteKnowledgeResult")
            {
                // For deletes, the limit of 3 keeps the whole remainder as the message text. The
                // move branch below splits without a limit, so its text is only field 2 and
                // anything after a further separator is not included.
                string[] strDeleteKnowledgeResult = this.rawMessage.Split(new string[] { MessageClass.MessageSplitTag }, 3, StringSplitOptions.None);
                bool isSuccess = bool.Parse(strDeleteKnowledgeResult[1]);
                string msg = strDeleteKnowledgeResult[2];
                DefaultEventArgs de = new DefaultEventArgs();
                de.IsSuccess = isSuccess;
                de.MyMessage = msg;
                de.Code = this.messageCode;
                UserMessageProcessor.ExecuteKnowledgeOperate(this, de);
            }
            else if (this.messageCode == "MoveKnowledgeResult")
            {
                string[] strMoveKnowledgeResult = this.rawMessage.Split(new string[] { MessageClass.MessageSplitTag }, StringSplitOptions.None);
                bool isSuccess = bool.Parse(strMoveKnowledgeResult[1]);
                string msg = strMoveKnowledgeResult[2];
                DefaultEventArgs de = new DefaultEventArgs();
                de.IsSuccess = isSuccess;
                de.MyMessage = msg;
                de.Code = this.messageCode;
                UserMessageProcessor.ExecuteKnowledgeOperate(this, de);
            }
        }
    }
}
