/*
 * Runs a project through its whole life in the projects plug-in, against a new catalogue file that
 * the constructor creates in the folder from CatalogueFolderTest. Every module comes from the
 * shared service locator, so the plug-in, the projects view model and the catalogue handlers are
 * the same objects the registration set up. The test subscribes to PluginListChanged before
 * anything changes, then creates a project, drops two saved items on it, renames it and deletes
 * it, checking after each step that the view model and the plug-in agree. DropOfItems carries the
 * dropped items the way the film strip's drag does: as a List<IDopItem> reached only by its Type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using CatalogueTestSupport;
using LandeZa.OpticsPro.Database;
using LandeZa.OpticsPro.Database.EF;
using LandeZa.OpticsPro.ImportPlugins.DopProjects.Interfaces;
using LandeZa.OpticsPro.ImportPlugins.DopProjects.ViewModel;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Thumbnail;
using Xunit;

namespace LandeZa.OpticsPro.ImportPlugins.DopProjects.Tests
{
    /// <summary>
    /// Job B2: the projects plug-in (063) creates a project in the catalogue, lists it, takes the
    /// images dropped on it, renames it (telling the import plug-ins manager and its history) and
    /// deletes it, on a catalogue the test makes (061/005 on SQLite).
    /// </summary>
    public class ProjectsTests : CatalogueFolderTest
    {
        public ProjectsTests()
        {
            // Reading Locator runs the one-time registration before the catalogue opens; later
            // tests in the process reuse that locator.
            Assert.NotNull(Program.Locator);

            // A new catalogue, as a new installation creates it from 061's schema.
            Assert.True(DOPDB.Instance.OpenDatabase(TestCatalogue.Create(Path.Combine(folder, "OpticsProDB.opdb"))));
        }

        [Fact]
        public void ProjectIsCreatedGetsImagesIsRenamedAndDeleted()
        {
            var plugin = Program.Locator.GetModule<IProjectImportPlugin>();
            var projects = Program.Locator.GetModule<DopProjectsListViewModel>();
            IDopList listOfTheManager = null;
            // Records the list the plug-in builds each time it reports a change; the rename check
            // compares this list with the created project.
            plugin.PluginListChanged += (sender, args) => listOfTheManager = args.ImportPlugin.BuildCurrentList();
            // Restores the plug-in as the selected one before any project exists.
            plugin.Restore(true);

            var trip = plugin.CreateProject("Trip", false);
            // Single fails unless the view model lists exactly one project after the creation.
            var project = projects.Projects.Single();
            Assert.Equal("Trip", project.Name);
            Assert.Equal(new[] { "Trip" }, plugin.GetAllProjects().Select(p => p.Name).ToArray());

            // Two images of the film strip dropped on the project.
            project.AddItems(new DropOfItems(NewItem(1, "DSC_0001.NEF"), NewItem(2, "DSC_0002.NEF")));
            // Both the view model's count and the project list's ItemsCount must reach 2.
            Assert.Equal(2, project.NumberOfImages);
            Assert.Equal(2, trip.ItemsCount);

            // The command's parameter is the new name.
            project.RenameProjectCommand.Execute("Holiday");
            Assert.Equal("Holiday", project.Name);
            Assert.Equal("Holiday", plugin.GetAllProjects().Single().Name);
            // Same reference means the rename raised PluginListChanged and the list built then is
            // the project object itself.
            Assert.Same(trip, listOfTheManager);
            // History holds one entry, under the new name only.
            Assert.Equal(new[] { "Holiday" }, plugin.History.Select(h => h.DisplayName).ToArray());

            // Deleting through the view model must empty both the view model's list and the
            // plug-in's.
            projects.DeleteProject(project);
            Assert.Empty(projects.Projects);
            Assert.Empty(plugin.GetAllProjects());
        }

        /// <summary>
        /// Each item is saved to the catalogue with the given id before it is dropped, so the
        /// project can link to stored rows.
        /// </summary>
        private static EFDOPInputItem NewItem(long id, string name)
        {
            var item = new EFDOPInputItem(Program.Locator.GetService<IThumbnailService>())
            {
                Id = id,
                CreationDate = DateTime.UtcNow,
                ModificationDate = DateTime.UtcNow,
                Name = name,
                Uuid = Guid.NewGuid().ToString().ToUpper()
            };
            DOPDB.EDMContext.AddToItems(item);
            // Without this save the item would exist only in the context, not in the catalogue.
            DOPDB.Instance.SaveChanges();
            return item;
        }

        /// <summary>Items dragged from the film strip, as the film strip's drag puts them in the drop data.</summary>
        private class DropOfItems : IDropCommandData, IDataObject
        {
            private readonly List<IDopItem> items;

            public DropOfItems(params IDopItem[] items)
            {
                this.items = items.ToList();
            }

            public string ParentApplicationPath { get { return null; } }
            public bool UseBackgroundThread { get { return false; } }
            public IDataObject DataObject { get { return this; } }
            /// <summary>
            /// Any code that asks for file drop data fails here; only the DataObject route is
            /// supported.
            /// </summary>
            public IDropData ToDropData() { throw new NotSupportedException(); }
            public IEnumerable<string> ToFiles() { return new string[0]; }
            /// <summary>
            /// Gives the item list only for the exact type List&lt;IDopItem&gt;; any other type,
            /// and every string format, yields null.
            /// </summary>
            public object GetData(Type format) { return format == typeof(List<IDopItem>) ? items : null; }
            public object GetData(string format) { return null; }
            public object GetData(string format, bool autoConvert) { return null; }
            /// <summary>
            /// Agrees with GetData: only the List&lt;IDopItem&gt; type is present.
            /// </summary>
            public bool GetDataPresent(Type format) { return format == typeof(List<IDopItem>); }
            public bool GetDataPresent(string format) { return false; }
            public bool GetDataPresent(string format, bool autoConvert) { return false; }
            public string[] GetFormats() { return new string[0]; }
            public string[] GetFormats(bool autoConvert) { return new string[0]; }
            /// <summary>
            /// The drop data is read-only; every SetData overload throws.
            /// </summary>
            public void SetData(object data) { throw new NotSupportedException(); }
            public void SetData(string format, object data) { throw new NotSupportedException(); }
            public void SetData(Type format, object data) { throw new NotSupportedException(); }
            public void SetData(string format, object data, bool autoConvert) { throw new NotSupportedException(); }
        }
    }
}
