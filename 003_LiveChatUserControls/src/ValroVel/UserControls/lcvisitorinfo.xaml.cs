namespace LiveChat.UserControls
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for LCVisitorInfo.xaml
    /// </summary>
    public partial class LCVisitorInfo : UserControl
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LCVisitorInfo"/> class.
        /// </summary>
        public LCVisitorInfo()
        {
            this.InitializeComponent();
            this.Margin = new System.Windows.Thickness(0, 0, 0, 0);
        }

        #endregion
    }
}
