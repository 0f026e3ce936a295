/*
 * Collects an email address and a description and passes them to Logger.SendLogs. The form stays
 * locked while that send runs and unlocks when the callback reports back.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Web;

namespace TalveRa
{
    public partial class TicketWindow : Window
    {
		private bool IsClosed;
        private bool sendingInProgress;
        /// <summary>
        /// The setter also locks or unlocks the form. It skips the controls once the window has
        /// closed, because the send callback can still arrive after that.
        /// </summary>
        private bool SendingInProgress
        {
            get { return sendingInProgress; }
            set
            {
                sendingInProgress = value;
                if (IsClosed == false)
                {
                    if (sendingInProgress)
                    {
                        SendButton.Content = "Sending...";
                        SendButton.IsEnabled = false;
                        CancelButton.IsEnabled = false;
                        EmailTextBox.IsEnabled = false;
                        DescriptionTextBox.IsEnabled = false;
                    }
                    else
                    {
                        SendButton.Content = "Send";
                        SendButton.IsEnabled = true;
                        CancelButton.IsEnabled = true;
                        EmailTextBox.IsEnabled = true;
                        DescriptionTextBox.IsEnabled = true;
                    }
                }
            }
        }

        public TicketWindow()
        {
            InitializeComponent();
			Closed += OnClosed;
		}

        void OnSend(object sender, RoutedEventArgs e)
        {
            if (SendingInProgress == false)
            {
                SendingInProgress = true;

                string email = EmailTextBox.Text;
                string description = DescriptionTextBox.Text;
                
                // The description is cleared only when the send succeeds, so it can be sent again
                // after a failure.
                Logger.SendLogs(this, email, description, delegate (bool success) {
                    SendingInProgress = false;
                    if (success)
                    {
                        DescriptionTextBox.Text = "";
                    }
                });
            }
		}

        void OnCancel(object sender, RoutedEventArgs e)
        {
            Close();
        }

		private void OnClosed(object sender, EventArgs e)
		{
			IsClosed = true;
		}

		private void OnTextChanged(object sender, TextChangedEventArgs e)
		{
			// Send is enabled only while an email address is entered.
			SendButton.IsEnabled = EmailTextBox.Text.Length > 0;
		}

		public void UpdateEmail(string email)
		{
			// An empty argument keeps the email that is already in the box.
			if (email.Length > 0)
			{
				EmailTextBox.Text = email;
			}

			if (EmailTextBox.Text.Length > 0)
			{
				DescriptionTextBox.Focus();
			}

			this.Activate();
		}
    }
}
