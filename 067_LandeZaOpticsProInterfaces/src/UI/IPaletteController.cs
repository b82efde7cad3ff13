namespace LandeZa.OpticsPro.Interfaces.UI
{
    using System;
    using System.Collections.Generic;

    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;

    /// <summary>
    /// Provides control over <see cref="IPalette">Palettes</see>.
    /// </summary>
    [ExportModuleType]
    public interface IPaletteController : ISharedModule
    {
        /// <summary>
        /// Called when the the palette workspace has been reloaded.
        /// </summary>
        event Action<IEnumerable<IPalette>> WorkspaceReloaded;

        /// <summary>
        /// Called when a <see cref="IPalette"/> has been added.
        /// </summary>
        event Action<IPalette> PaletteAdded;

        /// <summary>
        /// Called when a <see cref="IPalette"/> has been removed.
        /// </summary>
        event Action<IPalette> PaletteRemoved;

        /// <summary>
        /// Gets all the <see cref="IPalette">Palettes</see>.
        /// </summary>
        IEnumerable<IPalette> Palettes
        {
            // Listen to PaletteAdded, PaletteRemoved and WorkspaceReloaded to keep this list
            // current.
            get;
        }

        /// <summary>
        /// Adds a <see cref="IPalette">Palette</see>.
        /// </summary>
        /// <param name="palette">The <see cref="IPalette">Palette</see> to add.</param>
        void AddPalette(IPalette palette);

        /// <summary>
        /// Creates a user <see cref="IPalette">Palette</see>.
        /// </summary>
        void CreateUserPalette();

        /// <summary>
        /// Removes and deletes a <see cref="IPalette">Palette</see>.
        /// </summary>
        /// <param name="palette">The <see cref="IPalette">Palette</see> to delete.</param>
        void RemoveCustomPalette(IPalette palette);

        /// <summary>
        /// Removes a <see cref="IPalette">Palette</see>.
        /// </summary>
        /// <param name="palette">The <see cref="IPalette">Palette</see> to remove.</param>
        void RemovePalette(IPalette palette);
    }
}
