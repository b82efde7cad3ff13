/*
 * Keeps an observable list of menu items in step with the palettes the controller reports. The
 * controller's add, remove and workspace-reload events each update the list, so the menu never
 * asks for palettes itself. Only palettes whose CorrectionType the availability checker accepts
 * get an item. Cleanup detaches these handlers and cleans up every item, which releases each
 * item's own palette subscription.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.Interfaces.UI;

using PelveNex.Extensions;
using PelveNex.ViewModel;

namespace LandeZa.OpticsPro.UI.FineTune
{
	public class PaletteMenuViewModel : ViewModelBase
	{
		#region Life

		public PaletteMenuViewModel(IPaletteController paletteController, ICorrectionTypeAvailabilityChecker correctionTypeAvailabilityChecker,
									ICommand createPaletteUserCommand, ICommand toggleAllPalettesCommand)
		{
			if (paletteController == null)
			{
				throw new ArgumentNullException("paletteController");
			}
			if (correctionTypeAvailabilityChecker == null)
			{
				throw new ArgumentNullException("correctionTypeAvailabilityChecker");
			}
			if (createPaletteUserCommand == null)
			{
				throw new ArgumentNullException("createPaletteUserCommand");
			}
			if (toggleAllPalettesCommand == null)
			{
				throw new ArgumentNullException("toggleAllPalettesCommand");
			}

			this.paletteController = paletteController;
			this.correctionTypeAvailabilityChecker = correctionTypeAvailabilityChecker;

			// The collection is created before RegisterEvents, so an event raised right away never
			// finds Palettes null.
			Palettes = new ObservableCollection<PaletteMenuItemViewModel>();

			CreatePaletteUserCommand = createPaletteUserCommand;
			ToggleAllPalettesCommand = toggleAllPalettesCommand;

			RegisterEvents();
		}

		#endregion



		#region Properties

		public ObservableCollection<PaletteMenuItemViewModel> Palettes { get; private set; }

		public ICommand CreatePaletteUserCommand { get; private set; }

		public ICommand ToggleAllPalettesCommand { get; private set; }

		#endregion



		#region Methods

		public override void Cleanup()
		{
			UnregisterEvents();

			// Each item holds a subscription on its palette, so every item must be cleaned up as
			// well as this view model.
			Palettes.ForEach(x => x.Cleanup());

			base.Cleanup();
		}

		#endregion



		#region Event Handlers

		private void OnPaletteAdded(IPalette palette)
		{
			// A palette whose correction type is not available gets no menu item and stays
			// invisible to the menu.
			if (!this.correctionTypeAvailabilityChecker.IsAvailable(palette.CorrectionType))
			{
				return;
			}

			Palettes.Add(new PaletteMenuItemViewModel(palette));
		}

		private void OnPaletteRemoved(IPalette palette)
		{
			// The item is matched by palette reference. SingleOrDefault throws if two items wrap
			// the same palette, and gives null when the palette was filtered out on add.
			PaletteMenuItemViewModel paletteMenuItem = Palettes.SingleOrDefault(x => x.Palette == palette);
			if (paletteMenuItem != null)
			{
				// The item's palette subscription is released before the item leaves the list.
				paletteMenuItem.Cleanup();
				Palettes.Remove(paletteMenuItem);
			}
		}

		#endregion

		private void OnWorkspaceReloaded(IEnumerable<IPalette> palettes)
		{
			// The list is rebuilt from scratch, with the same filter as a single add. For example,
			// a reload with three palettes, one of them unavailable, leaves two items.
			Palettes.Clear();

			palettes.ForEach(OnPaletteAdded);
		}

		#region Event Management

		private void RegisterEvents()
		{
			this.paletteController.PaletteAdded += OnPaletteAdded;
			this.paletteController.PaletteRemoved += OnPaletteRemoved;
			this.paletteController.WorkspaceReloaded += OnWorkspaceReloaded;
		}

		private void UnregisterEvents()
		{
			this.paletteController.PaletteAdded -= OnPaletteAdded;
			this.paletteController.PaletteRemoved -= OnPaletteRemoved;
			this.paletteController.WorkspaceReloaded -= OnWorkspaceReloaded;
		}

		#endregion



		#region Fields

		private readonly IPaletteController paletteController;
		private readonly ICorrectionTypeAvailabilityChecker correctionTypeAvailabilityChecker;

		#endregion
	}
}
