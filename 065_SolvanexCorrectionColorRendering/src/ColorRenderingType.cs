using System.ComponentModel;
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.LocalizationHelpers;

namespace Solvanex.Correction.ColorRendering
{
    /// <summary>
    /// The engine receives the AppKitEnum string, not the member name, so the two can differ;
    /// Minolta5D sends "Konica5D" and LandeZaOne sends "DxOONE". Members have no explicit values, so
    /// each number comes from its position: Original is 0, ICCRawLin is 1, and so on. Inserting,
    /// removing or reordering a member shifts the number of every member after it. Any integer form
    /// of this type that is stored or exchanged would then name a different rendering. Add new
    /// members at the end, or give explicit values, to keep existing numbers.
    /// </summary>
    [TypeConverter(typeof(LocalizedEnumConverter))]
    [Localizable(true)]
    public enum ColorRenderingType
    {
        /// <summary>
        /// Original is first, so it has the value 0 and is what default(ColorRenderingType) gives.
        /// An unset field of this type therefore means the camera default rendering.
        /// </summary>
        [LocalizableEnum("Camera default rendering")]
        [AppKitEnum("Original")]
        Original,
        /// <summary>
        /// The caption text in LocalizableEnum is what the localized converter shows. Editing the
        /// wording changes the text the UI starts from, while the AppKitEnum key stays the same.
        /// </summary>
        [LocalizableEnum("Raw linear")]
        [AppKitEnum("ICCRawLin")]
        ICCRawLin,
        /// <summary>
        /// The member name and the engine key match here; the caption alone carries the readable
        /// wording.
        /// </summary>
        [LocalizableEnum("Realistic")]
        [AppKitEnum("ICCRawFid")]
        ICCRawFid,
        /// <summary>
        /// The engine key is LandeZaNeutre2013 while the caption says Portrait. Keep the key as written
        /// even if the caption changes.
        /// </summary>
        [LocalizableEnum("LandeZa Portrait")]
        [AppKitEnum("LandeZaNeutre2013")]
        LandeZaNeutre2013,
        /// <summary>
        /// This begins the neutral group. Each neutral member pairs one colour treatment with a
        /// different tonality, as its caption states.
        /// </summary>
        [LocalizableEnum("Neutral color, factory tonality")]
        [AppKitEnum("Neutral")]
        Neutral,
        /// <summary>
        /// Several keys, such as this one and LandeZaNeutre50, differ only by a suffix. Each is a
        /// separate value for the engine, so they must not be merged.
        /// </summary>
        [LocalizableEnum("Neutral color, neutral tonality")]
        [AppKitEnum("LandeZaNeutre")]
        LandeZaNeutre,
        /// <summary>
        /// This is a separate member from LandeZaNeutre with its own key, so choosing it never selects
        /// the earlier neutral tonality.
        /// </summary>
        [LocalizableEnum("Neutral color, neutral tonality v2")]
        [AppKitEnum("LandeZaNeutre50")]
        LandeZaNeutre50,
        /// <summary>
        /// The gamma figure appears only in the caption; the key the engine receives is just
        /// "Fidelity".
        /// </summary>
        [LocalizableEnum("Neutral color, realistic tonality (gamma 2.2)")]
        [AppKitEnum("Fidelity")]
        Fidelity,
        /// <summary>Canon 10D 20D 300D 350D</summary>
        [LocalizableEnum("Canon 10D, 20D, 300D, 350D")]
        [AppKitEnum("Canon350D")]
        Canon350D,
        /// <summary>Canon 40D</summary>
        [LocalizableEnum("Canon 40D")]
        [AppKitEnum("Canon40D")]
        Canon40D,
        /// <summary>Canon1DMk4 Canon7D Canon7DMk2 Canon50D Canon60D Canon100D Canon500D Canon550D Canon600D Canon650D Canon700D Canon1100D Canon1200D</summary>
        [LocalizableEnum("Canon 1DMk4, 7D, 7DMk2, 50D, 60D, 100D, 500D, 550D, 600D, 650D, 700D, 1100D, 1200D")]
        [AppKitEnum("Canon50D")]
        Canon50D,
        /// <summary>Canon1DMk4 Canon7D Canon7DMk2 Canon50D Canon60D Canon100D Canon500D Canon550D Canon600D Canon650D Canon700D Canon1100D Canon1200D</summary>
        [LocalizableEnum("Canon 1DMk4, 7D, 7DMk2, 50D, 60D, 100D, 500D, 550D, 600D, 650D, 700D, 1100D, 1200D Neutral")]
        [AppKitEnum("Canon50DNeutre")]
        Canon50DNeutre,
        /// <summary>
        /// Camera members that have no summary still carry a full caption, which is the text the
        /// user sees. From here on, one member may stand for several camera models, and the caption
        /// lists which ones.
        /// </summary>
        [LocalizableEnum("Canon 400D")]
        [AppKitEnum("Canon400D")]
        Canon400D,
        /// <summary>
        /// Each camera rendering has its own key. Neighbouring models stay separate members even
        /// when their captions look alike.
        /// </summary>
        [LocalizableEnum("Canon 450D")]
        [AppKitEnum("Canon450D")]
        Canon450D,
        /// <summary>
        /// The engine key repeats the member name exactly. Renaming the member in code does not
        /// change the key unless the attribute is changed as well.
        /// </summary>
        [LocalizableEnum("Canon 1000D")]
        [AppKitEnum("Canon1000D")]
        Canon1000D,
        /// <summary>Canon 1Dm2N 30D 5D</summary>
        [LocalizableEnum("Canon 1DMk2N, 30D, 5D")]
        [AppKitEnum("Canon1DMk2N")]
        Canon1DMk2N,
        /// <summary>
        /// This model also appears in the Canon1DMk2 caption, so two members can show the same
        /// camera name. The key passed to the engine tells them apart.
        /// </summary>
        [LocalizableEnum("Canon 1Ds")]
        [AppKitEnum("Canon1Ds")]
        Canon1Ds,
        /// <summary>
        /// This is a separate member and key from Canon1Ds and Canon1DMk2, even though the model
        /// names overlap.
        /// </summary>
        [LocalizableEnum("Canon 1DsMk2")]
        [AppKitEnum("Canon1DsMk2")]
        Canon1DsMk2,
        /// <summary>Canon 1Dm2 Canon 1Ds</summary>
        [LocalizableEnum("Canon 1DMk2, 1DS")]
        [AppKitEnum("Canon1DMk2")]
        Canon1DMk2,
        /// <summary>Canon 1Dm3 Canon 1DsMk3</summary>
        [LocalizableEnum("Canon 1DMk3, 1DsMk3")]
        [AppKitEnum("Canon1DMk3")]
        Canon1DMk3,
        /// <summary>Canon 5DMk2 Canon 5DMk3 Canon 1DX</summary>
        [LocalizableEnum("Canon 5DMk2, 5DMk3, 1DX")]
        [AppKitEnum("Canon5DMk2")]
        Canon5DMk2,
        /// <summary>Canon 5DS Canon 5DSR Canon 6D Canon 70D Canon 80D Canon 750D Canon 760D</summary>
        [LocalizableEnum("Canon 5DS, 5DS R, 6D, 70D, 80D, 750D, 760D")]
        [AppKitEnum("Canon6D")]
        Canon6D,
        /// <summary>LandeZa ONE</summary>
        [LocalizableEnum("LandeZa ONE")]
        [AppKitEnum("DxOONE")]
        LandeZaOne,
        /// <summary>Fuji S3</summary>
        [LocalizableEnum("Fuji S3")]
        [AppKitEnum("FujiS3")]
        FujiS3,
        /// <summary>Fuji S5</summary>
        [LocalizableEnum("Fuji S5")]
        [AppKitEnum("FujiS5")]
        FujiS5,
        /// <summary>Leica M9 Leica M9P Leica M-E</summary>
        [LocalizableEnum("Leica M9, M9-P, M-E")]
        [AppKitEnum("LeicaM9")]
        LeicaM9,
        /// <summary>
        /// This member is separate from LeicaM9, whose caption already covers the M9, M9-P and M-E.
        /// Its own key is "LeicaM".
        /// </summary>
        [LocalizableEnum("Leica M")]
        [AppKitEnum("LeicaM")]
        LeicaM,
        /// <summary>
        /// This is a single-model rendering, so the caption, key and member name all name the same
        /// camera.
        /// </summary>
        [LocalizableEnum("Leica SL")]
        [AppKitEnum("LeicaSL")]
        LeicaSL,
        /// <summary>Minolta 5D Minolta 7D</summary>
        [LocalizableEnum("Minolta 5D, 7D")]
        [AppKitEnum("Konica5D")]
        Minolta5D,
        /// <summary>Nikon D50 Nikon D70 Nikon D70s</summary>
        [LocalizableEnum("Nikon D50, D70, D70s")]
        [AppKitEnum("NikonD70")]
        NikonD70,
        /// <summary>Nikon D40</summary>
        [LocalizableEnum("Nikon D40")]
        [AppKitEnum("NikonD40")]
        NikonD40,
        /// <summary>Nikon D80 Nikon D40x Nikon D60</summary>
        [LocalizableEnum("Nikon D80, D40x, D60")]
        [AppKitEnum("NikonD80")]
        NikonD80,
        /// <summary>Nikon D90 Nikon D3000 Nikon D3100 Nikon D5000</summary>
        [LocalizableEnum("Nikon D90, D3000, D3100, D5000")]
        [AppKitEnum("NikonD90")]
        NikonD90,
        /// <summary>
        /// The caption lists three bodies, but the key names only one of them. The key is what
        /// selects the rendering.
        /// </summary>
        [LocalizableEnum("Nikon D3200, D5100, D7000")]
        [AppKitEnum("NikonD7000")]
        NikonD7000,
        /// <summary>Nikon D2X Nikon D2Xs</summary>
        [LocalizableEnum("Nikon D2X, D2Xs")]
        [AppKitEnum("NikonD2X")]
        NikonD2X,
        /// <summary>Nikon D3 Nikon D3s Nikon D700</summary>
        [LocalizableEnum("Nikon D3, D3S, D700")]
        [AppKitEnum("NikonD3")]
        NikonD3,
        /// <summary>
        /// This is separate from NikonD3, whose caption covers the D3, D3S and D700. Do not fold it
        /// into that group.
        /// </summary>
        [LocalizableEnum("Nikon D3X")]
        [AppKitEnum("NikonD3X")]
        NikonD3X,
        /// <summary>
        /// The caption names a single model, and the member, caption and key agree.
        /// </summary>
        [LocalizableEnum("Nikon D200")]
        [AppKitEnum("NikonD200")]
        NikonD200,
        /// <summary>Nikon D300 Nikon D300S</summary>
        [LocalizableEnum("Nikon D300, D300S")]
        [AppKitEnum("NikonD300")]
        NikonD300,
        /// <summary>Nikon D3 Nikon D3S Nikon D300 Nikon D300S Nikon D700 Neutral</summary>
        [LocalizableEnum("Nikon D3, D3S, D300, D300S, D700 Neutral")]
        [AppKitEnum("NikonD3Neutre")]
        NikonD3Neutre,
        /// <summary>Nikon D4 Nikon D600 Nikon D610 Nikon D800 Nikon D800E Nikon D3300 Nikon D5200 Nikon D5300  Nikon D5500 Nikon D7100 Nikon D7200 Nikon Df</summary>
        [LocalizableEnum("Nikon D4, D600, D610, D800, D800E, D3300, D5200, D5300, D5500, D7100, D7200, Df")]
        [AppKitEnum("NikonD4")]
        NikonD4,
        /// <summary>Nikon D4S Nikon D750 Nikon D810</summary>
        [LocalizableEnum("Nikon D4S, D750, D810")]
        [AppKitEnum("NikonD4S")]
        NikonD4S,
        /// <summary>
        /// This is distinct from NikonD4 and NikonD4S; each has its own key.
        /// </summary>
        [LocalizableEnum("Nikon D5")]
        [AppKitEnum("NikonD5")]
        NikonD5,
        /// <summary>Olympus E3 Olympus E5 Olympus E30 Olympus E620</summary>
        [LocalizableEnum("Olympus E3, E5, E30, E620")]
        [AppKitEnum("OlympusE3")]
        OlympusE3,
        /// <summary>Olympus E410 Olympus E420 Olympus E450 Olympus E510 Olympus E520</summary>
        [LocalizableEnum("Olympus E410, E420, E450, E510, E520")]
        [AppKitEnum("OlympusE450")]
        OlympusE450,
        /// <summary>Olympus OM-D E-M1 OM-D E-M5 MarkII OM-D E-M10 MarkII</summary>
        [LocalizableEnum("Olympus OM-D E-M1, E-M5MarkII, E-M10MarkII")]
        [AppKitEnum("OlympusEM1")]
        OlympusEM1,
        /// <summary>Pentax K3 Pentax K3 II</summary>
        [LocalizableEnum("Pentax K3, K3 II")]
        [AppKitEnum("PentaxK3")]
        PentaxK3,
        /// <summary>
        /// This is a single-model entry; other Pentax members cover several bodies under one key
        /// each.
        /// </summary>
        [LocalizableEnum("Pentax K10D")]
        [AppKitEnum("PentaxK10D")]
        PentaxK10D,
        /// <summary>Pentax K5 Pentax K7 Pentax K20D Pentax K-30 Pentax K-r Pentax K-01</summary>
        [LocalizableEnum("Pentax K5, K7, K20D, K-30, K-r, K-01")]
        [AppKitEnum("PentaxK20D")]
        PentaxK20D,
        /// <summary>Pentax K5 II Pentax K5 IIs Pentax K-500</summary>
        [LocalizableEnum("Pentax K5 II, K5 IIs, K-500, K-S2")]
        [AppKitEnum("PentaxK5II")]
        PentaxK5II,
        /// <summary>
        /// The key names one model while the caption lists four, so selecting any of the four sends
        /// "PentaxKm".
        /// </summary>
        [LocalizableEnum("Pentax K-m, K200D, K-x, K-S1")]
        [AppKitEnum("PentaxKm")]
        PentaxKm,
        /// <summary>Pentax 645Z, Pentax 645D</summary>
        [LocalizableEnum("Pentax 645Z, 645D")]
        [AppKitEnum("Pentax645Z")]
        Pentax645Z,
        /// <summary>
        /// The caption, key and member name match for this single model.
        /// </summary>
        [LocalizableEnum("Samsung GX20")]
        [AppKitEnum("SamsungGX20")]
        SamsungGX20,
        /// <summary>Samsung NX10 Samsung NX100 Samsung NX200 Samsung NX500 Samsung NX2000</summary>
        [LocalizableEnum("Samsung NX10, NX100, NX200, NX500, NX2000")]
        [AppKitEnum("SamsungNX200")]
        SamsungNX200,
        /// <summary>
        /// The caption covers two models and the key names one. The key is the value the engine
        /// receives.
        /// </summary>
        [LocalizableEnum("Samsung NX1, NX11")]
        [AppKitEnum("SamsungNX11")]
        SamsungNX11,
        /// <summary>Samsung NX20 Samsung NX210 Samsung NX300 Samsung NX1000 Samsung NX1100</summary>
        [LocalizableEnum("Samsung NX20, NX210, NX300, NX1000, NX1100")]
        [AppKitEnum("SamsungNX20")]
        SamsungNX20,
        /// <summary>
        /// This is separate from SamsungNX20 and SamsungNX200, whose captions list other NX bodies.
        /// </summary>
        [LocalizableEnum("Samsung NX30")]
        [AppKitEnum("SamsungNX30")]
        SamsungNX30,
        /// <summary>
        /// This is the last single-model camera entry before the grouped Sony members. The film
        /// emulations that follow keep the same pattern: a caption for display and a key for the
        /// engine.
        /// </summary>
        [LocalizableEnum("Sony A100")]
        [AppKitEnum("SonyA100")]
        SonyA100,
        /// <summary>Sony A200 Sony A230 Sony A290 Sony A300 Sony A330 Sony A350 Sony A380 Sony A390</summary>
        [LocalizableEnum("Sony A200, A230, A290, A300, A330, A350, A380, A390")]
        [AppKitEnum("SonyA350")]
        SonyA350,
        /// <summary>Sony A450 Sony A500 Sony A550 Sony A580 Sony A700 Sony A3000 Sony A5000 Sony A5100 Sony A6000 SLT and NEX series</summary>
        [LocalizableEnum("Sony A450, A500, A550, A580, A700, A3000, A5000, A5100, A6000, SLT and NEX series")]
        [AppKitEnum("SonyA700")]
        SonyA700,
        /// <summary>Sony A850 Sony A900</summary>
        [LocalizableEnum("Sony A850, A900")]
        [AppKitEnum("SonyA900")]
        SonyA900,
        /// <summary>Sony A99 Sony A7 Sony A7R Sony A7S Sony A7 II Sony A7R II Sony A7S II</summary>
        [LocalizableEnum("Sony A99, A7, A7R, A7S, A7 II, A7R II, A7S II")]
        [AppKitEnum("SonyA99")]
        SonyA99,
        /// <summary>Generic Fuji Astia 100</summary>
        [LocalizableEnum("Generic Fuji Astia™ 100")]
        [AppKitEnum("Astia")]
        Astia,
        /// <summary>Generic Fuji Provia 100</summary>
        [LocalizableEnum("Generic Fuji Provia™ 100")]
        [AppKitEnum("Provia")]
        Provia,
        /// <summary>Generic Fuji Velvia 100</summary>
        [LocalizableEnum("Generic Fuji Velvia™ 100")]
        [AppKitEnum("Velvia")]
        Velvia,
        /// <summary>Generic Kodak Ektachrome 100 VS</summary>
        [LocalizableEnum("Generic Kodak Ektachrome™ 100 VS")]
        [AppKitEnum("Ekta100VS")]
        Ekta100VS,
        /// <summary>Generic Kodak Kodachrome 64</summary>
        [LocalizableEnum("Generic Kodak Kodachrome™ 64")]
        [AppKitEnum("Kod64")]
        Kod64,
        /// <summary>Agfa Precisa 100 - LandeZa FilmPack</summary>
        [LocalizableEnum("Agfa Precisa™ 100 - LandeZa FilmPack")]
        [AppKitEnum("AgfaPrecisa100")]
        AgfaPrecisa100,
        /// <summary>Fuji Astia 100F - LandeZa FilmPack</summary>
        [LocalizableEnum("Fuji Astia™ 100F - LandeZa FilmPack")]
        [AppKitEnum("FujiAstia100")]
        FujiAstia100,
        /// <summary>Fuji FP 100C - LandeZa FilmPack</summary>
        [LocalizableEnum("Fuji FP™ 100C - LandeZa FilmPack")]
        [AppKitEnum("FujiFP100c")]
        FujiFP100c,
        /// <summary>Fuji Instax - LandeZa FilmPack</summary>
        [LocalizableEnum("Fuji Instax™ - LandeZa FilmPack")]
        [AppKitEnum("FujiInstax210")]
        FujiInstax210,
        /// <summary>Fuji Provia 100F - LandeZa FilmPack</summary>
        [LocalizableEnum("Fuji Provia™ 100F - LandeZa FilmPack")]
        [AppKitEnum("FujiProvia100")]
        FujiProvia100,
        /// <summary>Fuji Provia 400F - LandeZa FilmPack</summary>
        [LocalizableEnum("Fuji Provia™ 400F - LandeZa FilmPack")]
        [AppKitEnum("FujiProvia400F")]
        FujiProvia400F,
        /// <summary>Fuji Provia 400X - LandeZa FilmPack</summary>
        [LocalizableEnum("Fuji Provia™ 400X - LandeZa FilmPack")]
        [AppKitEnum("FujiProvia400XRXP")]
        FujiProvia400XRXP,
        /// <summary>Fuji Sensia 100 - LandeZa FilmPack</summary>
        [LocalizableEnum("Fuji Sensia™ 100 - LandeZa FilmPack")]
        [AppKitEnum("FujiSensia100")]
        FujiSensia100,
        /// <summary>Fuji Velvia 50 - LandeZa FilmPack</summary>
        [LocalizableEnum("Fuji Velvia™ 50 - LandeZa FilmPack")]
        [AppKitEnum("FujiVelvia50")]
        FujiVelvia50,
        /// <summary>Kodak E-100 GX Ektachrome 100 - LandeZa FilmPack</summary>
        [LocalizableEnum("Kodak E-100 GX Ektachrome™ 100 - LandeZa FilmPack")]
        [AppKitEnum("KodakE100GXEktachrome100")]
        KodakE100GXEktachrome100,
        /// <summary>Kodak Ektachrome 100 VS - LandeZa FilmPack</summary>
        [LocalizableEnum("Kodak Ektachrome™ 100 VS - LandeZa FilmPack")]
        [AppKitEnum("KodakEkta100VS")]
        KodakEkta100VS,
        /// <summary>Kodak Elite ExtraColor 100 - LandeZa FilmPack</summary>
        [LocalizableEnum("Kodak Elite ExtraColor™ 100 - LandeZa FilmPack")]
        [AppKitEnum("KodakEliteExtraColour100")]
        KodakEliteExtraColour100,
        /// <summary>Kodak Elite Chrome 200 - LandeZa FilmPack</summary>
        [LocalizableEnum("Kodak Elite Chrome™ 200 - LandeZa FilmPack")]
        [AppKitEnum("KodakElitechrome200")]
        KodakElitechrome200,
        /// <summary>Kodak Elite Chrome 400 - LandeZa FilmPack</summary>
        [LocalizableEnum("Kodak Elite Chrome™ 400 - LandeZa FilmPack")]
        [AppKitEnum("KodakElitechrome400")]
        KodakElitechrome400,
        /// <summary>Kodak Kodachrome 25 - LandeZa FilmPack</summary>
        [LocalizableEnum("Kodak Kodachrome™ 25 - LandeZa FilmPack")]
        [AppKitEnum("KodakKodachrome25")]
        KodakKodachrome25,
        /// <summary>Kodak Kodachrome 64 - LandeZa FilmPack</summary>
        [LocalizableEnum("Kodak Kodachrome™ 64 - LandeZa FilmPack")]
        [AppKitEnum("KodakKodachrome64")]
        KodakKodachrome64,
        /// <summary>Kodak Kodachrome 200 - LandeZa FilmPack</summary>
        [LocalizableEnum("Kodak Kodachrome™ 200 - LandeZa FilmPack")]
        [AppKitEnum("KodakKodachrome200")]
        KodakKodachrome200,
        /// <summary>Lomography X-Pro Slide 200 - LandeZa FilmPack</summary>
        [LocalizableEnum("Lomography X-Pro Slide™ 200 - LandeZa FilmPack")]
        [AppKitEnum("LomoXProSlide200")]
        LomoXProSlide200,
        /// <summary>Polaroid 669 - LandeZa FilmPack</summary>
        [LocalizableEnum("Polaroid™ 669 - LandeZa FilmPack")]
        [AppKitEnum("Polaroid669")]
        Polaroid669,
        /// <summary>Polaroid 690 - LandeZa FilmPack</summary>
        [LocalizableEnum("Polaroid™ 690 - LandeZa FilmPack")]
        [AppKitEnum("Polaroid690")]
        Polaroid690,
        /// <summary>Polaroid Polachrome - LandeZa FilmPack</summary>
        [LocalizableEnum("Polaroid Polachrome™ - LandeZa FilmPack")]
        [AppKitEnum("PolaroidPolachrome")]
        PolaroidPolachrome,
        /// <summary>Adox Color Implosion</summary>
        [LocalizableEnum("Adox Color Implosion™")]
        [AppKitEnum("AdoxColorImplosion")]
        AdoxColorImplosion,
        /// <summary>Agfa Ultra Color 100</summary>
        [LocalizableEnum("Agfa Ultra Color™ 100")]
        [AppKitEnum("AgfaUltraColor100")]
        AgfaUltraColor100,
        /// <summary>Agfa Vista 200</summary>
        [LocalizableEnum("Agfa Vista 200™")]
        [AppKitEnum("AgfaVista200")]
        AgfaVista200,
        /// <summary>Fuji Pro 400H</summary>
        [LocalizableEnum("Fuji Pro™ 400H")]
        [AppKitEnum("FujiPro400H")]
        FujiPro400H,
        /// <summary>Fuji Superia Reala 100</summary>
        [LocalizableEnum("Fuji Superia Reala™ 100")]
        [AppKitEnum("FujiSuperiaReala100")]
        FujiSuperiaReala100,
        /// <summary>Fuji Superia 200</summary>
        [LocalizableEnum("Fuji Superia™ 200")]
        [AppKitEnum("FujiSuperia200")]
        FujiSuperia200,
        /// <summary>Fuji Superia X-Tra 400</summary>
        [LocalizableEnum("Fuji Superia X-Tra™ 400")]
        [AppKitEnum("FujiSuperiaXtra400")]
        FujiSuperiaXtra400,
        /// <summary>Fuji Superia X-Tra 800</summary>
        [LocalizableEnum("Fuji Superia X-Tra™ 800")]
        [AppKitEnum("FujiSuperiaXtra800")]
        FujiSuperiaXtra800,
        /// <summary>Fuji Superia HG 1600</summary>
        [LocalizableEnum("Fuji Superia HG™ 1600")]
        [AppKitEnum("FujiSuperiaHG1600")]
        FujiSuperiaHG1600,
        /// <summary>Kodak Ektar 100</summary>
        [LocalizableEnum("Kodak Ektar™ 100")]
        [AppKitEnum("KodakEktar100")]
        KodakEktar100,
        /// <summary>Kodak Elite Color 200</summary>
        [LocalizableEnum("Kodak Elite Color™ 200")]
        [AppKitEnum("KodakEliteColor200")]
        KodakEliteColor200,
        /// <summary>Kodak Elite Color 400</summary>
        [LocalizableEnum("Kodak Elite Color™ 400")]
        [AppKitEnum("KodakEliteColor400")]
        KodakEliteColor400,
        /// <summary>Kodak Portra 160 NC</summary>
        [LocalizableEnum("Kodak Portra™ 160 NC")]
        [AppKitEnum("KodakPortra160NC")]
        KodakPortra160NC,
        /// <summary>Kodak Portra 160 VC</summary>
        [LocalizableEnum("Kodak Portra™ 160 VC")]
        [AppKitEnum("KodakPortra160VC")]
        KodakPortra160VC,
        /// <summary>Kodak Portra 400</summary>
        [LocalizableEnum("Kodak Portra™ 400")]
        [AppKitEnum("KodakPortra400")]
        KodakPortra400,
        /// <summary>Lomography Redscale 100</summary>
        [LocalizableEnum("Lomography Redscale™ 100")]
        [AppKitEnum("LomoRedScale100")]
        LomoRedScale100,
        /// <summary>Adox CHS 100 II</summary>
        [LocalizableEnum("Adox CHS™ 100 II")]
        [AppKitEnum("AdoxCHS100II")]
        AdoxCHS100II,
        /// <summary>Adox CMS 20</summary>
        [LocalizableEnum("Adox CMS™ 20")]
        [AppKitEnum("AdoxCMS20")]
        AdoxCMS20,
        /// <summary>Adox Silvermax 21</summary>
        [LocalizableEnum("Adox Silvermax™ 21")]
        [AppKitEnum("AdoxSilvermax21")]
        AdoxSilvermax21,
        /// <summary>Agfa APX 25</summary>
        [LocalizableEnum("Agfa APX™ 25")]
        [AppKitEnum("AgfaAPX25")]
        AgfaAPX25,
        /// <summary>Agfa APX 100</summary>
        [LocalizableEnum("Agfa APX™ 100")]
        [AppKitEnum("AgfaAPX100")]
        AgfaAPX100,
        /// <summary>Agfa Scala 200x</summary>
        [LocalizableEnum("Agfa Scala™ 200x")]
        [AppKitEnum("AgfaScala200x")]
        AgfaScala200x,
        /// <summary>Bergger BRF400 Plus</summary>
        [LocalizableEnum("Bergger BRF™ 400 Plus")]
        [AppKitEnum("BerggerBRF400Plus")]
        BerggerBRF400Plus,
        /// <summary>Foma Fomapan 100 Classic</summary>
        [LocalizableEnum("Foma Fomapan™ 100 Classic")]
        [AppKitEnum("FomaPan100")]
        FomaPan100,
        /// <summary>Foma Fomapan 100R Pan</summary>
        [LocalizableEnum("Foma Fomapan™ 100R")]
        [AppKitEnum("FomaPan100R")]
        FomaPan100R,
        /// <summary>Foma Fomapan 200 Creative</summary>
        [LocalizableEnum("Foma Fomapan™ 200 Creative")]
        [AppKitEnum("FomaPan200Creative")]
        FomaPan200Creative,
        /// <summary>Foma Fomapan 400 Action</summary>
        [LocalizableEnum("Foma Fomapan™ 400 Action")]
        [AppKitEnum("FomaPan400")]
        FomaPan400,
        /// <summary>Fuji Neopan Acros 100</summary>
        [LocalizableEnum("Fuji Neopan™ Acros 100")]
        [AppKitEnum("FujiNeopanAcros100")]
        FujiNeopanAcros100,
        /// <summary>Fuji Neopan 400</summary>
        [LocalizableEnum("Fuji Neopan™ 400")]
        [AppKitEnum("FujiNeopan400")]
        FujiNeopan400,
        /// <summary>Fuji Neopan 1600</summary>
        [LocalizableEnum("Fuji Neopan™ 1600")]
        [AppKitEnum("FujiNeopan1600")]
        FujiNeopan1600,
        /// <summary>Ilford Delta 100</summary>
        [LocalizableEnum("Ilford Delta™ 100")]
        [AppKitEnum("IlfordDelta100")]
        IlfordDelta100,
        /// <summary>Ilford Delta 400</summary>
        [LocalizableEnum("Ilford Delta™ 400")]
        [AppKitEnum("IllfordDelta400")]
        IllfordDelta400,
        /// <summary>Ilford Delta 3200</summary>
        [LocalizableEnum("Ilford Delta™ 3200")]
        [AppKitEnum("IlfordDelta3200")]
        IlfordDelta3200,
        /// <summary>Ilford FP4 Plus 125</summary>
        [LocalizableEnum("Ilford FP4 Plus™ 125")]
        [AppKitEnum("IlfordFP4Plus125")]
        IlfordFP4Plus125,
        /// <summary>Ilford HP5 Plus 400</summary>
        [LocalizableEnum("Ilford HP5 Plus™ 400")]
        [AppKitEnum("IllfordHP5Plus400")]
        IllfordHP5Plus400,
        /// <summary>Ilford HPS 800</summary>
        [LocalizableEnum("Ilford HPS™ 800")]
        [AppKitEnum("IllfordHPS800")]
        IllfordHPS800,
        /// <summary>Ilford Pan 100</summary>
        [LocalizableEnum("Ilford Pan™ 100")]
        [AppKitEnum("IlfordPan100")]
        IlfordPan100,
        /// <summary>Ilford Pan 400</summary>
        [LocalizableEnum("Ilford Pan™ 400")]
        [AppKitEnum("IlfordPan400")]
        IlfordPan400,
        /// <summary>Ilford Pan F Plus 50</summary>
        [LocalizableEnum("Ilford Pan F Plus™ 50")]
        [AppKitEnum("IllfordPanFPlus50")]
        IllfordPanFPlus50,
        /// <summary>Ilford XP2</summary>
        [LocalizableEnum("Ilford XP2™")]
        [AppKitEnum("IllfordXP2")]
        IllfordXP2,
        /// <summary>Kodak BW 400 CN</summary>
        [LocalizableEnum("Kodak BW™ 400 CN")]
        [AppKitEnum("KodakBW400CN")]
        KodakBW400CN,
        /// <summary>Kodak HIE high speed infrared</summary>
        [LocalizableEnum("Kodak HIE™ (High Speed Infrared)")]
        [AppKitEnum("KodakHIE")]
        KodakHIE,
        /// <summary>Kodak HIE filtered high speed infrared</summary>
        [LocalizableEnum("Kodak HIE™ filtered (High Speed Infrared)")]
        [AppKitEnum("KodakHIEFiltre")]
        KodakHIEFiltre,
        /// <summary>Kodak T-Max 100</summary>
        [LocalizableEnum("Kodak T-Max™ 100")]
        [AppKitEnum("KodakTmax100")]
        KodakTmax100,
        /// <summary>Kodak T-Max 400</summary>
        [LocalizableEnum("Kodak T-Max™ 400")]
        [AppKitEnum("KodakTmax400")]
        KodakTmax400,
        /// <summary>Kodak T-Max 3200</summary>
        [LocalizableEnum("Kodak T-Max™ 3200")]
        [AppKitEnum("KodakTMax3200")]
        KodakTMax3200,
        /// <summary>Kodak Tri-X 400</summary>
        [LocalizableEnum("Kodak Tri-X™ 400")]
        [AppKitEnum("KodakTriX400")]
        KodakTriX400,
        /// <summary>Polaroid 664</summary>
        [LocalizableEnum("Polaroid™ 664")]
        [AppKitEnum("Polaroid664")]
        Polaroid664,
        /// <summary>Polaroid 667</summary>
        [LocalizableEnum("Polaroid™ 667")]
        [AppKitEnum("Polaroid667")]
        Polaroid667,
        /// <summary>Polaroid 672</summary>
        [LocalizableEnum("Polaroid™ 672")]
        [AppKitEnum("Polaroid672")]
        Polaroid672,
        /// <summary>Rollei IR 400</summary>
        [LocalizableEnum("Rollei IR™ 400")]
        [AppKitEnum("RolleiIR400")]
        RolleiIR400,
        /// <summary>Rollei Retro 80s</summary>
        [LocalizableEnum("Rollei Retro™ 80s")]
        [AppKitEnum("RolleiRetro80S")]
        RolleiRetro80S,
        /// <summary>Rollei Ortho 25</summary>
        [LocalizableEnum("Rollei Ortho™ 25")]
        [AppKitEnum("RolleiOrtho25")]
        RolleiOrtho25,
        /// <summary>Rollei Retro 100 Tonal</summary>
        [LocalizableEnum("Rollei Retro™ 100 Tonal")]
        [AppKitEnum("Rollei100Tonal")]
        Rollei100Tonal,
        /// <summary>Cross processed Kodak Elite 100</summary>
        [LocalizableEnum("Cross processed - Kodak Elite 100")]
        [AppKitEnum("KodakElite100C41")]
        KodakElite100C41,
        /// <summary>Cross processed Fuji Superia 200</summary>
        [LocalizableEnum("Cross processed - Fuji Superia 200")]
        [AppKitEnum("FujiSuperia200E6")]
        FujiSuperia200E6
    }
}
