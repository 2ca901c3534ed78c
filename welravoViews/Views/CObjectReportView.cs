/*
 * Shows an HTML preview of the current object's LaTeX report in an embedded Chromium browser, on a
 * tab that is hidden when there is nothing to show. Cursor changes and UPDATE_OBJECT_REPORT
 * messages both call update, which passes the current object cast to IReportingObject into
 * ShowReportPreview. Work started off the UI thread is re-posted to the main window's dispatcher.
 * The generated HTML is cached in temp files named after the hash of the LaTeX code, and a
 * CREATE_REPORT_PREVIEW query is sent only when that file is missing.
 */
using telrara.Buses;
using telrara.Executors;
using telrara.Info;
using telrara.Objects;
using telrara.Views;
using CefSharp.Wpf;
using welravo.BaseClasses;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Window = System.Windows.Window;

namespace welravo.Views
{
    public class CObjectReportView : CCursorView
    {
        private ChromiumWebBrowser? _webBrowser;
        private TabItem? _tabItemPreview;

        public override void initialize()
        {
            base.initialize();

            // These names match the controls handled in linkWithControl; there the TabItem is also
            // checked by name.
            addComponentName("webBrowser");
            addComponentName("tabItemPreview");

            MessageBus.subscribeToMessage((int)MessageCode.UPDATE_OBJECT_REPORT, OnUpdateMessage);
        }

        public override bool isCreatable()
        {
            return true;
        }

        public override void linkWithControl(object control)
        {
            if (control is ChromiumWebBrowser chromiumWebBrowser)
            {
                _webBrowser = chromiumWebBrowser;
            }
            else if (control is TabItem tabItem)
            {
                // Only the TabItem named tabItemPreview is kept; other tab items are ignored.
                if (tabItem.Name == "tabItemPreview") _tabItemPreview = tabItem;
            }
        }

        public override void update()
        {
            var obj = getCurrentObject();
            // With no current object nothing changes. An object that is not an IReportingObject
            // reaches ShowReportPreview as null, which hides the tab.
            if (obj != null)
            {
                ShowReportPreview(obj.getObjectCast<IReportingObject>());
            }
        }

        public override void onCursorChanged()
        {
            update();
        }

        private void OnUpdateMessage(object arg)
        {
            update();
        }

        private void ShowReportPreview(IReportingObject? reportingObject)
        {
            // Does nothing until both the browser and the preview tab have been linked.
            if (_webBrowser == null || _tabItemPreview == null) return;

            var mainWindow = ParameterBus.getParameter<Window>("MainWindow");
            if (mainWindow == null) return;
            // Off the UI thread, the call is re-posted asynchronously with the same argument, so
            // the caller returns before the preview is updated.
            if (!mainWindow.Dispatcher.CheckAccess())
            {
                mainWindow.Dispatcher.BeginInvoke(new Action<IReportingObject?>(ShowReportPreview), reportingObject);
                return;
            }

            void HideDocViewer()
            {
                // Moves the selection to the first tab before collapsing the preview tab, so a
                // collapsed tab is not left selected.
                var tabControl = (_tabItemPreview.Parent as TabControl)!;
                if (tabControl.SelectedItem == _tabItemPreview) tabControl.SelectedIndex = 0;
                _tabItemPreview.Visibility = Visibility.Collapsed;
            }

            if (reportingObject == null || string.IsNullOrWhiteSpace(reportingObject.LatexCode))
            {
                HideDocViewer();
                return;
            }

            // A hidden tab is only made visible here. HTML is loaded on a later call, once the tab
            // is already visible and selected.
            if (_tabItemPreview.Visibility != Visibility.Visible)
            {
                _tabItemPreview.Visibility = Visibility.Visible;
            }
            else
            {
                var tabControl = (_tabItemPreview.Parent as TabControl)!;
                if (tabControl.SelectedItem == _tabItemPreview)
                {
                    // Identical LaTeX gives the same hash and therefore the same file names, so
                    // HTML generated earlier can be reused.
                    var hash = Math.Abs(reportingObject.LatexCode.GetHashCode());
                    var latexTempFile = TempFilesBus.GetTempFileName($"{hash}.tex");
                    var htmlTempFile = TempFilesBus.GetTempFileName($"{hash}.html");
                    // Skips reloading when the browser's address already names the file for this
                    // hash.
                    if (Path.GetFileNameWithoutExtension(_webBrowser.Address) != hash.ToString())
                    {
                        if (File.Exists(htmlTempFile))
                        {
                            _webBrowser.Address = htmlTempFile;
                        }
                        else
                        {
                            var query = new CQuery((int)Info.WelraVoQueryCode.CREATE_REPORT_PREVIEW);
                            query.setParameter("ReportingObject", reportingObject);
                            query.setParameter("LatexFileName", latexTempFile);
                            query.setParameter("HtmlFileName", htmlTempFile);
                            MessageBus.sendQuery(query);
                            // The result code is read as soon as sendQuery returns. If generation
                            // fails, the tab is hidden instead of showing a stale page.
                            if (query.ResultCode == ResultCode.RESULT_SUCCESS)
                            {
                                _webBrowser.Address = htmlTempFile;
                            }
                            else
                            {
                                HideDocViewer();
                            }
                        }
                    }
                }
            }
        }
    }
}
