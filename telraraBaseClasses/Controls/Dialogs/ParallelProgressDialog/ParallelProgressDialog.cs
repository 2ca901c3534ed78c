/*
 * Wraps a single non-modal progress window, kept in a static instance, that holds one bar per
 * running task. ShowDialog must be called first: it disposes any previous instance, disables the
 * main window and shows the new window. NewProgress and Remove then add and drop bars, and Dispose
 * re-enables the main window and closes the window. All UI work is sent to the application
 * dispatcher, so these calls can be made from background threads.
 */
using telrara.Helpers;
using telrara.Properties;
using System;
using System.Windows;
using System.Windows.Threading;

namespace telrara.Controls.Dialogs.ParallelProgressDialog
{
    public class ParallelProgressDialog : IDisposable
    {
        private static ParallelProgressDialog instance;

        private readonly ParallelProgressWindow progressWindow;

        protected ParallelProgressDialog(string caption, Action cancelAction)
        {
            progressWindow = new ParallelProgressWindow()
            {
                Title = caption,
                Owner = Application.Current.MainWindow,

            };
            // cancelAction is captured here and run from the closing handler.
            progressWindow.Closing += (sender, e) => OnProgressWindowClosing(e, cancelAction);
        }

        private void OnProgressWindowClosing(System.ComponentModel.CancelEventArgs e, Action cancelAction)
        {
            // While any bar remains, a close request becomes a cancellation. Each bar is
            // relabelled with the cancellation text, cancelAction runs and the close is refused,
            // so the window closes only after every progress has been removed.
            if (progressWindow.stackPanelProgresses.Children.Count > 0)
            {
                progressWindow.Dispatcher.Invoke(new Action(() =>
                {
                    foreach (var child in progressWindow.stackPanelProgresses.Children)
                    {
                        if (child is ProgressControl progress)
                        {
                            progress.lblCaption.Content = Resources.Cancellation + "…";
                        }
                    }
                }));
                cancelAction.Invoke();
                e.Cancel = true;
            }
            // Runs on every close attempt, whether or not the close was cancelled.
            TaskbarProgress.Reset(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle);
        }

        public static ParallelProgressDialog ShowDialog(string caption, Action cancelAction)
        {
            return Application.Current.Dispatcher.Invoke(new Func<ParallelProgressDialog>(() =>
            {
                // Only one dialog exists at a time; a second ShowDialog disposes the first.
                instance?.Dispose();
                instance = new ParallelProgressDialog(caption, cancelAction);

                instance.progressWindow.Owner = Application.Current.MainWindow;
                instance.progressWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                instance.progressWindow.Topmost = true;

                // The main window is disabled instead of showing this window modally, so the
                // calling code keeps running. Dispose re-enables it.
                Application.Current.MainWindow.IsEnabled = false;
                instance.progressWindow.Show();

                return instance;
            }));
        }

        public void Dispose()
        {
            // Close goes through the closing handler. If bars are still present, the close is
            // refused and cancelAction runs, so remove the progresses first.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                Application.Current.MainWindow.IsEnabled = true;
                progressWindow?.Close();
            }));
        }

        public static SingleProgress NewProgress(string caption, int count)
        {
            if (instance == null)
            {
                // Throws when ShowDialog has never been called.
                throw new ArgumentNullException("ParallelProgressDialog not initialized. Use ParallelProgressDialog.ShowDialog first.");
            }
            return Application.Current.Dispatcher.Invoke(() =>
            {
                SingleProgress progress = new SingleProgress(instance, caption, count);
                instance.progressWindow.stackPanelProgresses.Children.Add(progress.Control);
                return progress;
            });
        }

        public void Remove(SingleProgress progress)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                progressWindow.stackPanelProgresses.Children.Remove(progress.Control);
            }));
        }
    }
}
