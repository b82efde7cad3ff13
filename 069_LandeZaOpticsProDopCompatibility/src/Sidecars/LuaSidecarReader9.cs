/*
 * Reads Lua sidecars of exactly version 9.0 by passing the range 9.0 to 9.0 to
 * LuaSidecarReaderBase, which holds all the reading logic.
 */
using System;
using System.ComponentModel.Composition;
using DopCorrectionEngine.Settings.IO.Sidecars.Readers;

namespace LandeZa.OpticsPro.DopCompatibility.V9.Sidecars
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class LuaSidecarReader9 : LuaSidecarReaderBase
    {
        private static readonly Version MinVersion = new Version(9, 0);
        private static readonly Version MaxVersion = new Version(9, 0);

        public LuaSidecarReader9() : base(MinVersion, MaxVersion)
        {
        }
    }
}
