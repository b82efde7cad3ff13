using System;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Threading;
using CatalogueTestSupport;
using LandeZa.OpticsPro.Database;
using LandeZa.OpticsPro.ImportPlugins.FileSystem.Search.Database;
using LandeZa.OpticsPro.ImportPlugins.FileSystem.Search.WindowsSearch;
using Solvanex.Search.Interfaces;
using Xunit;

namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.Tests
{
    /// <summary>
    /// The folder search providers (job P1): the catalogue provider finds the catalogue's folders by
    /// name, those of a volume that isn't connected last; Windows Search, absent here, gives no
    /// query and offers to enable it.
    /// </summary>
    public class DirectorySearchTests : CatalogueFolderTest
    {
        public DirectorySearchTests()
        {
            Assert.NotNull(Program.Locator);
        }

        [Fact]
        public void TheCatalogueProviderFindsFoldersByNameWithThoseNotConnectedLast()
        {
            // A new catalogue, as a new installation creates it from 061's schema: a memory card
            // (removable, not plugged in) and a local disk, each with folders; a root folder
            // named like the search is not a result.
            var path = TestCatalogue.Create(Path.Combine(folder, "OpticsProDB.opdb"), @"
                    INSERT INTO Folders (Id, ModificationDate, Name, ParentFolderId, FolderTypeDiscriminator, Type, UniqueId) VALUES
                        (1, '2020-01-01', 'E:', NULL, 'EFDOPVolume', 'Removable', 'card'),
                        (2, '2020-01-01', 'C:', NULL, 'EFDOPVolume', 'Local', 'disk'),
                        (3, '2020-01-01', 'Trip card', 1, 'EFDOPFolder', NULL, NULL),
                        (4, '2020-01-01', 'Other', 2, 'EFDOPFolder', NULL, NULL),
                        (5, '2020-01-01', 'Summer TRIP', 2, 'EFDOPFolder', NULL, NULL),
                        (6, '2020-01-01', 'Trips', NULL, 'EFDOPFolder', NULL, NULL);");
            Assert.True(DOPDB.Instance.OpenDatabase(path));

            // The search service (058) imports every exported search provider.
            ISearchProvider provider;
            using (var container = new CompositionContainer(new TypeCatalog(typeof(DatabaseDirectorySearchProvider))))
            {
                provider = container.GetExportedValues<ISearchProvider>().Single();
            }
            var results = provider.BuildQuery("trip").Execute(CancellationToken.None).Cast<IDatabaseDirectorySearchResultItem>().ToList();

            Assert.Equal(new[] { "Summer TRIP", "Trip card" }, results.Select(result => result.Name).ToArray());
            Assert.Equal(DatabaseDirectoryAvailability.NotConnected, results[1].Availability);
        }

        [Fact]
        public void WithoutWindowsSearchNoQueryIsBuiltAndEnablingItIsOffered()
        {
            var provider = new WindowsSearchDirectorySearchProvider(new SearchManagerProvider());

            Assert.False(provider.IsAvailable);
            Assert.Null(provider.BuildQuery("trip"));
            Assert.Contains(provider.GetUserHints(), hint => hint is DisabledWindowsSearchUserHint);
        }
    }
}
