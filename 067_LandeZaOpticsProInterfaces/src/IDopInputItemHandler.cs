namespace LandeZa.OpticsPro.Interfaces
{
    using LandeZa.OpticsPro.Interfaces.Lists;
    using LandeZa.OpticsPro.Interfaces.Progression;
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;
    using System.Collections.Generic;

    /// <summary>
    /// Exported module for input items. It finds every input item for a source, repoints an item to
    /// a new path, deletes an item when no project holds it, and lists an item's siblings.
    /// </summary>
    [ExportModuleType]
    public interface IDopInputItemHandler : ISharedModule
    {
        #region Public methods

        IEnumerable<IDopItem> FindAllDopInputItemsForSource(IDopSource source);

        IEnumerable<IDopItem> FixItemPath(IDopInputItem item, string newPath);

        /// <summary>
        /// This overload also takes the containing project list and an IProgression.
        /// </summary>
        IEnumerable<IDopItem> FixItemPath(IDopInputItem dopInputItem, string newPath, IDopProjectList containingProject, IProgression progression);

        void DeleteIfNotInProject(IDopInputItem item);

        /// <summary>
        /// excludeItem decides whether item itself appears in the result.
        /// </summary>
        IEnumerable<IDopInputItem> GetItemSiblings(IDopInputItem item, bool excludeItem);

        #endregion Public methods
    }
}
