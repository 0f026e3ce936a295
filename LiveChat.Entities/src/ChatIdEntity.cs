/*
 * Pairs a date string with a chat number that starts at 0.
 */
using System;

namespace LiveChat.Entities
{
    [Serializable()]
    public class ChatIdEntity
    {
        public string DateString;
        public int ChatId;
    }
}
