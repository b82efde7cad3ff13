/*
 * Metadata exposing the lens model string and an optional focal length.
 */
namespace Solvanex.Interfaces.Image.Metadata
{
    public interface ILens: IMetadata
    {
        string Model { get; }
        double? FocalLength { get; }
    }
}
