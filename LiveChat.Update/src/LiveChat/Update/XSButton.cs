/*
 * Defines a toggle button that exposes brushes, thicknesses, a corner radius, a highlight template
 * and a brightness as dependency properties. The static constructor registers every property and
 * points the default style key at XSButton, so the control draws with the theme style keyed by its
 * type. Changing HighlightStyle swaps the whole Style for a resource keyed by the enum member's
 * name, which replaces any style assigned earlier.
 */
namespace LiveChat.Update
{
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media;

    public class XSButton : ToggleButton
    {
        #region 公共属性(Public)
        /// <summary>
        /// Each wrapper below only forwards to GetValue or SetValue; XAML and bindings set the
        /// dependency property directly and skip the wrapper, so logic added here would not always
        /// run.
        /// </summary>
        public Brush GlowColor
        {
            get
            {
                return (Brush)base.GetValue(XSButton.GlowColorProperty);
            }
            set
            {
                base.SetValue(XSButton.GlowColorProperty, value);
            }
        }

        /// <summary>
        /// CornerRadius reuses Border's property through AddOwner, so it shares Border's identifier
        /// and default value rather than having a new registration.
        /// </summary>
        public CornerRadius CornerRadius
        {
            get
            {
                return (CornerRadius)base.GetValue(XSButton.CornerRadiusProperty);
            }
            set
            {
                base.SetValue(XSButton.CornerRadiusProperty, value);
            }
        }

        public Brush OuterBorderBrush
        {
            get
            {
                return (Brush)base.GetValue(XSButton.OuterBorderBrushProperty);
            }
            set
            {
                base.SetValue(XSButton.OuterBorderBrushProperty, value);
            }
        }

        public Thickness OuterBorderThickness
        {
            get
            {
                return (Thickness)base.GetValue(XSButton.OuterBorderThicknessProperty);
            }
            set
            {
                base.SetValue(XSButton.OuterBorderThicknessProperty, value);
            }
        }

        public Brush InnerBorderBrush
        {
            get
            {
                return (Brush)base.GetValue(XSButton.InnerBorderBrushProperty);
            }
            set
            {
                base.SetValue(XSButton.InnerBorderBrushProperty, value);
            }
        }

        public Thickness InnerBorderThickness
        {
            get
            {
                return (Thickness)base.GetValue(XSButton.InnerBorderThicknessProperty);
            }
            set
            {
                base.SetValue(XSButton.InnerBorderThicknessProperty, value);
            }
        }
        public ControlTemplate HighlightAppearance
        {
            get
            {
                return (ControlTemplate)base.GetValue(XSButton.HighlightAppearanceProperty);
            }
            set
            {
                base.SetValue(XSButton.HighlightAppearanceProperty, value);
            }
        }
        public Thickness HighlightMargin
        {
            get
            {
                return (Thickness)base.GetValue(XSButton.HighlightMarginProperty);
            }
            set
            {
                base.SetValue(XSButton.HighlightMarginProperty, value);
            }
        }
        /// <summary>
        /// It is registered without metadata, so it starts at zero, and the byte type limits it to
        /// 0 through 255.
        /// </summary>
        public byte HighlightBrightness
        {
            get
            {
                return (byte)base.GetValue(XSButton.HighlightBrightnessProperty);
            }
            set
            {
                base.SetValue(XSButton.HighlightBrightnessProperty, value);
            }
        }

        /// <summary>
        /// It starts at Elliptical, the enum's zero value, so assigning Elliptical first does not
        /// fire the change callback and the style stays unchanged.
        /// </summary>
        public Highlight HighlightStyle
        {
            get
            {
                return (Highlight)base.GetValue(XSButton.HighlightStyleProperty);
            }
            set
            {
                base.SetValue(XSButton.HighlightStyleProperty, value);
            }
        }
        #endregion

        #region 静态构造函数
        /// <summary>
        /// Assigns the static readonly fields declared below; the runtime runs this before the
        /// first instance is built or any static member is read.
        /// </summary>
        static XSButton()
        {
            XSButton.CornerRadiusProperty = Border.CornerRadiusProperty.AddOwner(typeof(XSButton));
            XSButton.OuterBorderBrushProperty = DependencyProperty.Register("OuterBorderBrush", typeof(Brush), typeof(XSButton));
            XSButton.OuterBorderThicknessProperty = DependencyProperty.Register("OuterBorderThickness", typeof(Thickness), typeof(XSButton));
            XSButton.InnerBorderBrushProperty = DependencyProperty.Register("InnerBorderBrush", typeof(Brush), typeof(XSButton));
            XSButton.InnerBorderThicknessProperty = DependencyProperty.Register("InnerBorderThickness", typeof(Thickness), typeof(XSButton));
            XSButton.GlowColorProperty = DependencyProperty.Register("GlowColor", typeof(Brush), typeof(XSButton));
            XSButton.HighlightAppearanceProperty = DependencyProperty.Register("HighlightAppearance", typeof(ControlTemplate), typeof(XSButton));
            XSButton.HighlightMarginProperty = DependencyProperty.Register("HighlightMargin", typeof(Thickness), typeof(XSButton));
            XSButton.HighlightBrightnessProperty = DependencyProperty.Register("HighlightBrightness", typeof(byte), typeof(XSButton));
            XSButton.HighlightStyleProperty = DependencyProperty.Register("HighlightStyle", typeof(Highlight), typeof(XSButton), new FrameworkPropertyMetadata(new PropertyChangedCallback(XSButton.OnHighlightStyleChanged)));
            // Overriding the default style key makes WPF look up the theme style keyed by
            // typeof(XSButton) instead of using ToggleButton's look.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(XSButton), new FrameworkPropertyMetadata(typeof(XSButton)));
        }

        /// <summary>
        /// Runs only when HighlightStyle's value actually changes.
        /// </summary>
        private static void OnHighlightStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XSButton button = (XSButton)d;
            Highlight newValue = (Highlight)e.NewValue;
            // Builds the key from the runtime type, so a derived button looks under its own type.
            // Setting Diffuse on an XSButton seeks ComponentResourceKey(XSButton, "Diffuse"). If
            // none is found, TryFindResource returns null and the local Style is cleared, and a
            // resource that is not a Style makes the cast throw.
            button.Style = (Style)button.TryFindResource(new ComponentResourceKey(button.GetType(), newValue.ToString()));
        }

        #endregion

        #region 依赖属性(Public)
        #region public static readonly DependencyProperty HighlightMarginProperty
        /// <summary>
        /// Each field is assigned once in the static constructor above, so these declarations hold
        /// no initializers.
        /// </summary>
        public static readonly DependencyProperty HighlightMarginProperty;
        #endregion

        #region public static readonly DependencyProperty HighlightBrightnessProperty
        public static readonly DependencyProperty HighlightBrightnessProperty;
        #endregion

        #region public static readonly DependencyProperty HighlightStyleProperty
        public static readonly DependencyProperty HighlightStyleProperty;
        #endregion

        #region public static readonly DependencyProperty HighlightAppearanceProperty
        public static readonly DependencyProperty HighlightAppearanceProperty;
        #endregion

        #region public static readonly DependencyProperty InnerBorderThicknessProperty
        public static readonly DependencyProperty InnerBorderThicknessProperty;
        #endregion

        #region public static readonly DependencyProperty InnerBorderBrushProperty
        public static readonly DependencyProperty InnerBorderBrushProperty;
        #endregion

        #region public static readonly DependencyProperty OuterBorderThicknessProperty
        public static readonly DependencyProperty OuterBorderThicknessProperty;
        #endregion

        #region public static readonly DependencyProperty OuterBorderBrushProperty
        public static readonly DependencyProperty OuterBorderBrushProperty;
        #endregion

        #region public static readonly DependencyProperty CornerRadiusProperty
        public static readonly DependencyProperty CornerRadiusProperty;
        #endregion

        #region public static readonly DependencyProperty GlowColorProperty
        public static readonly DependencyProperty GlowColorProperty;
        #endregion
        #endregion
    }

    /// <summary>
    /// Member names are used as resource key strings in OnHighlightStyleChanged, so renaming one
    /// changes which style is found.
    /// </summary>
    public enum Highlight
    {
        Elliptical = 0,
        Diffuse
    }
}
