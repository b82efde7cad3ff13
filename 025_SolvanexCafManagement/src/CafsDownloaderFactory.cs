/*
 * Hands out a new CafsDownloader on each request, passing on the profiles manager, profiles
 * downloader, analytics service and file helper that the factory holds. The importing constructor
 * supplies FileHelper.Instance, and the four-argument constructor accepts another file helper. The
 * factory is shared, so the downloaders it creates share these dependencies, while each one keeps
 * its own CAF list, origin and download state.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using PelveNex.Helpers;
using PelveNex.Interfaces;
using PelveNex.Profiles;
using PelveNex.Profiles.Interfaces;
using PostSharp.Patterns.Contracts;

namespace Solvanex.CafManagement
{

    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CafsDownloaderFactory : ICafsDownloaderFactory
    {
        private readonly IProfilesManager profilesManager;

        private readonly IProfilesDownloader profilesDownloader;

        private readonly Analytics.Interfaces.IAnalyticsService analyticsService;

        private readonly IFileHelper fileHelper;

        [ImportingConstructor]
        public CafsDownloaderFactory(IProfilesManager profilesManager, IProfilesDownloader profilesDownloader, Analytics.Interfaces.IAnalyticsService analyticsService)
            : this(profilesManager, profilesDownloader, analyticsService, FileHelper.Instance)
        {
        }

        public CafsDownloaderFactory(
            [NotNull] IProfilesManager profilesManager,
            [NotNull] IProfilesDownloader profilesDownloader,
            [NotNull] Analytics.Interfaces.IAnalyticsService analyticsService,
            [NotNull] IFileHelper fileHelper)
        {
            this.profilesManager = profilesManager;
            this.profilesDownloader = profilesDownloader;
            this.analyticsService = analyticsService;
            this.fileHelper = fileHelper;
        }

        /// <summary>
        /// Building the downloader already prepares its async download, but nothing is fetched
        /// until the caller invokes DownloadAsync.
        /// </summary>
        public ICafsDownloader Create(IEnumerable<ICafInfos> cafsToDownload, CafInstallOrigin origin)
        {
            return new CafsDownloader(profilesManager, profilesDownloader, analyticsService, fileHelper, cafsToDownload, origin);
        }
    }
}
