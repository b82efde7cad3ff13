namespace PelveNex.CorrectionEngine.Correction
{
    using System.Collections.Generic;
    using System.Linq;
    using PelveNex.CorrectionEngine.Interfaces.Metadata;
    using PelveNex.CorrectionEngine.Metadata;

    /// <summary>
    /// A camera body as the engine knows it by its body number (the LandeZaBodyType tag, a
    /// <see cref="BodyType"/> value). A body is valid when the engine holds colour calibration for
    /// it; only a valid body reports the white balance presets (AppKitEnum strings) its raw files
    /// can carry. An unknown body is not valid and reports no preset.
    /// </summary>
    public class CameraBody
    {
        /// <summary>
        /// The calibrated bodies and their white balance presets. The stand-in engine
        /// (stubs/LandeZa.Engine) calibrates no body, so every body reads as unknown.
        /// </summary>
        private static readonly IDictionary<long, string[]> CalibratedBodies = new Dictionary<long, string[]>();

        public CameraBody(long bodyId)
        {
            BodyId = bodyId;
        }

        /// <summary>
        /// The body of the image the metadata belong to; metadata without a body number (or no
        /// metadata) give Body_Unknown.
        /// </summary>
        public CameraBody(IExif exif)
        {
            int bodyType;
            BodyId = exif != null && exif.TryGetValue(ExifKey.LandeZaBodyType, out bodyType) ? bodyType : (long)BodyType.Body_Unknown;
        }

        public long BodyId { get; private set; }

        public bool Valid
        {
            get { return CalibratedBodies.ContainsKey(BodyId); }
        }

        public IEnumerable<string> GetAllValidWhiteBalancePresets()
        {
            string[] presets;
            return CalibratedBodies.TryGetValue(BodyId, out presets) ? presets : Enumerable.Empty<string>();
        }
    }
}
