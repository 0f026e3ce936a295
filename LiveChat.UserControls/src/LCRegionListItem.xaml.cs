/*
 * List entry for one visitor category. It shows the category name with its visitor count and, when
 * clicked, asks its parent LCViewPageMainGrid to show that category's visitors. The owner sets
 * CategoryName and CategoryCount and then calls Init to write the title. Mouse enter and leave
 * switch the bd_nocurrent background between flat light gray and the GetLinearBg gradient. Select
 * marks the item as current.
 */
using LiveChat.CustomControls;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace LiveChat.UserControls
{
    /// <summary>
    /// LCRegionListItem.xaml 的交互逻辑
    /// </summary>
    public partial class LCRegionListItem : UserControl
    {
        /// <summary>
        /// Can be null; Select then only restyles the item and does not rebind any view.
        /// </summary>
        public LCViewPageMainGrid ParentMainGrid;
        #region Declare
        private string m_CategoryName;
        private int m_CategoryCount;
        ImageSource LastImageSource;

        #endregion
        public LCRegionListItem(LCViewPageMainGrid parentmaingrid)
        {
            this.InitializeComponent();
            this.ParentMainGrid = parentmaingrid;
        }

        #region Property Methods

        /// <summary>
        /// 目录名称
        /// </summary>
        public string CategoryName { get { return m_CategoryName; } set { m_CategoryName = value; } }

        /// <summary>
        /// 目录中访客总数
        /// </summary>
        public int CategoryCount { get { return m_CategoryCount; } set { m_CategoryCount = value; } }

        #endregion

        #region Public Methods
        public void Init()
        {
            // The update is queued at ContextIdle, so the name and count are read when the
            // callback runs, not when Init is called. For example, name "East" and count 3 give
            // "East(3)".
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new ThreadStart(() =>
            {
                this.Tb_Title.Text = string.Format("{0}({1})", this.m_CategoryName, this.m_CategoryCount);
            }));
        }

        #endregion
        #region Private Methods
        private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Select();
        }

        private void UserControl_MouseEnter(object sender, MouseEventArgs e)
        {
            this.bd_nocurrent.Background = new SolidColorBrush(Color.FromRgb(241, 241, 241));
            // A fixed width of 130 while hovered; setting NaN on leave hands the width back to
            // layout.
            this.bd_nocurrent.Width = 130;
        }

        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            this.bd_nocurrent.Background = GetLinearBg();
            this.bd_nocurrent.Width = double.NaN;

        }

        #endregion

        public void Select()
        {
            Select(Guid.Empty);
        }

        public void Select(Guid vid)
        {
            if (ParentMainGrid != null)
            {
                // The category name is the key for the rebind, and the refresh follows the rebind
                // so it shows the new data.
                ParentMainGrid.BindChinaVisitorView(this.m_CategoryName);
                ParentMainGrid.RefreshCOntrol();
            }
            // NaN lets bg_currentitem size to its content, showing the current-item look.
            this.bg_currentitem.Width = double.NaN;
            this.bd_nocurrent.Background = new SolidColorBrush(Colors.Transparent);
            this.Tb_Title.FontWeight = FontWeights.Bold;

        }

        #region Render Method

        /// <summary>
        /// Builds a new brush on each call that runs from gray at offset 0 to white at 0.8 along a
        /// nearly diagonal axis.
        /// </summary>
        public LinearGradientBrush GetLinearBg()
        {
            GradientStopCollection gc = new GradientStopCollection();
            GradientStop gs2 = new GradientStop(Color.FromRgb(219, 219, 219), 0);
            GradientStop gs3 = new GradientStop(Color.FromRgb(255, 255, 255), 0.8);
            Point p2 = new Point(1.007, 0.99);
            Point p1 = new Point(0, 0.02);
            gc.Add(gs2);
            gc.Add(gs3);
            return new LinearGradientBrush(gc, p1, p2);
        }

        #endregion





    }
}
