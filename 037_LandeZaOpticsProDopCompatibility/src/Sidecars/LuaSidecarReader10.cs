/*
 * Reads Lua sidecars for versions 10.0 to 10.3, passing these bounds to LuaSidecarReaderBase,
 * which does all the reading.
 */
using System.ComponentModel.Composition;
using DopCorrectionEngine.Settings.IO.Sidecars.Readers;
using System;


namespace LandeZa.OpticsPro.DopCompatibility.V10.Sidecars
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class LuaSidecarReader10 : LuaSidecarReaderBase
    {
        private static readonly Version MinVersion = new Version(10, 0);
        private static readonly Version MaxVersion = new Version(10, 3);

        public LuaSidecarReader10()
            : base(MinVersion, MaxVersion)
        {
        }
    }
}
