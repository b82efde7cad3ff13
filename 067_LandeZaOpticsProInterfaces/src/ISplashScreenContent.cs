/*
 * Module describing a splash screen entry by name, description, order and visibility, raising
 * Changed as a plain Action.
 */
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using System;

namespace LandeZa.OpticsPro.Interfaces
{
    [ExportModuleType]
    public interface ISplashScreenContent : IModule
    {
        event Action Changed;

        string DisplayName { get; }
        int Order { get; }
        bool Visible { get; }
        string Description { get; }
    }
}
