/*
 * Shows a modal message or confirmation window and returns the user's choice as a bool. Display
 * fills in the texts, sets up one or two buttons, presets Result and then blocks in ShowDialog.
 * Button1 sets Result to true, while Button2 only closes, so the preset value is what Button2 or
 * closing the window returns.
 */
#region Using Directives

using HockeyApp;
using System.Windows;

#endregion

namespace TalveRa
{
    /// <summary>
    /// Interaction logic for DialogWindow.xaml
    /// </summary>
    public partial class DialogWindow
    {
        /// <summary>
        /// Display sets this before the window is shown, and only OnButton1 changes it afterwards.
        /// </summary>
        private bool Result;

        public DialogWindow()
        {
            InitializeComponent();
        }

        public static bool Display(Window owner, bool large, string caption, string description, string okButtonText, int okButtonWidth = 0, string cancelButtonText = null, int cancelButtonWidth = 0, bool defaultCancel = false)
        {
            var window = new DialogWindow() { Owner = owner };

            if (!large) { window.Width = 340; }

            window.Caption.Text = caption;
            window.Description.Text = description;

            if (cancelButtonText != null)
            {
                window.Button1.Content = okButtonText;
                window.Button2.Content = cancelButtonText;
                window.Button2.IsCancel = true;

                if (defaultCancel)
                {
                    window.Button2.IsDefault = true;
                }
                else
                {
                    window.Button1.IsDefault = true;
                }

                // Widths of 75 or less, including the default 0, leave the button as it is: 120 is
                // applied, but 60 is ignored.
                if (okButtonWidth > 75)
                {
                    window.Button1.Width = okButtonWidth;
                }

                if (cancelButtonWidth > 75)
                {
                    window.Button2.Width = cancelButtonWidth;
                }

                // Leaving through Button2 or the window's close box gives false.
                window.Result = false;
            }
            else
            {
                // Single-button mode puts the OK text on Button2, whose handler never sets Result,
                // so true is preset.
                window.Button1.Visibility = Visibility.Collapsed;
                window.Button1.IsDefault = false;

                window.Button2.Content = okButtonText;
                window.Button2.IsDefault = true;

                if (okButtonWidth > 75)
                {
                    window.Button2.Width = okButtonWidth;
                }

                window.Result = true;
            }

            window.ShowDialog();
            return window.Result;
        }

        private void OnButton1(object sender, RoutedEventArgs e)
        {
            Result = true;
            Close();
        }

        private void OnButton2(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
