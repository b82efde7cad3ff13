namespace PelveNex.CorrectionEngine.Correction
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using PelveNex.CorrectionEngine.Interfaces.Correction;

    /// <summary>
    /// The engine's conversions of stored correction settings to a newer model (see
    /// <see cref="IParameterConversionsHelper"/>). The input dictionary is never changed: a
    /// successful conversion gives a converted copy.
    /// </summary>
    public class ParameterConversionsHelper : SingletonProviderBase<ParameterConversionsHelper>, IParameterConversionsHelper
    {
        /// <summary>
        /// The manual crop: X, Y, width, height as fractions of the image (the engine's float[4]).
        /// </summary>
        private const string CropRectKey = "CropRect";

        /// <summary>
        /// Moves the top and bottom of the manual crop by one pixel towards the image's middle
        /// (y becomes y + 1 in the top half, y - 1 in the bottom half), unless the input file was
        /// already cropped. False when the image can't be read or the settings hold no crop
        /// rectangle. The stand-in engine reads no cropping from a file's header (its cropped size
        /// is its full size), so the crop always moves; the module (cafPath) plays no part here.
        /// </summary>
        public bool TryConvertManualCropFromKeystoningKeepSizeToKeystoningBoundingBox(string inputImagePath, IDictionary<string, object> inputDictionary, string cafPath, out IDictionary<string, object> outputDictionary)
        {
            outputDictionary = null;

            object value;
            IList crop;
            if (inputDictionary == null || !inputDictionary.TryGetValue(CropRectKey, out value) || (crop = value as IList) == null || crop.Count != 4)
            {
                return false;
            }

            uint width, height;
            if (string.IsNullOrEmpty(inputImagePath) || !File.Exists(inputImagePath) || !TryReadSize(inputImagePath, out width, out height) || height == 0)
            {
                return false;
            }

            double x = Convert.ToDouble(crop[0], CultureInfo.InvariantCulture);
            double top = Convert.ToDouble(crop[1], CultureInfo.InvariantCulture) * height;
            double cropWidth = Convert.ToDouble(crop[2], CultureInfo.InvariantCulture);
            double bottom = top + Convert.ToDouble(crop[3], CultureInfo.InvariantCulture) * height;

            top = MoveTowardsMiddle(top, height);
            bottom = MoveTowardsMiddle(bottom, height);

            outputDictionary = new Dictionary<string, object>(inputDictionary);
            outputDictionary[CropRectKey] = new float[] { (float)x, (float)(top / height), (float)cropWidth, (float)((bottom - top) / height) };
            return true;
        }

        /// <summary>
        /// The uncoupled micro contrast is computed from the lighting model of the native engine;
        /// the stand-in engine has none, so no conversion is made (false) and callers keep the
        /// stored amount.
        /// </summary>
        public bool TryConvertMicroContrastAfterUncouplingFromLightingV3(IDictionary<string, object> inputDictionary, out IDictionary<string, object> outputDictionary)
        {
            outputDictionary = null;
            return false;
        }

        private static double MoveTowardsMiddle(double y, uint height)
        {
            return y < height / 2.0 ? y + 1 : y - 1;
        }

        private static bool TryReadSize(string path, out uint width, out uint height)
        {
            try
            {
                LandeZa.Image.ReadSize(path, out width, out height);
                return true;
            }
            catch (ArgumentException)
            {
                // Not an image the engine reads.
                width = height = 0;
                return false;
            }
        }
    }
}
