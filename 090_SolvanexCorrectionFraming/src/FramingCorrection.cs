namespace Solvanex.Correction.Framing
{
    using System.ComponentModel.Composition;
    using PostSharp.Extensibility;

    using PelveNex.CorrectionEngine.Settings.Interfaces;
    using PelveNex.Extensibility;
    using PelveNex.Interfaces;

    /// <description>
    /// Correction d'encadrement.
    /// </description>
    [HasInheritedAttribute]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class FramingCorrection : IFramingCorrection, ICorrectionDescriptor<IFramingCorrection>
    {
        #region Properties / IFramingCorrection Membres

        /// <summary>
        /// Gets or sets a value indicating whether active.
        /// </summary>
        public bool Active { get; set; }

        /// <summary>
        /// Gets or sets FrameType.
        /// </summary>
        public FrameType FrameType { get; set; }

        /// <summary>
        /// Gets or sets Seed.
        /// </summary>
        public int Seed { get; set; }

        /// <summary>
        /// Gets or sets FrameScaleFactor.
        /// </summary>
        public float FrameScaleFactor { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether FramingOutside.
        /// </summary>
        public bool FramingOutside { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether ApplyToning.
        /// </summary>
        public bool ApplyToning { get; set; }

        #endregion
    }
}
