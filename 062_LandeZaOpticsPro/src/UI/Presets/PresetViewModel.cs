/*
 * Wraps one preset for display, exposing its display name as Name and always reporting that it is
 * not a container; a null preset is rejected at construction.
 */
using System;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.UI.Presets;
using PelveNex.ViewModel;

namespace LandeZa.OpticsPro.UI.Presets
{
	public class PresetViewModel : ViewModelBase, IPresetDisplayInfo
	{
		public PresetViewModel(IPreset preset)
		{
			if (null == preset)
			{
				throw new ArgumentNullException("preset");
			}

			Preset = preset;
		}

		public IPreset Preset { get; private set; }

		public string Name
		{
			get
			{
				return Preset.DisplayName;
			}
		}

		public bool IsContainer
		{
			get
			{
				return false;
			}
		}
	}
}
