namespace Solvanex.Correction.Framing.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Media;

    using Solvanex.Correction.Common;

    using PelveNex.CorrectionEngine.Interfaces.Resources;
    using PelveNex.CorrectionEngine.Settings.Attributes;

    /// <summary>
    /// ViewModel of frame.
    /// </summary>
    public class FrameViewModel
    {
        #region Static members

        /// <summary>
        /// Frame types.
        /// </summary>
        private static readonly IEnumerable<FrameType> FrameTypes =
            Enum.GetValues(typeof(FrameType)).OfType<FrameType>().ToArray();

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FrameViewModel"/> class.
        /// </summary>
        /// <param name="frameInfo">Frame info.</param>
        /// <param name="previewRootPath">Preview root path.</param>
        public FrameViewModel(IFrameInfo frameInfo, string previewRootPath)
        {
            if (frameInfo == null)
            {
                throw new ArgumentNullException("frameInfo");
            }

            // Matches the pack id against each enum value's attribute value. Throws if two enum
            // values share the id; falls back to the enum default when none matches.
            this.FrameType = FrameViewModel.FrameTypes.SingleOrDefault(x => AppKitEnumAttribute.GetValue(x) == frameInfo.Id);
            // The preview is resolved once, from the matched type and the root path.
            this.Preview = PreviewImageAttribute.GetPreview(this.FrameType, previewRootPath);
            this.CanBeOutside = frameInfo.CanBeOutside;
        }

        #endregion

        #region Properties / FrameViewModel Membres

        /// <summary>
        /// Gets a value indicating whether frame can be outside.
        /// </summary>
        public bool CanBeOutside { get; private set; }

        /// <summary>
        /// Gets the type of the frame.
        /// </summary>
        public FrameType FrameType { get; private set; }

        /// <summary>
        /// Gets the preview.
        /// </summary>
        public ImageSource Preview { get; private set; }

        #endregion
    }
}
