/*
 * Shows a week of per-day counts as a bar chart and as a sortable list. BindChartData binds the
 * table to the list, finds the largest count, and scales each row to three heights. DrawBar adds
 * one keyframe height animation per bar to the shared SB_BarGrow storyboard, and BindChartData
 * starts that storyboard once after every row is drawn. ResetbarHeight removes the storyboard's
 * effect and shows the no-data label again. A click on a list header flips the sort direction, and
 * the arrow images are swapped through template lookups found by a visual-tree search.
 */
using System;
using System.Windows;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace LiveChat.UserControls
{
    public partial class LCMonitorStatisticForWeek : UserControl
    {
        /// <summary>
        /// Parent data center; DrawBar uses its main grid to get the unit text added to each
        /// tooltip.
        /// </summary>
        public LCMonitorDataCenter ParentControl;
        /// <summary>
        /// Length of each bar animation in seconds. The last keyframe sits at 1.5 s, so with 3.0
        /// the bar holds its final height for the rest of the run.
        /// </summary>
        public Double adminSec = 3.0;
        /// <summary>
        /// Three growth stages for a bar at the week's maximum. The last one, 258, matches the
        /// chart row height, so the tallest bar fills the plot area.
        /// </summary>
        public double BaseBarHeight1 = 86;
        public double BaseBarHeight2 = 172;
        public double BaseBarHeight3 = 258;

        public LCMonitorStatisticForWeek(LCMonitorDataCenter parent)
        {
            InitializeComponent();
            this.ParentControl = parent;
        }

        /// <summary>
        /// Sets up one bar's animation but does not start it. The id is the zero-based day index
        /// that selects Bd_{id} and Lb_{id}Value. value1 to value3 are the heights reached at 0.5
        /// s, 1 s and 1.5 s, and value4 is the raw count used for the tooltip.
        /// </summary>
        private void DrawBar(string id, double value1, double value2, double value3, int value4)
        {
            //计算用户数 
            string tempStr = value4.ToString("###,##0") + this.ParentControl.monitorMainGrid.GetDynamicString("M_Stat_Person");
            // The value label is blanked, so the count appears only in the bar's tooltip.
            Label l = this.FindName("Lb_" + id + "Value") as Label;
            if (l != null)
                l.Content = "";

            Border b = this.FindName("Bd_" + id) as Border;
            if (b == null)
                return;

            b.ToolTip = tempStr;

            // A zero stage height is raised to 2, the bar's default height in the layout, so a
            // zero-count day still shows a thin bar. For example, a count of 0 gives rate 0, and
            // the keyframes run 1, 2, 2, 2.
            if (value1 == 0) value1 = 2;
            if (value2 == 0) value2 = 2;
            if (value3 == 0) value3 = 2;

            Storyboard sb = this.FindResource("SB_BarGrow") as Storyboard;
            sb.BeginTime = TimeSpan.FromSeconds(2);

            System.Windows.Media.Animation.DoubleAnimationUsingKeyFrames dak = new System.Windows.Media.Animation.DoubleAnimationUsingKeyFrames();
            System.Windows.Media.Animation.SplineDoubleKeyFrame skf = new System.Windows.Media.Animation.SplineDoubleKeyFrame();
            System.Windows.Media.Animation.SplineDoubleKeyFrame skf1 = new System.Windows.Media.Animation.SplineDoubleKeyFrame();
            System.Windows.Media.Animation.SplineDoubleKeyFrame skf2 = new System.Windows.Media.Animation.SplineDoubleKeyFrame();
            System.Windows.Media.Animation.SplineDoubleKeyFrame skf3 = new System.Windows.Media.Animation.SplineDoubleKeyFrame();

            // The four keyframes make the bar step from 1 up through the three stage heights. For
            // example, with a max of 500 and a value of 250, the rate is 0.5 and the bar reaches
            // 43, 86 and 129.
            dak.KeyFrames.Add(skf);
            dak.KeyFrames.Add(skf1);
            dak.KeyFrames.Add(skf2);
            dak.KeyFrames.Add(skf3);

            dak.Duration = TimeSpan.FromSeconds(adminSec);
            skf.KeyTime = System.Windows.Media.Animation.KeyTime.FromTimeSpan(TimeSpan.Zero);
            skf.Value = 1;
            skf1.KeyTime = System.Windows.Media.Animation.KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0.5));
            skf1.Value = value1;
            skf2.KeyTime = System.Windows.Media.Animation.KeyTime.FromTimeSpan(TimeSpan.FromSeconds(1));
            skf2.Value = value2;
            skf3.KeyTime = System.Windows.Media.Animation.KeyTime.FromTimeSpan(TimeSpan.FromSeconds(1.5));
            skf3.Value = value3;
            sb.Children.Add(dak);

            // The target is given by name. It is resolved in this control's name scope when
            // BindChartData calls Begin(this).
            dak.SetValue(Storyboard.TargetNameProperty, "Bd_" + id);
            Storyboard.SetTargetProperty(dak, new PropertyPath(HeightProperty));
        }

        /// <summary>
        /// Clears the chart and list back to the no-data state. Removing the controllable
        /// storyboard drops its animated heights, so every bar returns to its layout height.
        /// </summary>
        public void ResetbarHeight()
        {
            Storyboard sb = this.FindResource("SB_BarGrow") as Storyboard;
            if (sb != null)
            {
                try
                {
                    // Failures from Remove, such as when the storyboard was never started on this
                    // control, are ignored.
                    sb.Remove(this);
                }
                catch { }
            }
            LB_NoData.Visibility = Visibility.Visible;
            LV_ForWeek.DataContext = null;
        }

        /// <summary>
        /// 绑定图表
        /// </summary>
        /// <param name="dt"></param>
        public void BindChartData(System.Data.DataTable dt)
        {
            // Column 0 of each row must hold a day number from 1 to 7, and column 1 must hold the
            // count. A value that does not parse as an integer makes Convert.ToInt32 throw.
            LB_NoData.Visibility = Visibility.Hidden;
            LV_ForWeek.DataContext = dt.DefaultView;

            // First pass: find the week's maximum, which sets the 100% scale line and the divisor
            // for every bar.
            int maxValue = 0;
            int minValue = -1;
            foreach (System.Data.DataRow r in dt.Rows)
            {
                int colValue = Convert.ToInt32(r[1].ToString());
                if (colValue > maxValue)
                    maxValue = colValue;
                if (minValue < 0 || colValue < minValue)
                    minValue = colValue;
            }

            Lb_Line0.Content = "0";
            Lb_Line100.Content = maxValue.ToString("###,###");

            // The inner gridlines get a right margin of 10, so they stop short of the right edge.
            Bd_Line20.Margin = new Thickness(0, 0, 10, 0);
            Bd_Line40.Margin = new Thickness(0, 0, 10, 0);
            Bd_Line60.Margin = new Thickness(0, 0, 10, 0);
            Bd_Line80.Margin = new Thickness(0, 0, 10, 0);

            (this.FindResource("SB_BarGrow") as Storyboard).Children.Clear();
            foreach (System.Data.DataRow r in dt.Rows)
            {
                int colValue = Convert.ToInt32(r[1].ToString());
                // If every count is 0, the maximum stays 0. The rate is then forced to 0 to avoid
                // dividing by zero.
                double rate = maxValue == 0 ? 0 : (double)colValue / maxValue;
                // The day number is shifted to a zero-based index. For example, a day value of 3
                // gives index 2, which draws Bd_2 under "Wed".
                int columnid = Convert.ToInt32(r[0].ToString()) - 1;

                DrawBar(columnid.ToString(), BaseBarHeight1 * rate, BaseBarHeight2 * rate, BaseBarHeight3 * rate, colValue);
            }

            Storyboard sb = this.FindResource("SB_BarGrow") as Storyboard;
            sb.BeginTime = TimeSpan.FromSeconds(0.5);
            // Passing true makes the storyboard controllable, and ResetbarHeight's Remove(this)
            // needs that. All bars animate together, after a delay of 0.5 s.
            sb.Begin(this, true);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// After a header is resized, any column left at 40 px or narrower is widened back to 40.
        /// The exception is a column whose header text is "ID".
        /// </summary>
        private void PART_HeaderGripper_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            foreach (GridViewColumn gvc in this.GV_ForWeek.Columns)
            {
                if (gvc.Width <= 40 && gvc.Header.ToString() != "ID")
                    gvc.Width = 40;
            }
        }

        #region Event

        /// <summary>
        /// Handles every button click that bubbles up from the list. Only column header clicks act,
        /// and each one sorts by that column's display binding path.
        /// </summary>
        private void LV_ForWeek_Click(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is GridViewColumnHeader)
            {
                GridViewColumn gc = (e.OriginalSource as GridViewColumnHeader).Column;
                if (gc != null)
                {
                    string field = ((gc.DisplayMemberBinding as System.Windows.Data.Binding).Path.Path);
                    SortDescriptionCollection sdc = this.LV_ForWeek.Items.SortDescriptions;
                    // With no sort in place, the first click sorts descending. After that, the
                    // direction flips from the current sort whichever column is clicked:
                    // Descending (1) becomes (1+1)%2 = 0, Ascending, and Ascending becomes
                    // Descending.
                    ListSortDirection ls = ListSortDirection.Descending;
                    if (sdc.Count > 0)
                    {
                        //排序状态
                        ls = (ListSortDirection)(((int)sdc[0].Direction + 1) % 2);
                        // Clearing keeps a single sort key, so the new column replaces the old
                        // one.
                        sdc.Clear();
                    }
                    sdc.Add(new SortDescription(field, ls));
                    // All arrows are cleared first so that only the clicked header ends up showing
                    // one.
                    ClearSortArrow(this.LV_ForWeek, this.GV_ForWeek);
                    ChangeSortArrow(e.OriginalSource as GridViewColumnHeader, ls);
                }
            }
        }

        #endregion Event

        #region Function

        /// <summary>
        /// Finds the header row presenter in the list's visual tree and sets the up arrow on the
        /// header at child index equal to the column count. Any failure is ignored.
        /// </summary>
        private void InitSortColumn()
        {
            try
            {
                GridViewHeaderRowPresenter gridViewHeaderRowPresenter = GetDescendantByType(LV_ForWeek,
                    typeof(GridViewHeaderRowPresenter)) as GridViewHeaderRowPresenter;
                GridViewColumnHeader header = (VisualTreeHelper.GetChild(gridViewHeaderRowPresenter,
                    this.GV_ForWeek.Columns.Count) as GridViewColumnHeader);

                Image img = header.Template.FindName("img_sort", header) as Image;
                if (img != null)
                    //以下使升序箭头显示（倒序）
                    img.Source = new System.Windows.Media.Imaging.BitmapImage(
                        new Uri("/LiveChat.UserControls;component/Images/arrowup.png", UriKind.Relative));
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 改变排序列头排序图标
        /// </summary>
        /// <param name="header"></param>
        /// <param name="sortDirection"></param>
        private void ChangeSortArrow(GridViewColumnHeader header, ListSortDirection sortDirection)
        {
            try
            {
                // The image lives inside the header's template, so it is found through
                // Template.FindName with the header as the templated parent.
                Image img = header.Template.FindName("img_sort", header) as Image;
                if (img != null)
                {
                    if (sortDirection == ListSortDirection.Ascending)
                    {
                        //升序排序
                        img.Source = new System.Windows.Media.Imaging.BitmapImage(
                            new Uri("/LiveChat.UserControls;component/Images/arrowup.png", UriKind.Relative));
                    }
                    else
                    {
                        //降序排序
                        img.Source = new System.Windows.Media.Imaging.BitmapImage(
                            new Uri("/LiveChat.UserControls;component/Images/arrowDown.png", UriKind.Relative));
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 清空排序图标
        /// </summary>
        /// <param name="lv"></param>
        /// <param name="gv"></param>
        private void ClearSortArrow(ListView lv, GridView gv)
        {
            // Walks the header row presenter's children from index 0 through the column count and
            // blanks each header's sort image.
            GridViewHeaderRowPresenter gridViewHeaderRowPresenter = GetDescendantByType(lv,
                typeof(GridViewHeaderRowPresenter)) as GridViewHeaderRowPresenter;

            for (int i = 0; i <= gv.Columns.Count; i++)
            {
                GridViewColumnHeader header = (VisualTreeHelper.GetChild(gridViewHeaderRowPresenter, i) as GridViewColumnHeader);

                Image img = header.Template.FindName("img_sort", header) as Image;
                if (img != null)
                {
                    img.Source = null;
                }
            }
        }

        /// <summary>
        /// 根据类型查找指定元素
        /// </summary>
        /// <param name="element"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        private static Visual GetDescendantByType(Visual element, Type type)
        {
            // Searches depth-first and returns the first element whose runtime type equals the
            // given type exactly. Subclasses do not match.
            if (element == null) return null;
            if (element.GetType() == type) return element;
            Visual foundElement = null;
            // The template is applied before the search goes down, so a control that has not been
            // rendered yet still has children to search.
            if (element is FrameworkElement)
                (element as FrameworkElement).ApplyTemplate();

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                Visual visual = VisualTreeHelper.GetChild(element, i) as Visual;
                foundElement = GetDescendantByType(visual, type);
                if (foundElement != null)
                    break;
            }
            return foundElement;
        }
        #endregion Function

        private void LV_ForWeek_Loaded(object sender, RoutedEventArgs e)
        {
            InitSortColumn();
        }
    }
}
