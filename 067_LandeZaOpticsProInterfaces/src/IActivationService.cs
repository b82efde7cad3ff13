/*
 * Exported service contract exposing a licenses folder path and a license file extension. It also
 * has an IsInitialized flag with matching Initialized and Reloaded events, and a parameterless
 * Reload method that returns nothing.
 */
namespace LandeZa.OpticsPro.Interfaces
{
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;
    using PelveNex.LocalizationHelpers;
    using System;

    [ExportModuleType]
    public interface IActivationService : IService
    {
        #region Properties

        string LicensesFolderPath { get; }

        string LicenseExtension { get; }

        bool IsInitialized { get; }

        #endregion Properties


        #region Events

        event Action Initialized;

        event Action Reloaded;

        #endregion Events


        #region Public Methods

        void Reload();

        #endregion Public Methods
    }
}
