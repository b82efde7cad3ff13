/*
 * Contract for a shared module that creates, lists, looks up and deletes external selections and
 * signals deletions through a parameterless event.
 */
using LandeZa.OpticsPro.DopCommon.Progression;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using PelveNex.Uri;
using System.Collections.Generic;

namespace LandeZa.OpticsPro.DataModels.Interfaces
{
    [ExportModuleType]
    public interface IExternalSelectionHandler : ISharedModule
    {
        /// <summary>
        /// The event carries no arguments, so subscribers learn that a deletion happened but not
        /// which selection was removed.
        /// </summary>
        event System.Action Deleted;
        /// <summary>
        /// The caller supplies the application's name and file path, the items to include, a list
        /// description and a cancellable progression.
        /// </summary>
        IExternalSelection CreateExternalSelection(string applicationName, string applicationFilePath, IEnumerable<IDopItem> items, IDopListDescription description, CancellableProgression progression);
        IEnumerable<IExternalSelection> GetAllExternalSelections(IDopListDescriptionFactory dopListDescriptionFactory);
        IExternalSelection GetExternalSelectionById(string id);
        IExternalSelection GetExternalSelectionByUri(IDopUri uri);
        void Delete(IExternalSelection externalSelection);
    }
}
