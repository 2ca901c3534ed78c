/*
 * Searches the model's visible objects by display name and steps through the hits in a list box. A
 * dirty flag, set by edits to the search text or either option, decides whether Find reruns the
 * search or only moves to the next hit, wrapping at the end. Each hit stepped to is handed to
 * SelectObjectAction, which by default posts a set-current-object query on the message bus. Filter
 * can narrow the candidates.
 */
using telrara.Buses;
using telrara.Common;
using telrara.Model;
using telrara.Objects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace telrara.Controls.Dialogs
{
    /// <summary>
    /// Interaction logic for FindObjectsDialog.xaml
    /// </summary>
    public partial class FindObjectsDialog : Window
    {
        private readonly IModel _model;

        /// <summary>
        /// This is a deferred query, so the visibility test runs again on every search.
        /// </summary>
        private readonly IEnumerable<IObject> _allObjects;

        private bool isSearchPatternChanged;

        /// <summary>
        /// Optional extra test on each candidate; when it is null, every visible object is
        /// admitted.
        /// </summary>
        public Func<IObject, bool> Filter;

        public List<IObject> ResultObjects { get; protected set; } = new List<IObject>();

        /// <summary>
        /// Can be replaced by the caller; SelectObject skips it when it is null.
        /// </summary>
        public Action<IObject> SelectObjectAction =
            new Action<IObject>((IObject obj) => { MessageBus.sendQuery((int)Info.QueryCode.SET_CURRENT_OBJECT, "Object", obj); });

        public FindObjectsDialog(IModel model)
        {
            _model = model;
            _allObjects = _model.getAllObjects().Where(o => o.isVisible());
            DataContext = this;
            InitializeComponent();
            this.Resources["UIScale"] = ConfigBus.UIScale;
        }

        private bool _isWholeWord;
        public bool IsWholeWord
        {
            get { return _isWholeWord; }
            set
            {
                isSearchPatternChanged = true;
                _isWholeWord = value;
            }
        }

        private bool _isCaseSensitive;
        public bool IsCaseSensitive
        {
            get { return _isCaseSensitive; }
            set
            {
                isSearchPatternChanged = true;
                _isCaseSensitive = value;
            }
        }

        /// <summary>
        /// Pressing Enter in the text box also calls this method, with null arguments.
        /// </summary>
        private void BtnFind_Click(object sender, RoutedEventArgs e)
        {
            // After a fresh search the selection is -1, so SelectNextObject lands on the first
            // hit.
            if (isSearchPatternChanged)
            {
                FindObjects();
                isSearchPatternChanged = false;
                SelectNextObject();
            }
            else
            {
                SelectNextObject();
            }
        }

        private void TbSearchText_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            isSearchPatternChanged = true;
        }

        private void FindObjects()
        {
            ResultObjects.Clear();
            lbResult.Items.Refresh();
            lbResult.SelectedIndex = -1;
            // Without case sensitivity, both the pattern and the names are lowercased, so "Beam"
            // matches "steel BEAM". A blank or whitespace-only pattern leaves the results empty.
            string searchPattern = IsCaseSensitive ? tbSearchText.Text : tbSearchText.Text.ToLower();
            if (string.IsNullOrWhiteSpace(searchPattern))
            {
                return;
            }

            Func<string, string> caseTransform;
            if (IsCaseSensitive)
            {
                caseTransform = new Func<string, string>((string str) => { return str; });
            }
            else
            {
                caseTransform = new Func<string, string>((string str) => { return str.ToLower(); });
            }

            Func<string, bool> isMatch;
            // Whole word here means the entire name equals the pattern. "beam" matches an object
            // named "Beam" but not "Beam 2", which only the substring test accepts.
            if (IsWholeWord)
            {
                isMatch = new Func<string, bool>((string objName) => { return caseTransform(objName) == searchPattern; });
            }
            else
            {
                isMatch = new Func<string, bool>((string objName) => { return caseTransform(objName).Contains(searchPattern); });
            }

            ResultObjects = _allObjects
                    .Where(o => (Filter == null || Filter(o)) &&
                                isMatch(o.ObviousName))
                    .ToList();
            // Sorted in the shared default object order, then bound as the list box source.
            ResultObjects.Sort(new CCommonFunctions.DefaultOrderedObjectsComparer<IObject>());
            lbResult.ItemsSource = ResultObjects;
        }

        private void SelectNextObject()
        {
            if (!ResultObjects.Any())
            {
                return;
            }
            // Moves forward by one and wraps from the last hit to index 0, so with three hits the
            // sequence is 0, 1, 2, 0.
            if (lbResult.SelectedIndex < lbResult.Items.Count - 1)
            {
                lbResult.SelectedIndex++;
            }
            else if (lbResult.SelectedIndex == ResultObjects.Count - 1)
            {
                lbResult.SelectedIndex = 0;
            }
            IObject selected_obj = lbResult.SelectedValue as IObject;
            SelectObject(selected_obj);
            // Scrolled into view so the selected hit stays visible.
            lbResult.ScrollIntoView(selected_obj);
        }

        private void SelectObject(IObject obj)
        {
            SelectObjectAction?.Invoke(obj);
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
            }
        }

        private void tbSearchText_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                BtnFind_Click(null, null);
            }
        }

        private void lbResult_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click selects the clicked hit and closes the dialog.
            if (lbResult.SelectedValue is IObject selected_obj)
            {
                SelectObject(selected_obj);
                Close();
            }
        }
    }
}
