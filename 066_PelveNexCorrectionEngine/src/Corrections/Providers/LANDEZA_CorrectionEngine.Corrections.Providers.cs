/*
 * Declares the exportable correction-provider module contract and one exported provider, published
 * by name under that contract.
 */
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using System.ComponentModel.Composition;

namespace PelveNex.CorrectionEngine.Corrections.Providers {
    [ExportModuleType]
    public interface ICorrectionProvider : PelveNex.Extensibility.IModule {
        void RegisterCorrection();
    }

    [ExportModuleType("LightingExecuteProvider", typeof(ICorrectionProvider))]
    public sealed class LightingExecuteProvider : pe {
        // Fields
        private ICorrectionProvider lightingEstimationProvider;
    }
}
