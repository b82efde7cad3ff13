/*
 * Pairs an image URI with an optional profile fetched from the profiles cache by cafId, and hands
 * the profile back to the cache on Dispose.
 */
using System;

using LandeZa.OpticsPro.Interfaces.Cache;

using PelveNex.CorrectionEngine.Interfaces.Calibration;
using PelveNex.Uri;

using Solvanex.Preview.Interfaces;

namespace Solvanex.Preview.Viewer
{
    public class PreviewSource : IPreviewSource
    {
        private readonly IProfilesCache profilesCache;

        public PreviewSource(IProfilesCache profilesCache, IDopUri uri, string cafId)
        {
            if(profilesCache == null)
            {
                throw new ArgumentNullException("profilesCache");
            }

            if(uri == null)
            {
                throw new ArgumentNullException("uri");
            }

            this.profilesCache = profilesCache;

            this.Uri = uri;
            // A null or empty cafId leaves Profile null, so Dispose has nothing to release.
            if (!string.IsNullOrEmpty(cafId))
            {
                this.Profile = this.profilesCache.GetProfile(cafId, false);
            }
        }

        public IDopUri Uri { get; private set; }

        public IProfile Profile { get; private set; }

        public void Dispose()
        {
            if (this.Profile != null)
            {
                this.profilesCache.ReleaseProfile(this.Profile);
            }
        }
    }
}
