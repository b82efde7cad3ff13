using System;
using Solvanex.Preview.Interfaces;
using Solvanex.Preview.Interfaces.Scheduler;
using PostSharp.Patterns.Contracts;

namespace Solvanex.Preview.Factories
{

    #region PreviewAgentCacheKey Class

    /// <summary>
    /// Preview Agent cache key
    /// </summary>
    internal class PreviewAgentCacheKey
    {
        /// <summary>
        /// The processing scheduler
        /// </summary>
        private readonly IProcessingScheduler scheduler;

        /// <summary>
        /// The intrinsic hash code.
        /// </summary>
        private readonly int hashCode;

        #region Constructor

        /// <summary>
        /// Instanciates a <see cref="PreviewAgentCacheKey"/>.
        /// </summary>
        /// <param name="previewSource">Preview source</param>
        /// <param name="scheduler">Preview agent associated processing scheduler</param>
        public PreviewAgentCacheKey([NotNull] IPreviewSource previewSource, [NotNull] IProcessingScheduler scheduler)
        {

            this.PreviewSource = previewSource;
            this.scheduler = scheduler;
            // Both fields are readonly, so the hash is computed once and stays stable while the
            // key sits in a dictionary. Two keys built from the same source and scheduler give the
            // same tuple hash, and that matches Equals.
            this.hashCode = Tuple.Create(this.PreviewSource, this.scheduler).GetHashCode();

        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the preview source.
        /// </summary>
        public IPreviewSource PreviewSource { get; }

        #endregion

        #region Methods

        #region Object overrides

        /// <summary>
        /// Gets a value indicating whether to Object is equal with another object.
        /// </summary>
        /// <param name="obj">The other object to check.</param>
        /// <returns><c>True</c> when the specified object is equal to another object; <c>False</c> otherwise.</returns>
        public override bool Equals(object obj)
        {
            var other = obj as PreviewAgentCacheKey;

            // Equality is by reference on both the source and the scheduler, so two equal but
            // distinct source objects produce different keys and do not share an agent.
            return other != null && this.PreviewSource == other.PreviewSource && this.scheduler == other.scheduler;
        }

        /// <summary>
        /// Gets the hash code.
        /// </summary>
        /// <returns>The hash code.</returns>
        public override int GetHashCode()
        {
            return this.hashCode;
        }

        #endregion

        #endregion
    }

    #endregion
}
