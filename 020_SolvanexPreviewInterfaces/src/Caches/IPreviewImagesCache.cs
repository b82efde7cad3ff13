/*
 * Declares a shared, privately exported cache that hands out images keyed by URI and takes them
 * back through ReleaseImage. It also reports the URI scheme it serves and how many entries it
 * holds.
 */
namespace Solvanex.Preview.Interfaces.Caches
{
    using PelveNex.CorrectionEngine.Interfaces.Image;
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;
    using PelveNex.Uri;

    [ExportModuleType(ModuleAccessType.Private)]
    [Shared]
    public interface IPreviewImagesCache : ISharedModule
    {
        string Scheme { get; }

        int Count { get; }

        ICachedImage GetImage(IDopUri uri);

        void ReleaseImage(IDopUri uri);
    }
}
