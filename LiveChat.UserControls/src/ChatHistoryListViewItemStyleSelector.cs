/*
 * Builds a fresh style for each history list row. Even rows get a white background and odd rows a
 * light tint, with fixed height, margin and text color. Mouse-over and selection triggers change
 * the background, border and text color. The owning LCListView's MyStyle setters are then appended
 * to the style.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;

namespace LiveChat.UserControls
{
    /// <summary>
    /// 根据奇偶数据项的不同，选择使用不同的style
    /// </summary>
    public class ChatHistoryListViewItemStyleSelector : StyleSelector
    {
        /// <summary>
        /// Called once per row container, so each row gets its own newly built Style rather than a
        /// shared one.
        /// </summary>
        public override Style SelectStyle(object item, DependencyObject container)//重写后，会根据不同的情况调用该方法  
        {
            Style style = new Style();
            style.TargetType = typeof(LCListViewItem);
            
            
            Setter styleSetter = new Setter();
            styleSetter.Property = Control.BackgroundProperty;

            // The row index comes from the owning list's container generator.
            LCListView lv = ItemsControl.ItemsControlFromItemContainer(container) as LCListView;
            int index = lv.ItemContainerGenerator.IndexFromContainer(container);
            // Rows alternate by index: 0 is white, 1 is tinted, 2 is white, and so on.
            if (index % 2 == 0)//偶数行  
            {
                styleSetter.Value = Brushes.White;
            }
            else
            {
                styleSetter.Value = new SolidColorBrush(Color.FromRgb(237,244,249));
            }

            //listviewitem高度
            Setter styleSetterHeight = new Setter();
            styleSetterHeight.Property = FrameworkElement.HeightProperty;
            // Parsing "24" gives a fixed row height of 24.
            styleSetterHeight.Value = double.Parse("24");
            Setter styleSetterMargin = new Setter();
            styleSetterMargin.Property = FrameworkElement.MarginProperty;
            // A 1-unit left margin with no top, right or bottom margin.
            styleSetterMargin.Value=new Thickness(1,0,0,0);

            //文字颜色
            Setter styleSetterForeground = new Setter();
            styleSetterForeground.Property = Control.ForegroundProperty;
            styleSetterForeground.Value = new SolidColorBrush(Color.FromRgb(101, 101, 101));
            
            //鼠标经过时背景色
            Trigger IsMouseOverTrigger = new Trigger();
            // While the pointer is over a row, the row gets a yellow background, no border
            // thickness and a matching border brush.
            IsMouseOverTrigger.Property = UIElement.IsMouseOverProperty;
            IsMouseOverTrigger.Value = true;
            
            Brush MouseOverBorderColorBrush = new LinearGradientBrush( 
                new GradientStopCollection( 
                new GradientStop[] 
                    { 
                    
                    new GradientStop(Color.FromRgb(246, 237, 157), 1), 
                
                    new GradientStop(Color.FromRgb(246, 237, 157), 0.501), 
                    new GradientStop(Color.FromRgb(252, 250, 226), 0.499), 
                    new GradientStop(Color.FromRgb(252, 250, 226), 0) 
                    } 
                    ), 
                new Point(0.5, 0), new Point(0.5, 1)
                );
            Brush MouseOverBackBrush = new SolidColorBrush(Color.FromRgb(255, 241, 89));

            Setter styleSetter0 = new Setter();
            styleSetter0.Property = Control.BackgroundProperty;
            styleSetter0.Value = MouseOverBackBrush;            

            Setter styleSetter1 = new Setter();
            styleSetter1.Property = Control.BorderThicknessProperty;
            styleSetter1.Value=new Thickness(0,0,0,0);
            
            Setter styleSetter2 = new Setter();
            styleSetter2.Property = Control.BorderBrushProperty;
            styleSetter2.Value = new SolidColorBrush(Color.FromRgb(255, 241, 89));            

            IsMouseOverTrigger.Setters.Add(styleSetter0);
            IsMouseOverTrigger.Setters.Add(styleSetter1);
            IsMouseOverTrigger.Setters.Add(styleSetter2);

            //选中行文字颜色
            Trigger IsSelectedTrigger = new Trigger();
            // A selected row's text turns white; its background is left to the other setters.
            IsSelectedTrigger.Property = ListBoxItem.IsSelectedProperty;
            IsSelectedTrigger.Value = true;            
            Setter styleIsSelectedSetter1 = new Setter();
            styleIsSelectedSetter1.Property = Control.ForegroundProperty;
            styleIsSelectedSetter1.Value = new SolidColorBrush(System.Windows.Media.Colors.White);            
            IsSelectedTrigger.Setters.Add(styleIsSelectedSetter1);            

            // Base setters are added before the list's own ones below, so MyStyle entries come
            // after these in the collection.
            style.Setters.Add(styleSetterHeight);
            style.Setters.Add(styleSetterForeground);
            style.Setters.Add(styleSetter);
            style.Setters.Add(styleSetterMargin);            
            style.Triggers.Add(IsMouseOverTrigger);
            style.Triggers.Add(IsSelectedTrigger);

            // Copies each setter from the list's MyStyle into this row's style; any failure here
            // is ignored and the style built so far is returned.
            try
            {
                if (lv != null)
                {
                    if(lv.MyStyle != null)
                    {
                        foreach (SetterBase sb in lv.MyStyle.Setters)
                        {
                            style.Setters.Add(sb);
                        }
                    }
                }
            }
            catch { }
            return style;
        }
    }
}
