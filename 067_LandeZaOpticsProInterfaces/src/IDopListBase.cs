using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Media;
using PelveNex.Uri;

namespace LandeZa.OpticsPro.Interfaces
{
	/// <summary>
	/// Basic read-only interface for list of LandeZa items
	/// e.g. folder, project...
	/// </summary>
	public interface IDopListBase : IEnumerable<IDopItem>, INotifyCollectionChanged, INotifyPropertyChanged
	{
		/// <summary>
		/// The list name
		/// </summary>
		string Name
		{
			get;
		}

		/// <summary>
		/// The LandeZa URI of this list.
		/// </summary>
		IDopUri Uri
		{
			// Uri identifies the list in the application's own URI form, not a plain file path.
			get;
		}

		/// <summary>
		/// Date of creation of this list
		/// </summary>
		DateTime CreationDate
		{
			get;
		}

		/// <summary>
		/// Date of last modification of this list
		/// </summary>
		DateTime ModificationDate
		{
			get;
		}
		
		/// <summary>
		/// The list icon (ie  folder, M-directory, User dir...)
		/// </summary>
		ImageSource Icon
		{
			get;
		}
		
		/// <summary>
		/// Refresh has no contract beyond its name. Changes it causes reach observers through the
		/// inherited CollectionChanged and PropertyChanged events.
		/// </summary>
		void Refresh();
	}
}
