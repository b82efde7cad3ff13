using System;
using System.Collections.Generic;
using System.Linq;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.ImportPlugin;
using System.ComponentModel.Composition;
using System.Collections.ObjectModel;
using LandeZa.OpticsPro.PluginBase.Plugin;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.PluginBase.Import
{
    /// <summary>
    /// Dedicated manager for import plugins interactions with DOP.
    /// </summary>
    public class ImportPluginsManager : IImportPluginsManager
    {
        /// <summary>
        /// Constructor for the import plugin manager.
        /// </summary>
        /// <param name="availablePlugins">Collection of available import plugins.</param>
        /// <param name="selectionManager">Selection manager of main app.</param>
        public ImportPluginsManager([NotNull] IEnumerable<Lazy<IImportPlugin>> availablePlugins, [NotNull] IDopSelectionManager selectionManager)
        {
            // Sorting reads Value on every Lazy, so every plugin is created here; a plugin that
            // fails to load makes the constructor fail. The list is built once, so later changes
            // to the source are not seen.
            this.ImportPlugins = availablePlugins.OrderBy(importPlugin => importPlugin.Value.ImportOrder).ToList().AsReadOnly();
            this.SelectionManager = selectionManager;
        }
        
        /// <summary>
        /// The collection itself is read-only, but the setter can replace it with one in any order.
        /// </summary>
        public ReadOnlyCollection<Lazy<IImportPlugin>> ImportPlugins { get; set; }
        public IDopSelectionManager SelectionManager { get; set; }
    }
}
