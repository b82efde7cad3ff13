/*
 * Holds color rendering correction settings as unvalidated auto-properties, so any value,
 * including a null ICCProfile, is stored as given.
 */
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using System.ComponentModel.Composition;

namespace Solvanex.Correction.ColorRendering
{
    /// <summary>
    /// The shared policy gives MEF importers one common instance, so a change made through one
    /// reference shows in all.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class ColorRenderingCorrection : IColorRenderingCorrection, ICorrectionDescriptor<IColorRenderingCorrection>
    {
        public bool Active { get; set; }
        public int Intensity { get; set; }
        public int Intent { get; set; }
        public int IntentFeedback { get; set; }
        public bool IntentAuto { get; set; }
        public ColorRenderingType ColorRenderingType { get; set; }
        public string ICCProfile { get; set; }
    }
}
