using System;

namespace LiveChat.CustomControls
{
    /// <summary>
    /// The buttons a TaskDialog shows; values combine with |.
    /// </summary>
    [Flags]
    public enum TaskDialogButton
    {
        OK = 1,
        Yes = 2,
        No = 4,
        Cancel = 8,
        OKCancel = OK | Cancel,
        YesNo = Yes | No
    }
}
