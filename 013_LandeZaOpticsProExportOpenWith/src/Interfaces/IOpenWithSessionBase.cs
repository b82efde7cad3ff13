using System.Collections.Generic;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.OutputSettings;
using Solvanex.Export.Interfaces.Session;

namespace LandeZa.OpticsPro.Export.OpenWith.Interfaces
{
    /// <summary>
    /// An export session whose files are opened by an application once exported. Covariant, so a
    /// session of a more specific item type (the Lightroom one) serves the Open With task factory.
    /// </summary>
    public interface IOpenWithSessionBase<out TItem> : IExportSession, IOutputSettingsContainer
        where TItem : IOpenWithItem
    {
        IEnumerable<TItem> Items { get; }

        /// <summary>
        /// The application that receives the files.
        /// </summary>
        IApplication Application { get; set; }

        /// <summary>
        /// When true the original files are sent and nothing is rendered.
        /// </summary>
        bool ExportOriginalImages { get; set; }

        IFileOutputSettings OutputSettings { get; set; }
    }
}
