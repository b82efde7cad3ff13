namespace PelveNex.CorrectionEngine.Metadata
{
    /// <summary>
    /// Colour filter effect. 0 means no effect, and the other values are individual tints with no
    /// numeric order between them.
    /// </summary>
    public enum ColorFilterModeType
    {
        // Special mode.
        ModeFilterOriginal = 0,    // Mode used for the correction (eg : original color)

        // Standard folder effects.
        ModeFilter_Blue = 1,       // Bleu
        ModeFilter_Mauve = 2,      // Mauve
        ModeFilter_LightGrey = 3,  // Gris clair
        ModeFilter_Cyan = 4,       // Cyan
        ModeFilter_Orange = 5,     // Orange
        ModeFilter_Grey = 6,       // Gris
        ModeFilter_BrightCyan = 7,   // Cyan brillant
        ModeFilter_Green = 8,        // Vert
        ModeFilter_PurplishBlue = 9, // Bleu violace
        ModeFilter_Purple = 10,      // Violet
        ModeFilter_WarmTone = 11,     // Teinte chaude
		
        /// <summary>
        /// This and the next two orange variants fall between WarmTone and Red, so the value order
        /// does not follow the grouping of the comments above.
        /// </summary>
        ModeFilter_BrightOrange = 12,

        ModeFilter_LightOrange = 13,

        ModeFilter_DarkOrange = 14,

        ModeFilter_Red = 15,         // Rouge
        ModeFilter_Brown = 16,       // Marron
        ModeFilter_Pink = 17,        // Rose      

        // Color filters effects
        ModeFilter_CoolTone = 18,        
        ModeFilter_Magenta = 19,
        ModeFilter_Yellow = 20
    }
}
