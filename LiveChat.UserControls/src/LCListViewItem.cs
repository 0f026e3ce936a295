/*
 * A list view item that carries its own hover bubble: a popup holding a wrapping text block inside
 * a bordered box with a gradient fill. The constructor builds the bubble once. After that, the
 * PopupText and IsPopupOpen dependency properties drive it through change callbacks, which write
 * into the text block and into the popup's IsOpen. The text colour follows a Replied value taken
 * from the data context.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;

namespace LiveChat.UserControls
{
    public class LCListViewItem : ListViewItem
    {
        /// <summary>
        /// Created in the constructor and not added to the item's visual tree, so it shows only
        /// when IsPopupOpen opens it.
        /// </summary>
        private Popup popup;
        private TextBlock textBlock;
        public string PopupText
        {
            get { return (string)GetValue(PopupTextProperty); }
            set { SetValue(PopupTextProperty, value); }
        }

        public bool IsPopupOpen
        {
            get { return (bool)GetValue(IsPopupOpenProperty); }
            set { SetValue(IsPopupOpenProperty, value); }
        }

        public static readonly DependencyProperty PopupTextProperty = DependencyProperty.Register("PopupText", typeof(string), typeof(LCListViewItem), new FrameworkPropertyMetadata(PopupTextChanged));
        public static readonly DependencyProperty IsPopupOpenProperty = DependencyProperty.Register("IsPopupOpen", typeof(bool), typeof(LCListViewItem), new FrameworkPropertyMetadata(IsPopupOpenChanged));
        /// <summary>
        /// Runs only when the value changes, so the default of false never triggers it. Setting
        /// true opens the bubble, and setting false closes it.
        /// </summary>
        private static void IsPopupOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LCListViewItem t = d as LCListViewItem;
            if (t != null)
            {
                t.popup.IsOpen = (Boolean)e.NewValue;
            }
        }

        /// <summary>
        /// Copies each new text straight into the bubble, so a null value leaves the bubble empty.
        /// </summary>
        private static void PopupTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LCListViewItem t = d as LCListViewItem;
            if (t != null)
            {
                t.textBlock.Text = (String)e.NewValue;
            }
        }

        public LCListViewItem()
        {

            //渐变画刷
            var gradient = new GradientStopCollection();
            // The brush is built with end as its start point, so the gradient runs from (0.5,0) at
            // the top to (0.5,1) at the bottom: white at offset 0 on top, fading to blue-gray at
            // offset 1 below.
            var point1 = new GradientStop(Color.FromRgb(204, 218, 232), 1);
            var point2 = new GradientStop(Color.FromRgb(255, 255, 255), 0);
            gradient.Add(point1);
            gradient.Add(point2);
            Point start = new Point(0.5, 1);
            Point end = new Point(0.5, 0);
            LinearGradientBrush backgroundBrush = new LinearGradientBrush(gradient, end, start);
            //文本控件
            textBlock = new TextBlock();
            textBlock.Padding = new Thickness(5, 5, 5, 5);
            // Text wraps at 300 units, so a long message makes the bubble taller, not wider.
            textBlock.MaxWidth = 300;
            textBlock.FontFamily = new System.Windows.Media.FontFamily("微软雅黑");
            textBlock.FontWeight = FontWeights.Normal;
            textBlock.TextWrapping = TextWrapping.Wrap;
          
            // With no source given, the path resolves against the text block's inherited
            // DataContext. Its Replied value goes through the converter to choose the text colour.
            Binding binding = new Binding("Replied");


            binding.Converter = new UnrepliedColorConverter();
            textBlock.SetBinding(TextBlock.ForegroundProperty, binding);
            //气泡样式
            Border bd = new Border()
            {
                BorderBrush = new SolidColorBrush(Color.FromRgb(181, 184, 185)),
                Background = backgroundBrush,
                BorderThickness = new Thickness(1, 1, 1, 1),
                CornerRadius = new CornerRadius(2, 2, 2, 2)
            };
            // This margin sits inside the popup. Because the popup allows transparency, it leaves
            // clear space around the bubble. The popup opens at the mouse pointer and is at least
            // 100 by 40 units.
            bd.Margin = new Thickness(10, 10, 10, 10);
            //宿主
            Grid grid = new Grid();
            grid.Children.Add(textBlock);
            bd.Child = grid;
            //气泡
            popup = new Popup()
            {
                Child = bd,
                PlacementTarget = this,
                Placement = PlacementMode.Mouse,
                AllowsTransparency = true,
                MinHeight=40,
                MinWidth=100
            };
          
        }
    }
}
