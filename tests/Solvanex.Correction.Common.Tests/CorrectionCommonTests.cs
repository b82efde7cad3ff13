/*
 * Exercises the shared correction code through a small test correction whose interface attributes
 * give each setting its key, default and analytics tag. TestPaletteViewModel reads and writes that
 * correction through its controller, which the first test uses to check undo transactions and
 * reset. TestScaleRestrictionMessageProvider records value changes and refreshes while the test
 * switches the current image through the context service. The analytics helper turns tagged
 * settings into key-value pairs to push. One static locator, built from the exports listed in
 * InitLocator, serves all three tests.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Helpers;
using PaletteTestSupport;
using PelveNex.CorrectionEngine.Interfaces.Metadata;
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using Solvanex.Correction.Common;
using Solvanex.Correction.Common.Analytics;
using Solvanex.Correction.Common.ScaleRestriction;
using Solvanex.Correction.Common.ViewModel;
using Xunit;

namespace Solvanex.Correction.Common.Tests
{
    public interface ITestCorrection : IBaseCorrection
    {
        /// <summary>
        /// TestActive defaults to true, while false means no correction; the two activation
        /// attributes mark it as the on switch for settings and for analytics.
        /// </summary>
        [AppKitKey("TestActive")]
        [AppKitDefaultValue(true)]
        [AppKitNoCorrectionValue(false)]
        [AppKitCorrectionActivation]
        [AnalyticsCorrectionActivation]
        bool Active { get; set; }

        /// <summary>
        /// The 50 default is what the palette shows after a reset; analytics sends it as Amount,
        /// not TestAmount.
        /// </summary>
        [AppKitKey("TestAmount")]
        [AppKitDefaultValue(50f)]
        [AnalyticsCorrection("Amount")]
        float Amount { get; set; }

        /// <summary>
        /// Its analytics value comes from FailingConverter, which always throws.
        /// </summary>
        [AppKitKey("TestMode")]
        [AppKitDefaultValue(0)]
        [AnalyticsCorrection("Mode", typeof(FailingConverter))]
        int Mode { get; set; }
    }

    public class FailingConverter : IAnalyticsCorrectionConverter
    {
        public object Convert(ICorrectionParameter parameter, ICorrectionsParameters parameters)
        {
            throw new InvalidOperationException("no text for this mode");
        }
    }

    [PartCreationPolicy(CreationPolicy.Shared)]
    public class TestCorrection : ITestCorrection, ICorrectionDescriptor<ITestCorrection>
    {
        public bool Active { get; set; }
        public float Amount { get; set; }
        public int Mode { get; set; }
    }

    /// <summary>A palette view model as the correction parts write them.</summary>
    public class TestPaletteViewModel : CorrectionPaletteViewModelBase<ITestCorrection>
    {
        public override bool Active
        {
            // Falls back to the attribute default when the key is absent, which is how the palette
            // reads 50 after a reset.
            get { return Controller.GetValueOrDefault<ITestCorrection, bool>(c => c.Active); }
            // Writing through the controller is what puts the change in its undo history, as the
            // undo steps below show.
            set { Controller.SetValue<ITestCorrection>(c => c.Active, value); }
        }

        public float Amount
        {
            get { return Controller.GetValueOrDefault<ITestCorrection, float>(c => c.Amount); }
            set { Controller.SetValue<ITestCorrection>(c => c.Amount, value); }
        }
    }

    public class TestScaleRestrictionMessageProvider : ScaleRestrictionMessageProviderBase
    {
        public readonly List<string> Changes = new List<string>();
        public int Refreshes;

        public TestScaleRestrictionMessageProvider()
        {
            // Counts each RefreshNeeded raised by the base class.
            RefreshNeeded += (s, e) => Refreshes++;
        }

        public override string RestrictionMessage => "restricted";
        public override bool HasRestrictionMessage(uint scale) => scale > 2;

        /// <summary>
        /// Records the property name only; the correction type and the undo flag are ignored.
        /// </summary>
        protected override void ValueChanged(Type correctionType, string propertyName, bool isUndoRedoTransaction)
        {
            Changes.Add(propertyName);
        }
    }

    /// <summary>
    /// A minimal image context for the context service to switch to: it carries a controller, reads
    /// Source from it, has no Exif, and ignores processing requests.
    /// </summary>
    public class TestContext : ICustomizeContext
    {
        public TestContext(ICorrectionSettingsController controller) { Controller = controller; }
        /// <summary>
        /// The accessors keep no handlers, so ExifLoaded handlers are never called.
        /// </summary>
        public event Action<ICustomizeContext> ExifLoaded { add { } remove { } }
        public ICorrectionSettingsController Controller { get; }
        public ICustomizeContextSource Source => Controller.Source;
        public IExif Exif => null;
        public bool HasPreviewError => false;
        public void RequestProcessing() { }
        public void CancelProcessing() { }
    }

    public class CorrectionCommonTests
    {
        /// <summary>
        /// Built once on first use of the class and shared by all three tests.
        /// </summary>
        private static readonly IServiceLocator Locator = InitLocator();

        private static IServiceLocator InitLocator()
        {
            // As the program starts: the settings service (082), the controller's part (074) and
            // this part's exports. The part holds WPF types, so its exports are given one by one
            // (an assembly catalog over it fails under Mono).
            var part = typeof(ScaleRestrictionNotifier).Assembly;
            // The analytics helper's type is looked up by its full name, so renaming that class
            // breaks the test at run time, not at compile time.
            return PaletteTestHost.Init(typeof(ScaleRestrictionNotifier), typeof(Solvanex.Correction.Common.Projection.CoordinatesCorrection), part.GetType("Solvanex.Correction.Common.Analytics.CorrectionsAnalyticsHelper"), typeof(TestCorrection));
        }

        /// <summary>
        /// The cast holds only while the host registers TestCustomizeContextService for this
        /// interface.
        /// </summary>
        private static TestCustomizeContextService ContextService => (TestCustomizeContextService)Locator.GetService<ICustomizeContextService>();

        [Fact]
        public void PaletteSliderDragAndResetAreOneUndoStepEach()
        {
            var settings = new CorrectionSettings();
            var controller = PaletteTestHost.NewController(settings);
            var palette = new TestPaletteViewModel();
            palette.InitializeController(controller);
            // A real controller gives an editable palette outside preset editing.
            Assert.True(palette.IsEditable);
            Assert.False(palette.IsPresetEdition);

            var raised = new List<string>();
            palette.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
            palette.Active = true;
            palette.Amount = 30f;
            // A value change of its own correction reaches the palette under the property's name.
            Assert.Contains("Amount", raised);

            // A slider drag: begin on mouse down, several values, end on mouse up.
            palette.BeginTransactionCommand.Execute(null);
            palette.Amount = 40f;
            palette.Amount = 45f;
            palette.EndTransactionCommand.Execute(null);
            // A stray mouse up closes nothing.
            palette.EndTransactionCommand.Execute(null);
            // The drag's values form one step: one Undo goes from 45 back to 30, the value before
            // the drag.
            Assert.True(controller.Undo());
            Assert.Equal(30f, settings["TestAmount"]);

            // Reset drops the correction's values but keeps it switched on, as one step.
            palette.ResetCommand.Execute(null);
            Assert.False(settings.ContainsKey("TestAmount"));
            Assert.True(palette.Active);
            Assert.Equal(50f, palette.Amount);
            // Undoing the reset brings back 30 in one step.
            Assert.True(controller.Undo());
            Assert.Equal(30f, settings["TestAmount"]);

            // The empty controller (no image) gives a read-only palette.
            var empty = new TestPaletteViewModel();
            empty.InitializeController(CorrectionSettingsController.Empty);
            Assert.False(empty.IsEditable);
        }

        [Fact]
        public void ScaleRestrictionFollowsTheCurrentImage()
        {
            // The notifier is one shared module: every update reaches its listeners.
            var notifier = Locator.GetModule<IScaleRestrictionNotifier>();
            Assert.Same(notifier, Locator.GetModule<IScaleRestrictionNotifier>());
            var scales = new List<uint>();
            notifier.ScaleChanged += scales.Add;
            notifier.UpdateScale(4);
            // The same scale twice is raised twice; repeats are not filtered.
            notifier.UpdateScale(4);
            Assert.Equal(new uint[] { 4, 4 }, scales);

            var first = PaletteTestHost.NewController(new CorrectionSettings());
            var second = PaletteTestHost.NewController(new CorrectionSettings());
            // The provider is created after the first switch, so it starts on the first
            // controller.
            ContextService.Switch(new TestContext(first));
            var provider = new TestScaleRestrictionMessageProvider();

            // Trace: first's Amount reaches the provider. After the switch, first's Mode is
            // ignored and second's arrives. After switching to null, second's Amount is ignored.
            first.SetValue<ITestCorrection>(c => c.Amount, 10f);
            ContextService.Switch(new TestContext(second));
            // After a switch only the new image's changes reach the provider.
            first.SetValue<ITestCorrection>(c => c.Mode, 1);
            second.SetValue<ITestCorrection>(c => c.Mode, 2);
            ContextService.Switch(null);
            second.SetValue<ITestCorrection>(c => c.Amount, 20f);

            Assert.Equal(new[] { "Amount", "Mode" }, provider.Changes.FindAll(n => n != "Active"));
            // Two switches follow the provider's creation, matching the two expected refreshes.
            Assert.Equal(2, provider.Refreshes);
        }

        [Fact]
        public void AnalyticsSendTaggedValuesAndActivations()
        {
            var settings = new CorrectionSettings();
            // Both are tagged for analytics: Active goes out under its key TestActive, Amount
            // under its analytics name.
            settings["TestActive"] = true;
            settings["TestAmount"] = 25f;
            var helper = Locator.GetModule<ICorrectionsAnalyticsHelper>();

            var pushed = new List<KeyValuePair<string, object>>(helper.GetCorrectionSettingsToPush(settings));

            Assert.Contains(new KeyValuePair<string, object>("TestActive", true), pushed);
            Assert.Contains(new KeyValuePair<string, object>("Amount", 25f), pushed);
            // A failing converter sends an empty text instead of stopping the rest.
            Assert.Contains(new KeyValuePair<string, object>("Mode", string.Empty), pushed);
            // The attribute constructor rejects string as a converter type with ArgumentException.
            Assert.Throws<ArgumentException>(() => new AnalyticsCorrectionAttribute("x", typeof(string)));
        }
    }
}
