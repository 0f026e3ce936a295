namespace LiveChat.CustomControls
{
    /// <summary>
    /// A tab of the CustomControls TabControl.
    /// </summary>
    public class TabItem : System.Windows.Controls.TabItem
    {
    }
}
