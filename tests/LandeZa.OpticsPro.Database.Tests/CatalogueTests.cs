/*
 * Checks the catalogue layer end to end: each test writes a fresh file in the base class's folder,
 * opens it through DOPDB and asserts what is stored, searched, reported or refused. Items come
 * from NewItem, whose entities need the service locator that Program starts. Beyond that, the
 * tests check an image-support check that reads both stored dimensions and the file on disk, and
 * that a file held by another SQLite connection is refused.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using CatalogueTestSupport;
using LandeZa.OpticsPro.Database.EF;
using LandeZa.OpticsPro.Database.Functions;
using LandeZa.OpticsPro.Interfaces.Thumbnail;
using Xunit;

namespace LandeZa.OpticsPro.Database.Tests
{
    /// <summary>
    /// The catalogue (job C1): DOPDB opens a catalogue file through the Entity Framework model
    /// shipped with the part, saves items and finds them again; a wrong or locked file is refused.
    /// DOPDB is one instance per process, so these tests run one after the other.
    /// </summary>
    [Collection("DOPDB")]
    public class CatalogueTests : CatalogueFolderTest
    {
        public CatalogueTests()
        {
            // Reading Locator starts the lazy locator before any entity is built, since NewItem
            // asks it for the thumbnail service.
            Assert.NotNull(Program.Locator);
        }

        /// <summary>A new catalogue, as a new installation creates it from the part's schema.</summary>
        private string CreateCatalogue()
        {
            // Each call uses the same file name, so the test that needs two catalogues names its
            // second file itself.
            return TestCatalogue.Create(Path.Combine(folder, "OpticsProDB.opdb"));
        }

        private static EFDOPInputItem NewItem(long id, string name)
        {
            var thumbnails = Program.Locator.GetService<IThumbnailService>();
            return new EFDOPInputItem(thumbnails)
            {
                Id = id,
                CreationDate = DateTime.UtcNow,
                ModificationDate = DateTime.UtcNow,
                Name = name,
                Uuid = Guid.NewGuid().ToString().ToUpper()
            };
        }

        [Fact]
        public void NewCatalogueOpensTakesAnItemAndFindsItAgain()
        {
            var path = CreateCatalogue();

            // The file is verified first, without opening it, then opened; the version is the one
            // a new catalogue reports.
            Assert.True(DOPDB.Instance.VerifyDatabaseFile(path));
            Assert.True(DOPDB.Instance.OpenDatabase(path));
            Assert.Equal(1100L, DOPDB.DatabaseVersion);

            var item = NewItem(1, "DSC_0001.NEF");
            DOPDB.EDMContext.AddToItems(item);
            DOPDB.Instance.SaveChanges();
            // Closing and reopening makes the query below read what was saved to the file, not the
            // item still held in memory.
            DOPDB.Instance.Terminate();

            Assert.True(DOPDB.Instance.OpenDatabase(path));
            var found = DOPDB.EDMContext.Items.OfType<EFDOPInputItem>().Single(i => i.Uuid == item.Uuid);
            Assert.Equal("DSC_0001.NEF", found.Name);
            // The loaded item also has its settings object, not only the columns written above.
            Assert.NotNull(found.StoreSettings);
        }
    
        [Fact]
        public void SearchOnNamesIgnoresAccentsAndCase()
        {
            // The search criteria of the folder browser (043) run this SQLite function in the query.
            Assert.True(DOPDB.Instance.OpenDatabase(CreateCatalogue()));
            DOPDB.EDMContext.AddToItems(NewItem(1, "Été à Paris.jpg"));
            DOPDB.EDMContext.AddToItems(NewItem(2, "Winter.jpg"));
            DOPDB.Instance.SaveChanges();

            // "ete a" matches "Été à" only once accents and case are both folded; "Winter.jpg" has
            // no match.
            var names = DOPDB.EDMContext.Items.Where(i => SQLiteFunctions.DiacriticsAndCaseInsensitiveContains(i.Name, "ete a")).Select(i => i.Name).ToList();

            Assert.Equal(new[] { "Été à Paris.jpg" }, names);
        }

        [Fact]
        public void SecondCatalogueIsNotReportedOpenWhileTheFirstStaysOpen()
        {
            var first = CreateCatalogue();
            var second = TestCatalogue.Create(Path.Combine(folder, "Second.opdb"));
            Assert.True(DOPDB.Instance.OpenDatabase(first));

            // The refused open leaves the first catalogue in place, so DatabaseFilePath still
            // names it.
            Assert.False(DOPDB.Instance.OpenDatabase(second));
            Assert.Equal(first, DOPDB.Instance.DatabaseFilePath);
        }

        [Fact]
        public void FileThatIsNoCatalogueIsRefused()
        {
            var path = Path.Combine(folder, "OpticsProDB.opdb");
            File.WriteAllText(path, "not a catalogue");

            Assert.False(DOPDB.Instance.VerifyDatabaseFile(path));
            Assert.False(DOPDB.Instance.OpenDatabase(path));
            // A path with no file behind it is refused as well.
            Assert.False(DOPDB.Instance.OpenDatabase(Path.Combine(folder, "missing.opdb")));
        }

        [Fact]
        public void ReadableImageOfEnoughSizeIsReportedSupported()
        {
            var path = Path.Combine(folder, "shot.jpg");
            using (var bitmap = new System.Drawing.Bitmap(300, 300))
            {
                bitmap.Save(path, System.Drawing.Imaging.ImageFormat.Jpeg);
            }
            var metadata = new EFDOPMetadata { Width = 300, Height = 300 };

            // The check is given both the stored 300 x 300 dimensions and the JPEG just written to
            // disk.
            Assert.True(EFDOPMetadata.IsImageSupported(metadata, path));
        }

        [Fact]
        public void CatalogueLockedByAnotherProgramIsRefused()
        {
            var path = CreateCatalogue();
            using (var other = new SQLiteConnection("data source=\"" + path + "\""))
            {
                other.Open();
                // BEGIN EXCLUSIVE keeps the file locked until this connection closes at the end of
                // the using block, so the open below runs while the lock is held.
                using (var command = new SQLiteCommand("BEGIN EXCLUSIVE", other))
                {
                    command.ExecuteNonQuery();
                }

                Assert.False(DOPDB.Instance.OpenDatabase(path));
            }
        }
    }
}
