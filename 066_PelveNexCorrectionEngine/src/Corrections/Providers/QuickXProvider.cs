/*
 * Registers under the name QuickXProvider as an ICorrectionProvider. It reuses ClearProvider but
 * replaces correction registration with a single native QALPProvider registration call, sealed
 * against further overrides.
 */
using PelveNex.Extensibility.Attributes;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Services;

namespace PelveNex.CorrectionEngine.Corrections.Providers
{
    [ExportModuleType("QuickXProvider", typeof(ICorrectionProvider))]
    public sealed class QuickXProvider : ClearProvider
    {
        public sealed override void RegisterCorrection()
        {
            Module.QALPProvider_registerCorrection();
        }
    }
}
