using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Threading;

using LandeZa.OpticsPro.DopCommon;

using PelveNex.Extensibility;

using PelveNex.Logger.Extension;
using PelveNex.Uri;

using PelveNex.CorrectionEngine.Interfaces.Agent;

using Solvanex.Preview.Interfaces;
using Solvanex.Preview.Interfaces.Caches;
using Solvanex.Preview.Interfaces.Factories;
using Solvanex.Preview.Interfaces.Scheduler;

using PostSharp.Patterns.Contracts;

using IAgent = PelveNex.CorrectionEngine.Interfaces.Agent.IAgent;
using ITarget = Solvanex.Preview.Interfaces.ITarget;

namespace Solvanex.Preview.Factories
{
    /// <summary>
    /// Instanciate <see cref="IPreviewAgent"/>.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class PreviewAgentFactory : IPreviewAgentFactory, ISharedModule
    {
        /// <summary>
        /// The images cache.
        /// </summary>
        private readonly IPreviewImagesCache imagesCache;

        /// <summary>
        /// The agent factory instance.
        /// </summary>
        private readonly IAgentFactory agentFactory;

        /// <summary>
        /// The agent runner factory instance.
        /// </summary>
        private readonly IAgentRunnerFactory agentRunnerFactory;

        /// <summary>
        /// The shared previews.
        /// </summary>
        private readonly IDictionary<PreviewAgentCacheKey, RefCounter<IPreviewAgent>> sharedPreviewAgents;

        /// <summary>
        /// The dictionary is owned by this shared factory and handed to every SharedPreviewAgent.
        /// All reads and writes to it lock on the dictionary instance itself.
        /// </summary>
        [ImportingConstructor()]
        internal PreviewAgentFactory([NotNull()] IPreviewImagesCache imagesCache, [NotNull()] IAgentFactory agentFactory, [NotNull()] IAgentRunnerFactory agentRunnerFactory)
        {

            this.imagesCache = imagesCache;
            this.agentFactory = agentFactory;
            this.agentRunnerFactory = agentRunnerFactory;
            // A counter is keyed by source and scheduler; one agent serves every
            // SharedPreviewAgent that holds the same key.
            this.sharedPreviewAgents = new Dictionary<PreviewAgentCacheKey, RefCounter<IPreviewAgent>>();

        }

        /// <summary>
        /// Creates a <see cref="IPreviewAgent"/>.
        /// </summary>
        /// <param name="previewSource">The preview source.</param>
        /// <returns>A new <see cref="IPreviewAgent"/>.</returns>
        /// <exception cref="ArgumentNullException">previewSource</exception>
        public IPreviewAgent Create([NotNull()] IPreviewSource previewSource)
        {
            Log.Helper.Preview().Debug("Creating PreviewAgent for {0}", previewSource.Uri.ToWindowsPath());
            // Each call returns a separate, unshared agent; the scheduler overload below gives the
            // reference-counted shared path.
            return new PreviewAgent(this.imagesCache, previewSource, this.agentFactory, this.agentRunnerFactory);
        }

        /// <summary>
        /// Creates a <see cref="IPreviewAgent"/>.
        /// </summary>
        /// <param name="previewSource">The preview source.</param>
        /// <param name="scheduler">The preview agent associated scheduler.</param>
        /// <returns>A new <see cref="IPreviewAgent"/>.</returns>
        /// <exception cref="ArgumentNullException">previewSource</exception>
        public IPreviewAgent Create([NotNull() ]IPreviewSource previewSource, [NotNull()]IProcessingScheduler scheduler)
        {
            Log.Helper.Preview().Debug("Creating SharedPreviewAgent for {0}", previewSource.Uri.ToWindowsPath());
            // The factory passes itself in so that, on a cache miss, the shared wrapper creates
            // the underlying agent through the unshared Create.
            return new SharedPreviewAgent(this, previewSource, scheduler, this.sharedPreviewAgents);
        }

        #region SharedPreviewAgent Class

        /// <summary>
        /// Shared preview agent
        /// </summary>
        internal class SharedPreviewAgent : IPreviewAgent, IDisposable
        {
            /// <summary>
            /// The encapsulated PreviewAgent instance.
            /// </summary>
            private readonly RefCounter<IPreviewAgent> refCountedPreviewAgent;

            /// <summary>
            /// The parent <see cref="IPreviewAgentFactory"/>.
            /// </summary>
            private readonly IPreviewAgentFactory previewAgentFactory;

            /// <summary>
            /// The preview agent cache.
            /// </summary>
            private readonly IDictionary<PreviewAgentCacheKey, RefCounter<IPreviewAgent>> previewAgentCache;

            /// <summary>
            /// The preview agent cache key associated with this instance.
            /// </summary>
            private readonly PreviewAgentCacheKey key;

            /// <summary>
            /// Indicates if shared preview agent has been disposed.
            /// </summary>
            private bool isDisposed;

            /// <summary>
            /// Instanciates a <see cref="T:SharedPreviewAgent"/>.
            /// </summary>
            /// <param name="previewAgentFactory">Preview agent factory</param>
            /// <param name="previewSource">Preview source</param>
            /// <param name="scheduler">Preview agent associated processing scheduler</param>
            public SharedPreviewAgent([NotNull()] IPreviewAgentFactory previewAgentFactory, [NotNull()] IPreviewSource previewSource, [NotNull()] IProcessingScheduler scheduler, [NotNull()] IDictionary<PreviewAgentCacheKey, RefCounter<IPreviewAgent>> previewAgentCache)
            {
                this.previewAgentFactory = previewAgentFactory;
                this.previewAgentCache = previewAgentCache;
                this.key = new PreviewAgentCacheKey(previewSource, scheduler);
                // The key must be set before this call, because the lookup and insert both use it.
                this.refCountedPreviewAgent = this.GetOrCreatePreviewAgent();
            }

            #region IPreviewAgent overrides

            /// <summary>
            /// Requests an asynchronous feedback values evaluation.
            /// </summary>
            /// <param name="target">The target.</param>
            public void RequestFeedbackValues(ITarget target, CancellationToken cancellationToken)
            {
                // All IPreviewAgent calls are forwarded to the shared underlying agent. Targets
                // registered through one wrapper are therefore visible to every wrapper with the
                // same key.
                this.refCountedPreviewAgent.Reference.RequestFeedbackValues(target, cancellationToken);
            }

            /// <summary>
            /// Requests a process on this preview agent.
            /// </summary>
            /// <param name="target">The target.</param>
            public void RequestProcess(ITarget target, CancellationToken cancellationToken)
            {
                this.refCountedPreviewAgent.Reference.RequestProcess(target, cancellationToken);
            }

            /// <summary>
            /// Registers a target.
            /// </summary>
            /// <param name="target">The target to register.</param>
            public void Register(IInternalTarget target)
            {
                this.refCountedPreviewAgent.Reference.Register(target);
            }

            /// <summary>
            /// Unregisters a target.
            /// </summary>
            /// <param name="target">The target to unregister.</param>
            public void Unregister(IInternalTarget target)
            {
                this.refCountedPreviewAgent.Reference.Unregister(target);
            }

            #endregion

            #region IDisposable overrides

            /// <summary>
            /// Perform dispose on shared preview agent
            /// </summary>
            public void Dispose()
            {
                // A second Dispose throws instead of returning. Letting it through would decrement
                // the shared count twice and could remove an agent that other wrappers still use.
                if (this.isDisposed)
                {
                    throw new ObjectDisposedException("SharedPreviewAgent is already disposed");
                }

                this.isDisposed = true;

                // Removal happens only when this was the last reference. The decrement runs
                // outside the dictionary lock, so another wrapper can still find and increment the
                // counter between the decrement and the removal.
                if (this.refCountedPreviewAgent.Decrement())
                {
                    lock (this.previewAgentCache)
                    {
                        this.previewAgentCache.Remove(key);
                    }
                }
            }

            #endregion

            /// <summary>
            /// Gets an existing cached or create a new preview agent
            /// </summary>
            /// <returns></returns>
            private RefCounter<IPreviewAgent> GetOrCreatePreviewAgent()
            {
                RefCounter<IPreviewAgent> previewAgent;
                // The lookup and the insert-or-increment run under one lock, so two wrappers
                // created at once for the same key cannot each create their own agent.
                lock (this.previewAgentCache)
                {
                    if (!this.previewAgentCache.TryGetValue(key, out previewAgent))
                    {
                        // A newly created counter starts with this wrapper's reference, so only
                        // the cache-hit branch increments.
                        previewAgent = new RefCounter<IPreviewAgent>(this.previewAgentFactory.Create(key.PreviewSource));
                        this.previewAgentCache[key] = previewAgent;
                    }
                    else
                    {
                        previewAgent.Increment();
                    }
                }

                return previewAgent;
            }
        }

        #endregion
    }
}
