using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace VELTARIX.WPF.ScreenCropping
{
    /// <summary>
    /// 截图遮罩: RectExterior 区域减去 RectInterior (选中区域) 后填充
    /// </summary>
    public class PuncturedRect : Shape
    {
        public static readonly DependencyProperty RectInteriorProperty =
            DependencyProperty.Register("RectInterior", typeof(Rect), typeof(PuncturedRect),
            new FrameworkPropertyMetadata(new Rect(0, 0, 0, 0), FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty RectExteriorProperty =
            DependencyProperty.Register("RectExterior", typeof(Rect), typeof(PuncturedRect),
            new FrameworkPropertyMetadata(new Rect(0, 0, 0, 0), FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender));

        public Rect RectInterior
        {
            get { return (Rect)GetValue(RectInteriorProperty); }
            set { SetValue(RectInteriorProperty, value); }
        }

        public Rect RectExterior
        {
            get { return (Rect)GetValue(RectExteriorProperty); }
            set { SetValue(RectExteriorProperty, value); }
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                Rect interior = Rect.Intersect(RectExterior, RectInterior);
                if (interior.IsEmpty)
                {
                    return new RectangleGeometry(RectExterior);
                }
                return new CombinedGeometry(GeometryCombineMode.Exclude, new RectangleGeometry(RectExterior), new RectangleGeometry(interior));
            }
        }
    }
}
