/*
 * Exported service contract for the database file. It opens, closes, saves, reloads, moves, backs
 * up and restores the database, checks a file's version, and imports through importer descriptors.
 * The folder path and file name are separately settable, while DatabaseFullPath is read-only. The
 * import start and finish events carry an IDbImporterProgression.
 */
namespace LandeZa.OpticsPro.Interfaces
{
	using PelveNex.CorrectionEngine.Settings;
	using PelveNex.Extensibility;
	using PelveNex.Extensibility.Attributes;
	using System;
	using System.Collections.Generic;
	using LandeZa.OpticsPro.Interfaces.DbImporter;

	[ExportModuleType]
	public interface IDopDatabaseService : IService
	{

		#region Events

		event Action<IDbImporterProgression> ImportDatabaseStarted;

		event Action<IDbImporterProgression> ImportDatabaseFinished;

		event Action DatabaseClosed;

		#endregion Events

		#region Properties

		bool IsDatabaseOpened { get; }

		string DefaultDatabaseFolderPath { get; }

		string DefaultDatabaseFileName { get; }

		string DatabaseFolderPath { get; set; }

		string DatabaseFileName { get; set; }

		string DatabaseFullPath { get; }

		long CurrentDbVersion { get; }

		IEnumerable<IDbImporterDescriptor> ImportersDescriptors { get; }

		#endregion Properties

		#region Methods

		void SaveDatabase();

		/// <summary>
		/// Called with no argument, customDatabaseFullPath is null.
		/// </summary>
		bool OpenDatabase(string customDatabaseFullPath = null);

		void CloseDatabase();

		void SetDatabaseFullPath(string tempDb);

		void MoveDatabase(string destinationFolderPath);

		void ReloadDatabase();

		/// <summary>
		/// Returns a separate actualPath alongside the requested path. The time-suffix and
		/// overwrite options both default to false.
		/// </summary>
		bool BackupDatabase(string path, out string actualPath, bool addCurrentTimeSuffix = false, bool overwrite = false);

		bool RestoreDatabase(string path);

		bool TryGetDatabaseVersion(string databaseFilename, out long version, out bool isCurrentVersion);

		void ImportDatabase(string filePath, IDbImporterDescriptor importerDescriptor);

		void SetDatabaseFolder(string databaseFolder);

		void CommitWAL();

		void CreateDatabaseFromResource(string dbPath);

		#endregion Methods
	}
}
