using System;
using System.ComponentModel.Composition;

using PelveNex.Extensibility;

using LandeZa.OpticsPro.Interfaces.Cache;

using PelveNex.Uri;

using Solvanex.Preview.Interfaces;
using Solvanex.Preview.Interfaces.Factories;

namespace Solvanex.Preview.Factories
{

    #region PreviewSourceFactory Class

    /// <summary>
    /// Factory of IPreviewSource
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class PreviewSourceFactory : IPreviewSourceFactory, ISharedModule
    {
        /// <summary>
        /// The profiles cache is handed to every preview source created here, so sources built by
        /// this factory share it.
        /// </summary>
        private readonly IProfilesCache profilesCache;

        [ImportingConstructor()]
        internal PreviewSourceFactory(IProfilesCache profilesCache)
        {
            if (profilesCache == null)
            {
                throw new ArgumentNullException("profilesCache");
            }

            this.profilesCache = profilesCache;
        }

        /// <summary>
        /// Creates a <see cref="IPreviewSource"/> associated to an image file.
        /// </summary>
        /// <param name="filePath">Image file path</param>
        /// <param name="mode">Preview source Mode.</param>
        /// <returns>A newly created <see cref="IPreviewSource"/> associated to the given parameters.</returns>
        public IPreviewSource Create(string filePath, string cafId, SourceMode mode)
        {
            // The source mode is put into the URI query, so the same file opened in different
            // modes gives different URIs. Source equality is still by reference, though.
            IDopUri solvanexUri = new DopUri("doppreviewimagecache", filePath, new DopUriQuery("mode", mode.ToString()));
            // cafId is passed through unchecked and may be null.
            return new PreviewSource(this.profilesCache, solvanexUri, cafId);
        }

        #endregion
    }
}
