using System;

namespace LiveChat.Entities
{
    public class ServiceChangeModeEventArgs : EventArgs
    {
        public bool IsNormal;

        public ServiceChangeModeEventArgs(bool isNormal)
        {
            IsNormal = isNormal;
        }
    }
}
