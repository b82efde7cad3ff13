using System.ComponentModel.Composition;
using System.Windows;

namespace LandeZa.OpticsPro.Interfaces
{
	/// <summary>
	/// Accept drop of IDopItems of any type.
	/// e.g. folder, project...
	/// </summary>
	public interface IDopListDroppable : IDopList
	{
		/// <summary>
		/// Converts any IDataObject into IDropData
		/// </summary>
		IDropData ConvertDropData(IDataObject dataObject);

		/// <summary>
		/// Check if droping data is allowed
		/// </summary>
		/// <param name="dropData">Data that may be dropped</param>
		/// <returns>True if drop is allowed in this IDopList</returns>
		bool CanDrop(IDropData dropData);

		/// <summary>
		/// Drop data into this IDopList
		/// </summary>
		/// <param name="dropData">Data that is dropped</param>
		void Drop(IDropData dropData);
	}
}
