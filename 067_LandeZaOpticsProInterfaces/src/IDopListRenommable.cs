using System.ComponentModel.Composition;

namespace LandeZa.OpticsPro.Interfaces
{
	/// <summary>
	/// Accept new name for this file list
	/// e.g. folder, project...
	/// </summary>
	public interface IDopListRenommable : IDopListBase
	{
		/// <summary>
		/// Rename current list
		/// </summary>
		/// <param name="newName">New name</param>
		void Rename(string newName);
	}
}
