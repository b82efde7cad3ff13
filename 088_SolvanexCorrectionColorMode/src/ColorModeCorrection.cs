/*
 * Settings bag for the color-mode correction: seven plain auto-properties (the on/off flag,
 * contrast, saturation, and style and filter with their intensities) with no defaults, ranges or
 * checks of their own. MEF shares one instance per container.
 */
using System.ComponentModel.Composition;

namespace Solvanex.Correction.ColorMode
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class ColorModeCorrection : IColorModeCorrection, PelveNex.CorrectionEngine.Settings.Interfaces.ICorrectionDescriptor<IColorModeCorrection>
    {
        #region Implementation of IBaseCorrection

        public bool Active { get; set; }

        #endregion

        #region Cor contrast

        public float Contrast { get; set; }

        #endregion

        #region Cor  Saturation

        public float Saturation { get; set; }

        #endregion

        #region Cor Style

        /// <summary>
        /// Holds the base style enum; the view model converts it to a localized form only for
        /// display.
        /// </summary>
        public ColorModeStyle Style { get; set; }

        #endregion

        #region Cor Style Intensity

        public float StyleIntensity { get; set; }

        #endregion

        #region Cor Filter

        public ColorModeFilter Filter { get; set; }

        #endregion

        #region Cor Filter Intensity

        public float FilterIntensity { get; set; }

        #endregion
    }
}
