namespace Solvanex.Correction.Framing.ViewModel
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    using PelveNex.CorrectionEngine.Interfaces.Resources;

    /// <summary>
    /// List of frame view model.
    /// </summary>
    internal class FrameCollectionViewModel : IFrameCollectionViewModel
    {
        #region Fields

        /// <summary>
        /// All loaded frame.
        /// </summary>
        private IEnumerable<FrameViewModel> frames;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FrameCollectionViewModel"/> class.
        /// </summary>
        /// <param name="framePack">Frame pack.</param>
        /// <param name="previewRootPath">Preview root path.</param>
        public FrameCollectionViewModel(IEnumerable<IFrameInfo> framePack, string previewRootPath)
        {
            if (framePack == null)
            {
                throw new ArgumentNullException("framePack");
            }

            // The pack is read once here; later changes to the source sequence are not reflected.
            this.InitializeFrames(framePack, previewRootPath);
        }

        #endregion

        #region Methods / IFrameCollectionViewModel Membres

        /// <summary>
        /// Gets the frame model view with type.
        /// </summary>
        /// <param name="frameType">Type of the frame.</param>
        /// <returns> The frame detail </returns>
        public FrameViewModel GetFrameByType(FrameType frameType)
        {
            // Returns the first match, or null when the type is absent from the pack.
            return this.frames.FirstOrDefault(x => x.FrameType == frameType);
        }

        /// <summary>
        /// Determines whether the specified frame type is valid.
        /// </summary>
        /// <param name="frameType">Type of the frame.</param>
        /// <returns>true when the frame type is valid.</returns>
        public bool IsValidType(FrameType frameType)
        {
            // False for every type when the pack is empty.
            return this.frames.Any(x => x.FrameType == frameType);
        }

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
        /// </returns>
        public IEnumerator<FrameViewModel> GetEnumerator()
        {
            return this.frames.GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
        /// </returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion

        #region Methods / FrameCollectionViewModel Membres

        /// <summary>
        /// Initializes the frames.
        /// </summary>
        /// <param name="framePack">Frame pack.</param>
        /// <param name="previewRootPath">Preview root path.</param>
        private void InitializeFrames(IEnumerable<IFrameInfo> framePack, string previewRootPath)
        {
            // ToArray builds the frame view models once, so every enumeration and lookup returns
            // the same instances instead of rebuilding them and their previews.
            this.frames = framePack.Select(y => new FrameViewModel(y, previewRootPath)).ToArray();
        }

        #endregion
    }
}
