/*
 * Plain settings bag implementing IVignettingCorrection and ICorrectionDescriptor for that
 * interface, exported as a shared MEF part; it holds no logic.
 */
using LandeZa.OpticsPro.Interfaces;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using System.ComponentModel.Composition;

namespace Solvanex.Correction.Vignetting
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class VignettingCorrection : IVignettingCorrection, ICorrectionDescriptor<IVignettingCorrection>
    {
        public bool Active { get; set; }

        public VignettingType VignettingType { get; set; }

        /// <summary>
        /// When true, the validator chooses the type from whether the source has CAF installed.
        /// </summary>
        public bool VignettingTypeAuto { get; set; }

        public float VignettingIntensity { get; set; }

        public bool VignettingIntensityAuto { get; set; }

        public float VignettingClipping { get; set; }

        public bool VignettingClippingAuto { get; set; }

        public float VignettingMidFieldIntensity { get; set; }
    }
}
