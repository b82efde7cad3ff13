/*
 * Exported shared module telling whether a given scale has a restriction message; RefreshNeeded
 * asks callers to query it again.
 */
using System;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.Interfaces
{
	[ExportModuleType]
	public interface IScaleRestrictionMessageProvider : ISharedModule
	{
		event EventHandler RefreshNeeded;

		string RestrictionMessage { get; }

		bool HasRestrictionMessage(uint scale);
	}
}
