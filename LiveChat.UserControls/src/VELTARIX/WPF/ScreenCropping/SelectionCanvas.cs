/*
 * A canvas on which the user drags out a rectangular selection and then resizes it with eight
 * thumbs. A left-button press records the anchor point and captures the mouse. Each move rebuilds
 * the CroppedArea grid from the anchor and the current point and raises CroppingImage. The release
 * records InitPoint, raises CropImage and adds the thumbs inside CroppedArea. A thumb drag goes
 * through HandleThumb, which scales the drag deltas by that thumb's coefficients into a new margin
 * and size, moves the thumbs and raises CroppingImage again. Both events bubble, so a parent
 * element can handle them.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls.Primitives;

namespace VELTARIX.WPF.ScreenCropping
{
    public class SelectionCanvas : Canvas
    {

        /// <summary>
        /// Drag anchor in canvas coordinates; it is set only by a press that arrives while the
        /// mouse is not captured.
        /// </summary>
        private Point MousePoint = new Point();
        /// <summary>
        /// Created on the first captured mouse move; it is the parent of the border, the size label
        /// and the thumbs.
        /// </summary>
        public Grid CroppedArea = null;
        /// <summary>
        /// Canvas left and top of CroppedArea at the moment the button is released.
        /// </summary>
        public Point InitPoint = new Point();
        #region screencropping thumbs
        private Label PixText;
        private Border CroppingBorder;
        private SCThumb sct_top;
        private SCThumb sct_left;
        private SCThumb sct_bottom;
        private SCThumb sct_right;
        private SCThumb sct_topleft;
        private SCThumb sct_topright;
        private SCThumb sct_bottomleft;
        private SCThumb sct_bottomright;
        /// <summary>
        /// Scratch rectangle used by HandleThumb; after each drag it holds the origin-based
        /// rectangle the thumbs were placed from.
        /// </summary>
        public Rect rc_setthumbs = new Rect();
        public double newleft = 0;
        public double newtop = 0;
        /// <summary>
        /// Thumb that handled the most recent drag.
        /// </summary>
        public SCThumb curCropThumb;
        #endregion

        /// <summary>
        /// Instance field filled once in the constructor, either from an existing registration or
        /// from a new one.
        /// </summary>
        public readonly RoutedEvent CroppingImageEvent;
        public event RoutedEventHandler CroppingImage
        {
            add { AddHandler(CroppingImageEvent, value); }
            remove { RemoveHandler(CroppingImageEvent, value); }
        }
        public readonly RoutedEvent CropImageEvent;
        public event RoutedEventHandler CropImage
        {
            add { AddHandler(CropImageEvent, value); }
            remove { RemoveHandler(CropImageEvent, value); }
        }
        public SelectionCanvas()
        {
            // EventManager rejects a second registration of the same name for the same owner type.
            // Because these fields belong to the instance, every canvas after the first reuses the
            // events already registered for SelectionCanvas.
            RoutedEvent[] events = EventManager.GetRoutedEventsForOwner(typeof(SelectionCanvas));
            if (events != null)
            {
                foreach (RoutedEvent routedEvent in events)
                {
                    if (routedEvent.Name == "CropImage")
                        CropImageEvent = routedEvent;
                    if (routedEvent.Name == "CroppingImage")
                        CroppingImageEvent = routedEvent;
                }
            }
            if (CropImageEvent == null)
                CropImageEvent = EventManager.RegisterRoutedEvent("CropImage", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SelectionCanvas));
            if (CroppingImageEvent == null)
                CroppingImageEvent = EventManager.RegisterRoutedEvent("CroppingImage", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SelectionCanvas));
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // A press during a capture is ignored, so the anchor cannot move while a drag is in
            // progress.
            if (!IsMouseCaptured)
            {
                MousePoint = e.GetPosition(this);
                CaptureMouse();
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (IsMouseCaptured && CroppedArea != null)
            {
                ReleaseMouseCapture();
                InitPoint = new Point(System.Windows.Controls.Canvas.GetLeft(CroppedArea), System.Windows.Controls.Canvas.GetTop(CroppedArea));
                // CropImage is raised before the thumbs are built, so its handlers see CroppedArea
                // without them on the first release.
                this.RaiseEvent(new RoutedEventArgs(CropImageEvent, this));
                InitScreenCroppingThumbs();
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (IsMouseCaptured)
            {
                // The selection is rebuilt from the anchor on every move, and handlers of
                // CroppingImage then see the updated size.
                SetCroppedArea(e);
                this.RaiseEvent(new RoutedEventArgs(CroppingImageEvent, this));
            }
        }

        private void SetCroppedArea(MouseEventArgs e)
        {
            Point mousePoint = e.GetPosition(this);

            // Created lazily, so a press and release with no movement leaves CroppedArea null.
            if (CroppedArea == null)
            {
                CroppedArea = new Grid();
                CroppedArea.Background = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
                CroppingBorder = new Border();
                CroppedArea.Children.Add(CroppingBorder);
                this.Children.Add(CroppedArea);
            }
            if (PixText == null)
            {
                PixText = new Label();
                PixText.FontFamily = new FontFamily("Tahoma");
                PixText.Height = 28;
                PixText.Width = 100;
                CroppedArea.Children.Add(PixText);
                PixText.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                PixText.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            }

            // Works for a drag in any direction. Example: anchor (100,50) and mouse (40,80) give
            // width 60, height 30, left 40 and top 50.
            double width = Math.Abs(MousePoint.X - mousePoint.X);
            double height = Math.Abs(MousePoint.Y - mousePoint.Y);
            double left = Math.Min(MousePoint.X, mousePoint.X);
            double top = Math.Min(MousePoint.Y, mousePoint.Y);

            CroppedArea.Margin = new Thickness(0);
            CroppedArea.Width = width;
            CroppedArea.Height = height;
            System.Windows.Controls.Canvas.SetLeft(CroppedArea, left);
            System.Windows.Controls.Canvas.SetTop(CroppedArea, top);
            // Shows the size as "60 x 30" during the first drag; HandleThumb later writes "60,30".
            PixText.Content = width.ToString() + " x " + height.ToString();
            System.Windows.Controls.Canvas.SetLeft(PixText, left);
            System.Windows.Controls.Canvas.SetTop(PixText, top);
        }


        private void InitScreenCroppingThumbs()
        {
            if (CroppedArea == null)
            {
                CroppedArea = new Grid();
                CroppedArea.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                CroppedArea.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
            }

            // Each ref call fills the field itself. Thumbs that already exist are kept, so a
            // second release adds no new thumb elements.
            bool firstBuild = sct_top == null;
            BuildSCThumbs(ref sct_top, Cursors.SizeNS, "Top");
            BuildSCThumbs(ref sct_bottom, Cursors.SizeNS, "Bottom");
            BuildSCThumbs(ref sct_left, Cursors.SizeWE, "Left");
            BuildSCThumbs(ref sct_right, Cursors.SizeWE, "Right");
            BuildSCThumbs(ref sct_topleft, Cursors.SizeNWSE, "TopLeft");
            BuildSCThumbs(ref sct_topright, Cursors.SizeNESW, "TopRight");
            BuildSCThumbs(ref sct_bottomleft, Cursors.SizeNESW, "BottomLeft");
            BuildSCThumbs(ref sct_bottomright, Cursors.SizeNWSE, "BottomRight");

            if (firstBuild)
            {
                sct_bottomleft.DragDelta += new DragDeltaEventHandler(HandleBottomLeft);
                sct_bottomright.DragDelta += new DragDeltaEventHandler(HandleBottomRight);
                sct_topleft.DragDelta += new DragDeltaEventHandler(HandleTopLeft);
                sct_topright.DragDelta += new DragDeltaEventHandler(HandleTopRight);
                sct_top.DragDelta += new DragDeltaEventHandler(HandleTop);
                sct_bottom.DragDelta += new DragDeltaEventHandler(HandleBottom);
                sct_right.DragDelta += new DragDeltaEventHandler(HandleRight);
                sct_left.DragDelta += new DragDeltaEventHandler(HandleLeft);
            }

            // Lays out the thumbs using CroppedArea's current rendered size.
            Arrange();
        }

        private void BuildSCThumbs(ref SCThumb sct, Cursor crs, string posname)
        {
            // Returns early so that each position gets only one thumb inside CroppedArea.
            if (sct != null)
                return;

            sct = new SCThumb(posname);
            sct.Cursor = crs;
            CroppedArea.Children.Add(sct);
        }

        private void Arrange()
        {
            // The rectangle starts at 0,0 because the thumbs are children of CroppedArea and are
            // placed in its own coordinates.
            Rect rc = new Rect(0d, 0d, CroppedArea.RenderSize.Width, CroppedArea.RenderSize.Height);
            SetThumbs(rc);
            CroppedArea.Arrange(rc);
        }

        private void SetThumbs(Rect rc)
        {
            // Corners go on the rectangle's corners and edge thumbs on the edge midpoints.
            // Example: for 60 by 30, the top thumb is at (30,0) and the right thumb at (60,15).
            sct_bottomright.SetPos(rc.Right, rc.Bottom);
            sct_topleft.SetPos(rc.Left, rc.Top);
            sct_topright.SetPos(rc.Right, rc.Top);
            sct_bottomleft.SetPos(rc.Left, rc.Bottom);
            sct_top.SetPos(rc.Left + (rc.Width / 2), rc.Top);
            sct_bottom.SetPos(rc.Left + (rc.Width / 2), rc.Bottom);
            sct_left.SetPos(rc.Left, rc.Top + (rc.Height / 2));
            sct_right.SetPos(rc.Right, rc.Top + (rc.Height / 2));
        }

        /// <summary>
        /// drcL and drcT tell how much of dx and dy moves the left and top edges; drcW and drcH
        /// tell how much they change the width and height. Example for TopLeft (1,1,-1,-1): with
        /// width 30 and dx 10, left moves by 10 and width becomes 20.
        /// </summary>
        private void HandleThumb(SCThumb targethumb, double drcL, double drcT, double drcW, double drcH, double dx, double dy)
        {
            // Position is read from Margin, which HandleThumb itself writes; the initial drag
            // places CroppedArea through Canvas.Left and Canvas.Top instead.
            rc_setthumbs = new Rect(CroppedArea.Margin.Left, CroppedArea.Margin.Top, CroppedArea.Width, CroppedArea.Height);
            // Clamps dx so the width stops at zero. Example: width 30, drcW -1, dx 40 gives -10,
            // so dx becomes 30, the width becomes 0 and the left edge moves by 30. A zero
            // coefficient never triggers this, so no division by zero occurs.
            if (rc_setthumbs.Width + (drcW * dx) < 0d) //画框过小
                dx = -rc_setthumbs.Width / drcW;
            if (rc_setthumbs.Height + (drcH * dy) < 0d)//画框过小
                dy = -rc_setthumbs.Height / drcH;
            rc_setthumbs = new Rect(rc_setthumbs.Left + (drcL * dx), rc_setthumbs.Top + (drcT * dy), rc_setthumbs.Width + (drcW * dx), rc_setthumbs.Height + (drcH * dy));
            PixText.Content = string.Format("{0},{1}", rc_setthumbs.Width.ToString(), rc_setthumbs.Height.ToString());
            CroppedArea.SetValue(FrameworkElement.MarginProperty, new System.Windows.Thickness(rc_setthumbs.Left, rc_setthumbs.Top, 0, 0));
            CroppedArea.Width = rc_setthumbs.Width;
            CroppedArea.Height = rc_setthumbs.Height;
            // Reset to the origin before placing the thumbs, which sit in CroppedArea's own
            // coordinates.
            rc_setthumbs = new Rect(0d, 0d, CroppedArea.Width, CroppedArea.Height);
            SetThumbs(rc_setthumbs);
            curCropThumb = targethumb;
            // Raised after every drag step, the same as during the initial drag.
            this.RaiseEvent(new RoutedEventArgs(CroppingImageEvent, this));
        }

        private void HandleTop(object sender, DragDeltaEventArgs args)
        {
            // Top edge: dy moves the top and shrinks the height by the same amount, and dx is
            // ignored.
            if (sender is SCThumb)
                HandleThumb(sender as SCThumb, 0, 1, 0, -1, args.HorizontalChange, args.VerticalChange);
        }
        private void HandleBottomLeft(object sender, DragDeltaEventArgs args)
        {
            // Bottom-left: dx moves the left edge and shrinks the width, while dy grows the height
            // with the top fixed.
            if (sender is SCThumb)
                HandleThumb(sender as SCThumb, 1, 0, -1, 1, args.HorizontalChange, args.VerticalChange);
        }
        private void HandleBottomRight(object sender, DragDeltaEventArgs args)
        {
            // Bottom-right: only the size changes, growing by dx and dy, and the position stays
            // fixed.
            if (sender is SCThumb)
                HandleThumb(sender as SCThumb, 0, 0, 1, 1, args.HorizontalChange, args.VerticalChange);
        }
        private void HandleTopRight(object sender, DragDeltaEventArgs args)
        {
            // Top-right: dx grows the width, while dy moves the top and shrinks the height.
            if (sender is SCThumb)
                HandleThumb(sender as SCThumb, 0, 1, 1, -1, args.HorizontalChange, args.VerticalChange);
        }
        private void HandleTopLeft(object sender, DragDeltaEventArgs args)
        {
            // Top-left: both deltas move the position and shrink the size by the same amount,
            // which keeps the bottom-right corner in place.
            if (sender is SCThumb)
                HandleThumb(sender as SCThumb, 1, 1, -1, -1, args.HorizontalChange, args.VerticalChange);
        }
        private void HandleLeft(object sender, DragDeltaEventArgs args)
        {
            // Left edge: dx moves the left edge and shrinks the width, and dy is ignored.
            if (sender is SCThumb)
                HandleThumb(sender as SCThumb, 1, 0, -1, 0, args.HorizontalChange, args.VerticalChange);
        }
        private void HandleRight(object sender, DragDeltaEventArgs args)
        {
            // Right edge: dx grows the width only.
            if (sender is SCThumb)
                HandleThumb(sender as SCThumb, 0, 0, 1, 0, args.HorizontalChange, args.VerticalChange);
        }
        private void HandleBottom(object sender, DragDeltaEventArgs args)
        {
            // Bottom edge: dy grows the height only.
            if (sender is SCThumb)
                HandleThumb(sender as SCThumb, 0, 0, 0, 1, args.HorizontalChange, args.VerticalChange);
        }
    }
}
