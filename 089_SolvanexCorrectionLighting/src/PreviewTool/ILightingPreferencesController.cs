/*
 * Preview-tool preferences: two rectangle-visibility flags, each paired with its own change event,
 * plus SavePreferences.
 */
using System;

namespace Solvanex.Correction.Lighting.PreviewTool
{
    public interface ILightingPreferencesController
    {
        event Action ShowRectanglesChanged;
        event Action TemporarilyShowRectanglesChanged;

        bool ShowRectangles { get; set; }
        bool TemporarilyShowRectangles { get; set; }

        void SavePreferences();
    }
}
