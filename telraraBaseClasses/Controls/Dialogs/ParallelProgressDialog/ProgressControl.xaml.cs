/*
 * A single labelled progress bar whose maximum is the given count, so its value runs from 0 to
 * count.
 */
using System.Windows;
using System.Windows.Controls;

namespace telrara.Controls.Dialogs.ParallelProgressDialog
{
    /// <summary>
    /// Interaction logic for ProgressControl.xaml
    /// </summary>
    public partial class ProgressControl : UserControl
    {
        public ProgressControl(string caption, int count)
        {
            InitializeComponent();
            this.lblCaption.Content = caption;
            this.pBar.Maximum = count;
        }
    }
}
