/*
 * Enumerates four slider progression kinds: linear, exponential, logarithmic, or custom.
 */
namespace PelveNex.UI
{
    public enum SliderProgression
    {
        Linear,
        Exponential,
        Logarithmic,
        Custom
    }
}
