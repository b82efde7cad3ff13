/*
 * Reads Lua sidecars from versions 8.2 through 8.5 by passing that range to the base reader, which
 * keeps its own stream handling.
 */
using System;
using System.ComponentModel.Composition;
using DopCorrectionEngine.Settings.IO.Sidecars.Readers;

namespace LandeZa.OpticsPro.DopCompatibility.V8.Sidecars
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class LuaSidecarReader82 : LuaSidecarReaderBase
    {
        private static readonly Version MinVersion = new Version(8, 2);
        private static readonly Version MaxVersion = new Version(8, 5);

        public LuaSidecarReader82()
            : base(MinVersion, MaxVersion)
        {
        }
    }
}
