using System.ComponentModel;

using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.LocalizationHelpers;

namespace Solvanex.Correction.Lighting
{
	/// <summary>
	/// Lighting correction 'AutoModes'.
	/// </summary>
	[TypeConverter(typeof(LocalizedEnumConverter))]
	[Localizable(true)]
	public enum LightingAutoMode
	{
		/// <summary>
		/// Value = slight.
		/// </summary>
		[AppKitEnumAttribute("Slight")]
		[LocalizableEnum("Auto - Slight")]
		Slight = 0,

		/// <summary>
		/// Value = medium.
		/// </summary>
		[LocalizableEnum("Auto - Medium")]
		[AppKitEnumAttribute("Medium")]
		Medium = 1,

		/// <summary>
		/// Value = strong.
		/// </summary>
		[LocalizableEnum("Auto - Strong")]
		[AppKitEnumAttribute("Strong")]
		Strong = 2
	}
}
