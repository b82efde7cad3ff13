/*
 * Holds one set of correction settings and a filter for a preview, and lazily creates one
 * multiscale output per output mode, keeping them in a dictionary guarded by locking on that
 * dictionary. Callers get outputs through the indexer or through AddOutput, which also registers a
 * scale with its priority. SetupAgentRunner later passes a runner to each existing output of the
 * listed modes, and Dispose tears all outputs down.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Preview;


namespace LandeZa.OpticsPro.Preview {
    /// <summary>
    /// This class is used to manage multiscale rendering where and when UI needs it.
    /// </summary>
    [DebuggerDisplay("Settings={correctionSettings.Count,nq}, Outputs={outputs.Count}", Name = "CorrectionGroup")]
    class CorrectionGroup : ICorrectionGroup
    {
        private readonly ICorrectionSettings correctionSettings;
        private readonly Preview preview;
        private readonly ICorrectionFilter filter;

        /// <summary>
        /// Holds one output per mode; entries are added only through the indexer and removed only
        /// in Dispose.
        /// </summary>
        private readonly Dictionary<OutputMode, MultiscaleOutput> outputs = new Dictionary<OutputMode, MultiscaleOutput>();

        /// <summary>
        /// The modes whose outputs are handed to the agent runner: each mode the program asks a
        /// group for (the viewer's Color, the customize context's Feedback, the thumbnails' Cache
        /// and Thumbnail).
        /// </summary>
        private static readonly OutputMode[] OutputModesToSetup =
            {
                OutputMode.Rgb,
                OutputMode.Luminance,
                OutputMode.Color,
                OutputMode.Feedback,
                OutputMode.Cache,
                OutputMode.Thumbnail
            };

        internal CorrectionGroup(Preview preview, ICorrectionSettings correctionSettings, ICorrectionFilter filter, QualityMode qualityMode) {
            this.correctionSettings = correctionSettings;
            this.preview = preview;
            this.filter = filter;
            this.QualityMode = qualityMode;
        }

        public ICorrectionSettings CorrectionSettings => correctionSettings;

        public ICorrectionFilter Filter => filter;

        public QualityMode QualityMode { get; private set; }

        internal Preview Preview => preview;

        public IMultiscaleOutput this[OutputMode mode] {
            get {
                lock(outputs){
                    MultiscaleOutput output;
                    if (!outputs.TryGetValue(mode, out output)) {
                        // The filter is cast with as, so a filter whose CorrectionFilter is not an
                        // engine IFilter gives the output a null filter.
                        output = new MultiscaleOutput(this, mode, filter.CorrectionFilter as PelveNex.CorrectionEngine.Interfaces.Agent.IFilter);
                        outputs.Add(mode, output);
                    }
                    return output;
                }
            }
        }

        public IMultiscaleOutput AddOutput(OutputMode mode, uint scale, int priority=0) {
            lock(outputs){
                // The indexer takes the same lock again; C# locks are re-entrant on one thread, so
                // this nesting does not deadlock, and the mode's existing output is reused if
                // present.
                var multiscaleOutput = (MultiscaleOutput)this[mode];
                multiscaleOutput.AddScale(scale, priority);

                return multiscaleOutput;
            }
        }

        public void Dispose() {
            lock(outputs) {
                // Iterating a copy lets entries be removed from the live dictionary without
                // invalidating the enumerator.
                var wrappedOutputs = new Dictionary<OutputMode, MultiscaleOutput>(this.outputs);
                foreach (OutputMode key in wrappedOutputs.Keys) {
                    this.outputs[key].Dispose();
                    this.outputs.Remove(key);
                }
            }
        }

        internal bool SetupAgentRunner(PreviewAgentRunner agentRunner, ScheduleMode scheduleMode, ICorrectionSettings correctionSettingsCopy) {
            bool runnerUsed = false;

            lock(outputs){
                foreach (var i in OutputModesToSetup) {
                    if (outputs.TryGetValue(i, out MultiscaleOutput output)) {
                        // The non-short-circuit |= makes every matching output get set up even
                        // after one has reported true; the result is true if any did.
                        runnerUsed |= output.SetupAgentRunner(agentRunner, correctionSettingsCopy, scheduleMode);
                    }
                }
            }

            return runnerUsed;
        }
    }
}
