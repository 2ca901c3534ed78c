using System;
using System.Threading;
using System.Windows.Threading;

namespace telrara.Controls.Dialogs.ParallelProgressDialog
{
    /// <summary>
    /// Одна строка окна ParallelProgressDialog: подпись и полоса хода операции.
    /// Создаётся через ParallelProgressDialog.NewProgress, убирается из окна при Dispose.
    /// Inc можно вызывать из любых потоков (в том числе из Parallel.For).
    /// </summary>
    public class SingleProgress : IDisposable
    {
        private readonly ParallelProgressDialog _owner;
        private string _caption;
        private int _count;
        private int _value;
        /// <summary>
        /// 1 while an update queued from a worker thread has not yet run.
        /// </summary>
        private int _isUpdatePending;
        private bool _isDisposed;

        public SingleProgress(ParallelProgressDialog owner, string caption, int count)
        {
            _owner = owner;
            _caption = caption;
            _count = count;
            Control = new ProgressControl(caption, count);
        }

        /// <summary>
        /// Элемент окна, показывающий этот ход операции
        /// </summary>
        public ProgressControl Control { get; }

        /// <summary>
        /// Подпись над полосой
        /// </summary>
        public string Caption
        {
            get => _caption;
            set
            {
                _caption = value;
                UpdateControl();
            }
        }

        /// <summary>
        /// Число шагов
        /// </summary>
        public int Count
        {
            get => _count;
            set
            {
                _count = value;
                UpdateControl();
            }
        }

        /// <summary>
        /// Выполненные шаги
        /// </summary>
        public int Value => _value;

        public void Inc()
        {
            Inc(1);
        }

        public void Inc(int step)
        {
            // Interlocked, so concurrent Inc calls from parallel loops lose no steps.
            Interlocked.Add(ref _value, step);
            UpdateControl();
        }

        public void Dispose()
        {
            // A second Dispose does nothing, so the row is removed only once.
            if (_isDisposed)
                return;
            _isDisposed = true;
            _owner?.Remove(this);
        }

        private void UpdateControl()
        {
            Dispatcher dispatcher = Control.Dispatcher;
            // On the UI thread the change is applied at once.
            if (dispatcher.CheckAccess())
            {
                ApplyToControl();
                return;
            }

            // Из рабочих потоков: не больше одного ожидающего обновления, поток не ждёт окно.
            if (Interlocked.Exchange(ref _isUpdatePending, 1) == 1)
                return;
            // Background priority lets input and rendering go first. The flag is cleared before
            // applying, so an Inc arriving after that point queues a fresh update.
            dispatcher.BeginInvoke(new Action(() =>
            {
                Interlocked.Exchange(ref _isUpdatePending, 0);
                ApplyToControl();
            }), DispatcherPriority.Background);
        }

        private void ApplyToControl()
        {
            Control.lblCaption.Content = _caption;
            // The maximum is at least 1, so a zero count shows an empty bar instead of an invalid
            // range.
            Control.pBar.Maximum = Math.Max(_count, 1);
            // Clamped to the maximum. For example, 12 steps done of 10 shows a full bar.
            Control.pBar.Value = Math.Min(_value, Control.pBar.Maximum);
        }
    }
}
