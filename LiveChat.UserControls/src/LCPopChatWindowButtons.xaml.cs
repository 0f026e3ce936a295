/*
 * Code-behind for a user control that builds its XAML-declared content when constructed and
 * exposes two public references to related chat controls.
 */
using Microsoft.CSharp.RuntimeBinder;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace LiveChat.UserControls
{
	public partial class LCPopChatWindowButtons : UserControl
	{
		/// <summary>
		/// Nothing in this class assigns this or the next field, so both stay null until set from
		/// outside.
		/// </summary>
		public LCCellChatWinDow parentcell;

		public LCPopChatWindow parentpop;

		public LCPopChatWindowButtons()
		{
			InitializeComponent();
		}

		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
		}
	}
}
