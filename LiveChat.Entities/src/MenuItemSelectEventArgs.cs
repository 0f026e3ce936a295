using System;

namespace LiveChat.Entities
{
    public class MenuItemSelectEventArgs : EventArgs
    {
    }
}
