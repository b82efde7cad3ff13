/*
 * Shared module that upgrades settings given a previous and a current System.Version.
 */
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using System;

namespace LandeZa.OpticsPro.Interfaces
{
    [ExportModuleType]
    public interface ISettingsUpgrader : ISharedModule
    {
        void UpgradeSettings(Version previousVersion, Version currentVersion);
    }
}
