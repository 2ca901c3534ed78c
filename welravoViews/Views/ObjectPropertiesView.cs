/*
 * Builds the property bar for the current object. Visible properties are grouped by category and
 * laid out into category panels, and a category wraps into further columns when the bar's height
 * runs out. Each editor comes from an editor type name resolved through reflection, from the
 * map-browser editor, or from the base view. After the categories, a shared additional panel is
 * appended. For protection managers, results managers, sections or protector-only selections, a
 * zone-type control is put at the front when the model's protection manager has zones; that
 * control is cached in a field and its handlers re-read the current object each time they fire.
 */
using telrara.Buses;
using telrara.Controls.PropertyEditors;
using telrara.Helpers;
using telrara.Objects;
using telrara.Views;
using devDept.Eyeshot.Entities;
using welravo.BaseClasses;
using welravo.BaseClasses.Protection;
using welravo.BaseClasses.Results;
using welravo.Controls;
using welravo.Objects.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace welravo.Views
{
    public class ObjectPropertiesView : CPropertyView
    {
        /// <summary>
        /// Cached zone-type control reused across refreshes; created in TryAddZoneTypeSwitcher and
        /// replaced when its DataContext is no longer the model's first protection manager.
        /// </summary>
        ActiveZoneTypeControl _activeZoneTypeControl;

        public override void initialize()
        {
            base.initialize();
            addComponentName("pbrProperties");
        }

        public override bool isCreatable()
        {
            return true;
        }

        /// <summary>
        /// When EditorType is set, its second comma-separated part is taken as a type name and
        /// instantiated with its parameterless constructor; if no type is found the result is null,
        /// and the base editor is not tried.
        /// </summary>
        protected override UIElement getPropertyEditor(IProperty property)
        {
            if (property.EditorType != null)
            {
                string[] typeSplits = property.EditorType.Split(',');
                string classname_editor = typeSplits[1];
               
                UIElement ui_element = null;
                // Type.GetType with a name that is not assembly-qualified searches only the
                // calling assembly and mscorlib, so every loaded assembly is scanned next,
                // stopping at the first match.
                Type type = Type.GetType(classname_editor);
                if (type == null)
                {
                    Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
                    foreach (var item in assemblies)
                    {
                        type = item.GetType(classname_editor);
                        if (type != null)
                            break;
                    }
                }

                if (type != null)
                {
                    ui_element = (UIElement)Activator.CreateInstance(type);

                }

                return ui_element;
            }
            else if (property as CMapBrowserProperty != null)
            {
                return new CMapBrowserPropertyEditor();
            }

            return base.getPropertyEditor(property);
        }

        /// <summary>
        /// Rebuilds the whole bar on every call, re-posting itself to the bar's dispatcher when
        /// called from another thread.
        /// </summary>
        protected override void updateProperties()
        {
            if (_propertyBar == null)
                return;
            if (!_propertyBar.Dispatcher.CheckAccess())
            {
                _propertyBar.Dispatcher.BeginInvoke(new Action(updateProperties));
                return;
            }

            var obj = getCurrentObject();

            // The bar is cleared before the null check, so no current object leaves an empty bar.
            _propertyBar.clear();
            if (obj == null)
                return;
            var properties = obj.getProperties();

            if (properties.Length == 0)
            {
                // With no properties at all the zone-type control can still appear, but with no
                // separator after it.
                TryAddZoneTypeSwitcher(obj, false);
                return;
            }

            // Hidden properties are dropped before grouping, so a category whose properties are
            // all hidden gets no panel; groups are ordered by category key, then by Order inside
            // each group.
            var prop_categories = properties.Where(property => property.IsVisible).GroupBy(property => property.Category).OrderBy(group => group.Key).ToArray();
            ICategoryPanel last_cat_panel = null;
            for (int i = 0; i < prop_categories.Length; i++)
            {
                var category = prop_categories[i];
                // Height budget of the current column: it starts at 15 and grows by 35 per editor,
                // e.g. with a bar 120 high the totals are 50, 85 and 120, so three editors fit and
                // the fourth (155) opens a new column.
                double accumulated_height = 15;
                UIElement panel = getCategoryPanel();
                _propertyBar.addCategoryPanel(panel);
                if (panel as ICategoryPanel != null)
                {
                    last_cat_panel = panel as ICategoryPanel;
                }
                (panel as UserControl).Height = _propertyBar.ActualHeight;
                foreach (var property in category.OrderBy(property => property.Order))
                {
                    UIElement property_editor = getPropertyEditor(property);

                    accumulated_height += 23 + 12;

                    if (accumulated_height > _propertyBar.ActualHeight)
                    {
                        // On overflow a new panel for the same category opens behind a vertical
                        // line and the budget resets to 15; unlike the first panel, its height is
                        // not set here.
                        _propertyBar.AddVerticalLine();
                        panel = getCategoryPanel();
                        _propertyBar.addCategoryPanel(panel);
                        if (panel as ICategoryPanel != null)
                        {
                            last_cat_panel = panel as ICategoryPanel;
                        }
                        accumulated_height = 15;
                    }

                    // Only editors implementing IPropertyEditor are linked to their property;
                    // other elements are added without a link.
                    var editor = property_editor as IPropertyEditor;
                    if (editor != null)
                        editor.LinkedProperty = property;

                    if (panel as ICategoryPanel != null)
                    {
                        (panel as ICategoryPanel).addPropertyEditor(property_editor);
                    }
                }
                // Separators go only between categories, never after the last one.
                if (prop_categories.Length > i + 1)
                {
                    _propertyBar.AddVerticalLine();
                }
            }

            // The border named "border" inside the last category panel is set to zero thickness,
            // so the bar does not end with that panel's border line.
            if (last_cat_panel != null)
            {
                var lastPanelControl = last_cat_panel as UserControl;
                if (lastPanelControl != null)
                {
                    object borderObject = lastPanelControl.FindName("border");
                    Border border = null;
                    if (borderObject != null)
                    {
                        border = borderObject as Border;
                    }

                    if (border != null)
                        border.BorderThickness = new Thickness(0);
                }
            }


            if (_additionalPanel != null)
            {
                // A WPF element can have only one parent, so the shared additional panel is
                // detached from a Grid holding it before being added to the bar again.
                if (_additionalPanel.Parent != _propertyBar)
                {
                    var parentGrid = _additionalPanel.Parent as Grid;
                    if (parentGrid != null)
                        parentGrid.Children.Remove(_additionalPanel);
                }

                _propertyBar.addCategoryPanel(_additionalPanel);
            }
            // The separator after the zone-type control is only wanted when a category or the
            // additional panel follows it.
            TryAddZoneTypeSwitcher(obj, prop_categories.Length!=0 || _additionalPanel!=null);
        }

        /// <summary>
        /// True for a single protector or for a group whose members are all protectors; an empty
        /// group also counts, because All is true on an empty sequence.
        /// </summary>
        private static bool IsProtectorsSelection(IObject obj)
        {
            if (obj is ISparkProtector)
            {
                return true;
            }
            else if (obj is CGroupObject go)
            {
                return go.getObjects().All(x => x is ISparkProtector); // <- group consists of protectors only 
            }
            return false;
        }

        /// <summary>
        /// One-pixel gray divider drawn with a right border only and snapped to device pixels.
        /// </summary>
        private static Border CreateVerticalLine()
        {
            return new Border()
            {
                BorderThickness = new Thickness(0, 0, 1, 0),
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Width = 1,
                BorderBrush = new SolidColorBrush(Colors.Gray),
                Margin = new Thickness(1, 0, 0, 0),
                SnapsToDevicePixels = true
            };
        }


        /// <summary>
        /// Runs after the bar is filled; it does nothing unless the object is of a qualifying kind
        /// and the model's first protection manager has at least one zone.
        /// </summary>
        private void TryAddZoneTypeSwitcher(IObject currentObject, bool hasPropertyPanels)
        {
            if (currentObject is IProtectionManager
                || currentObject is IResultsManager
                || currentObject is ISection
                || IsProtectorsSelection(currentObject))
            {
                var protectionManager = Model.getFirstObject<IProtectionManager>();
                if (protectionManager != null
                   && protectionManager.Zones.Any())
                {
                    // The handlers below capture protectionManager, so the control is rebuilt when
                    // the manager changes; otherwise the cached control keeps its handlers, which
                    // are attached once per instance.
                    if (_activeZoneTypeControl == null || _activeZoneTypeControl.DataContext != protectionManager)
                    {
                        _activeZoneTypeControl = new ActiveZoneTypeControl(protectionManager);
                        _activeZoneTypeControl.cbZoneType.SelectionChanged += (sender, e) =>
                        {
                            // The object is read when the event fires, not taken from this call,
                            // because the control outlives a single refresh.
                            var curObj = getCurrentObject();
                            if (curObj is IProtectionManager || IsProtectorsSelection(curObj))
                            {
                                protectionManager.SetSelectedEntity(true);
                            }
                            else if (curObj.getObjectCast<IResultsManager>() is IResultsManager resultsManager)
                            {
                                resultsManager.SetSelectedEntity(true);
                            }
                            MessageBus.sendMessage((int)Info.WelraVoMessageCode.EYESHOTVIEWPORTLAYOUT_INVALIDATE, this);
                        };
                        _activeZoneTypeControl.cbIsSectionsOutlines.Click += (sender, e) =>
                        {
                            var resultsManager = getCurrentObject().getObjectCast<IResultsManager>();
                            if (resultsManager != null)
                            {
                                resultsManager.IsSectionsOutlines = _activeZoneTypeControl.cbIsSectionsOutlines.IsChecked ?? false;
                                resultsManager.SetSelectedEntity(true);
                                MessageBus.sendMessage((int)Info.WelraVoMessageCode.EYESHOTVIEWPORTLAYOUT_INVALIDATE, this);
                            }
                        };
                    }


                    // The sections-outlines check box is shown only for objects that cast to a
                    // results manager, and its state is copied from that manager on each refresh.
                    IResultsManager resultsManagerForSectionsOutlines = currentObject.getObjectCast<IResultsManager>();
                    if (resultsManagerForSectionsOutlines != null)
                    {
                        _activeZoneTypeControl.cbIsSectionsOutlines.IsChecked = resultsManagerForSectionsOutlines.IsSectionsOutlines;
                        _activeZoneTypeControl.cbIsSectionsOutlines.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        _activeZoneTypeControl.cbIsSectionsOutlines.Visibility = Visibility.Collapsed;
                    }
                    _activeZoneTypeControl.SetTransparencyVisible(currentObject is IProtectionManager || IsProtectorsSelection(currentObject));
                    // Inserted at index 0 after everything else is added, so it comes first; the
                    // separator at index 1 sits between it and the first panel.
                    _propertyBar.insertCategoryPanel(0, _activeZoneTypeControl);
                    if (hasPropertyPanels)
                    {
                        _propertyBar.insertCategoryPanel(1, CreateVerticalLine());
                    }


                }
            }
        }
    }
}
