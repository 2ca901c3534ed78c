/*
 * Builds a dialog around a calculation object. Visible input properties and the result property
 * get editors in two panels. Pressing Calculate runs the calculation, rebuilds the result editor
 * and renders the calculation's LaTeX report as an HTML file in an embedded CefSharp browser. The
 * UI scale from ConfigBus drives both the layout resources and the browser zoom, and the zoom is
 * reapplied each time a page finishes loading.
 */
using telrara.Buses;
using telrara.Controls.PropertyEditors;
using telrara.Objects;
using telrara.Views;
using CefSharp;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using LaTeX;

namespace telrara.Controls.Dialogs
{
    /// <summary>
    /// Interaction logic for CAdditionalCalculationDialog.xaml
    /// </summary>
    public partial class CAdditionalCalculationDialog : Window
    {
        /// <summary>
        /// Every editor and the report are built from this calculation.
        /// </summary>
        private readonly CAdditionalCalculation _calculation;

        public CAdditionalCalculationDialog(CAdditionalCalculation calculation)
        {
            InitializeComponent();

            Title = calculation.Title;
            Owner = Application.Current.MainWindow;

            // resources:
            var scale = ConfigBus.UIScale;

            Resources["UIScale"] = scale;
            // The inverse resource is the reciprocal of the scale, e.g. a scale of 1.25 gives 0.8.
            Resources["UIScaleInversed"] = 1.0 / scale;

            col0.MinWidth *= scale;
            col1.MinWidth *= scale;
            // Assigned before AddPropertyEditors runs, since that method reads this field.
            _calculation = calculation;

            AddPropertyEditors();
        }

        private void AddPropertyEditors()
        {
            // Hidden properties get no editor. Each visible one is linked to its editor only when
            // the returned element implements IPropertyEditor, but the element is added to the
            // panel either way.
            foreach (IProperty prop in _calculation.getProperties()
                .Where(x => x.IsVisible))
            {
                UIElement editor = CPropertyView.GetPropertyEditor(prop);
                if (editor is IPropertyEditor propertyEditor)
                {
                    propertyEditor.LinkedProperty = prop;
                }
                propertiesPanel.addPropertyEditor(editor);
            }

            UIElement resultEditor =
                CPropertyView.GetPropertyEditor(_calculation.ResultProperty);
            if (resultEditor is IPropertyEditor resPropertyEditor)
            {
                resPropertyEditor.LinkedProperty = _calculation.ResultProperty;
            }
            resultPanel.addPropertyEditor(resultEditor);
        }

        public void ShowReport()
        {
            // The empty title command is put in front of the report text before conversion.
            string latex_text = @"\title{ }" + _calculation.LatexReport;

            string html_resources_path = Environment
                .GetFolderPath(Environment.SpecialFolder.ApplicationData)
                + @"\Categories\Styles\";

            // ConvertToHtml writes into this temp file, named from the calculation's default name
            // plus ".html". On success the browser goes to that file, and on failure to
            // about:blank, so an earlier report is not left on screen.
            string filename = TempFilesBus.GetTempFileName(
                _calculation.getDefaultName() + ".html");
            if (latex_text.ConvertToHtml(html_resources_path, filename))
            {
                // Navigation is queued on the browser's dispatcher with BeginInvoke, so the
                // address changes after this method has returned.
                webBrowser.Dispatcher
                    .BeginInvoke(new Action(() =>
                    {
                        webBrowser.Address = filename;

                    }));
            }
            else
            {
                webBrowser.Dispatcher
                    .BeginInvoke(new Action(() =>
                    {
                        webBrowser.Address = "about:blank";
                    }));
            }
        }

        private void BtnCalc_Click(object sender, RoutedEventArgs e)
        {
            _calculation.Calculate();

            // The panel is cleared and its stack panel emptied before the fresh result editor is
            // added, so editors do not pile up over repeated calculations.
            resultPanel.clear();
            resultPanel.stpProperties.Children.Clear();
            UIElement resultEditor =
                CPropertyView.GetPropertyEditor(_calculation.ResultProperty);
            if (resultEditor is IPropertyEditor resPropertyEditor)
            {
                resPropertyEditor.LinkedProperty = _calculation.ResultProperty;
            }
            resultPanel.addPropertyEditor(resultEditor);

            ShowReport();
        }

        private void SetWebBrowserZoomLevel()
        {
            if (!string.IsNullOrEmpty(webBrowser.Address))
            {
                // The zoom level rises by 4 for each unit of scale above 1: a scale of 1.0 gives 0
                // and 1.5 gives 2, while a scale below 1 gives a negative level. Nothing is done
                // while no address is set.
                webBrowser.SetZoomLevel((ConfigBus.UIScale - 1.0) * 4.0);
            }
        }

        private void WebBrowser_LoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
        {
            // Runs after each load completes, so every navigation, including the one to
            // about:blank, gets the scaled zoom. The call is marshalled onto the browser's
            // dispatcher with Invoke.
            if (!e.IsLoading)
            {
                webBrowser.Dispatcher.Invoke(() =>
                {
                    SetWebBrowserZoomLevel();
                });
            }
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
