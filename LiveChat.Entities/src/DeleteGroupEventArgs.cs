using System;

namespace LiveChat.Entities
{
    public class DeleteGroupEventArgs : EventArgs
    {
        public bool Result;
        public string ID;
        public string Message;

        public DeleteGroupEventArgs(bool result, string id) : this(result, id, "") { }

        public DeleteGroupEventArgs(bool result, string id, string message)
        {
            Result = result;
            ID = id;
            Message = message;
        }
    }
}
