/*
 * Fills a PropertyBar with editors for the visible properties of the object under the cursor, with
 * one category panel per property category, and appends an optional extra StackPanel at the end.
 * Rebuilds happen on update, on cursor change and on UPDATE_PROPERTY_VIEW messages, always on the
 * bar's UI thread. Each property's editor control is chosen either from its EditorType string or
 * from its value type and class. The static GetPropertyEditor exposes this choice through the most
 * recently constructed instance.
 */
using telrara.Buses;
using telrara.Controls;
using telrara.Controls.PropertyEditors;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Linq;
using telrara.Objects;
using System;
using telrara.Objects.Properties;

namespace telrara.Views
{
    public abstract class CPropertyView : CCursorView
    {
        /// <summary>
        /// Set by every constructor call, so it refers to the last CPropertyView created.
        /// GetPropertyEditor returns null until one exists.
        /// </summary>
        private static CPropertyView _instance;
        protected PropertyBar _propertyBar;
        protected StackPanel _additionalPanel;
        
        
        public CPropertyView()
        {
            _instance = this;
        }
        public override void initialize()
        {
            base.initialize();
            
            // Subscribed in initialize, so the message is handled only once this view has been
            // initialized.
            MessageBus.subscribeToMessage((int)Info.MessageCode.UPDATE_PROPERTY_VIEW, onUpdatePropertyView);
        }
        /// <summary>
        /// The PropertyBar and the extra StackPanel arrive in separate calls, one per component
        /// name; any other control is ignored.
        /// </summary>
        public override void linkWithControl(object control)
        {
            if (control is PropertyBar)
            {
                _propertyBar = control as PropertyBar;
                return;
            }
            
            if (control is StackPanel)
            {
                _additionalPanel = control as StackPanel;
                return;
            }
        }
        public override void update()
        {
            base.update();
            updateProperties();
        }
        public override void onCursorChanged()
        {
            // Does not call the base, so the class-name visibility logic of CCursorView is not
            // applied here and the bar is simply rebuilt.
            updateProperties();
        }
        protected virtual void updateProperties()
        {
            if (_propertyBar == null) return;
            
            if (_propertyBar.Dispatcher.CheckAccess() == false)
            {
                _propertyBar.Dispatcher.BeginInvoke(new Action(updateProperties), Array.Empty<object>());
                return;
            }
            
            IObject obj = getCurrentObject();
            
            // The bar is cleared before the null and empty checks. A missing cursor object or an
            // object with no properties therefore leaves the bar empty, and the extra panel is not
            // re-added in that case.
            _propertyBar.clear();
            
            if (obj == null) return;
            
            IProperty[] allProperties = obj.getProperties();
            
            if (allProperties.Length == 0) return;
            
            // Hidden properties are dropped, the rest are grouped by Category, and the groups are
            // sorted by category name. For example, properties in "Size" and "Color" yield the
            // "Color" panel first.
            IOrderedEnumerable<IGrouping<string, IProperty>> categoryGroups = allProperties.Where((IProperty property) => property.IsVisible).GroupBy(property => property.Category).OrderBy(group => group.Key);
            
            ICategoryPanel previousPanel = null;
            
            foreach (IGrouping<string, IProperty> group in categoryGroups)
            {
                UIElement categoryPanelUi = getCategoryPanel();
                _propertyBar.addCategoryPanel(categoryPanelUi);
                
                ICategoryPanel categoryPanel = categoryPanelUi as ICategoryPanel;
                
                if (categoryPanel != null)
                {
                    // Within a category, editors appear in ascending Order.
                    IOrderedEnumerable<IProperty> properties = group.OrderBy(property => property.Order);
                    
                    foreach (IProperty property in properties)
                    {
                        UIElement propertyEditorUi = getPropertyEditor(property);
                        IPropertyEditor propertyEditor = propertyEditorUi as IPropertyEditor;
                        
                        if (propertyEditor != null)
                        {
                            propertyEditor.LinkedProperty = property;
                        }
                        
                        if (categoryPanel != null)
                        {
                            categoryPanel.addPropertyEditor(propertyEditorUi);
                        }
                    }
                    
                    // Each panel gets a right-edge line on its "border" element once a later panel
                    // follows it, so every panel except the last is separated from the next.
                    if (previousPanel != null)
                    {
                        UserControl previousUc = previousPanel as UserControl;
                        
                        if (previousUc != null)
                        {
                            Border border = previousUc.FindName("border") as Border;
                            
                            if (border != null)
                            {
                                border.BorderThickness = new Thickness(0, 0, 1, 0);
                            }
                        }
                    }
                    
                    previousPanel = categoryPanel;
                }
            }
            
            if (_additionalPanel != null)
            {
                // A WPF element can have only one parent, so the extra panel is detached from a
                // Grid parent before it is added to the bar.
                if (_additionalPanel.Parent != _propertyBar)
                {
                    Grid oldParent = _additionalPanel.Parent as Grid;
                    
                    if (oldParent != null)
                    {
                        oldParent.Children.Remove(_additionalPanel);
                    }
                }
                _propertyBar.addCategoryPanel(_additionalPanel);
            }
        }
        protected UIElement getCategoryPanel()
        {
            return new PropertiesCategoryPanel();
        }
        public static UIElement GetPropertyEditor(IProperty property)
        {
            return _instance?.getPropertyEditor(property);
        }
        protected virtual UIElement getPropertyEditor(IProperty property)
        {
            // EditorType is split at commas and its first two parts are passed to
            // Activator.CreateInstance. Any failure, including too few parts, or a result that is
            // not a UIElement falls through to the defaults below.
            if (property.EditorType != null)
            {
                UIElement propertyControl = null;
                try
                {
                    string[] typeSplits = property.EditorType.Split(new char[]
                    {
                        ','
                    });
                    string fullPath = typeSplits[0];
                    string assemblyName = typeSplits[1];
                    propertyControl = Activator.CreateInstance(fullPath, assemblyName).Unwrap() as UIElement;
                }
                catch (Exception)
                {
                }
                
                if (propertyControl != null)
                    return propertyControl;
            }

            // The tests run in order and the first match wins, so a property that satisfies
            // several of them gets the earliest editor. Anything unmatched gets the plain
            // PropertyEditor.
            if (property.ValueType == typeof(bool)) return new BoolPropertyEditor();
            if (property.ValueType == typeof(bool?)) return new BoolPropertyEditor();

            if (property is CFilePathProperty) return new FilePathPropertyEditor();
            if (property is CListSelectProperty) return new ComboBoxPropertyEditor();
            if (property is CComboBoxMultiProperty) return new ComboBoxMultiSelectPropertyEditor();
            
            if (property is CComboBoxProperty) return new ComboBoxPropertyEditor();
            if (property is CComboBoxFileListProperty) return new ComboBoxFileListPropertyEditor();
            if (property is CStringListProperty) return new StringListPropertyEditor();
            if (property is CComboBoxLinkProperty) return new ComboBoxLinkPropertyEditor();
            
            if (property is CDictionaryDoublesProperty) return new DictionaryDoublesPropertyEditor();
            if (property is CComboBoxLinkToPropertyProperty) return new ComboBoxLinkToPropertyEditor();
            
            if (property is CLinkProperty) return new LinkPropertyEditor();
            if (property is CDoublePropertyWithAdditionalCalculation) return new CDoublePropertyWithAdditionalCalculationEditor();
            if (property is CDoublePropertyWithCalc) return new CDoublePropertyWithCalcEditor();
            if (property is CTextProperty) return new TextPropertyEditor();
            if (property is CColorProperty) return new CColorPropertyEditor();

            return new PropertyEditor();
        }
        private void onUpdatePropertyView(object args)
        {
            if (args == null) return;
            IObject currentObject = getCurrentObject();
            // Refreshes when the message names the current object itself, compared by reference,
            // or whenever the cursor is on a group. A null argument is ignored.
            if (args == currentObject || currentObject is CGroupObject)
            {
                updateProperties();
            }
        }
    }
}
