using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace LandeZa.OpticsPro.UI.FineTune.Palettes
{
    /// <summary>
    /// Button in toolbar associated to a palette
    /// RQ : On creation, content's must be set (texttt + tooltip)
    /// </summary>
    public class TBButtonPalette : CheckBox, IDisposable
    {
        #region Members

        /// <summary>
        /// this button's associated palette
        /// </summary>
        protected Palette m_palette;
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="i_palette">Must be null for SeparatorElement</param>
        public TBButtonPalette(Palette i_palette)
        {
            this.m_palette = i_palette;

            if (this.m_palette != null)
            {
                // The tooltip follows the palette title's Text one way, so a title change shows
                // without rebuilding the button.
                var binding = new Binding("Text");
                binding.Source = this.m_palette.Title;
                binding.Mode = BindingMode.OneWay;
                this.SetBinding(CheckBox.ToolTipProperty, binding);
            }

            // The handler is detached in Dispose so the button stops driving the palette
            // afterwards.
            this.Click += TBButtonPalette_Click;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Show floating palette when associated button is clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void TBButtonPalette_Click(object sender, RoutedEventArgs e)
        {
            // A separator button has no palette, so clicks on it do nothing.
            if (this.m_palette == null) { return; }
            this.m_palette.IsExpanded = true;

            // The palette is expanded before it is forced visible, so it appears opened rather
            // than collapsed.
            this.m_palette.ForceVisible(true);
        }

        /// <summary>
        /// Tell if a palette is associated to this button and if it is the palette 
        /// </summary>
        /// <param name="i_palette">palette to test</param>
        /// <returns>True if i_palette is associated to this button</returns>
        public bool IsPalette(Palette i_palette)
        {
            if (this.m_palette == null) { return false; }
            // Compares with Equals, so any equality the palette defines is honoured. A null
            // i_palette gives false here.
            return this.m_palette.Equals(i_palette);
        }

        public void Dispose()
        {
            this.Click -= TBButtonPalette_Click;

            // The IsChecked binding is set elsewhere; clearing it here together with the tooltip
            // binding detaches the button from the palette before the reference is dropped.
            BindingOperations.ClearBinding(this, CheckBox.IsCheckedProperty);
            BindingOperations.ClearBinding(this, CheckBox.ToolTipProperty);
            this.m_palette = null;
        }
        #endregion
    }
}
