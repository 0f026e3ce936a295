/*
 * A draggable thumb that paints itself as a small white rounded square with a thin black outline,
 * placed by its top-left margin so its center sits on a given point.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
namespace VELTARIX.WPF.ScreenCropping
{
    public class SCThumb : Thumb
    {
        private int _size;
        public string Posname;

        internal SCThumb(string posname)
        {
            this._size = 6;
            this.Posname = posname;
        }

        protected override Visual GetVisualChild(int index)
        {
            return null;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            drawingContext.DrawRoundedRectangle(
                Brushes.White,
                new Pen(Brushes.Black,0.5),
                new Rect(new Size(_size,_size)),
                1,
                1);
        }

        /// <summary>
        /// Subtracting half the size centers the square on (x, y): with _size 6, SetPos(100, 40)
        /// gives margin left 97, top 37.
        /// </summary>
        internal void SetPos(double x, double y)
        {
            SetValue(MarginProperty, new Thickness(x - _size / 2, y - _size / 2, 0, 0));
        }
    }
}
