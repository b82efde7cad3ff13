using System;
using System.ComponentModel.Composition;

using PelveNex.Extensibility;

using Solvanex.Preview.Interfaces;
using Solvanex.Preview.Interfaces.Factories;
using Solvanex.Preview.Interfaces.Scheduler;

using PostSharp.Patterns.Contracts;

namespace Solvanex.Preview.Factories
{
    /// <summary>
    /// Instanciate <see cref="IPreview"/>.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class PreviewFactory : IPreviewFactory, ISharedModule
    {
        /// <summary>
        /// The target factory.
        /// </summary>
        private readonly ITargetFactory targetFactory;

        /// <summary>
        /// The preview agent factory.
        /// </summary>
        private readonly IPreviewAgentFactory previewAgentFactory;

        [ImportingConstructor()]
        internal PreviewFactory([NotNull()] ITargetFactory targetFactory, [NotNull()] IPreviewAgentFactory previewAgentFactory)
        {
            this.targetFactory = targetFactory;
            this.previewAgentFactory = previewAgentFactory;
        }

        /// <summary>
        /// Creates a <see cref="IPreview"/>.
        /// </summary>
        /// <param name="previewSource">The preview source. Must not be null.</param>
        /// <returns>A new <see cref="IPreview"/>.</returns>
        /// <exception cref="ArgumentNullException">previewSource</exception>
        public IPreview Create([NotNull()] IPreviewSource previewSource)
        {
            // Without a scheduler, each preview gets its own unshared agent.
            IPreviewAgent previewAgent = this.previewAgentFactory.Create(previewSource);
            return new Preview(this.targetFactory, previewAgent);
        }

        /// <summary>
        /// Creates a <see cref="IPreview"/>.
        /// </summary>
        /// <param name="previewSource">The preview source.</param>
        /// <param name="processingScheduler">Shared processing scheduler.</param>
        /// <returns>A new <see cref="IPreview"/>.</returns>
        public IPreview Create([NotNull()] IPreviewSource previewSource, [NotNull() ]IProcessingScheduler processingScheduler)
        {
            // With a scheduler, previews of the same source on the same scheduler share one
            // underlying agent through reference counting.
            IPreviewAgent previewAgent = this.previewAgentFactory.Create(previewSource, processingScheduler);
            return new Preview(this.targetFactory, previewAgent);
        }

    }
}
