/*
 * Base for instruments: it holds the enabled flag, tooltip and hotkey texts, a list of component
 * names, and the model whose cursor it reads and moves. initialize() creates the component list
 * and a command that wraps getEnabled and select. setHotKeyToolTip parses the hotkey text into a
 * KeyBinding on the main window bound to that command, so initialize must come first. When cursor
 * checking is on, onCursorChanged enables the instrument only if castToParent accepts the current
 * object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using telrara.Buses;
using telrara.Model;
using telrara.Objects;

namespace telrara.Instruments
{
    public abstract class CInstrument : IInstrument
    {
        protected bool _isEnabled = true;
        protected string _toolTipText = string.Empty;
        protected string _hotKeyToolTip = string.Empty;
        private List<string> _componentNames = null;
        protected IModel _model = null;
        protected bool _isCheckCursor = false;
        private ICommand _command = null;

        public virtual void initialize()
        {
            _componentNames = new List<string>();
            _command = new CInstrumentHotKeyCommand(getEnabled, select);
        }

        public virtual void linkWithControl(object control) { }

        public string[] getComponentNames()
        {
            return _componentNames.ToArray();
        }

        public virtual void select() { }

        /// <summary>
        /// Duplicates are ignored, so each name appears once in getComponentNames.
        /// </summary>
        protected void addComponentName(string name)
        {
            if (_componentNames.Contains(name))
                return;

            _componentNames.Add(name);
        }

        public IModel Model
        {
            get { return _model; }
            set { _model = value; }
        }

        protected void setCurrentObject(IObject currentObject)
        {
            if (_model != null)
                _model.Cursor.Object = currentObject;
        }

        protected IObject getCurrentObject()
        {
            if (_model == null)
                return null;

            return _model.Cursor.Object;
        }

        /// <summary>
        /// The base castToParent returns null, so an instrument that turns cursor checking on
        /// without overriding castToParent is disabled on every cursor change.
        /// </summary>
        public virtual void onCursorChanged()
        {
            if (!_isCheckCursor)
                return;

            IObject obj = getCurrentObject();
            if (castToParent(obj) == null)
            {
                setEnabled(false);
                return;
            }

            setEnabled(true);
        }

        public virtual void UpdateState() { }
        public virtual void setEnabled(bool isEnabled) { _isEnabled = isEnabled; }
        public virtual bool getEnabled() { return _isEnabled; }
        protected void setCheckCursor(bool isCheck) { _isCheckCursor = isCheck; }
        protected virtual IObject castToParent(IObject obj) { return null; }
        protected void setToolTip(string str) { _toolTipText = str; }
        public string getToolTip() { return _toolTipText; }
        protected void setHotKeyToolTip(string str) { _hotKeyToolTip = str; BindKeyBinding(); }
        public string getHotKeyToolTip() { return _hotKeyToolTip; }
        /// <summary>
        /// The hotkey text is split on '+': one part is a key, two are modifier+key, and three are
        /// two modifiers+key. Other part counts, or parts that do not parse, add no binding. For
        /// example "Ctrl+Shift+S" gives Control|Shift with S. Only the first part has "Ctrl"
        /// renamed to the ModifierKeys name "Control".
        /// </summary>
        private void BindKeyBinding()
        {
            try
            {
                // Добавлено, так как при переходе на управление горячими клавишами не показывался диалог предупреждения
                if (!string.IsNullOrEmpty(_hotKeyToolTip))
                {
                    var isValid = false;
                    var keyParts = _hotKeyToolTip.Split('+');
                    ModifierKeys modKey1 = ModifierKeys.None;
                    ModifierKeys modKey2 = ModifierKeys.None;
                    Key key = Key.None;
                    if (keyParts.Length > 0)
                    {
                        // Инструменты обозначают Control как Ctrl
                        if (keyParts[0] == "Ctrl")
                            keyParts[0] = "Control";
                        if (keyParts.Length == 1)
                        {
                            isValid = Enum.TryParse(keyParts[0], out key) && key != Key.None;
                        }
                        else if (keyParts.Length == 2)
                        {
                            isValid = Enum.TryParse(keyParts[1], out key)
                                && Enum.TryParse(keyParts[0], out modKey1)
                                && key != Key.None && modKey1 != ModifierKeys.None;
                        }
                        else if (keyParts.Length == 3)
                        {
                            isValid = Enum.TryParse(keyParts[2], out key)
                                && Enum.TryParse(keyParts[0], out modKey1)
                                && Enum.TryParse(keyParts[1], out modKey2)
                                && key != Key.None && modKey1 != ModifierKeys.None && modKey2 != ModifierKeys.None;
                        }

                        if (isValid)
                        {
                            // The command's CanExecute reports getEnabled, so the key does nothing
                            // while the instrument is disabled.
                            KeyBinding keyBinding = new KeyBinding
                            {
                                Modifiers = modKey1 | modKey2,
                                Key = key,
                                Command = _command
                            };
                            // No binding is added when ParameterBus has no MainWindow, and any
                            // exception raised during parsing or binding is swallowed.
                            ParameterBus.getParameter<System.Windows.Window>("MainWindow")?.InputBindings.Add(keyBinding);
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }
    }
}
