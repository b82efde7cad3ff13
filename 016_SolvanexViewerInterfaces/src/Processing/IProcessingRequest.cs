/*
 * A processing request names a region of interest as a WPF Rect and a scale, and reports its
 * outcome through RaiseImageChanged.
 */
using System.Windows;

namespace Solvanex.Viewer.Interfaces.Processing
{
    /// <summary>
    /// Interface for a request of a processing.
    /// </summary>
    public interface IProcessingRequest
    {
        Rect Roi { get; }
        uint Scale { get; }

        /// <summary>
        /// Its parameters match ImageChangedHandler in type and order.
        /// </summary>
        void RaiseImageChanged(uint processedScale, PelveNex.CorrectionEngine.Interfaces.Engine.IRegion processedRegion, PelveNex.CorrectionEngine.Interfaces.Image.IImage processedImage, System.Collections.Generic.IDictionary<string, object> correctionSettings, PelveNex.CorrectionEngine.Interfaces.Exceptions.EngineException exception);
    }
}
