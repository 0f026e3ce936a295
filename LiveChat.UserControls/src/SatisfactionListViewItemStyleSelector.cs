/*
 * Builds a fresh Style in code for each satisfaction row of an LCListView. Rows alternate white
 * and another background by their index in the list, and all share a height of 24, a left margin
 * of 1 and a fixed gray foreground. The popup text is bound straight to the item's SC_Comment. A
 * mouse-over trigger changes the background and border and opens that popup, and a selection
 * trigger turns the text white.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using LiveChat.Entities;

namespace LiveChat.UserControls
{
	public class SatisfactionListViewItemStyleSelector : StyleSelector
	{
		public override Style SelectStyle(object item, DependencyObject container)
		{
			Style style = new Style();
			style.TargetType = typeof(LCListViewItem);
			Setter setter = new Setter();
			setter.Property = Control.BackgroundProperty;
			// The container must belong to an LCListView; otherwise the cast gives null and the
			// next line throws.
			LCListView lcListView = ItemsControl.ItemsControlFromItemContainer(container) as LCListView;
			int index = lcListView.ItemContainerGenerator.IndexFromContainer(container);
			// Even indexes such as 0 and 2 get white, while odd ones such as 1 and 3 get the other
			// brush.
			if (index % 2 == 0)
			{
				setter.Value = Brushes.White;
			}
			else
			{
				setter.Value = new SolidColorBrush(Color.FromRgb(237, 244, 249));
			}
			Setter setter3 = new Setter();
			setter3.Property = ListBoxItem.HeightProperty;
			setter3.Value = double.Parse("24");
			Setter setter4 = new Setter();
			setter4.Property = ListBoxItem.MarginProperty;
			setter4.Value = new Thickness(1.0, 0.0, 0.0, 0.0);
			Trigger trigger = new Trigger();
			trigger.Property = UIElement.IsMouseOverProperty;
			trigger.Value = true;
			Trigger trigger2 = new Trigger();
			trigger2.Property = LCListViewItem.IsSelectedProperty;
			trigger2.Value = true;
			Setter setter6 = new Setter();
			setter6.Property = Control.ForegroundProperty;
			setter6.Value = new SolidColorBrush(Color.FromRgb(101, 101, 101));
			SolidColorBrush myBrush = new SolidColorBrush(Color.FromRgb(255, 241, 89));
			Setter setter7 = new Setter();
			setter7.Property = Control.BackgroundProperty;
			setter7.Value = myBrush;
			Setter setter8 = new Setter();
			setter8.Property = Control.BorderThicknessProperty;
			setter8.Value = new Thickness(1.0, 1.0, 1.0, 1.0);
			Setter setter9 = new Setter();
			setter9.Property = Control.BorderBrushProperty;
			setter9.Value = new SolidColorBrush(Color.FromRgb(255, 241, 89));
			trigger.Setters.Add(setter7);
			trigger.Setters.Add(setter8);
			trigger.Setters.Add(setter9);
			Setter setter10 = new Setter();
			setter10.Property = Control.ForegroundProperty;
			setter10.Value = new SolidColorBrush(Colors.White);
			trigger2.Setters.Add(setter10);
			Setter setter11 = new Setter();
			setter11.Property = LCListViewItem.PopupTextProperty;
			setter11.Value = new Binding("SC_Comment");
			style.Setters.Add(setter11);
			Setter setter12 = new Setter();
			setter12.Property = LCListViewItem.IsPopupOpenProperty;
			setter12.Value = true;
			// The popup text is set for every row, but the popup is opened only while the mouse is
			// over the row.
			trigger.Setters.Add(setter12);
			style.Setters.Add(setter3);
			style.Setters.Add(setter6);
			style.Setters.Add(setter);
			style.Setters.Add(setter4);
			// While active, trigger setters outrank the style's own setters, so hover replaces the
			// alternating background and selection replaces the gray foreground.
			style.Triggers.Add(trigger);
			style.Triggers.Add(trigger2);
			return style;
		}
	}
}
