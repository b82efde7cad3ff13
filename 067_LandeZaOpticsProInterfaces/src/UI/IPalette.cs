namespace LandeZa.OpticsPro.Interfaces.UI
{
    using System;
    using System.Windows;

    /// <summary>
    /// Defines a palette.
    /// </summary>
    public interface IPalette
    {
        /// <summary>
        /// Occurs when the visibility of the palette has changed.
        /// </summary>
        event Action VisibilityChanged;

        /// <summary>
        /// Gets the type of correction the palette will control.
        /// </summary>
        CorrectionType CorrectionType
        {
            // Correction type this palette controls; the controller can group palettes by it.
            get;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <c>IPalette</c> is expanded.
        /// </summary>
        bool IsExpanded
        {
            // Expanded state is separate from Visibility; a collapsed palette can still be
            // visible.
            get;
            // Setting this only expands or collapses the panel and does not change Visibility.
            set;
        }

        /// <summary>
        /// Gets or sets the title of the palette.
        /// </summary>
        string TrueTitle
        {
            // Title set here replaces the default label of the palette.
            get;
            set;
        }

        /// <summary>
        /// Gets the visibility of the palette.
        /// </summary>
        Visibility Visibility
        {
            // Read only; change it through ForceVisible or ForceCollapse.
            get;
        }

        /// <summary>
        /// Force the palette off.
        /// </summary>
        /// <param name="forceUpdate">
        /// Force the update of the visibility.
        /// </param>
        void ForceCollapse(bool forceUpdate);

        /// <summary>
        /// Force the palette on.
        /// </summary>
        /// <param name="forceUpdate">
        /// Force the update of the visibility.
        /// </param>
        void ForceVisible(bool forceUpdate);
    }
}
