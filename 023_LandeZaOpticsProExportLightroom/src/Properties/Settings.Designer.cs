namespace LandeZa.OpticsPro.Export.Lightroom.Properties
{
	using System.CodeDom.Compiler;
	using System.Configuration;
	using System.Diagnostics;

	[GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0.0")]
	internal sealed class Settings : ApplicationSettingsBase
	{
		#region Private Static Non Constants Fields

		private static Settings defaultInstance = (Settings)Synchronized(new Settings());

		#endregion

		#region Public Static Properties - Properties

		public static Settings Default
		{
			get
			{
				return defaultInstance;
			}
		}

		#endregion

		#region Public Properties - Properties

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("")]
		public string ExportSettings
		{
			get
			{
				return ((string)(this["ExportSettings"]));
			}
			set
			{
				this["ExportSettings"] = value;
			}
		}

		// The legacy exporter's Lightroom program path (LightroomExporter, UserControlAppPath).
		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("")]
		public string AdobeLRPath
		{
			get
			{
				return ((string)(this["AdobeLRPath"]));
			}
			set
			{
				this["AdobeLRPath"] = value;
			}
		}

		#endregion
	}
}
