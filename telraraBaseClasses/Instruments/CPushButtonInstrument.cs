/*
 * Base for push-button instruments. Each linked button or menu item gets a click handler that
 * calls select, a tooltip or gesture text, and the instrument's current enabled state; setEnabled
 * later updates all of them on the UI thread.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using telrara.Helpers;

namespace telrara.Instruments
{
    /// <summary>
    /// Инструмент-кнопка: связывается с кнопками и пунктами меню, по щелчку выполняет select()
    /// </summary>
    public abstract class CPushButtonInstrument : CInstrument
    {
        private readonly List<ButtonBase> _linkedButtons = new List<ButtonBase>();
        private readonly List<MenuItem> _linkedMenuItems = new List<MenuItem>();
        /// <summary>
        /// Set only while a click handler runs, so select can tell that a toggle button triggered
        /// it.
        /// </summary>
        private ToggleButton _clickedToggleButton;

        /// <summary>
        /// Первая связанная кнопка
        /// </summary>
        protected ButtonBase LinkedButton { get; private set; }

        public override void linkWithControl(object control)
        {
            base.linkWithControl(control);

            if (control is ButtonBase button)
            {
                if (LinkedButton == null)
                    LinkedButton = button;
                _linkedButtons.Add(button);
                // The handler records the toggle button around select and clears it afterwards, so
                // selection from a menu item or from code leaves no toggle to revert.
                button.Click += (sender, e) =>
                {
                    _clickedToggleButton = sender as ToggleButton;
                    select();
                    _clickedToggleButton = null;
                };

                // The tooltip key is looked up in the resources, falling back to the raw text. A
                // hot key is appended in parentheses: text Save with hot key Ctrl+S gives Save
                // (Ctrl+S).
                string toolTip = Properties.Resources.ResourceManager.GetString(_toolTipText) ?? _toolTipText;
                if (!string.IsNullOrWhiteSpace(_hotKeyToolTip))
                    toolTip += " (" + _hotKeyToolTip + ")";
                if (!string.IsNullOrWhiteSpace(toolTip))
                    button.ToolTip = toolTip;

                button.IsEnabled = _isEnabled;
            }
            else if (control is MenuItem menuItem)
            {
                _linkedMenuItems.Add(menuItem);
                menuItem.Click += (sender, e) => select();

                if (!string.IsNullOrWhiteSpace(_hotKeyToolTip))
                    menuItem.InputGestureText = _hotKeyToolTip;

                menuItem.IsEnabled = _isEnabled;
            }
        }

        /// <summary>
        /// Выбор инструмента: кнопка-переключатель, щелчком по которой он выбран, возвращается в прежнее состояние (щелчок её уже переключил)
        /// </summary>
        public override void select()
        {
            base.select();

            if (_clickedToggleButton is ToggleButton toggleButton)
                toggleButton.IsChecked = !toggleButton.IsChecked.GetValueOrDefault(false);
        }

        public override void setEnabled(bool isEnabled)
        {
            base.setEnabled(isEnabled);

            // Waiting on the main thread updates the controls before setEnabled returns, even when
            // it is called from another thread.
            ThreadHelper.RunInMainThreadWait(() =>
            {
                foreach (ButtonBase button in _linkedButtons)
                    button.IsEnabled = isEnabled;
                foreach (MenuItem menuItem in _linkedMenuItems)
                    menuItem.IsEnabled = isEnabled;
            });
        }
    }
}
