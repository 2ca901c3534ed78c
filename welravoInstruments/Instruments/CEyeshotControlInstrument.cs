/*
 * Base for instruments tied to Eyeshot controls. linkWithControl is called once per control and
 * does one of two things: it keeps the viewport model, or it wires a toolbar button's Click to the
 * subclass's LinkedButtonClick. setEnabled then switches that button on or off, moving to the
 * button's dispatcher thread when called from elsewhere.
 */
using System;
using telrara.Instruments;
using devDept.Eyeshot;
using devDept.Geometry;
using System.Windows.Controls.Primitives;
using welravo.Instruments;

namespace welravo.Instruments
{
    /// <summary>
    /// Инструмент, который следит за Eyeshot-кнопками
    /// </summary>
    public abstract class CEyeshotControlInstrument : CInstrument
    {
        protected ToolBarButton _button;
        protected devDept.Eyeshot.Model _viewportLayout;

        public override void linkWithControl(Object control)
        {
            base.linkWithControl(control);
            if (control is devDept.Eyeshot.Model)
            {
                // A model link ends here, so the button branch below never runs for it.
                _viewportLayout = control as devDept.Eyeshot.Model;
                return;
            }
            if (control is ToolBarButton)
            {
                _button = control as ToolBarButton;
                if (_button != null)
                {
                    _button.Click += LinkedButtonClick;
                    // _toolTipText is looked up as a resource key, and the key itself is used when
                    // no resource exists. A non-blank hot key hint is appended in parentheses,
                    // e.g. "<text> (Ctrl+D)".
                    _button.ToolTipText = welravo.Properties.Resources.ResourceManager.GetString(_toolTipText) ?? _toolTipText;
                    if (!string.IsNullOrWhiteSpace(_hotKeyToolTip))
                        _button.ToolTipText = _button.ToolTipText + " (" + _hotKeyToolTip + ")";
                }
            }
        }

        public override void setEnabled(bool isEnabled)
        {
            // Called off the UI thread, the method re-runs itself synchronously on the button's
            // dispatcher, where this check passes and Enabled is set.
            if (_button != null && !_button.Dispatcher.CheckAccess())
            {
                _button.Dispatcher.Invoke(new Action<bool>(setEnabled), isEnabled);
                return;
            }
            if (_button != null)
                this._button.Enabled = isEnabled;
        }

        protected abstract void LinkedButtonClick(object sender, EventArgs e);
    }
}
