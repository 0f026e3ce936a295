/*
 * Adds a popup to each list item. The constructor builds the popup's visuals: a wrapping text
 * block in a grid, inside a bordered panel with a gradient fill, placed at the mouse over this
 * item. Two dependency properties control it from outside. A PopupText change copies the new
 * string into the text block, and an IsPopupOpen change opens or closes the popup. The popup and
 * text block are created once per item, so the change callbacks only pass values on and never
 * rebuild the visuals.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Net.NetworkInformation;

namespace LiveChat.Update
{
    /// <summary>
    /// 自定义的ListViewItem
    /// </summary>
    public class LCListViewItem:ListViewItem
    {
        #region Popup_Style_1

        /// <summary>
        /// 自定义的Popup
        /// </summary>
        private Popup popup;
        /// <summary>
        /// 自定义Popup内容绑定的TextBlock
        /// </summary>
        private TextBlock textBlock;

        public LCListViewItem()
        {
            //自定义TextBlock
            textBlock = new TextBlock();
            // The 300 maximum width, together with wrapping, makes long text grow downward onto
            // more lines instead of widening the popup.
            textBlock.Padding = new Thickness(5, 5, 5, 5);
            textBlock.MaxWidth = 300;
            textBlock.FontFamily = new FontFamily("微软雅黑");
            textBlock.FontWeight = FontWeights.Normal;
            textBlock.TextWrapping = TextWrapping.Wrap;

            //一个渐变效果的边框
            GradientStopCollection gsd = new GradientStopCollection();
            // The brush below starts at (0.5,0) and ends at (0.5,1), so offset 0 is the top and
            // offset 1 the bottom. The fill therefore runs from white at the top to the bluish
            // grey at the bottom.
            GradientStop gs1 = new GradientStop(Color.FromRgb(204, 218, 232), 1);
            GradientStop gs2 = new GradientStop(Color.FromRgb(255, 255, 255), 0);

            gsd.Add(gs1); gsd.Add(gs2);
            Point p1 = new Point(0.5, 1);
            Point p2 = new Point(0.5, 0);
            LinearGradientBrush gradientBrush = new LinearGradientBrush(gsd, p2, p1);

            Border boder = new Border()
            {
                BorderBrush = new SolidColorBrush(Color.FromRgb(181, 184, 185)),
                Background = gradientBrush,
                BorderThickness = new Thickness(1,1,1,1),
                CornerRadius = new CornerRadius(2,2,2,2),
            };
            // This margin lies inside the popup. Because the popup allows transparency, the margin
            // shows as empty space around the bordered panel.
            boder.Margin = new Thickness(10, 10, 10, 10);

            Grid popupGrid = new Grid();
            
            popupGrid.Children.Add(textBlock);
            boder.Child = popupGrid;

            //一个简单的Popup
            popup = new Popup
            {
                Child = boder,
                PlacementTarget = this,
                Placement = PlacementMode.Mouse,
                AllowsTransparency = true,
                MinHeight = 40,
                MinWidth = 100,
            };
        }

        /// <summary>
        /// 自定义ListViewItem的ItemContainerStyle触发弹出窗口的Text
        /// </summary>
        public string PopupText
        {
            get { return (string)GetValue(PopupTextProperty); }
            set { SetValue(PopupTextProperty, value); }
        }

        /// <summary>
        /// 标志位，只允许ListViewItem的ItemContainerStyle使用
        /// </summary>
        public bool IsPopupOpen
        {
            get { return (bool)GetValue(IsPopupOpenProperty); }
            set { SetValue(IsPopupOpenProperty, value); }
        }

        /// <summary>
        /// PopupText 显示Popup窗口的内容
        /// </summary>
        public static readonly DependencyProperty PopupTextProperty =
            DependencyProperty.Register("PopupText", typeof(string), typeof(LCListViewItem),
            new FrameworkPropertyMetadata(new PropertyChangedCallback(PopupTextChanged)));

        /// <summary>
        /// IsPopupOpen用于绑定触发Popup窗口打开和关闭，触发器为ListViewItem的ItemContainerStyle使用,不能用于其他地方
        /// </summary>
        public static readonly DependencyProperty IsPopupOpenProperty =
            DependencyProperty.Register("IsPopupOpen", typeof(bool), typeof(LCListViewItem),
            new FrameworkPropertyMetadata(new PropertyChangedCallback(IsPopupOpenChanged)));

        private static void IsPopupOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LCListViewItem listViewItem = d as LCListViewItem;
            if (listViewItem != null)
            {
                // The cast to bool holds because the property is registered with that type; the
                // new value is passed straight to the popup.
                listViewItem.popup.IsOpen = (bool)e.NewValue;
            }
        }

        private static void PopupTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LCListViewItem listViewItem = d as LCListViewItem;
            if (listViewItem != null)
            {
                // Passes the new string unchanged to the popup's text block. The as-cast and null
                // check skip any object that is not one of these items.
                listViewItem.textBlock.Text = (string)e.NewValue;
            }
        } 

        #endregion Popup_Style_1
    }
}
