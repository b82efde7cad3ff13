using System.ComponentModel.Composition;

namespace LandeZa.OpticsPro.Interfaces
{
	/// <summary>
	/// Monitor LandeZaItems in this list.
	/// e.g. folder, project...
	/// </summary>
	public interface IDopListMonitorable : IDopListBase
	{
		/// <summary>
		/// Start observing the data sources of the current ItemsSource.
		/// Necessary to update the thumbnails and status bar datas of the current items after masterfiles updates.
		/// </summary>
		void StartMonitoring();

		/// <summary>
		/// Stop observing the data sources of the previous ItemsSource.
		/// </summary>
		void StopMonitoring();
	}
}
