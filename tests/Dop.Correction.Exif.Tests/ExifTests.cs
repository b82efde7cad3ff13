/*
 * Tests the EXIF correction part through its info palette view model, its settings validators and
 * its GPS formatting helper. The static constructor registers, once for the class, the part's
 * correction, both validators and a test rating helper with the palette test host. The tests then
 * build items and settings with Moq, create part types by name through reflection, and read their
 * properties with small reflection helpers and dynamic. The rating helper's static Rating is
 * shared by every test in the class, so the validator test sets it before each pass that reads it.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Helpers;
using LandeZa.OpticsPro.Interfaces.Metadata;
using Moq;
using PaletteTestSupport;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using ProgramTestSupport;
using Solvanex.Correction.Common.ViewModel;
using Solvanex.Correction.Exif;
using Solvanex.Correction.Exif.Helpers;
using Solvanex.Correction.Exif.Validators;
using Solvanex.Interfaces.Image.Metadata;
using Xunit;

namespace Dop.Correction.Exif.Tests
{
    public class ExifTests
    {
        /// <summary>
        /// Any public interface of the part is enough to reach its assembly, where the other types
        /// are looked up by full name.
        /// </summary>
        private static readonly Type Part = typeof(IExifCorrection);

        static ExifTests()
        {
            // The part's exports as the program finds them: the correction and both validators
            // (the rating validator imports the item rating helper, a test one here).
            PaletteTestHost.Init(
                Part.Assembly.GetType("Solvanex.Correction.Exif.ExifCorrection"),
                Part.Assembly.GetType("Solvanex.Correction.Exif.Validators.EmptyUserExifValidator"),
                typeof(ExifRatingValidator),
                typeof(TestRatingHelper));
        }

        /// <summary>
        /// Reads a public property by name. If the name is misspelt, GetProperty returns null and
        /// the call throws NullReferenceException.
        /// </summary>
        private static object Get(object o, string name) => o.GetType().GetProperty(name).GetValue(o);

        /// <summary>
        /// Creates a type by its short name under the part's Metadata namespace. Activator picks
        /// the constructor that matches args, which is how ShootingLocationFactory gets its helper.
        /// </summary>
        private static object New(string type, params object[] args) => Activator.CreateInstance(Part.Assembly.GetType("Solvanex.Correction.Exif.Metadata." + type), args);

        /// <summary>
        /// Drives the info view model with a mocked raw item. It checks the values read from the
        /// EXIF, then that a typed author is stored under UserExifAuthor, and that reset removes it
        /// and shows the image's author again.
        /// </summary>
        [Fact]
        public void InfoPaletteShowsTheImageExifAndAnAuthorTypedInReachesTheSettingsUntilReset()
        {
            // An item as the catalogue loads it from a raw file's EXIF.
            var metadata = new Mock<IDOPMetadata>();
            metadata.SetupGet(m => m.IsRaw).Returns(true);
            metadata.SetupGet(m => m.Body).Returns("Body X");
            metadata.SetupGet(m => m.ISO).Returns(400);
            metadata.SetupGet(m => m.Aperture).Returns(2.8);
            metadata.SetupGet(m => m.ExposureProgram).Returns(3);
            metadata.SetupGet(m => m.MeteringMode).Returns(42);
            metadata.SetupGet(m => m.Width).Returns(6000);
            metadata.SetupGet(m => m.Height).Returns(4000);
            metadata.SetupGet(m => m.Author).Returns("Image Author");
            var source = new Mock<IDopSingleSource>();
            source.SetupGet(s => s.Metadata).Returns(metadata.Object);
            // The palette's lens text comes from the source's ModuleDescription, not from the
            // metadata.
            source.SetupGet(s => s.ModuleDescription).Returns("Lens 50 mm");
            var item = new Mock<IDopItem>();
            item.SetupGet(i => i.HasMetadata).Returns(true);
            item.SetupGet(i => i.Source).Returns(source.Object);
            var context = new Mock<ICustomizeContextSource>();
            var settings = new CorrectionSettings();
            context.SetupGet(c => c.AssociatedItem).Returns(item.Object);
            context.SetupGet(c => c.SourceSettings).Returns(settings);
            // The controller binds the palette to this settings object, so the palette's writes
            // appear in settings, as the later asserts check.
            var controller = new CorrectionSettingsController(context.Object, new TestCustomizeContextService(), PaletteTestHost.Service, new TestActivationService());

            // The metadata factories the plug-in imports and hands to its view model.
            var factories = new IMetadataFactory[]
            {
                (IMetadataFactory)New("BodyFactory"), (IMetadataFactory)New("LensFactory"), (IMetadataFactory)New("DateFactory"),
                (IMetadataFactory)New("ImageInfoFactory"), (IMetadataFactory)New("ShootingParametersFactory"),
                (IMetadataFactory)New("ShootingLocationFactory", Mock.Of<IMetadataHelper>()),
            };
            // The view model type is found by name and receives the factory array as its single
            // constructor argument.
            var palette = (CorrectionPaletteViewModelBase<IExifCorrection>)Activator.CreateInstance(
                Part.Assembly.GetType("Solvanex.Correction.Exif.ViewModel.ExifInfoViewModel"), new object[] { factories });
            palette.InitializeController(controller);

            // dynamic reads Value from each info object whatever its type, and each value is
            // compared with the mocked metadata above.
            Assert.Equal("Body X", ((dynamic)Get(palette, "BodyInfo")).Value);
            Assert.Equal("Lens 50 mm", ((dynamic)Get(palette, "LensInfo")).Value);
            Assert.Equal(400, ((dynamic)Get(palette, "IsoSpeed")).Value);
            // Width and height are combined into one Size of 6000 by 4000.
            Assert.Equal(new System.Windows.Size(6000, 4000), ((dynamic)Get(palette, "ImageInfo")).Value);
            // Format is Raw because the metadata's IsRaw is true.
            Assert.Equal(ImageFormatType.Raw, Get(palette, "Format"));
            // Exposure program code 3 is shown as aperture priority, following the EXIF standard's
            // numbering.
            Assert.Equal(ExifExposureProgram.AperturePriority, ((dynamic)Get(palette, "ExposureProgram")).Value);
            // A code that is no metering mode keeps the default one.
            Assert.Equal(ExifMeteringMode.NotDefined, ((dynamic)Get(palette, "MeteringMode")).Value);
            Assert.False(palette.IsActiveVisible);
            Assert.True(palette.Active);

            // Without a stored value the image's own author shows; a typed one goes to the engine.
            Assert.Equal("Image Author", Get(palette, "ExifAuthor"));
            palette.GetType().GetProperty("ExifAuthor").SetValue(palette, "Ana");
            Assert.Equal("Ana", settings["UserExifAuthor"]);
            // A stored author makes IsPresetIncluded true; after reset it is false again.
            Assert.True(palette.IsPresetIncluded);

            palette.ResetCommand.Execute(null);
            Assert.False(settings.ContainsKey("UserExifAuthor"));
            Assert.Equal("Image Author", Get(palette, "ExifAuthor"));
            Assert.False(palette.IsPresetIncluded);
        }

        /// <summary>
        /// Reuses one view model for two items, as when another image is selected.
        /// </summary>
        [Fact]
        public void ThePaletteShownForASecondImageNotifiesItsValuesAndNoLongerFollowsTheFirst()
        {
            var factories = new IMetadataFactory[] { (IMetadataFactory)New("BodyFactory"), (IMetadataFactory)New("LensFactory"), (IMetadataFactory)New("DateFactory"),
                (IMetadataFactory)New("ImageInfoFactory"), (IMetadataFactory)New("ShootingParametersFactory"), (IMetadataFactory)New("ShootingLocationFactory", Mock.Of<IMetadataHelper>()) };
            var palette = (CorrectionPaletteViewModelBase<IExifCorrection>)Activator.CreateInstance(
                Part.Assembly.GetType("Solvanex.Correction.Exif.ViewModel.ExifInfoViewModel"), new object[] { factories });
            // Builds a source whose metadata has the given body, binds the palette to it through a
            // new controller, and returns the source mock so its events can be raised later.
            Mock<IDopSingleSource> Show(string body)
            {
                var source = new Mock<IDopSingleSource>();
                source.SetupGet(s => s.Metadata).Returns(Mock.Of<IDOPMetadata>(m => m.Body == body));
                var item = Mock.Of<IDopItem>(i => i.HasMetadata && i.Source == source.Object);
                // In Mock.Of, each == sets up what that property returns; here SourceSettings
                // returns a fresh, empty CorrectionSettings.
                var context = Mock.Of<ICustomizeContextSource>(c => c.AssociatedItem == item && c.SourceSettings == new CorrectionSettings());
                palette.InitializeController(new CorrectionSettingsController(context, new TestCustomizeContextService(), PaletteTestHost.Service, new TestActivationService()));
                return source;
            }

            var first = Show("Body A");
            var raised = new System.Collections.Generic.List<string>();
            // Subscribed after the first image, so only the switch to the second image and later
            // changes are counted.
            palette.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
            Show("Body B");
            Assert.Equal("Body B", ((dynamic)Get(palette, "BodyInfo")).Value);
            // An empty property name means every property changed, so either that or BodyInfo
            // counts.
            Assert.Contains(raised, n => string.IsNullOrEmpty(n) || n == "BodyInfo");

            // The first image's file status changing no longer rebuilds the palette.
            raised.Clear();
            // Raises the first source's CafStatusChanged with the mock as sender; no
            // PropertyChanged may follow now.
            first.Raise(s => s.CafStatusChanged += null, first.Object);
            Assert.Empty(raised);
        }

        /// <summary>
        /// Runs the validators in three passes. Preview processing drops the empty author and
        /// writes no rating. Batch processing writes the item's rating. A later batch pass with no
        /// rating removes it.
        /// </summary>
        [Fact]
        public void EmptyAuthorIsDroppedAndTheItemRatingGoesOutOnlyWhenProcessing()
        {
            var settings = new CorrectionSettings();
            settings["UserExifAuthor"] = string.Empty;
            settings["UserExifCopyright"] = "(c) Ana";
            var item = Mock.Of<IDopItem>();

            TestRatingHelper.Rating = LandeZa.OpticsPro.Interfaces.Rating.Rating4;
            // The asserts read the validators' changes from settings itself, so the parameters
            // work on that same object.
            PaletteTestHost.Service.ValidateSettings(PaletteTestHost.Service.GetParameters(settings), item, ValidatorCompatibility.WhenPreviewProcessingItem);
            Assert.False(settings.ContainsKey("UserExifAuthor"));
            Assert.Equal("(c) Ana", settings["UserExifCopyright"]);
            Assert.False(settings.ContainsKey("UserExifRating"));

            PaletteTestHost.Service.ValidateSettings(PaletteTestHost.Service.GetParameters(settings), item, ValidatorCompatibility.WhenBatchProcessingItem);
            // Rating4 is written out as the unsigned number 4.
            Assert.Equal(4u, settings["UserExifRating"]);

            // An unrated item leaves no rating behind.
            TestRatingHelper.Rating = null;
            // The rating key written by the previous pass is removed once the helper reports no
            // rating.
            PaletteTestHost.Service.ValidateSettings(PaletteTestHost.Service.GetParameters(settings), item, ValidatorCompatibility.WhenBatchProcessingItem);
            Assert.False(settings.ContainsKey("UserExifRating"));
        }

        /// <summary>
        /// In the first case, 50.5 minutes becomes 50 minutes plus 0.5 × 60 = 30 seconds, which is
        /// added to the 3 seconds given, hence 33.
        /// </summary>
        [Fact]
        public void GpsCoordinatesAreShownInDegreesMinutesSeconds()
        {
            // The fraction of the minutes goes into the seconds.
            Assert.Equal(new[] { 48.0, 50.0, 33.0 }, RadialCoordinatesHelper.ConvertToDegreesMinutesSeconds(new[] { 48, 50.5, 3 }));
            // 11.7918 seconds is shown rounded to 12.
            Assert.Equal("48° 50' 12\" N", RadialCoordinatesHelper.FormatCoordinate(new[] { 48, 50, 11.7918 }, "N"));
            // A reference with no localized letter is shown as it is.
            Assert.Equal("2° 17' 40\" x", RadialCoordinatesHelper.FormatCoordinate(new[] { 2, 17, 40.2 }, "x"));
            // FormatCoordinate needs all three parts; passing only two values throws
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => RadialCoordinatesHelper.FormatCoordinate(new[] { 48.0, 50 }, "N"));
        }
    }

    /// <summary>
    /// MEF makes one shared instance of this helper for the validator that imports it, and its
    /// answers all come from the static Rating.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class TestRatingHelper : IRatingHelper
    {
        /// <summary>
        /// Static so that tests can set it without reaching the composed instance; null means
        /// unrated.
        /// </summary>
        public static Rating? Rating;
        public Rating? GetRating(IDopItem dopItem) => Rating;
        /// <summary>
        /// True exactly when a rating is set; XMP and EXIF ratings are always reported as absent.
        /// </summary>
        public bool HasDopRating(IDopItem dopItem) => Rating != null;
        public bool HasXmpRating(IDopItem dopItem) => false;
        public bool HasExifRating(IDopItem dopItem) => false;
    }
}
