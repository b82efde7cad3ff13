namespace LandeZa.OpticsPro.DopCommon.Helpers
{
    using System;
    using System.ComponentModel.Composition;

    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.Helpers;
    using LandeZa.OpticsPro.Interfaces.Metadata;

    /// <summary>
    /// The rating helper module: an item's rating comes from one of three sources, in priority
    /// order: the rating given in this application (the item's Rating, stored in the catalogue),
    /// then the rating of the XMP sidecar, then the EXIF rating of the image file. The XMP and EXIF
    /// ratings are read from the source's metadata; a negative value (rejected) is no rating, and
    /// a value above 5 counts as 5 stars.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class RatingHelper : IRatingHelper
    {
        private const int MaxStars = (int)Rating.Rating5;

        /// <summary>
        /// Null when no source holds a rating.
        /// </summary>
        public Rating? GetRating(IDopItem dopItem)
        {
            if (this.HasDopRating(dopItem))
            {
                return dopItem.Rating;
            }

            var metadata = GetMetadata(dopItem);
            if (metadata == null)
            {
                return null;
            }

            return ToRating(metadata.XmpRating) ?? ToRating(metadata.Rating);
        }

        /// <summary>
        /// An item rated in this application has a rating other than Nothing.
        /// </summary>
        public bool HasDopRating(IDopItem dopItem)
        {
            if (dopItem == null)
                throw new ArgumentNullException("dopItem");

            return dopItem.Rating != Rating.Nothing;
        }

        public bool HasXmpRating(IDopItem dopItem)
        {
            var metadata = GetMetadata(dopItem);
            return metadata != null && ToRating(metadata.XmpRating) != null;
        }

        public bool HasExifRating(IDopItem dopItem)
        {
            var metadata = GetMetadata(dopItem);
            return metadata != null && ToRating(metadata.Rating) != null;
        }

        private static IDOPMetadata GetMetadata(IDopItem dopItem)
        {
            if (dopItem == null)
                throw new ArgumentNullException("dopItem");

            var holder = dopItem.Source as IDopMetadataHolder;
            return holder == null ? null : holder.Metadata;
        }

        private static Rating? ToRating(int? stars)
        {
            if (!stars.HasValue || stars.Value < 0)
            {
                return null;
            }

            return (Rating)Math.Min(stars.Value, MaxStars);
        }
    }
}
