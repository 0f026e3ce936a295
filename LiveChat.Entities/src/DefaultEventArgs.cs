using System;

namespace LiveChat.Entities
{
    public class DefaultEventArgs : EventArgs
    {
        public string MyMessage;
        public bool IsSuccess;
        public string Code;
        public Guid MyGuid;
        public int MyId;

        public DefaultEventArgs() { }

        public DefaultEventArgs(string myMessage)
        {
            MyMessage = myMessage;
        }

        public DefaultEventArgs(bool isSuccess)
        {
            IsSuccess = isSuccess;
        }

        public DefaultEventArgs(int myId)
        {
            MyId = myId;
        }
    }
}
