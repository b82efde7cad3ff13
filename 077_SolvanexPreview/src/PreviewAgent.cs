/*
 * Keeps one correction-engine agent per preview source and maps each preview target to the engine
 * target made for it. The first Register creates the agent lazily. Register adds an engine target
 * and Unregister removes and disposes it. Dispose tears down the agent and releases the cached
 * source image. Both feedback and process requests run two passes, each with a new agent runner.
 * The first prepares at scale 0 so the target can update its request. Unless that pass was
 * cancelled or left an exception, the second prepares, and may also process, at the target's
 * requested scale, region and priority. Engine events stay hooked only for the length of each
 * pass.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Solvanex.Preview.Caches;
using Solvanex.Preview.Interfaces;
using Solvanex.Preview.Interfaces.Caches;
using Solvanex.Preview.Interfaces.Factories;
using PelveNex.CorrectionEngine.Image;
using PelveNex.CorrectionEngine.Interfaces.Agent;
using PelveNex.DataBinding.Base;
using PelveNex.Logger.Extension;
using PelveNex.Threading;
using PostSharp.Patterns.Contracts;
using ITarget = PelveNex.CorrectionEngine.Interfaces.Agent.ITarget;

namespace Solvanex.Preview
{

  internal class PreviewAgent : IPreviewAgent
  {

    #region Members

    /// <summary>
    /// Guards only the lazy creation of agent in Register. Other paths read agent without taking
    /// it.
    /// </summary>
    private readonly Object agentCreationLock = new Object();

    private readonly IPreviewImagesCache imagesCache;
    private readonly IPreviewSource previewSource;
    private readonly IAgentFactory agentFactory;
    private readonly IAgentRunnerFactory agentRunnerFactory;
    /// <summary>
    /// Keys are checked for duplicates in Register and for presence in Unregister. Execute locks
    /// this same object for its reads.
    /// </summary>
    private readonly IDictionary<IInternalTarget, ITarget> targets;

    /// <summary>
    /// Stays null until a Register succeeds in creating it, and becomes null again after Dispose.
    /// Execute and Unregister throw while it is null.
    /// </summary>
    private IAgent agent;
    #endregion

    #region Constructors & Deconstructors

    internal PreviewAgent(
        [NotNull]IPreviewImagesCache imagesCache,
        [NotNull]IPreviewSource previewSource,
        [NotNull]IAgentFactory agentFactory,
        [NotNull]IAgentRunnerFactory agentRunnerFactory)
    {
      this.imagesCache = imagesCache;
      this.previewSource = previewSource;
      this.agentFactory = agentFactory;
      this.agentRunnerFactory = agentRunnerFactory;
      this.targets = new SafeDictionary<IInternalTarget, ITarget>();
    }

    #endregion

    #region Destructors

    /// <summary>
    /// Does nothing if no agent was ever created. Otherwise it removes every engine target,
    /// disposes the agent and releases the image cached under the source URI. The targets map
    /// itself is left unchanged.
    /// </summary>
    public void Dispose()
    {
      if (agent != null)
      {
        this.agent.RemoveAllTargets();
        this.agent.Dispose();
        this.agent = null;
        this.imagesCache.ReleaseImage(previewSource.Uri);
      }
    }

    #endregion

    #region Methods

    public void RequestFeedbackValues(Interfaces.ITarget target, CancellationToken cancellationToken)
    {
      // With false, the second pass stops after its prepare step and schedules no process.
      Execute(target as IInternalTarget, cancellationToken, false);
    }

    public void RequestProcess(Interfaces.ITarget target, CancellationToken cancellationToken)
    {
      // With true, the second pass also schedules a process at the requested region after the
      // prepare.
      Execute(target as IInternalTarget, cancellationToken, true);
    }

    public void Register([NotNull]IInternalTarget target)
    {
      if (targets.ContainsKey(target))
      {
        throw new ArgumentException("Target already registered");
      }

      Log.Helper.Preview().Debug("Registered target {0}", target.Name);

      // agent is tested again inside the lock, so two first registrations running at once create
      // only one agent.
      if (agent == null)
      {
        lock (agentCreationLock)
        {
          if (agent == null)
          {
            try
            {
              this.agent = this.agentFactory.Create(previewSource.Uri, previewSource.Profile);
            }
            catch (LoadImageException exception)
            {
              Log.Helper.Image().Error(exception, "Cannot create agent.");
            }
          }
        }
      }

      if (agent != null)
      {
        IDictionary<string, object> updatedSettings;
        // The boolean result is ignored here, unlike in UpdateTargetParameters. Whatever the out
        // parameter holds goes to AddTarget.
        target.TryGetUpdatedSettings(this.previewSource, out updatedSettings);
        var engineTarget = agent.AddTarget(target.Name, target.Mode, updatedSettings, target.Filter);
        targets.Add(target, engineTarget);
      }
    }

    public void Unregister([NotNull]IInternalTarget target)
    {
      if (!targets.ContainsKey(target))
      {
        throw new ArgumentException("The target is not registered.");
      }

      if (agent == null)
      {
        throw new InvalidOperationException("The target is not registered.");
      }

      var engineTarget = targets[target];
      Log.Helper.Preview().Debug("Unregistered target {0}", target.Name);

      // The engine target is taken off the agent first, then out of the map, and is disposed only
      // after that.
      agent.RemoveTarget(engineTarget);
      targets.Remove(target);

      engineTarget.Dispose();
    }

    private void Execute(IInternalTarget target, CancellationToken cancellationToken, bool process)
    {
      if (agent == null)
      {
        throw new InvalidOperationException("The agent is not initialized.");
      }

      ITarget engineTarget;
      lock (targets)
      {
        engineTarget = targets[target];
      }

      // The first pass lets UpdateRequest react to TargetPrepared before ComputeTarget reads
      // RequestedScale, RequestedRegion and Priority.
      UpdateParametersAndRequest(target, engineTarget, cancellationToken);
      if (!cancellationToken.IsCancellationRequested)
      {
        ComputeTarget(target, engineTarget, cancellationToken, process);
      }
    }

    private void UpdateParametersAndRequest(IInternalTarget target, ITarget engineTarget, CancellationToken cancellationToken)
    {
      if (!cancellationToken.IsCancellationRequested)
      {
        // Each pass creates its own runner, which is disposed when its using block ends.
        using (var agentRunner = this.agentRunnerFactory.Create())
        {
          target.ResetException();
          UpdateTargetParameters(target, engineTarget);
          RegisterUpdateRequestEvents(target, engineTarget);
          agentRunner.SchedulePrepare(engineTarget, 0);
          // A cancellation during Run calls CancelAgentRunner with this runner as state. The inner
          // check skips Run when the token was already cancelled before registration.
          using (cancellationToken.Register(this.CancelAgentRunner, agentRunner))
          {
            if (!cancellationToken.IsCancellationRequested)
            {
              agentRunner.Run();
            }
          }
        }
        UnregisterUpdateRequestEvents(target, engineTarget);
      }
    }

    private void ComputeTarget(IInternalTarget target, ITarget engineTarget, CancellationToken cancellationToken, bool process)
    {
      // ResetException cleared any older exception, so a non-null LastException here comes from
      // the first pass. In that case, or after a cancel, nothing more is scheduled.
      if (target.LastException == null && !cancellationToken.IsCancellationRequested)
      {
        using (var agentRunner = agentRunnerFactory.Create())
        {
          RegisterComputeTargetEvents(target, engineTarget);
          Log.Helper.Preview().Debug("Scheduling target {0} for {1} with scale {2}, region {3} and priority {4}",
              target.Name, process ? "Prepare/Process" : "Prepare only", target.RequestedScale, target.RequestedRegion, target.Priority);
          agentRunner.SchedulePrepare(engineTarget, target.RequestedScale, target.Priority);
          if (process)
          {
            agentRunner.ScheduleProcess(engineTarget, target.RequestedScale, target.RequestedRegion, target.Priority);
          }
          using (cancellationToken.Register(this.CancelAgentRunner, agentRunner))
          {
            if (!cancellationToken.IsCancellationRequested)
            {
              agentRunner.Run();
            }
          }
        }
        UnregisterComputeTargetEvents(target, engineTarget);
      }
    }

    /// <summary>
    /// Callback for CancellationToken.Register. The state object is the runner given at
    /// registration.
    /// </summary>
    private void CancelAgentRunner(object runner)
    {
      ((IAgentRunner)runner).Cancel();
    }

    private void UpdateTargetParameters(IInternalTarget target, ITarget engineTarget)
    {
      IDictionary<string, object> updatedSettings;
      // The engine's parameters are updated only when the target reports changed settings.
      if (target.TryGetUpdatedSettings(this.previewSource, out updatedSettings))
      {
        engineTarget.UpdateParameters(updatedSettings);
      }
    }

    private void RegisterUpdateRequestEvents(IInternalTarget target, ITarget engineTarget)
    {
      engineTarget.TargetPrepared += target.UpdateRequest;
    }

    private void UnregisterUpdateRequestEvents(IInternalTarget target, ITarget engineTarget)
    {
      engineTarget.TargetPrepared -= target.UpdateRequest;
    }

    private void RegisterComputeTargetEvents(IInternalTarget target, ITarget engineTarget)
    {
      engineTarget.TargetPrepared += target.OnEngineTargetPrepared;
      engineTarget.TargetProcessed += target.OnEngineTargetProcessed;
    }

    private void UnregisterComputeTargetEvents(IInternalTarget target, ITarget engineTarget)
    {
      engineTarget.TargetPrepared -= target.OnEngineTargetPrepared;
      engineTarget.TargetProcessed -= target.OnEngineTargetProcessed;
    }

    #endregion

  }

}
