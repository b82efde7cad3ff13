/*
 * A work item that runs one processing request on a target and passes the result to an
 * ImageChangedHandler. Execute attaches temporary handlers to the target's TargetProcessed and
 * FeedbackValuesChanged events and calls RequestProcess. The handlers record the scale, region,
 * image, error and full image size that the events report, and finally removes them even if the
 * request throws. Execute then works out how the full image size relates to the processed image
 * and calls the handler. Cancel flags the token before passing it to the scheduler's Cancel.
 */
using System.Drawing;
using System.Threading;
using Solvanex.Preview.Interfaces;
using FeedbackValuesUpdatedHandler = LandeZa.OpticsPro.Interfaces.Preview.FeedbackValuesUpdatedHandler;
using Solvanex.Preview.Interfaces.Scheduler;
using PostSharp.Patterns.Contracts;

namespace Solvanex.Preview.Scheduler
{
    internal class ProcessingToken : ISchedulerToken, ISchedulerTokenInternal
    {
        private readonly IProcessingScheduler processingScheduler;
        private readonly ITarget target;
        private readonly ImageChangedHandler imageChangedHandler;

        public ProcessingToken([NotNull] IProcessingScheduler processingScheduler, [NotNull] ITarget target, [NotNull] ImageChangedHandler imageChangedHandler)
        {
            this.processingScheduler = processingScheduler;
            this.target = target;
            this.imageChangedHandler = imageChangedHandler;
        }

        public bool IsCancelled { get; private set; }
        public void Cancel()
        {
            IsCancelled = true;
            processingScheduler.Cancel(this);
        }

        public void Execute(CancellationToken cancellationToken)
        {
            uint processedScale = 0;
            PelveNex.CorrectionEngine.Interfaces.Engine.IRegion processedRegion = null;
            PelveNex.CorrectionEngine.Interfaces.Image.IImage processedImage = null;
            PelveNex.CorrectionEngine.Interfaces.Exceptions.EngineException exception = null;
            // Locals captured by the lambdas below; if an event is raised more than once, the last
            // call wins.
            Size imageSize = Size.Empty;

            TargetProcessedHandler processedHandler = (scale, region, image, ex) =>
            {
                processedScale = scale;
                processedRegion = region;
                processedImage = image;
                exception = ex;
            };

            FeedbackValuesUpdatedHandler feedbackValuesUpdatedHandler = (values, source) =>
            {
                // imageSize stays Size.Empty unless a feedback update during this run carries both
                // keys. Target adds them when it prepares at scale 0.
                if (values.ContainsKey("ImageWidth") && values.ContainsKey("ImageHeight"))
                {
                    // The values are unboxed to uint and then converted to int. Unboxing a boxed
                    // uint straight to int would throw InvalidCastException.
                    imageSize = new Size((int)(uint)values["ImageWidth"], (int)(uint)values["ImageHeight"]);
                }
            };

            target.TargetProcessed += processedHandler;
            target.FeedbackValuesChanged += feedbackValuesUpdatedHandler;
            try
            {
                target.RequestProcess(cancellationToken);
            }
            finally
            {
                target.FeedbackValuesChanged -= feedbackValuesUpdatedHandler;
                target.TargetProcessed -= processedHandler;
            }

            // Results of a cancelled run are dropped. An engine error may come with no image; the
            // handler then gets the error, with scales of 0.
            if (!cancellationToken.IsCancellationRequested)
            {
                // Ratio of the full image size to the processed image. Example: a full width of
                // 4000 over a processed width of 1000 gives scaleX 4.0. If no size was reported,
                // the width is 0 and so is the ratio.
                var scaleX = processedImage == null ? 0 : (double)imageSize.Width / processedImage.Width;
                var scaleY = processedImage == null ? 0 : (double)imageSize.Height / processedImage.Height;
                imageChangedHandler(new ImageChangedEventArgs(processedImage, processedScale, scaleX, scaleY, processedRegion), exception);
            }
        }
    }
}
