using System;
using System.ComponentModel.Composition;

using PelveNex.Extensibility;

using PelveNex.CorrectionEngine.Interfaces.Agent;

using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Preview;

using Solvanex.Preview.Interfaces;
using Solvanex.Preview.Interfaces.Factories;

using PostSharp.Patterns.Contracts;
using PelveNex.UI.UI.Viewing;

namespace Solvanex.Preview.Factories
{
    /// <summary>
    /// Instanciate <see cref="IInternalTarget"/>.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class TargetFactory : ITargetFactory, ISharedModule
    {
        /// <summary>
        /// A single static empty filter instance is shared by every target created without an
        /// explicit filter.
        /// </summary>
        private static readonly ICorrectionFilter DefaultFilter = new EmptyCorrectionFilter("DefaultFilter");

        /// <summary>
        /// Creates an IInternalTarget with an empty <see cref="ICorrectionFilter"/>.
        /// </summary>
        /// <param name="previewAgent">The preview agent instance.</param>
        /// <param name="mode">process or feedback mode</param>
        /// <param name="priority">Target priority [0-3]. Should be below 3</param>
        /// <param name="settings">The correction settings.</param>
        /// <param name="request">The request.</param>
        /// <returns> A new IInternalTarget.</returns>
        public IInternalTarget Create(IPreviewAgent previewAgent, TargetMode mode, int priority, ICorrectionSettings settings, ITargetRequest request)
        {
            return this.Create(previewAgent, mode, priority, settings, request, DefaultFilter);
        }

		/// <summary>
		/// Creates an IInternalTarget.
		/// </summary>
		/// <param name="previewAgent">The preview agent instance.</param>
		/// <param name="mode">process or feedback mode</param>
		/// <param name="priority">target priority. 0 is the higher</param>
		/// <param name="settings">The correction settings.</param>
		/// <param name="request">The request.</param>
		/// <param name="filter">The correction filter.</param>
		/// <returns> A new IInternalTarget.</returns>
		/// <exception cref="ArgumentNullException">previewAgent, settings, filter or request</exception>
		/// <exception cref="ArgumentException">mode is not initialized</exception>
		public IInternalTarget Create([NotNull()] IPreviewAgent previewAgent, TargetMode mode, int priority, [NotNull()] ICorrectionSettings settings, [NotNull()] ITargetRequest request, [NotNull()] ICorrectionFilter filter)
		{
			// Enum.IsDefined rejects values cast from integers that are not declared members.
			// TargetMode.Null is rejected separately because, although it is defined, it means
			// uninitialised.
			if (mode == TargetMode.Undefined || !Enum.IsDefined(typeof(TargetMode), mode))
			{
				throw new ArgumentException("mode");
			}

			// Priority is passed through without any range check here, so the documented range is
			// not enforced by this factory.
			return new Target(previewAgent, mode, priority, settings, request, filter);
		}
	
	}
}
