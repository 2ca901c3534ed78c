/*
 * Extends the base text editor with a single-line text box and a square "…" button that opens
 * TextPropertyDialog just below the button. A confirmed dialog writes its text through the
 * inherited Value setter, so the same checks, parsing and transaction apply. After loading and on
 * every resize, UpdateWidth fits the text box into the space left beside the name label and the
 * button.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using telrara.Controls.Dialogs;
using telrara.Objects;

namespace telrara.Controls.PropertyEditors
{
    public class TextPropertyEditor : PropertyEditor
    {
        private readonly Button _btnDlg;

        public TextPropertyEditor()
        {
            tbValue.MaxLines = 1;

            _btnDlg = new Button { Content = "…" };

            // Binding the button's width to its own ActualHeight keeps it square.
            var binding = new Binding { Source = _btnDlg, Path = new PropertyPath(ActualHeightProperty) };
            _btnDlg.SetBinding(WidthProperty, binding);

            _btnDlg.Click += BtnDlg_Click;

            // Adds an auto-width third column to the inherited grid; the button goes into that
            // column, index 2.
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            Grid.SetColumn(_btnDlg, 2);

            mainGrid.Children.Add(_btnDlg);
        }

        protected override void OnControlLoaded(object sender, RoutedEventArgs e) {
            base.OnControlLoaded(sender, e);
            SizeChanged += (s, args) => UpdateWidth();
            UpdateWidth();
        }

        void UpdateWidth()
        {
            if (_linkedProperty == null) return;
            // Nothing is resized when the property asks for no positive width.
            if (_linkedProperty.WidthEditField <= 0) return;

            var nameWidth = propName.ActualWidth;
            var buttonWidth = _btnDlg.ActualWidth + _btnDlg.Margin.Left;
            var maxWidth = ActualWidth - nameWidth - buttonWidth;

            if (maxWidth <= 0) return;
            // Example: WidthEditField 200, button 20 wide with left margin 4, control 250 wide,
            // name 100 wide: maxWidth = 250 - 100 - 24 = 126, width_allocate = 200 - 24 = 176, so
            // the box gets min(max(176, MinWidthEditField), 126) = 126.
            var width_allocate = _linkedProperty.WidthEditField - _btnDlg.ActualWidth - _btnDlg.Margin.Left;
            tbValue.Width = Math.Min(Math.Max(width_allocate, _linkedProperty.MinWidthEditField), maxWidth);
        }

        public override TextWrapping PropertyTextWrapping
        {
            get { return TextWrapping.NoWrap; }
        }

        public override bool PropertyAcceptsReturn
        {
            get { return false; }
        }

        public override double MinWidthEditField
        {
            // Bindings see 0, while UpdateWidth reads the linked property's own minimum directly.
            get { return 0; }
        }

        private void BtnDlg_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new TextPropertyDialog(_linkedProperty as CTextProperty);
            var btn = sender as Button;
            if (btn != null)
            {
                // The button's top-left corner in screen coordinates; the dialog opens just under
                // the button.
                var pt = btn.PointToScreen(new Point(0, 0));
                dialog.Left = pt.X;
                dialog.Top = pt.Y + btn.ActualHeight;
            }
            // Cancelling or closing the dialog leaves the value unchanged.
            if (dialog.ShowDialog() != true) return;

            Value = dialog.tbText.Text;
        }
    }
}
