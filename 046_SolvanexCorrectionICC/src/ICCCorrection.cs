/*
 * Declares the settings contract of the ICC correction and its one implementation. Each property
 * is bound to a settings key through AppKitKey. RenderingIntent is converted through
 * AppKitEnumConverter, using the AppKitEnum names on the enum members. ICCCorrection is exported
 * to the shared module as IICCCorrection with a shared creation policy, and its auto-properties
 * carry the same SynchronizationLockMethod marking as the interface accessors.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using PelveNex.CorrectionEngine.Settings;
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Converters;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using PostSharp.Patterns.Worksharing;

namespace Solvanex.Correction.ICC {
	#region IICCCorrection.cs

	public interface IICCCorrection : IBaseCorrection {
		[AppKitKey("OutputICCProfile")]
		string OutputICCProfile { 
			[SynchronizationLockMethod]
			get; 
			[SynchronizationLockMethod]
			set;
		}
		[AppKitKey("RenderingIntent"), TypeConverter(typeof(AppKitEnumConverter))]
		RenderingIntent RenderingIntent {
			[SynchronizationLockMethod]
			get;
			[SynchronizationLockMethod]
			set;
		}
		[AppKitKey("InvertedChannelValue")]
		bool InvertedChannelValue { 
			[SynchronizationLockMethod]
			get; 
			[SynchronizationLockMethod]
			set;
		}
	}
	#endregion IICCCorrection.cs

	/// <summary>
	/// Numeric values 0 to 3 match the view-model RenderingIntent enum. The AppKitEnum names, not
	/// the member names, are the converted forms, so the two colorimetric members map to Relative
	/// and Absolute.
	/// </summary>
	public enum RenderingIntent {
		[AppKitEnum("Perceptual")]
		Perceptual = 0,
		[AppKitEnum("Saturation")]
		Saturation = 1,
		[AppKitEnum("Relative")]
		RelativeColorimetric = 2,
		[AppKitEnum("Absolute")]
		AbsoluteColorimetric = 3
	}

	#region ICCCorrection.cs

	[ExportInModule(typeof(IICCCorrection), typeof(ISharedModule))]
	[SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Target = "Dop.Correction.ICC.ICCCorrection")]
	[PartCreationPolicy(CreationPolicy.Shared)]
	internal class ICCCorrection : IICCCorrection, ICorrectionDescriptor<IICCCorrection> {
		#region IICCCorrection Membres

		[SynchronizationLockMethod]
		public string OutputICCProfile { get; set; }
		[SynchronizationLockMethod]
		public RenderingIntent RenderingIntent { get; set; }
		[SynchronizationLockMethod]
		public bool InvertedChannelValue { get; set; }

		#endregion IICCCorrection Membres
	}
	#endregion ICCCorrection.cs
}
