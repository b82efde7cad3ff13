using System;
using System.Data;
using System.IO;
using System.Linq;
using CatalogueTestSupport;
using LandeZa.OpticsPro.DataModels.Handlers;
using LandeZa.OpticsPro.Database;
using Xunit;

namespace LandeZa.OpticsPro.DataModels.Tests
{
    /// <summary>
    /// Projects in the catalogue (job B2's data side): DopProjectListHandler creates, renames and
    /// deletes the project lists stored by 061's catalogue.
    /// </summary>
    public class ProjectListTests : CatalogueFolderTest
    {
        private readonly string path;

        public ProjectListTests()
        {
            Assert.NotNull(Program.Locator);

            // A new catalogue, as a new installation creates it from 061's schema.
            path = TestCatalogue.Create(Path.Combine(folder, "OpticsProDB.opdb"));
            Assert.True(DOPDB.Instance.OpenDatabase(path));
        }

        [Fact]
        public void ProjectsAreCreatedWithoutNameClashAndDeleted()
        {
            var trip = DopProjectListHandler.CreateProject("Trip", null);
            var second = DopProjectListHandler.CreateProject("trip", null);
            DopProjectListHandler.DeleteProject(trip);
            DOPDB.Instance.Terminate();

            Assert.True(DOPDB.Instance.OpenDatabase(path));
            Assert.Equal("trip (1)", second.Name);
            Assert.Equal(new[] { "trip (1)" }, DopProjectListHandler.GetAllProjectLists(null).Select(p => p.Name).ToArray());
        }

        [Fact]
        public void RenamingOntoAnotherProjectsNameIsRefused()
        {
            DopProjectListHandler.CreateProject("Trip", null);
            var other = DopProjectListHandler.CreateProject("Other", null);

            Assert.Throws<DuplicateNameException>(() => DopProjectListHandler.RenameProject(other, "TRIP"));
            Assert.Equal("Other", other.Name);
        }
    }
}
