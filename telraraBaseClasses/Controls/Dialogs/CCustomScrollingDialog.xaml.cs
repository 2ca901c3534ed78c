/*
 * The same button strip as CCustomDialog, but the caller chooses the button label: a
 * localize-marker prefix plus the enum name, or caller-supplied text. Clicking stores the button's
 * DialogResult in Result and sets the host window's DialogResult to true.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DialogResult = System.Windows.Forms.DialogResult;

namespace telrara.Controls.Dialogs
{
    /// <summary>
    /// Interaction logic for CCustomScrollingDialog.xaml
    /// </summary>
    public partial class CCustomScrollingDialog : UserControl
    {
        public CCustomScrollingDialog()
        {
            InitializeComponent();
            this.DataContext = this;
        }

        private List<DialogResult> _buttons = new List<DialogResult>();
        /// <summary>
        /// Duplicate values are ignored. With add_localize_marker false and display_text empty, the
        /// button gets no content at all. When the marker is on, display_text is ignored.
        /// </summary>
        public void addButton(DialogResult type,
            bool add_localize_marker = true,
            string display_text = "")
        {
            if (!_buttons.Contains(type))
            {
                _buttons.Add(type);
                Button btn = new Button();
                btn.Tag = type;
                btn.Click += btn_Click;
                if (add_localize_marker)
                    btn.Content = "{x:Static telraraRes:Resources.}" + type.ToString();
                else if (!string.IsNullOrEmpty(display_text))
                    btn.Content = display_text;
                btn.Width = 80;
                btn.Margin = new Thickness(4, 0, 0, 0);
                buttonPanel.Children.Add(btn);
            }
        }

        private void btn_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (btn != null)
            {
                // Tag holds the value set in addButton. Parent must be a Window, which closes when
                // it was shown with ShowDialog.
                Result = (DialogResult)btn.Tag;
                (Parent as Window).DialogResult = true;
            }
        }

        public string Message { get; set; }

        public DialogResult Result { get; set; }
    }
}
