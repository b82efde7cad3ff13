namespace LandeZa.OpticsPro.Interfaces
{
	using PelveNex.Extensibility;
	using PelveNex.Extensibility.Attributes;
	using PelveNex.IO;
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Exported service for file system edits: creating and renaming folders, and deleting one or
	/// several file sources. Each edit returns a FileSystemProcessorAsyncData, and events mark when
	/// the service starts and finishes.
	/// </summary>
	[ExportModuleType]
	public interface IEditingService : IService
	{
		#region Events

		event Action EditingServiceStarted;

		event Action EditingServiceFinished;

		#endregion Events


		#region Public Methods

		FileSystemProcessorAsyncData CreateFolder(string baseFolderPath, string desiredNewFolderName);

		FileSystemProcessorAsyncData RenameFolder(string folderPath, string newFolderName, bool silent = false);

		FileSystemProcessorAsyncData DeleteSources(IEnumerable<IDopFileSource> sources);

		FileSystemProcessorAsyncData DeleteSource(IDopFileSource source);

		#endregion Public Methods
	}
}
