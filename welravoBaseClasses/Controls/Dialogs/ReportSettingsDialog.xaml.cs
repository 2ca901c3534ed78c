/*
 * Edits report settings through a ConfigBusBuffer bound as the data context, and from there starts
 * either a full report or just its title page. Each print path saves the buffer and asks for a
 * .docx path in a writable folder. It then closes the dialog and only after that sends the
 * matching query on MessageBus with the file name. The template and stylesheet buttons open their
 * files through Explorer and uncheck the toggle button that opened their popup.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using telrara.Buses;
using welravo.Properties;

namespace welravo.Controls.Dialogs
{
	/// <summary>
	/// Логика взаимодействия для ReportSettingsDialog.xaml
	/// </summary>
	public partial class ReportSettingsDialog : Window
	{
		public bool PrintReportEnabled = false;

		/// <summary>
		/// Save is called at the start of each print path, so edits are committed even if the user
		/// then cancels the file prompt.
		/// </summary>
		private readonly BaseClasses.ConfigBusBuffer _configBusBuffer;

		public ReportSettingsDialog()
		{
			InitializeComponent();

			WindowStartupLocation = WindowStartupLocation.CenterOwner;
			Owner = ParameterBus.getParameter<Window>("MainWindow");

			_configBusBuffer = new BaseClasses.ConfigBusBuffer();

			DataContext = _configBusBuffer;

			Resources["UIScale"] = _configBusBuffer.Common.UIScale;
		}

		private void BtnPrintReport_Click(object sender, RoutedEventArgs e)
		{
			_configBusBuffer.Save();

			var anyIncludes = _configBusBuffer.StoredInProject.ReportIsIncludeCalculationRDA ||
								_configBusBuffer.StoredInProject.ReportIsIncludeCalculationRDB ||
								_configBusBuffer.StoredInProject.ReportIsIncludeCalculationSO9 ||
								_configBusBuffer.StoredInProject.ReportIsIncludeCalculationSO99 ||
								_configBusBuffer.StoredInProject.ReportIsIncludeCalculationSO999 ||
								_configBusBuffer.StoredInProject.ReportIsIncludeCalculationSphere20 ||
								_configBusBuffer.StoredInProject.ReportIsIncludeCalculationSphere30 ||
								_configBusBuffer.StoredInProject.ReportIsIncludeCalculationSphere45 ||
								_configBusBuffer.StoredInProject.ReportIsIncludeCalculationSphere60 ||
								_configBusBuffer.StoredInProject.ReportIsIncludeGraphics ||
								_configBusBuffer.StoredInProject.ReportIsIncludeDocsOfSoftware;

			// With no section chosen, the click does nothing: the dialog stays open and no message
			// is shown.
			if (!anyIncludes)
				return;

			var dialog = new Microsoft.Win32.SaveFileDialog
			{
				InitialDirectory = "",
				FileName = "",
				DefaultExt = ".docx",
				Filter = "Word 2007-2013 documents|*.docx"
			};

			// Keeps asking until the user cancels or picks a folder that passes the write check.
			// Each refusal shows a warning naming the folder before the prompt reopens.
			while (dialog.ShowDialog().GetValueOrDefault())
			{
				var saveDir = new System.IO.FileInfo(dialog.FileName).DirectoryName;
				if (Utils.HasFolderWritePermission(saveDir))
				{
					// The dialog is closed before report creation is requested.
					DialogResult = true;
					Close();

					MessageBus.sendQuery((int)Info.WelraVoQueryCode.CREATE_REPORT, "FileName", dialog.FileName);

					return;
				}

				MessageBox.Show(welravo.Properties.Resources.DoNotHaveAccessToDirectory + System.Environment.NewLine + saveDir + "." + System.Environment.NewLine + welravo.Properties.Resources.SelectAnotherFolderToSaveTo + ".",
					welravo.Properties.Resources.NoAccessToFolder, MessageBoxButton.OK, MessageBoxImage.Warning);
			}
		}

		private void BtnEditTitlePageTemplate_Click(object sender, RoutedEventArgs e)
		{
			btnTitlePageActions.IsChecked = false;
			var templateName = Utils.GetTitlePageTemplateFilename();
			// The path is quoted so that a file name with spaces reaches Explorer as one argument.
			System.Diagnostics.Process.Start("explorer.exe", "\"" + templateName + "\"");
		}

		private void PopupEditTitlePage_Closed(object sender, System.EventArgs e)
		{
			// Unchecks the toggle whenever the popup closes, by any route, so the button and the
			// popup stay in step.
			btnTitlePageActions.IsChecked = false;
		}

		private void BtnEditStylesheet_Click(object sender, RoutedEventArgs e)
		{
			btnReportActions.IsChecked = false;
			var stylesheetName = Utils.GetReportStylesheetFilename();
			System.Diagnostics.Process.Start("explorer.exe", "\"" + stylesheetName + "\"");

		}

		private void PopupReportActions_Closed(object sender, System.EventArgs e)
		{
			btnReportActions.IsChecked = false;
		}

		private void BtnPrintTitlePage_Click(object sender, RoutedEventArgs e)
		{
			// Unlike the full report, the title page is printed without checking for included
			// sections.
			_configBusBuffer.Save();

			var dialog = new Microsoft.Win32.SaveFileDialog
			{
				InitialDirectory = "",
				FileName = "",
				DefaultExt = ".docx",
				Filter = "Word 2007-2013 documents|*.docx"
			};

			while (dialog.ShowDialog().GetValueOrDefault())
			{
				var saveDir = new System.IO.FileInfo(dialog.FileName).DirectoryName;
				if (Utils.HasFolderWritePermission(saveDir))
				{
					DialogResult = true;
					Close();

					MessageBus.sendQuery((int)Info.WelraVoQueryCode.CREATE_REPORT_TITLEPAGE, "FileName", dialog.FileName);

					return;
				}

				MessageBox.Show(welravo.Properties.Resources.DoNotHaveAccessToDirectory + System.Environment.NewLine + saveDir + "." + System.Environment.NewLine + welravo.Properties.Resources.SelectAnotherFolderToSaveTo + ".",
					welravo.Properties.Resources.NoAccessToFolder, MessageBoxButton.OK, MessageBoxImage.Warning);
			}
		}

		private void BtnCancel_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
			Close();
		}
	}
}
