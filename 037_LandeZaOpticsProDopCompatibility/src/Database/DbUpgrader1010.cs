/*
 * Moves the database from version 1000 to 1010 by clearing IsUpToDate on every Metadatas row whose
 * StoreCannotProcessReason is not zero, then logs how many rows changed. An exception during the
 * update is logged and turned into a false result. DbUpgrader1030 derives from this class and
 * calls this DoUpgrade first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.SQLite;
using LandeZa.OpticsPro.DopCompatibility.Common;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Database;
using IDopDbService = LandeZa.OpticsPro.Interfaces.IDopDatabaseService;
using IDbVersionReader = LandeZa.OpticsPro.Interfaces.Database.IDbVersionReader;

namespace LandeZa.OpticsPro.DopCompatibility.V10.Database
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DbUpgrader1010 : DbUpgraderBase
    {
        [ImportingConstructor]
        public DbUpgrader1010([ImportMany] IEnumerable<IDbVersionReader> versionReaders, IDopDbService databaseService)
            : base(versionReaders, databaseService)
        {
        }

        public override long FromVersion
        {
            get { return 1000; }
        }

        public override long ToVersion
        {
            get { return 1010; }
        }

        protected override bool DoUpgrade(string path)
        {
            using (SQLiteConnection connection = GetSqlConnection(path))
            {
                connection.Open();

                try
                {
                    InvalidateUnsupportedImages(connection);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "Unable to upgrade database to version 1010");
                    return false;
                }
                finally
                {
                    connection.Close();
                }
            }

            return true;
        }

        private void InvalidateUnsupportedImages(SQLiteConnection connection)
        {
            using (SQLiteCommand command = new SQLiteCommand(connection))
            {
                // all metadata with store and process reason different of Supported must be invalidate
                command.CommandText = "UPDATE Metadatas SET IsUpToDate = 0 WHERE StoreCannotProcessReason != 0";
                // ExecuteNonQuery returns the number of rows the UPDATE changed, and that count is
                // what gets logged.
                int nbInvalidatedItem = command.ExecuteNonQuery();
                Logger.Info("Invalidated {0} unsupported items", nbInvalidatedItem);
            }
        }
    }
}
