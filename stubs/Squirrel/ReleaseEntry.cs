// Stand-in for Squirrel.Windows' ReleaseEntry: one line of a RELEASES file
// ("<sha1> <package>-<version>[-delta|-full].nupkg <size>").
namespace Squirrel
{
    using System;
    using System.Text.RegularExpressions;

    public class ReleaseEntry
    {
        private static readonly Regex EntryRegex = new Regex(@"^([0-9a-fA-F]{40})\s+(\S+)\s+(\d+)\s*$");
        private static readonly Regex NameRegex = new Regex(@"^(.+?)-(\d+(\.\d+){1,3}(-[A-Za-z][\w.]*)?)(-(full|delta))?\.nupkg$", RegexOptions.IgnoreCase);

        public ReleaseEntry(string sha1, string filename, long filesize)
        {
            var name = NameRegex.Match(filename);
            if (!name.Success)
            {
                throw new FormatException("Invalid release file name: " + filename);
            }

            this.SHA1 = sha1;
            this.Filename = filename;
            this.Filesize = filesize;
            this.PackageName = name.Groups[1].Value;
            this.Version = SemanticVersion.Parse(name.Groups[2].Value);
            this.IsDelta = string.Equals(name.Groups[6].Value, "delta", StringComparison.OrdinalIgnoreCase);
        }

        public string SHA1 { get; }

        public string Filename { get; }

        public long Filesize { get; }

        public bool IsDelta { get; }

        public string PackageName { get; }

        public SemanticVersion Version { get; }

        public static ReleaseEntry ParseReleaseEntry(string entry)
        {
            var hash = entry.IndexOf('#');
            entry = (hash < 0 ? entry : entry.Substring(0, hash)).Trim();
            if (entry.Length == 0)
            {
                return null;
            }

            var m = EntryRegex.Match(entry);
            if (!m.Success)
            {
                throw new FormatException("Invalid release entry: " + entry);
            }

            var filename = m.Groups[2].Value;
            // Any URL or folder part before the last slash is dropped here and not kept, while
            // Squirrel keeps it as the entry's BaseUrl.
            filename = filename.Substring(filename.LastIndexOf('/') + 1);
            return new ReleaseEntry(m.Groups[1].Value, filename, long.Parse(m.Groups[3].Value));
        }
    }
}
