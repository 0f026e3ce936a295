/*
 * Parses chat text between users into UserMessageEventArgs and raises ExecuteUserMessage. Two wire
 * layouts are handled. "UserChat" carries group and system flags, a target user and an info field.
 * Every other code carries an auto-reply flag, colour and size, and for those the sender tag is
 * derived from the code. A closed main form causes a one-second wait and a re-queue.
 */
using System;
using LiveChat.ToolKit;

namespace LiveChat.Entities
{
    public class UserChatMessage : MessageBase


    {
        public UserChatMessage(string code, string messageData) : base(code, messageData) { }


        public override void dispatch(Session clientSession)
        {
            if (LCUser.IsMainFormOpened)
            {
                UserMessageEventArgs arg = new UserMessageEventArgs();

                if (messageCode == "UserChat")
                {
                    // Limit 9 keeps the chat text in parameters[8] intact, even if it contains the
                    // separator.
                    var parameters = rawMessage.Split(new string[] { MessageClass.MessageSplitTag }, 9, StringSplitOptions.None);
                    arg.IsUserChat = true;
                    arg.CompanyId = int.Parse(parameters[1]);
                    arg.AutoUserId = int.Parse(parameters[2]);
                    arg.ChatSessionId = new Guid(parameters[3]);
                    arg.IsGroupChat = bool.Parse(parameters[4]);
                    arg.UserChatInfo = parameters[5];
                    arg.IsSystemMessage = bool.Parse(parameters[6]);
                    arg.TargetAutoUserId = int.Parse(parameters[7]);
                    arg.Message = parameters[8];
                    // The unparsed message is kept so handlers can see the original text.
                    arg.SourceMessage = rawMessage;
                }
                else
                {
                    // Other codes use an 8-field layout: 1 company, 2 user, 3 session, 4
                    // auto-reply flag, 5 colour, 6 size, and 7 the text with any separators kept.
                    var parameters = rawMessage.Split(new string[] { MessageClass.MessageSplitTag }, 8, StringSplitOptions.None);
                    arg.IsUserChat = false;
                    int companyId = int.Parse(parameters[1]);
                    int autoUserId = int.Parse(parameters[2]);
                    Guid sessionId = new Guid(parameters[3]);
                    string color = parameters[5];
                    int size = int.Parse(parameters[6]);
                    bool autoReply = bool.Parse(parameters[4]);
                    string message = parameters[7];

                    arg.SourceMessage = rawMessage;
                    arg.AutoUserId = autoUserId;
                    arg.ChatSessionId = sessionId;
                    arg.Color = color;
                    arg.CompanyId = companyId;
                    arg.Message = message;
                    arg.Size = size;
                    arg.IsAutoReply = autoReply;

                    // Sender tag: "MonitorChat" gives "m". "Chat" gives "r" when autoReply is true
                    // (for example, field 4 is "True") and "s" otherwise. Any other code leaves
                    // Sender at its UserMessageEventArgs default.
                    if (messageCode == "MonitorChat") arg.Sender = "m";
                    else if (messageCode == "Chat") arg.Sender = autoReply ? "r" : "s";
                }

                UserMessageProcessor.ExecuteUserMessage(this, arg);
            }
            else
            {
                System.Threading.Thread.Sleep(1000);
                UserMessageProcessor.AddJob(new LC_AsyncMessageTask(rawMessage + MessageClass.MessageEnd, clientSession));
            }
        }
    }
}
