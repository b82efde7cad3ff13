/*
 * Wraps a FineTuneFrame behind the IPaletteController interface and is shared as a single
 * instance. Initialize must run first: it stores the frame and subscribes to its three palette
 * events. Each add or remove call is passed on to the frame, and each frame event is raised again
 * as the controller's own event. Subscribers such as the palette menu therefore only ever see the
 * controller.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;

using LandeZa.OpticsPro.Interfaces.UI;
using LandeZa.OpticsPro.UI.FineTune.Palettes;

namespace LandeZa.OpticsPro.UI.FineTune
{
	[PartCreationPolicy(CreationPolicy.Shared)]
	internal class PaletteController : IPaletteController
	{
		#region Interface IPaletteController

		public event Action<IEnumerable<IPalette>> WorkspaceReloaded;

		public event Action<IPalette> PaletteAdded;

		public event Action<IPalette> PaletteRemoved;

		public IEnumerable<IPalette> Palettes
		{
			get { return fineTuneFrame.Palettes; }
		}

		public void AddPalette(IPalette palette)
		{
			// The "as" cast gives null when the caller's palette is not a concrete Palette, so the
			// frame receives null rather than an exception being thrown here.
			fineTuneFrame.AddPalette(palette as Palette);
		}

		public void CreateUserPalette()
		{
			fineTuneFrame.CreateUserPalette();
		}

		public void RemoveCustomPalette(IPalette palette)
		{
			fineTuneFrame.RemoveCustomPalette(palette as Palette);
		}

		public void RemovePalette(IPalette palette)
		{
			fineTuneFrame.RemovePalette(palette as Palette);
		}

		#endregion

		/// <summary>
		/// This must be called before any other member is used. Until then fineTuneFrame is null
		/// and every pass-through call fails.
		/// </summary>
		public void Initialize(FineTuneFrame frame)
		{
			if (frame == null)
			{
				throw new ArgumentNullException("frame");
			}

			fineTuneFrame = frame;

			RegisterEvents();
		}

		#region Event Management

		private void RegisterEvents()
		{
			fineTuneFrame.PaletteAdded += OnFineTuneFramePaletteAdded;
			fineTuneFrame.PaletteRemoved += OnFineTuneFramePaletteRemoved;
			fineTuneFrame.WorkspaceReloaded += OnFineTuneFrameWorkspaceReloaded;
		}

		#endregion



		#region Event Handlers

		private void OnFineTuneFrameWorkspaceReloaded(IEnumerable<IPalette> palettes)
		{
			// The handler is copied to a local first so that an unsubscribe between the null check
			// and the call cannot leave a null delegate to invoke.
			var exRef = WorkspaceReloaded;
			if (exRef != null) exRef(palettes);
		}

		private void OnFineTuneFramePaletteAdded(IPalette palette)
		{
			var exRef = PaletteAdded;
			if (exRef != null) exRef(palette);
		}

		private void OnFineTuneFramePaletteRemoved(IPalette palette)
		{
			var exRef = PaletteRemoved;
			if (exRef != null) exRef(palette);
		}

		#endregion



		#region Fields

		private FineTuneFrame fineTuneFrame;

		#endregion
	}
}
