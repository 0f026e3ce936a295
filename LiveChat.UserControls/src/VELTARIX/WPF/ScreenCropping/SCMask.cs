/*
 * Lays a translucent gray PuncturedRect over the whole adorned element, holding it in a
 * VisualCollection so WPF can arrange and render it.
 */
using System.Windows.Documents;
using System.Windows;
using System.Windows.Media;

namespace VELTARIX.WPF.ScreenCropping
{
    public class SCMask : Adorner
    {
        VisualCollection _vc;
        public PuncturedRect SC_Mask;

        public SCMask( UIElement adornedElement,Rect rcInit)
            : base(adornedElement)
        {
            _vc = new VisualCollection(this);


            SC_Mask = new PuncturedRect();
            // Hit testing is off so mouse input passes through the mask to the elements beneath.
            SC_Mask.IsHitTestVisible = false;
            Color cr = Colors.Gray;
            // Alpha 90 of 255 keeps the gray partly see-through.
            cr.A = 90;
            SC_Mask.Fill = new SolidColorBrush(cr);
           
            _vc.Add(SC_Mask);
		}

        protected override Size ArrangeOverride(Size finalSize)
        {
            // Recomputed on every arrange, so the mask's outer bounds follow the element's current
            // size.
            Rect rcPuncture = new Rect(0, 0, AdornedElement.RenderSize.Width, AdornedElement.RenderSize.Height);
            SC_Mask.RectExterior = rcPuncture;

            SC_Mask.Arrange(rcPuncture);


            return finalSize;
        }



         /// <summary>
         /// These two overrides are how WPF finds the mask as a visual child.
         /// </summary>
         protected override int VisualChildrenCount
        {
            get
            {
                return _vc.Count;    
            }
        }

         protected override Visual GetVisualChild(int index)
         {
             return _vc[index];
         }
    }
}
