/*
 * Upgrades a sidecar from version 7.0 to 7.5 by rewriting the Rotation of each editable input item
 * with an add-4-then-remainder step.
 */
using LandeZa.OpticsPro.Interfaces.Sidecars;
using LandeZa.OpticsPro.Interfaces.Sidecars.Editable;
using PelveNex.Extensibility;
using System;
using System.ComponentModel.Composition;

namespace LandeZa.OpticsPro.DopCompatibility.V7.Sidecars.Upgraders
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SidecarUpgrader70 : ISidecarUpgrader
    {
		static readonly Version SourceVersion = new Version(7, 0);
		static readonly Version TargetVersion = new Version(7, 5);

		public virtual Version FromVersion => SourceVersion;

		public virtual Version ToVersion => TargetVersion;

		public void Upgrade(IEditableSidecar sidecar)
		{
			foreach (var item in sidecar.EditableFileSource.EditableInputItems)
			{
				// C# % keeps the sign of the dividend, so any value of -4 or more maps into 0 to
				// 3: -1 gives 3, 2 stays 2, and 5 gives 1.
				item.Rotation = (item.Rotation + 4) % 4;
			}
		}
	}
}
