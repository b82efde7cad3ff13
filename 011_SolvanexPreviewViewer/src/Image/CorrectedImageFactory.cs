/*
 * Builds corrected images that share one preview service and one processing scheduler. Each image
 * combines those two with the source, filter, coordinate converter factory and events queue passed
 * to each Create call.
 */
using Solvanex.Preview.Interfaces;
using Solvanex.Preview.Interfaces.Factories;
using Solvanex.Preview.Interfaces.Scheduler;
using Solvanex.Viewer.Interfaces.Image;
using LandeZa.OpticsPro.Interfaces.Preview;
using PostSharp.Patterns.Contracts;

namespace Solvanex.Preview.Viewer.Image
{
    using IPreviewService = Solvanex.Preview.Interfaces.IPreviewService;
  public class CorrectedImageFactory : ICorrectedImageFactory
  {
    #region Variables

    private readonly IPreviewService previewService;
    private readonly IProcessingScheduler processingScheduler;

    #endregion


    public CorrectedImageFactory([NotNull] IPreviewService previewService, [NotNull] IProcessingScheduler processingScheduler)
    {
      this.previewService = previewService;
      this.processingScheduler = processingScheduler;
    }


    public ICorrectedImage Create(ISourceImage sourceImage, ICorrectionFilter correctionFilter, ICoordinatesConverterFactory coordinatesConverterFactory, IEventsQueue eventsQueue)
    {
      // A null source image yields null instead of an image, so callers must check the result. The
      // other arguments are passed on unchecked.
      return sourceImage != null ? new CorrectedImage(previewService, processingScheduler, sourceImage, correctionFilter, coordinatesConverterFactory, eventsQueue) : null;
    }
  }
}
