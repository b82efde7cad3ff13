/*
 * Shared service contract for fetching CAF profiles. It exposes the profile configuration, the
 * known bodies, the available and out-of-date CAF entries, a bulk module update, and an
 * asynchronous download of chosen entries relative to a base URI.
 */
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using PelveNex.Interfaces;
using System;
using System.Collections.Generic;

namespace PelveNex.Profiles.Interfaces
{
    using Uri = System.Uri;

    [ExportModuleType]
    public interface IProfilesDownloader : IService, ISharedModule
    {
        IProfilesConfig ProfilesConfig
        {
            get;
        }
        IEnumerable<BodyInfos> AvailableBodies
        {
            get;
        }

        IEnumerable<ICafInfos> AvailableCafs
        {
            get;
        }

        IEnumerable<ICafInfos> OutOfDateCafs
        {
            get;
        }

        void UpdateAllModules();
        IFileDownloaderAsync DownloadAsync(Uri baseUri, IEnumerable<ICafInfos> cafInfos);
    }
}
