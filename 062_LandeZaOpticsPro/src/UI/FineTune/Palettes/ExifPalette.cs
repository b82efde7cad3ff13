/*
 * Hosts a single correction plugin's view in a palette that can be dragged but accepts no drops,
 * and reports the Exif palette type with the default correction type. The constructor passes a
 * fixed identifier to AddRollup, which looks up the plugin, wraps its view in a rollup and adds it
 * to the base palette's rollup panel.
 */
using LandeZa.OpticsPro.Controls.DisplayGPU;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.UI.FineTune.Palettes.Rollups;
using PelveNex.Correction;
using PelveNex.UI;
using System;
using System.Windows.Controls;

namespace LandeZa.OpticsPro.UI.FineTune.Palettes
{
	internal class ExifPalette : Palette
	{
		public override bool CanDrag
		{
			get
			{
				return true;
			}
		}

		public override bool CanDrop
		{
			get
			{
				return false;
			}
		}

		public override PaletteType PaletteType
		{
			get
			{
				return PaletteType.Exif;
			}
		}

		public override CorrectionType CorrectionType
		{
			get
			{
				return default(CorrectionType);
			}
		}

		public ExifPalette(GpuFrameBase frame, string title) : base(frame, title)
		{
			Guid guid = new Guid("{24BF2C68-A9E0-4B41-BA03-A07EDAA15DF4}");
			this.AddRollup(guid);
		}

		private void AddRollup(Guid id)
		{
			ICorrectionPlugin correctionPluginFromIdentifier = Palette.GetCorrectionPluginFromIdentifier(id);
			if (correctionPluginFromIdentifier == null)
			{
				// Because the constructor calls this method, a missing plugin makes constructing
				// the palette itself fail.
				throw new Exception("Correction Plugin not found: " + id);
			}
			UserControl view = correctionPluginFromIdentifier.GetView();
			// A plugin with no view leaves the palette empty without any error.
			if (view != null)
			{
				// The rollup's key combines the identifier with the plugin's runtime type name, at
				// basic user level.
				RollupUniqueId uniqueID = RollupUniqueId.GetUniqueID(new CorrectionID(id, correctionPluginFromIdentifier.GetType().FullName), default(CorrectionType), UserLevel.BasicUser, 0);
				RollupContent data = new RollupContent(uniqueID, correctionPluginFromIdentifier.DisplayName, view, null, 0, false);
				Rollup rollup = new Rollup(data);
				rollup.ShowExpander = false;
				rollup.InnerInitialization();
				base.Rollups.Children.Add(rollup);
			}
		}
	}
}
