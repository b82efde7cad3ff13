/*
 * Wraps a corrected image so that a fast preview can be shown while the full correction is still
 * being computed. The constructor picks the preview source: a cached corrected preview if one has
 * a path, otherwise the screennail for non-RGB formats, otherwise the original image. Targets
 * added before the first update request are buffered, and one quick-preview target is prepared for
 * them. The first RequestUpdate queues that preview at high priority, hands the buffered targets
 * to the wrapped image and switches AddTarget and RemoveTarget to pass-through. Most other members
 * and events forward to the wrapped image.
 */
using Solvanex.Interfaces.Image.Metadata;
using Solvanex.Preview.Interfaces;
using Solvanex.Preview.Interfaces.Factories;
using Solvanex.Preview.Interfaces.Scheduler;
using Solvanex.Preview.TargetRequests;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Cache;
using LandeZa.OpticsPro.Interfaces.Preview;
using PelveNex.Caching.Interfaces;
using PelveNex.CorrectionEngine.Interfaces.Agent;
using PelveNex.CorrectionEngine.Interfaces.Exceptions;
using PelveNex.CorrectionEngine.Metadata;
using PelveNex.DataBinding.Extensions;
using PelveNex.Extensions;
using PelveNex.Logger.Extension;
using PelveNex.UI.UI.Viewing;
using Solvanex.Viewer.Interfaces.Helpers;
using Solvanex.Viewer.Interfaces.Image;
using PostSharp.Patterns.Contracts;
using System;
using System.Collections.Generic;
using System.Windows;


namespace Solvanex.Preview.Viewer.Image
{
    using IPreviewService = Solvanex.Preview.Interfaces.IPreviewService;
    using ImageChangedHandler = Solvanex.Preview.Interfaces.Scheduler.ImageChangedHandler;
  public class QuickPreviewCorrectedImage : ICorrectedImage, ISourceImage, IDisposable
  {
    #region Constants

    /// <summary>
    /// Priority of the fit-to-screen request that sizes the quick-preview target; it is also used
    /// as that target's scheduling priority.
    /// </summary>
    private const Int32 QuickPreviewTargetPriority = 20;

    #endregion


    #region Variables

    private readonly IEventsQueue eventsQueue;

    private readonly ICorrectedImage correctedImage;

    private readonly ITargetRequest screennailTargetRequest;

    private readonly IScheduledPreview quickPreview;

    /// <summary>
    /// Targets received before the quick preview was requested. Afterwards the list no longer
    /// changes, and its count becomes the number of completions RequestUpdate waits for.
    /// </summary>
    private readonly IList<ITargetRequest> targetRequests = new List<ITargetRequest>();

    private readonly ImageKind quickPreviewImageKind;

    private readonly object locker = new object();

    private IScheduledTarget quickPreviewTarget;

    private Boolean isQuickPreviewRequested;

    private Size outputSize;

    /// <summary>
    /// Factor from quick-preview pixels to full output pixels. It stays 0 in the non-cache branches
    /// until processing feedback sets it.
    /// </summary>
    private Double quickPreviewScale;

    private Boolean canRemoveTargets;

    /// <summary>
    /// Completions held back until every buffered target has reported. The list is set to null once
    /// they are released, and later completions then pass straight through.
    /// </summary>
    private List<Tuple<ImageChangedHandler, ImageChangedEventArgs, EngineException>> waitingHandlersCalls = new List<Tuple<ImageChangedHandler, ImageChangedEventArgs, EngineException>>();

    #endregion


    public QuickPreviewCorrectedImage([NotNull] ICorrectedImage correctedImage, [NotNull] IPreviewService previewService, [NotNull] IProcessingScheduler scheduler, [NotNull] IEventsQueue eventsQueue, [NotNull] IPreviewSourceFactory previewSourceFactory, [NotNull] ICorrectedPreviewCache correctedPreviewCache)
    {
      this.eventsQueue = eventsQueue;
      this.correctedImage = correctedImage;
      screennailTargetRequest = new FitToScreenTargetRequest(QuickPreviewTargetPriority);

      Guid imageGuid = correctedImage.GetMetadata<IItemGuid>().Guid;
      var imageInfo = correctedImage.GetMetadata<IImageInfo>();

      IPreviewSource source;

      IPreviewCachedImage cacheEntry;
      // A cached entry with an empty path is ignored and falls through to the file-based sources.
      if (correctedPreviewCache.TryGetItem(imageGuid, out cacheEntry) && !string.IsNullOrEmpty(cacheEntry.Path))
      {
        quickPreviewImageKind = ImageKind.Screennail;

        quickPreviewScale = (Int32)Math.Pow(2, cacheEntry.Scale);
        source = previewSourceFactory.Create(cacheEntry.Path, null, SourceMode.Original);

        // The cache stores its scale as a power-of-two exponent. With Scale 2 the factor is 4, so
        // a 500x300 cached image gives an output size of 2000x1200.
        OutputSize = new Size(cacheEntry.CachedImageSize.Width * quickPreviewScale, cacheEntry.CachedImageSize.Height * quickPreviewScale);
      }
      else if (imageInfo.Format != ImageFormatType.Rgb)
      {
        quickPreviewImageKind = ImageKind.Screennail;
        source = previewSourceFactory.Create(ImagePath, null, SourceMode.Screennail);
        OutputSize = Size;
      }
      else
      {
        quickPreviewImageKind = ImageKind.AsShot;
        source = previewSourceFactory.Create(ImagePath, null, SourceMode.Original);
        OutputSize = Size;
      }
      quickPreview = previewService.GetPreview(source, scheduler);

      // The OutputSize assignments above run before any handler can be attached, so they only
      // store the value.
      RegisterEvents();
    }


    public event ValueChangedHandler<ImageRotation> RotationChanged;

    public event ValueChangedHandler<ICorrectionSettings> SettingsChanged;

    public event Action<Size> OutputSizeChanged;

    public event GeometryUpdatedHandler GeometryUpdated;

    public event Action<Size> Initialized;


    /// <summary>
    /// These properties read straight through to the wrapped image; only OutputSize is kept
    /// separately.
    /// </summary>
    public ICorrectionSettings CorrectionSettings => correctedImage.CorrectionSettings;

    public ImageRotation ExifRotation => correctedImage.ExifRotation;

    public String ImagePath => correctedImage.ImagePath;

    public IPreviewSource PreviewSource => correctedImage.PreviewSource;

    public ImageRotation Rotation => correctedImage.Rotation;

    public Size Size => correctedImage.Size;

    public ImageRotation UserRotation
    {
      get { return correctedImage.UserRotation; }
      set { correctedImage.UserRotation = value; }
    }

    public Boolean IsInitialized { get; private set; }

    public Size OutputSize
    {
      get { return outputSize; }
      private set
      {
        if (outputSize != value)
        {
          Log.Helper.Preview().Debug("[Speed] Output size: {0} -> {1}", outputSize, value);

          outputSize = value;

          OutputSizeChanged?.Invoke(outputSize);
        }
      }
    }

    public void Dispose()
    {
      UnregisterEvents();
      quickPreview?.Dispose();
    }

    public TMetadata GetMetadata<TMetadata>() where TMetadata : IMetadata => correctedImage.GetMetadata<TMetadata>();

    public T GetExifValueOrDefault<T>(ExifKey key, T defaultValue) => correctedImage.GetExifValueOrDefault(key, defaultValue);

    public void AddTarget(ITargetRequest targetRequest)
    {
      // After the quick preview is requested, targets go directly to the wrapped image. Before
      // that they are only recorded and forwarded later by RequestQuickPreviewIfNeeded.
      if (isQuickPreviewRequested)
      {
        correctedImage.AddTarget(targetRequest);
        return;
      }

      // Remember target for later
      targetRequests.Add(targetRequest);
      CreateQuickPreviewTargetIfNeeded();
    }

    public void RemoveTarget(ITargetRequest targetRequest)
    {
      // canRemoveTargets is set only after the buffered targets were handed to the wrapped image,
      // so from then on removal must go there too.
      if (canRemoveTargets)
      {
        correctedImage.RemoveTarget(targetRequest);
        return;
      }

      targetRequests.Remove(targetRequest);
    }

    public Point ProjectAbsolutePointFromInputToOutput(Point point) => correctedImage.ProjectAbsolutePointFromInputToOutput(point);

    public Point ProjectAbsolutePointFromOutputToInput(Point point) => correctedImage.ProjectAbsolutePointFromOutputToInput(point);

    public Point ProjectNormalizedPointFromInputToOutput(Point point) => correctedImage.ProjectNormalizedPointFromInputToOutput(point);

    public Point ProjectNormalizedPointFromOutputToInput(Point point) => correctedImage.ProjectNormalizedPointFromOutputToInput(point);

    public void RequestUpdate(ITargetRequest targetRequest, ProcessingPriority priority, ImageChangedHandler imageChangedHandler)
    {
      RequestQuickPreviewIfNeeded(imageChangedHandler);

      // The variable is declared before it is assigned so that the lambda can refer to itself when
      // it queues its own completion for replay.
      ImageChangedHandler imageChanged = null;
      imageChanged = (image, exception) =>
      {
        // The gate opens on the completion that brings the total to the buffered target count.
        // With 3 targets, the first two are held and the third runs at once, then releases the two
        // held ones.
        if (waitingHandlersCalls == null || waitingHandlersCalls.Count + 1 == targetRequests.Count)
        {
          OutputSize = correctedImage.OutputSize;
          imageChangedHandler(image, exception);

          if (waitingHandlersCalls != null)
          {
            var calls = waitingHandlersCalls.ToArray();
            // The list is cleared before replaying so that the replayed closures take the
            // pass-through branch instead of queueing again.
            waitingHandlersCalls = null;
            calls.ForEach(x => x.Item1(x.Item2, x.Item3));
          }
        }
        else
        {
          waitingHandlersCalls.Add(new Tuple<ImageChangedHandler, ImageChangedEventArgs, EngineException>(imageChanged, image, exception));
        }
      };

      correctedImage.RequestUpdate(targetRequest, priority, imageChanged);
    }


    private void RequestQuickPreviewIfNeeded(ImageChangedHandler imageChangedHandler)
    {
      // With no target added yet, or no quick preview, nothing starts and the flag stays false, so
      // a later call can try again.
      if (isQuickPreviewRequested || quickPreviewTarget == null)
      {
        return;
      }

      isQuickPreviewRequested = true;

      ImageChangedHandler fireOnce = (image, exception) =>
      {
        Log.Helper.Preview().Debug("Cache/Screennail ready");
        // Converts the preview's power-of-two requested scale into full-image terms.
        // RequestedScale -1 with a quick-preview scale of 4 gives 0.5 x 4 = 2.
        Double scale = Math.Pow(2, image.RequestedScale) * quickPreviewScale;

        var newImage = new ImageChangedEventArgs(image.Image, image.RequestedScale, scale, scale, image.Region) { ImageKind = quickPreviewImageKind };
        imageChangedHandler(newImage, exception);
      };

      quickPreviewTarget.EnqueueProcess(fireOnce, ProcessingPriority.High);

      // Request updates for already registered handlers
      targetRequests.ForEach(correctedImage.AddTarget);

      // Now, we are ready to remove quick preview target
      canRemoveTargets = true;
    }

    private void CreateQuickPreviewTargetIfNeeded()
    {
      lock (locker)
      {
        // The target is created once, on the first buffered target. A null quick preview means
        // RequestUpdate only forwards.
        if (quickPreviewTarget == null && quickPreview != null)
        {
          quickPreviewTarget = quickPreview.CreateTarget(CorrectionSettings, TargetMode.QuickPreview, screennailTargetRequest.Priority, screennailTargetRequest, new EmptyCorrectionFilter("FullscreenScreenail"));
          quickPreviewTarget.FeedbackValuesChanged += OnQuickPreviewFeedbackValuesChanged;
          // Only preparation is queued here; processing waits for the first RequestUpdate.
          quickPreviewTarget.EnqueuePrepare();
        }
      }
    }

    private void RegisterEvents()
    {
      correctedImage.SettingsChanged += OnSettingsChanged;
      correctedImage.Initialized += OnInitialized;
      correctedImage.OutputSizeChanged += OnOutputSizeChanged;
      correctedImage.GeometryUpdated += OnGeometryUpdated;
      correctedImage.RotationChanged += OnRotationChanged;
    }

    private void UnregisterEvents()
    {
      correctedImage.SettingsChanged -= OnSettingsChanged;
      correctedImage.Initialized -= OnInitialized;
      correctedImage.OutputSizeChanged -= OnOutputSizeChanged;
      correctedImage.GeometryUpdated -= OnGeometryUpdated;
      correctedImage.RotationChanged -= OnRotationChanged;

      if (quickPreviewTarget != null)
      {
        // The target exists only if a target was added, so this handler may never have been
        // attached.
        quickPreviewTarget.FeedbackValuesChanged -= OnQuickPreviewFeedbackValuesChanged;
      }
    }

    private void OnQuickPreviewFeedbackValuesChanged(IDictionary<String, Object> feedbackValues, UpdateSource updateSource)
    {
      // Feedback is moved onto the events queue before it changes quickPreviewScale or raises
      // OutputSizeChanged.
      eventsQueue.Enqueue(() => OnFeedbackValuesChangedAsync(feedbackValues, updateSource));
    }

    private void OnInitialized(Size outputSize)
    {
      if (IsInitialized)
      {
        return;
      }

      IsInitialized = true;

      Initialized?.Invoke(outputSize);
      // Initialized carries the wrapped image's size, while OutputSizeChanged reports this
      // wrapper's own OutputSize, which RequestUpdate syncs only when an update completes.
      OutputSizeChanged?.Raise(OutputSize);
    }

    private void OnGeometryUpdated()
    {
      GeometryUpdated?.Invoke();
    }

    private void OnRotationChanged(EventArgs<ImageRotation> args)
    {
      RotationChanged?.Invoke(args);
    }

    private void OnOutputSizeChanged(Size size)
    {
      // The incoming size is ignored; listeners get this wrapper's OutputSize instead.
      OutputSizeChanged.Raise(OutputSize);
    }

    private void OnSettingsChanged(EventArgs<ICorrectionSettings> e)
    {
      SettingsChanged.Forward(e);
    }

    private void OnFeedbackValuesChangedAsync(IDictionary<String, Object> feedbackValues, UpdateSource updateSource)
    {
      if (updateSource == UpdateSource.Process && TryGetOutputSize(feedbackValues, out var size))
      {
        // Only the first processed feedback that carries dimensions is used.
        quickPreviewTarget.FeedbackValuesChanged -= OnQuickPreviewFeedbackValuesChanged;
        // The scale is measured from the preview width: an output width of 6000 over a preview
        // width of 1500 gives 4.
        quickPreviewScale = outputSize.Width / size.Width;

        // The size is raised unchanged, bypassing the setter's equality check, which would
        // suppress it.
        OutputSizeChanged?.Invoke(outputSize);
      }
    }

    private Boolean TryGetOutputSize(IDictionary<String, Object> feedbackValues, out Size size)
    {
      if (feedbackValues.TryGetValue("ImageWidth", out var widthObj) && feedbackValues.TryGetValue("ImageHeight", out var heightObj))
      {
        // Both values must be boxed UInt32, because unboxing to any other type throws
        // InvalidCastException.
        size = new Size((UInt32)widthObj, (UInt32)heightObj);
        return true;
      }

      // If either key is missing, an empty size is returned with false.
      size = new Size();
      return false;
    }
  }
}
