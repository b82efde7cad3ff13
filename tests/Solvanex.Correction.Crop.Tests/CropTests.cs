using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Metadata;
using LandeZa.OpticsPro.Interfaces.Preview;
using PaletteTestSupport;
using PelveNex.Extensibility;
using Solvanex.Correction.Common.ViewModel;
using Solvanex.Correction.Crop;
using Solvanex.Correction.Crop.Interfaces;
using Solvanex.Correction.Crop.PreviewTools;
using Solvanex.Correction.Crop.Validator;
using Solvanex.Correction.Crop.ViewModel;
using Xunit;

namespace Solvanex.Correction.Crop.Tests
{
    public class CropTests
    {
        private static readonly Assembly Part = typeof(ICropCorrection).Assembly;

        private static readonly IServiceLocator Locator = PaletteTestHost.Init(
            Part.GetType("Solvanex.Correction.Crop.CropCorrection"), Part.GetType("Solvanex.Correction.Crop.Services.CropRatioProvider"),
            typeof(Solvanex.Correction.Common.Projection.CoordinatesCorrection));

        /// <summary>
        /// The crop palette's view model as its plug-in makes it (with the shared ratio provider),
        /// but without the crop tool's button view model: the tool is a WPF object that can't be
        /// made under Mono.
        /// </summary>
        private static CorrectionPaletteViewModelBase<ICropCorrection> NewPalette(ICropRatioProvider provider)
        {
            var type = Part.GetType("Solvanex.Correction.Crop.ViewModel.CropViewModel");
            var palette = PaletteTestHost.NewToolPalette<CorrectionPaletteViewModelBase<ICropCorrection>>(type);
            type.GetField("cropRatioProvider", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(palette, provider);
            type.GetProperty("AvailableCropRatios").SetValue(palette, new System.Collections.ObjectModel.ObservableCollection<CropRatioItem>(provider.Items));
            return palette;
        }

        private static object Get(object palette, string property) => palette.GetType().GetProperty(property).GetValue(palette);

        private static void SetMode(object palette, string mode)
        {
            var property = palette.GetType().GetProperty("CropMode");
            property.SetValue(palette, Enum.Parse(property.PropertyType, mode));
        }

        [Fact]
        public void ManualCropStartsFromTheAutomaticCropAndAutoDropsTheManualRectangle()
        {
            var settings = new CorrectionSettings();
            var controller = PaletteTestHost.NewController(settings);
            var palette = NewPalette(Locator.GetModule<ICropRatioProvider>());
            palette.InitializeController(controller);
            palette.Active = true;
            Assert.Equal(true, settings["CropActive"]);

            // The engine reports the crop it computes from the keystoning and horizon corrections.
            controller.UpdateFeedbackValues(new Dictionary<string, object> { { "CropRectAuto", new[] { 0.1, 0.2, 0.6, 0.5 } } }, UpdateSource.Prepare);
            SetMode(palette, "Auto");
            Assert.Equal(true, settings["CropAuto"]);
            Assert.False(settings.ContainsKey("CropRect"));
            Assert.Equal(new RectangleF(0.1f, 0.2f, 0.6f, 0.5f), Get(palette, "CropRectangle"));
            Assert.True(palette.IsGlobalAuto);

            // Going manual starts from that crop, so the image doesn't jump.
            SetMode(palette, "Manual");
            Assert.Equal(false, settings["CropAuto"]);
            Assert.Equal(new[] { 0.1f, 0.2f, 0.6f, 0.5f }, (float[])settings["CropRect"]);
            Assert.Equal(new RectangleF(0.1f, 0.2f, 0.6f, 0.5f), Get(palette, "CropRectangle"));

            palette.ResetCommand.Execute(null);
            Assert.False(settings.ContainsKey("CropRect"));
            Assert.Equal("Manual", Get(palette, "CropMode").ToString());
            Assert.Equal(RectangleF.Empty, Get(palette, "CropRectangle"));
        }

        [Fact]
        public void RatiosMatchAPresetOrItsInverseAndAnyOtherBecomesTheOneUserRatio()
        {
            var provider = (ICropRatioProvider)Activator.CreateInstance(Part.GetType("Solvanex.Correction.Crop.Services.CropRatioProvider"), true);
            var fourThirds = provider.Items.Single(x => x.Mode == CropRatioMode.BuildIn && Math.Abs(x.CropRatio - 4f / 3f) < 1e-6);

            // Within a hundredth, 1.333 and its portrait inverse 0.75 are the 4:3 preset.
            Assert.Same(fourThirds, provider.GetOrCreateRatio(1.333f));
            Assert.Same(fourThirds, provider.GetOrCreateRatio(0.75f));
            int presets = provider.Items.Count();

            var user = provider.GetOrCreateRatio(1.8f);
            Assert.Equal(CropRatioMode.UserDefined, user.Mode);
            Assert.Equal(9f / 5f, user.CropRatio, 5);
            // A second user ratio replaces the first, so the list doesn't grow.
            provider.GetOrCreateRatio(2.35f);
            Assert.Equal(presets + 1, provider.Items.Count());
            Assert.DoesNotContain(user, provider.Items);

            // Typed text is clamped to the allowed range, and nothing below a hundredth has a label.
            Assert.Equal(100f, provider.GetRatioFromText("250").CropRatio);
            Assert.Null(CropRatioItem.FromText("4/0", provider.MinimumRatio, provider.MaximumRatio));
            Assert.Equal(string.Empty, provider.GetRatioAsText(0.001f));
        }

        private class ItemSource : ICustomizeContextSource
        {
            public ItemSource(ICorrectionSettings settings) { SourceSettings = settings; }
            public event Action RotationChanged { add { } remove { } }
            public IDopItem AssociatedItem { get; } = ItemProxy.Of<IDopItem>(new Dictionary<string, object>());
            public ICorrectionSettings SourceSettings { get; }
        }

        [Fact]
        public void ARatioPickedInAutoModeBecomesTheCurrentRatio()
        {
            var settings = new CorrectionSettings();
            var controller = new CorrectionSettingsController(new ItemSource(settings), Locator.GetService<ICustomizeContextService>(), PaletteTestHost.Service, Locator.GetService<IActivationService>());
            var provider = (ICropRatioProvider)Activator.CreateInstance(Part.GetType("Solvanex.Correction.Crop.Services.CropRatioProvider"), true);
            var palette = NewPalette(provider);
            palette.InitializeController(controller);
            SetMode(palette, "Auto");
            var fourThirds = provider.Items.Single(x => x.Mode == CropRatioMode.BuildIn && Math.Abs(x.CropRatio - 4f / 3f) < 1e-6);

            palette.GetType().GetProperty("CropRatio").SetValue(palette, fourThirds);

            Assert.Equal(4f / 3f, (float)settings["CropRatio"], 5);
            Assert.Same(fourThirds, provider.CurrentRatio);
            Assert.Equal(fourThirds.DisplayName, Get(palette, "CropRatioText"));
        }

        /// <summary>An image of the given size, as the catalogue gives it to the validators.</summary>
        private static IDopItem Image(long width, long height)
        {
            var metadata = ItemProxy.Of<IDOPMetadata>(new Dictionary<string, object> { { "Width", width }, { "Height", height } });
            var source = ItemProxy.Of<IDopSource>(new Dictionary<string, object> { { "Metadata", metadata } });
            return ItemProxy.Of<IDopItem>(new Dictionary<string, object> { { "Source", source }, { "HasMetadata", true } });
        }

        [Fact]
        public void ValidatorsFitTheStoredCropToTheImage()
        {
            var settings = new CorrectionSettings();
            settings["CropActive"] = true;
            settings["CropAuto"] = false;
            // 0.004 of a 6000 pixels wide image is 24 pixels, under the 32 pixels a crop needs.
            settings["CropRect"] = new[] { 0.1f, 0.1f, 0.004f, 0.5f };
            new CropRectValidator().ValidateSettings(PaletteTestHost.Service.GetParameters(settings), Image(6000, 4000));
            // The crop is switched off; the user's rectangle is kept.
            Assert.Equal(false, settings["CropActive"]);
            Assert.Equal(new[] { 0.1f, 0.1f, 0.004f, 0.5f }, (float[])settings["CropRect"]);

            // An automatic crop without a ratio takes the image's own, inverted for a portrait image.
            settings["CropAuto"] = true;
            settings["CropRatio"] = 0f;
            new CropRatioValidator().ValidateSettings(PaletteTestHost.Service.GetParameters(settings), Image(6000, 4000));
            Assert.Equal(1.5f, settings["CropRatio"]);
            new CropRatioValidator().ValidateSettings(PaletteTestHost.Service.GetParameters(settings), Image(4000, 6000));
            Assert.Equal(1f / 1.5f, (float)settings["CropRatio"], 5);
        }

        [Fact]
        public void DraggedFrameStaysAtTheBorderAndKeepsItsFixedCorner()
        {
            // The whole frame dragged far past the right edge sits flush with it.
            var moved = CropHelper.BuildRect(new System.Windows.Rect(0.2, 0.2, 0.3, 0.3), 0, 1000, 1000, new System.Windows.Vector(1.5, 0), CropToolContext.CropHandle.InsideRect);
            Assert.Equal(0.7, moved.X, 9);
            Assert.Equal(0.2, moved.Y, 9);

            // A 2:1 frame's top-right corner dragged up into a portrait shape that no longer fits
            // on the right: the bottom-left corner stays where it was.
            var turned = CropHelper.BuildRect(new System.Windows.Rect(0.8, 0.7, 0.2, 0.1), 2, 1000, 1000, new System.Windows.Vector(0, -0.6), CropToolContext.CropHandle.HandleTopRight);
            Assert.Equal(0.8, turned.Left, 9);
            Assert.Equal(0.8, turned.Bottom, 9);
        }
    }
}
