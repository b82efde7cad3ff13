/*
 * Filters dropped data down to the paths that the correction engine's image reader reports as
 * supported, and checks whether a set of paths shares one folder. The command-data overload
 * converts to drop data and defers to the drop-data overload.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Collections.Generic;

using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Commands;
using PelveNex.Extensibility;
using PostSharp.Patterns.Model;
using PelveNex.CorrectionEngine.Image;

namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.Commands {
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CommandDataChecker : ICommandDataChecker {
        public IEnumerable<string> GetSupportedImageFiles(IDropCommandData commandData) {
            return this.GetSupportedImageFiles(commandData?.ToDropData());
        }

        public IEnumerable<string> GetSupportedImageFiles(IDropData dropData) {
            // Anything other than a sequence of strings, including null drop data, yields an empty
            // result.
            var files = dropData?.Data as IEnumerable<string>;
            if (files!=null && files.Any()) {
                // The filter is lazy, so support is checked again each time the result is
                // enumerated.
                return files.Where(path=>ImageIO.Instance.IsImageSupported(path)==PelveNex.CorrectionEngine.Image.SupportedImageState.Supported);
            }
            return Enumerable.Empty<string>();
        }

        public bool AreFilesFromSameFolder(IEnumerable<string> files) {
            // An empty sequence returns false rather than true.
            if (files.Any()) {
                var folderPath = Path.GetDirectoryName(files.First());
                return files.All(file => String.Compare(Path.GetDirectoryName(file), folderPath, StringComparison.InvariantCultureIgnoreCase) == 0);
            }
            return false;
        }
    }
}
