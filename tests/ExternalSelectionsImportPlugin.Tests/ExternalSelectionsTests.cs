/*
 * Checks that file paths pushed to the plug-in become a catalogue selection. The selection is
 * listed, its image count follows added items, it enters the plug-in's history when chosen, and it
 * leaves both history and catalogue when deleted. The constructor opens a new catalogue, clears
 * the saved history, takes the handler from the shared Program.Locator and builds the plug-in from
 * the nested helpers. Because those helpers run background work inline and run synchronous
 * dispatches at once, AddExternalSelectionAsync has already finished when it returns, and the
 * tests assert straight away. Asynchronous dispatches are dropped.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using CatalogueTestSupport;
using LandeZa.OpticsPro.Database;
using LandeZa.OpticsPro.DataModels.Interfaces;
using LandeZa.OpticsPro.ImportPlugins.ExternalSelections.Interfaces;
using LandeZa.OpticsPro.ImportPlugins.ExternalSelections.Plugin;
using LandeZa.OpticsPro.ImportPlugins.ExternalSelections.ViewModel;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Progression;
using PelveNex.Interfaces;
using PelveNex.Uri;
using Xunit;

namespace LandeZa.OpticsPro.ImportPlugins.ExternalSelections.Tests
{
    /// <summary>
    /// Job B3: files that another program pushes (the Lightroom launcher's
    /// CreateExternalSelectionCommand) are read by the external selections plug-in (075) into a
    /// selection of the catalogue (005/061 on a catalogue the test makes), listed, and followed:
    /// its images count, its place in the history and its deletion.
    /// </summary>
    public class ExternalSelectionsTests : CatalogueFolderTest
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own catalogue,
        /// handler, list and plug-in.
        /// </summary>
        private readonly IExternalSelectionHandler handler;
        private readonly TestSelectionsList list;
        private readonly ExternalSelectionsPlugin plugin;

        public ExternalSelectionsTests()
        {
            // The first read of Locator runs the one-time registration in Program.
            Assert.NotNull(Program.Locator);

            // A new catalogue, as a new installation creates it from 061's schema.
            Assert.True(DOPDB.Instance.OpenDatabase(TestCatalogue.Create(Path.Combine(folder, "OpticsProDB.opdb"))));

            // The history of an earlier test names the selections of its own catalogue.
            Properties.Settings.Default.History = null;
            // The same handler is given to the list, the list factory and the plug-in, so all of
            // them see the catalogue opened above.
            handler = Program.Locator.GetModule<IExternalSelectionHandler>();
            list = new TestSelectionsList(handler);
            plugin = new ExternalSelectionsPlugin(new SortCommand(), handler, new TestDopListFactory(handler), list,
                Program.Locator.GetModule<IDopItemFactory>(), new ImmediateTaskFactory(), new TestProduct(), new ImmediateDispatcher());
        }

        [Fact]
        public void PushedFilesBecomeASelectionWhoseViewFollowsItsImages()
        {
            // Counts the visibility changes raised after this subscription.
            int shown = 0;
            plugin.VisibilityChanged += p => shown++;

            // The first argument is null; the application name asserted below depends on that.
            var progression = plugin.AddExternalSelectionAsync(null, new[] { "/photos/DSC_0001.NEF", "/photos/DSC_0002.NEF" });

            // Already Finished, because ImmediateTaskFactory ran the work before returning.
            Assert.Equal(ProgressionStatus.Finished, progression.Status);
            // The plug-in called AddExternalSelections on the test list, which wrapped the new
            // selection in a view model.
            var selection = list.ExternalSelections.Single();
            Assert.Equal(2, selection.NumberOfImages);
            // Pushed without the program's path, the selection is named after this product.
            Assert.Equal("OpticsPro 11", selection.DopList.ApplicationName);
            Assert.True(plugin.IsVisible);
            Assert.Equal(1, shown);
            // Reads the catalogue through the handler rather than the view model, and finds one
            // selection with two items.
            Assert.Equal(new[] { 2 }, handler.GetAllExternalSelections(new ExternalSelectionDescriptionFactory()).Select(s => s.ItemsCount).ToArray());

            var changes = new List<string>();
            ((INotifyPropertyChanged)selection).PropertyChanged += (sender, args) => changes.Add(args.PropertyName);
            // Resolves to TestItemFactory, which saves one new catalogue item for the URI's file.
            var image = Program.Locator.GetModule<IDopItemFactory>().CreateDopItems(new DopUri("dopinputitem", "/photos/DSC_0003.NEF")).Single();
            selection.DopList.AddItem(image);

            // Exactly one notification is raised, and it is for NumberOfImages, which now counts
            // 3.
            Assert.Equal(new[] { "NumberOfImages" }, changes.ToArray());
            Assert.Equal(3, selection.NumberOfImages);
        }

        [Fact]
        public void ChosenSelectionIsRememberedUntilItIsDeleted()
        {
            // The returned progression is ignored, since the inline task factory has already
            // finished the work.
            plugin.AddExternalSelectionAsync(null, new[] { "/photos/DSC_0001.NEF" });
            var selection = list.ExternalSelections.Single();
            IDopList listOfTheManager = null;
            // The listener builds the plug-in's current list, the way the list manager would.
            plugin.PluginListChanged += (sender, args) => listOfTheManager = args.ImportPlugin.BuildCurrentList();
            int visibilityChanges = 0;
            plugin.VisibilityChanged += p => visibilityChanges++;

            // Raising the event with the selection's list makes it current, and it is recorded in
            // History.
            plugin.RaisePluginListChanged(selection.DopList);

            Assert.Same(selection.DopList, listOfTheManager);
            // History holds one entry, the URI of this selection's list.
            Assert.Equal(new[] { selection.DopList.DopListUri }, plugin.History.Select(h => h.Uri).ToArray());

            // Deletes through the view model; the history entry and the catalogue record both go.
            selection.Delete();

            Assert.Empty(plugin.History);
            Assert.Empty(handler.GetAllExternalSelections(new ExternalSelectionDescriptionFactory()));
            // This handler was subscribed after the add, so the one change counted comes from
            // choosing or deleting the selection, not from creating it.
            Assert.Equal(1, visibilityChanges);
        }

        /// <summary>The list of the plug-in's view (a WPF sorted view in the program), keeping the selections' view models.</summary>
        private class TestSelectionsList : IExternalSelectionsListViewModel
        {
            private readonly IExternalSelectionHandler handler;

            public TestSelectionsList(IExternalSelectionHandler handler)
            {
                this.handler = handler;
                ExternalSelections = new ObservableCollection<IExternalSelectionViewModel>();
            }

            /// <summary>
            /// Empty accessors: subscribing does nothing and the event is never raised.
            /// </summary>
            public event Action<IExternalSelection> ExternalSelectionChanged { add { } remove { } }
            public ObservableCollection<IExternalSelectionViewModel> ExternalSelections { get; private set; }
            public IExternalSelectionViewModel SelectedExternalSelection { get; set; }
            /// <summary>
            /// No collection view and no delete command, since there is no WPF view.
            /// </summary>
            public ListCollectionView ListCollectionView { get { return null; } }
            public ICommand DeleteExternalSelectionCommand { get { return null; } }
            /// <summary>
            /// Sort order and direction are fixed; SetSortOrder below does not change them.
            /// </summary>
            public SortOrder SortOrder { get { return SortOrder.Date; } }
            public ListSortDirection SortDirection { get { return ListSortDirection.Descending; } }
            /// <summary>
            /// Existing selections are not listed, which leaves the collection empty at the start.
            /// </summary>
            public void CreateAllExternalSelections(IEnumerable<IExternalSelection> allExternalSelections) { }
            /// <summary>
            /// The only method that adds to ExternalSelections; each selection gets a view model
            /// bound to the handler.
            /// </summary>
            public void AddExternalSelections(IExternalSelection externalSelection) { ExternalSelections.Add(new ExternalSelectionViewModel(externalSelection, handler)); }
            public void SetSortOrder(SortOrder sort, ListSortDirection direction) { }
            public void DeleteExternalSelection(IExternalSelectionViewModel viewmodel) { }
        }

        /// <summary>The program's list factory (062 in the program), for the external selections of the catalogue.</summary>
        private class TestDopListFactory : IDopListFactory
        {
            private readonly IExternalSelectionHandler handler;
            public TestDopListFactory(IExternalSelectionHandler handler) { this.handler = handler; }
            /// <summary>
            /// Ignores the description and returns the catalogue selection for the URI, or whatever
            /// the handler gives for an unknown one.
            /// </summary>
            public IDopList CreateDopList(IDopUri listUri, IDopListDescription description) { return handler.GetExternalSelectionByUri(listUri); }
            public bool DopListExists(IDopUri listUri) { return handler.GetExternalSelectionByUri(listUri) != null; }
        }

        private class TestProduct : IDopProductDescription
        {
            public string CompanyName { get { return null; } }
            public string CompanyNameLegacy { get { return null; } }
            public string CompanyNameRegistry { get { return null; } }
            /// <summary>
            /// The combined name and major version string is what the first test expects as the
            /// selection's application name.
            /// </summary>
            public Version ProductVersion { get { return new Version(11, 0); } }
            public string ProductName { get { return "OpticsPro"; } }
            public string ProductMajorVersion { get { return "11"; } }
            public string ProductNameAndMajorVersion { get { return "OpticsPro 11"; } }
            public string ProductNameAndDisplayVersion { get { return null; } }
            public string ProductFullVersion { get { return null; } }
            public string ProductDisplayVersion { get { return null; } }
            public string ProductNameAndInternalVersion { get { return null; } }
        }

        /// <summary>The sort command of the plug-in's header (075's ChangeExternalSelectionSortOrderCommand in the program).</summary>
        private class SortCommand : ICommand
        {
            public event EventHandler CanExecuteChanged { add { } remove { } }
            /// <summary>
            /// Always executable and does nothing, so sort requests have no effect.
            /// </summary>
            public bool CanExecute(object parameter) { return true; }
            public void Execute(object parameter) { }
        }

        /// <summary>Runs the plug-in's background work at once.</summary>
        private class ImmediateTaskFactory : ITaskFactoryHelper
        {
            /// <summary>
            /// Runs the action on the calling thread and returns a completed task, so any exception
            /// reaches the caller directly instead of being stored in the task.
            /// </summary>
            public Task StartNew(Action action) { action(); return Task.FromResult(0); }
            public Task StartNew(Action action, CancellationToken cancellationToken) { action(); return Task.FromResult(0); }
            /// <summary>
            /// The function's result is wrapped in a completed task; cancellation tokens are
            /// ignored.
            /// </summary>
            public Task<TResult> StartNew<TResult>(Func<TResult> function) { return Task.FromResult(function()); }
            public Task<TResult> StartNew<TResult>(Func<TResult> function, CancellationToken cancellationToken) { return Task.FromResult(function()); }
        }

        /// <summary>The UI thread: runs the synchronous work; the asynchronous work (the view's layout) is left out, there is no view.</summary>
        private class ImmediateDispatcher : IDispatcherHelper
        {
            /// <summary>
            /// Reports that the caller is always on the UI thread.
            /// </summary>
            public bool CheckAccess() { return true; }
            /// <summary>
            /// Asynchronous dispatches are discarded and never run.
            /// </summary>
            public void DispatchAsync(Action action, DispatcherPriority priority = DispatcherPriority.Normal, bool forceAsync = false) { }
            public void DispatchAsync<T>(Action<T> action, T arg, DispatcherPriority priority = DispatcherPriority.Normal, bool forceAsync = false) { }
            /// <summary>
            /// Synchronous dispatches run at once on the calling thread.
            /// </summary>
            public void DispatchSync(Action action, DispatcherPriority priority = DispatcherPriority.Normal) { action(); }
            public void DispatchSync<T>(Action<T> action, T arg, DispatcherPriority priority = DispatcherPriority.Normal) { action(arg); }
        }
    }
}
