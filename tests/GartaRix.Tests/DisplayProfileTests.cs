using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Reflection;
using LandeZa.OpticsPro.Caching;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.OutputSettings;
using LandeZa.OpticsPro.UI;
using Moq;
using PelveNex.Caching.Interfaces;
using PelveNex.CorrectionEngine.Collection;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using Xunit;

namespace GartaRix.Tests
{
    /// <summary>The display profile preference (job E7): what the previews and the thumbnails are shown in.</summary>
    public class DisplayProfileTests
    {
        [Fact]
        public void PreviewsAndCachedThumbnailsFollowTheDisplayProfilePreference()
        {
            // As the program composes them: the settings service (082), the ICC correction and its
            // display validator (046, by type: the assembly also holds a WPF control) and the
            // display profile service (062).
            var icc = Assembly.Load("Dop.Correction.ICC");
            var catalog = new AggregateCatalog(
                new AssemblyCatalog(typeof(ICorrectionSettingsService).Assembly),
                new TypeCatalog(icc.GetType("Solvanex.Correction.ICC.ICCCorrection"), icc.GetType("Solvanex.Correction.ICC.Validator.DisplayICCValidator"), typeof(IccHelper)));
            var container = new CompositionContainer(catalog);
            var settingsService = container.GetExportedValues<IService>().OfType<ICorrectionSettingsService>().Single();
            settingsService.InitService();
            var iccService = container.GetExportedValue<IIccHelperService>();
            var changes = new List<Tuple<ImageIccProfile, ImageIccProfile>>();
            iccService.DisplayIccChanged += (previous, current) => changes.Add(Tuple.Create(previous, current));

            var saved = LandeZa.OpticsPro.Properties.Settings.Default.PrefsICCDisplay;
            try
            {
                iccService.CurrentDisplayIcc = ImageIccProfile.AdobeRGB;

                // A preview's settings with no output profile of their own get the display profile.
                var settings = new Dictionary();
                settingsService.ValidateSettings(settingsService.GetParameters(settings), null, ValidatorCompatibility.WhenPreviewProcessingItem);
                Assert.Equal("AdobeRGB", settings["OutputICCProfile"]);

                // A thumbnail converted for the display in memory is stale once the preference changes.
                var thumbnail = new CachedThumbnail("thumbnail.jpg", 0, 0, 0, Guid.NewGuid(), DateTime.Now, 0, default(ImageRotation), null) { IsIccApplied = true, CurrentIcc = ImageIccProfile.AdobeRGB };
                var entry = Mock.Of<ICacheItem<Guid, CachedThumbnail>>(i => i.Value == thumbnail);
                var validator = new ThumbnailMemoryCacheValidator(iccService);
                Assert.True(validator.ValidateItem(entry));
                iccService.CurrentDisplayIcc = ImageIccProfile.sRGB;
                Assert.False(validator.ValidateItem(entry));
                Assert.Equal(Tuple.Create(ImageIccProfile.AdobeRGB, ImageIccProfile.sRGB), changes.Last());
            }
            finally
            {
                LandeZa.OpticsPro.Properties.Settings.Default.PrefsICCDisplay = saved;
            }
        }
    }
}
