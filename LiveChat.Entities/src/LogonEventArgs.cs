using System;

namespace LiveChat.Entities
{
    public class LogonEventArgs : EventArgs
    {
        public LogonResult LogonResult;
        public UserType UserType;

        public LogonEventArgs(LogonResult logonResult, UserType userType)
        {
            LogonResult = logonResult;
            UserType = userType;
        }
    }
}
