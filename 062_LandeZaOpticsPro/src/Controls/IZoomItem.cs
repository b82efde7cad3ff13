using LandeZa.OpticsPro.Properties;

namespace LandeZa.OpticsPro.Controls
{
    /// <summary>
    /// Zoom value and its validity
    /// </summary>
    public interface IZoomItem
    {
        /// <summary>
        /// Reset the value to initial value
        /// </summary>
        void ResetValue();

        /// <summary>
        /// Zoom value 
        /// </summary>
        double ZoomValue { get; }
        /// <summary>
        /// Is the zoom value valid
        /// </summary>
        bool IsValid { get;}
    }
}
