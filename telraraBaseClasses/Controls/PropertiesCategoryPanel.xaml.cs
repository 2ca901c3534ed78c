/*
 * Stacks property editors for one category and keeps NameWidth at the widest display name plus 10
 * pixels. The XAML can bind to that width to line up the name column. addPropertyEditor measures
 * each name in the panel's own font. clear disposes children that implement IDisposable but leaves
 * them in the panel.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using telrara.Controls.PropertyEditors;
using telrara.Objects;

namespace telrara.Controls
{
    /// <summary>
    /// Interaction logic for PropertiesCategoryPanel.xaml
    /// </summary>
    public partial class PropertiesCategoryPanel : UserControl, ICategoryPanel
    {
        /// <summary>
        /// Registered with a default of 10.0, but the constructor sets 0 so the width grows only
        /// from measured names.
        /// </summary>
        public static readonly DependencyProperty NameWidthProperty =
            DependencyProperty.Register(nameof(NameWidth), typeof(double), typeof(PropertiesCategoryPanel), new PropertyMetadata(10.0));

        public double NameWidth
        {
            get => (double) GetValue(NameWidthProperty);
            set => SetValue(NameWidthProperty, value);
        }

        public PropertiesCategoryPanel()
        {
            InitializeComponent();
            NameWidth = 0.0;
        }

        #region ICategoryPanel implementation
        public void addPropertyEditor(UIElement propertyEditor)
        {
            stpProperties.Children.Add(propertyEditor);

            if (propertyEditor is UserControl uc)
            {
                if (propertyEditor is IPropertyEditor propEditor && propEditor.LinkedProperty != null)
                {
                    var propName = propEditor.LinkedProperty.DisplayName;
                    if (propName != null)
                    {
                        var formattedText = new FormattedText(propName, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight,
                            new Typeface(FontFamily, FontStyle, FontWeight, FontStretch), FontSize, Brushes.Black);

                        // The width only grows. Names measuring 42.5 and then 30 give 52.5, and
                        // the second name leaves it at 52.5.
                        if (NameWidth < formattedText.Width + 10)
                            NameWidth = formattedText.Width + 10;

                        // Only editors with a linked property and a non-null display name get the
                        // one-pixel top margin.
                        uc.Margin = new Thickness(0, 1, 0, 0);
                    }
                }
            }

            
        }

        public void clear()
        {
            // Children are disposed but not removed from stpProperties.
            foreach (var item in stpProperties.Children)
            {
                (item as IDisposable)?.Dispose();
            }
        }
        #endregion

    }
}
