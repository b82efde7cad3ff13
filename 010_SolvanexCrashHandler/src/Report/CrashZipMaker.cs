/*
 * Builds a crash report archive from every located ICrashReportSource for one CrashInfo. Save adds
 * each result's disk files or in-memory texts as entries. It writes the archive to the given
 * stream or to Filename and disposes every collected result. Any failure is logged and makes Save
 * return false.
 */
namespace Solvanex.CrashHandler.Report
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Solvanex.CrashHandler.Interfaces;
    using PelveNex.Extensibility;
    using PelveNex.Logger.Extension;
    using Ionic.Zip;
    using Ionic.Zlib;

    public class CrashZipMaker
    {
        private const string FileExtension = ".zip";

        private readonly IEnumerable<ICrashReportSource> sources;

        private readonly CrashInfo crashInfo;

        public CrashZipMaker(string filename, CrashInfo crash)
        {
            this.crashInfo = crash;
            this.sources = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModules<ICrashReportSource>(null);
            // Appends .zip when it is missing: "crash" becomes "crash.zip", while "crash.zip"
            // stays unchanged.
            this.Filename = this.ValidateFilename(filename);
        }

        public string Filename { get; private set; }

        public bool Save(string zipComments, MemoryStream outputStream = null)
        {
            // Collects every processed result so the finally block can dispose it, even when a
            // later source or the save throws.
            var zippedList = new List<IZippable>();
            try
            {
                using (var zipfile = new ZipFile { CompressionLevel = CompressionLevel.BestCompression })
                {
                    // Select is lazy, so each source's Process runs here, inside the try.
                    foreach (var source in this.sources.Select(source => source.Process(this.crashInfo)))
                    {
                        zippedList.Add(source);
                        // File results are checked first; a result that is neither kind adds no
                        // entries but is still disposed.
                        if (source is IFileZippable)
                        {
                            var file = source as IFileZippable;
                            foreach (var entry in file.Files)
                            {
                                // Key is a path on disk; the empty directory puts the entry at the
                                // archive root, and a non-empty Value renames it.
                                var zipEntry = zipfile.AddFile(entry.Key, string.Empty);
                                if (!string.IsNullOrEmpty(entry.Value))
                                {
                                    zipEntry.FileName = entry.Value;
                                }
                            }
                        }
                        else if (source is IContentZippable)
                        {
                            var content = source as IContentZippable;
                            foreach (var entry in content.Contents)
                            {
                                zipfile.AddEntry(entry.Key, entry.Value);
                            }
                        }
                    }

                    zipfile.Comment = zipComments;

                    if (outputStream != null)
                    {
                        zipfile.Save(outputStream);
                    }
                    else
                    {
                        // Create directory if doesn't exist
                        string directory = Path.GetDirectoryName(this.Filename);
                        // A bare name such as "crash.zip" has no directory part, so it is saved
                        // relative to the current directory.
                        if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
                        {
                            Directory.CreateDirectory(directory);
                        }

                        zipfile.Name = this.Filename;
                        zipfile.Save();
                    }
                }
            }
            catch (Exception exc)
            {
                Log.Helper.CrashHandler().Error("CrashZipMaker: Could not save zip file ({0}):\n{1}", this.Filename, exc.Message);
                return false;
            }
            finally
            {
                // Runs after the using block has saved and closed the archive, so files added by
                // path are read before their sources are disposed.
                foreach (var zippable in zippedList)
                {
                    zippable.Dispose();
                }
            }

            return true;
        }

        private string ValidateFilename(string filename)
        {
            if (!filename.EndsWith(FileExtension))
            {
                return filename + FileExtension;
            }

            return filename;
        }
    }
}
