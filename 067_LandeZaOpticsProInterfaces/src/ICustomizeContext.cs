namespace LandeZa.OpticsPro.Interfaces
{
	using PelveNex.CorrectionEngine.Interfaces.Metadata;
	using System;

	/// <summary>
	/// Managed object used to render the preview of a customizeable item (either virtual or real). 
	/// </summary>
	public interface ICustomizeContext
	{
		#region Events

		/// <summary>
		/// Raised once EXIF data has loaded; Exif may be unset before that.
		/// </summary>
		event Action<ICustomizeContext> ExifLoaded;

		#endregion Events

		#region Properties

		/// <summary>
		/// Undo, redo and transaction control for this preview.
		/// </summary>
		ICorrectionSettingsController Controller { get; }

		ICustomizeContextSource Source { get; }

		IExif Exif { get; }

		bool HasPreviewError { get; }

		#endregion Properties

		#region Methods

		void RequestProcessing();

		void CancelProcessing();

		#endregion Methods
	}
}
