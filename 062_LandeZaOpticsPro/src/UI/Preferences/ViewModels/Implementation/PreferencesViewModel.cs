using PelveNex.ViewModel;
using LandeZa.OpticsPro.UI.Preferences.ViewModels.Interfaces;

namespace LandeZa.OpticsPro.UI.Preferences.ViewModels.Implementation
{
	/// <summary>Provides base class for preferences page view models.</summary>
	public abstract class PreferencesViewModel : ViewModelBase, IPreferencesViewModel
	{
		/// <summary>Provides implementation to save all preferences.</summary>
		public abstract void Save();

		/// <summary>Cleanups the specified cleanupable.</summary>
		/// <param name="cleanupable">The cleanupable.</param>
		protected static void Cleanup(ViewModelBase cleanupable)
		{
			// Null is skipped, so callers can pass the result of an "as" cast that did not match.
			if (cleanupable != null)
				cleanupable.Cleanup();
		}
	}
}
