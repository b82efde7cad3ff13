using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Database.EF;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Thumbnail;

namespace LandeZa.OpticsPro.Thumbnail
{
    /// <summary>
    /// Create Preview to display thumbnail on <see cref="EFDOPInputItem"/>
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class DOPInputItemPreviewBuilder : IThumbnailBuilder
    {
        /// <summary>
        /// Only <see cref="IDopInputItem"/>
        /// </summary>
        public Type CompatibilityType
        {
            // Only EFDOPInputItem instances are handled by this builder.
            get { return typeof(EFDOPInputItem); }
        }

        /// <summary>
        /// Create a <see cref="IThumbnail"/> corresponding to <see cref="IDopInputItem"/>
        /// </summary>
        /// <param name="hasThumbnailObject"><see cref="IDopInputItem"/> on wich we want the thubnail</param>
        /// <returns>The <see cref="IThumbnail"/></returns>
        public IThumbnail GetThumbnail(IHasThumbnail hasThumbnailObject)
        {
            try
            {
                // An object that is not an IDopInputItem gets no thumbnail and returns null.
                var item = hasThumbnailObject as IDopInputItem;
                if (item != null)
                {
                    // The constructor throws when the source is not a file source; the catch turns
                    // that into a null result.
                    return new DOPInputItemThumbnail(item);
                }
            }
            catch (Exception)
            {
                // Do noting
            }
            return null;
        }
    }
}
