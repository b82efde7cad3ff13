using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using PelveNex.CorrectionEngine.Collection;
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Converters;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using Xunit;

namespace PelveNex.CorrectionEngine.Settings.Tests
{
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

    // Exported through the [ExportModuleType] on ICorrectionSettingsValidator; an extra
    // [Export(typeof(ICorrectionSettingsValidator))] would export it twice.
    public class PresetOnlyValidator : ICorrectionSettingsValidator
    {
        public static int Runs;

        public ValidatorCompatibility Compatibility => ValidatorCompatibility.WhenApplyingPreset;

        public void ValidateSettings(ICorrectionsParameters correctionsParameters, object data)
        {
            Runs++;
        }
    }

    public class CorrectionSettingsServiceTests
    {
        private static ICorrectionSettingsService CreateService()
        {
            var catalog = new AggregateCatalog(
                new AssemblyCatalog(typeof(ICorrectionSettingsService).Assembly),
                new TypeCatalog(typeof(TestCorrection), typeof(PresetOnlyValidator)));
            var container = new CompositionContainer(catalog);
            var service = (ICorrectionSettingsService)container.GetExportedValue<IService>();
            service.InitService();
            return service;
        }

        [Fact]
        public void DefaultsAreWrittenValidatedAndReset()
        {
            var service = CreateService();

            // The no-correction value wins over the default; enums are stored as AppKit strings.
            var noCorrection = service.NoCorrectionSettings;
            Assert.Equal(false, noCorrection["TestActive"]);
            Assert.Equal("hi", noCorrection["TestMode"]);
            Assert.Equal(50f, noCorrection["TestAmount"]);

            var settings = new Dictionary();
            var parameters = service.GetParameters(settings);
            parameters.SetDefaultValuesIfMissing<ITestCorrection>();
            Assert.Equal(true, settings["TestActive"]);
            Assert.Equal(TestMode.High, parameters.GetCorrectionParameter<ITestCorrection>(c => c.Mode).GetValue());
            Assert.True(parameters.GetCorrectionActivation<ITestCorrection>().IsCorrectionActivation);

            var amount = parameters.GetCorrectionParameter<ITestCorrection>(c => c.Amount);
            var changes = 0;
            parameters.ValueChanged += (sender, e) => changes++;
            Assert.False(amount.SetValue(150f));
            Assert.True(amount.SetValue(80f));
            Assert.False(amount.SetValue(80f));
            Assert.Equal(1, changes);
            Assert.True(amount.ResetDefaultValue());
            Assert.Equal(50f, amount.GetValue<float>());

            // Feedback parameters are read-only views over the same key.
            var feedback = service.GetReadOnlyFeedbackParameter<ITestCorrection>(settings, c => c.AmountFeedback);
            Assert.True(feedback.IsReadOnly);
            Assert.Equal(50f, feedback.GetValue());
        }

        [Fact]
        public void ValidatorsRunOnlyForMatchingCompatibilityFlags()
        {
            var service = CreateService();
            var parameters = service.GetParameters(new Dictionary());
            PresetOnlyValidator.Runs = 0;

            service.ValidateSettings(parameters, null, ValidatorCompatibility.WhenLoadingItem);
            Assert.Equal(0, PresetOnlyValidator.Runs);

            service.ValidateSettings(parameters, null, ValidatorCompatibility.WhenApplyingPreset | ValidatorCompatibility.WhenBatchProcessingItem);
            Assert.Equal(1, PresetOnlyValidator.Runs);
        }
    }
}
