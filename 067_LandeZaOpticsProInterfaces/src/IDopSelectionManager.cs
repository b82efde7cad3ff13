namespace LandeZa.OpticsPro.Interfaces
{
	using LandeZa.OpticsPro.Interfaces;
	using PelveNex.Extensibility;
	using PelveNex.Extensibility.Attributes;
	using System;
	using System.Collections.Generic;


	/// <summary>
	/// Exported service tracking the current list, a primary selected item and the set of selected
	/// items, with an event for each. Add and remove calls take one item or many and return a bool.
	/// BeginTransaction returns an IDisposable, so a transaction can be scoped with a using block.
	/// </summary>
	[ExportModuleType]
	public interface IDopSelectionManager : IService
	{
		#region Events

		event CurrentListChangedHandler CurrentListChanged;

		event PrimarySelectedItemChangedHandler PrimarySelectedItemChanged;

		event SelectedItemsChangedHandler SelectedItemsChanged;

		#endregion Events


		#region Properties

		IDopList CurrentList { get; set; }

		IDopItem PrimarySelectedItem { get; set; }

		IEnumerable<IDopItem> SelectedItems { get; }

		bool IsInTransaction { get; }

		#endregion Properties


		#region Public Methods

		bool AddItemToSelection(IDopItem dopItem);

		bool AddItemsToSelection(IEnumerable<IDopItem> dopItems);

		void ClearSelectedItems();

		bool RemoveItemFromSelection(IDopItem dopItem);

		bool RemoveItemsFromSelection(IEnumerable<IDopItem> dopItems);

		IDisposable BeginTransaction();

		#endregion Public Methods
	}
}
