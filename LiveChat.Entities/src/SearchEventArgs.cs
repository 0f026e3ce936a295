using System;

namespace LiveChat.Entities
{
    public class SearchEventArgs : EventArgs
    {
        public string SearchKey;
        public string SearchValue;
        public DateTime StartTime;
        public DateTime EndTime;
    }
}
