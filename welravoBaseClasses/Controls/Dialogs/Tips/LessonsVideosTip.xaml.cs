/*
 * A tip window whose hyperlinks open in the system's default handler and whose check box turns the
 * tip off in configuration.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using telrara.Buses;

namespace welravo.Controls.Dialogs.Tips
{
	/// <summary>
	/// Логика взаимодействия для LessonsVideosTip.xaml
	/// </summary>
	public partial class LessonsVideosTip
	{
		public LessonsVideosTip()
		{
			InitializeComponent();
		}

		private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
		{
			Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
			e.Handled = true;
		}

		private void CheckBox_Checked(object sender, RoutedEventArgs e)
		{
			var cb = sender as CheckBox;
			// The stored value is the inverse of the check box, so ticking it saves false for
			// showing the tip.
			ConfigBus.setParameter("ShowLessonsVideosTip", !(bool)cb.IsChecked);
		}
	}
}
