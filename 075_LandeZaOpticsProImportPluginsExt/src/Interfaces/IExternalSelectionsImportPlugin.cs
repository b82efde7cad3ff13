using System.Collections.Generic;
using LandeZa.OpticsPro.ImportPlugins.ExternalSelections.ViewModel;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.ImportPlugin;
using LandeZa.OpticsPro.Interfaces.Progression;
using PelveNex.Extensibility.Attributes;
using PelveNex.LocalizationHelpers;

namespace LandeZa.OpticsPro.ImportPlugins.ExternalSelections.Interfaces
{
    /// <summary>
    /// External selections import plugin interface
    /// </summary>
    [ExportModuleType]
    public interface IExternalSelectionsImportPlugin : IImportPlugin
    {
        /// <summary>
        /// Creates a new external selection from given source filename
        /// </summary>
        /// <param name="applicationFilePath">The application file path to call</param>
        /// <param name="files">The files to create a selection on</param>
        /// <returns></returns>
        IProgression AddExternalSelectionAsync(string applicationFilePath, IEnumerable<string> files);

        /// <summary>Raises the plugin list changed event.</summary>
        /// <param name="dopList">The export list</param>
        void RaisePluginListChanged(IExternalSelection dopList);
    }
}
