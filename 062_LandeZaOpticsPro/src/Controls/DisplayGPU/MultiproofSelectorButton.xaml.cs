/*
 * Builds the drop-down that picks which proof image a GPU frame shows as its reference, and keeps
 * the button's enabled state, label and tooltip bound to the current selection and frame. The
 * constructor hooks two events. A change of primary selection rebinds the button and enables it.
 * Opening the drop-down runs OnBuildMultiproofMenu, which builds a fresh menu from the primary
 * input item, its output files and its sibling virtual copies. SetFrame must be called before the
 * bindings or the menu do anything, because both return early while no frame is set.
 */
using System;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Interop;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;
using PelveNex.DataBinding.Extensions;
using Solvanex.UI.Commands;
using PelveNex.Helpers;
using LandeZa.OpticsPro.Converters;
using PelveNex.Threading;
using LandeZa.OpticsPro.DataModels.Handlers;
using System.Linq;
using System.Linq.Expressions;
using System.IO;

namespace LandeZa.OpticsPro.Controls.DisplayGPU
{
	using Services = PelveNex.Extensibility.Services;
	/// <summary>
	/// Interaction logic for MultiproofSelectorButton.xaml
	/// </summary>
	public partial class MultiproofSelectorButton : UserControl
	{
		/// <summary>
		/// These converters are static, so every instance of the control shares them.
		/// </summary>
		private static readonly ItemToEnableConverter EnableConverter = new ItemToEnableConverter();
		private static readonly ProcessedFileToMultiProofLabelConverter LabelConverter = new ProcessedFileToMultiProofLabelConverter();
		private GpuFrameBase frame = null;
		/// <summary>
		/// Resolved once, when the field is initialized, so the instance's handlers all talk to the
		/// same selection manager.
		/// </summary>
		private readonly IDopSelectionManager selectionManager = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<IDopSelectionManager>();
		
		public MultiproofSelectorButton()
		{
			InitializeComponent();

			Style borderStyle = (Style)this.FindResource("MiniButtonStyle");
			dropDown.SetStyle(borderStyle);

			selectionManager.PrimarySelectedItemChanged += new PrimarySelectedItemChangedHandler(OnPrimarySelectedItemChanged);
			dropDown.OnBuildContextMenu += new UserDropDownButton.BuildContextMenuHandler(OnBuildMultiproofMenu);
		}

		/// <summary>
		/// Unbinding comes first so the old frame's bindings are cleared before new ones are made.
		/// Passing null leaves the button unbound, because BindButtonProperties returns early.
		/// </summary>
		public void SetFrame(GpuFrameBase gpuFrame)
		{
			UnbindButtonProperties();

			frame = gpuFrame;

			BindButtonProperties();
		}

		void OnPrimarySelectedItemChanged(object sender, PrimarySelectedItemChangedEventArgs args)
		{
			// The work is queued through DispatcherHelper rather than run inside the event
			// handler.
			DispatcherHelper.Instance.DispatchAsync(() =>
			{
				UnbindButtonProperties();
				BindButtonProperties();
				// This sets the enabled state of the whole user control. The dropDown's own
				// IsEnabled binding is separate. The control is enabled only when an item is
				// selected and its CannotProcessReason is null.
				IsEnabled = args.NewPrimarySelectedItem != null
							&& (args.NewPrimarySelectedItem as IDopInputItem).CannotProcessReason == null;
			});
		}

		/// <summary>
		/// Returns null when there is no frame or when the primary selection is not an
		/// IDopInputItem. Otherwise the menu has an "as shot" entry, an output-images section and a
		/// virtual-copies section. Each section appears only when it has items.
		/// </summary>
		private ContextMenu OnBuildMultiproofMenu()
		{
			IDopInputItem primaryInputItem = selectionManager.PrimarySelectedItem as IDopInputItem;
			if (frame == null || primaryInputItem == null)
				return null;

			var headerStyle = (Style)this.FindResource("MultiproofSeparator");
			// The second argument is passed as true. The result may be null, which is checked
			// before the virtual-copies section is built.
			var virtualCopies = Services.Helper.ServiceLocator().GetModule<IDopInputItemHandler>().GetItemSiblings(primaryInputItem, true);

			ContextMenu cm = new ContextMenu();

			#region Original Image
			// Command parameter null means the unprocessed image. The entry is checked while the
			// frame's reference is the primary item itself or no reference is set.
			MenuItem mnu  = new MenuItem()
						{
							Header = PelveNex.UI.Properties.Resources.AsShot,
							
							Command = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("BeforeImageReferenceCommand"),
							CommandParameter = null,
							CommandTarget = frame,
							IsCheckable = true,
							IsChecked = (frame.ViewerContext.ReferenceItem.Item == primaryInputItem || frame.ViewerContext.ReferenceItem.Item==null)
						};
			#endregion
			cm.Items.Add(mnu);

			// keep trace of image paths that are currently in menu
			var addedPath = new System.Collections.Generic.List<string>();

			#region Primary file outputitems
			if (primaryInputItem.OutputItems.Count() > 0)
			{
				cm.Items.Add(new MultiproofSeparator()
				{
					Style = headerStyle,
					Header = LandeZa.OpticsPro.Properties.Resources.Multiproof_OutputImages
				});
				foreach (IDopOutputItem oi in primaryInputItem.OutputItems)
				{
					// An output gets an entry only if its source is a file that exists on disk
					// right now and is not in the menu yet.
					if (oi.Source is IDopFileSource && 
						File.Exists((oi.Source as IDopFileSource).FullPath) &&
						!addedPath.Contains((oi.Source as IDopFileSource).FullPath))
					{
						// Every checkable entry runs the same command against the frame. Only the
						// parameter, which is the output item, tells them apart.
						mnu = new MenuItem()
						{
							IsCheckable = true,
							Header = string.Format("{0} - {1}", primaryInputItem.Name, oi.Format.OutputName),
							Command = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("BeforeImageReferenceCommand"),
							CommandTarget = frame,
							CommandParameter = oi,
							IsChecked = (frame.ViewerContext.ReferenceItem.Item == oi)
						};
						cm.Items.Add(mnu);
						addedPath.Add((oi.Source as IDopFileSource).FullPath);
					}
				}
			}
			#endregion

			string label;
			#region Virtual copies
			if (virtualCopies != null && virtualCopies.Count() > 0)
			{
				cm.Items.Add(new MultiproofSeparator()
				{
					Style = headerStyle,
					Header = LandeZa.OpticsPro.Properties.Resources.Multiproof_VirtualCopies
				});
				foreach (IDopInputItem ii in virtualCopies)
				{
					// For example, a copy named "Shot" with VirtualCopyIndex 2 gets the label
					// "Shot (2)".
					label = string.Format("{0} ({1})", ii.Name, ii.VirtualCopyIndex);
					// A copy with no outputs still gets a disabled placeholder entry. A copy whose
					// outputs are all filtered out gets no entry at all.
					if (ii.OutputItems.Count() == 0)
					{
						mnu = new MenuItem()
						{
							Header = string.Format(LandeZa.OpticsPro.Properties.Resources.Multiproof_ProofItem_Format, label),
							IsEnabled = false
						};
						cm.Items.Add(mnu);
					}
					else
					{
						foreach (IDopOutputItem oi in ii.OutputItems)
						{
							if (oi.Source is IDopFileSource &&
								File.Exists((oi.Source as IDopFileSource).FullPath) &&
								!addedPath.Contains((oi.Source as IDopFileSource).FullPath))
							{
								mnu = new MenuItem()
								{
									IsCheckable = true,
									Header = string.Format("{0} - {1}", label, oi.Format.OutputName),
									Command = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("BeforeImageReferenceCommand"),
									CommandTarget = frame,
									CommandParameter = oi,
									IsChecked = (frame.ViewerContext.ReferenceItem.Item == oi)
								};
								cm.Items.Add(mnu);
								addedPath.Add((oi.Source as IDopFileSource).FullPath);
							}
						}
					}
				}
			}
			#endregion

			return cm;
		}

		/// <summary>
		/// Clears the three bindings that BindButtonProperties sets, on the same targets and
		/// properties.
		/// </summary>
		private void UnbindButtonProperties()
		{
			BindingOperations.ClearBinding(dropDown, System.Windows.UIElement.IsEnabledProperty);
			BindingOperations.ClearBinding(dropDown.m_tbLabel, System.Windows.Controls.TextBlock.TextProperty);
			BindingOperations.ClearBinding(dropDown, System.Windows.FrameworkElement.ToolTipProperty);
		}

		private void BindButtonProperties()
		{
			if (frame == null)
				return;

			Binding bd = new Binding("PrimarySelectedItem")
			{
				Source = selectionManager,
                Converter = EnableConverter
			};
			// IsEnabledProperty here is the inherited UIElement property, applied to dropDown. Its
			// value comes from EnableConverter applied to the selection manager's
			// PrimarySelectedItem.
			dropDown.SetBinding(IsEnabledProperty, bd);

			bd = new Binding("CurrentItem")
			{
				Source = frame,
				Converter = LabelConverter
			};
			// The same Binding object drives both the label text and the tooltip, so they always
			// show the same converted text for the frame's CurrentItem.
			dropDown.m_tbLabel.SetBinding(System.Windows.Controls.TextBlock.TextProperty, bd);
			dropDown.SetBinding(System.Windows.FrameworkElement.ToolTipProperty, bd);
		}
	}
}
