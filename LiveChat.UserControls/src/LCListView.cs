/*
 * List view whose generated item containers are LCListViewItem instances. Items that already are
 * LCListViewItem are shown as they are.
 */
using System.Windows;
using System.Windows.Controls;

namespace LiveChat.UserControls
{
    public class LCListView : ListView
    {
        protected override System.Windows.DependencyObject GetContainerForItemOverride()
        {
            return new LCListViewItem();
        }

        /// <summary>
        /// Returning true makes WPF use the item directly instead of wrapping it.
        /// </summary>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is LCListViewItem;
        }

        private Style m_MyStyle;
        public Style MyStyle
        {
            get
            {
                return m_MyStyle;
            }
            set
            {
                m_MyStyle = value;
            }
        }
    }
}
