/*
 * Checks three shared interface helpers. The sorter test registers StatusSorter, initializes the
 * global locator and reads the sorter back with its metadata, then uninitializes in finally so the
 * global state is reset even when an assertion fails. The other two tests call static helpers
 * directly: description lookup on enum members, and rebuilding an import history entry from its
 * setting string.
 */
using System;
using System.Linq;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Analytics;
using LandeZa.OpticsPro.Interfaces.Filtering;
using LandeZa.OpticsPro.Interfaces.ImportPlugin;
using PelveNex.Extensibility;
using Xunit;

namespace LandeZa.OpticsPro.Interfaces.Tests
{
    /// <summary>
    /// The attribute's argument is the Order the test reads back from the metadata.
    /// </summary>
    [DopItemSorter(16)]
    public class StatusSorter : IDopItemSorter
    {
        public string DisplayName { get { return "Status"; } }
        public string FieldName { get { return "Status"; } }
        /// <summary>
        /// A plain auto-property; the sorter keeps no other state.
        /// </summary>
        public bool Enabled { get; set; }
    }

    public class InterfacesTests
    {
        [Fact]
        public void SortersAreFoundOnceWithTheirOrderAndApplyToEveryListByDefault()
        {
            // The film strip reads sorters this way; DelayedExportType on IDopItemSorter must not
            // add a second export to a class that DopItemSorter already exports.
            Assert.True(ServiceLocatorInitializer.Registry.RegisterType(typeof(StatusSorter)));
            ServiceLocatorInitializer.Initialize();
            try
            {
                // Single fails if the sorter were exported twice or not at all.
                var sorter = Services.Helper.ServiceLocator().GetLazyModules<IDopItemSorter, IDopItemSorterMetadata>().Single();
                Assert.IsType<StatusSorter>(sorter.Value);
                Assert.Equal(16, sorter.Metadata.Order);
                Assert.False(sorter.Metadata.IsDefaultSorter);
                Assert.Equal(typeof(IDopList), sorter.Metadata.AppliesTo);
            }
            finally
            {
                // Runs even when an assertion fails, so later tests don't meet an initialized
                // locator.
                ServiceLocatorInitializer.UnInitialize();
            }
        }

        [Fact]
        public void AnalyticsDescriptionFallsBackToTheMemberName()
        {
            // A member that has a description gives it; Rating3 has none, so its member name comes
            // back.
            Assert.Equal("Aperture Priority", AnalyticsDescriptionAttribute.GetDescription(ExifExposureProgram.AperturePriority));
            Assert.Equal("Rating3", AnalyticsDescriptionAttribute.GetDescription(Rating.Rating3));
        }

        [Fact]
        public void ImportHistoryItemWithABadTimestampIsDatedNowAndSortsFirst()
        {
            var old = new ImportHistoryItem(null, null, "old", new DateTime(2015, 3, 1));
            var before = DateTime.UtcNow;
            // The setting holds the URI, the name and the timestamp separated by ';'; the third
            // field is not a date.
            var item = ImportHistoryItem.FromSetting(null, "dopprojectlist://localhost/Holidays;Holidays;not a date");

            Assert.Equal("Holidays", item.DisplayName);
            // The unreadable timestamp becomes the UTC time of the call, which must fall between
            // before and now.
            Assert.InRange(item.Timestamp, before, DateTime.UtcNow);
            // A negative CompareTo puts the newer entry ahead of the older one.
            Assert.True(item.CompareTo(old) < 0);
        }
    }
}
