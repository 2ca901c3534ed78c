/*
 * Runs the factory's zone calculation in the background when an UPDATE_CALCULATION query arrives.
 * A progress dialog stays open while it runs, and its cancel button cancels the shared token
 * source. Errors are caught by type and shown to the user; reported fault objects are sent to be
 * focused. Afterwards the factory is cleared if the run was cancelled or failed, otherwise the
 * instruments are refreshed, and in both cases the cursor moves to the protection manager and the
 * views are updated.
 */
using telrara.Buses;
using telrara.Controls.Dialogs;
using telrara.Controls.Dialogs.ParallelProgressDialog;
using telrara.Executors;
using telrara.Helpers;
using telrara.Objects;
using welravo.BaseClasses;
using welravo.BaseClasses.Protection;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using MessageBox = System.Windows.MessageBox;
using Resources = welravo.Properties.Resources;
using System.Collections.Generic;
using System.Threading;
using System.Text;

namespace welravo.Executors;

public class UpdateCalculationExecutor : CExecutor
{
    public override void initialize()
    {
        base.initialize();
        // Registers the operation code that routes UPDATE_CALCULATION queries to this executor.
        addOperationCode((int)Info.WelraVoQueryCode.UPDATE_CALCULATION);
    }

    /// <summary>
    /// Being async void, any exception escaping this method could not be observed by a caller; the
    /// final catch of Exception below handles the remaining cases.
    /// </summary>
    public override async void execute(IQuery query)
    {
        if (query == null)
        {
            return;
        }

        if (_model.getFirstObject<IFactory>() is not { } factory)
        {
            return;
        }

        // If no zone type is selected, the user is warned and the calculation never starts.
        if (!factory.SelectedCalculationZoneTypes().Any())
        {
            MessageBox.Show(Resources.NoCalculationZonesSelected, telrara.Properties.Resources.Warning, MessageBoxButton.OK, MessageBoxImage.Warning);
            return;
        }

        using CancellationTokenSource cts = new();

        try
        {
            // Autosave is turned off while the model is being recalculated.
            using (new AutoSaveDisabler(_model))
            {
                if (query.OperationCode == (int)Info.WelraVoQueryCode.UPDATE_CALCULATION)
                {
                    using (ParallelProgressDialog.ShowDialog(Resources.CalculatingProgress, () => cts.Cancel()))
                    {
                        // Awaiting a Task rethrows its first inner exception rather than an
                        // AggregateException, so the AggregateException branch below handles only
                        // one thrown by Calculate itself.
                        await Task.Run(() => factory.Calculate(cts.Token));
                    }
                }
                else
                {
                    throw new ArgumentException();
                }
            }
        }
        catch (WelraVoNotSupportedException e)
        {
            // Cancelling here marks the run as failed, so the factory is cleared after the catch
            // blocks.
            cts.Cancel();
            MessageBox.Show(e.Message, telrara.Properties.Resources.CalculationError, MessageBoxButton.OK, MessageBoxImage.Error);
            MessageBus.sendQuery((int)telrara.Info.QueryCode.FOCUS_OBJECT, "Object", e.FaultObjects);
        }
        catch (OperationCanceledException)
        {
        }
        catch (AggregateException e)
        {
            cts.Cancel();

            HashSet<string> messages = new();
            HashSet<IObject> faultObjects = new();

            // Nested aggregates are flattened and task cancellations are dropped. Errors are
            // deduplicated by message text, so two identical messages count once. Fault objects
            // are collected from WelraVo errors, and every other error also gets its own
            // stack-trace dialog.
            e
                .Flatten()
                .InnerExceptions
                .Where(e => e is not TaskCanceledException)
                .ToList()
                .ForEach(e =>
                {
                    if (messages.Add(e.Message))
                    {
                        if (e is WelraVoNotSupportedException ex)
                        {
                            foreach (IObject obj in ex.FaultObjects)
                            {
                                faultObjects.Add(obj);
                            }
                        }
                        else
                        {
                            ErrorMessageDialog.ShowErrorMessageWithStackTrace(e, telrara.Properties.Resources.CalculationError);
                        }
                    }
                });

            // With messages "A" and "B", the text becomes "Error №1", A, then "Error №2", B, each
            // followed by a blank line. A single message is shown without a number.
            bool hasSeveralErrors = messages.Count > 1;
            StringBuilder error = new();
            int errorNumber = 0;

            foreach (string message in messages)
            {
                if (hasSeveralErrors)
                {
                    error.Append($"{telrara.Properties.Resources.Error} №{++errorNumber}{Environment.NewLine}{message}{Environment.NewLine}{Environment.NewLine}");
                }
                else
                {
                    error.Append(message);
                }
            }

            // The scrolling dialog appears only if at least one non-empty message remains after
            // filtering.
            if (error.Length > 0)
            {
                CCustomScrollingDialog customScrollingDialog = new()
                {
                    Message = error.ToString()
                };

                customScrollingDialog.addButton(DialogResult.OK, false, DialogResult.OK.ToString());

                new Window()
                {
                    Title = telrara.Properties.Resources.CalculationError,
                    Content = customScrollingDialog,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    Owner = ParameterBus.getParameter("MainWindow", (Window)null),
                    ShowInTaskbar = false,
                    Width = 650,
                    Height = 500
                }.ShowDialog();

                MessageBus.sendQuery((int)telrara.Info.QueryCode.FOCUS_OBJECT, "Object", faultObjects);
            }
        }
        catch (Exception e)
        {
            cts.Cancel();
            ErrorMessageDialog.ShowErrorMessageWithStackTrace(e, telrara.Properties.Resources.CalculationError);
        }

        // A user cancel from the dialog or any caught error sets the token, so partial results are
        // discarded. Only a clean run shows the risk layer.
        if (cts.IsCancellationRequested)
        {
            factory.Clear();
        }
        else
        {
            ConfigBus.setParameter("IsRiskVisible", true);
            MessageBus.sendMessage((int)telrara.Info.MessageCode.UPDATE_INSTRUMENTS);
        }

        // This runs on every path that reaches it, moving the cursor to the protection manager and
        // refreshing the views.
        _model.Cursor.Object = _model.getFirstObject<IProtectionManager>();
        MessageBus.sendMessage((int)Info.WelraVoMessageCode.EYESHOTVIEWPORTLAYOUT_UPDATE_SELECTED_ENTITY);
        MessageBus.sendMessage((int)telrara.Info.MessageCode.UPDATE_ALL_VIEWS);
    }
}
