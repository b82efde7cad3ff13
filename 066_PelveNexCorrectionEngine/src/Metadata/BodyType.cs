/*
 * Numbers every supported camera body by brand: each brand gets a base value at a multiple of
 * 1000. Its bodies follow with implicit values counting up by one, and a Body_Last marker closes
 * the block one past its final body. So a value belongs to a brand when it lies strictly between
 * that brand's base and its Last marker, for example 1001 to 1064 for Canon. Body_Unknown, 0, sits
 * outside every block and is also what an unassigned BodyType field holds. Because values inside a
 * block are implicit, inserting or removing a member shifts every later value in that block, which
 * changes any number already stored or compared elsewhere.
 */
namespace PelveNex.CorrectionEngine.Metadata
{
    public enum BodyType
    {
        /// <summary>
        /// Zero lies outside all brand blocks, so a BodyType that was never assigned reads as
        /// unknown rather than as a real body.
        /// </summary>
        Body_Unknown = 0,

        /// <summary>
        /// Brand bases are the only explicit values after zero; every member below takes the
        /// previous value plus one, so Body_Canon1DMkII is 1001.
        /// </summary>
        Body_Canon = 1000,
        Body_Canon1DMkII,
        Body_Canon1DMkIIN,			        //CANON_EOS_1D_MARK_IIN_RAW
        Body_Canon1DMkIII,			        //CANON_EOS_1D_MARK_III
        Body_Canon1Ds,				        //CANON_EOS_1DS	
        Body_Canon1DsMkII,			        //CANON_EOS_1DS_MARK_II
        Body_Canon10D,			            //CANON_EOS_10D
        Body_Canon20D,			            //CANON_EOS_20D
        Body_Canon30D,			            //CANON_EOS_30D
        Body_Canon40D,			            //CANON_EOS_40D
        Body_Canon300D,                         //CANON EOS 300D DIGITAL
        Body_Canon350D,			            //CANON_EOS_350D
        Body_Canon400D,
        Body_Canon5D,			            //CANON_EOS_5D
        Body_CanonD60,			            //CANON_EOS_D60
        Body_CanonS2IS,             
        Body_Canon1DsMkIII,			        //CANON_EOS_1DS_MARK_III 
        Body_Canon450D,
        Body_CanonG9,
        Body_Canon1000D,
        Body_Canon50D,
        Body_Canon5DMkII,
        Body_CanonG10,
        Body_Canon500D,
        Body_Canon7D,
        Body_CanonG11,
        Body_CanonS90,
        Body_Canon1DMkIV,
        Body_Canon550D,
        Body_Canon60D,
        Body_CanonS95,
        Body_CanonG12,
        Body_Canon600D,
        Body_Canon1100D,
        Body_CanonS100,
        Body_CanonG1X,
        Body_Canon5DMkIII,
        Body_Canon650D,
        Body_Canon1DX,
        Body_CanonS110,
        Body_CanonG15,
        Body_CanonM,
        Body_Canon6D,
        Body_CanonSX50HS,
        Body_Canon700D,
        Body_Canon100D,
        Body_Canon70D,
        Body_CanonG16,
        Body_CanonS120,
        Body_CanonM2,
        Body_Canon1200D,
        Body_CanonG1XMkII,
        Body_Canon7DMkII,
        Body_CanonG7X,
        Body_CanonSX60HS,
        Body_Canon5DSR,
        Body_Canon5DS,
        Body_Canon750D,
        Body_Canon760D,
        Body_CanonM3,
        Body_CanonG3X,
        Body_CanonG5X,
        Body_CanonG9X,
        Body_CanonM10,
        Body_Canon80D,
        /// <summary>
        /// Canon end marker, 1065, one past Body_Canon80D at 1064; a new Canon body added just
        /// above it takes 1065 and pushes this marker to 1066 without moving earlier values.
        /// </summary>
        Body_LastCanon,

        /// <summary>
        /// Nikon restarts at 2000, so the Canon block has room for 999 values; past that, implicit
        /// values would reach 2000 and C# would silently give two names the same number.
        /// </summary>
        Body_Nikon = 2000,

        Body_NikonD2H,				        //NIKON_D2H
        Body_NikonD2X,		                //NIKON_D2X
        Body_NikonD2Xs,                     //NIKON_D2XS
        Body_NikonD50,		                //NIKON_D50
        Body_NikonD70,				        //NIKON_D70
        Body_NikonD70s,
        Body_NikonD100,              
        Body_Nikon5200,	
        Body_Nikon8800,	
        Body_NikonD200,		                //NIKON_D200
        Body_NikonD80,			            //NIKON_D80
        Body_NikonD40,                      //NIKON_D40
        Body_NikonD40X,                     //NIKON_D40X 
        Body_NikonD300,
        Body_NikonD3,
        Body_NikonD60,
        Body_NikonD700,
        Body_NikonD90,
        Body_NikonD3X,		                //NIKON_D3_X
        Body_NikonD5000,
        Body_NikonD300s,
        Body_NikonD3000,
        Body_NikonD3S,
        Body_NikonD3100,
        Body_NikonP7000,
        Body_NikonD7000,
        /// <summary>
        /// Body_RGBCustom takes 2027 from its place in the Nikon sequence, so a range check on the
        /// Nikon block counts it as Nikon.
        /// </summary>
        Body_RGBCustom,
        Body_NikonD5100,
        Body_NikonP7100,
        Body_Nikon1V1,
        Body_Nikon1J1,
        Body_NikonD4,
        Body_NikonD800,
        Body_NikonD800E,
        Body_NikonD3200,
        Body_NikonD600,
        Body_Nikon1J2,
        Body_Nikon1V2,
        Body_NikonD5200,
        Body_Nikon1J3,
        Body_NikonP7700,
        Body_NikonD7100,
        Body_NikonA,
        Body_NikonP330,
        Body_NikonD610,
        Body_NikonP7800,
        Body_NikonD5300,
        Body_NikonDf,
        Body_Nikon1AW1,
        Body_NikonD3300,
        Body_NikonD4S,
        Body_Nikon1V3,
        Body_NikonP340,
        Body_Nikon1J4,
        Body_NikonD810,
        Body_NikonD750,
        Body_NikonD5500,
        Body_NikonD7200,
        Body_Nikon1J5,
        Body_NikonD5,

        /// <summary>
        /// Nikon end marker, 2061, one past Body_NikonD5 at 2060.
        /// </summary>
        Body_LastNikon,

        Body_Minolta = 3000,

        Body_MinoltaDynax7D,                //MINOLTA_DYNAX_7D /also minolta_alpha_7D
        Body_Minolta5D,
        Body_MinoltaA2,                     //MinoltaRaw
        Body_MinoltaDynaxZ6,
        Body_MinoltaA200,

        /// <summary>
        /// Minolta end marker, 3006; the block's five bodies are 3001 to 3005.
        /// </summary>
        Body_LastMinolta,

        Body_Sony = 4000,

        Body_SonyF828,                      //Sony DSC-F828
        Body_SonyH1,
        Body_SonyR1,
        Body_SonyA100,
        Body_SonyA350,
        Body_SonyA700,
        Body_SonyA900,
        Body_SonyA300,
        Body_SonyA200,
        Body_SonyA850,
        Body_SonyA230,
        Body_SonyA330,
        Body_SonyA380,
        Body_SonyA550,
        Body_SonyA500,
        Body_SonyA450,
        Body_SonyA290,
        Body_SonyA390,
        Body_SonyNEX5,
        Body_SonyNEX3,
        Body_SonyA33,
        Body_SonyA55,
        Body_SonyA580,
        Body_SonyA77,
        Body_SonyNEX5N,
        Body_SonyNEXC3, 
        Body_SonyA65,
        Body_SonyNEX7,
        Body_SonyA35,
        Body_SonyA57,
        Body_SonyA37,
        Body_SonyNEXF3,
        Body_SonyRX100,
        Body_SonyNEX5R,
        Body_SonyNEX6,
        Body_SonyA99,
        Body_SonyRX1,
        Body_SonyNEX3N,
        Body_SonyA58,
        Body_SonyRX100II,
        Body_SonyRX1R,
        Body_SonyA7R,
        Body_SonyNEX5T,
        Body_SonyA3000,
        Body_SonyA7,
        Body_SonyRX10,
        Body_SonyA5000,
        Body_SonyA6000,
        Body_SonyA77II,
        Body_SonyA7S,
        Body_SonyRX100III,
        Body_SonyA5100,
        Body_SonyA7II,
        Body_SonyRX100IV,
        Body_SonyRX10II,
        Body_SonyA7RII,
        Body_SonyA7SII,
        Body_SonyRX1RII,
        Body_SonyA6300,
        /// <summary>
        /// Sony end marker, 4060, one past Body_SonyA6300 at 4059.
        /// </summary>
        Body_LastSony,

        Body_Panasonic = 5000,

        Body_PanasonicZ30,              //PANASONIC_DCZ30RAW
        Body_PanasonicLX3,              //PANASONIC_DCLXWK500RAW
        Body_PanasonicF730,             //PANASONIC_DCF730RAW
        Body_PanasonicG1,
        Body_PanasonicGH1,
        Body_PanasonicGH2,
        Body_PanasonicLX5,
        Body_PanasonicG2,
        Body_PanasonicGF1,
        Body_PanasonicGF2,
        Body_PanasonicG3,
        Body_PanasonicGF3,
        Body_PanasonicGX1,
	    Body_PanasonicGF5,
	    Body_PanasonicFZ150,
        Body_PanasonicG5,
        Body_PanasonicLX7,
        Body_PanasonicFZ200,
        Body_PanasonicGH3,
        Body_PanasonicG6,
        Body_PanasonicGF6,
        Body_PanasonicGX7,
	    Body_PanasonicLF1,
        Body_PanasonicGM1,
        Body_PanasonicFZ70,
        Body_PanasonicGH4,
        Body_PanasonicFZ1000,
        Body_PanasonicTZ60,
        Body_PanasonicLX100,
        Body_PanasonicGM5,
        Body_PanasonicGF7,
        Body_PanasonicG7,
        Body_PanasonicTZ70,
		Body_PanasonicGX8,
		Body_PanasonicFZ300,

        /// <summary>
        /// Panasonic end marker, 5036; bodies run from 5001 to 5035, and the mixed tab indentation
        /// above has no effect on the values.
        /// </summary>
        Body_LastPanasonic,

        Body_Kodak = 6000,

        Body_KodakP850,                 //KODAK_P850
        Body_KodakP880,                 //KODAK_P880
        
		/// <summary>
		/// Kodak end marker, 6003, after the block's two bodies at 6001 and 6002.
		/// </summary>
		Body_LastKodak,

        Body_Olympus = 7000,

        Body_Olymp500UZ,                //OLYMPUS_500UZ
        Body_OlympusE3,                 //OLYMPUS_E3
        Body_OlympusE30,
        Body_OlympusE410,
        Body_OlympusE510,
        Body_OlympusE420,
        Body_OlympusE520,
        Body_OlympusE450,
        Body_OlympusE620,
        Body_OlympusE500,
        Body_OlympusEPL2,
        Body_OlympusEPL1,
        Body_OlympusE5,
        Body_OlympusEPL3,
        Body_OlympusEP3,
        Body_OlympusEPM1,
        Body_OlympusEP2,
        Body_OlympusEP1,
        Body_OlympusXZ1,
        Body_OlympusEM5,
        Body_OlympusEPL5,
        Body_OlympusEPM2,
        Body_OlympusXZ2,
        Body_OlympusEP5,
        Body_OlympusEM1,
        Body_OlympusStylus1,
        Body_OlympusEM10,
        Body_OlympusEPL7,
        Body_OlympusEM5MkII,
        Body_OlympusEM10MkII,
        Body_OlympusTG4,

        /// <summary>
        /// Olympus end marker, 7032; bodies run from 7001 to 7031.
        /// </summary>
        Body_LastOlympus,

        Body_Samsung = 8000,

        Body_Samsung815,
        Body_SamsungGX20,
        Body_SamsungNX10,
        Body_SamsungNX100,
        Body_SamsungNX200,
        Body_SamsungNX20,
        Body_SamsungNX11,
        Body_SamsungEX2,
        Body_SamsungNX300,
        Body_SamsungEX1,
        Body_SamsungNX210,
        Body_SamsungGalaxySIII,
        Body_SamsungGalaxyS4,
        Body_SamsungNX1000,
        Body_SamsungNX1100,
        Body_SamsungNX2000,
        Body_SamsungGalaxyNX,
        Body_SamsungNX30,
        Body_SamsungGalaxyS5,
        Body_SamsungNX1,
        Body_SamsungNX500,

        /// <summary>
        /// Samsung end marker, 8022; bodies run from 8001 to 8021.
        /// </summary>
        Body_LastSamsung,

        Body_Fuji = 9000,

        Body_FujiS2,                    //FUJI_FINE_PIX_S2_PRO
        Body_FujiS3,                    //FUJI_FINE_PIX_S3_PRO
        Body_FujiS5,                    //FUJI_FINE_PIX_S5_PRO
        Body_FujiS9500,
        Body_FujiS100FS,
        Body_FujiX100,
	    /// <summary>
	    /// Fuji end marker, 9007, one past Body_FujiX100 at 9006.
	    /// </summary>
	    Body_LastFuji,

        Body_Pentax = 10000,

        Body_PentaxK10D,
        Body_PentaxK20D,
        Body_PentaxKm,
        Body_PentaxK200D,
        Body_PentaxK7,			        //PENTAX_K7_RAW
        Body_PentaxKx,
        Body_PentaxK5,
        Body_PentaxKr,
        Body_PentaxK01,
        Body_PentaxK30,
        Body_PentaxK5II,
        Body_PentaxK5IIs,
        Body_PentaxMX1,
        /// <summary>
        /// Body_RicohGR takes 10014 from its place in the Pentax block, and Body_RicohGRII below
        /// takes 10022, so both fall inside the Pentax range.
        /// </summary>
        Body_RicohGR,
		Body_PentaxK50,
        Body_PentaxK500,
        Body_PentaxK3,
        Body_PentaxKS1,
        Body_PentaxK3II,
        Body_Pentax645Z,
        Body_Pentax645D,
        Body_RicohGRII,
        Body_PentaxKS2,

        /// <summary>
        /// Pentax end marker, 10024; bodies run from 10001 to 10023.
        /// </summary>
        Body_LastPentax,

        Body_Leica = 11000,

        Body_LeicaM9,
        Body_LeicaM,
        Body_LeicaXVarioTyp107,
        Body_LeicaCTyp112,
        Body_LeicaT,
        Body_LeicaQ,
        Body_LeicaSL,
        Body_LeicaD,

        /// <summary>
        /// Leica end marker, 11009, after eight bodies at 11001 to 11008.
        /// </summary>
        Body_LastLeica,

        Body_GoPro = 12000,

        Body_GoProHero3,
        Body_GoProHero3Silver,
        Body_GoProHero3White,
        Body_GoProHero2,
        Body_GoProHero1,
        Body_GoProHero3PlusBlack,
        Body_GoProHero4Black,
        Body_GoProHero4Silver,
        
        /// <summary>
        /// GoPro end marker, 12009; bodies run from 12001 to 12008.
        /// </summary>
        Body_LastGoPro,

        Body_Apple = 13000,

        Body_iPhone5,
		Body_iPhone4,
        Body_iPhone4S,
        Body_iPhone5S,
        Body_iPhone6,
        Body_iPhone6Plus,
        Body_iPhone6S,
        Body_iPhone6SPlus,
        
        /// <summary>
        /// Apple end marker, 13009; order in this list decides each value, so Body_iPhone5 is 13001
        /// and Body_iPhone4 is 13002.
        /// </summary>
        Body_LastApple,

		Body_Nokia = 14000,

		Body_NokiaLumia1020,
        Body_NokiaLumia1520,

		/// <summary>
		/// Nokia end marker, 14003, after bodies at 14001 and 14002.
		/// </summary>
		Body_LastNokia,

		Body_LandeZaLabs = 15000,

		Body_LandeZaLabsTest,

		/// <summary>
		/// End marker 15002, after the block's single body at 15001.
		/// </summary>
		Body_LastLandeZaLabs,

		Body_Red = 16000,

		Body_RedEpicDragon,

		/// <summary>
		/// Red end marker, 16002, after Body_RedEpicDragon at 16001.
		/// </summary>
		Body_LastRed,
		
        Body_LandeZa = 17000,

        Body_XOne,

        /// <summary>
        /// Takes 17002, one past Body_XOne at 17001, so Body_LastAll just below takes 17003.
        /// </summary>
        Body_LastLandeZa,

        /// <summary>
        /// Equals Body_LastLandeZa plus one, which is 17002. It is a count marker only, and names
        /// no brand or body.
        /// </summary>
        Body_LastAll,
    };
}
