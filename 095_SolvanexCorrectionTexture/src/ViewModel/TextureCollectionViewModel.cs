/*
 * Wraps a texture pack as an immutable array of `TextureViewModel`s. This array is enumerable and
 * can be searched by `TextureType`.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using PelveNex.CorrectionEngine.Interfaces.Resources;

namespace Solvanex.Correction.Texture.ViewModel
{
    public class TextureCollectionViewModel : ITextureCollectionViewModel
    {
        private IEnumerable<TextureViewModel> textureCollection;

        /// <summary>
        /// `previewRootPath` is not checked; it is passed to each `TextureViewModel` for resolving
        /// preview images.
        /// </summary>
        public TextureCollectionViewModel(ITexturePack texturePack, string previewRootPath)
        {
            if (texturePack == null)
                throw new ArgumentNullException("texturePack");

            InitializeTextures(texturePack, previewRootPath);
        }

        #region Methods
        /// <summary>
        /// A linear search that returns null when no entry has that type.
        /// </summary>
        public TextureViewModel GetTextureByType(TextureType textureType)
        {
            return this.textureCollection.FirstOrDefault(x => x.TextureType == textureType);
        }

        public bool IsValidType(TextureType textureType)
        {
            // Entries whose pack id matched no enum key carry `TextureType.Undefined`. In that
            // case `Undefined` also counts as valid.
            return this.textureCollection.Any(x => x.TextureType == textureType);
        }

        public IEnumerator<TextureViewModel> GetEnumerator()
        {
            return this.textureCollection.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private void InitializeTextures(IEnumerable<ITextureInfo> texturePack, string previewRootPath)
        {
            // `ToArray` enumerates the pack once, so each `TextureViewModel` (and its preview
            // image) is created a single time and reused on every later enumeration.
            this.textureCollection = texturePack.Select(x => new TextureViewModel(x, previewRootPath)).ToArray();
        }
        #endregion Methods
    }
}
