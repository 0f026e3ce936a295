/*
 * Shows one month of per-item counts as a sortable list and as animated bars whose heights are
 * scaled against the largest count. BindChartData reads each row's id and count, hands the three
 * scaled heights to DrawBar, and then starts the shared SB_BarGrow storyboard. DrawBar swaps in a
 * new height animation for each bar in that storyboard. ResetbarHeight stops the storyboard and
 * clears the list. Clicking a column header re-sorts the list and moves the arrow image between
 * header templates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using LiveChat.CustomControls;

namespace LiveChat.UserControls
{
	public partial class LCMonitorStatisticForMonth : System.Windows.Controls.UserControl
	{
		public LCMonitorDataCenter ParentControl;


		/// <summary>
		/// Length in seconds of each bar's animation; the last key frame is at 1.5 s, so the bar
		/// holds its final height for the rest of this time.
		/// </summary>
		public double adminSec = 3;

		/// <summary>
		/// Full-scale heights for the three growth stages; a bar with the largest count reaches
		/// these values.
		/// </summary>
		public double BaseBarHeight1 = 86;
		public double BaseBarHeight2 = 172;
		public double BaseBarHeight3 = 258;

		public LCMonitorStatisticForMonth(LCMonitorDataCenter parent)
		{
			this.InitializeComponent();
			this.ParentControl = parent;

		}

		/// <summary>
		/// Replaces bar id's animation in the shared storyboard; value1 to value3 are stage heights
		/// and value4 is the raw count shown in the tooltip.
		/// </summary>
		private void DrawBar(string id, double value1, double value2, double value3, int value4)
		{
			string hintString = value4.ToString("###,##0") + this.ParentControl.monitorMainGrid.GetDynamicString("M_Stat_Person");
			Label lb_bar_value = this.FindName("Lb_Bar" + id + "Value") as Label;
			if (lb_bar_value != null)
			{
				lb_bar_value.Content = "";
			}
			Border bd_bar = this.FindName("Bd_Bar" + id) as Border;
			// Without a matching Border there is nothing to animate, so the storyboard is left as
			// it is.
			if (bd_bar == null)
				return;
			bd_bar.ToolTip = hintString;

			// A zero height becomes 2 so a bar with no count stays visible.
			if (value1.Equals(0))
				value1=2;
			if (value2.Equals(0))
				value2=2;
			if (value3.Equals(0))
				value3=2;
			Storyboard sb = this.FindResource("SB_BarGrow") as Storyboard;
			sb.BeginTime = TimeSpan.FromSeconds(2);
			// Walks backward so RemoveAt does not shift unvisited entries; dropping this bar's old
			// animation keeps repeated binds from stacking two animations on one Border.
			for (int i = sb.Children.Count - 1; i >= 0; i--)
			{
				if (("Bd_Bar" + id).Equals(Storyboard.GetTargetName(sb.Children[i])))
					sb.Children.RemoveAt(i);
			}
			DoubleAnimationUsingKeyFrames da = new DoubleAnimationUsingKeyFrames();
			SplineDoubleKeyFrame DKF_0 = new SplineDoubleKeyFrame();
			SplineDoubleKeyFrame DKF_1 = new SplineDoubleKeyFrame();
			SplineDoubleKeyFrame DKF_2 = new SplineDoubleKeyFrame();
			SplineDoubleKeyFrame DKF_3 = new SplineDoubleKeyFrame();
			da.KeyFrames.Add(DKF_0);
			da.KeyFrames.Add(DKF_1);
			da.KeyFrames.Add(DKF_2);
			da.KeyFrames.Add(DKF_3);
			da.Duration = TimeSpan.FromSeconds(this.adminSec);
			// Key frames run 0 s to 1, 0.5 s to value1, 1 s to value2 and 1.5 s to value3, so the
			// bar grows in three steps.
			DKF_0.KeyTime = KeyTime.FromTimeSpan(TimeSpan.Zero);
			DKF_0.Value = 1;
			DKF_1.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0.5));

				DKF_1.Value = value1;


			DKF_2.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(1));

				DKF_2.Value = value2;

			DKF_3.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(1.5));

				DKF_3.Value = value3;
			sb.Children.Add(da);
			da.SetValue(Storyboard.TargetNameProperty, "Bd_Bar" + id);
			Storyboard.SetTargetProperty(da, new PropertyPath(Border.HeightProperty));
		}

		/// <summary>
		/// Expects column 0 to be the bar id and column 1 to be a count that parses as an integer.
		/// </summary>
		public void BindChartData(DataTable dt)
		{
			this.LB_NoData.Visibility = Visibility.Hidden;
			this.LV_ForMonth.DataContext = dt.DefaultView;
			int max = 0;
			int min = -1;
			foreach (DataRow dr in dt.Rows)
			{
				int count =Convert.ToInt32(dr[1].ToString());
				max = count > max ? count : max;
				if (min < 0 || count < min)
					min = count;
			}
			this.Lb_Line0.Content = "0";
			// The format "###,###" gives an empty string when max is 0.
			this.Lb_Line100.Content = max.ToString("###,###");
			this.Bd_Line20.Margin = new Thickness(0, 0, 10, 0);
			this.Bd_Line40.Margin = new Thickness(0, 0, 10, 0);
			this.Bd_Line60.Margin = new Thickness(0, 0, 10, 0);
			this.Bd_Line80.Margin = new Thickness(0, 0, 10, 0);

			foreach (DataRow dr in dt.Rows)
			{
				int count = Convert.ToInt32(dr[1].ToString());
				// Example: with max 200 and count 50, rate is 0.25 and the heights are 21.5, 43
				// and 64.5; when max is 0 every rate is 0, so DrawBar raises the heights to 2.
				double rate = max > 0 ? (double)count / (double)max : 0;
				double h1 = this.BaseBarHeight1 * rate;
				double h2 = this.BaseBarHeight2 * rate;
				double h3 = this.BaseBarHeight3 * rate;
				DrawBar(dr[0].ToString(), h1, h2, h3,count);
				
			}
			#region 畫圖
			Storyboard sb = this.FindResource("SB_BarGrow") as Storyboard;
			// Sets the delay used when the storyboard starts; it overrides the 2 s written by each
			// DrawBar call.
			sb.BeginTime = TimeSpan.FromSeconds(0.5);
			// Starting as controllable lets ResetbarHeight later call Remove on the same
			// storyboard and this control.
			sb.Begin(this, true);
			#endregion
		}


		public void ResetbarHeight()
		{

			Storyboard sb = this.FindResource("SB_BarGrow") as Storyboard;
			if( sb !=null)
			{
				try
				{
					// Removing the storyboard ends its hold on the bar heights; any exception is
					// swallowed.
					sb.Remove(this);
				}
				catch { }
			}
			this.LB_NoData.Visibility = Visibility.Visible;
			this.LV_ForMonth.DataContext=null;
		}

		private void PART_HeaderGripper_DragCompleted(object sender, DragCompletedEventArgs e)
		{
			foreach (GridViewColumn gridviewColumn in this.GV_ForMonth.Columns)
			{
				// Keeps every column except the one with header "ID" at least 40 wide after a
				// resize.
				if (gridviewColumn.Width <= 40 && gridviewColumn.Header.ToString() != "ID")
				{ gridviewColumn.Width = 40; }
			}
		}

		private void LV_ForMonth_Click(object sender, RoutedEventArgs e)
		{
			if (e.OriginalSource is GridViewColumnHeader)
			{
				GridViewColumnHeader header = e.OriginalSource as GridViewColumnHeader;
				GridViewColumn column = header.Column;  //如果點擊到不是GridViewColumn不會有反應
				if (column != null)
				{
					string sortPath = ((column.DisplayMemberBinding as Binding).Path.Path);
					SortDescriptionCollection sort = LV_ForMonth.Items.SortDescriptions;
					// The first sort is descending; after that, (direction + 1) % 2 flips the
					// current direction, even when a different column is clicked.
					ListSortDirection direction = ListSortDirection.Descending;
					if (sort.Count > 0)
					{ direction = (ListSortDirection)(((int)sort[0].Direction + 1) % 2); sort.Clear(); }
					sort.Add(new SortDescription(sortPath, direction));
					ClearSortArrow(LV_ForMonth, GV_ForMonth);
					ChangeSortArrow(e.OriginalSource as GridViewColumnHeader, direction);
				}
			}
		}

		/// <summary>
		/// 初始化，預設中有箭頭的欄位
		/// </summary>
		private void InitSortColumn()
		{
			try
			{
				// Looks up the header row inside the list's template and sets the arrow-up image
				// on the header child at index Columns.Count.
				GridViewHeaderRowPresenter presenter = GetDescendantByType(LV_ForMonth, typeof(GridViewHeaderRowPresenter)) as GridViewHeaderRowPresenter;
				GridViewColumnHeader header = VisualTreeHelper.GetChild(presenter, GV_ForMonth.Columns.Count) as GridViewColumnHeader;
				System.Windows.Controls.Image sortImage = header.Template.FindName("img_sort", header) as System.Windows.Controls.Image;
				if (sortImage != null)
				{
					sortImage.Source = new BitmapImage(new System.Uri(@"/LiveChat.UserControls;component/Images/arrowup.png", UriKind.Relative));
				}
			}
			catch (Exception) { }
		}

		/// <summary>
		/// 改變箭頭的方向
		/// </summary>
		/// <param name="header"></param>
		/// <param name="sortDirection"></param>
		private void ChangeSortArrow(GridViewColumnHeader header, ListSortDirection sortDirection)
		{
			try
			{
				System.Windows.Controls.Image sortImage = header.Template.FindName("img_sort", header) as System.Windows.Controls.Image;
				if (sortImage != null)
				{
					if (sortDirection.Equals(ListSortDirection.Ascending))
					{
						sortImage.Source = new BitmapImage(new System.Uri(@"/LiveChat.UserControls;component/Images/arrowup.png", UriKind.Relative));
					}
					else
					{
						sortImage.Source = new BitmapImage(new System.Uri(@"/LiveChat.UserControls;component/Images/arrowDown.png", UriKind.Relative));
					}
				}
			}
			catch (Exception) { }
		}

		/// <summary>
		/// 清除箭頭
		/// </summary>
		/// <param name="lv"></param>
		/// <param name="gv"></param>
		private void ClearSortArrow(ListView lv, GridView gv)
		{
			GridViewHeaderRowPresenter presenter = GetDescendantByType(lv, typeof(GridViewHeaderRowPresenter)) as GridViewHeaderRowPresenter;
			// Goes through Columns.Count + 1 children of the presenter, clearing the sort image in
			// each header template.
			for (int i = 0; i <= gv.Columns.Count; i++)
			{
				GridViewColumnHeader header = VisualTreeHelper.GetChild(presenter, i) as GridViewColumnHeader;
				System.Windows.Controls.Image sortImage = header.Template.FindName("img_sort", header) as System.Windows.Controls.Image;
				if (sortImage != null)
				{
					sortImage.Source = null;
				}
			}
		}

		/// <summary>
		/// 找出指定型別的子孫元素
		/// </summary>
		/// <param name="element">元素</param>
		/// <param name="type">元素要找的型別</param>
		/// <returns></returns>
		private static Visual GetDescendantByType(Visual element, Type type)
		{
			// Depth-first search that returns the first element whose runtime type exactly equals
			// type; subclasses do not match.
			if (element == null)
			{
				return null;
			}
			if (element.GetType() == type)
			{
				return element;
			}
			Visual foundElement = null;
			if (element is FrameworkElement)
			{
				(element as FrameworkElement).ApplyTemplate();
			}
			for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
			{
				Visual visual = VisualTreeHelper.GetChild(element, i) as Visual;
				foundElement = GetDescendantByType(visual, type);
				if (foundElement != null)
				{
					break;
				}
			}

			return foundElement;
		}
		/// <summary>
		/// Sets the initial arrow only once the list has loaded, because the header visuals it
		/// searches exist only then.
		/// </summary>
		private void LV_ForMonth_Loaded(object sender, RoutedEventArgs e)
		{
			InitSortColumn();
		}
	}
}
