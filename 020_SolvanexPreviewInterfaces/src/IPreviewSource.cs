/*
 * Describes where a preview comes from: an image URI and its calibration profile.
 */
namespace Solvanex.Preview.Interfaces
{
    using PelveNex.CorrectionEngine.Interfaces.Calibration;
    using PelveNex.Uri;

    public interface IPreviewSource
    {
        IDopUri Uri { get; }

        IProfile Profile { get; }
    }
}
