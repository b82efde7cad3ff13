using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;


namespace LandeZa.OpticsPro.UI.FineTune.Palettes
{
    /// <summary>
    /// Converter from title to MenuHeader
    /// </summary>
    class PaletteTitleToMenuHeaderConverter : IValueConverter
    {
        #region Public object

        /// <summary>
        /// Convert a title to MenuItem header (with accelerator)
        /// </summary>
        /// <param name="value">Title</param>
        /// <param name="targetType">Unused</param>
        /// <param name="parameter">Unused</param>
        /// <param name="culture">Unused</param>
        /// <returns>Menu header</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Value must be a string
            string strPaletteTitle = value as string;
            // Anything that is not a string is passed through unchanged.
            if (strPaletteTitle == null)
            {
                return value;
            }

            // The leading underscore turns the first letter of the title into the menu access key.
            return string.Format("_{0}", strPaletteTitle);
        }

        /// <summary>
        /// Unimplemented
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        #endregion
    }

    /// <summary>
    /// Main menu palette entry
    /// </summary>
    public class PaletteMenuItem : MenuItem, IDisposable
    {
        #region Class members

        /// <summary>
        /// Associated palette (cannot be null)
        /// </summary>
        protected Palette m_palette = null;

        #endregion

        #region Construction/destruction

        public PaletteMenuItem(Palette i_palette)
            : base()
        {
            // Stays open so that several palettes can be toggled in one pass through the menu.
            this.StaysOpenOnClick = true;

            // First save palette
            this.m_palette = i_palette;

            Binding bindingTitle = new Binding("TrueTitle");
            bindingTitle.Source = this.m_palette;
            bindingTitle.Converter = new PaletteTitleToMenuHeaderConverter();
            bindingTitle.Mode = BindingMode.OneWay;
            this.SetBinding(MenuItem.HeaderProperty, bindingTitle);

            this.IsCheckable = true;

            // One-way binding: the checked state follows the palette's Visibility, and clicking
            // changes the palette, never the binding itself.
            Binding bindingIsChecked = new Binding("Visibility");
            bindingIsChecked.Source = this.m_palette;
            bindingIsChecked.Converter = new VisibilityToBooleanConverter();
            bindingIsChecked.Mode = BindingMode.OneWay;
            this.SetBinding(MenuItem.IsCheckedProperty, bindingIsChecked);

            this.Click += PaletteMenuItem_Click;

            this.Height = 24;
        }

        public void Dispose()
        {
            // Removes the handler and clears both bindings, so the item stops referencing the
            // palette and can be collected apart from it.
            this.Click -= PaletteMenuItem_Click;

            // Clear bindings
            BindingOperations.ClearBinding(this, MenuItem.IsCheckedProperty);
            BindingOperations.ClearBinding(this, MenuItem.HeaderProperty);

            // Cleat icon
            Icon = null;

            // Reset palette
            this.m_palette = null;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Associated palette (cannot be null)
        /// </summary>
        public Palette Palette
        {
            get
            {
                return this.m_palette;
            }
        }


        #endregion

        #region Events handler

        /// <summary>
        /// Manage click on the item
        /// </summary>
        /// <param name="sender">Unused</param>
        /// <param name="e">Unused</param>
        private void PaletteMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Guards against clicks arriving after Dispose has cleared the palette.
            if (this.m_palette == null)
            {
                return;
            }

            // Toggle visibility
            Visibility currentVisibility = this.m_palette.Visibility;
            if (currentVisibility == Visibility.Visible)
            {
                this.m_palette.ForceCollapse(true);
            }
            else
            {
                // Expanded before being made visible, so the palette reappears open rather than
                // collapsed.
                this.m_palette.IsExpanded = true;
                this.m_palette.ForceVisible(true);
            }
        }

        #endregion
    }
}
