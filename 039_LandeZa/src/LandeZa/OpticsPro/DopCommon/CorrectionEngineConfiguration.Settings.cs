namespace LandeZa.OpticsPro.DopCommon
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;

    using LandeZa.OpticsPro.DopCommon.Properties;

    using PelveNex.CorrectionEngine.Initialization;
    using PelveNex.CorrectionEngine.Interfaces.Initialization;

    /// <summary>
    /// The engine settings of the main program: default thread count and algo pool, the tile pool
    /// and switches of this library's settings, the engine resources beside the program (as DopCor
    /// loads them) and the camera bodies the engine must refuse.
    /// </summary>
    internal partial class CorrectionEngineConfiguration
    {
        private CorrectionEngineConfiguration(IEnumerable<ICameraBodyBlacklistItem> blackList)
        {
            var dataDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            var settings = new CorrectionEngineSettings(0, Settings.Default.TilePoolDefaultSize, 0,
                Path.Combine(dataDirectory, "Plug-ins/dop.gpa"),
                Path.Combine(dataDirectory, "Resources/fspred.dat"),
                Path.Combine(dataDirectory, "Resources/Textures.lua"),
                Path.Combine(dataDirectory, "Resources/Defects.lua"),
                Path.Combine(dataDirectory, "Resources/Frames.lua"));
            settings.TileManagerEnabled = Settings.Default.UseTileManager;
            settings.VolatileEnabled = Settings.Default.EnableVolatile;
            foreach (var body in blackList)
            {
                settings.AddCameraBodyToBlacklist(body);
            }

            this.CorrectionEngineSettings = settings;
            this.blackListHashCode = new Lazy<int>(() => blackList.Aggregate(17, (hash, body) => (hash * 31) ^ (body.CamerabodyId * 4 + (body.Raw ? 2 : 0) + (body.RGB ? 1 : 0))));
        }
    }
}
