/*
 * Shows one line of text in a user control. The constructor sets that text and a margin; ItemText
 * then reads and writes the inner text block directly.
 */
using System.Windows;
using System.Windows.Controls;

namespace LiveChat.UserControls
{
    /// <summary>
    /// LCImageItem.xaml 的交互逻辑
    /// </summary>
    public partial class LCImageItem : UserControl
    {
        public string ItemText
        {
            get
            {
                return Tb_itemtext.Text;
            }
            set
            {
                Tb_itemtext.Text = value;

            }
        }
        public LCImageItem(string content)
        {
            this.InitializeComponent();
            this.ItemText = content;
            // Left and top only, so stacked items are spaced apart without padding on the right or
            // bottom.
            this.Margin = new Thickness(5, 5, 0, 0);
        }
    }
}
