/*
 * Moves the canvas's direct children by mouse drag and keeps them fully inside the canvas, and
 * repositions a cropping grid when one of its resize thumbs is released. A left press on a child
 * records the cursor and the child's offset, and says whether the child is placed by Left/Top or
 * by Right/Bottom. Each mouse move then applies the cursor delta to that same side, clamps the
 * result to the canvas, and raises Adjust. Mouse up ends the drag. A press on an SCThumb only
 * records InitPoint, and its release adjusts CroppedArea and then clears its margin.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using VELTARIX.WPF.ScreenCropping;
namespace VELTARIX.WPF.ScreenCropping
{
    //DragCanvas 
    public class DragCanvas : Canvas
    {

    // member declaration and getter/setter defs
    private UIElement draggedtarget = null;
    /// <summary>
    /// Cursor position in canvas coordinates at the start of a drag; each move measures its delta
    /// from this point.
    /// </summary>
    private Point origCursorLocation;
    public double newleft = 1;
    public double newtop = 1;
    /// <summary>
    /// Offsets of the dragged child when it was pressed, read from whichever side anchors it (see
    /// GetOffset).
    /// </summary>
    private double origHorizOffset, origVertOffset;
    private double newHorizontalOffset, newVerticalOffset;
    /// <summary>
    /// True when the child is placed by Canvas.Left or Canvas.Top; false when it is placed by Right
    /// or Bottom. The drag then writes that side instead, so a growing cursor X lowers the Right
    /// value.
    /// </summary>
    private bool modifyLeftOffset, modifyTopOffset;
        private bool IsDragging;
        /// <summary>
        /// Grid that the thumb branch of OnPreviewMouseUp repositions and trims; it must be
        /// assigned before any thumb is released.
        /// </summary>
        public System.Windows.Controls.Grid CroppedArea;
        public Rect rc_setthumbs;
        /// <summary>
        /// Cursor position, relative to this canvas, when a thumb was pressed; the release adds it
        /// to the cropping grid's margin.
        /// </summary>
        public Point InitPoint;
        #region Static Constructor #regions 20
        //static Constructor
        static DragCanvas()
        {

        }

        #endregion
        #region Const Constructor #regions 40 set default events and set Adjust event
        //Const Constructor
        public DragCanvas()
        {
            // Routed events are registered once per owner type, so each new instance looks up an
            // existing "Adjust" registration and reuses it. Only the first instance registers it,
            // giving every canvas one shared event.
            RoutedEvent[] routedevents = EventManager.GetRoutedEventsForOwner(typeof(DragCanvas));
            if (routedevents != null)
                foreach (RoutedEvent definedEvent in routedevents)
                    if (definedEvent.Name == "Adjust")
                        AdjustEvent = definedEvent;

            if (AdjustEvent == null)
                AdjustEvent =
                      EventManager.RegisterRoutedEvent("Adjust",
                      RoutingStrategy.Bubble, typeof(RoutedEventHandler),
                      typeof(DragCanvas));
        }

        #endregion
        #region Drag end handle if draggedtarget is not empty release mouse; source of child capture mouse
        public UIElement DraggedTarget
        {
            //draggedTarget is where dragCanvas get UIElement
            get
            {
                return draggedtarget;
            }
            // Setting a new target, including null on mouse up, first releases mouse capture from
            // the previous one.
            protected set
            {
                if (draggedtarget != null)
                    //if dragged UIElement is not empty release capturing mouse
                    draggedtarget.ReleaseMouseCapture();
                draggedtarget = value;
            }
        }
        #endregion
        #region Mouse down event handle; upper drag when begin move
        //Mouse down event handle
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {

            /* notice that A Mouse Down event indicates to us that the user might be moving the UIElement so we 
           prepare for the dragging operation by determining the object that was clicked on and storing the current cursor position.
            * */
            base.OnPreviewMouseLeftButtonDown(e);
            // The type check is exact, so subclasses of SCThumb fall through to the drag path.
            if (e.Source.GetType() == typeof(SCThumb))
            {
                InitPoint = e.GetPosition(this);
                // Returns before the drag setup, so a thumb press never starts a move of the
                // canvas child.
                return;
            }
            IsDragging = false;
               

            origCursorLocation = e.GetPosition(this);//the local coordinates <Point> that the mouse currently hovers over, relative to the UIElement specified.
            // The click source may be deep inside a child's template. FindCanvasChild climbs to
            // the direct child of this canvas, or returns null when the press did not land in one.
            DraggedTarget = FindCanvasChild(e.Source as DependencyObject);//draggedTarget is where dragCanvas get UIElement 
                                                                          //if there are not any child of dragCanvas then terminate action 
            if (DraggedTarget == null)
                return;

            // Unset Canvas attached properties read as NaN; GetOffset uses that to decide which
            // side anchors the element.
            double left = Canvas.GetLeft(DraggedTarget);
            double right = Canvas.GetRight(DraggedTarget);
            double top = Canvas.GetTop(DraggedTarget);
            double bottom = Canvas.GetBottom(DraggedTarget);

            //set sides:<Left or Top> or <Right or Bottom>
            origHorizOffset = GetOffset(left, right, out modifyLeftOffset);
            origVertOffset = GetOffset(top, bottom, out modifyTopOffset);

            // Marking the press handled keeps it from reaching the child, so the child does not
            // act on the press that starts a drag.
            e.Handled = true;
            IsDragging = true;
        }

        #endregion
        #region Mouse Move event handle; do something like changing x and y when mouse move
        //Mouse move event handle
        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {

            base.OnPreviewMouseMove(e);
            //terminate progress if this routed event is not still handle and DraggedTarget is null
            if (DraggedTarget == null || !IsDragging)
                return;
          
            // Example: the child is anchored by Left at 50 and the cursor moved from X 100 to X
            // 130, so the new Left is 80. If the child were anchored by Right at 50, the new Right
            // would be 20.
            Point cursorLocation = e.GetPosition(this);
            

            // These values will store the new offset of the _draggedElement.
            if (modifyLeftOffset)
                newHorizontalOffset = this.origHorizOffset + (cursorLocation.X - this.origCursorLocation.X);
            else
                newHorizontalOffset = this.origHorizOffset - (cursorLocation.X - this.origCursorLocation.X);

            if (modifyTopOffset)
                newVerticalOffset = this.origVertOffset + (cursorLocation.Y - this.origCursorLocation.Y);
            else
                newVerticalOffset = this.origVertOffset - (cursorLocation.Y - this.origCursorLocation.Y);
            // Turns the proposed offsets into a left/top rectangle so the bounds checks work the
            // same way for either anchoring.
            Rect rct = GetDragElementRect(newHorizontalOffset, newVerticalOffset);
            //if part of UIElement is out of canvas, updated new offsets to stay inside
            //set halt element in boundary's dragCanvas
            bool isOutOfRangeLeft = rct.Left < 0;//Ω boundary LEFT
            bool isOutOfRangeRight = rct.Right > this.ActualWidth;//Ω boundary RIGHT

            // Example: the canvas is 400 wide, the child is 100 wide and the proposed Left is 350.
            // Then rct.Right is 450, which exceeds 400, so Left becomes 300. For a Right-anchored
            // child the same overflow sets Right to 0.
            if (isOutOfRangeLeft)
                this.newHorizontalOffset = modifyLeftOffset ? 0 : this.ActualWidth - rct.Width;
            else if (isOutOfRangeRight)
                this.newHorizontalOffset = modifyLeftOffset ? this.ActualWidth - rct.Width : 0;

            bool isOutOfRangeTop = rct.Top < 0;
            bool isOutOfRangeBottom = rct.Bottom > this.ActualHeight;

            // The vertical clamp mirrors the horizontal one: the top edge stops at 0, and the
            // bottom edge stops at ActualHeight.
            if (isOutOfRangeTop)
                this.newVerticalOffset = modifyTopOffset ? 0 : this.ActualHeight - rct.Height;
            else if (isOutOfRangeBottom)
                this.newVerticalOffset = modifyTopOffset ? this.ActualHeight - rct.Height : 0;

            if (modifyLeftOffset)
                Canvas.SetLeft(DraggedTarget, newHorizontalOffset);//moving left
            else
                Canvas.SetRight(DraggedTarget, newHorizontalOffset);//moving right

            if (modifyTopOffset)
                Canvas.SetTop(DraggedTarget, newVerticalOffset);//moving top
            else
                Canvas.SetBottom(DraggedTarget, newVerticalOffset);//moving bottom
            // Raised after every move that reaches this point, with this canvas as source, so
            // listeners can react to the new position.
            RaiseEvent(new RoutedEventArgs(AdjustEvent, this));
        }
        #endregion
        #region Routed event Adjust

        /// <summary>
        /// Adjust RoutedEvent; adding a handler adds it to the event, removing removes it.
        /// </summary>
        public readonly RoutedEvent AdjustEvent;
        public event RoutedEventHandler Adjust
        {
            add
            {
                AddHandler(AdjustEvent, value);
            }
            remove
            {
                RemoveHandler(AdjustEvent, value);
            }
        }
        #endregion
        #region Mouse up event handle    
        protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            /*Finally, we check for the MouseUp event which indicates to us that the dragging operation is complete and allows us to 
            remove the mouse capture from the UIElement. The next time you try to drag the some else you will find that it will work 
            since the Mouse is no longer captured by the previous element. */


            base.OnPreviewMouseUp(e);
            // Thumb release: folds the thumb's margin offset plus InitPoint into the Canvas
            // position, and trims Width or Height so the grid does not extend past the canvas's
            // Width or Height.
            if (e.Source.GetType() == typeof(SCThumb))
            {
                Point cursorLocation = e.GetPosition(this);
                SCThumb thumb = e.Source as SCThumb;
                switch (thumb.Posname)
                {
                    case "Top":
                        // Example: a margin top of 0 and an InitPoint.Y of 20 set Top to 20. Any
                        // negative sum is clamped to 0.
                        Canvas.SetTop(CroppedArea, CroppedArea.Margin.Top + InitPoint.Y > 0 ? CroppedArea.Margin.Top + InitPoint.Y : 0);
                        break;
                    case "Bottom":
                        // Example: the canvas Height is 500, the grid Top is 420 and the grid
                        // Height is 120. That reaches 540, so the Height becomes 80.
                        if (CroppedArea.Height + Canvas.GetTop(CroppedArea) > this.Height)
                            CroppedArea.Height = this.Height - Canvas.GetTop(CroppedArea);
                        break;
                    case "Left":
                        Canvas.SetLeft(CroppedArea, CroppedArea.Margin.Left + InitPoint.X > 0 ? CroppedArea.Margin.Left + InitPoint.X : 0);
                        break;
                    case "Right":
                        if (CroppedArea.Width + Canvas.GetLeft(CroppedArea) > this.Width)
                            CroppedArea.Width = this.Width - Canvas.GetLeft(CroppedArea);
                        break;
                    case "TopLeft":
                        Canvas.SetLeft(CroppedArea, CroppedArea.Margin.Left + InitPoint.X > 0 ? CroppedArea.Margin.Left + InitPoint.X : 0);
                        Canvas.SetTop(CroppedArea, CroppedArea.Margin.Top + InitPoint.Y > 0 ? CroppedArea.Margin.Top + InitPoint.Y : 0);
                        break;
                    case "TopRight":
                        Canvas.SetTop(CroppedArea, CroppedArea.Margin.Top + InitPoint.Y > 0 ? CroppedArea.Margin.Top + InitPoint.Y : 0);
                        if (CroppedArea.Height + Canvas.GetTop(CroppedArea) > this.Height)
                        CroppedArea.Height = this.Height - Canvas.GetTop(CroppedArea);
                        if (CroppedArea.Width + Canvas.GetLeft(CroppedArea) > this.Width)
                            CroppedArea.Width = this.Width - Canvas.GetLeft(CroppedArea);
                        break;
                    case "BottomLeft":
                        Canvas.SetLeft(CroppedArea, CroppedArea.Margin.Left + InitPoint.X > 0 ? CroppedArea.Margin.Left + InitPoint.X : 0);
                        if (CroppedArea.Height + Canvas.GetTop(CroppedArea) > this.Height)
                            CroppedArea.Height = this.Height - Canvas.GetTop(CroppedArea);

                        break;
                    case "BottomRight":
                        if (CroppedArea.Width + Canvas.GetLeft(CroppedArea) > this.Width)
                            CroppedArea.Width = this.Width - Canvas.GetLeft(CroppedArea);

                        break;
                }
                // The margin is zeroed afterwards, so the next thumb press starts from the Canvas
                // position alone.
                CroppedArea.Margin = new Thickness(0, 0, 0, 0);
            }
                // Clearing the target releases capture and makes OnPreviewMouseMove ignore further
                // moves until the next press.
                DraggedTarget = null;
        }
        #endregion
        #region Get rectangle of dragged element with new offsets
        //We need to get Rect of dragged element with new offsets.
        //Dimension of dragged element can be accessed via it's RenderSize property.

        private Rect GetDragElementRect(double newHorizOffset, double newVertOffset)
        {
            if (DraggedTarget == null)
                throw new InvalidOperationException("DraggedTarget is null.");

            Size dragElSize = DraggedTarget.RenderSize;

            // rendering rectangle located based on there criterion.
            //at first we pass Left or Top side and then (if Bottom or Right)
            double left;
            // A Right-anchored child's left edge is ActualWidth minus Right minus its own width.
            // Example: 400 − 50 − 100 = 250.
            if (modifyLeftOffset)
                left = newHorizOffset;
            else
                left = this.ActualWidth - newHorizOffset - dragElSize.Width;

            double top;
            if (modifyTopOffset)
                top = newVertOffset;
            else
                top = this.ActualHeight - newVertOffset - dragElSize.Height;

            Point location = new Point(left, top);

            //return new point
            return new Rect(location, dragElSize);
        }
        #endregion
        #region Get offset of UIElement like Left or Right and check
        // Helper to return the offset of a UIElement, 
        //using the property that is not set having NaN value. 
        private static double GetOffset(double primaryside, double secondside, out bool useprimaryside)
        {
            // Prefers the primary side (Left or Top) whenever it is set. Example: primary NaN and
            // second 30 returns 30 with useprimaryside false. When both are NaN it returns 0 on
            // the primary side, so an unplaced child drags from the origin.
            useprimaryside = true; double setside;

            if (double.IsNaN(primaryside))
            {
                if (double.IsNaN(secondside))
                    setside = 0;
                else
                {
                    setside = secondside;
                    useprimaryside = false;
                }
            }
            else
                setside = primaryside;
            return setside;
        }
        #endregion
        #region Find UIElement child
        /// <summary> 
        /// Walks up the visual tree to find the object of type UIElement, 
        /// starting from the object specified. 
        /// </summary> 
        /// <param name="depObj">Child object to start searching UIElement</param> 
        /// <returns>Object of type UIElement or null</returns> 
        public UIElement FindCanvasChild(DependencyObject depObj)
        {
            // Visual and Visual3D nodes are climbed through the visual tree; other nodes, such as
            // content elements, use the logical tree. The loop stops at the first UIElement that
            // is a direct child of this canvas.
            while (depObj != null)
            {
                UIElement elem = depObj as UIElement;
                if (elem != null && this.Children.Contains(elem))
                    break;

                if ((depObj is System.Windows.Media.Visual) ||
                    (depObj is System.Windows.Media.Media3D.Visual3D))
                    depObj = System.Windows.Media.VisualTreeHelper.GetParent(depObj);
                else
                    depObj = System.Windows.LogicalTreeHelper.GetParent(depObj);
            }

            // Reaching the tree root leaves depObj null, so the method returns null for clicks
            // outside any child.
            return depObj as UIElement;
        }

        #endregion


    }
}
