/*
 * Holds the creative vignetting settings as plain get/set properties with no logic: the on/off
 * flag, corner and mid-field attenuation, roundness, transition, and a centre that the preview
 * tool stores as image-relative coordinates clamped to 0–1.
 */
using System.ComponentModel.Composition;
using System.Windows;
using PelveNex.CorrectionEngine.Settings.Interfaces;

namespace Solvanex.Correction.CreativeVignetting
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class CreativeVignettingCorrection : ICreativeVignettingCorrection, ICorrectionDescriptor<ICreativeVignettingCorrection>
    {
        public bool Active { get; set; }

        public float CornerAttenuation { get; set; }

        public float MidFieldAttenuation { get; set; }

        public float Roundness { get; set; }

        public float Transition { get; set; }

        public Point Center { get; set; }
    }
}
