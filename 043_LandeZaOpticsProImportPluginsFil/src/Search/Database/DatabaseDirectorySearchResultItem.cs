using System;
using System.Threading;
using System.Threading.Tasks;

using LandeZa.OpticsPro.Interfaces;
using PelveNex.Helpers;
using PelveNex.Interfaces;
using PelveNex.Logger.Extension;
using FSImportPluginProperties = LandeZa.OpticsPro.ImportPlugins.FileSystem.Properties.Settings;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.Search.Database
{
    /// <summary>
    /// Represents a <see cref="IDatabaseDirectorySearchResultItem" /> for a <see cref="IDopFolder" />.
    /// </summary>
    internal class DatabaseDirectorySearchResultItem : IDatabaseDirectorySearchResultItem
    {
        #region Static properties

        /// <summary>
        /// -1 is the infinite timeout for Task.Wait, so local volumes are waited on without limit.
        /// </summary>
        private const int LocalAvailabilityTimeout = -1;
        private readonly int networkAvailabilityTimeout;

        #endregion

        #region Fields

        private readonly IDopFolder folder;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseDirectorySearchResultItem" /> class.
        /// </summary>
        /// <param name="folder">An <see cref="IDopFolder" /> instance.</param>
        public DatabaseDirectorySearchResultItem([NotNull] IDopFolder folder)
        {
            this.folder = folder;

            // Read from application settings for each item; the default is 500 ms.
            networkAvailabilityTimeout = FSImportPluginProperties.Default.NetworkAvailabilityTimeout;

            // Id is the normalized path, whereas Path is the raw FullPath; duplicate detection in
            // the query uses Path, not Id.
            Id = PathHelper.NormalizePath(folder.FullPath);
        }

        #endregion

        #region IDatabaseDirectorySearchResultItem

        /// <summary>
        /// Gets the availability of the item.
        /// </summary>
        public DatabaseDirectoryAvailability Availability
        {
            get;
            private set;
        }

        #endregion

        #region IFileSystemDirectorySearchResultItem Members

        /// <summary>
        /// Gets the display path to which the search result item belongs.
        /// </summary>
        public string DisplayPath
        {
            get { return Path; }
        }

        /// <summary>
        /// Gets the name of the search result item.
        /// </summary>
        public string Name
        {
            get { return folder.Name; }
        }

        /// <summary>
        /// Gets the path to the search result item.
        /// </summary>
        public string Path
        {
            get { return folder.FullPath; }
        }

        #endregion

        #region ISearchResultItem Members

        /// <summary>
        /// Retrieves a string uniquely identifying the item in the directory.
        /// </summary>
        public string Id
        {
            get;
            private set;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Updates the availability of the <see cref="IDopFolder" /> represented by the <see cref="DatabaseDirectorySearchResultItem" />.
        /// </summary>
        /// <param name="directoryHelper">A <see cref="IDirectoryHelper" />.</param>
        /// <param name="cancellationToken">A <see cref="CancellationToken" /> allowing to cancel the operation.</param>
        public void UpdateAvailability(IDirectoryHelper directoryHelper, CancellationToken cancellationToken)
        {
            Availability = ComputeAvailability(directoryHelper, cancellationToken);
        }

        /// <summary>
        /// Retrieve the availability state of a folder.
        /// </summary>
        private DatabaseDirectoryAvailability ComputeAvailability(IDirectoryHelper directoryHelper, CancellationToken cancellationToken)
        {
            try
            {
                // GetVolume may throw; any exception, here or below, is reported as NotConnected.
                IDopVolume folderVolume = folder.GetVolume();

                // Runs on a separate task so that a hung volume can be abandoned once the timeout
                // expires. The token is not passed to the task, so abandoned work keeps running in
                // the background. The volume is passed as the task's state object.
                Task<DatabaseDirectoryAvailability> availabilityTask = new Task<DatabaseDirectoryAvailability>(
                    (object x) => ComputeFolderAvailability(x as IDopVolume, directoryHelper),
                    folderVolume);

                availabilityTask.Start();

                // When Wait returns false the outcome is Timeout. Cancellation makes Wait throw
                // OperationCanceledException, and a faulted task makes it throw
                // AggregateException; both end in the catch as NotConnected.
                return availabilityTask.Wait(ComputeAvailabilityTimeout(folderVolume), cancellationToken) ?
                    availabilityTask.Result : DatabaseDirectoryAvailability.Timeout;
            }
            catch (Exception ex)
            {
                Log.Helper.FSImportPlugin().Info(ex, "Unable to retrieve volume for '{0}'", folder.Name);
                return DatabaseDirectoryAvailability.NotConnected;
            }
        }

        /// <summary>
        /// Computes the availability timeout of a potential volume containing the folder.
        /// </summary>
        private int ComputeAvailabilityTimeout(IDopVolume volume)
        {
            // Any type other than Network, including unrecognized types, is given the unlimited
            // local wait.
            if (volume.Type != VolumeType.Network)
            {
                return LocalAvailabilityTimeout;
            }

            return networkAvailabilityTimeout;
        }

        /// <summary>
        /// Computes the availability of a potential volume containing the folder.
        /// </summary>
        private DatabaseDirectoryAvailability ComputeFolderAvailability(IDopVolume volume, IDirectoryHelper directoryHelper)
        {
            // The volume is checked first so that Exists is not attempted on a disconnected
            // volume. NotFound therefore means the volume is reachable but the folder is gone.
            if (volume.IsAvailable(directoryHelper))
            {
                if (directoryHelper.Exists(Path))
                {
                    return DatabaseDirectoryAvailability.Available;
                }
                else
                {
                    return DatabaseDirectoryAvailability.NotFound;
                }
            }
            else
            {
                return DatabaseDirectoryAvailability.NotConnected;
            }
        }

        #endregion
    }
}
