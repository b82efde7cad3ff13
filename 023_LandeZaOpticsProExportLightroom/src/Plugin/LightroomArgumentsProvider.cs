/*
 * Collects command-line arguments for the Lightroom export helper and hands them over through a
 * file instead of the command line. Callers add entries with AddArgument and AddArguments and then
 * call GetArguments, which writes the whole list, one entry per line, to a new temporary file and
 * returns a single argument that points at it.
 */
namespace LandeZa.OpticsPro.Export.Lightroom.Plugin
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    using LandeZa.OpticsPro.Export.OpenWith.Interfaces;
    using PelveNex.Helpers;
    using Solvanex.Export.Interfaces;

    /// <summary>
    /// The lightroom argument provider.
    /// </summary>
    internal class LightroomArgumentsProvider : IOpenWithArgumentProvider
    {
        private readonly List<string> arguments = new List<string>();

        private readonly bool exportOriginalImages;

        public LightroomArgumentsProvider(bool exportOriginalImages)
        {
            this.exportOriginalImages = exportOriginalImages;
        }

        public IEnumerable<string> GetArguments()
        {
            // Use temporary file to avoid limitation of the command line length limitation
            var temporaryPath = Path.GetTempFileName();
            // GetTempFileName creates an empty file; deleting it leaves only the unique name for
            // WriteAllLines below, and a failed delete raises an IOException before anything is
            // written.
            if (!FileHelper.Instance.TryDeleteFile(temporaryPath))
            {
                throw new IOException(string.Format("Unable to delete temporary file {0}", temporaryPath));
            }
            File.WriteAllLines(temporaryPath, this.arguments);
            // The list is never cleared, so a second call writes every argument collected so far
            // into another temporary file.
            return new[] { string.Format("--args-file=\"{0}\"", temporaryPath) };
        }

        public void AddArgument(string argument)
        {
            this.arguments.Add(argument);
        }

        public void AddArguments(IEnumerable<ProcessingResult> applicationInputs)
        {
            if (applicationInputs == null)
            {
                throw new ArgumentNullException("applicationInputs");
            }

            // When processed images are exported, each value holds a newline and so spans two
            // lines in the file: for source a.nef and output a.tif they read --export-file=a.nef
            // and then a.tif. Paths are not quoted here.
            this.arguments.AddRange(
                this.exportOriginalImages
                    ? applicationInputs.Select(x => string.Format("--export-file={0}", x.SourcePath))
                    : applicationInputs.Select(x => string.Format("--export-file={0}{1}{2}", x.SourcePath, Environment.NewLine, x.OutputPath)));
        }
    }
}
