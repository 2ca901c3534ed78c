/*
 * Drives one shared progress dialog through static state. StartProgress creates the dialog and
 * shows it modally on the UI dispatcher, while other callers move the main and sub progress bars
 * and finally close it. Progress is kept as a raw count against the total given at start and is
 * turned into a percentage on each update. Auto-save for the model stays disabled for as long as
 * the dialog is shown.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using telrara.Buses;
using telrara.Controls;
using telrara.Helpers;
using telrara.Model;

namespace welravo.Controls.Dialogs
{
	public static class WelraVoProgressDialog
	{
		#region Поля

		private static ProgressDialog _dialog;
		private static int _count;
		private static int _progress;

		#endregion

		#region "Методы"

		public static void ShowMessage(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
		{
			if (_dialog == null)
				return;

			if (!_dialog.Dispatcher.CheckAccess())
				_dialog.Dispatcher.Invoke(() => ShowMessage(messageBoxText, caption, button, icon), DispatcherPriority.Send);
			else
				MessageBox.Show(_dialog, messageBoxText, caption, button, icon);
		}

		public static void StartProgress(string title, string message, int count, bool isBtnCancelVisible, bool isSubProgressVisible, IModel model, Action action)
		{
			using (new AutoSaveDisabler(model))
			{
				// Invoke does not return until ShowDialog ends, so the auto-save disabler stays in
				// force until CloseDialog runs or the dialog closes itself.
				Application.Current.Dispatcher.Invoke(new Action(() =>
				{
					_dialog = new ProgressDialog(isBtnCancelVisible, isSubProgressVisible, action) {Title = title};

					_dialog.setMessage(message);

					_count = count;
					_progress = 0;

					_dialog.setProgress(0);
					_dialog.ShowDialog();
				}));
			}
		}

		public static void IncProgress(int n = 1)
		{
			_progress += n;
			// For example, a count of 40 and three calls of IncProgress(5) give 15/40, which is
			// 37.5 percent; Percent truncates that to 37.
			_dialog?.setProgress(_progress / (double)_count * 100.0d);
		}

		public static void StartSubProgress(string message, int count)
		{
			_dialog.StartSubProgress(message, count);
		}

		public static void IncSubProgress(int n = 1)
		{
			_dialog?.IncSubProgress(n);
		}



		public static int Percent
		{
			get { return (int) (_progress/(double) _count*100.0d); }
		}

		public static void CloseDialog()
		{
			if (_dialog == null)
				return;

			var mainWindow = ParameterBus.getParameter<Window>("MainWindow");

			if (mainWindow == null)
				return;
			
			if (!mainWindow.Dispatcher.CheckAccess())
			{
				mainWindow.Dispatcher.Invoke(() => CloseDialog(), DispatcherPriority.Send);
				return;
			}

			_dialog.Close();
			_dialog = null;
		}

		public static void KillCurrentAction()
		{
			if (_dialog == null)
				return;

			_dialog.KillCurrentAction();
			CloseDialog();
		}

		#endregion
	}
}
