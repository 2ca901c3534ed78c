/*
 * Modal progress window whose update methods may be called from any thread; they are queued to the
 * window's dispatcher. When an action is given, it starts once the window has first rendered, on a
 * background STA thread. The action's end, whether normal, aborted or failed, closes the window on
 * the UI thread. Closing while the action runs aborts it if cancel is allowed; otherwise the close
 * is refused.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using telrara.Buses;

namespace telrara.Controls
{
    /// <summary>
    /// Окно хода длительной операции: сообщение, полоса процентов, необязательная вторая полоса
    /// (подоперация) и кнопка отмены. Если задано действие, оно выполняется в отдельном потоке,
    /// пока окно открыто (ShowDialog), и по его окончании окно закрывается.
    /// Методы set*/StartSubProgress/IncSubProgress/KillCurrentAction можно вызывать из любого потока.
    /// </summary>
    public partial class ProgressDialog : Window
    {
        private readonly Action _action;
        private readonly bool _isCancelAllowed;
        /// <summary>
        /// Set by StartAction and cleared on the UI thread when the action ends; non-null and alive
        /// means the action is running.
        /// </summary>
        private Thread _actionThread;

        public ProgressDialog(bool isBtnCancelVisible, bool isSubProgressVisible, Action action)
        {
            InitializeComponent();

            var scale = ConfigBus.UIScale;
            Resources["UIScale"] = scale;
            Width *= scale;

            _action = action;
            _isCancelAllowed = isBtnCancelVisible;
            btnCancel.Visibility = isBtnCancelVisible ? Visibility.Visible : Visibility.Collapsed;
            subProgressPanel.Visibility = isSubProgressVisible ? Visibility.Visible : Visibility.Collapsed;

            Window mainWindow = Application.Current?.MainWindow;
            // The main window becomes owner only when it is shown and is not this window;
            // otherwise the dialog is centred on screen.
            if (mainWindow != null && mainWindow != this && mainWindow.IsVisible)
                Owner = mainWindow;
            else
                WindowStartupLocation = WindowStartupLocation.CenterScreen;

            // ContentRendered starts the work only after the window is visible.
            if (_action != null)
                ContentRendered += (sender, e) => StartAction();
        }

        public void setMessage(string message)
        {
            RunInWindowThread(() => tbMessage.Text = message ?? string.Empty);
        }

        /// <summary>
        /// Процент выполнения, 0..100
        /// </summary>
        public void setProgress(double percent)
        {
            // The value is clamped to 0..100, so 150 shows as 100 and -5 as 0.
            RunInWindowThread(() => pBar.Value = Math.Max(0.0, Math.Min(100.0, percent)));
        }

        public void StartSubProgress(string message, int count)
        {
            RunInWindowThread(() =>
            {
                tbSubMessage.Text = message ?? string.Empty;
                // A count of 0 or less gives a maximum of 1, so the bar keeps a non-empty range.
                pBarSub.Maximum = Math.Max(count, 1);
                pBarSub.Value = 0;
            });
        }

        public void IncSubProgress(int n)
        {
            // The current value is read when the queued call runs on the UI thread, so increments
            // queued together add up and stop at the maximum.
            RunInWindowThread(() => pBarSub.Value = Math.Min(pBarSub.Value + n, pBarSub.Maximum));
        }

        /// <summary>
        /// Прерывает выполняемое действие (окно не закрывает)
        /// </summary>
        public void KillCurrentAction()
        {
            // A local copy is used because the field may be set to null on the UI thread between
            // the check and Abort.
            Thread thread = _actionThread;
            if (thread != null && thread.IsAlive)
                thread.Abort();
        }

        private bool IsActionRunning => _actionThread != null && _actionThread.IsAlive;

        private void StartAction()
        {
            // Guards against a second start if ContentRendered fires again.
            if (_actionThread != null)
                return;

            _actionThread = new Thread(RunAction) { IsBackground = true, Name = "ProgressDialog action" };
            // The STA apartment lets the action use components that require a single-threaded
            // apartment.
            _actionThread.SetApartmentState(ApartmentState.STA);
            _actionThread.Start();
        }

        private void RunAction()
        {
            try
            {
                _action();
            }
            catch (ThreadAbortException)
            {
                // ResetAbort keeps the abort from being raised again after this catch block, so
                // the thread ends through finally.
                Thread.ResetAbort();
                LogBus.Logger.Info("ProgressDialog: действие прервано");
            }
            catch (Exception ex)
            {
                LogBus.Logger.Error(ex.ToString());
                // Invoke blocks the worker until the message box is closed, so the window closes
                // only after the user has seen the error.
                Dispatcher.Invoke(new Action(() =>
                    MessageBox.Show(this, ex.Message, telrara.Properties.Resources.Error, MessageBoxButton.OK, MessageBoxImage.Error)));
            }
            finally
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The field is cleared before Close so Window_Closing sees no running action
                    // and lets the close proceed.
                    _actionThread = null;
                    // The visibility check skips a window that is already closed, for example
                    // after Cancel.
                    if (IsVisible)
                        Close();
                }));
            }
        }

        private void RunInWindowThread(Action action)
        {
            if (Dispatcher.CheckAccess())
                action();
            else
                Dispatcher.BeginInvoke(action);
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // With no action running, the close proceeds unchanged.
            if (!IsActionRunning)
                return;

            // Without cancel the user cannot close the window until the action ends.
            if (_isCancelAllowed)
                KillCurrentAction();
            else
                e.Cancel = true;
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Abort is asynchronous, so the thread may still be alive when Close runs;
            // Window_Closing then requests the abort again.
            KillCurrentAction();
            Close();
        }
    }
}
