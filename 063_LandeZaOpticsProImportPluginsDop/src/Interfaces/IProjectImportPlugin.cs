using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.ImportPlugin;
using LandeZa.OpticsPro.Interfaces.Lists;
using System.Collections.Generic;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.ImportPlugins.DopProjects.Interfaces
{
    /// <summary>
    /// Interface for plugin handling projects
    /// </summary>
    [ExportModuleType]
    public interface IProjectImportPlugin : IImportPlugin
    {

        /// <summary>
        /// Create Project
        /// </summary>
        IEditableDopList CreateProject();

        /// <summary>
        /// Create Project with default name
        /// </summary>
        IEditableDopList CreateProject(string defaultName, bool isInEditMode);

        /// <summary>
        /// Retrieve all projects
        /// </summary>
        IEnumerable<IDopList> GetAllProjects();
    }
}
