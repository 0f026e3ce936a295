using System.Windows;
using System.Windows.Controls;

namespace LiveChat.CustomControls
{
    /// <summary>
    /// One section of an OutlookBar: its Header is the button, its content shows when selected.
    /// </summary>
    public class OutlookSection : TabItem
    {
        static OutlookSection()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(OutlookSection), new FrameworkPropertyMetadata(typeof(OutlookSection)));
        }
    }
}
