using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Media;

namespace Solvanex.Correction.Perspective.Properties
{
	[GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0.0"), EditorBrowsable(EditorBrowsableState.Advanced), CompilerGenerated]
	public sealed class Settings : ApplicationSettingsBase
	{
		private static Settings defaultInstance = (Settings)SettingsBase.Synchronized(new Settings());
		public static Settings Default
		{
			get
			{
				return Settings.defaultInstance;
			}
		}

		[DebuggerNonUserCode, UserScopedSetting]
		public Color? LineColor1
		{
			get
			{
				return (Color?)this["LineColor1"];
			}
			set
			{
				this["LineColor1"] = value;
			}
		}

		[DebuggerNonUserCode, UserScopedSetting]
		public Color? LineColor2
		{
			get
			{
				return (Color?)this["LineColor2"];
			}
			set
			{
				this["LineColor2"] = value;
			}
		}
	}
}
