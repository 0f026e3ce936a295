using System;

namespace LiveChat.Entities
{
    public class BubbleClickEventArgs : EventArgs
    {
        public int BubbleContentType;
        public Guid Targetid;
        public TransferEventArgs TransferParams;
    }
}
