/*
 * Processing stages as single bits. All, 0x1F, is the five stages combined, and WhenLoadingItem |
 * WhenBatchProcessingItem gives 0x0A.
 */
using System;

namespace PelveNex.CorrectionEngine.Settings.Interfaces
{

    [Flags]
    public enum ValidatorCompatibility
    {
        Nothing                         = 0x00,
        WhenApplyingPreset              = 0x01,
        WhenLoadingItem                 = 0x02,
        WhenPreviewProcessingItem       = 0x04,
        WhenBatchProcessingItem         = 0x08,
        WhenApplyingInitialPreset       = 0x10,
        All                             = 0x1F,
    }

}
