/*
 * Handles four report operations: the settings dialog, the full report, the title page, and a
 * preview for one reporting object. The full report is generated as LaTeX in the temp folder and
 * converted to docx with styles from the user's application data folder. It is then copied to the
 * requested file under a progress dialog that can cancel between steps. The title page is a copy
 * of a Word template whose placeholder words are replaced with configuration values. TryToCopyFile
 * and TryToOpenFileQueryDialog keep retrying for as long as the user agrees.
 */
using welravo.BaseClasses;
using welravo.Controls.Dialogs;
using welravo.Executors.ReportGenerator;
using System;
using System.Collections.Generic;
using System.Windows;
using System.IO.Packaging;
using System.IO;
using telrara.Info;
using System.Text;
using telrara.Helpers;
using System.Windows.Controls;
using telrara.Buses;
using telrara.Properties;
using System.Threading;
using telrara.Executors;
using devDept.Geometry;
using telrara.Objects;
using devDept.Eyeshot.Entities;
using telrara.Model;

using telrara.Controls.Dialogs.ParallelProgressDialog;

namespace welravo.Executors
{
    public class ReportCreateExecutor : CExecutor
    {
        public override void initialize()
        {
            base.initialize();
            addOperationCode((int)Info.WelraVoQueryCode.CREATE_REPORT);
            addOperationCode((int)Info.WelraVoQueryCode.CREATE_REPORT_TITLEPAGE);
            addOperationCode((int)Info.WelraVoQueryCode.CREATE_REPORT_PREVIEW);
            addOperationCode((int)Info.WelraVoQueryCode.SHOW_REPORT_SETTINGS_DIALOG);
        }

        public override void execute(IQuery query)
        {
            if (query is null)
                return;

            switch (query.OperationCode)
            {
                case (int)Info.WelraVoQueryCode.CREATE_REPORT:
                    createReport(query);
                    break;

                case (int)Info.WelraVoQueryCode.CREATE_REPORT_TITLEPAGE:
                    CreateReportTitlePage(query);
                    break;

                case (int)Info.WelraVoQueryCode.CREATE_REPORT_PREVIEW:
                    CreateReportPreview(query);
                    break;

                case (int)Info.WelraVoQueryCode.SHOW_REPORT_SETTINGS_DIALOG:
                    showReportSettingsDialog(query);
                    break;
            }
        }

        private void showReportSettingsDialog(telrara.Executors.IQuery query)
        {
            var reportSettingsDialog = new ReportSettingsDialog();
            var btnPrintReport = reportSettingsDialog.FindName("btnPrintReport") as Button;
            if (!(btnPrintReport is null))
            {
                IFactory factory = _model.getFirstObject<IFactory>();
                // Printing is allowed only when the model has an IFactory that reports
                // IsCalculated.
                btnPrintReport.IsEnabled = !(factory is null) && factory.IsCalculated;
            }

            if (reportSettingsDialog.ShowDialog().GetValueOrDefault())
            {
                // "Result" is set only when the dialog returns true. It is never set to false.
                query.setParameter("Result", true);
            }
        }

        private async void createReport(IQuery query)
        {
            string fileName = query.getParameter("FileName", string.Empty);

            // The temp file names are fixed, so each run overwrites the previous run's
            // intermediate files.
            string texFilename = System.IO.Path.GetTempPath() + "WelraVoReport.tex";
            string docFilename = System.IO.Path.GetTempPath() + "WelraVoReport.docx";
            
            // The cursor is cleared for the generation and put back in the finally block, even
            // after an error or cancellation.
            IObject curObj = _model.Cursor.Object;
            _model.Cursor.Object = null;

            CReportGenerator reportGeneratorTex = new CReportGenerator(_model);

            using (var cancelSource = new CancellationTokenSource())
            {
                try
                {
                    using (ParallelProgressDialog.ShowDialog(welravo.Properties.Resources.ReportCreateProgress, cancelSource.Cancel))
                    {
                        // There are three progress steps, one per stage: generate, convert, copy.
                        using (SingleProgress progress = ParallelProgressDialog.NewProgress(welravo.Properties.Resources.ReportCreateProgress, 3))
                        {
                            reportGeneratorTex.GenerateReport(texFilename, cancelSource);
                            progress.Inc(1);
                            // A return inside the try still runs the finally block, but it leaves
                            // the method, so cancellation, a failed conversion or a failed copy
                            // skips the finished message and the open prompt.
                            if(cancelSource.IsCancellationRequested) return;

                            progress.Caption = welravo.Properties.Resources.ReportConvertingToDocx;
                            string templateDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\WelraVo\\Styles\\";
                            // A failed conversion ends the report with no error dialog.
                            if (!LaTeX.CLatexExtentions.ConvertToDocx(texFilename, templateDir, docFilename)) return;
                            progress.Inc(1);
                            if (cancelSource.IsCancellationRequested) return;

                            progress.Caption = welravo.Properties.Resources.SavingFile;
                            if (!TryToCopyFile(docFilename, fileName)) return;
                            progress.Inc(1);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Cancelling here makes the check after the try return, so an error never
                    // reaches the success message.
                    cancelSource.Cancel();
                    telrara.Controls.Dialogs.ErrorMessageDialog.ShowErrorMessageWithStackTrace(ex, telrara.Properties.Resources.ReportCreationError);
                }
                finally
                {
                    _model.Cursor.Object = curObj;
                }

                if (cancelSource.IsCancellationRequested) return;
            }

            MessageBus.sendMessage((int)Info.WelraVoMessageCode.REPORT_CREATION_FINISHED, null);
                TryToOpenFileQueryDialog(telrara.Properties.Resources.OpenReportQuery, fileName);
        }

        private void CreateReportTitlePage(IQuery query)
        {
            string fileName = query.getParameter("FileName", string.Empty);

            string templateFilename = Utils.GetTitlePageTemplateFilename();

            string tempReportTemplatePath = TempFilesBus.GetTempFileName();
            // The copy is edited instead of the template, which stays unchanged. Overwriting is
            // allowed because the temp name may already exist.
            System.IO.File.Copy(templateFilename, tempReportTemplatePath, true);

            // convert section 
            string documentXml;
            // This is the main body part of a Word package, where the placeholder words sit.
            const string documentPartPath = "/word/document.xml";
            Uri uri = new Uri(documentPartPath, UriKind.Relative);

            using (Package package = Package.Open(tempReportTemplatePath))
            {
                using (Stream documentStream = package.GetPart(uri).GetStream())
                {
                    using (StreamReader streamReader = new StreamReader(documentStream))
                    {
                        documentXml = streamReader.ReadToEnd();
                    }
                    documentStream.Close();
                }
            }

            ConfigBusBuffer configBusBuffer = new ConfigBusBuffer();
            Func<string, string> escapeXml = System.Security.SecurityElement.Escape;
            // Each Replace is literal and changes every occurrence anywhere in the XML text,
            // markup included. Values are XML-escaped so characters such as & or < keep the part
            // valid. The year is four digits and needs no escaping.
            documentXml = documentXml.Replace("ReportOrganizationName", escapeXml(configBusBuffer.Report.ReportOrganizationName)).Replace("ReportApprovePost", escapeXml(configBusBuffer.Report.ReportApprovePost)).Replace("ReportApproveName", escapeXml(configBusBuffer.Report.ReportApproveName))
                .Replace("Year", string.Format("{0:yyyy}", DateTime.Today)).Replace("FactoryName", escapeXml(configBusBuffer.StoredInProject.FactoryName)).Replace("FactoryAddress", escapeXml(configBusBuffer.StoredInProject.FactoryAddress))
                .Replace("ReportCoordinatorPost", escapeXml(configBusBuffer.StoredInProject.ReportCoordinatorPost)).Replace("ReportCoordinatorName", escapeXml(configBusBuffer.StoredInProject.ReportCoordinatorName))
                .Replace("ReportAuthorPost", escapeXml(configBusBuffer.Report.ReportAuthorPost)).Replace("ReportAuthorName", escapeXml(configBusBuffer.Report.ReportAuthorName))
                .Replace("ReportCity", escapeXml(configBusBuffer.Report.ReportCity));

            using (Package package = Package.Open(tempReportTemplatePath, FileMode.Open, FileAccess.ReadWrite))
            {
                using (Stream documentStream = package.GetPart(uri).GetStream(FileMode.Open, FileAccess.Write))
                {
                    var documentBytes = Encoding.UTF8.GetBytes(documentXml);
                    // Setting the length to the UTF-8 byte count truncates the old content, so a
                    // shorter new XML leaves no stale bytes. StreamWriter writes UTF-8 without a
                    // BOM, so the counts match.
                    documentStream.SetLength(documentBytes.Length);

                    using (StreamWriter streamWriter = new StreamWriter(documentStream))
                    {
                        streamWriter.Write(documentXml);
                    }
                    documentStream.Close();
                }
            }

            // If the copy is abandoned, the user is not offered to open the file.
            if (!TryToCopyFile(tempReportTemplatePath, fileName))
                return;

            TryToOpenFileQueryDialog(telrara.Properties.Resources.OpenTitlePageQuery, fileName);
        }

        /// <summary>
        /// Retries an overwriting copy until it succeeds. Any SystemException, such as the
        /// destination being held open, asks the user Yes or No: Yes tries again, anything else
        /// returns false.
        /// </summary>
        private bool TryToCopyFile(string source, string destination)
        {
            while (true)
            {
                try
                {
                    System.IO.File.Copy(source, destination, true);
                    break;
                }
                catch (System.SystemException)
                {
                    if (System.Windows.MessageBox.Show(
                        telrara.Properties.Resources.UnableToReplaceFile + " " + destination + "." + Environment.NewLine +
                        telrara.Properties.Resources.IfFileIsOpenCloseIt + "." + Environment.NewLine +
                        telrara.Properties.Resources.TryAgain + "?", telrara.Properties.Resources.WritingFileError, 
                        MessageBoxButton.YesNo, 
                        MessageBoxImage.Exclamation) != MessageBoxResult.Yes)
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns false if the user declines to open the file or gives up after a failed start.
        /// Each failure shows its message and offers another try.
        /// </summary>
        private bool TryToOpenFileQueryDialog(string messageBoxText, string filename)
        {
            if (System.Windows.MessageBox.Show(messageBoxText, telrara.Properties.Resources.Report, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.Yes)
            {
                while (true)
                {
                    try
                    {
                        System.Diagnostics.Process.Start(filename);
                        break;
                    }
                    catch (System.Exception ex)
                    {
                        if (System.Windows.MessageBox.Show(telrara.Properties.Resources.OpeningFileError + ": " + ex.Message + Environment.NewLine + telrara.Properties.Resources.TryAgain + "?", telrara.Properties.Resources.Error, MessageBoxButton.YesNo, MessageBoxImage.Error) != MessageBoxResult.Yes)
                            return false;
                    }
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds preview text for the given reporting object and converts it to HTML at
        /// HtmlFileName. An empty preview or a failed conversion sets failure.
        /// </summary>
        private void CreateReportPreview(IQuery query)
        {
            IReportingObject reportingObject = query.getParameter<IReportingObject>("ReportingObject");
            string latexFileName = query.getParameter<string>("LatexFileName");
            string htmlFileName = query.getParameter<string>("HtmlFileName");

            string text = CReportGenerator.GenerateReportPreview(reportingObject);
            string templateDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\WelraVo\\Styles\\";
            if(string.IsNullOrWhiteSpace(text) || !LaTeX.CLatexExtentions.ConvertToHtml(text, templateDir, htmlFileName))
            {
                query.ResultCode = telrara.Info.ResultCode.RESULT_FAILURE;
                return;
            }
            try
            {
                // Deleting the LaTeX file is best effort: any error is ignored and does not change
                // the success result.
                if (File.Exists(latexFileName))
                {
                    File.Delete(latexFileName);
                }
            }
            catch (Exception)
            { }

            query.ResultCode = telrara.Info.ResultCode.RESULT_SUCCESS;
        }
    }
}
