/*
 * Adapts the supplied metadata to IBody by copying its maker and body strings once, at
 * construction, into read-only properties.
 */
using Solvanex.Interfaces.Image.Metadata;
using LandeZa.OpticsPro.Interfaces.Metadata;
using PostSharp.Patterns.Contracts;

namespace Solvanex.Correction.Exif.Metadata
{
    internal class Body : IBody
    {
        public Body([NotNull] IDOPMetadata metadata)
        {
            this.Maker = metadata.Maker;
            this.Model = metadata.Body;
        }

        public string Maker { get; }
        public string Model { get; }
    }
}
