/*
 * Metadata holding a settable optional rating with a Changed event, plus flags that tell whether
 * Dop, XMP or EXIF holds a rating.
 */
using System;
using LandeZa.OpticsPro.Interfaces;

namespace Solvanex.Interfaces.Image.Metadata
{
    public interface IRating : IMetadata
    {
        Rating? Current { get; set; }

        event Action Changed;

        bool HasDopRating { get; }
        bool HasXmpRating { get; }
        bool HasExifRating { get; }
    }
}
