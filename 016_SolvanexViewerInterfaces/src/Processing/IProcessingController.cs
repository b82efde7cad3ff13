/*
 * Reports processed-image updates through a parameterless ImageChanging event and an ImageChanged
 * event that carries the corrected image, the change arguments and an EngineException.
 */
using Solvanex.Preview.Interfaces;
using Solvanex.Viewer.Interfaces.Image;
using PelveNex.CorrectionEngine.Interfaces.Exceptions;

namespace Solvanex.Viewer.Interfaces.Processing
{
    public delegate void ProcessedImageChangedHandler(ICorrectedImage correctedImage, ImageChangedEventArgs args, EngineException exception);
    public delegate void ProcessedImageChangingHandler();

    public interface IProcessingController
    {
        event ProcessedImageChangingHandler ImageChanging;

        event ProcessedImageChangedHandler ImageChanged;
    }
}
