using System;

namespace LiveChat.Entities
{
    public class MessageEventArgs : EventArgs
    {
        public string Message;
        public object[] MyParams;

        public MessageEventArgs(Session client, string message, params object[] myParams)
        {
            Message = message;
            MyParams = myParams;
        }
    }
}
