/*
 * Raises ExecuteSystemPrompt, using everything after the first separator as the prompt text.
 */
using System;
using LiveChat.ToolKit;

namespace LiveChat.Entities
{
    public class SystemMessage : MessageBase


    {
        public SystemMessage(string code, string messageData) : base(code, messageData) { }

        public override void dispatch(Session clientSession)
        {
            //这个消息没有询问IsMainFormOpened : 把自己的消息推给自己 ..

            var parameters = rawMessage.Split(new string[] { MessageClass.MessageSplitTag }, 2, StringSplitOptions.None);
            // Limit 2 puts the whole remainder, separators included, into parameters[1]; a message
            // with no separator throws IndexOutOfRangeException here.
            UserMessageProcessor.ExecuteSystemPrompt(this, new DefaultEventArgs(parameters[1]));
        }
    }
}
