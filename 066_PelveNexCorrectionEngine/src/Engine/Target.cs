namespace PelveNex.CorrectionEngine.Engine
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using PelveNex.CorrectionEngine.Interfaces.Agent;
    using PelveNex.CorrectionEngine.Interfaces.Exceptions;
    using IImage = PelveNex.CorrectionEngine.Interfaces.Image.IImage;
    using WindowsPoint = System.Windows.Point;

    /// <summary>
    /// A named output of an agent with its own correction settings. The runner prepares and
    /// processes it at the scheduled scales; each result is kept per scale until the settings
    /// change. Images handed out are the caller's to dispose.
    /// </summary>
    public class Target : ITarget
    {
        private readonly Agent agent;
        private readonly object sync = new object();
        private readonly Dictionary<uint, LandeZa.Image> outputs = new Dictionary<uint, LandeZa.Image>();
        private readonly Dictionary<uint, EngineException> errors = new Dictionary<uint, EngineException>();
        private Collection.Dictionary settings;

        internal Target(string name, TargetMode mode, Agent agent, IDictionary<string, object> correctionSettings, IFilter filter)
        {
            Name = name;
            Mode = mode;
            Filter = filter;
            this.agent = agent;
            settings = new Collection.Dictionary(correctionSettings ?? new Dictionary<string, object>());
        }

        public event TargetPreparedHandler TargetPrepared;

        public event TargetProcessedHandler TargetProcessed;

        public string Name { get; private set; }

        public TargetMode Mode { get; private set; }

        public IFilter Filter { get; private set; }

        internal Agent Agent
        {
            get { return agent; }
        }

        /// <summary>
        /// A new image for a scale already prepared or processed, else null.
        /// </summary>
        public IImage GetOutputImage(uint scale)
        {
            lock (sync)
            {
                LandeZa.Image output;
                return outputs.TryGetValue(scale, out output) ? Wrap(output) : null;
            }
        }

        /// <summary>
        /// The new settings invalidate every result kept so far.
        /// </summary>
        public void UpdateParameters(IDictionary<string, object> correctionSettings)
        {
            if (correctionSettings == null)
            {
                throw new ArgumentNullException("correctionSettings");
            }

            lock (sync)
            {
                settings = new Collection.Dictionary(correctionSettings);
                ClearResults();
            }
        }

        public EngineException GetError(uint scale)
        {
            lock (sync)
            {
                EngineException error;
                return errors.TryGetValue(scale, out error) ? error : null;
            }
        }

        public bool ProjectPointFromInputToOutput(uint scale, WindowsPoint input, out WindowsPoint output)
        {
            double factor = Math.Pow(2, scale);
            output = new WindowsPoint(input.X / factor, input.Y / factor);
            return Contains(agent.ComputeOutputSize(scale), output);
        }

        public bool ProjectPointFromOutputToInput(uint scale, WindowsPoint input, out WindowsPoint output)
        {
            double factor = Math.Pow(2, scale);
            output = new WindowsPoint(input.X * factor, input.Y * factor);
            return Contains(agent.ComputeOutputSize(0), output);
        }

        /// <summary>
        /// The settings the result at that scale was made with and the coordinates converter (the
        /// stand-in engine computes no other values); empty before the scale is prepared.
        /// </summary>
        public IDictionary<string, object> GetFeedbackValues(uint scale, bool prepareOnly)
        {
            lock (sync)
            {
                return outputs.ContainsKey(scale) ? WithCoordinateConverter(new Collection.Dictionary(settings)) : new Collection.Dictionary();
            }
        }

        public void Dispose()
        {
            agent.RemoveTarget(this);
            TargetPrepared = null;
            TargetProcessed = null;
            lock (sync)
            {
                ClearResults();
            }
        }

        /// <summary>
        /// Renders the output at the scale (once per settings) and raises the prepared events.
        /// </summary>
        internal void Prepare(uint scale)
        {
            EngineException error;
            Collection.Dictionary feedback;
            IImage image = Render(scale, out error, out feedback);

            var handler = TargetPrepared;
            if (handler != null)
            {
                handler(scale, image, feedback, error);
            }

            agent.RaisePrepared(this, scale, image, feedback, error);
        }

        /// <summary>
        /// Renders the output at the scale if not done yet and raises the processed events with
        /// the region clipped to the output.
        /// </summary>
        internal void Process(uint scale, PelveNex.CorrectionEngine.Interfaces.Engine.IRegion region)
        {
            EngineException error;
            Collection.Dictionary feedback;
            IImage image = Render(scale, out error, out feedback);
            Size size = agent.ComputeOutputSize(scale);
            var processed = new Region(region ?? Region.FullRoi);
            processed.Clip(new Region(0, 0, size.Width, size.Height));

            var handler = TargetProcessed;
            if (handler != null)
            {
                handler(scale, processed, image, feedback, error);
            }

            agent.RaiseProcessed(this, scale, processed, image, feedback, error);
        }

        /// <summary>
        /// Records a cancelled unit: its scale reports ExecutionCancel.
        /// </summary>
        internal void Cancelled(uint scale)
        {
            lock (sync)
            {
                errors[scale] = new AgentException(EngineStatusCode.ExecutionCancel, "Execution cancelled", null);
            }
        }

        private IImage Render(uint scale, out EngineException error, out Collection.Dictionary feedback)
        {
            lock (sync)
            {
                feedback = WithCoordinateConverter(new Collection.Dictionary(settings));
                errors.TryGetValue(scale, out error);
                LandeZa.Image output;
                if (!outputs.TryGetValue(scale, out output))
                {
                    try
                    {
                        output = agent.Render(scale, settings);
                        outputs[scale] = output;
                        errors.Remove(scale);
                        error = null;
                    }
                    catch (Exception e)
                    {
                        error = new AgentException(EngineStatusCode.InternalError, e.Message, e);
                        errors[scale] = error;
                        return null;
                    }
                }

                return Wrap(output);
            }
        }

        /// <summary>
        /// The engine reports its coordinates converter under "CoordinateConverter" (read as 067's
        /// ICoordinatesCorrection and by the viewer's corrected image).
        /// </summary>
        private Collection.Dictionary WithCoordinateConverter(Collection.Dictionary feedback)
        {
            Size size = agent.ComputeOutputSize(0);
            feedback["CoordinateConverter"] = new PelveNex.CorrectionEngine.Coordinates.ImageCoordinatesConverter(new System.Windows.Size(size.Width, size.Height));
            return feedback;
        }

        private void ClearResults()
        {
            foreach (LandeZa.Image output in outputs.Values)
            {
                output.Dispose();
            }

            outputs.Clear();
            errors.Clear();
        }

        private static IImage Wrap(LandeZa.Image output)
        {
            return new PelveNex.CorrectionEngine.Image.Image(output.Subsample(0));
        }

        private static bool Contains(Size size, WindowsPoint point)
        {
            return point.X >= 0 && point.Y >= 0 && point.X < size.Width && point.Y < size.Height;
        }
    }
}
