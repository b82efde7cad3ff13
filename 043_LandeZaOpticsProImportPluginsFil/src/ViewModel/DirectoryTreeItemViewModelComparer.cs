namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.ViewModel
{
	using System.Collections;
	using LandeZa.OpticsPro.ImportPlugins.FileSystem.DataModel;
	using PelveNex.Logger.Extension;
	using PelveNex.Interop;

	/// <summary>
	/// The directory comparer to use for sorting.
	/// </summary>
	internal class DirectoryTreeItemViewModelComparer : IComparer
	{
		#region Public methods

		/// <summary>
		/// Determines if one item fits before, after or in the same place than an another for sorting.
		/// </summary>
		/// <param name="thisObj">The first object to compare.</param>
		/// <param name="thatObj">The second object to compare.</param>
		/// <returns>A negativeNumber if first object fits first, a positive number if second item fits first, 0 if fits the same place.</returns>
		public int Compare(object thisObj, object thatObj)
		{
			// Any pair involving a non-DirectoryTreeItemViewModel compares as equal and is logged,
			// so such items keep no defined relative order.
			if (thisObj is DirectoryTreeItemViewModel == false ||
				thatObj is DirectoryTreeItemViewModel == false)
			{
				PelveNex.Logger.Extension.Log.Helper.FSImportPlugin().Error("DirectoryTreeItemViewModelComparer: One of the two object is not a DirectoryTreeItemViewModel");
				return 0;
			}

			if (ReferenceEquals(thisObj, thatObj))
			{
				return 0;
			}

			DirectoryTreeItemViewModel dvmThis = thisObj as DirectoryTreeItemViewModel;
			DirectoryTreeItemViewModel dvmThat = thatObj as DirectoryTreeItemViewModel;

			// so first it's never null.. 
			DirectoryModel thisModel = dvmThis.GetModel();
			DirectoryModel thatModel = dvmThat.GetModel();

			if (thisModel != null &&
				thatModel != null)
			{
				// Entries are only ordered against siblings sharing the same grandparent; a
				// mismatch is logged and treated as equal.
				if (!ReferenceEquals(dvmThis.Parent.Parent, dvmThat.Parent.Parent))
				{
					PelveNex.Logger.Extension.Log.Helper.FSImportPlugin().Error("DirectoryTreeItemViewModelComparer: The two object don't have the same root");
					return 0;
				}

				// share a same parent
				// is desktop level ?
				if (dvmThis.Parent.Parent == null)
				{
					// Top level keeps the model's fixed index order. Example: indexes 2 and 5 give
					// -3, so the first stays ahead.
					return thisModel.ChildrenIndexNumber - thatModel.ChildrenIndexNumber;
				}

				if (thisModel.EntryType == thatModel.EntryType)
				{
					// StrCmpLogicalW compares digit runs as numbers, so "IMG2" sorts before
					// "IMG10".
					return Shlwapi.StrCmpLogicalW(thisModel.SortableName, thatModel.SortableName);
				}

				// 2nd level element
				if (thisModel.EntryType == DirectoryModel.DirectoryType.Drive)
				{
					// A drive sorts after any entry of another kind.
					return 1;
				}

				if (thatModel.EntryType == DirectoryModel.DirectoryType.Drive)
				{
					return -1;
				}

				// Neither side is a drive here, so a folder sorts after the remaining kinds.
				if (thisModel.EntryType == DirectoryModel.DirectoryType.Folder)
				{
					return 1;
				}

				if (thatModel.EntryType == DirectoryModel.DirectoryType.Folder)
				{
					return -1;
				}

				return Shlwapi.StrCmpLogicalW(thisModel.SortableName, thatModel.SortableName);
			}

			PelveNex.Logger.Extension.Log.Helper.FSImportPlugin().Error($"DirectoryTreeItemViewModelComparer: One of the two object is null: {thisModel?.Label ?? thatModel?.Label}");
			// An item with a model sorts after one without.
			if(thisModel != null)
			{
				return 1;
			}
			if(thatModel != null)
			{
				return -1;
			}

			return 0;
		}
		#endregion
	}
}
