/*
 * Exposes the dust preferences to a view. It forwards reads and writes to the controller and turns
 * the controller's events into property-change notifications. Cleanup must run to detach those
 * handlers and to save the preferences.
 */
using Solvanex.Correction.Dust;
using Solvanex.Correction.Dust.Interfaces;
using PelveNex.ViewModel;
using System;

namespace Solvanex.Correction.Dust.ViewModel
{
	public class DustPreferencesViewModel : ViewModelBase
	{
		private readonly IDustPreferencesController dustPreferencesController;

		public DustPreferencesViewModel(IDustPreferencesController dustPreferencesController)
		{
			if (dustPreferencesController == null)
				throw new ArgumentNullException("dustPreferencesController");

			this.dustPreferencesController = dustPreferencesController;

			RegisterEvents();
		}

		public bool ShowPaths
		{
			// Reports true while the paths are shown for the moment only. Setting false during
			// that time changes only the stored preference, so this getter still returns true
			// until Ctrl is released.
			get { return dustPreferencesController.ShowPaths || dustPreferencesController.TemporarilyShowPaths; }
			set { dustPreferencesController.ShowPaths = value; }
		}

		public int PathDiameter
		{
			get { return dustPreferencesController.PathDiameter; }
			set { dustPreferencesController.PathDiameter = value; }
		}

		/// <summary>
		/// The two limits come from the controller, so a view bound to them uses the same range as
		/// the clamp.
		/// </summary>
		public int MinimumPathDiameter
		{
			get { return dustPreferencesController.MinimumPathDiameter; }
		}

		public int MaximumPathDiameter
		{
			get { return dustPreferencesController.MaximumPathDiameter; }
		}

		public override void Cleanup()
		{
			// Detaches first so that no notifications arrive during saving. It saves before the
			// base cleanup.
			UnregisterEvents();
			dustPreferencesController.SavePreferences();
			base.Cleanup();
		}

		private void RegisterEvents()
		{
			dustPreferencesController.ShowPathsChanged += OnShowPathsChanged;
			// Both show events map to the one ShowPaths property, because its getter combines the
			// two values.
			dustPreferencesController.TemporarilyShowPathsChanged += OnShowPathsChanged;
			dustPreferencesController.PathDiameterChanged += OnPathDiameterChanged;
		}

		private void UnregisterEvents()
		{
			dustPreferencesController.ShowPathsChanged -= OnShowPathsChanged;
			dustPreferencesController.TemporarilyShowPathsChanged -= OnShowPathsChanged;
			dustPreferencesController.PathDiameterChanged -= OnPathDiameterChanged;
		}

		private void OnShowPathsChanged()
		{
			RaisePropertyChanged(() => ShowPaths);
		}

		private void OnPathDiameterChanged()
		{
			RaisePropertyChanged(() => PathDiameter);
		}
	}
}
