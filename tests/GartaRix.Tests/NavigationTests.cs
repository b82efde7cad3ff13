using System;
using System.Linq;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.UI.FilmStrip;
using LandeZa.OpticsPro.UI.FilmStrip;
using Moq;
using Xunit;

namespace GartaRix.Tests
{
    /// <summary>Moving among the selected images (the film strip's next/previous), in the film strip's order.</summary>
    public class NavigationTests
    {
        [Fact]
        public void NavigationFollowsTheFilmStripOrderOfTheSelectedItems()
        {
            // The film strip shows A, B, C, D; D then B were selected; B is the current image.
            var items = "ABCD".Select(name => Mock.Of<IDopItem>(i => i.Name == name.ToString())).ToArray();
            var viewModels = items.Select(item => Mock.Of<IDopItemViewModel>(v => v.DopItem == item)).ToArray();
            var view = new Mock<IDopListCollectionView>();
            view.Setup(v => v.GetEnumerator()).Returns(() => viewModels.GetEnumerator());
            view.Setup(v => v.CurrentItem).Returns(viewModels[1]);
            var filmStrip = Mock.Of<IDopFilmStripViewModel>(f => f.View == view.Object && f.HasSelectedItems && f.HasMultipleSelectedItems);
            var selection = Mock.Of<IDopSelectionManager>(s => s.SelectedItems == new[] { items[3], items[1] });

            var sortedItems = new SortedItemsProvider(new Lazy<IDopFilmStripViewModel>(() => filmStrip), selection);
            var navigation = new NavigationService(new Lazy<IDopFilmStripViewModel>(() => filmStrip), new Lazy<IDopListCollectionView>(() => view.Object), sortedItems);

            Assert.Equal(new[] { items[1], items[3] }, sortedItems.GetSortedSelectedItems());
            // B is the first selected image in the film strip: nothing before it; next is D.
            Assert.False(navigation.Navigate(NavigationDirection.Previous));
            navigation.Navigate(NavigationDirection.Next);
            view.Verify(v => v.MoveCurrentTo(viewModels[3]));

            // Asked to, the view sorts and filters again before the items are read.
            Assert.Equal(items, sortedItems.GetSortedItems(true));
            view.Verify(v => v.Refresh());
        }
    }
}
