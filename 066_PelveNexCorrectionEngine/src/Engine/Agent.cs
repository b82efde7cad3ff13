namespace PelveNex.CorrectionEngine.Engine
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using PelveNex.CorrectionEngine.Interfaces.Agent;
    using PelveNex.CorrectionEngine.Interfaces.Calibration;
    using PelveNex.CorrectionEngine.Interfaces.Exceptions;
    using IImage = PelveNex.CorrectionEngine.Interfaces.Image.IImage;

    /// <summary>
    /// The engine's agent for one source image: it holds the image, the calibration profile and
    /// the targets, and raises each target's results by target name. On the stand-in engine a
    /// target's output at scale s is the source image reduced by 2^s, pixels unchanged.
    /// </summary>
    public class Agent : IAgent
    {
        private readonly IImage sourceImage;
        private readonly LandeZa.Image nativeSource;
        private readonly List<Target> targets = new List<Target>();
        private IProfile profile;
        private bool disposed;

        /// <summary>
        /// The image must be one the engine loaded (ImageIO); the agent does not dispose it.
        /// </summary>
        public Agent(IImage sourceImage)
        {
            if (sourceImage == null)
            {
                throw new ArgumentNullException("sourceImage");
            }

            var engineImage = sourceImage as PelveNex.CorrectionEngine.Image.Image;
            if (engineImage == null)
            {
                throw new ArgumentException("The image was not loaded by the engine", "sourceImage");
            }

            this.sourceImage = sourceImage;
            this.nativeSource = engineImage.NativeImageForConversion;
        }

        public event AgentPreparedHandler AgentPrepared;

        public event AgentProcessedHandler AgentProcessed;

        public IProfile Profile
        {
            get { return profile; }
        }

        public IImage GetSourceImage()
        {
            return sourceImage;
        }

        /// <summary>
        /// As in the older agent, no profile (a null one) is refused.
        /// </summary>
        public void SetProfile(IProfile profile)
        {
            if (profile == null)
            {
                throw new ArgumentException("profile");
            }

            this.profile = profile;
        }

        public ITarget AddTarget(string name, TargetMode mode, IDictionary<string, object> correctionSettings, IFilter filter)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            var target = new Target(name, mode, this, correctionSettings, filter);
            lock (targets)
            {
                targets.Add(target);
            }

            return target;
        }

        public ISynchronousTarget AddTarget(IDictionary<string, object> correctionSettings)
        {
            return AddTarget(TargetMode.Undefined, correctionSettings, null);
        }

        public ISynchronousTarget AddTarget(TargetMode mode, IDictionary<string, object> correctionSettings, IFilter filter)
        {
            return new SynchronousTarget(this, mode, correctionSettings, filter);
        }

        /// <summary>
        /// Detaches the target: it is no longer scheduled or raised; the caller still disposes it.
        /// </summary>
        public void RemoveTarget(ITarget target)
        {
            lock (targets)
            {
                targets.Remove(target as Target);
            }
        }

        public void RemoveAllTargets()
        {
            lock (targets)
            {
                targets.Clear();
            }
        }

        /// <summary>
        /// A second explicit Dispose throws, as for the other engine objects.
        /// </summary>
        public void Dispose()
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Object already disposed");
            }

            RemoveAllTargets();
            AgentPrepared = null;
            AgentProcessed = null;
            disposed = true;
        }

        internal bool Owns(Target target)
        {
            lock (targets)
            {
                return targets.Contains(target);
            }
        }

        /// <summary>
        /// Output size at a scale: the source size divided by 2^scale, at least one pixel.
        /// </summary>
        internal Size ComputeOutputSize(uint scale)
        {
            return new Size((int)Math.Max(1u, nativeSource.Width >> (int)scale), (int)Math.Max(1u, nativeSource.Height >> (int)scale));
        }

        /// <summary>
        /// Renders the output at a scale: the source pixels, reduced by 2^scale.
        /// </summary>
        internal LandeZa.Image Render(uint scale, IDictionary<string, object> correctionSettings)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Agent");
            }

            return nativeSource.Subsample(scale);
        }

        internal void RaisePrepared(Target target, uint scale, IImage image, IDictionary<string, object> feedback, EngineException error)
        {
            var handler = AgentPrepared;
            if (handler != null)
            {
                handler(target.Name, scale, image, feedback, error);
            }
        }

        internal void RaiseProcessed(Target target, uint scale, Region region, IImage image, IDictionary<string, object> feedback, EngineException error)
        {
            var handler = AgentProcessed;
            if (handler != null)
            {
                handler(target.Name, scale, region, image, feedback, error);
            }
        }
    }
}
