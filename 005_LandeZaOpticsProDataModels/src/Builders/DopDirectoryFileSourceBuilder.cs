using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;

using LandeZa.OpticsPro.Database.EF;
using LandeZa.OpticsPro.DataModels.Handlers;
using PelveNex.Extensibility;
using PelveNex.Logger.Extension;
using PelveNex.Uri;

using LandeZa.OpticsPro.Interfaces;
using PostSharp.Extensibility;
using PelveNex.CorrectionEngine;
using LandeZa.OpticsPro.DopCommon;

namespace LandeZa.OpticsPro.DataModels.Builders
{
    /// <summary>
    /// DopDirectoryFileSourceBuilder builds all the DopFileSource contained in given file path
    /// </summary>
    [HasInheritedAttribute]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class DopDirectoryFileSourceBuilder : IDopSourceBuilder
    {
        /// <summary>
        /// Only the last resolved directory is remembered, keyed by its path with the volume
        /// replaced by its serial, which saves rebuilding the folder chain for repeated calls on
        /// the same directory.
        /// </summary>
        private long lastFolderId;
        private string lastFolderPath;

        private readonly IDopVolumeService volumeService;
	    private readonly IDopFileSourceHandler fileSourceHandler;

		/// <summary>
		/// Initializes a new instance of the <see cref="DopDirectoryFileSourceBuilder" /> class.
		/// </summary>
		/// <param name="volumeService">The volume service.</param>
		/// <param name="fileSourceHandler">The file source handler.</param>
		/// <exception cref="System.ArgumentNullException">
		/// <paramref name="volumeService"/> can't be null.
		/// or
		/// <paramref name="fileSourceHandler"/> can't be null.
		/// </exception>
		[ImportingConstructor]
		public DopDirectoryFileSourceBuilder(IDopVolumeService volumeService, IDopFileSourceHandler fileSourceHandler)
		{
			if (volumeService == null)
			{
				throw new ArgumentNullException("volumeService");
			}

			if (fileSourceHandler == null)
			{
				throw new ArgumentNullException("fileSourceHandler");
			}

		    this.volumeService = volumeService;
			this.fileSourceHandler = fileSourceHandler;
		}

        /// <summary>
        /// Get source prefix
        /// </summary>
        /// <value>
        /// The source prefix
        /// </value>
        public string Prefix
        {
            get { return "dopfilesource"; }
        }
        /// <summary>
        /// Builds the source for given uri according to the type of source
        /// builds all the sources contained in the given uri
        /// </summary>
        /// <param name="directoryPathAsUri">The filesource uri.</param>
        /// <returns>
        /// An IDopSource list
        /// </returns>
        public IEnumerable<IDopSource> BuildDopSources(IDopUri directoryPathAsUri)
        {
            var directoryPath = directoryPathAsUri.ToWindowsPath();
            var mode = directoryPathAsUri.GetQueryValue("mode");
            // Only uris whose "mode" query value is "directory", in any case, are handled; any
            // other uri yields null, not an empty list.
            if (!"directory".Equals(mode, StringComparison.InvariantCultureIgnoreCase))
            {
                return null;
            }
            var folderId = -1L;

            if (volumeService.ReplaceVolumeWithSerial(directoryPath) == lastFolderPath)
            {
                folderId = lastFolderId;
            }
            else
            {
				EFDOPFolder folder = DopFolderHandler.Instance.CreateFullPath(directoryPath);
                if (folder != null)
                {
                    lastFolderId = folder.Id;
                    folderId = folder.Id;
                }
                else
                {
                    // When the folder chain cannot be created the call returns null and the
                    // remembered path stays unchanged.
                    Log.Helper.DataModels().Error("Unable to create EFDOPFolder objects for path: {0}", directoryPath);
                    return null;
                }
                lastFolderPath = volumeService.ReplaceVolumeWithSerial(directoryPath);
            }
            return fileSourceHandler.GetDirectorySources(directoryPath, folderId);
        }
    }
}
