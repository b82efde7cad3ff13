/*
 * Service exposing the splash screen's native window handle as an IntPtr and a settable Enabled
 * switch.
 */
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using System;

namespace LandeZa.OpticsPro.Interfaces
{
    [ExportModuleType]
    public interface ISplashScreenService : IService
    {
        IntPtr SplashScreenWindowHandle { get; }
        bool Enabled { get; set; }
    }
}
