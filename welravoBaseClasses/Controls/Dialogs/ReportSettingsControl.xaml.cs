/*
 * Hosts report settings and lets each slider step with the mouse wheel.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace welravo.Controls.Dialogs
{
    /// <summary>
    /// Логика взаимодействия для ReportSettingsControl.xaml
    /// </summary>
    public partial class ReportSettingsControl : UserControl
    {
        public ReportSettingsControl()
        {
            InitializeComponent();
        }

        private void Slider_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (sender is Slider slider)
            {
                // Only the direction counts: a delta of 120 or 240 adds 0.1 and a negative delta
                // subtracts 0.1. Marking the event handled keeps the parent from scrolling.
                slider.Value += Math.Sign(e.Delta) * 0.1;
                e.Handled = true;
            }
		}
    }
}
