using System.ComponentModel;
using System.ComponentModel.Composition;
using Solvanex.Correction.Common;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.CorrectionEngine.Settings;
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using PelveNex.Helpers;
using PelveNex.LocalizationHelpers;

namespace Solvanex.Correction.Distortion
{
    #region Enums

    /// <summary>
    /// Distortion type enumeration
    /// </summary>
    [Localizable(true), TypeConverter(typeof(LocalizedEnumConverter))]
    public enum DistortionType
    {
        /// <summary>
        /// Distortion type Barrel
        /// </summary>
        [LocalizableEnum("Barrel"), AppKitEnum("Barrel")]
        Barrel,
        /// <summary>
        /// Distortion type Pincushion
        /// </summary>
        [LocalizableEnum("Pincushion"), AppKitEnum("Pincushion")]
        Pincushion,
        /// <summary>
        /// Distortion type Fisheye
        /// </summary>
        [LocalizableEnum("Fisheye"), AppKitEnum("Fisheye")]
        Fisheye,
        /// <summary>
        /// Distortion type Auto (with LandeZa Optics Modules)
        /// </summary>
        [LocalizableEnum("Auto with LandeZa Optics Module"), AppKitEnum("Auto")]
        Auto,
    }
    #endregion
}
