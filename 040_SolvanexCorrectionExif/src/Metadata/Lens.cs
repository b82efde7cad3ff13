/*
 * Reads lens data once, at construction. The model is the source's module description only for raw
 * or body-calibrated images and is empty otherwise; the focal length is copied from the metadata
 * as it is.
 */
#region Usings

using Solvanex.Interfaces.Image.Metadata;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Metadata;
using PostSharp.Patterns.Contracts;

#endregion

namespace Solvanex.Correction.Exif.Metadata
{
    internal class Lens : ILens
    {
        public Lens([NotNull] IDOPMetadata metadata, IDopSingleSource source)
        {
            this.Model = metadata.IsRaw || metadata.IsBodyCalibrated 
                ? source.ModuleDescription
                : string.Empty;

            this.FocalLength = metadata.FocalLength;
        }

        public string Model { get; }

        public double? FocalLength { get; }
    }
}
