/*
 * Holds category panels and separator lines in stpContent, in the order added or at a chosen
 * index. clear asks every ICategoryPanel child to clear itself before removing all children.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using telrara.Controls.PropertyEditors;

namespace telrara.Controls
{
    /// <summary>
    /// Interaction logic for PropertyBar.xaml
    /// </summary>
    public partial class PropertyBar : UserControl, IPropertyBar
    {
        public PropertyBar()
        {
            InitializeComponent();
        }

        #region IPropertyBar implementation
        public void addCategoryPanel(UIElement panel)
        {
            stpContent.Children.Add(panel);
        }

        public void insertCategoryPanel(int index, UIElement panel)
        {
            stpContent.Children.Insert(index, panel);
        }

        public bool TryGetCategoryPanel(int index, out UIElement panel)
        {
            // Only the upper bound is checked. An index equal to or above Count returns false with
            // panel set to null.
            if(index < stpContent.Children.Count)
            {
                panel = stpContent.Children[index];
                return true;
            }

            panel = null;
            return false;
        }

        public void AddVerticalLine()
        {
            // The one-pixel gray right border is added as an ordinary child, so it takes an index
            // just like a category panel.
            var border = new Border()
            {
                BorderThickness = new Thickness(0, 0, 1, 0),
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Width = 1,
                BorderBrush = new SolidColorBrush(Colors.Gray),
                Margin = new Thickness(1,0,0,0),
                SnapsToDevicePixels = true
            };

            this.addCategoryPanel(border);
        }
        public void clear()
        {
            // Panels are cleared while they are still in the collection, and only then removed.
            foreach(var item in  stpContent.Children)
            {
                if(item is ICategoryPanel catPanel)
                    catPanel.clear();
            }
            stpContent.Children.Clear();
        }
        #endregion
    }
}
