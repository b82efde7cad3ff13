/*
 * Callback that receives the changed image arguments and any engine exception.
 */
namespace Solvanex.Preview.Interfaces.Scheduler
{
    using PelveNex.CorrectionEngine.Interfaces.Exceptions;

    public delegate void ImageChangedHandler(ImageChangedEventArgs args, EngineException exception);
}
