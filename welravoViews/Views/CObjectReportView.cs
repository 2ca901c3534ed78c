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
                if (tabItem.Name == "tabItemPreview") _tabItemPreview = tabItem;
            }
        }

        public override void update()
        {
            var obj = getCurrentObject();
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

        private void ShowReportPreview(IReportingObject? repObj)
        {
            if (_webBrowser == null || _tabItemPreview == null) return;

            var w = ParameterBus.getParameter<Window>("MainWindow");
            if (w == null) return;
            if (!w.Dispatcher.CheckAccess())
            {
                w.Dispatcher.BeginInvoke(new Action<IReportingObject?>(ShowReportPreview), repObj);
                return;
            }

            void HideDocViewer()
            {
                var tabControl = (_tabItemPreview.Parent as TabControl)!;
                if (tabControl.SelectedItem == _tabItemPreview) tabControl.SelectedIndex = 0;
                _tabItemPreview.Visibility = Visibility.Collapsed;
            }

            if (repObj == null || string.IsNullOrWhiteSpace(repObj.LatexCode))
            {
                HideDocViewer();
                return;
            }

            if (_tabItemPreview.Visibility != Visibility.Visible)
            {
                _tabItemPreview.Visibility = Visibility.Visible;
            }
            else
            {
                var tabControl = (_tabItemPreview.Parent as TabControl)!;
                if (tabControl.SelectedItem == _tabItemPreview)
                {
                    var hash = System.Math.Abs(repObj.LatexCode.GetHashCode());
                    var latexTempFile = TempFilesBus.GetTempFileName($"{hash}.tex");
                    var htmlTempFile = TempFilesBus.GetTempFileName($"{hash}.html");
                    if (Path.GetFileNameWithoutExtension(_webBrowser.Address) != hash.ToString())
                    {
                        if (File.Exists(htmlTempFile))
                        {
                            _webBrowser.Address = htmlTempFile;
                        }
                        else
                        {
                            var query = new CQuery((int)Info.WelraVoQueryCode.CREATE_REPORT_PREVIEW);
                            query.setParameter("ReportingObject", repObj);
                            query.setParameter("LatexFileName", latexTempFile);
                            query.setParameter("HtmlFileName", htmlTempFile);
                            MessageBus.sendQuery(query);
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
