/*
 * Provides the 7.5 to 8.0 sidecar upgrade step, whose Upgrade makes no change to the sidecar.
 */
using LandeZa.OpticsPro.Interfaces.Sidecars;
using LandeZa.OpticsPro.Interfaces.Sidecars.Editable;
using PelveNex.Extensibility;
using System;
using System.ComponentModel.Composition;

namespace LandeZa.OpticsPro.DopCompatibility.V7.Sidecars.Upgraders
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SidecarUpgrader75 : ISidecarUpgrader
    {
		static readonly Version SourceVersion = new Version(7, 5);
		static readonly Version TargetVersion = new Version(8, 0);

		/// <summary>
		/// This property is virtual, so a derived class can report other versions.
		/// </summary>
		public virtual Version FromVersion => SourceVersion;

		public virtual Version ToVersion => TargetVersion;

		public void Upgrade(IEditableSidecar sidecar)
		{ }
	}
}
