/*
 * A GPU preview frame for the Import tab. Its display areas show or hide their info overlay
 * according to the persisted FinetuneInfoOn setting. The constructor subscribes to that setting,
 * so a change from anywhere raises IsInfoVisible and pushes the new flag to the current areas.
 * Areas made later by TranslateModeDescriptor take the flag too. ExternalInit must be called after
 * construction to set the empty-viewer message, collapse the dock sites, hook container
 * rearrangement and apply the info flag.
 */
using System;
using System.Windows;

using LandeZa.OpticsPro.Controls;
using LandeZa.OpticsPro.Controls.DisplayGPU;
using LandeZa.OpticsPro.Interfaces;

using PelveNex.Caching;
using PelveNex.DataBinding.Extensions;
using PelveNex.UI.UI.Viewing;
using PelveNex.UI.UI.Viewing.Display;
using PelveNex.UI.UI.Viewing.Modes;
using System.ComponentModel;

using LandeZa.OpticsPro.Properties;

namespace LandeZa.OpticsPro.UI.ImportTab
{
	internal class ImportTabFrame : GpuFrameBase, INotifyPropertyChanged
	{
		#region Life

		public ImportTabFrame(ViewerContext viewerContext)
			: base(ApplicationNavigationTab.Import, viewerContext)
		{
			// The subscription fires whenever FinetuneInfoOn changes, including writes made
			// through IsInfoVisible. That is why the setter does not raise PropertyChanged itself.
			LandeZa.OpticsPro.Properties.Settings.Default.Subscribe(OnFinetuneInfoOnChanged, a => a.FinetuneInfoOn);
		}

		#endregion

		#region Properties

		public bool IsInfoVisible
		{
			get { return Properties.Settings.Default.FinetuneInfoOn; }
			set
			{
				// Writing an equal value is skipped so that no needless setting-change
				// notification follows.
				if (Properties.Settings.Default.FinetuneInfoOn == value)
				{
					return;
				}

				Properties.Settings.Default.FinetuneInfoOn = value;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Every Dock value is looked up, and each dock site that exists is collapsed, so this tab
		/// shows no docked side panels.
		/// </summary>
		public override void AdjustDockViewerVisibility()
		{
			foreach (System.Windows.Controls.Dock dock in Enum.GetValues(typeof(System.Windows.Controls.Dock)))
			{
				DockSiteViewer dockViewer = FindDockSite(dock);
				if (dockViewer != null)
				{
					dockViewer.Visibility = Visibility.Collapsed;
				}
			}
		}


		public void ExternalInit()
		{
			base.ExternalInit("Import Tab");

			if (this.ViewerContainer != null && this.ViewerContainer.Control != null)
			{
				this.ViewerContainer.Control.SetVoidMessage(Properties.Resources.Preview_VoidMessage);
			}

			// The direct cast throws if the main window is not a MainWindow. A null window returns
			// early, so the rearrange hook, dock collapsing and info update are then all skipped.
			MainWindow w = (MainWindow)Application.Current.MainWindow;

			if (w == null)
			{
				return;
			}

			if (this.ViewerContainer != null)
			{
				// The void message is set again after each rearrangement, because the viewer's
				// contents may have been replaced.
				this.ContainerRearranged += OnContainerRearranged;
			}

			AdjustDockViewerVisibility();

			UpdateFinetuneInfoOn();
		}

		#endregion



		#region GpuFrameBase Overrides

		protected override DisplayArea CreateArea(ModeDescriptorElement modeDescriptorElement, ViewerContext viewerContext, bool multiAreaMode)
		{
			DisplayArea result = new DisplayArea(modeDescriptorElement, ZoomManager, viewerContext, multiAreaMode);

			// Each new area is tagged with a string built from its mode and from whether an
			// intermediate preview exists.
			string modeString = ConvertModeToFullCorrectedInfoString(modeDescriptorElement, ViewerContext.HasIntermediatePreview);

			result.SetFullCorrectedInfoTag(modeString);

			return result;
		}

		protected override void SpecificItemChanged(IDopInputItem item)
		{
		}

		protected override void SpecificVisibleChanged(bool visible)
		{
		}

		protected override System.Collections.Generic.List<DisplayArea> TranslateModeDescriptor(ModeDescriptor modeDescriptor)
		{
			System.Collections.Generic.List<DisplayArea> result = base.TranslateModeDescriptor(modeDescriptor);

			if (result == null)
			{
				return null;
			}

			// Areas from a new layout get the current flag here, because UpdateFinetuneInfoOn only
			// reaches areas that already exist.
			foreach (DisplayArea area in result)
			{
				area.IsInfoOn = IsInfoVisible;
			}

			return result;
		}

		#endregion


		#region Event Handlers

		/// <summary>
		/// The IsInfoVisible notification goes out before the areas are updated, so bound UI and
		/// the viewer both follow the setting.
		/// </summary>
		private void OnFinetuneInfoOnChanged(object sender, PropertyChangedEventArgs e)
		{
			if (PropertyChanged != null)
			{
				// notify UI
				PropertyChanged(this, new PropertyChangedEventArgs("IsInfoVisible"));
			}

			UpdateFinetuneInfoOn();
		}

		#endregion



		#region Interface INotifyPropertyChanged

		public event PropertyChangedEventHandler PropertyChanged;

		#endregion



		#region Private Methods

		private void UpdateFinetuneInfoOn()
		{
			if (this.ViewerContainer != null && this.ViewerContainer.Control != null)
			{
				foreach (DisplayArea area in this.ViewerContainer.Control.DisplayAreasList)
				{
					area.IsInfoOn = IsInfoVisible;
				}

				// A refresh is needed for the changed overlay flags to show. It runs only when a
				// viewer control exists.
				RefreshViewer();
			}
		}

		private void OnContainerRearranged(object sender, RearrangeRoutedEventArgs e)
		{
			if (this.ViewerContainer != null && this.ViewerContainer.Control != null)
			{
				this.ViewerContainer.Control.SetVoidMessage(Properties.Resources.Preview_VoidMessage);
			}
		}

		#endregion
	}
}
