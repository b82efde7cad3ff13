// Stand-in for Squirrel.Windows' SemanticVersion: the numeric version and its text.
namespace Squirrel
{
    using System;

    public class SemanticVersion : IComparable<SemanticVersion>
    {
        public SemanticVersion(Version version, string specialVersion = "")
        {
            this.Version = version;
            this.SpecialVersion = specialVersion ?? string.Empty;
        }

        public Version Version { get; }

        public string SpecialVersion { get; }

        public static SemanticVersion Parse(string text)
        {
            var dash = text.IndexOf('-');
            return dash < 0 ? new SemanticVersion(Version.Parse(text)) : new SemanticVersion(Version.Parse(text.Substring(0, dash)), text.Substring(dash + 1));
        }

        /// <summary>
        /// Compares only Version, unlike Squirrel, whose SemanticVersion also orders by
        /// SpecialVersion.
        /// </summary>
        public int CompareTo(SemanticVersion other) => this.Version.CompareTo(other.Version);

        public override string ToString() => this.SpecialVersion.Length == 0 ? this.Version.ToString() : this.Version + "-" + this.SpecialVersion;
    }
}
