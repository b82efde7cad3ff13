/*
 * Holds the image URI and, when a non-empty id is given, a profile borrowed from the profiles
 * cache. The profile is handed back to the cache on Dispose.
 */
using System;
using Solvanex.Preview.Interfaces;
using LandeZa.OpticsPro.Interfaces.Cache;
using PelveNex.CorrectionEngine.Interfaces.Calibration;
using PelveNex.Uri;

namespace Solvanex.Preview
{

  internal class PreviewSource : IPreviewSource
  {

    private readonly IProfilesCache profilesCache;

    public IDopUri Uri { get; private set; }

    public IProfile Profile { get; private set; }

    internal PreviewSource(IProfilesCache profilesCache, IDopUri uri, string cafId)
    {
      if (profilesCache == null) { throw new ArgumentNullException("profilesCache"); }
      if (uri == null) { throw new ArgumentNullException("uri"); }
      this.profilesCache = profilesCache;
      this.Uri = uri;
      if (!String.IsNullOrEmpty(cafId))
      {
        // With a null or empty id, Profile stays null and Dispose releases nothing.
        this.Profile = this.profilesCache.GetProfile(cafId, false);
      }
    }

    public void Dispose()
    {
      if (this.Profile != null)
      {
        this.profilesCache.ReleaseProfile(this.Profile);
      }
    }
  }
}
