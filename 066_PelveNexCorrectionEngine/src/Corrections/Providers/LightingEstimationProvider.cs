/*
 * Registers under the name LightingEstimationProvider as an ICorrectionProvider and extends Base
 * with a native lighting-estimation correction pointer plus a NewColorControlEnabled flag.
 */
using PelveNex.Extensibility.Attributes;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Services;

namespace PelveNex.CorrectionEngine.Corrections.Providers
{
    [ExportModuleType("LightingEstimationProvider", typeof(ICorrectionProvider))]
    public sealed class LightingEstimationProvider : Base
    {
        /// <summary>
        /// The flag starts false and is stored and returned unchanged by the property below.
        /// </summary>
        private bool m_newColorControlEnabled;
        private unsafe LandeZa.AppKit.Corrections.LightingEstimationCorrection* lightingEstimationCorrection;

        public bool NewColorControlEnabled
        {
            set
            {
                m_newColorControlEnabled = value;
            }
            get
            {
                return m_newColorControlEnabled;
            }
        }

    }
}
