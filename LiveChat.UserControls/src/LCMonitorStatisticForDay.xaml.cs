/*
 * Shows one day's statistics as a sortable list and an animated bar chart. BindChartData reads a
 * DataTable whose column 0 names a bar and column 1 holds a count. It finds the largest count,
 * scales each bar against it, and calls DrawBar, which puts that bar's keyframe animation into the
 * shared SB_BarGrow storyboard resource. The storyboard is started once all bars are added, and
 * ResetbarHeight removes it again and shows the no-data label. Clicking a column header flips the
 * list's sort and swaps the arrow images in the header templates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Data;

namespace LiveChat.UserControls
{
    public partial class LCMonitorStatisticForDay : UserControl
    {
        /// <summary>
        /// Used only in DrawBar, to read the localized unit string through monitorMainGrid, so it
        /// must be set before BindChartData runs.
        /// </summary>
        public LCMonitorDataCenter ParentControl;
        /// <summary>
        /// Length in seconds of each bar's keyframe animation; the last keyframe is at 1.5 s, so
        /// the bar holds its final height until this time ends.
        /// </summary>
        public double adminSec = 3;
        /// <summary>
        /// Each of the three base heights is multiplied by the bar's share of the largest count; a
        /// count of 50 against a max of 200 gives steps of 21.5, 43 and 64.5.
        /// </summary>
        public double BaseBarHeight1 =86.0;
        public double BaseBarHeight2 = 172.0;
        public double BaseBarHeight3 = 258.0;
        public LCMonitorStatisticForDay(LCMonitorDataCenter parent)
        {
            InitializeComponent();
            ParentControl = parent;
        }

        /// <summary>
        /// 画图
        /// </summary>
        /// <param name="value1">第一次增长的高度</param>
        /// <param name="value2">第二次增长的度高度</param>
        /// <param name="value3">最终高度</param>
        private void DrawBar(string id, double value1, double value2, double value3, int value4)
        {
            // With the format "###,##0", 0 prints as "0" and 1234 as "1,234", followed by the
            // localized unit.
            string tooltipValue = value4.ToString("###,##0") + ParentControl.monitorMainGrid.GetDynamicString("M_Stat_Person");
            Label lb = FindName("Lb_Bar" + id + "Value") as Label;
            if (lb != null)
            {
                lb.Content = "";
            }
            Border Bd_Bar = FindName("Bd_Bar" + id) as Border;
            // When no border matches the id, the method returns before touching the storyboard, so
            // that row gets no animation.
            if (Bd_Bar == null) return;
            Bd_Bar.ToolTip = tooltipValue;
            // A zero height is raised to 2, so a zero count still animates to a height of 2 rather
            // than 0.
            if (value1 == 0)
            {
                value1 = 2;
            }
            if (value2 == 0)
            {
                value2 = 2;
            }
            if (value3 == 0)
            {
                value3 = 2;
            }
            // Timelines that already target this border are removed first, so binding new data
            // does not leave several animations on the same bar.
            Storyboard sb_Grow = this.FindResource("SB_BarGrow") as Storyboard;
            foreach (Timeline old in sb_Grow.Children.Where(t => Storyboard.GetTargetName(t) == "Bd_Bar" + id).ToList())
                sb_Grow.Children.Remove(old);
            // BindChartData sets BeginTime to 0.5 before it calls Begin, so this value does not
            // reach the running storyboard.
            sb_Grow.BeginTime = TimeSpan.FromSeconds(2);
            DoubleAnimationUsingKeyFrames doubleKeyFrame = new DoubleAnimationUsingKeyFrames();//通过键帧的方式实现动画

            SplineDoubleKeyFrame doubleKeyFrame1 = new SplineDoubleKeyFrame();//关键帧1

            SplineDoubleKeyFrame doubleKeyFrame2 = new SplineDoubleKeyFrame();//关键帧2

            SplineDoubleKeyFrame doubleKeyFrame3 = new SplineDoubleKeyFrame();//关键帧3

            SplineDoubleKeyFrame doubleKeyFrame4 = new SplineDoubleKeyFrame();//关键帧4

            doubleKeyFrame.KeyFrames.Add(doubleKeyFrame1);
            doubleKeyFrame.KeyFrames.Add(doubleKeyFrame2);
            doubleKeyFrame.KeyFrames.Add(doubleKeyFrame3);
            doubleKeyFrame.KeyFrames.Add(doubleKeyFrame4);
            doubleKeyFrame.Duration = TimeSpan.FromSeconds(adminSec);

            // The bar starts at height 1 and passes value1 at 0.5 s, value2 at 1 s and value3 at
            // 1.5 s; for the tallest bar these are 86, 172 and 258.
            doubleKeyFrame1.KeyTime = KeyTime.FromTimeSpan(TimeSpan.Zero);
            doubleKeyFrame1.Value = 1;
              
            doubleKeyFrame2.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0.5));
            doubleKeyFrame2.Value = value1;

            doubleKeyFrame3.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(1));
            doubleKeyFrame3.Value = value2;

            doubleKeyFrame4.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(1.5));
            doubleKeyFrame4.Value = value3;
           
            sb_Grow.Children.Add(doubleKeyFrame);
            // The target is a name, not an object, so it is looked up in this control's name scope
            // when Begin(this, ...) runs.
            doubleKeyFrame.SetValue(Storyboard.TargetNameProperty, "Bd_Bar" + id.ToString());
            Storyboard.SetTargetProperty(doubleKeyFrame, new PropertyPath(Border.HeightProperty));
        }
        /// <summary>
        /// Rounds to the leading digit's place: pad is 10^(digits-1), so 302 gives pad 100 and m 2,
        /// which rounds down to 300. 347 gives m 47, which rounds up to 400, and 15 gives m 5,
        /// which rounds up to 20. Any value of 10 or less returns 5.
        /// </summary>
        private int GetLineNumber(int i)
        {
            if (i > 10)
            {
                int pad = Convert.ToInt32(("1").PadRight(i.ToString().Length, '0')); //最低位为0 就用高位
                int m = i % pad;
                if (m < 5)
                {
                    i = i - m;
                }
                else
                {
                    i = i + (pad - m);
                }
            }
            else
            {
                i = 5;
            }
            return i;
        }

        public void BindChartData(DataTable dt)
        {
            LB_NoData.Visibility = Visibility.Hidden;
            // The list binds to the table's DefaultView, which lets the header-click sort work on
            // its SortDescriptions.
            LV_ForDay.DataContext = dt.DefaultView;
            
            int maxValue = 0;//最大人数
            // -1 marks "no value yet", so the first row always sets the minimum.
            int minValue = -1;//最小人数
            foreach (DataRow dr in dt.Rows)
            {
                // Convert.ToInt32 on the cell text throws for empty or non-numeric cells.
                int curValue=Convert.ToInt32(dr[1].ToString());
                if (curValue > maxValue)
                {
                    maxValue = curValue;
                }
               if (minValue < 0 || curValue<minValue)
                {
                    minValue = curValue;
                }
            }
            Lb_Line0.Content = "0";
            // With the format "###,###", a maximum of 0 prints as an empty string.
            Lb_Line100.Content = maxValue.ToString("###,###");
            Bd_Line20.Margin = new Thickness(0, 0, 10, 0);
            Bd_Line40.Margin = new Thickness(0, 0, 10, 0);
            Bd_Line60.Margin = new Thickness(0, 0, 10, 0);
            Bd_Line80.Margin = new Thickness(0, 0, 10, 0);
            
            foreach (DataRow dr in dt.Rows)
            {
                double value=Convert.ToInt32(dr[1].ToString());
                // The check on maxValue avoids division by zero when every count is 0; a value of
                // 50 with a max of 200 gives 0.25.
                double percent = maxValue > 0 ? value / maxValue : 0;
                
                // The switch has only a default branch, so every row is drawn, with column 0 as
                // the bar id.
                switch (dr[0].ToString())
                {
                   
                    default:
                        DrawBar(dr[0].ToString(), BaseBarHeight1 * percent, BaseBarHeight2 * percent, BaseBarHeight3 * percent, Convert.ToInt32(dr[1].ToString()));
                        break;

                }
            }

            Storyboard sb_Grow = this.FindResource("SB_BarGrow") as Storyboard;
            sb_Grow.BeginTime = TimeSpan.FromSeconds(0.5);
            // Passing true makes the storyboard controllable, which ResetbarHeight needs in order
            // to call Remove(this).
            sb_Grow.Begin(this, true);
        }

        public void ResetbarHeight()
        {
          
            Storyboard sb = this.FindResource("SB_BarGrow") as Storyboard;
            if (sb != null)
            {
                try
                {
                    // Remove stops the storyboard's animations on this control and drops their
                    // animated heights; any exception is ignored.
                    sb.Remove(this);
                }
                catch
                { }
            }
            this.LB_NoData.Visibility = Visibility.Visible;
            LV_ForDay.DataContext = null;
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// After a header is resized, any column 40 wide or narrower is set back to 40, except one
        /// whose header reads "ID".
        /// </summary>
        private void PART_HeaderGripper_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            foreach (var item in GV_ForDay.Columns)
            {
                if (item.Width <= 40 && item.Header.ToString() != "ID")
                {
                    item.Width = 40;
                }
            }
        }

        private void LV_ForDay_Click(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is GridViewColumnHeader)
            {
                GridViewColumn gridViewColumn = (e.OriginalSource as GridViewColumnHeader).Column;

                if (gridViewColumn != null)
                {
                    // The sort key is the property path of the clicked column's
                    // DisplayMemberBinding.
                    string sortBy = ((System.Windows.Data.Binding)gridViewColumn.DisplayMemberBinding).Path.Path;
                    // 获取ListView中用于排序的集合(Items中的内容)
                    SortDescriptionCollection sortDescriptionCollection = LV_ForDay.Items.SortDescriptions;
                    // The first sort is descending. After that, the cast trick flips the existing
                    // direction (Ascending 0, Descending 1, so (d+1)%2 swaps them), even when a
                    // different column is clicked.
                    ListSortDirection sortDirection = ListSortDirection.Descending;
                    if (sortDescriptionCollection.Count > 0)
                    {
                        sortDirection = (ListSortDirection)(((int)sortDescriptionCollection[0].Direction + 1) % 2);
                        sortDescriptionCollection.Clear();
                    }
                    sortDescriptionCollection.Add(new SortDescription(sortBy, sortDirection));

                    // All arrows are cleared first, so only the clicked header shows one.
                    ClearSortArrow(LV_ForDay, GV_ForDay);
                    ChangeSortArrow(e.OriginalSource as GridViewColumnHeader, sortDirection);
                }
            }
        }

        private void InitSortColumn()
        {
            try
            {
                GridViewHeaderRowPresenter headerRowPresenter = (GridViewHeaderRowPresenter)GetDescendantByType(LV_ForDay, typeof(GridViewHeaderRowPresenter));
                // Takes the header presenter child at the index equal to the column count and
                // gives it the up arrow; errors are ignored.
                GridViewColumnHeader theHeader = (GridViewColumnHeader)VisualTreeHelper.GetChild(headerRowPresenter, GV_ForDay.Columns.Count);
                Image image = (Image)theHeader.Template.FindName("img_sort", theHeader);
                if (image != null)
                {
                    image.Source = new BitmapImage(new Uri("/LiveChat.UserControls;component/Images/arrowup.png", UriKind.Relative));
                }
            }
            catch (Exception ex)
            { }
        }

        private void ChangeSortArrow(GridViewColumnHeader header, ListSortDirection sortDirection)
        {
            try
            {
                // The arrow is an Image named img_sort inside the header's control template; a
                // header without it is left unchanged.
                Image image = (Image)header.Template.FindName("img_sort", header);
                if (image != null)
                {
                    if (sortDirection == ListSortDirection.Ascending)
                    {
                        image.Source = new BitmapImage(new Uri("/LiveChat.UserControls;component/Images/arrowup.png", UriKind.Relative));
                    }
                    else
                    {
                        image.Source = new BitmapImage(new Uri("/LiveChat.UserControls;component/Images/arrowDown.png", UriKind.Relative));
                    }
                }
            }
            catch (Exception ex)
            { }
        }

        private void ClearSortArrow(ListView lv, GridView gv)
        {
            GridViewHeaderRowPresenter headerRowPresenter = (GridViewHeaderRowPresenter)GetDescendantByType(lv, typeof(GridViewHeaderRowPresenter));
            // Visits presenter children 0 through Columns.Count, one more than the number of
            // columns, and clears each header's img_sort image.
            for (int i = 0; i <= gv.Columns.Count; i++)
            {
                GridViewColumnHeader theHeader = (GridViewColumnHeader)VisualTreeHelper.GetChild(headerRowPresenter, i);
                Image image = (Image)theHeader.Template.FindName("img_sort", theHeader);
                if (image != null)
                {
                    image.Source = null;
                }
            }
        }

        /// <summary>
        /// Searches depth-first and returns the first visual whose runtime type is exactly the
        /// given type (subclasses don't match), or null if none is found. ApplyTemplate is called
        /// first so that template children exist before they are counted.
        /// </summary>
        private static Visual GetDescendantByType(Visual element, Type type)
        {
            if (element == null) return null;
            if (element.GetType() == type) return element;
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
                    break;
            }
            return foundElement;
        }

        private void LV_ForDay_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs once the list is loaded, when its header template parts can be found.
            InitSortColumn();
        }

        private void LV_ForDay_LayoutUpdated(object sender, EventArgs e)
        {
         
        }

        private void LV_ForDay_Initialized(object sender, EventArgs e)
        {
           
        }

        private void LV_ForDay_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
          
        }

        private void LV_ForDay_SizeChanged(object sender, SizeChangedEventArgs e)
        {

        }
    }
}
