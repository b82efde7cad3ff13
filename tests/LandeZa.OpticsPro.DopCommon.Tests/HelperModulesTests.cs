using System.ComponentModel.Composition.Hosting;
using LandeZa.OpticsPro.DopCommon;
using LandeZa.OpticsPro.DopCommon.Helpers;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Helpers;
using LandeZa.OpticsPro.Interfaces.Metadata;
using Moq;
using Xunit;

namespace LandeZa.OpticsPro.DopCommon.Tests
{
    /// <summary>
    /// The helper modules of the shared library, as the program's locator finds them (each
    /// interface's ExportModuleType exports its class).
    /// </summary>
    public class HelperModulesTests
    {
        private static readonly CompositionContainer Container = new CompositionContainer(
            new TypeCatalog(typeof(ExifHelper), typeof(RatingHelper), typeof(ClearViewCorrectionHelper)));

        private static IDopItem Item(Rating rating, int? xmpRating, int? exifRating)
        {
            var source = new Mock<IDopSingleSource>();
            source.SetupGet(s => s.Metadata.XmpRating).Returns(xmpRating);
            source.SetupGet(s => s.Metadata.Rating).Returns(exifRating);
            var item = new Mock<IDopItem>();
            item.SetupGet(i => i.Rating).Returns(rating);
            item.SetupGet(i => i.Source).Returns(source.Object);
            return item.Object;
        }

        [Fact]
        public void TheRatingGivenInTheAppWinsOverTheXmpSidecarWhichWinsOverTheExif()
        {
            var helper = Container.GetExportedValue<IRatingHelper>();

            var item = Item(Rating.Rating4, 2, 1);
            Assert.Equal(Rating.Rating4, helper.GetRating(item));
            Assert.True(helper.HasDopRating(item) && helper.HasXmpRating(item) && helper.HasExifRating(item));

            item = Item(Rating.Nothing, 2, 1);
            Assert.Equal(Rating.Rating2, helper.GetRating(item));
            Assert.False(helper.HasDopRating(item));

            // A sidecar's 0 stars is a rating too.
            Assert.Equal(Rating.Nothing, helper.GetRating(Item(Rating.Nothing, 0, 3)));
            Assert.Equal(Rating.Rating3, helper.GetRating(Item(Rating.Nothing, null, 3)));
        }

        [Fact]
        public void RejectedOrMissingRatingsAreNoneAndRatingsAboveFiveStarsAreFive()
        {
            var helper = Container.GetExportedValue<IRatingHelper>();

            // -1 (rejected) in the sidecar leaves the EXIF rating, capped at five stars.
            var item = Item(Rating.Nothing, -1, 7);
            Assert.False(helper.HasXmpRating(item));
            Assert.Equal(Rating.Rating5, helper.GetRating(item));

            Assert.Null(helper.GetRating(Item(Rating.Nothing, null, null)));

            // A source without metadata has no XMP or EXIF rating.
            var noMetadata = new Mock<IDopItem>();
            noMetadata.SetupGet(i => i.Source).Returns(new Mock<IDopSource>().Object);
            Assert.Null(helper.GetRating(noMetadata.Object));
            Assert.False(helper.HasExifRating(noMetadata.Object));
        }

        [Fact]
        public void XmpGpsCoordinatesAndAltitudeParseToTheirExifForm()
        {
            var helper = Container.GetExportedValue<IExifHelper>();
            object[] coordinates;
            string reference;

            // Degrees and decimal minutes give seconds 0, as EXIF writes them.
            Assert.True(helper.TryParseDegreesDecimalMinutes("48,50.5N", out coordinates, out reference));
            Assert.Equal(new object[] { 48.0, 50.5, 0.0 }, coordinates);
            Assert.Equal("N", reference);
            Assert.True(helper.TryParseDegreesDecimalMinutes("2,17,40.2e", out coordinates, out reference));
            Assert.Equal(new object[] { 2.0, 17.0, 40.2 }, coordinates);
            Assert.Equal("E", reference);
            // Without its reference letter, or with a text part, a coordinate is refused.
            Assert.False(helper.TryParseDegreesDecimalMinutes("48,50.5", out coordinates, out reference));
            Assert.False(helper.TryParseDegreesDecimalMinutes("48,x,5N", out coordinates, out reference));

            double metres;
            int altitudeRef;
            // Below sea level: the altitude positive, reference 1.
            Assert.True(helper.TryParseRationalAltitude("-12345/100", out metres, out altitudeRef));
            Assert.Equal(123.45, metres, 6);
            Assert.Equal(1, altitudeRef);
            Assert.False(helper.TryParseRationalAltitude("1/0", out metres, out altitudeRef));

            // The orientation tag through the module, as the preview's source image reads it.
            Assert.Equal(ImageRotation.Clockwise90, helper.GetRotationFromExif(6));
        }

        [Fact]
        public void ClearViewIsActiveWhenItsHazeRemovalFlagIsSet()
        {
            var helper = Container.GetExportedValue<IClearViewCorrectionHelper>();
            var settings = new Mock<ICorrectionSettings>();
            object active = true;
            settings.Setup(s => s.TryGetValue("HazeRemovalActive", out active)).Returns(true);
            Assert.True(helper.IsCorrectionActive(settings.Object));

            // Settings without the flag (older than ClearView), or none.
            Assert.False(helper.IsCorrectionActive(new Mock<ICorrectionSettings>().Object));
            Assert.False(helper.IsCorrectionActive(null));
        }
    }
}
