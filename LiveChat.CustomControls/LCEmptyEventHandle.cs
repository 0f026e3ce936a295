namespace LiveChat.CustomControls
{
    /// <summary>
    /// A parameterless callback, handed to Dispatcher.BeginInvoke.
    /// </summary>
    public delegate void LCEmptyEventHandle();
}
