/*
 * Pairs one texture pack entry with its `TextureType` and preview image. The type is found by
 * matching the entry id against each enum member's engine key.
 */
using System;
using System.Linq;
using System.Windows.Media;

using PelveNex.CorrectionEngine.Interfaces.Resources;
using PelveNex.CorrectionEngine.Settings.Attributes;
using Solvanex.Correction.Common;

namespace Solvanex.Correction.Texture.ViewModel
{
    public class TextureViewModel
    {
        /// <summary>
        /// All enum values are computed once per process and shared by every instance.
        /// </summary>
        private static readonly System.Collections.Generic.IEnumerable<TextureType> TextureTypes = ((TextureType[])Enum.GetValues(typeof(TextureType))).Cast<TextureType>().ToArray();

        public TextureViewModel(ITextureInfo textureInfo, string previewRootPath)
        {
            if (textureInfo == null)
                throw new ArgumentNullException("textureInfo");

            // If no member's key equals the id, `SingleOrDefault` returns `default(TextureType)`,
            // which is `Undefined`. The preview is then taken from `Undefined`'s attribute.
            this.TextureType = TextureTypes.SingleOrDefault(x => AppKitEnumAttribute.GetValue(x) == textureInfo.Id);

            // The preview path comes from the matched member's `PreviewImage` attribute and is
            // resolved against `previewRootPath`.
            this.Preview = PreviewImageAttribute.GetPreview(this.TextureType, previewRootPath);
        }

        #region Properties
        public ImageSource Preview { get; private set; }
        
        public TextureType TextureType { get; private set; }

        #endregion Properties
    }
}
