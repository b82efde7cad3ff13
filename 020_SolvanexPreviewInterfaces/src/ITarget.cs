/*
 * Defines the public target contract: a prioritized, disposable consumer that asks for feedback
 * values or processing with a cancellation token. It is notified through the feedback-updated and
 * processed events. The two delegates carry engine results as a scale, an image and an exception,
 * and the processed one adds the region.
 */
namespace Solvanex.Preview.Interfaces
{
    using System;
    using System.Threading;

    using LandeZa.OpticsPro.Interfaces.Preview;

    using PelveNex.CorrectionEngine.Interfaces.Engine;
    using PelveNex.CorrectionEngine.Interfaces.Image;

    public interface ITarget : IDisposable
    {
        event FeedbackValuesUpdatedHandler FeedbackValuesChanged;

        event TargetProcessedHandler TargetProcessed;

        int Priority { get; set; }

        void RequestFeedbackValues(CancellationToken cancellationToken);

        void RequestProcess(CancellationToken cancellationToken);
    }

    public delegate void TargetPreparedHandler(uint scale, IImage image, PelveNex.CorrectionEngine.Interfaces.Exceptions.EngineException exception);

    public delegate void TargetProcessedHandler(uint scale, IRegion region, IImage image, PelveNex.CorrectionEngine.Interfaces.Exceptions.EngineException exception);
}
