/*
 * Exports the model to a DXF file whenever it receives a non-null query; the query's contents are
 * not read. The user first edits export settings in a dialog, then picks the target file. After a
 * successful export the user may open Explorer with the file selected. Cancelling either dialog or
 * a failed export ends the operation with no message.
 */
using System;
using System.Collections.Generic;
using telrara.Executors;
using telrara.Model;
using Microsoft.Win32;
using System.Windows;
using welravo.Controls.Dialogs;
using System.Diagnostics;
using welravo.Executors;
using devDept.Eyeshot.Entities;

namespace welravo.Executors
{
    public class ExportModelExecutor : CExecutor
    {
        public override void initialize()
        {
            base.initialize();
            addOperationCode((int)Info.WelraVoQueryCode.EYESHOTVIEWPORTLAYOUT_EXPORT_MODEL);
        }

        public override void execute(IQuery query)
        {
            if (query == null)
                return;

            ExportModel();
        }

        private void ExportModel()
        {
            ExportSettings exportSettings = new ExportSettings();
            exportSettings.Model = Model;
            ExportSettingsDialog exportSettingsDialog = new ExportSettingsDialog(exportSettings);
            // Owning the dialog by the main window keeps it modal over the application.
            exportSettingsDialog.Owner = Application.Current.MainWindow;
            if (!exportSettingsDialog.ShowDialog().GetValueOrDefault())
                return;

            SaveFileDialog dialog = new SaveFileDialog();
            dialog.InitialDirectory = "";
            dialog.FileName = "";
            dialog.DefaultExt = ".dxf"; // Default file extension
            dialog.Filter = "AutoCAD DXF|*.dxf"; // Filter files by extension
            Nullable<bool> result = dialog.ShowDialog();
            if (result != true)
                return;

            // The settings come from the dialog's ExportSettings, not directly from the local
            // instance built above.
            if (!EyeShotEntityHelper.ExportModel(dialog.FileName, exportSettingsDialog.ExportSettings))
                return;

            if (MessageBox.Show(welravo.Properties.Resources.ExportCompleteOpenFolderQuery,
                "WelraVo", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                // The "/select," argument makes Explorer open the containing folder with the file
                // highlighted. The quotes keep paths with spaces intact.
                Process.Start("explorer.exe", "/select, \"" + dialog.FileName + "\"");
            }
        }
    }
}
