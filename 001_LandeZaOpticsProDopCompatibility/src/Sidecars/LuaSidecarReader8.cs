/*
 * Reads Lua sidecars written by versions 7.0 through 8.1, passing that range to the base reader
 * and supplying its own stream. Before the base reader sees the text, the stream rewrites each
 * line that assigns OutputFormat a FileOutputSettings string, so that it becomes an empty table.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Text.RegularExpressions;

using DopCorrectionEngine.Settings.IO.Sidecars.Readers;

namespace LandeZa.OpticsPro.DopCompatibility.V8.Sidecars
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class LuaSidecarReader8 : LuaSidecarReaderBase
    {
        private static readonly Version MinV7Version = new Version(7, 0);
        private static readonly Version MaxV8Version = new Version(8, 1);
        public LuaSidecarReader8()
            : base(MinV7Version, MaxV8Version)
        {
        }

        protected override StreamReader CreateStream(string fullPath)
        {
            return new CustomizedStream(fullPath);
        }

        private class CustomizedStream : StreamReader
        {
            public CustomizedStream(string fullPath)
                : base(fullPath)
            {
            }
            static readonly Regex regex = new Regex("OutputFormat = \".*\\.FileOutputSettings\",");
            public override string ReadToEnd()
            {
                BaseStream.Position = 0;
                var builder = new System.Text.StringBuilder(4096);
                string lineText;
                while ((lineText = ReadLine()) != null)
                {
                    // The pattern is unanchored and the whole line is replaced. For example, '
                    // OutputFormat = "X.FileOutputSettings", -- note' becomes 'OutputFormat =
                    // {},', dropping the indentation and anything else on that line.
                    if (regex.IsMatch(lineText))
                    {
                        lineText = "OutputFormat = {},";
                    }
                    builder.AppendLine(lineText);
                }
                return builder.ToString();
            }
        }
    }
}
