/*
 * Serves UI queries against windows: finding a named element in the main window, localizing a
 * window's texts, and registering extra resource managers. Localization walks a window's logical
 * tree recursively and replaces strings that begin with a fixed prefix with a resource value
 * looked up by the rest of the string. Resource managers are searched in registration order,
 * starting with this assembly's own resources, which initialize adds. The main window is fetched
 * from ParameterBus on first lookup and then cached.
 */
using telrara.Buses;
using telrara.Info;
using telrara.Objects;
using System;
using System.Collections.Generic;
using System.Resources;
using System.Windows;
using System.Windows.Controls;

namespace telrara.Executors
{
    public class telraraInterfaceRoutinsExecutor : CExecutor
    {
        /// <summary>
        /// Cached on the first GET_COMPONENT_BY_NAME, so a later change of the "MainWindow" bus
        /// parameter is not picked up.
        /// </summary>
        private Window _mainWindow;
        /// <summary>
        /// Lookup order for localization; the first manager that returns a non-empty string wins.
        /// Contains checks keep each manager in the list only once, even across repeated initialize
        /// calls.
        /// </summary>
        private List<ResourceManager> ResourceManagers = new List<ResourceManager>();

        #region IExecutor members

        public override void initialize()
        {
            base.initialize();

            addOperationCode((int)QueryCode.GET_COMPONENT_BY_NAME);
            addOperationCode((int)QueryCode.LOCALIZE_WINDOW);
            addOperationCode((int)QueryCode.ADD_RESOURCE_MANAGER);
            if (!ResourceManagers.Contains(Properties.Resources.ResourceManager))
            {
                ResourceManagers.Add(Properties.Resources.ResourceManager);
            }
        }

        public override void execute(IQuery query)
        {
            if (query == null)
                return;

            int operationCode = query.OperationCode;

            switch (operationCode)
            {
                case (int)QueryCode.GET_COMPONENT_BY_NAME:
                    {
                        getComponentByName(query);
                        break;
                    }
                case (int)QueryCode.LOCALIZE_WINDOW:
                    {
                        localizeWindow(query);
                        break;
                    }
                case (int)QueryCode.ADD_RESOURCE_MANAGER:
                    {
                        // A null manager or one already in the list is ignored.
                        ResourceManager resourceManager = query.getParameter("ResourceManager", (ResourceManager)null);
                        if (resourceManager != null && !ResourceManagers.Contains(resourceManager))
                        {
                            ResourceManagers.Add(resourceManager);
                        }
                        break;
                    }
            }
        }
        #endregion

        private void getComponentByName(IQuery query)
        {
            if (_mainWindow == null)
                _mainWindow = ParameterBus.getParameter<Window>("MainWindow");
            object component = null;
            string name = query.getParameter<string>("ComponentName");
            // FindName searches the window's name scope. If it finds nothing, FindLogicalNode
            // searches the logical tree by Name. If both fail, null is stored as "Component".
            component = _mainWindow.FindName(name);
            if (component == null)
            {
                component = LogicalTreeHelper.FindLogicalNode(_mainWindow, name);
            }

            query.setParameter("Component", component);
        }

        private void localizeWindow(IQuery query)
        {
            Window window = query.getParameter("Window", (Window)null);
            if (window == null)
                return;
            // The title is not part of the tree walk, so it is localized separately.
            window.Title = localizeElementString(window.Title);
            setWPFControlLocalization(window);
        }

        /// <summary>
        /// The type checks below are independent, so one element can match several of them.
        /// Afterwards every logical child is visited recursively. Some elements, such as Grid
        /// children, are reached twice, and the second pass only changes a string that still starts
        /// with the prefix.
        /// </summary>
        public void setWPFControlLocalization(DependencyObject uiElement)
        {
            if (uiElement is Grid uiGrid)
            {
                foreach (UIElement element in uiGrid.Children)
                {
                    setWPFControlLocalization(element);
                }
            }

            // Columns are walked explicitly through Columns, and each column's string header is
            // localized in the branch below.
            if (uiElement is DataGrid dataGrid)
            { 
                foreach (DataGridColumn dataColumn in dataGrid.Columns)
                {
                    setWPFControlLocalization(dataColumn);
                }
            }

            if (uiElement is DataGridColumn dataGridColumn)
            {
                if (dataGridColumn.Header is string columnHeader)
                    dataGridColumn.Header = localizeElementString(columnHeader);
            }

            // TextBox controls are skipped here, so their content is never rewritten. Their
            // tooltips are still localized by the separate FrameworkElement check.
            if (uiElement is Control uiControl && uiControl is not TextBox)
            {
                if (uiElement is HeaderedItemsControl uiHeaderedControl)
                {
                    if (uiHeaderedControl.Header is string header)
                        uiHeaderedControl.Header = localizeElementString(header);
                }

                // TabItem content is skipped, while its header is handled by the
                // HeaderedContentControl branch. Only string content and the text of a TextBlock
                // are rewritten here; other content is reached through the logical-tree loop.
                if (uiElement is ContentControl uiContentControl && uiContentControl is not TabItem)
                {
                    var uiContent = uiContentControl.Content;
                    if(uiContent != null)
                    {
                        if (uiContent is string)
                        {
                            uiContentControl.Content = localizeElementString(uiContentControl.Content as string);
                        }
                        else if (uiContent is TextBlock)
                        {
                            TextBlock textBlock = uiContent as TextBlock;
                            textBlock.Text = localizeElementString(textBlock.Text);
                        }
                    }
                    
                }

                if(uiElement is HeaderedContentControl uiHeaderedContentControl)
                {
                    if (uiHeaderedContentControl.Header is string header)
                        uiHeaderedContentControl.Header = localizeElementString(header);
                }
            }

            if (uiElement is FrameworkElement uiElementAsFrameworkElement)
            {
                if (uiElementAsFrameworkElement.ToolTip is string toolTip)
                {
                    uiElementAsFrameworkElement.ToolTip = localizeElementString(toolTip);
                }
            }

            foreach (object currentElement in LogicalTreeHelper.GetChildren(uiElement))
            {
                if (currentElement is DependencyObject currentDependency)
                {
                    setWPFControlLocalization(currentDependency);
                }
            }
        }

        /// <summary>
        /// Null or whitespace input and strings without the prefix are returned as they are. For
        /// example, the prefix followed by "Save" looks up the key "Save". If no manager returns a
        /// non-empty value, the original string is returned with its prefix.
        /// </summary>
        private string localizeElementString(string str)
        {
            if (string.IsNullOrWhiteSpace(str))
                return str;

            string prefix = "{x:Static telraraRes:Resources.}";

            if (!str.StartsWith(prefix))
                return str;

            string localizedStr = null;
            foreach (ResourceManager resourceManager in ResourceManagers)
            {
                // GetString uses the current UI culture.
                localizedStr = resourceManager.GetString(str.Substring(prefix.Length));
                if(!string.IsNullOrEmpty(localizedStr))
                {
                    break;
                }
            }
            

            if (!string.IsNullOrEmpty(localizedStr))
            {
                return localizedStr;
            }

            return str;
        }
    }
}
