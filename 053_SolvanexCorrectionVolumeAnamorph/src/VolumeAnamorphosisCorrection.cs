using System.ComponentModel.Composition;
using PelveNex.CorrectionEngine.Settings.Interfaces;

namespace Solvanex.Correction.VolumeAnamorphosis
{
    /// <summary>
    /// The volume anamorphosis correction as the settings service knows it (its keys, defaults and
    /// ranges are those of IVolumeAnamorphosisCorrection).
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class VolumeAnamorphosisCorrection : IVolumeAnamorphosisCorrection, ICorrectionDescriptor<IVolumeAnamorphosisCorrection>
    {
        public bool Active { get; set; }

        public VolumeAnamorphosisType Type { get; set; }

        public float RadialIntensity { get; set; }

        public float HorizontalIntensity { get; set; }

        public float VerticalIntensity { get; set; }
    }
}
