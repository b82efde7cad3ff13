/*
 * Reports the highest Lightroom version found by the injected discovery service as a single
 * analytics entry, and is created once and shared by the composition container.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Solvanex.Analytics.Interfaces;
using LandeZa.OpticsPro.Export.Lightroom.Interfaces;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility.Attributes;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.Export.Lightroom.Analytics
{
	[ExportModuleType(typeof(IAnalyticsProvider))]
	[PartCreationPolicy(CreationPolicy.Shared)]
	internal class LightroomAnalyticsProvider : IAnalyticsProvider
	{
		private readonly ILightroomDiscoveryService lightroomDiscoveryService;

		[ImportingConstructor]
		public LightroomAnalyticsProvider(
			[NotNull] ILightroomDiscoveryService lightroomDiscoveryService)
		{
			this.lightroomDiscoveryService = lightroomDiscoveryService;
		}

		public ProviderCompatibility Compatibility => ProviderCompatibility.Startup;

		public IDictionary<string, object> GetAnalytics()
		{
			// Max over a reference type such as Version returns null on an empty sequence instead
			// of throwing, so with no Lightroom found the entry reads "None"; with versions 6.0
			// and 11.2 it reads "11.2".
			Version lightroomVersion = lightroomDiscoveryService.DiscoveredLightroomVersions.Max(x => x.Version);

			return new Dictionary<string, object>
			{
				{ "Lightroom version", lightroomVersion?.ToString() ?? "None" }
			};
		}
	}
}
