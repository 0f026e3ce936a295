namespace LiveChat.CustomControls
{
    /// <summary>
    /// The button a TaskDialog was closed with; None when it was closed from its title bar.
    /// RESULT_OK is another spelling of OK.
    /// </summary>
    public enum TaskDialogResult
    {
        None = 0,
        OK = 1,
        RESULT_OK = OK,
        Yes = 2,
        No = 4,
        Cancel = 8
    }
}
