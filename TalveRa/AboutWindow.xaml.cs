/*
 * Shows an About window whose text block displays the running assembly's version, and closes the
 * window when a mouse button is released over it.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace TalveRa
{
    public partial class AboutWindow : Window
    {
        public AboutWindow()
        {
            this.InitializeComponent();
            this.VersionTextBlock.Text = String.Format("Version: {0}", System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString());
        }

        private void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }
    }
}
