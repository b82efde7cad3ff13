/*
 * Routes work on previews and their targets through a processing scheduler. ScheduledPreview
 * creates targets through the inner preview and wraps each one in a ScheduledTarget. Both classes
 * hand cleanup to the scheduler's clean queue instead of disposing directly. ScheduledTarget
 * records the tokens it enqueues and drops each one when the scheduler's Computed event reports
 * it. It cancels pending tokens before new processing or on dispose, and forwards the inner
 * target's events to its own subscribers.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Solvanex.Preview.Interfaces;
using Solvanex.Preview.Interfaces.Scheduler;
using Solvanex.Preview.Scheduler;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Preview;
using PelveNex.CorrectionEngine.Interfaces.Agent;
using PelveNex.CorrectionEngine.Interfaces.Engine;
using PelveNex.CorrectionEngine.Interfaces.Exceptions;
using PelveNex.CorrectionEngine.Interfaces.Image;
using PelveNex.Logger.Extension;
using PostSharp.Patterns.Contracts;
using IPreview = Solvanex.Preview.Interfaces.IPreview;
using ITarget = Solvanex.Preview.Interfaces.ITarget;
using TargetProcessedHandler = Solvanex.Preview.Interfaces.TargetProcessedHandler;

namespace Solvanex.Preview
{
  internal class ScheduledPreview : IScheduledPreview
  { 

    private readonly IPreview preview;
    private readonly IProcessingScheduler processingScheduler;

    public ScheduledPreview(
        [NotNull]IPreview preview,
        [NotNull]IProcessingScheduler processingScheduler)
    {
      this.preview = preview;
      this.processingScheduler = processingScheduler;
    }

    public void Dispose()
    {
      // Disposal is deferred: the inner preview is queued for cleaning rather than disposed here.
      this.processingScheduler.EnqueueClean(this.preview);
    }

    public IScheduledTarget CreateTarget(
        ICorrectionSettings validatedCorrectionSettings,
        TargetMode mode,
        int priority,
        ITargetRequest targetRequest,
        ICorrectionFilter filter)
    {
      Log.Helper.Preview().Debug("Creating new {0} scheduled target with priority {1} and filter {2}", mode, priority, filter);
      return new ScheduledTarget(this.preview.CreateTarget(validatedCorrectionSettings, mode, priority, targetRequest, filter), this.processingScheduler);
    }
  }

  public class ScheduledTarget : IScheduledTarget
  {
    #region Members

    /// <summary>
    /// Holds the pending tokens for this target. Every access locks the list itself.
    /// </summary>
    private readonly IList<ISchedulerToken> tokens = new List<ISchedulerToken>();
    private readonly ITarget target;
    private readonly IProcessingScheduler processingScheduler;
    #endregion

    #region Constructors & Deconstructors

    public ScheduledTarget(
        [NotNull]ITarget target,
        [NotNull]IProcessingScheduler processingScheduler)
    {
      this.target = target;
      this.processingScheduler = processingScheduler;
      this.RegisterEvents();
    }

    public void Dispose()
    {
      // Events are detached first, so no callbacks reach this wrapper while pending process and
      // prepare tokens are cancelled. After that, the inner target is queued for cleaning.
      this.UnregisterEvents();
      this.CancelTokens<Scheduler.ProcessingToken>();
      this.CancelTokens<PrepareToken>();
      this.processingScheduler.EnqueueClean(this.target);
    }

    #endregion

    #region events

    public event FeedbackValuesUpdatedHandler FeedbackValuesChanged;

    public event TargetProcessedHandler TargetProcessed;

    #endregion

    #region Properties

    public int Priority { get; set; }

    #endregion

    #region Methods

    public void EnqueueProcess(ImageChangedHandler imageChangedHandler, ProcessingPriority priority)
    {
      // Only processing tokens are cancelled. A new process request replaces any pending one,
      // while queued prepares remain.
      this.CancelTokens<Scheduler.ProcessingToken>();
      var token = this.processingScheduler.EnqueueProcess(this.target, imageChangedHandler, priority);
      this.AddToken(token);
    }

    public void EnqueuePrepare()
    {
      // Prepares always go in at Normal priority and never cancel earlier tokens.
      var token = processingScheduler.EnqueuePrepare(target, ProcessingPriority.Normal);
      AddToken(token);
    }

    /// <summary>
    /// Runs directly on the inner target, bypassing the scheduler and its tokens.
    /// </summary>
    public void RequestFeedbackValues(CancellationToken cancellationToken)
    {
      this.target.RequestFeedbackValues(cancellationToken);
    }

    public void RequestProcess(CancellationToken cancellationToken)
    {
      this.target.RequestProcess(cancellationToken);
    }

    private void AddToken(ISchedulerToken token)
    {
      lock (this.tokens)
      {
        this.tokens.Add(token);
      }
    }

    private void CancelTokens<T>()
      where T : ISchedulerToken
    {
      T[] toCancel;
      lock (this.tokens)
      {
        // The list is copied under the lock and cancelled outside it. Cancelled tokens stay in the
        // list until OnTokenComputed removes them.
        toCancel = this.tokens.OfType<T>().ToArray();
      }
      foreach (var t in toCancel)
      {
        t.Cancel();
      }
    }

    private void RegisterEvents()
    {
      // OnTokenComputed removes the reported token from this list, and a token this list does not
      // hold leaves it unchanged.
      this.processingScheduler.Computed += OnTokenComputed;
      this.target.FeedbackValuesChanged += OnFeedbackValuesChanged;
      this.target.TargetProcessed += OnTargetProcessed;
    }

    private void UnregisterEvents()
    {
      this.target.TargetProcessed -= OnTargetProcessed;
      this.target.FeedbackValuesChanged -= OnFeedbackValuesChanged;
      this.processingScheduler.Computed -= OnTokenComputed;
    }

    private void OnTargetProcessed(uint scale, IRegion region, IImage image, EngineException exception)
    {
      // Copying the delegate first means a subscriber detaching between the null check and the
      // call cannot cause a null invocation.
      var handler = this.TargetProcessed;
      if (handler != null)
      {
        handler(scale, region, image, exception);
      }
    }

    private void OnFeedbackValuesChanged(
            IDictionary<string, object> feedbackvalues,
            UpdateSource updatesource)
    {
      var handler = this.FeedbackValuesChanged;
      if (handler != null)
      {
        handler(feedbackvalues, updatesource);
      }
    }

    /// <summary>
    /// This is the only place tokens leave the list, including tokens that were cancelled.
    /// </summary>
    private void OnTokenComputed(ISchedulerToken token)
    {
      lock (this.tokens)
      {
        this.tokens.Remove(token);
      }
    }

    #endregion

  }

}
