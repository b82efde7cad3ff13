namespace LandeZa.OpticsPro.Interfaces
{
	using LandeZa.OpticsPro.Interfaces.Lists;
	using LandeZa.OpticsPro.Interfaces.Metadata;
	using PelveNex.Uri;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	

	/// <summary>
	/// Central item contract: an observable, thumbnailed entry with a Guid, dates, name, rating,
	/// rotation, correction settings and its IDopSource. It has events for deletion, source change
	/// and rotation. The Raise methods let outside code fire the item's own events, and
	/// ItemDeleting receives a CancelEventArgs, whose Cancel flag lets handlers veto.
	/// </summary>
	public interface IDopItem : LandeZa.OpticsPro.Interfaces.Thumbnail.IHasThumbnail, INotifyPropertyChanged
	{
		#region Events

		event ItemDeletedHandler ItemDeleted;

		event ItemDeletingHandler ItemDeleting;

		event SourceChangedHandler SourceChanged;

		event Action RotationChanged;

		#endregion Events

		#region Properties

		BatchStatus ProcessingStatus { get; set; }

		DateTime CreationDate { get; }

		DateTime ModificationDate { get; }

		string Name { get; set; }

		Rating Rating { get; set; }

		ImageRotation Rotation { get; set; }

		ICorrectionSettings Settings { get; }

		IDopSource Source { get; }

		Guid Guid { get; }

		bool CanProcess { get; }

		bool HasMetadata { get; }

		/// <summary>
		/// Errors is replaced as a whole sequence through its setter.
		/// </summary>
		IEnumerable<string> Errors { get; set; }

		bool MustSaveSidecar { get; }

		string NameWithoutExtension { get; }

		/// <summary>
		/// The native thread id of the alive thread doing development on this item.
		/// </summary>
		int ThreadChangingSource { get; set; }

		#endregion Properties

		#region Public Methods

		bool Save();

		/// <summary>
		/// Takes the list as an argument, so the result is specific to the IDopProjectList passed
		/// in.
		/// </summary>
		int GetInsertionOrder(IDopProjectList currentList);

		void RaiseItemDeleted();

		void RaiseItemDeleting(System.ComponentModel.CancelEventArgs args);

		void RaiseSourceChanged();

		#endregion Public Methods
	}
}
