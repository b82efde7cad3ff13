namespace PelveNex.CorrectionEngine.Interfaces.Correction
{
    using System.Collections.Generic;

    /// <summary>
    /// Some tools converting corrections from one format to another
    /// </summary>
    public interface IParameterConversionsHelper
    {
        /// <summary>
        /// This method is used to deal with a compatibility issue between CameraModel 14.0 includes
        /// after rotation correction bounding box compensation.
        ///
        /// When taking keystoning keep size into account, firmware crops extra rows or columns to limit
        /// the size of the resulting image to the size that it had before the correction. It's now
        /// useless as nowadays we are able or ignore the newly exposed borders. Another reason was that
        /// in the past we only knew how to make rendering horizontally and vertically symmetric.
        /// With this change in CameraModel, the image is fully rendered, meaning that it will be
        /// horizontally but NOT vertically symmetric (it is 2 pixels higher on the top than on the
        /// bottom).
        ///
        /// This method affects the new parameter for the manual crop, crop points; so we need to move
        /// crop points to be able to give the same results after the change. To do it, we use the input
        /// jpeg header to see if the image has been cropped in the input file (as we don't apply
        /// keystoning to the parameters for the bounding box compensation). If no cropping is detected,
        /// we shift by 1 the crop points to set the y coordinate of the points from the top part to the
        /// bottom part (y --> y + 1 if y &lt; H / 2 else y - 1).
        /// </summary>
        bool TryConvertManualCropFromKeystoningKeepSizeToKeystoningBoundingBox(
            string inputImagePath,
            IDictionary<string, object> inputDictionary,
            string cafPath,
            out IDictionary<string, object> outputDictionary);

        /// <summary>
        /// Rewrites the micro contrast settings for the uncoupled model. On false, outputDictionary
        /// should not be used.
        /// </summary>
        bool TryConvertMicroContrastAfterUncouplingFromLightingV3(IDictionary<string, object> inputDictionary, out IDictionary<string, object> outputDictionary);
    }
}
