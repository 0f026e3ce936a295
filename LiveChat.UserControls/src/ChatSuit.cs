/*
 * Holds display and tracking state for one chat session: its session id, hotkey number, color
 * string, start time, unread count and icon path. The session id is set by the constructor; every
 * other value is a plain read-write property with no validation.
 */
using System;

namespace LiveChat.UserControls
{
    public class ChatSuit 
    {
        private Guid _chatsessionid;

        public Guid ChatSessionID 
        {
          get { return _chatsessionid; }
          set { this._chatsessionid = value; }
        }
        private int _hotkeyno;

        public int HotKeyNO
        {
           get { return _hotkeyno; }
           set { _hotkeyno = value; }
        }
        
        private string _color;

        public string Color
        {
            get { return _color; }
            set { _color = value; }
        }
        private DateTime _datatime;

        public DateTime ChatStart
        {
          get { return _datatime; }
          set { _datatime = value; }
        }

        private int _unreadcount;

        public int UnReadCount
        {
          get { return _unreadcount; }
          set { _unreadcount = value; }
        }


        private string iconfullname;

        public string IconfullName
        {
            get { return iconfullname; }
            set { iconfullname = value; }
        }


        
        /// <summary>
        /// Only the session id is set here; the other fields keep their defaults (0, null,
        /// DateTime.MinValue) until assigned.
        /// </summary>
        public ChatSuit(Guid chatsessionid)
        {
            this._chatsessionid = chatsessionid;
        }

    }
}
