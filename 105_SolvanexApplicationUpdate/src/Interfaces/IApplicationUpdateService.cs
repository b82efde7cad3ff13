using System;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

namespace Solvanex.ApplicationUpdate.Interfaces
{
    /// <summary>
    /// Service handling the logic of checking for application update
    /// </summary>
    [ExportModuleType]
    public interface IApplicationUpdateService : IService, ISharedModule
    {
        /// <summary>
        /// Gets called when [new update downloaded].
        /// </summary>
        event Action<bool> NewUpdateDownloaded;

        /// <summary>
        /// Gets called when [new update installed].
        /// </summary>
        event Action<bool> NewUpdateInstalled;

        /// <summary>
        /// Gets a value indicating whether this instance has successfully downloaded.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has successfully downloaded; otherwise, <c>false</c>.
        /// </value>
        bool IsNewUpdateDownloaded { get; }

        /// <summary>
        /// Gets a value indicating whether this instance has updated.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has updated; otherwise, <c>false</c>.
        /// </value>
        bool IsNewUpdateInstalled { get; }

        /// <summary>
        /// Gets a value indicating whether this instance if update is started.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has updated; otherwise, <c>false</c>.
        /// </value>
        bool IsNewUpdateStarted { get; }

        /// <summary>
        /// Gets the release note path.
        /// </summary>
        /// <value>
        /// The release note path.
        /// </value>
        string ReleaseNotePath { get; }
    }
}
