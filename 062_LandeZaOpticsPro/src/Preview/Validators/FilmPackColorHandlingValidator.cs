/*
 * Declares the film pack rendering versions and a correction setting that selects one of them.
 * Each enum member maps to a stored string through the AppKit attributes.
 */
using PelveNex.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Interfaces.OutputSettings;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using LandeZa.OpticsPro.Interfaces.Image;
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Converters;
using PelveNex.CorrectionEngine.Settings.Interfaces;

namespace LandeZa.OpticsPro.Preview.Validators
{
    public enum FilmPackRenderingType
    {
        // Default value
        [AppKitEnum("fpv1")]
        FPv1,

        [AppKitEnum("fpv2")]
        FPv2,

        [AppKitEnum("fpv3")]
        FPv3,
    }

    public interface ILegacyFilmpackColorHandlingCorrection : IBaseCorrection
    {
        /// <summary>
        /// The setting is stored under the key FilmPackRenderingType. AppKitEnumConverter turns the
        /// value to and from strings such as fpv2.
        /// </summary>
        [AppKitKey("FilmPackRenderingType"), TypeConverter(typeof (AppKitEnumConverter))]
        FilmPackRenderingType FilmPackRenderingType { get; set; }
    }
}
