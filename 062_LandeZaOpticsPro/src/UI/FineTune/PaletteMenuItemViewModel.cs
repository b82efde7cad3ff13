/*
 * Presents one palette as a checkable menu entry, where checked means the palette's Visibility is
 * Visible. Setting IsChecked shows or collapses the palette. The palette's own VisibilityChanged
 * event triggers a new IsChecked notification, so the check mark also follows changes made
 * elsewhere.
 */
using System;
using System.Windows;

using LandeZa.OpticsPro.Interfaces.UI;

using PelveNex.ViewModel;

namespace LandeZa.OpticsPro.UI.FineTune
{
	public class PaletteMenuItemViewModel : ViewModelBase
	{
		#region Life

		public PaletteMenuItemViewModel(IPalette palette)
		{
			if (palette == null)
			{
				throw new ArgumentNullException("palette");
			}

			this.palette = palette;

			RegisterEvents();
		}

		#endregion



		#region Properties

		public bool IsChecked
		{
			get { return palette.Visibility == Visibility.Visible; }
			set
			{
				Visibility visibility = value ? Visibility.Visible : Visibility.Collapsed;
				// If the palette is already in the requested state, this returns with no palette
				// call and no change notification.
				if (palette.Visibility == visibility)
				{
					return;
				}

				if (visibility == Visibility.Visible)
				{
					// Before the palette is forced visible it is expanded, so a shown palette
					// never appears folded.
					palette.IsExpanded = true;

					palette.ForceVisible(true);
				}
				else
				{
					palette.ForceCollapse(true);
				}

				RaisePropertyChanged(() => IsChecked);
			}
		}

		public IPalette Palette
		{
			get { return palette; }
		}

		#endregion



		#region Methods

		/// <summary>
		/// Detaching from VisibilityChanged stops the palette from keeping this item alive and
		/// calling it after it has been discarded.
		/// </summary>
		public override void Cleanup()
		{
			UnregisterEvents();

			base.Cleanup();
		}

		#endregion



		#region Event Management

		private void RegisterEvents()
		{
			this.palette.VisibilityChanged += OnPaletteVisibilityChanged;
		}

		private void UnregisterEvents()
		{
			this.palette.VisibilityChanged -= OnPaletteVisibilityChanged;
		}

		#endregion



		#region Event Handlers

		private void OnPaletteVisibilityChanged()
		{
			RaisePropertyChanged(() => IsChecked);
		}

		#endregion



		#region Fields

		private readonly IPalette palette;

		#endregion
	}
}
