namespace LiveChat.CustomControls.Properties
{
    /// <summary>
    /// The library's resources class; callers name it in a using alias only, so it holds nothing.
    /// </summary>
    public class Resources
    {
    }
}
