using System.Collections.Generic;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using PelveNex.Profiles;

namespace Solvanex.CafManagement
{
    [ExportModuleType]
    public interface ICafsDownloaderFactory : ISharedModule
    {
        /// <summary>
        /// A downloader of the given CAFs; the origin is the install method sent to analytics.
        /// </summary>
        ICafsDownloader Create(IEnumerable<ICafInfos> cafsToDownload, CafInstallOrigin origin);
    }
}
