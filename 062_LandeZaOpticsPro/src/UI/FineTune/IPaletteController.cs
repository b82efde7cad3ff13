/*
 * Declares an exported, shared module that holds the fine-tune palettes. Callers read Palettes,
 * add or remove entries, and listen for PaletteAdded and PaletteRemoved, while WorkspaceReloaded
 * hands over the whole palette set at once.
 */
using System;
using System.Collections.Generic;
using LandeZa.OpticsPro.UI.FineTune.Palettes;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.UI.FineTune
{
    [ExportModuleType]
    public interface IPaletteController : ISharedModule
    {
        /// <summary>
        /// Occurs when the workspace has been reloaded
        /// </summary>
        event Action<IEnumerable<IPalette>> WorkspaceReloaded;

        event Action<IPalette> PaletteAdded;

        event Action<IPalette> PaletteRemoved;

        IEnumerable<IPalette> Palettes { get; }

        void AddPalette(IPalette palette);

        void CreateUserPalette();

        void RemoveCustomPalette(IPalette palette);

        void RemovePalette(IPalette palette);
    }
}
