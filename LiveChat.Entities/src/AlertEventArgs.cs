using System;

namespace LiveChat.Entities
{
    public class AlertEventArgs : EventArgs
    {
        /// <summary>
        /// The window that owns the alert (a System.Windows.Window; this library does not use WPF).
        /// </summary>
        public object win;
        public string classname;
        public string methodname;
        public string title_forUser;
        public string description_forUser;
        public Exception ex;
        public AlertType type;
    }
}
