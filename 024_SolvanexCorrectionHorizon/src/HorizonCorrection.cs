using System.ComponentModel.Composition;

using PelveNex.CorrectionEngine.Settings.Interfaces;

using PelveNex.Extensibility.Attributes;

namespace Solvanex.Correction.Horizon
{
    /// <summary>
    /// A single shared instance carries the horizon state: whether the correction is on, and its
    /// tilt value.
    /// </summary>
    [Correction(CorrectionType.eHorizon)]
    [Export(typeof(IHorizonCorrection))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    [ExportModule(typeof(IHorizonCorrection))]
    public class HorizonCorrection : IHorizonCorrection
    {
        public bool Active { get; set; }

        /// <summary>
        /// Tilt value. The view model reads its allowed range from the controller's validator, not
        /// from this class.
        /// </summary>
        public float Horizon { get; set; }
    }
}
