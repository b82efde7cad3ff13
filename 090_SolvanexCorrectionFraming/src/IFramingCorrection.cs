/*
 * Declares the settings contract for a framing correction and the frame styles it can pick from.
 * Each property on the interface carries attributes that give it a key string, a default value
 * and, for some properties, an allowed range. Each frame style carries a code string, a display
 * name and a preview image path.
 */
using System;
using System.ComponentModel;
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Converters;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using PelveNex.LocalizationHelpers;
using Solvanex.Correction.Common;
using Solvanex.Correction.Common.Analytics;

namespace Solvanex.Correction.Framing
{
    public interface IFramingCorrection:IBaseCorrection
    {
        /// <summary>
        /// Active uses `new` to hide the Active member of IBaseCorrection. It has both the AppKit
        /// and the Analytics activation attributes, and false serves as both its default and its
        /// no-correction value.
        /// </summary>
        [AppKitKey("FramingActive")]
        [AppKitDefaultValue(false)]
        [AppKitNoCorrectionValue(false)]
        [AppKitCorrectionActivation]
        [AnalyticsCorrectionActivation]
        new bool Active
        { get; set; }

        /// <summary>
        /// Defaults to White, not Undefined, so new settings start with a real frame. The value
        /// goes through AppKitEnumConverter instead of the localized enum converter declared on
        /// FrameType itself.
        /// </summary>
        [AppKitKey("FrameID")]
        [AppKitDefaultValue(FrameType.White)]
        [TypeConverter(typeof(AppKitEnumConverter))]
        FrameType FrameType
        { get; set; }

        /// <summary>
        /// The validator allows 0 through Int32.MaxValue, so any negative seed falls outside the
        /// declared range. The default is 0.
        /// </summary>
        [AppKitKey("FramingSeed")]
        [AppKitDefaultValue(0)]
        [AppKitValueValidator(0,Int32.MaxValue)]
        int Seed
        { get; set; }

        /// <summary>
        /// The declared range is 0.0 to 2.0, with 0.25 as the default.
        /// </summary>
        [AppKitKey("FramingScaleFactor")]
        [AppKitDefaultValue(0.25f)]
        [AppKitValueValidator(0.0f, 2.0f)]
        float FrameScaleFactor
        { get; set; }


        [AppKitKey("FramingOutside")]
        [AppKitDefaultValue(false)]
        bool FramingOutside
        { get; set; }

        [AppKitKey("FramingApplyToning")]
        [AppKitDefaultValue(false)]
        bool ApplyToning
        { get; set; }
    }

    /// <summary>
    /// The integer values and the AppKitEnum code strings match only up to Slide1 (10 and "10").
    /// After that they drift apart. For example, Slide1BW is 11 but its code is "10BW", and Slide2
    /// is 12 but its code is "11". Code that moves between the two forms must not treat one as the
    /// other.
    /// </summary>
    [Localizable(true)]
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum FrameType
    {
        /// <summary>
        /// Undefined has an empty code and an empty display name, and it points at the generic
        /// no-preview image.
        /// </summary>
        [AppKitEnum("")]
        [LocalizableEnum("")]
        [PreviewImage("Resources\\Framing\\Previews\\no-preview.png")]
        Undefined = 0,

        [AppKitEnum("1")]
        [LocalizableEnum("White")]
        [PreviewImage("Resources\\Framing\\Previews\\preview_frame_01_white.png")]
        White = 1,

        [AppKitEnum("2")]
        [LocalizableEnum("Black")]
        [PreviewImage("Resources\\Framing\\Previews\\preview_frame_02_black.png")]
        Black=2,

        [AppKitEnum("3")]
        [LocalizableEnum("Black on white")]
        [PreviewImage("Resources\\Framing\\Previews\\preview_frame_03_black on white.png")]
        BlackOnWhite=3,

        [AppKitEnum("4")]
        [LocalizableEnum("White on black")]
        [PreviewImage("Resources\\Framing\\Previews\\preview_frame_04_white on black.png")]
        WhiteOnBlack=4,

        [AppKitEnum("5")]
        [LocalizableEnum("White line")]
        [PreviewImage("Resources\\Framing\\Previews\\preview_frame_05_white line.png")]
        WhiteLine=5,

        [AppKitEnum("6")]
        [LocalizableEnum("Black line")]
        [PreviewImage("Resources\\Framing\\Previews\\preview_frame_06_black line.png")]
        BlackLine=6,

        [AppKitEnum("7")]
        [LocalizableEnum("Passe-partout")]
        [PreviewImage("Resources\\Framing\\Previews\\preview_frame_07_passepartout.png")]
        PassePartout=7,

        [AppKitEnum("8")]
        [LocalizableEnum("Darkroom 1")]
        [PreviewImage("Resources\\Framing\\Previews\\preview_frame_08_darkroom 1.png")]
        Darkroom1=8,

        [AppKitEnum("9")]
        [LocalizableEnum("Darkroom 2")]
        [PreviewImage("Resources\\Framing\\Previews\\preview_frame_09_darkroom 2.png")]
        Darkroom2=9,

        [AppKitEnum("10")]
        [LocalizableEnum("Slide 1")]
        [PreviewImage("Resources\\Framing\\Previews\\preview_frame_10_slide 1.png")]
        Slide1=10,

        /// <summary>
        /// Each B&amp;W variant reuses the code of the colour frame before it and adds a "BW"
        /// suffix. It still takes the next integer value.
        /// </summary>
        [AppKitEnum("10BW")]
        [LocalizableEnum("Slide 1 B&W")]
        [PreviewImage("Resources\\Framing\\Previews\\preview_frame_10bw_slide 1 bw.png")]
        Slide1BW=11,

        [AppKitEnum("11")]
        [LocalizableEnum("Slide 2")]
        [PreviewImage("Resources\\Framing\\Previews\\preview_frame_11_slide 2.png")]
        Slide2=12,

        [AppKitEnum("11BW")]
        [LocalizableEnum("Slide 2 B&W")]
        [PreviewImage("Resources\\Framing\\Previews\\preview_frame_11bw_slide 2 bw.png")]
        Slide2BW=13,

        [AppKitEnum("12")]
        [LocalizableEnum("Instant")]
        [PreviewImage("Resources\\Framing\\Previews\\preview_frame_12_instant.png")]
        Instant=14,

        [AppKitEnum("12BW")]
        [LocalizableEnum("Instant B&W")]
        [PreviewImage("Resources\\Framing\\Previews\\preview_frame_12bw_instant bw.png")]
        InstantBW=15,

        [AppKitEnum("13")]
        [LocalizableEnum("Film")]
        [PreviewImage("Resources\\Framing\\Previews\\preview_frame_13_film.png")]
        Film=16,

        [AppKitEnum("14")]
        [LocalizableEnum("Glass")]
        [PreviewImage("Resources\\Framing\\Previews\\preview_frame_14_glass.png")]
        Glass=17,

        [AppKitEnum("14BW")]
        [LocalizableEnum("Glass B&W")]
        [PreviewImage("Resources\\Framing\\Previews\\preview_frame_14bw_glass bw.png")]
        GlassBW=18,

        [AppKitEnum("15")]
        [LocalizableEnum("Old paper 1")]
        [PreviewImage("Resources\\Framing\\Previews\\preview_frame_15_old paper 1.png")]
        OldPaper1=19,

        /// <summary>
        /// OldPaper2 is the last member, with the highest integer value, 20, and the code "16".
        /// </summary>
        [AppKitEnum("16")]
        [LocalizableEnum("Old paper 2")]
        [PreviewImage("Resources\\Framing\\Previews\\preview_frame_16_old paper 2.png")]
        OldPaper2=20

    }
}
