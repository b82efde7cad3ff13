namespace LandeZa.OpticsPro.Interfaces
{
	using PelveNex.Uri;
	using System;
	using System.Collections.Generic;
	using System.Collections.Specialized;
	using System.ComponentModel;

	/// <summary>
	/// Observable, equatable list of items with a name, dates, URI, item count and description. It
	/// can refresh its items, be renamed, and test whether it contains an item.
	/// </summary>
	public interface IDopList : INotifyCollectionChanged, INotifyPropertyChanged, IEquatable<IDopList>
	{
		#region Properties

		DateTime CreationDate { get; }

		IEnumerable<IDopItem> Items { get; }

		DateTime ModificationDate { get; }

		string Name { get; }

		IDopUri DopListUri { get; }

		int ItemsCount { get; }

		IDopListDescription Description { get; }

		#endregion Properties
		#region Methods
		void RefreshItems();

		/// <summary>
		/// Name has no setter here, so renaming goes through this call.
		/// </summary>
		void Rename(string newName);

		bool Contains(IDopItem item);

		#endregion
	}
}
