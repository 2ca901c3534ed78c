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

            string[] properties = 
            { 
                "Header", "IsEnabled", "Tag", "Icon", "InputGestureText", "Visibility"
            };
            _menuItemPropertyInfos = typeof(MenuItem).GetProperties().Where(p => p.CanRead && p.CanWrite && !string.IsNullOrEmpty(Array.Find(properties, name => name == p.Name)));
        }

        public override void execute(IQuery query)
        {
            if (query == null)
                return;

            if (query.OperationCode == (int)Info.WelraVoQueryCode.CREATE_OBJECT_TREE_CONTEXT_MENU)
                createObjectTreeContextMenu(query);
        }

        private IEnumerable<System.Reflection.PropertyInfo> _menuItemPropertyInfos;

        private void createObjectTreeContextMenu(IQuery query)
        {
            if (_model.Cursor.Object is null)
                return;

            ContextMenu menu = query.getParameter<ContextMenu>("Menu");
            if (menu is null)
                return;

            menu.Items.Clear();

            Window mainWindow = ParameterBus.getParameter<Window>("MainWindow");
            MenuItem mnuModel = mainWindow.FindName("mnuModel") as MenuItem;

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

                    MenuItem mainmenu_item = sourceItem as MenuItem;


                    MenuItem contextmenu_item = isEmptyMenu ? null : destItems.FindByHeader(mainmenu_item.Header.ToString());
                    if (!(contextmenu_item is null))
                    {
                        PropertyInfo propertyInfoIsEnabled = _menuItemPropertyInfos.First(item => item.Name == "IsEnabled");
                        if (!(propertyInfoIsEnabled is null))
                        {
                            object value = propertyInfoIsEnabled.GetValue(mainmenu_item);
                            propertyInfoIsEnabled.SetValue(contextmenu_item, value);
                        }
                    }
                    else
                    {
                        contextmenu_item = new MenuItem();
                        foreach (var item in _menuItemPropertyInfos)
                        {
                            object value = item.GetValue(mainmenu_item);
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
                            item.SetValue(contextmenu_item, value);
                        }
                        contextmenu_item.Click += (sender, e) =>
                        {
                            mainmenu_item.RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
                        };

                        destItems.Add(contextmenu_item);
                    }
                    CopyItems(mainmenu_item.Items, contextmenu_item.Items);
                }                
            }

            CopyItems(mnuModel.Items, menu.Items);

            double scale = ConfigBus.UIScale;
            menu.LayoutTransform = new ScaleTransform(scale,scale);
        }
    }
}
