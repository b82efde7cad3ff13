using System.Xml.Serialization;
using PelveNex.CorrectionEngine.Interfaces;
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using System.ComponentModel.Composition;
using Solvanex.Correction.Common.Interfaces;

namespace Solvanex.Correction.Perspective
{
    /// <summary>
    /// Shared creation means composition hands out one instance, so every importer sees the same
    /// settings object.
    /// </summary>
    [PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.Shared)]
    public class PerspectiveCorrection : IPerspectiveCorrection, ICorrectionDescriptor<IPerspectiveCorrection>
    {
        /// <summary>
        /// Gets or sets a value indicating whether the correction is active.
        /// </summary>
        public bool Active { get; set; }

        /// <summary>
        /// Gets or sets the intensity.
        /// </summary>
        public int Intensity { get; set; }

        /// <summary>
        /// Gets or sets the up/down value.
        /// </summary>
        public int UpDown { get; set; }

        /// <summary>
        /// Gets or sets the left/right value.
        /// </summary>
        public int LeftRight { get; set; }

        /// <summary>
        /// Gets or sets the perspective scale.
        /// </summary>
        public int Scale { get; set; }

        /// <summary>
        /// Gets or sets the aspect ratio.
        /// </summary>
        public int HVRatio { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="PerspectiveMode"/>.
        /// </summary>
        public PerspectiveMode Mode { get; set; }

        /// <summary>
        /// Gets or sets the points to correct.
        /// </summary>
        public MultiPoints Points { get; set; }

        /// <summary>
        /// Gets or sets the value indicating whether to keep the image center.
        /// </summary>
        public bool KeepCenter { get; set; }
        
        /// <summary>
        /// Gets or sets the value indicating whether to keep the original size of the perpective.
        /// </summary>
        public bool PerspectiveKeepOriginalSize { get; set; }
        
        /// <summary>
        /// Gets or sets the max size on output.
        /// </summary>
        public float OutputImageMaxSize { get; set; }
    }
}
