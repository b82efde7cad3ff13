using LandeZa.OpticsPro.Interfaces;
using PelveNex.CorrectionEngine;
using PelveNex.CorrectionEngine.Interfaces.Image;
using PelveNex.CorrectionEngine.Interfaces.Metadata;
using PelveNex.Extensibility;
using LandeZaActivation;

namespace LandeZa.OpticsPro.Activation.Restrictions
{
    /// <summary>
    /// Initializes a new instance of the <see cref="CameraBodyRestriction"/> class.
    /// </summary>
    public class CameraBodyRestriction : RestrictionBase<CameraBodyRestriction>, ICameraBodyRestriction
    {
        /// <summary>
        /// Resolves the activation service itself, so the class can be created without arguments.
        /// The base constructor throws ArgumentException unless the resolved service is the
        /// concrete ActivationService.
        /// </summary>
        public CameraBodyRestriction() : base(Services.Helper.ServiceLocator().GetModule<IActivationService>())
        {
        }

        /// <summary>
        /// Determines whether it the body of the image is allowed.
        /// </summary>
        /// <param name="exif">The exif metadata that contains the body information.</param>
        /// <param name="fileFormat">The file format of image.</param>
        /// <returns>
        ///   <c>true</c> if body is allowed; otherwise, <c>false</c>.
        /// </returns>
        public bool IsBodyAllowed(IExif exif, FileFormat fileFormat)
        {
            // The call waits while activation is reloading, so the answer always reflects a fully
            // loaded restriction model.
            return GetRestrictionData(() => LandeZaActivation.CameraBodyRestriction.Instance.IsBodyAllowed(exif, fileFormat));
        }

        /// <summary>
        /// Determines whether it the body of the image is calibrated.
        /// </summary>
        /// <param name="exif">The exif metadata that contains the body information.</param>
        /// <param name="fileFormat">The file format of image.</param>
        /// <returns>
        ///   <c>true</c> if body is Calibrated; otherwise, <c>false</c>.
        /// </returns>
        public bool IsBodyCalibrated(IExif exif, FileFormat fileFormat)
        {
            // Goes through the same wait as IsBodyAllowed, so the two checks never see different
            // restriction models.
            return GetRestrictionData(() => LandeZaActivation.CameraBodyRestriction.Instance.IsBodyCalibrated(exif, fileFormat));
        }
    }
}
