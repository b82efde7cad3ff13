namespace LandeZa.OpticsPro.Interfaces
{
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;
    using System;

    /// <summary>
    /// Exported module that upgrades overridable correction settings for a given settings type and
    /// image type. It declares the FromVersion and ToVersion it spans.
    /// </summary>
    [ExportModuleType]
    public interface ICorrectionSettingsUpgrader : ISharedModule
    {
        #region Properties

        Version FromVersion { get; }

        Version ToVersion { get; }

        #endregion Properties


        #region Public Methods

        void Upgrade(IOverridableCorrectionSettings settings, SettingsType type, ImageType imageType);

        #endregion Public Methods
    }
}
