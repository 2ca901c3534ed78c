using System;
using System.Windows;
using System.Windows.Threading;

namespace telrara.Helpers
{
    /// <summary>
    /// Работа с главным (UI) потоком приложения
    /// </summary>
    public static class ThreadHelper
    {
        private static Dispatcher MainDispatcher => Application.Current?.Dispatcher;

        /// <summary>
        /// Признак того, что текущий поток - главный поток приложения
        /// (без WPF-приложения любой поток считается главным)
        /// </summary>
        public static bool IsMainThread()
        {
            Dispatcher dispatcher = MainDispatcher;
            // With no WPF application, any thread counts as the main thread.
            return dispatcher == null || dispatcher.CheckAccess();
        }

        /// <summary>
        /// Выполнить действие в главном потоке и дождаться его завершения
        /// </summary>
        public static void RunInMainThreadWait(Action action)
        {
            if (action == null)
                return;

            Dispatcher dispatcher = MainDispatcher;
            // On the main thread the action runs inline.
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                action();
                return;
            }

            // Blocks the caller until the action finishes, and exceptions from the action reach
            // the caller. If the main thread is waiting on this thread, both wait forever.
            dispatcher.Invoke(action);
        }

        /// <summary>
        /// Обработать накопившиеся сообщения главного потока (в т.ч. отрисовку)
        /// </summary>
        public static void DoEvents()
        {
            Dispatcher dispatcher = MainDispatcher;
            // From other threads this does nothing.
            if (dispatcher == null || !dispatcher.CheckAccess())
                return;

            var frame = new DispatcherFrame();
            // Background priority is below Render and Input, so the frame ends only after pending
            // rendering and input have been handled.
            dispatcher.BeginInvoke(DispatcherPriority.Background,
                new DispatcherOperationCallback(f =>
                {
                    ((DispatcherFrame)f).Continue = false;
                    return null;
                }), frame);
            // Runs a nested message loop, so other handlers may run re-entrantly before this
            // returns.
            Dispatcher.PushFrame(frame);
        }
    }
}
