/*
 * Two abstract instruments. The first keeps a boolean state that is mirrored into whichever
 * CheckBox, MenuItem or ToggleButton it is linked to and stored in ConfigBus under a parameter
 * name. A click on that control writes the new state through the isChecked setter, which updates
 * every linked control and the config, and then runs select(). The second, on select(), asks the
 * message bus to create one object per registered class name. It parents each object under the
 * previously accepted one or a fallback, then moves the model cursor to the first accepted object;
 * initialize() must run before class names are added.
 */
using System.Collections.Generic;
using telrara.Buses;
using telrara.Executors;
using telrara.Helpers;
using telrara.Objects;
using System.Windows.Controls;

namespace telrara.Instruments
{
    public abstract class CCheckBoxInstrument : CInstrument
    {
        protected bool _isChecked = false;
        protected CheckBox _linkedCheckBox = null;
        protected MenuItem _linkedMenuItem = null;
        private System.Windows.Controls.Primitives.ToggleButton _linkedButton = null;
        /// <summary>
        /// Key under which the isChecked setter writes and UpdateState reads the state in
        /// ConfigBus; setParameterName sets it before the state is first changed.
        /// </summary>
        protected string _parameterName = string.Empty;

        /// <summary>
        /// CheckBox is tested first, and CheckBox derives from ToggleButton, so the ToggleButton
        /// branch is reached only for other toggle buttons. Tooltip and hotkey text are read here,
        /// so they must be set before linking.
        /// </summary>
        public override void linkWithControl(object control)
        {
            base.linkWithControl(control);

            CheckBox checkBox = control as CheckBox;
            if (checkBox != null)
            {
                _linkedCheckBox = checkBox;
                if (_linkedCheckBox != null)
                {
                    _linkedCheckBox.Click += _linkedCheckBoxClick;

                    // _toolTipText is tried as a resource key and used as-is when no resource has
                    // that name; for example text "Grid" with hotkey "Ctrl+G" gives "Grid
                    // (Ctrl+G)".
                    string toolTip = Properties.Resources.ResourceManager.GetString(_toolTipText) ?? _toolTipText;
                    if (!string.IsNullOrWhiteSpace(_hotKeyToolTip))
                        toolTip += " (" + _hotKeyToolTip + ")";

                    _linkedCheckBox.ToolTip = toolTip;

                    // The control starts out showing the instrument's current state rather than
                    // its own default.
                    _linkedCheckBox.IsChecked = isChecked;
                }
            }
            else
            {
                MenuItem menuItem = control as MenuItem;
                if (menuItem != null)
                {
                    _linkedMenuItem = menuItem;
                    if (_linkedMenuItem != null)
                    {
                        _linkedMenuItem.Click += _linkedMenuItemClick;

                        // Menu items show the hotkey in the gesture column instead of in a
                        // tooltip.
                        if (!string.IsNullOrWhiteSpace(_hotKeyToolTip))
                            _linkedMenuItem.InputGestureText = _hotKeyToolTip;

                        _linkedMenuItem.IsChecked = isChecked;
                    }
                }
                else
                {
                    var toggleButton = control as System.Windows.Controls.Primitives.ToggleButton;
                    if (toggleButton != null)
                    {
                        _linkedButton = toggleButton;
                        if (_linkedButton != null)
                        {
                            _linkedButton.Click += _linkedButton_Click;

                            string toolTip = Properties.Resources.ResourceManager.GetString(_toolTipText) ?? _toolTipText;
                            if (!string.IsNullOrWhiteSpace(_hotKeyToolTip))
                                toolTip += " (" + _hotKeyToolTip + ")";

                            _linkedButton.ToolTip = toolTip;

                            _linkedButton.IsChecked = isChecked;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The toggle button has already flipped its IsChecked when Click fires, so its new value
        /// is taken as the state.
        /// </summary>
        private void _linkedButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.isChecked = _linkedButton.IsChecked.Value;
            select();
        }
        /// <summary>
        /// The new state is the negation of the item's IsChecked as read in the handler, so each
        /// click flips the stored state.
        /// </summary>
        private void _linkedMenuItemClick(object sender, System.Windows.RoutedEventArgs e)
        {
            this.isChecked = !(sender as MenuItem).IsChecked;
            select();
        }

        private void _linkedCheckBoxClick(object sender, System.Windows.RoutedEventArgs e)
        {
            this.isChecked = (sender as CheckBox).IsChecked.Value;
            select();
        }

        /// <summary>
        /// Control properties may only be touched on the UI thread. From another thread the call
        /// blocks while it re-enters this method on the main thread, which sets the base flag again
        /// and updates the controls.
        /// </summary>
        public override void setEnabled(bool isEnabled)
        {
            base.setEnabled(isEnabled);

            if (ThreadHelper.IsMainThread())
            {
                if (_linkedCheckBox != null)
                    _linkedCheckBox.IsEnabled = isEnabled;

                if (_linkedMenuItem != null)
                    _linkedMenuItem.IsEnabled = isEnabled;

                if (_linkedButton != null)
                    _linkedButton.IsEnabled = isEnabled;
            }
            else
            {
                ThreadHelper.RunInMainThreadWait(() =>
                {
                    setEnabled(isEnabled);
                });
            }
        }

        public virtual void setParameterName(string paramName)
        {
            _parameterName = paramName;
        }

        /// <summary>
        /// Reloads the state from ConfigBus, keeping the current value when the parameter is
        /// absent, and pushes it to the linked controls through the setter.
        /// </summary>
        public override void UpdateState()
        {
            base.UpdateState();
            isChecked = ConfigBus.getParameter<bool>(_parameterName, _isChecked);
        }

        public bool isChecked
        {
            get { return _isChecked; }
            // Every assignment, including the one from UpdateState, updates all linked controls
            // and writes the value back to ConfigBus.
            set
            {
                _isChecked = value;
                if (_linkedCheckBox != null)
                    _linkedCheckBox.IsChecked = value;

                if (_linkedMenuItem != null)
                    _linkedMenuItem.IsChecked = value;

                if (_linkedButton != null)
                    _linkedButton.IsChecked = value;

                ConfigBus.setParameter(_parameterName, value);
            }
        }
    }


    public abstract class CCreateObjectInstrument : CPushButtonInstrument
    {
        protected List<string> _classNames = null;
        /// <summary>
        /// An afterObjectCreate override sets this to true to drop the object just created from the
        /// result; it is reset before each class name.
        /// </summary>
        protected bool _CreatingCancelled = false;

        public override void initialize()
        {
            base.initialize();
            _classNames = new List<string>();
        }

        protected void addClassName(string className)
        {
            _classNames.Add(className);
        }

        protected void clearClassNames()
        {
            _classNames.Clear();
        }

        protected virtual IObject findParent()
        {
            return null;
        }

        public override void select()
        {
            base.select();

            CreateObjects();
        }

        /// <summary>
        /// Class names are processed in order, and each accepted object becomes the candidate
        /// parent for the next. For names [A, B], the A object is offered the cursor object as
        /// parent and the B object is offered the A object.
        /// </summary>
        protected virtual List<IObject> CreateObjects()
        {
            List<IObject> createdObjects = new List<IObject>();
            IObject firstCreatedObject = null;
            IObject parent = getCurrentObject();
            foreach (string className in _classNames)
            {
                _CreatingCancelled = false;

                CQuery query = new CQuery((int)Info.QueryCode.CREATE_OBJECT, "ClassName", className);
                MessageBus.sendQuery(query);
                IObject obj = query.getParameter<IObject>("Object");

                if (obj != null)
                {
                    // Станет ли доступным родительский элемент
                    IObject newParent = obj.castToParent(parent);
                    if (newParent == null)
                    {
                        newParent = findParent();
                    }
                    obj.setParent(newParent);

                    afterObjectCreate(obj);

                    if (!_CreatingCancelled)
                    {
                        createdObjects.Add(obj);
                        parent = obj;
                        if (firstCreatedObject == null)
                        {
                            firstCreatedObject = obj;
                        }
                    }
                }
            }

            // Views are refreshed and the cursor is moved only if at least one object was
            // accepted, and the cursor goes to the first accepted object, not the last.
            if (firstCreatedObject != null)
            {
                MessageBus.sendMessage((int)Info.MessageCode.UPDATE_ALL_VIEWS, null);
                setCurrentObject(firstCreatedObject);
            }

            return createdObjects;
        }

        protected virtual void afterObjectCreate(IObject obj)
        {

        }
    }
}
