namespace LandeZa.OpticsPro.Interfaces
{
	using LandeZa.OpticsPro.Interfaces.Metadata;
	using PelveNex.CorrectionEngine.Interfaces.Metadata;
	using PelveNex.Uri;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;

	/// <summary>
	/// The underlying image origin shared by its items.
	/// </summary>
	public interface IDopSource : INotifyPropertyChanged
	{
		#region Events

		event SourceItemsChangedHandler SourceItemsChanged;

		/// <summary>
		/// Raised when IsAvailable changes.
		/// </summary>
		event Action AvailabilityChanged;

		#endregion Events

		#region Properties

		/// <summary>
		/// Gets whether the source is available on the system or not.
		/// </summary>
		/// <remarks>Example: removable devices are no more attached to the computer.
		/// The DopFileSource, containing a DopUri of type DopPath,
		/// will know if the media containing the DopPath is not mounted.
		/// Another example could be the case of the item deleted outside the DopList.</remarks>
		bool IsAvailable { get; }

		IEnumerable<IDopItem> Items { get; }

		/// <summary>
		/// Name on the DopSource.
		/// It doesn't change if the path moves to another folder.
		/// </summary>
		string Name { get; }

		string Extension { get; }

		Guid Guid { get; }

		bool IsModified { get; }

		bool HasItemsInProjects { get; }

		/// <summary>
		/// Null when processing is possible.
		/// </summary>
		CannotProcessReason? CannotProcessReason { get; set; }

		#endregion Properties

		#region Methods
		void AddItem(IDopItem item);

		/// <summary>
		/// Updates IsAvailable and may raise AvailabilityChanged.
		/// </summary>
		void CheckAvailability();

		/// <summary>
		/// Fills the source from EXIF; returns false on failure.
		/// </summary>
		bool LoadFromProfile(IExif source);
		#endregion
	}
}
