/*
 * Holds the two settings of a correction marked as geometry: an on/off flag and a float horizon
 * value. It is exported through MEF as one shared instance under IHorizonCorrection.
 */
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces;

using PelveNex.CorrectionEngine.Settings.Interfaces;

using PelveNex.Extensibility.Attributes;

namespace Solvanex.Correction.Horizon
{
    [Correction(CorrectionType.Geometry)]
    [Export(typeof(IHorizonCorrection))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    [ExportModuleType(typeof(IHorizonCorrection))]
    public class HorizonCorrection : IHorizonCorrection, ICorrectionDescriptor<IHorizonCorrection>
    {
        public bool Active { get; set; }

        public float Horizon { get; set; }
    }
}
