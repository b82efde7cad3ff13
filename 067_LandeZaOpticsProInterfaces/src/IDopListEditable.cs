using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace LandeZa.OpticsPro.Interfaces
{
	/// <summary>
	/// Accept list modifications.
	/// e.g. folder, project...
	/// </summary>
	public interface IDopListEditable : IDopList
	{
		/// <summary>
		/// Delete file sources from quicklist.
		/// </summary>
		/// <param name="items">Items to remove</param>
		void DeleteFileSources(IEnumerable<IDopItem> items);

		/// <summary>
		/// Delete virtual copies from quicklist.
		/// </summary>
		/// <param name="items">Items to remove</param>
		void DeleteVirtualCopies(IEnumerable<IDopItem> items);
	}
}
