/*
 * Tests the correction settings layer against a service locator built once for the class from a
 * test correction, a preview validator, a 10.0-to-11.0 upgrader, the test paths and the
 * activation's licence features. The tests cover merged base and override values (hashing, keys,
 * values and enumeration), ValidatedSettings as a validated copy, the controller's undo and redo,
 * the Lua round trip with upgrade, and the trial watermark. Every test shares the static Locator
 * and PreviewMarkValidator.Runs, so counts are compared against a value read first, never against
 * zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.CorrectionEngine.Settings.Validator;
using LandeZa.OpticsPro.Interfaces;
using PaletteTestSupport;
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using ProgramTestSupport;
using Xunit;

namespace LandeZa.OpticsPro.CorrectionEngine.Tests
{
    /// <summary>
    /// A minimal correction whose properties map to the setting keys "TestActive" and "TestAmount".
    /// Active carries the activation attribute, and the controller test shows it being set to true
    /// whenever Amount is written.
    /// </summary>
    public interface ITestCorrection : IBaseCorrection
    {
        [AppKitKey("TestActive")]
        [AppKitDefaultValue(true)]
        [AppKitNoCorrectionValue(false)]
        [AppKitCorrectionActivation]
        bool Active { get; set; }

        [AppKitKey("TestAmount")]
        [AppKitDefaultValue(50f)]
        float Amount { get; set; }
    }

    /// <summary>
    /// Shared, so the locator hands out one descriptor for ITestCorrection.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class TestCorrection : ITestCorrection, ICorrectionDescriptor<ITestCorrection>
    {
        public bool Active { get; set; }
        public float Amount { get; set; }
    }

    /// <summary>A display-time validator: marks the settings it sees.</summary>
    public class PreviewMarkValidator : ICorrectionSettingsValidator
    {
        /// <summary>
        /// This counter is static and never reset, so it counts runs from every test in the
        /// process.
        /// </summary>
        public static int Runs;

        /// <summary>
        /// The validator applies only to ValidatedSettings built with WhenPreviewProcessingItem, as
        /// in the preview tests below.
        /// </summary>
        public ValidatorCompatibility Compatibility => ValidatorCompatibility.WhenPreviewProcessingItem;

        public void ValidateSettings(ICorrectionsParameters correctionsParameters, object data)
        {
            Runs++;
            correctionsParameters.CorrectionSettings["PreviewMark"] = true;
        }
    }

    /// <summary>
    /// Runs on deserialization when a settings version is 10.0. It moves "OldAmount" to
    /// "TestAmount", so the upgraded set reports version 11.0.
    /// </summary>
    public class Upgrader100To110 : ICorrectionSettingsUpgrader
    {
        public Version FromVersion => new Version(10, 0);
        public Version ToVersion => new Version(11, 0);

        public void Upgrade(IOverridableCorrectionSettings settings, SettingsType type, ImageType imageType)
        {
            // Convert.ToSingle accepts whatever numeric type the stored value has. For example, 7f
            // comes out as 7f.
            settings["TestAmount"] = Convert.ToSingle(settings["OldAmount"]);
            settings.Base.Remove("OldAmount");
        }
    }

    public class CorrectionEngineTests
    {
        /// <summary>
        /// Built once per process on first use of the class; PaletteTestHost.Init composes the
        /// given types.
        /// </summary>
        private static readonly IServiceLocator Locator = InitLocator();

        private static IServiceLocator InitLocator()
        {
            // As the program starts: the settings service (082), this part's exports found by MEF,
            // the activation (085's, over the test paths) and the OpticsPro licence feature that
            // WMValidator imports, over the refusing licence stand-in; its classes are internal, so
            // they are named.
            var features = new[] { "OpticsProFeature", "OpticsProVPBundleFeature", "OpticsProAllFeature" }
                .Select(name => typeof(IOpticsProFeature).Assembly.GetType("LandeZa.OpticsPro.Activation.Feature." + name, true));
            // The feature types are loaded by full name with throwOnError true, so a missing class
            // fails the start.
            return PaletteTestHost.Init(new[] { typeof(TestCorrection), typeof(PreviewMarkValidator), typeof(Upgrader100To110), typeof(TestApplicationPaths), typeof(LandeZa.OpticsPro.Activation.ActivationService) }
                .Concat(features).ToArray());
        }

        private static ICorrectionSettingsService Service => Locator.GetService<ICorrectionSettingsService>();

        [Fact]
        public void SettingsHashFollowsTheMergedValues()
        {
            // Here a holds int 3 in its base, while b holds double 3.0 as an override.
            var a = new CorrectionSettings(new Dictionary<string, object> { { "TestAmount", 3 }, { "Name", "x" } }, new Dictionary<string, object>());
            var b = new CorrectionSettings(new Dictionary<string, object> { { "Name", "x" } }, new Dictionary<string, object> { { "TestAmount", 3.0 } });

            // Base or override, int or double: the same merged values give the same hash.
            Assert.Equal(a.ComputeHash(), b.ComputeHash());
            // Overriding with 4.0 changes the merged value and therefore the hash.
            b["TestAmount"] = 4.0;
            Assert.NotEqual(a.ComputeHash(), b.ComputeHash());
            // With the key list { "Name" }, the hashes match even though TestAmount differs (3
            // against 4.0).
            Assert.Equal(a.ComputeHash(new[] { "Name" }), b.ComputeHash(new[] { "Name" }));

            // Setting a value equal to the base drops the override.
            a["TestAmount"] = 3.0;
            // Base int 3 and new double 3.0 count as equal, so no override is kept.
            Assert.False(a.HasOverrides);

            // A List<int> argument is rejected with NotSupportedException.
            Assert.Throws<NotSupportedException>(() => CorrectionSettingsHash.GetUniqueId(new List<int>()));
        }

        [Fact]
        public void ValuesAndCopiedPairsFollowTheMergedKeys()
        {
            // The merged view is base { a=1, b=2, c=3 } with overrides { a=9, d=4 }. The override
            // wins for a, and d is added after the base keys.
            var settings = new CorrectionSettings(new Dictionary<string, object> { { "a", 1 }, { "b", 2 }, { "c", 3 } }, new Dictionary<string, object> { { "a", 9 }, { "d", 4 } });

            // Keys and Values read together pair each key with its merged value.
            Assert.Equal(new[] { "a", "b", "c", "d" }, settings.Keys);
            Assert.Equal(new object[] { 9, 2, 3, 4 }, settings.Values);

            // A list built from the settings holds every merged pair.
            var pairs = settings.ToArray();
            Assert.Equal(4, pairs.Length);
            // Both sides are sorted by key, so the comparison does not depend on enumeration
            // order.
            Assert.Equal(settings.OrderBy(p => p.Key), pairs.OrderBy(p => p.Key));
        }

        [Fact]
        public void TheNonGenericEnumeratorWalksTheMergedPairs()
        {
            var settings = new CorrectionSettings(new Dictionary<string, object> { { "a", 1 }, { "b", 2 } }, new Dictionary<string, object> { { "b", 9 }, { "c", 3 } });

            var pairs = new List<KeyValuePair<string, object>>();
            // The cast forces the non-generic IEnumerable path. It must yield the same merged
            // pairs, with b=9 from the override.
            foreach (KeyValuePair<string, object> pair in (System.Collections.IEnumerable)settings)
            {
                pairs.Add(pair);
            }
            Assert.Equal(settings.OrderBy(p => p.Key), pairs.OrderBy(p => p.Key));
        }

        [Fact]
        public void ValidatedSettingsCopyTheValidatedPairs()
        {
            var settings = new CorrectionSettings();
            settings["TestAmount"] = 20f;
            // The first argument (the item) is null, so validators that need an item skip this
            // set.
            var validated = new ValidatedSettings(null, settings, Service, ValidatorCompatibility.WhenPreviewProcessingItem);

            var pairs = validated.ToArray();
            Assert.Equal(validated.Count, pairs.Length);
            // "PreviewMark" appears only through PreviewMarkValidator, which shows that validators
            // ran before the copy was taken.
            Assert.Contains(new KeyValuePair<string, object>("PreviewMark", true), pairs);
            Assert.Contains(new KeyValuePair<string, object>("TestAmount", 20f), pairs);
        }

        [Fact]
        public void ValidatedSettingsValidateACopyWhenReadAfterAChange()
        {
            var settings = new CorrectionSettings();
            settings["TestAmount"] = 20f;
            var validated = new ValidatedSettings(null, settings, Service, ValidatorCompatibility.WhenPreviewProcessingItem);
            // Runs is read before the first access, so the increments below are relative to this
            // value.
            var runs = PreviewMarkValidator.Runs;
            // This part's validators are found by MEF at start (they skip a settings set with no item).
            Assert.Contains(Locator.GetModules<ICorrectionSettingsValidator>(), v => v is LandeZa.OpticsPro.CorrectionEngine.Settings.Validator.RotationValidator);

            // The first read validates once (runs + 1).
            Assert.Equal(true, validated["PreviewMark"]);
            Assert.Equal(20f, validated["TestAmount"]);
            Assert.Equal(runs + 1, PreviewMarkValidator.Runs);
            Assert.False(settings.ContainsKey("PreviewMark"));

            // Changing the source makes the next read validate a fresh copy. That gives 30f and
            // runs + 2.
            settings["TestAmount"] = 30f;
            Assert.Equal(30f, validated["TestAmount"]);
            Assert.Equal(runs + 2, PreviewMarkValidator.Runs);
        }

        [Fact]
        public void ControllerUndoesAndRedoesOneTransactionAtATime()
        {
            var settings = new CorrectionSettings();
            var hashes = new List<long>();
            // Each completed change records its new hash, so the last entry reflects the latest
            // state.
            settings.EndSettingsChanged += (sender, oldHash, newHash) => hashes.Add(newHash);
            var controller = PaletteTestHost.NewController(settings);

            // Setting a value also switches its correction on, in the same undo step.
            controller.SetValue<ITestCorrection>(c => c.Amount, 80f);
            Assert.Equal(true, settings["TestActive"]);
            // Both values inside the transaction form one undo step.
            using (controller.OpenTransaction())
            {
                controller.SetValue<ITestCorrection>(c => c.Amount, 10f);
                controller.SetValue<ITestCorrection>(c => c.Amount, 20f);
            }

            // The first Undo reverts the whole transaction, from 20 back to 80.
            Assert.True(controller.Undo());
            Assert.Equal(80f, settings["TestAmount"]);
            // The second Undo reverts the first SetValue. That removes both TestAmount and the
            // TestActive it switched on.
            Assert.True(controller.Undo());
            Assert.False(settings.ContainsKey("TestAmount"));
            Assert.False(settings.ContainsKey("TestActive"));
            Assert.False(controller.CanUndo());
            Assert.False(controller.Undo());

            Assert.True(controller.Redo());
            Assert.Equal(80f, settings["TestAmount"]);
            // Redo raises EndSettingsChanged with the restored settings' hash.
            Assert.Equal(settings.ComputeHash(), hashes[hashes.Count - 1]);

            // A new edit drops what is left to redo.
            controller.SetValue<ITestCorrection>(c => c.Amount, 5f);
            Assert.False(controller.CanRedo());
        }

        [Fact]
        public void SettingsRoundTripThroughLuaAndOldVersionsAreUpgraded()
        {
            // The base holds TestAmount 12.5 and Name; the override holds TestActive, so the round
            // trip must keep overrides apart.
            var settings = new CorrectionSettings(new Dictionary<string, object> { { "TestAmount", 12.5 }, { "Name", "x" } }, new Dictionary<string, object> { { "TestActive", true } });

            var lua = CorrectionSettings.Serialize(settings);
            // The settings are deserialized from the Lua text as a Raw image.
            var read = CorrectionSettings.Deserialize(lua, ImageType.Raw);
            Assert.Equal(settings.ComputeHash(), read.ComputeHash());
            Assert.True(read.HasOverrides);

            // Version "10.0" makes deserialization run Upgrader100To110.
            var old = new CorrectionSettings(new Dictionary<string, object> { { "OldAmount", 7f } }, new Dictionary<string, object>()) { Version = "10.0" };
            var upgraded = (CorrectionSettings)CorrectionSettings.Deserialize(CorrectionSettings.Serialize(old), ImageType.Raw);
            Assert.Equal("11.0", upgraded.Version);
            Assert.Equal(7.0, Convert.ToDouble(upgraded["TestAmount"]));
            Assert.False(upgraded.ContainsKey("OldAmount"));

            // Unparsable Lua text gives null rather than an exception.
            Assert.Null(CorrectionSettings.Deserialize("Settings = {", ImageType.Raw));
        }

        [Fact]
        public void UnlicensedCopyGetsTheTrialWatermarkWhenProcessing()
        {
            // The licence stand-in refuses: the feature is expired with a valid clock.
            var feature = Locator.GetModule<IOpticsProFeature>();
            Assert.True(feature.IsExpired);
            Assert.True(feature.IsClockValid);
            // Exactly one WMValidator is composed, so the watermark is added once.
            Assert.Single(Locator.GetModules<ICorrectionSettingsValidator>().OfType<WMValidator>());

            var settings = new CorrectionSettings();
            // Batch compatibility is used here, with a null item.
            var validated = new ValidatedSettings(null, settings, Service, ValidatorCompatibility.WhenBatchProcessingItem);
            Assert.Equal(true, validated["WatermarkActive"]);
            Assert.Equal(true, validated["WatermarkTrial"]);
            foreach (var key in new[] { "WatermarkPNGTopLeft", "WatermarkPNGBottomRight" })
            {
                var png = (byte[])validated[key];
                // Each watermark image must start with the PNG signature bytes 0x89 'P' 'N' 'G'.
                Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4).ToArray());
            }

            // The watermark goes into the validated copy only.
            Assert.False(settings.ContainsKey("WatermarkActive"));
        }
    }
}
