/*
 * Metadata exposing an image's format category and its dimensions as a WPF Size.
 */
using PelveNex.Caching;
using System.Windows;

namespace Solvanex.Interfaces.Image.Metadata
{   
    public interface IImageInfo: IMetadata
    {
        ImageFormatType Format { get; }
        Size Size { get; }
    }
}
