/*
 * Gives access to an edited preset and signals requests to clean up its settings.
 */
using System;
using LandeZa.OpticsPro.Interfaces;

namespace LandeZa.OpticsPro.CorrectionEngine.Settings
{
  public interface IPresetEdition
  {
    IPreset AssociatedPreset { get; }

    event Action PresetSettingsCleanupRequested;
  }
}
