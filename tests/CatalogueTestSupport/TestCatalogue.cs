using System;
using System.Data.SQLite;
using System.IO;
using LandeZa.OpticsPro.Database;

namespace CatalogueTestSupport
{
    public static class TestCatalogue
    {
        /// <summary>
        /// A new catalogue at the path, as a new installation creates it from 061's schema, and the
        /// test's own rows.
        /// </summary>
        public static string Create(string path, string rows = "")
        {
            using (var stream = typeof(DOPDB).Assembly.GetManifestResourceStream("EF.DOPDBSchema.sql"))
            using (var reader = new StreamReader(stream))
            using (var connection = new SQLiteConnection("data source=\"" + path + "\""))
            {
                connection.Open();
                using (var command = new SQLiteCommand(reader.ReadToEnd() + rows, connection))
                {
                    command.ExecuteNonQuery();
                }
            }

            return path;
        }
    }

    /// <summary>
    /// A test's own temporary folder, where it makes its catalogue; after the test the catalogue is
    /// closed and the folder removed.
    /// </summary>
    public abstract class CatalogueFolderTest : IDisposable
    {
        protected readonly string folder;

        protected CatalogueFolderTest()
        {
            folder = Path.Combine(Path.GetTempPath(), GetType().Name + "-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            DOPDB.Instance.Terminate(false);
            try
            {
                Directory.Delete(folder, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
