/*
 * Metadata exposing the camera maker and model strings of an image.
 */
using PelveNex.Caching;

namespace Solvanex.Interfaces.Image.Metadata
{
    public interface IBody: IMetadata
    {
        string Maker { get; }
        string Model { get; }
    }
}
