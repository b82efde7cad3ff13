using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.Common;
using System.Data.SQLite;

using PostSharp.Patterns.Diagnostics;

using LandeZa.OpticsPro.DopCompatibility.Common;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Database;

namespace LandeZa.OpticsPro.DopCompatibility.V8.Database
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DbUpgrader830 : DbUpgraderBase
    {
        public override long FromVersion
        {
            get { return 820; }
        }

        public override long ToVersion
        {
            get { return 830; }
        }

        [ImportingConstructor]
        public DbUpgrader830([ImportMany] IEnumerable<IDbVersionReader> versionReaders, IDopDatabaseService databaseService)
            : base(versionReaders, databaseService)
        {
        }

        [Log]
        protected override bool DoUpgrade(string path)
        {
            // The order matters. Indexes are dropped before the table text is rewritten and built
            // again afterwards. Duplicates are removed last, and the new indexes are not UNIQUE,
            // so existing duplicates do not stop them from being created.
            using (var connection = GetSqlConnection(path))
            {
                connection.Open();
                try
                {
					//remove all previous indexes for those tables
					RemoveIndexes(connection);

					//Change collate options for the tables
					ChangeCollateSetting(connection);

					//Create indexes with COLLATE NOCASE 
					CreateIndexes(connection);
					// upper() in SQLite folds only ASCII letters. Names that differ only in
					// accented letters therefore count as different.
					RemoveDuplicateFolders(connection);
					// A source counts as referenced only when its Id appears in
					// DOPSource_DOPFileSource. DOPItem is not consulted here.
					RemoveUnreferencedSources(connection);
					RemoveDuplicateSourceWithCasingDifferences(connection);
                }
                finally
                {
                    connection.Close();
                }
            }

            // Always reports success. Any SQL failure arrives as an exception from ExecuteNonQuery
            // instead.
            return true;
        }
		
		private void RemoveIndexes(SQLiteConnection connection)
		{
			using (var command = new SQLiteCommand(connection))
			{
				// There is no IF EXISTS, so all three indexes must exist. Otherwise the command
				// throws and the later steps do not run.
				command.CommandText = @"
BEGIN;
DROP INDEX [idx_DOPItem_Name];
DROP INDEX [idx_DOPSource_Name];
DROP INDEX [idx_DOPFolder_Name];
COMMIT;";
				Logger.Info("Removes indexes for DOPFolder, DOPSource and DOPItem tables");
				command.ExecuteNonQuery();
			}
		}
		
		private void ChangeCollateSetting(SQLiteConnection connection)
		{
			using (var command = new SQLiteCommand(connection))
			{
				// This edits the stored CREATE TABLE text directly. REPLACE matches only the exact
				// spellings 'NVARCHAR ( 255 )' and 'NVARCHAR ( 2147483647 )', with or without
				// brackets around Name. A table declared any other way keeps its collation and
				// raises no error. Stored rows are not rewritten.
				command.CommandText = @"
BEGIN;
PRAGMA writable_schema = 1;

UPDATE sqlite_master SET SQL=REPLACE(SQL, 'Name NVARCHAR ( 255 ) NOT NULL', 'Name NVARCHAR( 255 ) NOT NULL COLLATE NOCASE') WHERE name='DOPItem' OR name='DOPFolder';
UPDATE sqlite_master SET SQL=REPLACE(SQL, 'Name NVARCHAR ( 2147483647 ) NOT NULL', 'Name NVARCHAR( 2147483647 ) NOT NULL COLLATE NOCASE') WHERE name='DOPSource';

UPDATE sqlite_master SET SQL=REPLACE(SQL, '[Name] NVARCHAR ( 255 ) NOT NULL', '[Name] NVARCHAR( 255 ) NOT NULL COLLATE NOCASE') WHERE name='DOPItem' OR name='DOPFolder';
UPDATE sqlite_master SET SQL=REPLACE(SQL, '[Name] NVARCHAR ( 2147483647 ) NOT NULL', '[Name] NVARCHAR( 2147483647 ) NOT NULL COLLATE NOCASE') WHERE name='DOPSource';

PRAGMA writable_schema = 0;
COMMIT;";
				Logger.Info("Changing collate options for DOPFolder, DOPSource and DOPItem tables");
				command.ExecuteNonQuery();
			}
		}
		
		private void CreateIndexes(SQLiteConnection connection)
		{
			using (var command = new SQLiteCommand(connection))
			{
				// Each index states COLLATE NOCASE itself, so it does not depend on the rewritten
				// column definitions.
				command.CommandText = @"
BEGIN;
CREATE INDEX [idx_DOPItem_Name] ON [DOPItem] ([Name] COLLATE NOCASE);
CREATE INDEX [idx_DOPSource_Name] ON [DOPSource] ([Name] COLLATE NOCASE);
CREATE INDEX [idx_DOPFolder_Name] ON [DOPFolder] ([Name] COLLATE NOCASE);
COMMIT;";
				Logger.Info("Create indexes for DOPFolder, DOPSource and DOPItem tables");
				int res = command.ExecuteNonQuery();
				Logger.Info("{0} lines modified", res);
			}
		}
		
		/// <summary>
        /// Removes duplicate DOPFolder entries given a parent folder and a folder name (that may only differ with Casing of letters)
        /// It keeps the DOPFolder whith the max id (those with the lowest ids were removed because not referenced)
        /// </summary>
        /// <param name="connection"></param>
        private void RemoveDuplicateFolders(SQLiteConnection connection)
        {
            using (var command = new SQLiteCommand(connection))
            {
                //DOPFolderToKeep represents the DOPFolder we want to keep (the one with the max Id)
                //DOPFolder represents the DOPFolder we want to delete
                //Notice that there is no difference of id that can be computed so we need to construct
                //the aggregate sub-query
                command.CommandText = @"
DELETE from DOPFolder where DOPFolder.Id in
(
    SELECT DOPFolder.Id
    FROM DOPFolder, DOPFolder as DOPFolderToKeep
    Where DOPFolder.ParentFolderId = DOPFolderToKeep.ParentFolderId
    AND upper(DOPFolder.name) = upper(DOPFolderToKeep.name)
    AND DOPFolderToKeep.Id in 
    (
        SELECT max(Id)
        From DOPFolder
        GROUP BY ParentFolderId, upper(name)
        having count(*) > 1
    )
    AND DOPFolder.id not in 
    (
        SELECT max(Id)
        From  DOPFolder
        GROUP BY ParentFolderId, upper(name)
        having count(*) > 1
    )
);
";
                Logger.Info("Remove duplicate folders with only casing differences");
                command.ExecuteNonQuery();
            }
        }
		
		/// <summary>
        /// Removes DOPSource entries whith are not use by any DOPItem
        /// </summary>
        /// <param name="connection"></param>
        private void RemoveUnreferencedSources(SQLiteConnection connection)
        {
            using (var command = new SQLiteCommand(connection))
            {
                command.CommandText = @"
DELETE from DopSource 
Where DOPSource.Id not in
(
    Select Id from DOPSource_DOPFileSource
);";
                Logger.Info("Removing all unreferenced DopSource");
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Removes duplicate DOPSource entries given a file name and its parent folder
        /// If an item correspond to the this source, the item is deleted too
        /// The source to keep is the one with the maximum Id (those with the lowest ids were removed because not referenced)
        /// Notice that the sqlite does not handle diacritics with the LOWER function
        /// </summary>
        /// <param name="connection"></param>
        private void RemoveDuplicateSourceWithCasingDifferences(SQLiteConnection connection)
        {
            using (var command = new SQLiteCommand(connection))
            {
                // Sources are grouped by upper(Name) and the ParentFolderId of their
                // DOPSource_DOPFileSource row. The highest Id in each group is kept. Only sources
                // that have such a row can match, and a NULL ParentFolderId never matches.
                command.CommandText = @"
DELETE from DOPSource where DOPSource.Id in
(
    Select DOPSource.Id
    from DOPSource, DOPSource as siblingsSource, DOPSource_DOPFileSource, DOPSource_DOPFileSource as sublingsFileSource
    Where DOPSource_DOPFileSource.id = DOPSource.Id
    AND siblingsSource.Id = sublingsFileSource.Id
    AND upper(siblingsSource.name) = upper(DOPSource.Name)
    AND sublingsFileSource.ParentFolderId = DOPSource_DOPFileSource.ParentFolderId
    And siblingsSource.Id in
    (
        Select max(DOPSource.Id)
        from DOPSource_DOPFileSource, DOPSource
        Where DOPSource_DOPFileSource.Id = DOPSource.Id
        Group by upper(DOPSource.Name), DOPSource_DOPFileSource.ParentFolderId
        Having count(*) > 1
    )
    And DOPSource.Id not in
    (
        Select max(DOPSource.Id)
        from DOPSource_DOPFileSource, DOPSource
        Where DOPSource_DOPFileSource.Id = DOPSource.Id
        Group by upper(DOPSource.Name), DOPSource_DOPFileSource.ParentFolderId
        Having count(*) > 1
    )
);";
                Logger.Info("Removing all DopSources and DopItems with only casing differences");
                command.ExecuteNonQuery();
            }
        }
    }
}
