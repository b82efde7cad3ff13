/*
 * Tests how FullscreenViewerController follows the selection and decides whether it can show.
 * Every dependency is a Moq mock. Only the selection manager and the dialog helper are kept as
 * Mock objects, so the test can raise PrimarySelectedItemChanged and change IsDialogOpened. The
 * Settings object is filled from this test's App.config. InitService must run before selection
 * changes reach the controller, and after CloseService they no longer do. SourceChanged and
 * VisibilityChanged are recorded in lists and checked throughout.
 */
namespace Dop.Preview.Viewer.Tests
{
    using System.Collections.Generic;
    using System.Configuration;
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.Cache;
    using LandeZa.OpticsPro.Interfaces.Commands;
    using LandeZa.OpticsPro.Interfaces.Helpers;
    using LandeZa.OpticsPro.Interfaces.MainWindow;
    using LandeZa.OpticsPro.Interfaces.Preferences;
    using Moq;
    using PelveNex.Interfaces;
    using Solvanex.Preview.Interfaces;
    using Solvanex.Preview.Interfaces.Factories;
    using Solvanex.Preview.Interfaces.Scheduler;
    using Solvanex.Preview.Viewer.Properties;
    using Solvanex.Preview.Viewer.Viewer;
    using Solvanex.Viewer.Interfaces.Image;
    using Solvanex.Viewer.Interfaces.Viewport;
    using Xunit;

    public class FullscreenViewerControllerTests
    {
        [Fact]
        public void The_viewer_follows_the_primary_selection_and_shows_a_processable_item_with_the_programs_configuration_when_no_dialog_is_open()
        {
            var selection = new Mock<IDopSelectionManager>();
            var dialogs = new Mock<IDialogHelper>();
            // 011's settings from the program's App.config (this test's configuration), loaded as the
            // settings provider does: under Mono the provider reads only the entry program's .config.
            var settings = new Settings();
            // Each setting's serialized XML text is set as SerializedValue, and PropertyValue then
            // deserializes it into the property's declared type.
            foreach (SettingElement e in ((ClientSettingsSection)ConfigurationManager.GetSection("applicationSettings/" + typeof(Settings).FullName)).Settings)
                settings[e.Name] = new SettingsPropertyValue(settings.Properties[e.Name]) { SerializedValue = e.Value.ValueXml.InnerText }.PropertyValue;
            // The constructor arguments are positional. The two ICorrectedImageFactory mocks and
            // the two IDispatcherHelper mocks cannot be told apart by type alone, so their order
            // must follow the constructor.
            var controller = new FullscreenViewerController(
                Mock.Of<IMainWindowService>(), selection.Object, Mock.Of<ICustomizeContextService>(), Mock.Of<IPreviewService>(),
                Mock.Of<ICorrectedImageFactory>(), Mock.Of<ICorrectedImageFactory>(), Mock.Of<ISourceImageProvider>(), Mock.Of<IViewportController>(),
                Mock.Of<IDispatcherHelper>(), settings, Mock.Of<IMouseCaptureService>(), Mock.Of<IDispatcherHelper>(), Mock.Of<ICoordinatesConverterFactory>(),
                Mock.Of<IBaseCommand>(), Mock.Of<IBaseCommand>(), Mock.Of<IEventsQueue>(), Mock.Of<ISourceImageFactory>(), Mock.Of<IPreviewSourceFactory>(),
                Mock.Of<ICorrectedPreviewCache>(), dialogs.Object, Mock.Of<IBaseCommand>(), Mock.Of<ICursorsHelper>(), Mock.Of<IUISettings>());
            var sources = new List<IDopItem>();
            var visibilities = new List<bool>();
            controller.SourceChanged += sources.Add;
            controller.VisibilityChanged += visibilities.Add;

            // Before InitService nothing is followed.
            Assert.False(controller.CanShow);
            // Subscribes the controller to the selection manager, as the events raised next show.
            controller.InitService();

            var item = new Mock<IDopItem>();
            item.Setup(i => i.CanProcess).Returns(true);
            selection.Raise(s => s.PrimarySelectedItemChanged += null, selection.Object, new PrimarySelectedItemChangedEventArgs(item.Object));
            // The same item raised twice gives a single SourceChanged, so a repeated selection is
            // ignored.
            selection.Raise(s => s.PrimarySelectedItemChanged += null, selection.Object, new PrimarySelectedItemChangedEventArgs(item.Object));
            Assert.Equal(new[] { item.Object }, sources);
            Assert.True(controller.CanShow);

            // An open dialog or an item that can't be processed refuses a request to show.
            dialogs.Setup(d => d.IsDialogOpened).Returns(true);
            // CanShow follows the new dialog answer at once, so it is worked out on each read.
            Assert.False(controller.CanShow);
            controller.IsVisible = true;
            // A request to show that CanShow refuses leaves IsVisible false.
            Assert.False(controller.IsVisible);
            dialogs.Setup(d => d.IsDialogOpened).Returns(false);
            // With no dialog open, an item whose CanProcess turns false also refuses.
            item.Setup(i => i.CanProcess).Returns(false);
            Assert.False(controller.CanShow);
            // No VisibilityChanged was raised, so refused requests change nothing that listeners
            // see.
            Assert.Empty(visibilities);

            // Once closed, the service no longer follows the selection.
            controller.CloseService();
            // Raising a change after CloseService, even to no item, adds no source.
            selection.Raise(s => s.PrimarySelectedItemChanged += null, selection.Object, new PrimarySelectedItemChangedEventArgs(null));
            Assert.Equal(new[] { item.Object }, sources);
        }
    }
}
