/*
 * Upgrades this assembly's saved application settings when the product version changes, ignoring
 * both version arguments; the Shared policy makes MEF hand out a single instance.
 */
using System;
using System.ComponentModel.Composition;
using PelveNex.Extensibility;
using LandeZa.OpticsPro.Interfaces;

namespace Solvanex.Export.Common.Upgraders
{
   [PartCreationPolicy(CreationPolicy.Shared)]
   public class SettingsUpgrader : ISettingsUpgrader, ISharedModule
   {
      #region IModule Members
      public void UpgradeSettings(Version previousVersion, Version currentVersion)
      {
         Properties.Settings.Default.Upgrade();
      }
      #endregion
   }
}
