/*
 * Enumerates the 78 grain presets that the grain settings can select, and tags each member with a
 * localizable display text and a key string. The enum type is bound to LocalizedEnumConverter
 * through its TypeConverter attribute. The GrainType property in the grain settings interface
 * instead names AppKitEnumConverter and defaults to Original. No member has an explicit value, so
 * the compiler numbers them 0 to 77 in declaration order: AgfaPrecisa100 is 0 and Original is 77.
 */
using System.ComponentModel;

using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.LocalizationHelpers;

namespace Solvanex.Correction.Grain
{
  /// <summary>
  /// Localizable(true) marks the type for localization tooling. The TypeConverter attribute makes
  /// TypeDescriptor.GetConverter(typeof(GrainType)) return a LocalizedEnumConverter instead of the
  /// default enum converter.
  /// </summary>
  [Localizable(true)]
  [TypeConverter(typeof(LocalizedEnumConverter))]
  public enum GrainType
  {
    /// <summary>
    /// Each member carries two independent strings: the LocalizableEnum text shown to users and the
    /// AppKitEnum key. In this list every key equals its member name, and because member names are
    /// unique, so are the keys. Editing a key while leaving the member name unchanged breaks that
    /// match, so keys should be treated as fixed identifiers rather than labels.
    /// </summary>
    [LocalizableEnum("Agfa Precisa™ 100 - LandeZa FilmPack")]
    [AppKitEnum("AgfaPrecisa100")]
    AgfaPrecisa100,

    [LocalizableEnum("Fuji Astia™ 100F - LandeZa FilmPack")]
    [AppKitEnum("FujiAstia100")]
    FujiAstia100,

    [LocalizableEnum("Fuji FP™ 100C - LandeZa FilmPack")]
    [AppKitEnum("FujiFP100c")]
    FujiFP100c,

    [LocalizableEnum("Fuji Instax™ - LandeZa FilmPack")]
    [AppKitEnum("FujiInstax210")]
    FujiInstax210,

    [LocalizableEnum("Fuji Provia™ 100F - LandeZa FilmPack")]
    [AppKitEnum("FujiProvia100")]
    FujiProvia100,

    [LocalizableEnum("Fuji Provia™ 400F - LandeZa FilmPack")]
    [AppKitEnum("FujiProvia400F")]
    FujiProvia400F,

    /// <summary>
    /// The display text and the key need not agree: this member's display text ends in 400X, while
    /// its key ends in 400XRXP.
    /// </summary>
    [LocalizableEnum("Fuji Provia™ 400X - LandeZa FilmPack")]
    [AppKitEnum("FujiProvia400XRXP")]
    FujiProvia400XRXP,

    [LocalizableEnum("Fuji Sensia™ 100 - LandeZa FilmPack")]
    [AppKitEnum("FujiSensia100")]
    FujiSensia100,

    [LocalizableEnum("Fuji Velvia™ 50 - LandeZa FilmPack")]
    [AppKitEnum("FujiVelvia50")]
    FujiVelvia50,

    [LocalizableEnum("Kodak E-100 GX Ektachrome™ 100 - LandeZa FilmPack")]
    [AppKitEnum("KodakE100GXEktachrome100")]
    KodakE100GXEktachrome100,

    [LocalizableEnum("Kodak Ektachrome™ 100 VS - LandeZa FilmPack")]
    [AppKitEnum("KodakEkta100VS")]
    KodakEkta100VS,

    [LocalizableEnum("Kodak Elite ExtraColor™ 100 - LandeZa FilmPack")]
    [AppKitEnum("KodakEliteExtraColour100")]
    KodakEliteExtraColour100,

    [LocalizableEnum("Kodak Elite Chrome™ 200 - LandeZa FilmPack")]
    [AppKitEnum("KodakElitechrome200")]
    KodakElitechrome200,

    [LocalizableEnum("Kodak Elite Chrome™ 400 - LandeZa FilmPack")]
    [AppKitEnum("KodakElitechrome400")]
    KodakElitechrome400,

    [LocalizableEnum("Kodak Kodachrome™ 25 - LandeZa FilmPack")]
    [AppKitEnum("KodakKodachrome25")]
    KodakKodachrome25,

    [LocalizableEnum("Kodak Kodachrome™ 64 - LandeZa FilmPack")]
    [AppKitEnum("KodakKodachrome64")]
    KodakKodachrome64,

    [LocalizableEnum("Kodak Kodachrome™ 200 - LandeZa FilmPack")]
    [AppKitEnum("KodakKodachrome200")]
    KodakKodachrome200,

    [LocalizableEnum("Lomography X-Pro Slide™ 200 - LandeZa FilmPack")]
    [AppKitEnum("LomoXProSlide200")]
    LomoXProSlide200,

    [LocalizableEnum("Polaroid™ 669 - LandeZa FilmPack")]
    [AppKitEnum("Polaroid669")]
    Polaroid669,

    [LocalizableEnum("Polaroid™ 690 - LandeZa FilmPack")]
    [AppKitEnum("Polaroid690")]
    Polaroid690,

    [LocalizableEnum("Polaroid Polachrome™ - LandeZa FilmPack")]
    [AppKitEnum("PolaroidPolachrome")]
    PolaroidPolachrome,

    /// <summary>
    /// From here on the display texts drop the suffix shared by the twenty-one entries above.
    /// Position in the list, not the text, sets each member's number, so AdoxColorImplosion is 21.
    /// </summary>
    [LocalizableEnum("Adox Color Implosion™")]
    [AppKitEnum("AdoxColorImplosion")]
    AdoxColorImplosion,

    [LocalizableEnum("Agfa Ultra Color™ 100")]
    [AppKitEnum("AgfaUltraColor100")]
    AgfaUltraColor100,

    [LocalizableEnum("Agfa Vista 200™")]
    [AppKitEnum("AgfaVista200")]
    AgfaVista200,

    [LocalizableEnum("Fuji Pro™ 400H")]
    [AppKitEnum("FujiPro400H")]
    FujiPro400H,

    [LocalizableEnum("Fuji Superia Reala™ 100")]
    [AppKitEnum("FujiSuperiaReala100")]
    FujiSuperiaReala100,

    [LocalizableEnum("Fuji Superia™ 200")]
    [AppKitEnum("FujiSuperia200")]
    FujiSuperia200,

    [LocalizableEnum("Fuji Superia X-Tra™ 400")]
    [AppKitEnum("FujiSuperiaXtra400")]
    FujiSuperiaXtra400,

    [LocalizableEnum("Fuji Superia X-Tra™ 800")]
    [AppKitEnum("FujiSuperiaXtra800")]
    FujiSuperiaXtra800,

    [LocalizableEnum("Fuji Superia HG™ 1600")]
    [AppKitEnum("FujiSuperiaHG1600")]
    FujiSuperiaHG1600,

    [LocalizableEnum("Kodak Ektar™ 100")]
    [AppKitEnum("KodakEktar100")]
    KodakEktar100,

    [LocalizableEnum("Kodak Elite Color™ 200")]
    [AppKitEnum("KodakEliteColor200")]
    KodakEliteColor200,

    [LocalizableEnum("Kodak Elite Color™ 400")]
    [AppKitEnum("KodakEliteColor400")]
    KodakEliteColor400,

    [LocalizableEnum("Kodak Portra™ 160 NC")]
    [AppKitEnum("KodakPortra160NC")]
    KodakPortra160NC,

    [LocalizableEnum("Kodak Portra™ 160 VC")]
    [AppKitEnum("KodakPortra160VC")]
    KodakPortra160VC,

    [LocalizableEnum("Kodak Portra™ 400")]
    [AppKitEnum("KodakPortra400")]
    KodakPortra400,

    [LocalizableEnum("Lomography Redscale™ 100")]
    [AppKitEnum("LomoRedScale100")]
    LomoRedScale100,

    /// <summary>
    /// AdoxCHS100II is member 37. Inserting a new preset anywhere above it shifts its integer
    /// value, and every later one, up by one, while the key strings stay the same.
    /// </summary>
    [LocalizableEnum("Adox CHS™ 100 II")]
    [AppKitEnum("AdoxCHS100II")]
    AdoxCHS100II,

    [LocalizableEnum("Adox CMS™ 20")]
    [AppKitEnum("AdoxCMS20")]
    AdoxCMS20,

    [LocalizableEnum("Adox Silvermax™ 21")]
    [AppKitEnum("AdoxSilvermax21")]
    AdoxSilvermax21,

    [LocalizableEnum("Agfa APX™ 25")]
    [AppKitEnum("AgfaAPX25")]
    AgfaAPX25,

    [LocalizableEnum("Agfa APX™ 100")]
    [AppKitEnum("AgfaAPX100")]
    AgfaAPX100,

    [LocalizableEnum("Agfa Scala™ 200x")]
    [AppKitEnum("AgfaScala200x")]
    AgfaScala200x,

    [LocalizableEnum("Bergger BRF™ 400 Plus")]
    [AppKitEnum("BerggerBRF400Plus")]
    BerggerBRF400Plus,

    /// <summary>
    /// The wording can differ as well as the format: FomaPan100 is shown with the word Classic,
    /// which its key lacks.
    /// </summary>
    [LocalizableEnum("Foma Fomapan™ 100 Classic")]
    [AppKitEnum("FomaPan100")]
    FomaPan100,

    [LocalizableEnum("Foma Fomapan™ 100R")]
    [AppKitEnum("FomaPan100R")]
    FomaPan100R,

    [LocalizableEnum("Foma Fomapan™ 200 Creative")]
    [AppKitEnum("FomaPan200Creative")]
    FomaPan200Creative,

    [LocalizableEnum("Foma Fomapan™ 400 Action")]
    [AppKitEnum("FomaPan400")]
    FomaPan400,

    [LocalizableEnum("Fuji Neopan™ Acros 100")]
    [AppKitEnum("FujiNeopanAcros100")]
    FujiNeopanAcros100,

    [LocalizableEnum("Fuji Neopan™ 400")]
    [AppKitEnum("FujiNeopan400")]
    FujiNeopan400,

    [LocalizableEnum("Fuji Neopan™ 1600")]
    [AppKitEnum("FujiNeopan1600")]
    FujiNeopan1600,

    [LocalizableEnum("Ilford Delta™ 100")]
    [AppKitEnum("IlfordDelta100")]
    IlfordDelta100,

    [LocalizableEnum("Ilford Delta™ 400")]
    [AppKitEnum("IllfordDelta400")]
    IllfordDelta400,

    [LocalizableEnum("Ilford Delta™ 3200")]
    [AppKitEnum("IlfordDelta3200")]
    IlfordDelta3200,

    [LocalizableEnum("Ilford FP4 Plus™ 125")]
    [AppKitEnum("IlfordFP4Plus125")]
    IlfordFP4Plus125,

    [LocalizableEnum("Ilford HP5 Plus™ 400")]
    [AppKitEnum("IllfordHP5Plus400")]
    IllfordHP5Plus400,

    [LocalizableEnum("Ilford HPS™ 800")]
    [AppKitEnum("IllfordHPS800")]
    IllfordHPS800,

    [LocalizableEnum("Ilford Pan™ 100")]
    [AppKitEnum("IlfordPan100")]
    IlfordPan100,

    [LocalizableEnum("Ilford Pan™ 400")]
    [AppKitEnum("IlfordPan400")]
    IlfordPan400,

    [LocalizableEnum("Ilford Pan F Plus™ 50")]
    [AppKitEnum("IllfordPanFPlus50")]
    IllfordPanFPlus50,

    [LocalizableEnum("Ilford XP2™")]
    [AppKitEnum("IllfordXP2")]
    IllfordXP2,

    [LocalizableEnum("Kodak BW™ 400 CN")]
    [AppKitEnum("KodakBW400CN")]
    KodakBW400CN,

    /// <summary>
    /// This entry and the next differ only in their keys, KodakHIE and KodakHIEFiltre, and in the
    /// word filtered in the display text. Each keeps its own key so that the two stay
    /// distinguishable by key.
    /// </summary>
    [LocalizableEnum("Kodak HIE™ (High Speed Infrared)")]
    [AppKitEnum("KodakHIE")]
    KodakHIE,

    [LocalizableEnum("Kodak HIE™ filtered (High Speed Infrared)")]
    [AppKitEnum("KodakHIEFiltre")]
    KodakHIEFiltre,

    [LocalizableEnum("Kodak T-Max™ 100")]
    [AppKitEnum("KodakTmax100")]
    KodakTmax100,

    [LocalizableEnum("Kodak T-Max™ 400")]
    [AppKitEnum("KodakTmax400")]
    KodakTmax400,

    [LocalizableEnum("Kodak T-Max™ 3200")]
    [AppKitEnum("KodakTMax3200")]
    KodakTMax3200,

    [LocalizableEnum("Kodak Tri-X™ 400")]
    [AppKitEnum("KodakTriX400")]
    KodakTriX400,

    [LocalizableEnum("Polaroid™ 664")]
    [AppKitEnum("Polaroid664")]
    Polaroid664,

    [LocalizableEnum("Polaroid™ 667")]
    [AppKitEnum("Polaroid667")]
    Polaroid667,

    [LocalizableEnum("Polaroid™ 672")]
    [AppKitEnum("Polaroid672")]
    Polaroid672,

    [LocalizableEnum("Rollei IR™ 400")]
    [AppKitEnum("RolleiIR400")]
    RolleiIR400,

    [LocalizableEnum("Rollei Retro™ 80s")]
    [AppKitEnum("RolleiRetro80S")]
    RolleiRetro80S,

    [LocalizableEnum("Rollei Ortho™ 25")]
    [AppKitEnum("RolleiOrtho25")]
    RolleiOrtho25,

    [LocalizableEnum("Rollei Retro™ 100 Tonal")]
    [AppKitEnum("Rollei100Tonal")]
    Rollei100Tonal,

    /// <summary>
    /// The two entries whose display text begins with Cross processed come just before Original, as
    /// values 75 and 76.
    /// </summary>
    [LocalizableEnum("Cross processed - Kodak Elite 100")]
    [AppKitEnum("KodakElite100C41")]
    KodakElite100C41,

    [LocalizableEnum("Cross processed - Fuji Superia 200")]
    [AppKitEnum("FujiSuperia200E6")]
    FujiSuperia200E6,

    /// <summary>
    /// Original sits last at value 77 and is the default that the grain settings interface declares
    /// for GrainType. Members added above it raise its value; members added after it leave it at
    /// 77.
    /// </summary>
    [LocalizableEnum("")]
    [AppKitEnum("Original")]
    Original,
  }
}
