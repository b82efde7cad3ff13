/*
 * Defines preview modes that each carry a point count. The static constructor builds two shared
 * instances: a horizon mode with a count of 2 and an "other" mode with a count of 4. Each is
 * registered in s_modes under a localized menu label from the resources.
 */
using System.Collections.Generic;
using PelveNex.UI.UI.Viewing.Modes;
using PelveNex.UI.Viewing.Modes;
using Solvanex.Correction.Keystoning.Properties;

namespace Solvanex.Correction.Keystoning.View
{
    public class KeystoningMode : PreviewMode
    {
        public int PointsCount { get; set; }

        public KeystoningMode(int newPointsCount, ModeDescriptor modeDescriptor) : 
            base(modeDescriptor)
        {
            PointsCount = newPointsCount;
        }
    }
    public class KeystoningModes
    {
        public static ModeDescriptor s_Horizon = null;
        public static ModeDescriptor s_Other = null;

        public static KeystoningMode KeystoningModeHorizon = null;
        public static KeystoningMode KeystoningModeOther = null;
        public static Dictionary<string, KeystoningMode> s_modes = new Dictionary<string, KeystoningMode>();

        /// <summary>
        /// Runs once, on first use of the class, for example when CommonPreviewTool passes
        /// KeystoningModeOther to its base. If the two resource labels were equal, Dictionary.Add
        /// would throw and the type would fail to initialize.
        /// </summary>
        static KeystoningModes()
        {
            // Horizon
            s_Horizon = new ModeDescriptor();
            s_Horizon.Add(2, false);
            KeystoningModeHorizon = new KeystoningMode(2, s_Horizon);
            s_modes.Add(Resources.MenuHorizon, KeystoningModeHorizon);
            
            // Other
            s_Other = new ModeDescriptor();
            s_Other.Add(1, false);
            s_Other.Add(2, false);
            KeystoningModeOther = new KeystoningMode(4, s_Other);
            s_modes.Add(Resources.MenuOthers, KeystoningModeOther);
        }
    }
}
