/*
 * Shows a property's ARGB integer colour as a swatch and lets the user pick a new one in a Windows
 * Forms colour dialog. Assigning LinkedProperty rebinds the control and repaints the swatch. The
 * click handler reads the current colour, shows the dialog owned by the hosting WPF window, and
 * writes a changed colour back as eight hex digits inside a model transaction. It then repaints. A
 * group object whose members differ reports no colour, so the swatch is transparent and any pick
 * counts as a change.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using telrara.Buses;
using telrara.Controls.PropertyEditors;
using telrara.Model;
using telrara.Objects;
using WinForms = System.Windows.Forms;

namespace telrara.Controls
{
    /// <summary>
    /// Редактор цвета (CColorProperty, int ARGB): образец цвета, по нажатию - выбор цвета.
    /// </summary>
    public partial class CColorPropertyEditor : UserControl, IPropertyEditor
    {
        private IProperty _linkedProperty;

        public CColorPropertyEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The undefined state counts only when the linked object is a CGroupObject; in that case
        /// Argb returns null.
        /// </summary>
        public bool IsUndefinedState
            => _linkedProperty != null && _linkedProperty.IsUndefinedState && _linkedProperty.LinkedObject is CGroupObject;

        #region IPropertyEditor implementation

        public IProperty LinkedProperty
        {
            get => _linkedProperty;
            set
            {
                _linkedProperty = value;
                // Clearing DataContext before reassigning the same object makes WPF re-read every
                // binding, because setting an unchanged value raises no change notification.
                DataContext = null;
                DataContext = this;
                UpdateColorBox();
            }
        }

        #endregion

        public string PropertyName => _linkedProperty == null ? string.Empty : _linkedProperty.DisplayName;

        public ToolTip PropertyToolTip
        {
            get
            {
                if (_linkedProperty == null || string.IsNullOrWhiteSpace(_linkedProperty.ToolTip))
                    return null;
                return new ToolTip { Content = _linkedProperty.ToolTip };
            }
        }

        public bool IsPropertyEnabled => _linkedProperty != null && !_linkedProperty.IsReadOnly;

        public double MinWidthEditField => _linkedProperty == null ? 0 : _linkedProperty.MinWidthEditField;

        /// <summary>
        /// Цвет свойства (ARGB); null - свойства нет или цвета объектов группы различаются
        /// </summary>
        public int? Argb
        {
            get
            {
                if (_linkedProperty == null || IsUndefinedState)
                    return null;
                // The "as int?" cast gives null when the stored value is not a boxed int, which
                // leaves the swatch transparent.
                return _linkedProperty.getValueAsObject() as int?;
            }
        }

        private void UpdateColorBox()
        {
            int? argb = Argb;
            colorBox.Background = argb.HasValue
                ? new SolidColorBrush(ToMediaColor(argb.Value))
                : Brushes.Transparent;
        }

        private static Color ToMediaColor(int argb)
        {
            // Each cast keeps the low eight bits of the shifted value; for 0x80FF0000 this gives
            // A=0x80, R=0xFF, G=0, B=0.
            return Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb);
        }

        private void BtnColor_Click(object sender, RoutedEventArgs e)
        {
            if (_linkedProperty == null)
                return;

            int? oldArgb = Argb;
            int newArgb;
            using (var dialog = new WinForms.ColorDialog { AnyColor = true, FullOpen = true })
            {
                // With no defined colour, for example in a group with mixed values, the dialog
                // keeps its own initial colour.
                if (oldArgb.HasValue)
                    dialog.Color = System.Drawing.Color.FromArgb(oldArgb.Value);

                // Window.GetWindow returns null when the control is not inside a window, so the
                // main window published on ParameterBus is used as the fallback owner.
                Window owner = Window.GetWindow(this) ?? ParameterBus.getParameter<Window>("MainWindow", null);
                WinForms.DialogResult result = owner != null
                    ? dialog.ShowDialog(new Win32Owner(owner))
                    : dialog.ShowDialog();
                if (result != WinForms.DialogResult.OK)
                    return;

                newArgb = dialog.Color.ToArgb();
            }

            // Comparing an int? with an int treats a null old colour as different from any pick,
            // so a mixed group always gets the new colour.
            if (oldArgb == newArgb)
                return;

            // Only when the linked object has no model, is a CGroupObject and has at least one
            // member is the first member's model used; otherwise the value stays null.
            IModel model = _linkedProperty.LinkedObject?.Model;
            if (model == null && _linkedProperty.LinkedObject is CGroupObject groupObject && groupObject.getObjects().Length > 0)
                model = groupObject.getObjects()[0].Model;

            // The write and the user-change notification run inside the scope returned for this
            // model, which ends when the using block is disposed.
            using (CStartTransactionModel.Transaction(model))
            {
                // CColorProperty.parse принимает шестнадцатеричную запись ARGB (8 знаков)
                if (_linkedProperty.parseWithCheckSetMemento(newArgb.ToString("X8")))
                {
                    // The notification is raised only after the parse and memento step succeeds;
                    // for example, the value -16776961 is written as "FF0000FF".
                    _linkedProperty.onValueChangedByUser();
                }
                else
                {
                    // A failed parse shows a message box only when the property supplies a
                    // non-empty error text.
                    string error = _linkedProperty.GetParseError();
                    if (!string.IsNullOrEmpty(error))
                        MessageBox.Show(error, telrara.Properties.Resources.Error, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }

            // The swatch is repainted even after a rejected value, so it shows the colour the
            // property actually holds.
            UpdateColorBox();
        }

        /// <summary>
        /// Окно WPF как владелец диалога Windows Forms
        /// </summary>
        private sealed class Win32Owner : WinForms.IWin32Window
        {
            /// <summary>
            /// Wraps the native handle of a WPF window so the Windows Forms ShowDialog overload can
            /// take it as owner.
            /// </summary>
            public Win32Owner(Window window)
            {
                Handle = new System.Windows.Interop.WindowInteropHelper(window).Handle;
            }

            public System.IntPtr Handle { get; }
        }
    }
}
