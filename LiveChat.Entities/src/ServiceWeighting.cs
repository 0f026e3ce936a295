/*
 * Serializable record of one agent's limits and current load: connection, queue, display, chat and
 * waiting counts, plus logon time and ticks.
 */
using System;

namespace LiveChat.Entities
{
    [Serializable]
    public class ServiceWeighting
    {
        public int AutoUserId;
        public int MaxConnection;
        public int MaxQueue;
        public int DisplayCount;
        public int ChatCount;
        public DateTime LogonTime;
        public int ChatingCount;
        public long LogonTicks;
        public int WaitingCount;
    }
}
