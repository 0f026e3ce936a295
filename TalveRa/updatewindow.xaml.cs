/*
 * Lets the user choose when to update; the caller reads UpdateSchedule after the window closes.
 */
using System.Windows;

namespace TalveRa
{
	public partial class UpdateWindow : Window
	{
		public UpdateSchedule UpdateSchedule { get; private set; }

		public UpdateWindow()
		{
			InitializeComponent();

			UpdateSchedule = UpdateSchedule.NoUpdate;
		}

		private void OnOK(object sender, RoutedEventArgs e)
		{
			// If neither option is checked, the schedule stays NoUpdate.
			if (UpgradeNowButton.IsChecked == true)
			{
				UpdateSchedule = UpdateSchedule.UpdateNow;
			}
			else if (UpgradeLaterButton.IsChecked == true)
			{
				UpdateSchedule = UpdateSchedule.UpdateLater;
			}

			Close();
		}
	}
}
