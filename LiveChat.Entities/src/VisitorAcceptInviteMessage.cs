/*
 * Records the chat session a visitor opened by accepting an invite and notifies the accept-invite
 * handler. Nothing happens if LCUser.FindVisitorById does not find the visitor. The maps are
 * updated before the main-form check, so a deferred message updates them again when it is retried.
 */
namespace LiveChat.Entities
{
    using System;

    public class VisitorAcceptInviteMessage : MessageBase
    {
        public VisitorAcceptInviteMessage(string code, string messageData) : base(code, messageData)
        {
        }

        public override void dispatch(Session clientSession)
        {
            string[] msgContentArr = rawMessage.Split(new string[] { MessageClass.MessageSplitTag }, StringSplitOptions.None);

            // Field 3 is the visitor, 5 the chat session, 6 the chat id and 7 the language; an
            // empty language keeps the visitor's current one.
            var chatSessionId = new Guid(msgContentArr[5]);
            var visitorId = new Guid(msgContentArr[3]);
            var chatId = msgContentArr[6].ToString();
            var lang = msgContentArr[7].ToString();
            var visitor = LCUser.FindVisitorById(visitorId);

            if (visitor != null)
            {
                if (lang != "") visitor.Lang = lang;
                // Any exception from the map updates is swallowed and the handler is still
                // notified. An exception from the first Add also skips the visitor map update. The
                // visitor map holds one session per visitor, and a newer one replaces the old one.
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
                    var de = new ChatSessionEventArgs();
                    de.ChatSessionId = chatSessionId;
                    de.ChatID = chatId;
                    de.VisitorId = visitorId;
                    UserMessageProcessor.ExecuteVisitorAcceptInvite(this, de);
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
