/*
 * A ListView that wraps each item in an LCListViewItem container and keeps a Style in MyStyle.
 */
using System.Windows;
using System.Windows.Controls;

namespace LiveChat.Update
{
    public class LCListView:ListView
    {
        private Style m_MyStyle;
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new LCListViewItem();
        }

        /// <summary>
        /// When this returns true, WPF uses the item as its own container and skips
        /// GetContainerForItemOverride for it.
        /// </summary>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is LCListViewItem;
        }

        public Style MyStyle
        {
            get { return m_MyStyle; }
            set { m_MyStyle = value; }
        }
    }
}
