/*
 * Reports an exception in an error box showing its message and the first two stack-trace lines. If
 * the user answers Yes, it saves the full trace of the exception and of every inner exception to a
 * text file the user picks. The box and the save dialog are queued on the application dispatcher,
 * so the call returns before the user answers.
 */
using telrara.Properties;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Forms = System.Windows.Forms;

namespace telrara.Controls.Dialogs
{
    public static class ErrorMessageDialog
    {
        public static void ShowErrorMessageWithStackTrace(Exception exception, string caption)
        {
            // Blank lines are dropped, two lines are kept and "..." is added to mark the cut.
            // StackTrace must be non-null, which means the exception must have been thrown.
            string stackTraceFirstLines = string.Join(Environment.NewLine, exception.StackTrace
                .Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries)
                .Take(2)
                .Concat(new string[] { "..." }));
            // The lone NewLine element, plus the separators around it, leaves a blank gap before
            // the save question.
            string message = string.Join(Environment.NewLine, exception.Message, Resources.Log + ":",
                stackTraceFirstLines,
                Environment.NewLine, Resources.SaveLogToFileQuestion);
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                MessageBoxResult answer = MessageBox.Show(message, caption, MessageBoxButton.YesNo, MessageBoxImage.Error);
                if (answer == MessageBoxResult.Yes)
                {
                    Forms.SaveFileDialog dialog = new Forms.SaveFileDialog();
                    dialog.FileName = "ErrorLog";
                    dialog.DefaultExt = ".txt";
                    dialog.Filter = "(.txt)|*.txt";
                    Forms.DialogResult result = dialog.ShowDialog();
                    if (result == Forms.DialogResult.OK)
                    {
                        List<string> lines = new List<string>
                        {
                            exception.Message,
                            Resources.Log + ":"
                        };
                        // Example: an exception wrapping one inner exception yields its message,
                        // the Log label, the outer trace, an "Inner exception (TypeName): message"
                        // line, and then the inner trace.
                        PrintCascadeExceptionStackTrace(exception, ref lines);

                        File.WriteAllLines(dialog.FileName, lines);
                    }
                }
            }));
        }

        private static void PrintCascadeExceptionStackTrace(Exception ex, ref List<string> lines)
        {
            // Follows InnerException until it is null, writing each trace before descending. The
            // list is filled in place.
            lines.Add(ex.StackTrace);
            if (ex.InnerException != null)
            {
                lines.Add("Inner exception (" + ex.InnerException.GetType().Name + "): " +
                    ex.InnerException.Message);
                PrintCascadeExceptionStackTrace(ex.InnerException, ref lines);
            }
        }
    }
}
