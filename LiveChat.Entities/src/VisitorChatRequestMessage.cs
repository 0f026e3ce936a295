/*
 * Handles a chat request from a visitor already known locally. It updates the visitor's language,
 * name and email and the session maps on LCUser, then passes the visitor, session and chat id to
 * the chat-request handler. Requests for visitors that are not found are dropped. While the main
 * form is closed, the message is re-queued after one second and processed again from the start.
 */
namespace LiveChat.Entities
{
    using System;

    public class VisitorChatRequestMessage : MessageBase
    {
        public VisitorChatRequestMessage(string code, string messageData) : base(code, messageData)
        {
        }

        public override void dispatch(Session clientSession)
        {
            string[] msgContentArr = this.rawMessage.Split(new string[] { MessageClass.MessageSplitTag }, StringSplitOptions.None);

            // Fields 1 and 5 must parse as integers or the dispatch throws. The fields used later
            // are 3 visitor, 6 session, 7 chat id, 8 language, 9 name and 10 email.
            int companyId = int.Parse(msgContentArr[1]);
            int userId = int.Parse(msgContentArr[5]);

            Guid visitorId = new Guid(msgContentArr[3]);
            Guid chatSessionId = new Guid(msgContentArr[6]);
            string chatId = msgContentArr[7];

            string lang = msgContentArr[8];
            string tmpName = msgContentArr[9];
            string tmpEmail = msgContentArr[10];

            TestVisitor visitor = LCUser.FindVisitorById(visitorId);

            if (visitor != null)
            {
                if (lang != "") visitor.Lang = lang;
                // Name and email overwrite the stored values as sent, without URL-decoding, and an
                // empty field clears them; language changes only when it is non-empty.
                visitor.VisitorName = tmpName;
                visitor.VisitorEmail = tmpEmail;
                // Any exception from the map updates is swallowed; one from the first Add also
                // skips the visitor map update, but the handler is still raised.
                try
                {
                    LCUser.VisitorChatIDList.Add(chatSessionId, chatId);
                    if (!LCUser.VisitorChatRequestList.ContainsKey(visitorId))
                        LCUser.VisitorChatRequestList.Add(visitorId, chatSessionId);
                    else
                        LCUser.VisitorChatRequestList[visitorId] = chatSessionId;
                }
                catch { }

                if (LCUser.IsMainFormOpened)
                {
                    UserMessageProcessor.ExecuteVisitorChatRequest(this, new MessageEventArgs(clientSession, "", visitor, chatSessionId, chatId));
                }
                else
                {
                    System.Threading.Thread.Sleep(1000);
                    UserMessageProcessor.AddJob(new LC_AsyncMessageTask(this.rawMessage + MessageClass.MessageEnd, clientSession));
                }
            }
        }
    }
}
