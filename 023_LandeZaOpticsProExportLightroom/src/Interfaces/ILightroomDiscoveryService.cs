using System.Collections.Generic;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.Export.Lightroom.Interfaces
{
	/// <summary>
	/// This service discovers Lightroom presence
	/// </summary>
	[ExportModuleType]
	public interface ILightroomDiscoveryService : IService
	{
		/// <summary>
		/// Collection of Lightroom Versions discovered
		/// </summary>
		IEnumerable<IApplication> DiscoveredLightroomVersions { get; }
	}
}
