/*
 * Lua sidecar reader limited to version 11.0, passing the same minimum and maximum to
 * LuaSidecarReaderBase and adding no members of its own.
 */
namespace LandeZa.OpticsPro.DopCompatibility.V11.Sidecars
{
    using System;
    using System.ComponentModel.Composition;
    using DopCorrectionEngine.Settings.IO.Sidecars.Readers;
    using PostSharp.Extensibility;

    [PartCreationPolicy(CreationPolicy.Shared)]
    public class LuaSidecarReader11 : LuaSidecarReaderBase
    {
        public LuaSidecarReader11()
            : base(MinVersion, MaxVersion)
        {
        }

        /// <summary>
        /// These are declared after the constructor, but as static fields they are set before any
        /// instance is built, so base receives 11.0 for both bounds.
        /// </summary>
        private static readonly Version MinVersion = new Version(11, 0);

        private static readonly Version MaxVersion = new Version(11, 0);
    }
}
