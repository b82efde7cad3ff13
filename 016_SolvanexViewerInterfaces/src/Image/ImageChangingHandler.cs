/*
 * Callback signature that carries only a scale value, with no image.
 */
namespace Solvanex.Viewer.Interfaces.Image
{
    public delegate void ImageChangingHandler(uint scale);
}
