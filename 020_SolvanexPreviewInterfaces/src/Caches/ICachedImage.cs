/*
 * Exposes a cached image along with a way to cancel its loading.
 */
namespace Solvanex.Preview.Interfaces.Caches
{
    using PelveNex.CorrectionEngine.Interfaces.Image;

    public interface ICachedImage
    {
        IImage Image { get; }

        void CancelLoading();
    }
}
