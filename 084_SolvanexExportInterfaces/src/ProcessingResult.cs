using System;

namespace Solvanex.Export.Interfaces
{
    /// <summary>
    /// Pairs a source path with its output path.
    /// </summary>
    public struct ProcessingResult
    {
        /// <summary>
        /// Chaining to this() zeroes the backing fields, so the auto-properties can be set inside
        /// the constructor.
        /// </summary>
        public ProcessingResult(String sourcePath, String outputPath) : this()
        {
            SourcePath = sourcePath;
            OutputPath = outputPath;
        }

        // make individual fields read-only
        public String SourcePath { get; private set; }
        public String OutputPath { get; private set; }
    }
}
