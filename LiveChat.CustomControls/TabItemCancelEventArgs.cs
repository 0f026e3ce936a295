using System.ComponentModel;

namespace LiveChat.CustomControls
{
    /// <summary>
    /// Tells which tab is closing; setting Cancel keeps it.
    /// </summary>
    public class TabItemCancelEventArgs : CancelEventArgs
    {
        public TabItemCancelEventArgs(System.Windows.Controls.TabItem tabItem)
        {
            TabItem = tabItem;
        }

        public System.Windows.Controls.TabItem TabItem { get; private set; }
    }
}
