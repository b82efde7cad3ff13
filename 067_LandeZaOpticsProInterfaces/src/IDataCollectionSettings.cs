/*
 * Exported shared module with a settable IsAuthorized flag and a change event for it, plus
 * read-only CanCollect and IsCollectForced flags.
 */
namespace LandeZa.OpticsPro.Interfaces
{
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;
    using System;

    [ExportModuleType]
    public interface IDataCollectionSettings : ISharedModule
    {
        #region Events

        event Action IsAuthorizedChanged;

        #endregion Events


        #region Properties

        bool CanCollect { get; }

        bool IsAuthorized { get; set; }

        bool IsCollectForced { get; }

        #endregion Properties
    }
}
