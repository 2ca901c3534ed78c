/*
 * Shows a progress dialog in response to SHOW_PROGRESS messages and closes it after a timeout.
 * initialize must run first, because it creates the close timer and subscribes onMessage. Each
 * message updates, or first creates, the single dialog on the main window's thread and restarts
 * the timer. The timer fires on another thread, so closing is sent back to that window's thread
 * the same way.
 */
using telrara.Buses;
using telrara.Controls;
using telrara.Utils;
using System;
using System.Timers;
using System.Windows;

namespace telrara.Views
{
    public abstract class CProgressView : CView
    {
        public override void initialize()
        {
			base.initialize();
            _closeTimer = new Timer();
            _closeTimer.Elapsed += _closeTimer_Elapsed;
            MessageBus.subscribeToMessage((int)telrara.Info.MessageCode.SHOW_PROGRESS, onMessage);
        }

        private void _closeTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Disabling the timer makes it fire once per message rather than repeat.
            _closeTimer.Enabled = false;
            closeDialog();
		}

        private void closeDialog()
		{
            if (null == _dialog)
                return;

            Window mainWindow = ParameterBus.getParameter<Window>("MainWindow");
            if (null == mainWindow)
                return;

            // Elapsed runs outside the UI thread, so the close is invoked again through the main
            // window's dispatcher.
            if (!mainWindow.Dispatcher.CheckAccess())
            {
                mainWindow.Dispatcher.Invoke(closeDialog);
                return;
            }

            _dialog.Close();
            _dialog = null;
        }

        public override void linkWithControl(object control) { }

		public void onMessage(object arg)
        {
            // The message is ignored when the argument is not an IProgressInfo or when no main
            // window is registered.
            IProgressInfo info = arg as IProgressInfo;
            if (null == info)
                return;

            Window mainWindow = ParameterBus.getParameter<Window>("MainWindow");
            if (null == mainWindow)
                return;

            if (!mainWindow.Dispatcher.CheckAccess())
            {
                mainWindow.Dispatcher.Invoke(new Action<object>(onMessage), arg);
                return;
            }

            _closeTimer.Enabled = false;

            if (null == _dialog)
                _dialog = new ProgressDialog(false, false, null);
            
            _dialog.Title = info.Title;
            _dialog.setMessage(info.Message);
            _dialog.setProgress(info.Procent);
			
			// A timeout of zero or less closes the dialog at once, right after the update.
			if (info.Timeout <= 0)
			{
                closeDialog();
                return;
            }

            // Timeout is in seconds: a value of 3 gives a 3000 ms interval.
            _closeTimer.Interval = info.Timeout * 1000;
            _closeTimer.Enabled = true;
            _dialog.Show();

		}

		private ProgressDialog _dialog = null;
        private Timer _closeTimer = null;
    }
}
