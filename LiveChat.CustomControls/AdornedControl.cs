using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace LiveChat.CustomControls
{
    /// <summary>
    /// A control over which a busy indicator is laid as an adorner while IsAdornerVisible is set.
    /// </summary>
    public class AdornedControl : ContentControl
    {
        public static readonly DependencyProperty IsAdornerVisibleProperty = DependencyProperty.Register(
            "IsAdornerVisible", typeof(bool), typeof(AdornedControl), new FrameworkPropertyMetadata(false, OnIsAdornerVisibleChanged));

        private BusyAdorner adorner;

        public AdornedControl()
        {
            Loaded += delegate { UpdateAdorner(); };
        }

        public bool IsAdornerVisible
        {
            get { return (bool)GetValue(IsAdornerVisibleProperty); }
            set { SetValue(IsAdornerVisibleProperty, value); }
        }

        private static void OnIsAdornerVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((AdornedControl)d).UpdateAdorner();
        }

        private void UpdateAdorner()
        {
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(this);
            if (layer == null)
            {
                return;
            }
            if (IsAdornerVisible && adorner == null)
            {
                adorner = new BusyAdorner(this);
                layer.Add(adorner);
            }
            else if (!IsAdornerVisible && adorner != null)
            {
                layer.Remove(adorner);
                adorner = null;
            }
        }

        private class BusyAdorner : Adorner
        {
            private readonly ProgressBar bar = new ProgressBar { IsIndeterminate = true, Height = 12, MinWidth = 80 };

            public BusyAdorner(UIElement adornedElement)
                : base(adornedElement)
            {
                AddVisualChild(bar);
            }

            protected override int VisualChildrenCount
            {
                get { return 1; }
            }

            protected override Visual GetVisualChild(int index)
            {
                return bar;
            }

            protected override Size MeasureOverride(Size constraint)
            {
                bar.Measure(constraint);
                return AdornedElement.RenderSize;
            }

            protected override Size ArrangeOverride(Size finalSize)
            {
                double width = Math.Max(bar.MinWidth, finalSize.Width * 0.8);
                bar.Arrange(new Rect((finalSize.Width - width) / 2, (finalSize.Height - bar.Height) / 2, width, bar.Height));
                return finalSize;
            }
        }
    }
}
