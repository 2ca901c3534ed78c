using telrara.Executors;
using telrara.Objects;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using welravo.BaseClasses;
using System.Reflection;
using System.Windows;
using telrara.Helpers;
using System.Windows.Media;
using System.Windows.Ink;
using System;
using telrara.Buses;

namespace welravo.Executors
{
    public static class MenuItemExtension
    {
        /// <summary>
        /// Exact, case-sensitive match on string headers only. Items without a string header never
        /// match. A null or empty header always returns null.
        /// </summary>
        public static MenuItem FindByHeader(this ItemCollection items, string header)
        {
            if (!string.IsNullOrEmpty(header))
            {
                foreach (object item in items)
                {
                    MenuItem menuItem = item as MenuItem;
                    if (!(menuItem is null))
                    {
                        string itemHeader = menuItem.Header as string;
                        if (!(itemHeader is null))
                        {
                            if (itemHeader == header)
                                return menuItem;
                        }
                    }
                }
            }
            return null;
        }
    }

    public class ObjectTreeContextMenuExecutor : CExecutor
    {
        public override void initialize()
        {
            base.initialize();
            addOperationCode((int)Info.WelraVoQueryCode.CREATE_OBJECT_TREE_CONTEXT_MENU);

            string[] propertyNames = 
            { 
                "Header", "IsEnabled", "Tag", "Icon", "InputGestureText", "Visibility"
            };
            // Only these six readable and writable MenuItem properties are copied. Array.Find
            // returns null for a name that is not in the list, which filters out every other
            // property.
            _menuItemPropertyInfos = typeof(MenuItem).GetProperties().Where(p => p.CanRead && p.CanWrite && !string.IsNullOrEmpty(Array.Find(propertyNames, name => name == p.Name)));
        }

        public override void execute(IQuery query)
        {
            if (query == null)
                return;

            if (query.OperationCode == (int)Info.WelraVoQueryCode.CREATE_OBJECT_TREE_CONTEXT_MENU)
                createObjectTreeContextMenu(query);
        }

        private IEnumerable<PropertyInfo> _menuItemPropertyInfos;

        private void createObjectTreeContextMenu(IQuery query)
        {
            // No menu is built when nothing is selected.
            if (_model.Cursor.Object is null)
                return;

            ContextMenu menu = query.getParameter<ContextMenu>("Menu");
            if (menu is null)
                return;

            menu.Items.Clear();

            Window mainWindow = ParameterBus.getParameter<Window>("MainWindow");
            MenuItem mnuModel = mainWindow.FindName("mnuModel") as MenuItem;

            // Items was cleared just above, so isEmptyMenu is true here. Every item is therefore
            // built fresh and separators are copied.
            bool isEmptyMenu = menu.Items.IsEmpty;

            void CopyItems(ItemCollection sourceItems, ItemCollection destItems)
            {
                foreach (object sourceItem in sourceItems)
                {
                    if (sourceItem is Separator)
                    {
                        if(isEmptyMenu)
                            destItems.Add(new Separator());
                        continue;
                    }

                    MenuItem mainMenuItem = sourceItem as MenuItem;


                    // When merging into existing items, the match is by header text only.
                    MenuItem contextMenuItem = isEmptyMenu ? null : destItems.FindByHeader(mainMenuItem.Header.ToString());
                    if (!(contextMenuItem is null))
                    {
                        // A matched item only has IsEnabled refreshed from the main menu item.
                        PropertyInfo propertyInfoIsEnabled = _menuItemPropertyInfos.First(item => item.Name == "IsEnabled");
                        if (!(propertyInfoIsEnabled is null))
                        {
                            object value = propertyInfoIsEnabled.GetValue(mainMenuItem);
                            propertyInfoIsEnabled.SetValue(contextMenuItem, value);
                        }
                    }
                    else
                    {
                        contextMenuItem = new MenuItem();
                        foreach (var item in _menuItemPropertyInfos)
                        {
                            // Values are copied, not shared. A WPF element such as an Icon Image
                            // can have only one logical parent, so a new Image with a cloned
                            // source is made. Strings pass through ICloneable.
                            object value = item.GetValue(mainMenuItem);
                            ICloneable cloneableValue = value as ICloneable;
                            if (cloneableValue != null)
                            {
                                value = cloneableValue.Clone();
                            }
                            else
                            {
                                Image image = value as Image;
                                if (image != null)
                                {
                                    ImageSource imageSource = image.Source.Clone();
                                    value = new Image { Source = imageSource };
                                }
                            }
                            item.SetValue(contextMenuItem, value);
                        }
                        // Click is forwarded by raising Click on the main menu item, so its
                        // handlers run. Command is not among the copied properties.
                        contextMenuItem.Click += (sender, e) =>
                        {
                            mainMenuItem.RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
                        };

                        destItems.Add(contextMenuItem);
                    }
                    // Recurses into submenus. Separators were handled above, so every other item
                    // is expected to be a MenuItem.
                    CopyItems(mainMenuItem.Items, contextMenuItem.Items);
                }                
            }

            CopyItems(mnuModel.Items, menu.Items);

            double scale = ConfigBus.UIScale;
            // A ContextMenu opens in its own popup, so the UI scale is applied to it directly.
            menu.LayoutTransform = new ScaleTransform(scale,scale);
        }
    }
}
