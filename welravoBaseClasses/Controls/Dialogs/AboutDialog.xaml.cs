/*
 * Shows an about window centred over the main window that fills in the remaining licence days and
 * the version label when it loads, and closes on its button, Escape or Return.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using telrara.Buses;

namespace welravo.Controls.Dialogs
{
	/// <summary>
	/// Логика взаимодействия для AboutDialog.xaml
	/// </summary>
	public partial class AboutDialog : Window
	{
		public AboutDialog()
		{
			InitializeComponent();

			WindowStartupLocation = WindowStartupLocation.CenterOwner;
			Owner = ParameterBus.getParameter<Window>("MainWindow");
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// A positive trial count is shown as it is; otherwise the registration-key day count
			// is shown, whatever its value.
			var daysLeft = Enigma_IDE64.EP_TrialDaysLeft();
			if (daysLeft > 0)
				lblDaysCount.Content = daysLeft.ToString();
			else
			{
				daysLeft = Enigma_IDE64.EP_RegKeyDaysLeft();
				lblDaysCount.Content = daysLeft.ToString();
			}

			var version = "v" + ParameterBus.getParameter("ProgramVersionString", "");
			lblVersion.Content = version;

			Resources["UIScale"] = ConfigBus.UIScale;
		}

		private void Button_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = true;
			Close();
		}

		private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Both keys go through Button_Click, so either one closes the dialog with DialogResult
			// true.
			if (e.Key == Key.Escape || e.Key == Key.Return)
				Button_Click(null, null);
		}

		private void LblReestr_MouseDown(object sender, MouseButtonEventArgs e)
		{
			try
			{
				Process.Start("https://reestr.digital.gov.ru/search/?q=WelraVo");
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}
	}
}
