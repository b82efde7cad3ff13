/*
 * Declares three enumerations whose members are each tied to a display label through
 * LocalizableEnum. FilmPackType and FilmPackFilmFormat members also carry a second string through
 * AppKitEnum. That string is an identifier kept apart from the member name, so the shown text, the
 * key and the C# name can each change independently. FilmPackCategory members carry only a label.
 * All three types name LocalizedEnumConverter as their TypeConverter, so text conversion through
 * TypeDescriptor uses that class instead of the default enum converter.
 */
namespace Solvanex.Correction.Grain
{
    using System.ComponentModel;
    using PelveNex.CorrectionEngine.Settings.Attributes;
    using PelveNex.LocalizationHelpers;

    /// <summary>
    /// Member values are implicit, so each one equals its position in the list. AgfaPrecisa100 is
    /// 0, FujiAstia100 is 1, and Original, the sixtieth member, is 59. Inserting or reordering
    /// members shifts every later number, which matters wherever these values are stored or
    /// compared as integers.
    /// </summary>
    [TypeConverter(typeof(LocalizedEnumConverter))]
    [Localizable(true)]
    public enum FilmPackType
    {
        /// <summary>
        /// Every AppKitEnum key in this enum repeats its member name letter for letter. Because the
        /// key is a separate string literal, renaming a member leaves its key as it was, and
        /// editing a key changes the identifier without touching the member.
        /// </summary>
        [LocalizableEnum("Agfa Precisa™ 100 - LandeZa FilmPack"), AppKitEnum("AgfaPrecisa100")]
        AgfaPrecisa100,
        [LocalizableEnum("Fuji Astia™ 100F - LandeZa FilmPack"), AppKitEnum("FujiAstia100")]
        FujiAstia100,
        [LocalizableEnum("Fuji FP™ 100C - LandeZa FilmPack"), AppKitEnum("FujiFP100c")]
        FujiFP100c,
        [LocalizableEnum("Fuji Provia™ 100F - LandeZa FilmPack"), AppKitEnum("FujiProvia100")]
        FujiProvia100,
        [LocalizableEnum("Fuji Provia™ 400F - LandeZa FilmPack"), AppKitEnum("FujiProvia400F")]
        FujiProvia400F,
        [LocalizableEnum("Fuji Provia™ 400X - LandeZa FilmPack"), AppKitEnum("FujiProvia400XRXP")]
        FujiProvia400XRXP,
        [LocalizableEnum("Fuji Sensia™ 100 - LandeZa FilmPack"), AppKitEnum("FujiSensia100")]
        FujiSensia100,
        [LocalizableEnum("Fuji Velvia™ 50 - LandeZa FilmPack"), AppKitEnum("FujiVelvia50")]
        FujiVelvia50,
        [LocalizableEnum("Kodak E-100 GX Ektachrome™ 100 - LandeZa FilmPack"), AppKitEnum("KodakE100GXEktachrome100")]
        KodakE100GXEktachrome100,
        [LocalizableEnum("Kodak Ektachrome™ 100 VS - LandeZa FilmPack"), AppKitEnum("KodakEkta100VS")]
        KodakEkta100VS,
        [LocalizableEnum("Kodak Elite ExtraColor™ 100 - LandeZa FilmPack"), AppKitEnum("KodakEliteExtraColour100")]
        KodakEliteExtraColour100,
        [LocalizableEnum("Kodak Elite Chrome™ 200 - LandeZa FilmPack"), AppKitEnum("KodakElitechrome200")]
        KodakElitechrome200,
        [LocalizableEnum("Kodak Elite Chrome™ 400 - LandeZa FilmPack"), AppKitEnum("KodakElitechrome400")]
        KodakElitechrome400,
        [LocalizableEnum("Kodak Kodachrome™ 25 - LandeZa FilmPack"), AppKitEnum("KodakKodachrome25")]
        KodakKodachrome25,
        [LocalizableEnum("Kodak Kodachrome™ 64 - LandeZa FilmPack"), AppKitEnum("KodakKodachrome64")]
        KodakKodachrome64,
        [LocalizableEnum("Kodak Kodachrome™ 200 - LandeZa FilmPack"), AppKitEnum("KodakKodachrome200")]
        KodakKodachrome200,
        [LocalizableEnum("Lomography X-Pro Slide™ 200 - LandeZa FilmPack"), AppKitEnum("LomoXProSlide200")]
        LomoXProSlide200,
        [LocalizableEnum("Polaroid™ 669 - LandeZa FilmPack"), AppKitEnum("Polaroid669")]
        Polaroid669,
        [LocalizableEnum("Polaroid™ 690 - LandeZa FilmPack"), AppKitEnum("Polaroid690")]
        Polaroid690,
        [LocalizableEnum("Polaroid Polachrome™ - LandeZa FilmPack"), AppKitEnum("PolaroidPolachrome")]
        PolaroidPolachrome,
        /// <summary>
        /// The first twenty labels end with a shared pack suffix. From AgfaUltraColor100 onward the
        /// labels give only the film name.
        /// </summary>
        [LocalizableEnum("Agfa Ultra Color™ 100"), AppKitEnum("AgfaUltraColor100")]
        AgfaUltraColor100,
        [LocalizableEnum("Agfa Vista 200™"), AppKitEnum("AgfaVista200")]
        AgfaVista200,
        [LocalizableEnum("Fuji Superia Reala™ 100"), AppKitEnum("FujiSuperiaReala100")]
        FujiSuperiaReala100,
        [LocalizableEnum("Fuji Superia™ 200"), AppKitEnum("FujiSuperia200")]
        FujiSuperia200,
        [LocalizableEnum("Fuji Superia X-Tra™ 800"), AppKitEnum("FujiSuperiaXtra800")]
        FujiSuperiaXtra800,
        [LocalizableEnum("Fuji Superia HG™ 1600"), AppKitEnum("FujiSuperiaHG1600")]
        FujiSuperiaHG1600,
        [LocalizableEnum("Kodak Elite Color™ 200"), AppKitEnum("KodakEliteColor200")]
        KodakEliteColor200,
        [LocalizableEnum("Kodak Elite Color™ 400"), AppKitEnum("KodakEliteColor400")]
        KodakEliteColor400,
        [LocalizableEnum("Kodak Portra™ 160 NC"), AppKitEnum("KodakPortra160NC")]
        KodakPortra160NC,
        [LocalizableEnum("Kodak Portra™ 160 VC"), AppKitEnum("KodakPortra160VC")]
        KodakPortra160VC,
        [LocalizableEnum("Lomography Redscale™ 100"), AppKitEnum("LomoRedScale100")]
        LomoRedScale100,
        /// <summary>
        /// An unassigned FilmPackType field holds 0, which is AgfaPrecisa100, not Original. Code
        /// that needs Original as its starting choice must set it explicitly.
        /// </summary>
        [LocalizableEnum("Agfa APX™ 25"), AppKitEnum("AgfaAPX25")]
        AgfaAPX25,
        [LocalizableEnum("Agfa APX™ 100"), AppKitEnum("AgfaAPX100")]
        AgfaAPX100,
        [LocalizableEnum("Fuji Neopan™ Acros 100"), AppKitEnum("FujiNeopanAcros100")]
        FujiNeopanAcros100,
        [LocalizableEnum("Fuji Neopan™ 1600"), AppKitEnum("FujiNeopan1600")]
        FujiNeopan1600,
        [LocalizableEnum("Ilford Delta™ 100"), AppKitEnum("IlfordDelta100")]
        IlfordDelta100,
        [LocalizableEnum("Ilford Delta™ 400"), AppKitEnum("IllfordDelta400")]
        IllfordDelta400,
        [LocalizableEnum("Ilford Delta™ 3200"), AppKitEnum("IlfordDelta3200")]
        IlfordDelta3200,
        [LocalizableEnum("Ilford FP4 Plus™ 125"), AppKitEnum("IlfordFP4Plus125")]
        IlfordFP4Plus125,
        [LocalizableEnum("Ilford HP5 Plus™ 400"), AppKitEnum("IllfordHP5Plus400")]
        IllfordHP5Plus400,
        [LocalizableEnum("Ilford HPS™ 800"), AppKitEnum("IllfordHPS800")]
        IllfordHPS800,
        [LocalizableEnum("Ilford Pan F Plus™ 50"), AppKitEnum("IllfordPanFPlus50")]
        IllfordPanFPlus50,
        [LocalizableEnum("Ilford XP2™"), AppKitEnum("IllfordXP2")]
        IllfordXP2,
        [LocalizableEnum("Kodak BW™ 400 CN"), AppKitEnum("KodakBW400CN")]
        KodakBW400CN,
        [LocalizableEnum("Kodak HIE™ (High Speed Infrared)"), AppKitEnum("KodakHIE")]
        KodakHIE,
        [LocalizableEnum("Kodak HIE™ filtered (High Speed Infrared)"), AppKitEnum("KodakHIEFiltre")]
        KodakHIEFiltre,
        [LocalizableEnum("Kodak T-Max™ 100"), AppKitEnum("KodakTmax100")]
        KodakTmax100,
        [LocalizableEnum("Kodak T-Max™ 400"), AppKitEnum("KodakTmax400")]
        KodakTmax400,
        [LocalizableEnum("Kodak T-Max™ 3200"), AppKitEnum("KodakTMax3200")]
        KodakTMax3200,
        [LocalizableEnum("Kodak Tri-X™ 400"), AppKitEnum("KodakTriX400")]
        KodakTriX400,
        [LocalizableEnum("Polaroid™ 664"), AppKitEnum("Polaroid664")]
        Polaroid664,
        [LocalizableEnum("Polaroid™ 667"), AppKitEnum("Polaroid667")]
        Polaroid667,
        [LocalizableEnum("Polaroid™ 672"), AppKitEnum("Polaroid672")]
        Polaroid672,
        [LocalizableEnum("Rollei IR™ 400"), AppKitEnum("RolleiIR400")]
        RolleiIR400,
        [LocalizableEnum("Rollei Retro™ 80s"), AppKitEnum("RolleiRetro80S")]
        RolleiRetro80S,
        [LocalizableEnum("Rollei Ortho™ 25"), AppKitEnum("RolleiOrtho25")]
        RolleiOrtho25,
        [LocalizableEnum("Rollei Retro™ 100 Tonal"), AppKitEnum("Rollei100Tonal")]
        Rollei100Tonal,
        /// <summary>
        /// These two are the only FilmPackType labels that begin with "Cross processed". That
        /// wording matches the label of the CrossProcess member in FilmPackCategory.
        /// </summary>
        [LocalizableEnum("Cross processed - Kodak Elite 100"), AppKitEnum("KodakElite100C41")]
        KodakElite100C41,
        [LocalizableEnum("Cross processed - Fuji Superia 200"), AppKitEnum("FujiSuperia200E6")]
        FujiSuperia200E6,
        /// <summary>
        /// Original comes last and, unlike every other member, its label names no film. It still
        /// has an AppKitEnum key like the rest.
        /// </summary>
        [LocalizableEnum(""), AppKitEnum("Original")]
        Original
    }

    /// <summary>
    /// The four members keep implicit values 0 to 3. Unlike FilmPackType, the keys here do not
    /// repeat the member names: Auto24x36 yields "24x36", AutoMedium yields "Medium" and AutoLarge
    /// yields "Large". Code that matches on keys must use these strings.
    /// </summary>
    [TypeConverter(typeof(LocalizedEnumConverter))]
    [Localizable(true)]
    public enum FilmPackFilmFormat
    {
        /// <summary>
        /// The first three labels begin with "Auto" and Manual is the only one without that prefix.
        /// An unassigned field of this type holds 0, which is Auto24x36.
        /// </summary>
        [LocalizableEnum("Auto - 24x36"), AppKitEnum("24x36")]
        Auto24x36,
        [LocalizableEnum("Auto - Medium format"), AppKitEnum("Medium")]
        AutoMedium,
        [LocalizableEnum("Auto - Large format"), AppKitEnum("Large")]
        AutoLarge,
        /// <summary>
        /// C# allows the trailing comma after the last member and does not add a member for it, so
        /// Manual stays at 3.
        /// </summary>
        [LocalizableEnum("Manual"), AppKitEnum("Manual")]
        Manual,
    }

    /// <summary>
    /// None of these members has an AppKitEnum key, so only their labels and implicit values, 0 for
    /// Current through 4 for CrossProcess, distinguish them.
    /// </summary>
    [TypeConverter(typeof(LocalizedEnumConverter))]
    [Localizable(true)]
    public enum FilmPackCategory
    {
        /// <summary>
        /// Current is 0, so it is what a FilmPackCategory field holds before anything assigns it.
        /// </summary>
        [LocalizableEnum("Current color rendering")]
        Current,
        [LocalizableEnum("Color positive film")]
        ColorPositive,
        [LocalizableEnum("Color negative film")]
        ColorNegative,
        [LocalizableEnum("Black & white film")]
        BlacknWhite,
        [LocalizableEnum("Cross processed film")]
        CrossProcess
    }
}
