using System.Windows.Controls;

namespace LiveChat.CustomControls
{
    /// <summary>
    /// An expander within an OutlookSection.
    /// </summary>
    public class OdcExpander : Expander
    {
    }
}
