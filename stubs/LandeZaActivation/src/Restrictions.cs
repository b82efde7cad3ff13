// Stand-in for the restrictions of the LandeZaActivation licensing library (outside the tree):
// what the licence allows (camera bodies, color filters and modes, color and grain renderings,
// presets). This stand-in allows nothing and knows no catalogue: every check refuses and every
// list is empty. Only a test assembly named in Properties/AssemblyInfo.cs can open the checks
// (TestGrant); nothing in the program can.
using System.Collections.Generic;
using PelveNex.CorrectionEngine.Interfaces.Image;
using PelveNex.CorrectionEngine.Interfaces.Metadata;

namespace LandeZaActivation
{
    public interface ICameraBodyRestriction
    {
        bool IsBodyAllowed(IExif exif, FileFormat fileFormat);

        bool IsBodyCalibrated(IExif exif, FileFormat fileFormat);
    }

    public interface IColorFilterRestriction
    {
        IEnumerable<string> AllowedFilters { get; }

        IEnumerable<string> AllFilters { get; }

        bool IsFilterAllowed(string filterName);
    }

    public interface IColorModeStyleRestriction
    {
        IEnumerable<string> AllowedColorModes { get; }

        IEnumerable<string> AllColorModes { get; }

        bool IsColorModeAllowed(string colorModeName);
    }

    public interface IColorRenderingRestriction
    {
        IEnumerable<string> AllBlackAndWhiteFilmColorRenderings { get; }

        IEnumerable<string> AllCrossProcessedFilmColorRenderings { get; }

        IEnumerable<string> AllNegativeFilmColorRenderings { get; }

        IEnumerable<string> AllPositiveFilmColorRenderings { get; }

        IEnumerable<string> AllCameraBodyColorRenderings { get; }

        IEnumerable<string> AllICCProfileColorRenderings { get; }

        IEnumerable<string> AllOriginalColorRenderings { get; }

        IEnumerable<string> AllowedRgbColorRenderings { get; }

        IEnumerable<string> AllowedRawColorRenderings { get; }

        IEnumerable<string> AllColorRenderings { get; }

        bool IsColorRenderingAllowed(string filterName);

        bool IsRawColorRendering(string filterName);

        bool IsRGBColorRendering(string filterName);
    }

    public interface IGrainRenderingRestriction
    {
        bool IsGrainRenderingAllowed(string filterName);

        IEnumerable<string> AllBlackAndWhiteFilmRenderings { get; }

        IEnumerable<string> AllCrossProcessedFilmRenderings { get; }

        IEnumerable<string> AllNegativeFilmRenderings { get; }

        IEnumerable<string> AllPositiveFilmRenderings { get; }

        IEnumerable<string> AllowedGrainRenderings { get; }

        IEnumerable<string> AllGrainRenderings { get; }
    }

    public interface IPresetRestriction
    {
        bool IsPresetAllowed(string productName, string productEdition);
    }

    /// <summary>
    /// Test-only: when a test sets it, the restriction checks answer yes. Internal, so only the
    /// test assemblies named in InternalsVisibleTo reach it.
    /// </summary>
    internal static class TestGrant
    {
        internal static bool Allowed;
    }

    public sealed class CameraBodyRestriction : ICameraBodyRestriction
    {
        private static readonly CameraBodyRestriction instance = new CameraBodyRestriction();

        public static CameraBodyRestriction Instance { get { return instance; } }

        public bool IsBodyAllowed(IExif exif, FileFormat fileFormat) { return TestGrant.Allowed; }

        public bool IsBodyCalibrated(IExif exif, FileFormat fileFormat) { return TestGrant.Allowed; }
    }

    public sealed class ColorFilterRestriction : IColorFilterRestriction
    {
        private static readonly ColorFilterRestriction instance = new ColorFilterRestriction();

        public static ColorFilterRestriction Instance { get { return instance; } }

        public IEnumerable<string> AllowedFilters { get { return new string[0]; } }

        public IEnumerable<string> AllFilters { get { return new string[0]; } }

        public bool IsFilterAllowed(string filterName) { return TestGrant.Allowed; }
    }

    public sealed class ColorModeStyleRestriction : IColorModeStyleRestriction
    {
        private static readonly ColorModeStyleRestriction instance = new ColorModeStyleRestriction();

        public static ColorModeStyleRestriction Instance { get { return instance; } }

        public IEnumerable<string> AllowedColorModes { get { return new string[0]; } }

        public IEnumerable<string> AllColorModes { get { return new string[0]; } }

        public bool IsColorModeAllowed(string colorModeName) { return TestGrant.Allowed; }
    }

    public sealed class ColorRenderingRestriction : IColorRenderingRestriction
    {
        private static readonly ColorRenderingRestriction instance = new ColorRenderingRestriction();

        public static ColorRenderingRestriction Instance { get { return instance; } }

        public IEnumerable<string> AllBlackAndWhiteFilmColorRenderings { get { return new string[0]; } }

        public IEnumerable<string> AllCrossProcessedFilmColorRenderings { get { return new string[0]; } }

        public IEnumerable<string> AllNegativeFilmColorRenderings { get { return new string[0]; } }

        public IEnumerable<string> AllPositiveFilmColorRenderings { get { return new string[0]; } }

        public IEnumerable<string> AllCameraBodyColorRenderings { get { return new string[0]; } }

        public IEnumerable<string> AllICCProfileColorRenderings { get { return new string[0]; } }

        public IEnumerable<string> AllOriginalColorRenderings { get { return new string[0]; } }

        public IEnumerable<string> AllowedRgbColorRenderings { get { return new string[0]; } }

        public IEnumerable<string> AllowedRawColorRenderings { get { return new string[0]; } }

        public IEnumerable<string> AllColorRenderings { get { return new string[0]; } }

        public bool IsColorRenderingAllowed(string filterName) { return TestGrant.Allowed; }

        /// <summary>The stand-in knows no rendering, so none is a RAW one.</summary>
        public bool IsRawColorRendering(string filterName) { return false; }

        /// <summary>The stand-in knows no rendering, so none is an RGB one.</summary>
        public bool IsRGBColorRendering(string filterName) { return false; }
    }

    public sealed class GrainRenderingRestriction : IGrainRenderingRestriction
    {
        private static readonly GrainRenderingRestriction instance = new GrainRenderingRestriction();

        public static GrainRenderingRestriction Instance { get { return instance; } }

        public bool IsGrainRenderingAllowed(string filterName) { return TestGrant.Allowed; }

        public IEnumerable<string> AllBlackAndWhiteFilmRenderings { get { return new string[0]; } }

        public IEnumerable<string> AllCrossProcessedFilmRenderings { get { return new string[0]; } }

        public IEnumerable<string> AllNegativeFilmRenderings { get { return new string[0]; } }

        public IEnumerable<string> AllPositiveFilmRenderings { get { return new string[0]; } }

        public IEnumerable<string> AllowedGrainRenderings { get { return new string[0]; } }

        public IEnumerable<string> AllGrainRenderings { get { return new string[0]; } }
    }

    public sealed class PresetRestriction : IPresetRestriction
    {
        private static readonly PresetRestriction instance = new PresetRestriction();

        public static PresetRestriction Instance { get { return instance; } }

        public bool IsPresetAllowed(string productName, string productEdition) { return TestGrant.Allowed; }
    }
}
