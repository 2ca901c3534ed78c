/*
 * Disables the main window while a long operation runs, and enables it again on the end query or
 * when a watchdog timer elapses. Live messages from the bus restart the countdown while the
 * operation runs, so the lock lasts only while messages keep arriving within the interval. Both
 * window changes are marshalled to the window's dispatcher, because the timer raises Elapsed on a
 * thread-pool thread.
 */
using telrara.Buses;
using telrara.Info;
using System;
using System.Timers;
using System.Windows;

namespace telrara.Executors
{
    public class telraraLongOperationExecutor : CExecutor
    {
        /// <summary>
        /// Runs only between a start and an end. When it elapses, the window is enabled as if an
        /// end query had arrived.
        /// </summary>
        private Timer _unlockTimer = null;

        #region IExecutor members

        public override void initialize()
        {
            base.initialize();

            _unlockTimer = new Timer();
            _unlockTimer.Interval = 30000; // если в течении 30 сек. не получаем никаких сообщений от сервера, окно делаем доступным
            _unlockTimer.Enabled = false;
            _unlockTimer.Elapsed += _unlockTimer_Elapsed;

            addOperationCode((int)QueryCode.SET_LONG_OPERATION_START);
            addOperationCode((int)QueryCode.SET_LONG_OPERATION_END);

            MessageBus.subscribeToMessage((int)MessageCode.LONG_OPERATION_LIVE_MESSAGE, onLongOperationMessage);
            MessageBus.subscribeToMessage((int)MessageCode.LONG_OPERATION_LIVE_MESSAGE, onLongOperationMessage);
            MessageBus.subscribeToMessage((int)MessageCode.LONG_OPERATION_LIVE_MESSAGE, onLongOperationMessage);
            MessageBus.subscribeToMessage((int)MessageCode.LONG_OPERATION_LIVE_MESSAGE, onLongOperationMessage);
        }

        private void onLongOperationMessage(object arg)
        {
            // Messages restart the countdown only while it runs, so a message outside a long
            // operation does not start it. Turning the timer off and on restarts the full
            // interval.
            if (_unlockTimer.Enabled)
            {
                _unlockTimer.Enabled = false;
                _unlockTimer.Enabled = true;
            }
        }

        private void _unlockTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Stopped first so it does not fire again. The null query is fine because
            // endLongOperation never reads it.
            _unlockTimer.Enabled = false;
            endLongOperation(null);
        }

        public override void execute(IQuery query)
        {
            if (query == null)
                return;

            int operationCode = query.OperationCode;
            switch (operationCode)
            {
                case (int)QueryCode.SET_LONG_OPERATION_START:
                    {
                        startLongOperation(query);
                        break;
                    }
                case (int)QueryCode.SET_LONG_OPERATION_END:
                    {
                        endLongOperation(query);
                        break;
                    }
            }
        }
        #endregion

        private void startLongOperation(IQuery query)
        {
            Window window = ParameterBus.getParameter<Window>("MainWindow");
            // Without a registered main window nothing happens, and the timer is not started.
            if (window == null)
                return;
            if (!window.Dispatcher.CheckAccess())
            {
                // Invoke blocks the caller until the UI thread has run the method again with the
                // same query, and on that thread CheckAccess passes.
                window.Dispatcher.Invoke(new Action<IQuery>(startLongOperation), query);
                return;
            }

            window.IsEnabled = false;
            _unlockTimer.Enabled = true;
        }

        private void endLongOperation(IQuery query)
        {
            Window window = ParameterBus.getParameter<Window>("MainWindow");
            if (window == null)
                return;
            if (!window.Dispatcher.CheckAccess())
            {
                window.Dispatcher.Invoke(new Action<IQuery>(endLongOperation), query);
                return;
            }

            window.IsEnabled = true;
            _unlockTimer.Enabled = false;
        }
    }
}
