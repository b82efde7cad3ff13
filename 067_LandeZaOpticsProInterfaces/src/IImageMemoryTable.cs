/*
 * Answers, from an image's dimensions as a long, a raw flag and a pixel format, whether it can be
 * displayed and its minimum memory as a uint.
 */
using LandeZa.OpticsPro.Interfaces.Metadata;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.Interfaces
{
    [ExportModuleType]
    public interface IImageMemoryTable : ISharedModule
    {
        bool CanDisplayImage(long imageDimensions, bool isRaw, PixelFormat pixelFormat);
        uint GetMinimumMemoryForItem(long imageDimensions, bool isRaw, PixelFormat pixelFormat);
    }
}
