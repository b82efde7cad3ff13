using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;
using LandeZa.OpticsPro.DopCommon.Comparers;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Filtering;
using LandeZa.OpticsPro.Interfaces.Helpers;
using LandeZa.OpticsPro.Interfaces.Lists;
using LandeZa.OpticsPro.Interfaces.Metadata;
using LandeZa.OpticsPro.Interfaces.Thumbnail;
using LandeZa.OpticsPro.Interfaces.UI.FilmStrip;
using LandeZa.OpticsPro.UI.FilmStrip;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;
using Moq;
using PelveNex.Interfaces;
using PelveNex.Extensibility;
using Solvanex.Export.Interfaces.ExportStatus;
using Xunit;

namespace GartaRix.Tests
{
    /// <summary>The selection service (062 in the program, with its analytics): no list selected.</summary>
    public class TestSelectionManagerExport
    {
        [Export(typeof(IDopSelectionManager))]
        public IDopSelectionManager SelectionManager { get; } = new Mock<IDopSelectionManager>().Object;
    }

    /// <summary>
    /// The film strip's sorters and filters: the film strip view model (WPF-bound) asks
    /// the service locator for every IDopItemSorter / IDopItemFilter export with its metadata, as
    /// here; the classes of UI/FilmStrip are registered one by one (the program registers its whole
    /// assembly, which holds WPF types Mono can't load).
    /// </summary>
    public class FilmStripTests
    {
        private static readonly Lazy<IServiceLocator> Locator = new Lazy<IServiceLocator>(() =>
        {
            var locator = TestProgram.Locator;
            Type[] types;
            try
            {
                types = typeof(NameSorter).Assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(t => t != null).ToArray();
            }
            // By name first: some classes beside them name WPF controls, which Mono can't load.
            foreach (var type in types.Where(t => t.Namespace == typeof(NameSorter).Namespace && (t.Name.EndsWith("Sorter") || t.Name.EndsWith("Filter"))
                && !t.IsAbstract && (typeof(IDopItemSorter).IsAssignableFrom(t) || typeof(IDopItemFilter).IsAssignableFrom(t))))
            {
                Assert.True(ServiceLocatorInitializer.Registry.RegisterType(type));
            }
            return locator;
        });

        /// <summary>An item of the film strip (its rating view model and itself), named, of a raw or an RGB file.</summary>
        private static DopItemViewModel Item(string name, bool isRaw = false, Rating rating = Rating.Nothing)
        {
            var source = new Mock<IDopSource>();
            source.As<IDopMetadataHolder>().Setup(s => s.Metadata.IsRaw).Returns(isRaw);
            var item = new Mock<IDopItem>();
            item.Setup(i => i.Name).Returns(name);
            item.Setup(i => i.HasMetadata).Returns(true);
            item.Setup(i => i.Source).Returns(source.Object);
            // The rating helper the film strip imports (none in the program yet): the item's rating.
            var ratingHelper = new Mock<IRatingHelper>();
            ratingHelper.Setup(h => h.GetRating(item.Object)).Returns(rating);
            var ratingViewModel = new RatingViewModel(item.Object, ratingHelper.Object, new Mock<IDispatcherHelper>().Object);
            return new DopItemViewModel(item.Object, null, null, null, ratingViewModel, null, null, null, null, null, null);
        }

        [Fact]
        public void TheSortersOfferedForAListSortItsItems()
        {
            var sorters = Locator.Value.GetLazyModules<IDopItemSorter, IDopItemSorterMetadata>().OrderBy(s => s.Metadata.Order).ToList();

            // Each sorter class is exported with its place in the menu.
            Assert.Equal(16, sorters.Count);
            Assert.Equal(Enumerable.Range(1, 16), sorters.Select(s => s.Metadata.Order));

            // As the film strip picks them for a list: the sorters that apply to its type, the
            // first default one selected. A project list keeps its insertion order; other lists
            // don't offer that order and sort by name.
            Func<Type, IDopItemSorter> defaultSorter = listType => sorters
                .Where(s => listType.GetInterface(s.Metadata.AppliesTo.FullName) != null)
                .First(s => s.Metadata.IsDefaultSorter).Value;
            Assert.IsType<InsertionOrderSorter>(defaultSorter(new Mock<IDopProjectList>().Object.GetType()));
            var sorter = defaultSorter(new Mock<IDopList>().Object.GetType());
            Assert.IsType<NameSorter>(sorter);

            // The film strip's comparer for a sorter, with its tie-breakers: numbers in names
            // compare by value, case aside; descending reverses.
            var items = new[] { Item("IMG_10.NEF", rating: Rating.Rating3), Item("img_3.jpg", rating: Rating.Rating1), Item("IMG_2.NEF", rating: Rating.Rating5) };
            Func<IDopItemSorter, ListSortDirection, IEnumerable<string>> sort = (itemSorter, direction) =>
            {
                var comparer = new MultiComparer(new NaturalSortComparer<DopItemViewModel>(itemSorter.FieldName, direction));
                foreach (var field in new[] { "Name", "VirtualCopyIndexToSort", "CreationDate" }.Where(f => f != itemSorter.FieldName))
                {
                    comparer.AddComparer(new NaturalSortComparer<DopItemViewModel>(field, ListSortDirection.Ascending));
                }
                var sorted = items.ToArray();
                Array.Sort(sorted, comparer);
                return sorted.Select(i => i.Name);
            };
            Assert.Equal(new[] { "IMG_2.NEF", "img_3.jpg", "IMG_10.NEF" }, sort(sorter, ListSortDirection.Ascending));
            Assert.Equal(new[] { "IMG_10.NEF", "img_3.jpg", "IMG_2.NEF" }, sort(sorter, ListSortDirection.Descending));
            // A sorter on a value of the item's rating view model ("RatingViewModel.Rating").
            Assert.Equal(new[] { "img_3.jpg", "IMG_10.NEF", "IMG_2.NEF" }, sort(sorters.Single(s => s.Metadata.Order == 10).Value, ListSortDirection.Ascending));
        }

        [Fact]
        public void AnItemsThumbnailIsAskedForWhenItsViewModelIsMade()
        {
            var service = (TestThumbnailService)Locator.Value.GetService<IThumbnailService>();
            var item = new Mock<IDopItem>();
            item.As<IHasThumbnail>();

            var viewModel = new DopItemViewModel(item.Object);

            Assert.Contains((IThumbnail)typeof(DopItemViewModel).GetField("thumbnail", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(viewModel), service.Refreshed);
        }

        [Fact]
        public void AnEnabledFilterMatchesTheItemsOfItsKind()
        {
            var filters = Locator.Value.GetLazyModules<IDopItemFilter, IDopItemFilterMetadata>().ToList();

            // Each filter class is exported with its place in the menu, but for the Prime and High
            // noise filters (4, 5): they need the noise palette's Prime feature (052), not loaded
            // here, so the locator leaves them out.
            Assert.Equal(18, filters.Count);
            Assert.DoesNotContain(filters, f => f.Metadata.Order == int.MaxValue || f.Metadata.Order == 4 || f.Metadata.Order == 5);

            // The RAW filter (first in the menu) and the RGB filter (second).
            var raw = filters.Single(f => f.Metadata.Order == 1).Value;
            var rgb = filters.Single(f => f.Metadata.Order == 2).Value;
            Assert.IsType<RawFilter>(raw);
            var rawItem = Item("IMG_1.NEF", true);
            var rgbItem = Item("IMG_2.jpg");
            Assert.True(raw.Filter(rawItem));
            Assert.False(raw.Filter(rgbItem));
            Assert.True(rgb.Filter(rgbItem));
            Assert.False(rgb.Filter(rawItem));
            // An item's change of kind makes the film strip filter it again.
            Assert.True(raw.NeedsRefreshOnPropertyChanged(nameof(DopItemViewModel.IsRaw)));

            // A disabled filter matches nothing, nor does anything other than an item.
            raw.Enabled = false;
            try
            {
                Assert.False(raw.Filter(rawItem));
            }
            finally
            {
                raw.Enabled = true;
            }
            Assert.False(rgb.Filter("IMG_2.jpg"));
        }

        [Fact]
        public void APickedOrUnflaggedItemShowsItsRunningExport()
        {
            // Only a rejected item shows as skipped; a picked or unflagged one shows its export.
            foreach (var shouldProcess in new[] { ShouldProcess.Yes, ShouldProcess.Maybe })
            {
                var item = new Mock<IDopInputItem>();
                item.Setup(i => i.ShouldProcess).Returns(shouldProcess);
                item.Setup(i => i.CanProcess).Returns(true);
                var controller = new Mock<IExportStatusController>();
                controller.Setup(c => c.ExportStatus).Returns(ExportStatus.InProgress);
                var exportStatusService = new Mock<IExportStatusService>();
                exportStatusService.Setup(s => s.GetController(item.Object)).Returns(controller.Object);

                var viewModel = new ExportStatusViewModel(item.Object, exportStatusService.Object, new Mock<IDispatcherHelper>().Object);

                Assert.Equal(BatchStatus.Processing, viewModel.Status);
            }
        }

        [Fact]
        public void ARequestedSelectionIsAppliedOnceAndNotAgainWhenTheListReloads()
        {
            var list = new Mock<IDopList>();
            var loading = list.As<IAsynchronousLoadingList>();
            loading.Setup(l => l.LoadingStatus).Returns(ListLoadingStatus.Loaded);
            var selectionManager = new Mock<IDopSelectionManager>();
            selectionManager.Setup(s => s.CurrentList).Returns(list.Object);
            var selector = new FilmStripImagesSelector(new Mock<IDopFilmStripViewModel>().Object, selectionManager.Object, new Mock<ISortedItemsProvider>().Object);
            selectionManager.Raise(s => s.CurrentListChanged += null, selectionManager.Object, new CurrentListChangedEventArgs(null, list.Object));

            selector.SelectItems(new[] { new Mock<IDopItem>().Object });
            loading.Raise(l => l.LoadingStatusChanged += null, loading.Object);

            selectionManager.Verify(s => s.AddItemsToSelection(It.IsAny<IEnumerable<IDopItem>>()), Times.Once());
        }
    }
}
