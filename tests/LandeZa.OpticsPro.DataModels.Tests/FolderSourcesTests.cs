using System;
using System.IO;
using CatalogueTestSupport;
using LandeZa.OpticsPro.DataModels.Handlers;
using LandeZa.OpticsPro.Database;
using LandeZa.OpticsPro.Interfaces;
using Xunit;

namespace LandeZa.OpticsPro.DataModels.Tests
{
    /// <summary>The sources of a folder's files (job B6), as DopFileSourceHandler reads them for its list.</summary>
    public class FolderSourcesTests : CatalogueFolderTest
    {
        public FolderSourcesTests()
        {
            Assert.NotNull(Program.Locator);
            Assert.True(DOPDB.Instance.OpenDatabase(TestCatalogue.Create(Path.Combine(folder, "OpticsProDB.opdb"))));
        }

        [Fact]
        public void FilesThatArentImagesAreLeftOut()
        {
            // A text file, the program's sidecar and a text file named as an image.
            var shots = Path.Combine(folder, "Shots");
            Directory.CreateDirectory(shots);
            File.WriteAllText(Path.Combine(shots, "notes.txt"), "notes");
            File.WriteAllText(Path.Combine(shots, "a.jpg.dop"), "<dop/>");
            File.WriteAllText(Path.Combine(shots, "b.jpg"), "not a JPEG");

            var handler = (DopFileSourceHandler)Program.Locator.GetModule<IDopFileSourceHandler>();
            var shotsFolder = DopFolderHandler.Instance.CreateFullPath(shots);

            Assert.Empty(handler.GetDirectorySources(shots, shotsFolder.Id));
        }
    }
}
