/*
 * Tests the correction settings service, composed through MEF from its own assembly plus the
 * correction and validator types each test passes in. Each correction is an interface whose
 * properties carry AppKit attributes for the settings key, default, no-correction value,
 * activation flag, range validator and enum converter. The service reads these attributes to build
 * the no-correction settings and typed parameters over a settings dictionary. The tests cover
 * defaults, validation, change events, reset, feedback views, validator choice by compatibility
 * flags, null values for reference types, and program corrections that share keys.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using PelveNex.CorrectionEngine.Collection;
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Converters;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using Solvanex.Correction.ColorMode;
using Solvanex.Correction.Filter;
using Solvanex.Correction.Toning;
using Xunit;

namespace PelveNex.CorrectionEngine.Settings.Tests
{
    /// <summary>
    /// Each member is stored in settings as its AppKit string, so High is written as hi.
    /// </summary>
    public enum TestMode
    {
        [AppKitEnum("lo")] Low,
        [AppKitEnum("hi")] High
    }

    public interface ITestCorrection : IBaseCorrection
    {
        [AppKitKey("TestActive")]
        [AppKitDefaultValue(true)]
        [AppKitNoCorrectionValue(false)]
        [AppKitCorrectionActivation]
        bool Active { get; set; }

        [AppKitKey("TestMode")]
        [AppKitDefaultValue(TestMode.High)]
        [TypeConverter(typeof(AppKitEnumConverter))]
        TestMode Mode { get; set; }

        [AppKitKey("TestAmount")]
        [AppKitDefaultValue(50f)]
        [AppKitValueValidator(typeof(Validators.FloatValueRangeValidator), 0f, 100f)]
        float Amount { get; set; }

        /// <summary>
        /// This property shares the TestAmount key with Amount, but as a feedback setting, which
        /// the service exposes as a read-only parameter.
        /// </summary>
        [AppKitKey("TestAmount", AppKitKeyType.FeedbackSetting)]
        float AmountFeedback { get; set; }
    }

    [PartCreationPolicy(CreationPolicy.Shared)]
    public class TestCorrection : ITestCorrection, ICorrectionDescriptor<ITestCorrection>
    {
        public bool Active { get; set; }
        public TestMode Mode { get; set; }
        public float Amount { get; set; }
        public float AmountFeedback { get; set; }
    }

    public interface INamedCorrection : IBaseCorrection
    {
        [AppKitKey("TestName")]
        string Name { get; set; }
    }

    [PartCreationPolicy(CreationPolicy.Shared)]
    public class NamedCorrection : INamedCorrection, ICorrectionDescriptor<INamedCorrection>
    {
        public string Name { get; set; }
    }

    // Exported through the [ExportModuleType] on ICorrectionSettingsValidator; an extra
    // [Export(typeof(ICorrectionSettingsValidator))] would export it twice.
    public class PresetOnlyValidator : ICorrectionSettingsValidator
    {
        /// <summary>
        /// The counter is static so the test can count runs of the instance that MEF creates. It is
        /// reset before measuring because its value carries over from earlier tests.
        /// </summary>
        public static int Runs;

        public ValidatorCompatibility Compatibility => ValidatorCompatibility.WhenApplyingPreset;

        public void ValidateSettings(ICorrectionsParameters correctionsParameters, object data)
        {
            Runs++;
        }
    }

    public class CorrectionSettingsServiceTests
    {
        private static ICorrectionSettingsService CreateService(params Type[] parts)
        {
            var catalog = new AggregateCatalog(
                new AssemblyCatalog(typeof(ICorrectionSettingsService).Assembly),
                new TypeCatalog(parts));
            var container = new CompositionContainer(catalog);
            // GetExportedValue needs exactly one IService export in the catalog, and InitService
            // is called before the service is used.
            var service = (ICorrectionSettingsService)container.GetExportedValue<IService>();
            service.InitService();
            return service;
        }

        [Fact]
        public void DefaultsAreWrittenValidatedAndReset()
        {
            var service = CreateService(typeof(TestCorrection), typeof(PresetOnlyValidator));

            // The no-correction value wins over the default; enums are stored as AppKit strings.
            var noCorrection = service.NoCorrectionSettings;
            Assert.Equal(false, noCorrection["TestActive"]);
            Assert.Equal("hi", noCorrection["TestMode"]);
            Assert.Equal(50f, noCorrection["TestAmount"]);

            var settings = new Dictionary();
            var parameters = service.GetParameters(settings);
            // This writes the attribute defaults for keys missing from the dictionary, so
            // TestActive is true here although its no-correction value is false.
            parameters.SetDefaultValuesIfMissing<ITestCorrection>();
            Assert.Equal(true, settings["TestActive"]);
            // GetValue returns the enum member rather than its AppKit string.
            Assert.Equal(TestMode.High, parameters.GetCorrectionParameter<ITestCorrection>(c => c.Mode).GetValue());
            Assert.True(parameters.GetCorrectionActivation<ITestCorrection>().IsCorrectionActivation);

            var amount = parameters.GetCorrectionParameter<ITestCorrection>(c => c.Amount);
            var changes = 0;
            parameters.ValueChanged += (sender, e) => changes++;
            // 150 lies outside the validator's range of 0 to 100 and is refused. Setting 80 twice
            // changes the value only once, so ValueChanged fires only on a real change.
            Assert.False(amount.SetValue(150f));
            Assert.True(amount.SetValue(80f));
            Assert.False(amount.SetValue(80f));
            Assert.Equal(1, changes);
            // ResetDefaultValue puts the default of 50 back in place of 80.
            Assert.True(amount.ResetDefaultValue());
            Assert.Equal(50f, amount.GetValue<float>());

            // Feedback parameters are read-only views over the same key.
            var feedback = service.GetReadOnlyFeedbackParameter<ITestCorrection>(settings, c => c.AmountFeedback);
            Assert.True(feedback.IsReadOnly);
            // It reads the 50 left by the reset, because it views the same key in the same
            // dictionary.
            Assert.Equal(50f, feedback.GetValue());
        }

        [Fact]
        public void ValidatorsRunOnlyForMatchingCompatibilityFlags()
        {
            var service = CreateService(typeof(TestCorrection), typeof(PresetOnlyValidator));
            var parameters = service.GetParameters(new Dictionary());
            PresetOnlyValidator.Runs = 0;

            // Flags are matched by overlap: the preset-only validator is skipped for item loading
            // and runs once when the requested flags include applying a preset.
            service.ValidateSettings(parameters, null, ValidatorCompatibility.WhenLoadingItem);
            Assert.Equal(0, PresetOnlyValidator.Runs);

            service.ValidateSettings(parameters, null, ValidatorCompatibility.WhenApplyingPreset | ValidatorCompatibility.WhenBatchProcessingItem);
            Assert.Equal(1, PresetOnlyValidator.Runs);
        }

        [Fact]
        public void AReferenceParameterSetToNullReadsBackAsNullAndCanBeSetAgain()
        {
            var service = CreateService(typeof(NamedCorrection));
            var name = service.GetParameters(new Dictionary()).GetCorrectionParameter<INamedCorrection>(c => c.Name);

            // Null counts as a stored value: setting it reports a change, TryGetValue still
            // succeeds with null, and a later string replaces it.
            Assert.True(name.SetValue("a"));
            Assert.True(name.SetValue(null));
            Assert.Null(name.GetValue());
            object value;
            Assert.True(name.TryGetValue(out value));
            Assert.Null(value);
            Assert.True(name.SetValue("b"));
            Assert.Equal("b", name.GetValue());
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void CorrectionsSharingKeysGiveOneNoCorrectionValueEachAndPasteAcrossThem(bool colorModeFirst)
        {
            // The color mode, filter and toning corrections (as the program's folder lists them)
            // share ColorModeStyle, ColorModeFilter and their intensities.
            var parts = new[]
            {
                typeof(IColorModeCorrection).Assembly.GetType("Solvanex.Correction.ColorMode.ColorModeCorrection"),
                typeof(IFilterCorrection).Assembly.GetType("Solvanex.Correction.Filter.FilterCorrection"),
                typeof(IToningCorrection).Assembly.GetType("Solvanex.Correction.Toning.ToningCorrection"),
            };
            // The correction classes are found by name in the assemblies of their interfaces and
            // passed in both orders, which shows that a shared key's no-correction value depends
            // on which correction is composed first.
            var service = CreateService(colorModeFirst ? parts : Enumerable.Reverse(parts).ToArray());

            // The first correction that gives a key a value writes it.
            var noCorrection = service.NoCorrectionSettings;
            // With the color mode first, its Original wins for both style and filter. In reverse
            // order, another correction's values are written instead, and ColorModeActive is false
            // either way.
            Assert.Equal(colorModeFirst ? "Original" : "BlackAndWhite", noCorrection["ColorModeStyle"]);
            Assert.Equal(colorModeFirst ? "Original" : "CoolTone", noCorrection["ColorModeFilter"]);
            Assert.Equal(false, noCorrection["ColorModeActive"]);

            // Each key is pasted once; the color mode's "Original" is no toning, so the color mode's
            // own parameter pastes it.
            var source = new Dictionary { ["ColorModeActive"] = true, ["ColorModeStyle"] = "Original", ["ColorModeFilter"] = "Blue" };
            var target = new Dictionary { ["ToningActive"] = true, ["ColorModeStyle"] = "Sepia" };
            // Pasting source onto target replaces the target's Sepia style, fills in the filter,
            // sets an intensity of 100 that is absent from both dictionaries, and turns toning
            // off.
            service.ApplyCorrectionSettings(source, target, true);
            Assert.Equal("Original", target["ColorModeStyle"]);
            Assert.Equal("Blue", target["ColorModeFilter"]);
            Assert.Equal(100f, target["ColorModeStyleIntensity"]);
            Assert.Equal(false, target["ToningActive"]);
            Assert.Equal(true, target["ColorModeActive"]);
        }
    }
}
