/*
 * Shows a progress fraction on the window's taskbar button through the Windows shell COM
 * interface. SetValue and Reset check the window handle and route their calls through
 * RunInMainThread, which runs them on the WPF dispatcher thread. GetTaskbar creates the COM object
 * lazily, once. If creation fails the class remembers that and every later call does nothing;
 * exceptions from the calls themselves are swallowed.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Threading;

namespace telrara.Helpers
{
    /// <summary>
    /// Индикатор прогресса на кнопке окна в панели задач Windows (ITaskbarList3)
    /// </summary>
    public static class TaskbarProgress
    {
        private enum TaskbarStates
        {
            NoProgress = 0,
            Indeterminate = 0x1,
            Normal = 0x2,
            Error = 0x4,
            Paused = 0x8
        }

        /// <summary>
        /// The method order must match the native interface vtable, including inherited members
        /// this class never calls; removing or reordering them would invoke the wrong slot.
        /// </summary>
        [ComImport]
        [Guid("ea1afb91-9e28-4b86-90e9-9e9f8a5eefaf")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface ITaskbarList3
        {
            // ITaskbarList
            [PreserveSig] void HrInit();
            [PreserveSig] void AddTab(IntPtr hwnd);
            [PreserveSig] void DeleteTab(IntPtr hwnd);
            [PreserveSig] void ActivateTab(IntPtr hwnd);
            [PreserveSig] void SetActiveAlt(IntPtr hwnd);

            // ITaskbarList2
            [PreserveSig] void MarkFullscreenWindow(IntPtr hwnd, [MarshalAs(UnmanagedType.Bool)] bool fFullscreen);

            // ITaskbarList3
            [PreserveSig] void SetProgressValue(IntPtr hwnd, ulong ullCompleted, ulong ullTotal);
            [PreserveSig] void SetProgressState(IntPtr hwnd, TaskbarStates state);
        }

        /// <summary>
        /// Creating an instance of this COM class and casting it to ITaskbarList3 obtains the shell
        /// taskbar object.
        /// </summary>
        [ComImport]
        [Guid("56fdf344-fd6d-11d0-958a-006097c9a090")]
        [ClassInterface(ClassInterfaceType.None)]
        private class TaskbarInstance
        {
        }

        /// <summary>
        /// Progress is sent as an integer out of this total, a resolution of one ten-thousandth.
        /// </summary>
        private const ulong ProgressTotal = 10000;

        private static ITaskbarList3 _taskbar;
        /// <summary>
        /// Set once creation fails, so GetTaskbar does not retry on every call.
        /// </summary>
        private static bool _isUnavailable;

        /// <summary>
        /// Показать прогресс value из max
        /// </summary>
        /// <param name="hwnd">Дескриптор окна (например, Process.GetCurrentProcess().MainWindowHandle)</param>
        public static void SetValue(IntPtr hwnd, double value, double max)
        {
            // The negated comparison also rejects a NaN max, not only zero or negative values.
            if (hwnd == IntPtr.Zero || !(max > 0))
                return;

            // The fraction is clamped to 0..1: value 3 of max 8 gives 0.375, rounded to 3750 of
            // 10000, and value 12 of max 8 gives 10000.
            double part = Math.Max(0, Math.Min(value / max, 1));
            ulong completed = (ulong)Math.Round(part * ProgressTotal);

            RunInMainThread(taskbar =>
            {
                taskbar.SetProgressState(hwnd, TaskbarStates.Normal);
                taskbar.SetProgressValue(hwnd, completed, ProgressTotal);
            });
        }

        /// <summary>
        /// Убрать прогресс с кнопки окна
        /// </summary>
        public static void Reset(IntPtr hwnd)
        {
            if (hwnd == IntPtr.Zero)
                return;

            RunInMainThread(taskbar => taskbar.SetProgressState(hwnd, TaskbarStates.NoProgress));
        }

        /// <summary>
        /// COM-объект панели задач создаётся и вызывается в главном (STA) потоке; из других потоков
        /// вызов ставится в очередь без ожидания
        /// </summary>
        private static void RunInMainThread(Action<ITaskbarList3> action)
        {
            Action call = () =>
            {
                ITaskbarList3 taskbar = GetTaskbar();
                if (taskbar == null)
                    return;
                try
                {
                    action(taskbar);
                }
                catch (Exception)
                {
                    //Индикатор в панели задач не важен для работы программы
                }
            };

            Dispatcher dispatcher = Application.Current?.Dispatcher;
            // With no WPF application the call runs on the current thread.
            if (dispatcher == null || dispatcher.CheckAccess())
                call();
            else
                dispatcher.BeginInvoke(call);
        }

        private static ITaskbarList3 GetTaskbar()
        {
            if (_taskbar != null || _isUnavailable)
                return _taskbar;

            try
            {
                var taskbar = (ITaskbarList3)new TaskbarInstance();
                taskbar.HrInit();
                _taskbar = taskbar;
            }
            catch (Exception)
            {
                //Нет панели задач Windows (старая ОС или не Windows)
                _isUnavailable = true;
            }

            return _taskbar;
        }
    }
}
