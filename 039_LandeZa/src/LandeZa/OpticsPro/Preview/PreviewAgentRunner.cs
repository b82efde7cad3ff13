/*
 * Runs a correction agent for preview and turns its name-based prepared and processed callbacks
 * into events keyed by target Guid. Callers register one settings object per target, and a region
 * per scale, with AddSettingsMapping before results arrive. Processed events also carry the time
 * since Run started and a per-runner sequence number.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.CorrectionEngine.Collection;
using PelveNex.CorrectionEngine.Engine;
using PelveNex.CorrectionEngine.Interfaces.Agent;
using PelveNex.CorrectionEngine.Interfaces.Exceptions;
using PelveNex.CorrectionEngine.Interfaces.Image;
using IRegion = PelveNex.CorrectionEngine.Interfaces.Engine.IRegion;

namespace LandeZa.OpticsPro.Preview
{
    public class PreviewAgentRunner : AgentRunner
    {
        readonly Agent agent;
        readonly long sequenceId;
        private static long sequenceIdCounter;

        readonly Dictionary<Guid, Tuple<ICorrectionSettings, Dictionary<uint, IRegion>>> targetsSettings = new Dictionary<Guid, Tuple<ICorrectionSettings, Dictionary<uint, IRegion>>>();
        readonly Dictionary<string, Guid> targetsGuids = new Dictionary<string, Guid>();

        readonly Stopwatch processingStopWatch = new Stopwatch();

        public delegate void TargetDidPrepareHandler(Guid targetGuid, uint scale, IRegion region, IImage image,
         Dictionary feedbackValues, ICorrectionSettings sourceSettings, EngineException exception);

        public event TargetDidPrepareHandler TargetPrepared;

        public delegate void TargetDidProcessHandler(Guid targetGuid, uint scale, IRegion region, IImage image,
         Dictionary feedbackValues, ICorrectionSettings sourceSettings, EngineException exception, TimeSpan processingDuration, long sequenceId);
        public event TargetDidProcessHandler TargetProcessed;

        public PreviewAgentRunner(Agent agent)
        {
            this.agent = agent;
            this.agent.AgentPrepared += RaiseAgentPrepared;
            this.agent.AgentProcessed += RaiseAgentProcessed;

            // The static counter is incremented atomically, so runners created on different
            // threads get distinct ids: the first runner gets 1, the next 2.
            this.sequenceId = Interlocked.Increment(ref sequenceIdCounter);
        }

        public Agent Agent
        {
            get { return agent; }
        }

        public void AddSettingsMapping(Guid targetGuid, ICorrectionSettings settings, uint scale, IRegion region)
        {
            Tuple<ICorrectionSettings, Dictionary<uint, IRegion>> theTargetSettings;

            if (targetsSettings.TryGetValue(targetGuid, out theTargetSettings))
            {
                // A target may receive more regions only with the very same settings reference; a
                // different settings object for a known target throws.
                if (theTargetSettings.Item1 != settings)
                    throw new Exception("Settings already assigned on this target");
            }
            else
            {
                // The agent reports targets by name, so the Guid's default string form is stored
                // as the key that GetGuidFromName later resolves. An unregistered name throws
                // KeyNotFoundException there.
                targetsGuids[targetGuid.ToString()] = targetGuid;
                if (!targetsSettings.ContainsKey(targetGuid))
                    targetsSettings.Add(targetGuid, new Tuple<ICorrectionSettings, Dictionary<uint, IRegion>>(settings, new Dictionary<uint, IRegion>()));
            }
            // Dictionary.Add throws if the same scale is registered twice for one target. The
            // region is wrapped in a new engine Region rather than storing the caller's object.
            targetsSettings[targetGuid].Item2.Add(scale, new PelveNex.CorrectionEngine.Engine.Region(region));
        }

        public override void Run()
        {
            // Stopwatch.Start resumes without resetting, so the elapsed time reported with
            // processed results runs from the first Run.
            processingStopWatch.Start();
            base.Run();
        }

        protected override void Dispose(bool value)
        {
            agent.AgentPrepared -= RaiseAgentPrepared;
            agent.AgentProcessed -= RaiseAgentProcessed;

            TargetPrepared = null;
            TargetProcessed = null;

            base.Dispose(value);
        }

        Guid GetGuidFromName(string targetName)
        {
            return targetsGuids[targetName];
        }

        void RaiseAgentPrepared(string targetName, uint scale, IImage image, IDictionary<string, object> feedbackValues, EngineException exception)
        {
            // Copying the handler to a local keeps the null check and the call on the same
            // delegate even if subscribers change meanwhile.
            var tmp = TargetPrepared;

            if (tmp != null)
            {
                var tmpSettings = targetsSettings[GetGuidFromName(targetName)];
                // Prepared results are raised only for scales that have a registered region, and
                // carry that stored region. Processed results pass on the region the agent
                // supplies.
                if (tmpSettings.Item2.ContainsKey(scale))
                {
                    var region = tmpSettings.Item2[scale];
                    tmp(GetGuidFromName(targetName), scale, region, image, (Dictionary)feedbackValues, tmpSettings.Item1, exception);
                }
            }
        }

        void RaiseAgentProcessed(string targetName, uint scale, IRegion region, IImage image, IDictionary<string, object> feedbackValues, EngineException exception)
        {
            var tmp = TargetProcessed;
            if (tmp != null)
            {
                var guid = GetGuidFromName(targetName);
                var tmpSettings = targetsSettings[guid];
                tmp(guid, scale, region, image, (Dictionary)feedbackValues, tmpSettings.Item1, exception, GetProcessingEllapsedDuration(), sequenceId);
            }
        }

        TimeSpan GetProcessingEllapsedDuration()
        {
            return processingStopWatch.Elapsed;
        }
    }
}
