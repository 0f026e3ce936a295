using System.Windows.Controls;

namespace LiveChat.CustomControls
{
    /// <summary>
    /// The box that takes a search keyword.
    /// </summary>
    public class SearchBox : TextBox
    {
    }
}
