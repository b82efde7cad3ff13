using System;
using System.ComponentModel.Composition;

using LandeZa.OpticsPro.Interfaces;

using Solvanex.Correction.Common.Plugin;
using Solvanex.Correction.Lighting.Properties;
using Solvanex.Correction.Lighting.View;
using Solvanex.Correction.Lighting.ViewModel;

namespace Solvanex.Correction.Lighting.Plugin
{
	/// <summary>
	/// Lighting correction plugin.
	/// </summary>
	// ReSharper disable RedundantExtendsListEntry
	[PartCreationPolicy(CreationPolicy.Shared)]
	internal class LensSoftnessCorrectionPlugin : CorrectionPluginBase<LightingPalette, LightingPaletteViewModel>
	// ReSharper restore RedundantExtendsListEntry
	{
		/// <summary>
		/// Identifier of the plugin.
		/// </summary>
		private readonly Guid identifier = new Guid("{563E7D39-BB52-4AC4-9810-BFD283ACE547}");

		/// <summary>
		/// Gets the plugin type.
		/// </summary>
		/// <value>The plugin type.</value>
		public override CorrectionType CorrectionType
		{
			get
			{
				// Fixed category, independent of instance state.
				return CorrectionType.Lighting;
			}
		}

		/// <summary>
		/// Gets the display name.
		/// </summary>
		/// <value>The display name.</value>
		public override string DisplayName
		{
			get
			{
				// Read from resources on each access, so it follows the current UI culture.
				return Resources.ModuleDescription;
			}
		}

		/// <summary>
		/// Gets the UI identifier.
		/// </summary>
		/// <value>The UI identifier.</value>
		public override Guid UIIdentifier
		{
			get
			{
				// The same GUID is returned on every call because the field is readonly and set
				// once per instance; with a shared creation policy one instance serves all
				// imports, so the value stays stable for the session.
				return this.identifier;
			}
		}
	}
}
