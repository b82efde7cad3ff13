/*
 * Declares the texture correction's settings contract. `TextureType` attaches three things to each
 * member: an engine key, a preview image path and a localizable display name. `ITextureCorrection`
 * maps each setting to its engine key with a default value and, where present, a validator.
 * `ITextureCollectionViewModel` is the lookup that palette code uses to turn a stored
 * `TextureType` into a displayable texture.
 */
using System.ComponentModel;
using PelveNex.LocalizationHelpers;
using Solvanex.Correction.Common;
using PelveNex.CorrectionEngine.Settings.Validators;
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Converters;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility.Attributes;

namespace Solvanex.Correction.Texture
{
    [Localizable(true)]
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum TextureType
    {
        /// <summary>
        /// `Undefined` is the enum default (0). `TextureViewModel` falls back to it when a texture
        /// pack id matches no member's `AppKitEnum` key.
        /// </summary>
        [AppKitEnum("")]
        [PreviewImage(@"Resources\Textures\Previews\no-preview.png")]
        [LocalizableEnum("")]
        Undefined = 0,
        /// <summary>
        /// The `AppKitEnum` string is the key compared against `ITextureInfo.Id`. Each member's key
        /// must stay distinct, or the `SingleOrDefault` lookup in `TextureViewModel` throws.
        /// </summary>
        [AppKitEnum("grain4b")]
        [PreviewImage(@"Resources\Textures\Previews\preview_texture_01_paper grain 1.png")]
        [LocalizableEnum("Paper grain 1")]
        PaperGrain1 = 1,
        [AppKitEnum("grain6")]
        [PreviewImage(@"Resources\Textures\Previews\preview_texture_02_paper grain 2.png")]
        [LocalizableEnum("Paper grain 2")]
        PaperGrain2 = 2,
        [AppKitEnum("plisBW")]
        [PreviewImage(@"Resources\Textures\Previews\preview_texture_03_creased paper.png")]
        [LocalizableEnum("Creased paper")]
        CreasedPaper = 3,
        [AppKitEnum("rayures")]
        [PreviewImage(@"Resources\Textures\Previews\preview_texture_04_scratches.png")]
        [LocalizableEnum("Scratches")]
        Scratches = 4,
        [AppKitEnum("taches")]
        [PreviewImage(@"Resources\Textures\Previews\preview_texture_05_stains 1.png")]
        [LocalizableEnum("Stains 1")]
        Stains1 = 5,
        [AppKitEnum("taches_2")]
        [PreviewImage(@"Resources\Textures\Previews\preview_texture_06_stains 2.png")]
        [LocalizableEnum("Stains 2")]
        Stains2 = 6,
        [AppKitEnum("tachesBW")]
        [PreviewImage(@"Resources\Textures\Previews\preview_texture_07_stains 3.png")]
        [LocalizableEnum("Stains 3")]
        Stains3 = 7
    }

    public interface ITextureCorrection : IBaseCorrection
    {
        [AppKitKey("TexturingActive")]
        [AppKitDefaultValue(false)]
		[AppKitNoCorrectionValue(false)]
        [AppKitCorrectionActivation]
        [Common.Analytics.AnalyticsCorrectionActivation]
        new bool Active { get; set; }

        /// <summary>
        /// The value is converted to and from the engine through each member's `AppKitEnum` key,
        /// not its numeric value. The default is `PaperGrain1`.
        /// </summary>
        [AppKitKey("TextureID")]
        [AppKitDefaultValue(TextureType.PaperGrain1)]
        [TypeConverter(typeof(AppKitEnumConverter))]
        TextureType TextureType { get; set; }

        /// <summary>
        /// Stored as a fraction from 0 to 1 with a default of 0.5. The palette shows it as an
        /// integer percentage, so 0.5 appears as 50.
        /// </summary>
        [AppKitKey("TexturingOpacity")]
        [AppKitDefaultValue(0.5f)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), 0f, 1f)]
        float Opacity { get; set; }

        /// <summary>
        /// The allowed range is 0 to `int.MaxValue`. Values produced by `Random.Next()` in the
        /// palette always fall inside it.
        /// </summary>
        [AppKitKey("TexturingSeed")]
        [AppKitDefaultValue(0)]
        [AppKitValueValidator(0D, 2147483647D)]
        int Seed { get; set; }

        [AppKitKey("TexturingApplyToning")]
        [AppKitDefaultValue(false)]
        bool ApplyToning { get; set; }
    }
}

namespace Solvanex.Correction.Texture.ViewModel
{
    [ExportModuleType]
    public interface ITextureCollectionViewModel : System.Collections.Generic.IEnumerable<TextureViewModel>
    {
        /// <summary>
        /// Returns null when no texture of that type is in the collection. Callers check
        /// `IsValidType` first.
        /// </summary>
        TextureViewModel GetTextureByType(TextureType textureType);

        bool IsValidType(TextureType textureType);
    }
}
