/*
 * Turns a Squirrel RELEASES file into the versions of its full packages. Each non-blank line has
 * comments stripped and must match a hash, a file name and a size. URLs are reduced to their last
 * path segment. Delta packages and names that do not parse as a System.Version are dropped.
 */
namespace Solvanex.ApplicationUpdate.SquirrelClass
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using PelveNex.Extensibility;
    using PelveNex.Logger.Extension;
    using Solvanex.ApplicationUpdate.Interfaces.SquirrelClass;

    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ReleaseFileParser : IReleaseFileParser
    {
        /// <summary>
        /// Forty hex digits, then the file name, then the size in bytes, then optional trailing
        /// carriage returns. The three groups are the hash, the name and the size.
        /// </summary>
        private static readonly Regex EntryRegex = new Regex(@"^([0-9a-fA-F]{40})\s+(\S+)\s+(\d+)[\r]*$", RegexOptions.Compiled);
        private static readonly Regex CommentRegex = new Regex(@"#.*$", RegexOptions.Compiled);

        public IEnumerable<Version> ParseReleaseFile(string releasesFile)
        {
            Version[] result = null;
            try
            {
                // ToArray runs the parsing inside the try, so exceptions thrown by
                // ParseReleaseEntry are logged here too. In that case null, not an empty sequence,
                // is returned.
                result = File.ReadAllLines(releasesFile).Where(x => !string.IsNullOrWhiteSpace(x)).Select(this.ParseReleaseEntry).Where(x => x != null).ToArray();
            }
            catch (Exception ex)
            {
                Log.Helper.ApplicationUpdate().Error(ex);
            }

            return result;
        }

        private Version ParseReleaseEntry(string entry)
        {
            // Removes everything from the first '#' onward, so a comment-only line becomes empty
            // and is skipped.
            entry = CommentRegex.Replace(entry, string.Empty);
            if (string.IsNullOrWhiteSpace(entry))
            {
                return null;
            }

            var m = EntryRegex.Match(entry);
            if (!m.Success)
            {
                Log.Helper.ApplicationUpdate().Error(new Exception("Invalid release entry: " + entry));
                return null;
            }

            if (m.Groups.Count != 4)
            {
                throw new Exception("Invalid release entry: " + entry);
            }

            var filename = m.Groups[2].Value;
            if (this.IsHttpUrl(filename))
            {
                // NB: Url.GetFileName is an extension method in the Squirrel codebase, so I
                // just wrote my own.
                var fileNameStartIndex = filename.LastIndexOf("/", StringComparison.Ordinal) + 1;
                try
                {
                    filename = filename.Substring(fileNameStartIndex);
                }
                catch (Exception ex)
                {
                    Log.Helper.ApplicationUpdate().Error(ex);
                }
            }

            if (filename.IndexOfAny(Path.GetInvalidFileNameChars()) > -1)
            {
                throw new Exception("Filename can either be an absolute HTTP[s] URL, *or* a file name");
            }

            if (filename.EndsWith("-delta.nupkg", StringComparison.InvariantCultureIgnoreCase))
            {
                return null;
            }

            // With a package id of Foo, Foo-1.2.3-full.nupkg becomes 1.2.3. A suffix such as
            // 1.2.3-beta fails Version.TryParse, and the entry is skipped.
            if (!Version.TryParse((((filename.Replace(Solvanex.ApplicationUpdate.Properties.Settings.Default.NugetPackageId + "-", string.Empty)).Replace(".nupkg", string.Empty)).Replace("-full", string.Empty)), out Version result))
            {
                return null;
            }

            return result;
        }

        private bool IsHttpUrl(string urlOrPath)
        {
            if (!Uri.TryCreate(urlOrPath, UriKind.Absolute, out Uri uri))
            {
                return false;
            }

            return uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps;
        }
    }
}
