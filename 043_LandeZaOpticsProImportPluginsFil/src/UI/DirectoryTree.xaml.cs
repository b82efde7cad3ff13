/*
 * Code-behind for a folder tree where users select folders, rename them in place, and drop dragged
 * file items onto a folder to copy or move them. Drag events set the drop effect from the item
 * under the pointer and the Shift key. A drop keeps only file sources and runs the copy or move
 * command with the target folder's path. Selection handlers keep lastSelectedTreeViewItem and the
 * tree view model's SelectedItem in step. User scrolling, clicks, wheel and keys clear the view
 * model's TrackSelection flag; while it stays set, resizing re-centres the selection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;
using LandeZa.OpticsPro.ImportPlugins.FileSystem.Editing;
using LandeZa.OpticsPro.ImportPlugins.FileSystem.ViewModel;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;
using PelveNex.Helpers;
using PelveNex.Logger.Extension;
using PelveNex.UI.UI.Controls;
using Solvanex.Mvvm.Commands;
using Solvanex.UI.Commands;
using Solvanex.UI.Extensions;
using Solvanex.UI.Helpers;
using GalaSoft.MvvmLight.Messaging;

namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.UI
{
	/// <summary>
	/// Logique d'interaction pour DirectoryTreeView.xaml
	/// </summary>
	public partial class DirectoryTree
	{
		/// <summary>
		/// Both commands are resolved in the constructor and stay null in design mode. The copy
		/// command runs on a plain drop and the move command on a Shift drop.
		/// </summary>
		readonly BaseCommand copyFilesCommand;
		readonly BaseCommand moveFilesCommand;

		/// <summary>
		/// Container of the selected folder. It is set in OnTreeViewItemSelected and cleared on
		/// unselect, and is read by centring, the edit-mode switch and click-away validation.
		/// </summary>
		TreeViewItem lastSelectedTreeViewItem;
		/// <summary>
		/// Set to true when an item is selected and cleared by OnTreeViewItemEventAvoidBringToView;
		/// it decides whether OnTreeViewItemRequestBringIntoView scrolls.
		/// </summary>
		bool shouldBringToView;

		public DirectoryTree()
		{
			this.InitializeComponent();
			// The messenger registration comes before the design-mode check, so it also runs in
			// the designer.
			this.InitEditableTextBlockSwitchMode();

			if (DesignerProperties.GetIsInDesignMode(this))
			{
				return;
			}
			this.copyFilesCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("CopyFilesCommand");
			this.moveFilesCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("MoveFilesCommand");
			// Binds the create and rename routed commands to the matching
			// DirectoryTreeItemViewModel commands through CommandWrapperBinding.
			this.CommandBindings.Add(new CommandWrapperBinding<DirectoryTreeItemViewModel>(DirectoryTreeItemViewModel.CreateFolderRoutedCommand, (DirectoryTreeItemViewModel v) => v.CreateFolderCommand));
			this.CommandBindings.Add(new CommandWrapperBinding<DirectoryTreeItemViewModel>(DirectoryTreeItemViewModel.RenameFolderRoutedCommand, (DirectoryTreeItemViewModel v) => v.SwitchEditModeFolderCommand));
		}

		internal void ClearLastSelectedItem()
		{
			this.lastSelectedTreeViewItem = null;
		}

		/// <summary>
		/// Centring is queued on the dispatcher, so the delegate checks the field again, since it
		/// may be cleared by the time it runs. The return value only shows whether an item was
		/// selected at call time.
		/// </summary>
		internal bool BringSelectionIntoCenter(bool animate)
		{
			DispatcherHelper.Instance.DispatchAsync(delegate()
			{
				if (this.lastSelectedTreeViewItem != null)
				{
					this.lastSelectedTreeViewItem.BringIntoStickyHeaderedViewCentered(animate);
				}
			}, DispatcherPriority.Normal, true);
			return this.lastSelectedTreeViewItem != null;
		}

		/// <summary>
		/// Only drags that carry a List&lt;IDopItem&gt; are accepted. Any other data gives the None
		/// effect and the drop is ignored.
		/// </summary>
		static bool IsDropAllowed(IDataObject data)
		{
			return data.GetData(typeof(List<IDopItem>)) != null;
		}

		void OnLoaded(object sender, RoutedEventArgs e)
		{
			ScrollViewer scrollViewer = this.FindParent<ScrollViewer>();
			// ApplyTemplate makes the template parts available to FindName. This needs a
			// ScrollViewer ancestor whose template contains PART_VerticalScrollBar.
			scrollViewer.ApplyTemplate();
			(scrollViewer.Template.FindName("PART_VerticalScrollBar", scrollViewer) as ScrollBar).Scroll += new ScrollEventHandler(this.OnScrollBarScroll);
		}

		void OnScrollBarScroll(object sender, ScrollEventArgs scrollEventArgs)
		{
			this.SetTrackSelection(false);
		}

		void ControlDragEnter(object sender, DragEventArgs e)
		{
			this.SetDragDropEffect(e);
			e.Handled = true;
		}

		void ControlDragOver(object sender, DragEventArgs e)
		{
			this.SetDragDropEffect(e);
			e.Handled = true;
		}

		TreeViewItem GetItemUnderMouse(Point p)
		{
			IInputElement elementUnderMouse = this.treeView.InputHitTest(p);
			if (elementUnderMouse != null)
			{
				// Walks up from the hit element to its enclosing TreeViewItem, or returns null
				// when nothing is hit.
				return (elementUnderMouse as DependencyObject).FindParent<TreeViewItem>();
			}
			return null;
		}

		void ControlDrop(object sender, DragEventArgs e)
		{
			if (!IsDropAllowed(e.Data))
			{
				return;
			}
			TreeViewItem itemUnderMouse = this.GetItemUnderMouse(e.GetPosition(this));
			if (itemUnderMouse == null)
			{
				return;
			}
			// Removes the highlight drawn by OnTreeViewItemDragEnter.
			itemUnderMouse.Background = Brushes.Transparent;
			DirectoryTreeItemViewModel treeItemViewModel = itemUnderMouse.DataContext as DirectoryTreeItemViewModel;
			if (treeItemViewModel != null)
			{
				FSImportPluginLogExtension.FSImportPlugin(PelveNex.Logger.Extension.Log.Helper).Trace(() => "Dropping");
				// Items whose source is not an IDopFileSource are skipped. For example, three
				// dragged items of which two have file sources give a two-entry list, copied or
				// moved to this folder's full path.
				CopyMoveFilesCommandParam param = new CopyMoveFilesCommandParam(((IEnumerable<IDopItem>)e.Data.GetData(typeof(List<IDopItem>))).Where(delegate(IDopItem item)
				{
					return item.Source is IDopFileSource;
				}).Select(delegate(IDopItem item)
				{
					return item.Source as IDopFileSource;
				}).ToList<IDopFileSource>(), treeItemViewModel.GetModel().FullPath);
				// Shift at drop time means move, otherwise copy. This reads e.KeyStates, whereas
				// SetDragDropEffect reads Keyboard.Modifiers.
				if ((e.KeyStates & DragDropKeyStates.ShiftKey) == DragDropKeyStates.ShiftKey)
				{
					FSImportPluginLogExtension.FSImportPlugin(PelveNex.Logger.Extension.Log.Helper).Trace(() => "Starting moving files");
					this.moveFilesCommand.Execute(param, this);
				}
				else
				{
					FSImportPluginLogExtension.FSImportPlugin(PelveNex.Logger.Extension.Log.Helper).Trace(() => "Starting copying files");
					this.copyFilesCommand.Execute(param, this);
				}
			}
			else
			{
				FSImportPluginLogExtension.FSImportPlugin(PelveNex.Logger.Extension.Log.Helper).Warn(() => "UserControlShellBrowseTree - TreeViewItem for drop not found");
			}
		}

		void InitEditableTextBlockSwitchMode()
		{
			// Receives every bool property message but acts only when a DirectoryTreeItemViewModel
			// turns IsEditMode on. It then edits the text block of the last selected container,
			// whichever view model sent the message.
			Messenger.Default.Register<PropertyChangedMessage<bool>>(this, delegate(PropertyChangedMessage<bool> p)
			{
				if (p.Sender is DirectoryTreeItemViewModel && p.PropertyName == "IsEditMode" && p.NewValue)
				{
					if (this.lastSelectedTreeViewItem != null)
					{
						// Forces layout so that the item's template children exist before
						// FindChild looks for the text block.
						this.lastSelectedTreeViewItem.UpdateLayout();
					}
					EditableTextBlock editableTextBlock = this.lastSelectedTreeViewItem.FindChild<EditableTextBlock>(null);
					if (editableTextBlock != null)
					{
						editableTextBlock.IsInEditMode = p.NewValue;
					}
				}
			});
		}

		/// <summary>
		/// DragEnter bubbles, so parent items receive it too. Comparing with the innermost item
		/// under the pointer keeps the highlight on that item only.
		/// </summary>
		bool MouseIsInsideControl(TreeViewItem item, DragEventArgs e)
		{
			return (this.treeView.InputHitTest(e.GetPosition(this)) as DependencyObject).FindParent<TreeViewItem>().Equals(item);
		}

		void SetDragDropEffect(DragEventArgs e)
		{
			if (IsDropAllowed(e.Data) && (this.treeView.InputHitTest(e.GetPosition(this)) as DependencyObject).FindParent<TreeViewItem>() != null)
			{
				// This is recomputed on every DragOver, so pressing or releasing Shift during a
				// drag switches between Move and Copy.
				e.Effects = ((Keyboard.Modifiers == ModifierKeys.Shift) ? DragDropEffects.Move : DragDropEffects.Copy);
			}
			else
			{
				e.Effects = DragDropEffects.None;
			}
		}

		void BringIntoViewIfSelected(ItemsControl parent, TreeViewItem treeViewItem)
		{
			// Centres the item only after the parent has generated its containers and only when
			// the item's data is the tree view model's SelectedItem.
			if (parent.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated && treeViewItem.DataContext == ((PluginViewModel)this.treeView.DataContext).TreeViewModel.SelectedItem)
			{
				treeViewItem.BringIntoStickyHeaderedViewCentered(true);
			}
		}

		void OnTreeViewItemDragEnter(object sender, DragEventArgs e)
		{
			TreeViewItem item = sender as TreeViewItem;
			if (item != null && this.MouseIsInsideControl(item, e))
			{
				item.Background = new SolidColorBrush(Color.FromRgb(114, 129, 167));
			}
		}

		void OnTreeViewItemDragLeave(object sender, DragEventArgs e)
		{
			TreeViewItem item = sender as TreeViewItem;
			if (item != null)
			{
				item.Background = Brushes.Transparent;
			}
		}

		void OnTreeViewItemRequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
		{
			if (this.shouldBringToView && this.lastSelectedTreeViewItem != null)
			{
				this.lastSelectedTreeViewItem.BringIntoStickyHeaderedView(true);
			}
			// Always handled, which stops the default scroll. Only the last selected item is
			// brought into view, and only while shouldBringToView is set.
			e.Handled = true;
		}

		void OnTreeViewItemMouseRightButtonDown(object sender, MouseButtonEventArgs e)
		{
			TreeViewItem item = sender as TreeViewItem;
			if (item != null)
			{
				// A right click selects the item under the pointer and marks the event handled.
				item.IsSelected = true;
				e.Handled = true;
			}
		}

		void OnTreeViewItemSelected(object sender, RoutedEventArgs e)
		{
			TreeViewItem treeViewItem = e.OriginalSource as TreeViewItem;
			// Continues when nothing was selected before or when the new item wraps a different
			// model. Reselecting the same folder skips the view-model update but still scrolls it
			// into view below.
			if (treeViewItem != null && (this.lastSelectedTreeViewItem == null || (this.lastSelectedTreeViewItem.DataContext is DirectoryTreeItemViewModel && ((DirectoryTreeItemViewModel)treeViewItem.DataContext).GetModel() != ((DirectoryTreeItemViewModel)this.lastSelectedTreeViewItem.DataContext).GetModel())))
			{
				DirectoryTreeItemViewModel selectedDirectoryTreeItemViewModel = treeViewItem.DataContext as DirectoryTreeItemViewModel;
				if (selectedDirectoryTreeItemViewModel != null)
				{
					// Resets focus and editability on the newly selected folder. The field is
					// updated only for DirectoryTreeItemViewModel containers.
					selectedDirectoryTreeItemViewModel.IsFocused = false;
					selectedDirectoryTreeItemViewModel.IsEditable = false;
					this.lastSelectedTreeViewItem = treeViewItem;
				}
				PluginViewModel pluginViewModel = base.DataContext as PluginViewModel;
				if (pluginViewModel != null)
				{
					DirectoryTreeViewModel treeViewModel = pluginViewModel.TreeViewModel;
					if (treeViewModel != null)
					{
						// Receives null when the selected container's data is not a
						// DirectoryTreeItemViewModel.
						treeViewModel.SelectedItem = selectedDirectoryTreeItemViewModel;
					}
				}
			}
			if (treeViewItem != null)
			{
				// Turns bring-into-view requests back on for this selection.
				this.shouldBringToView = true;
				treeViewItem.BringIntoStickyHeaderedView(true);
			}
		}

		void OnTreeViewItemUnselected(object sender, RoutedEventArgs e)
		{
			this.ClearLastSelectedItem();
		}

		void OnTreeViewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			IInputElement element = this.treeView.InputHitTest(e.GetPosition(this));
			TreeViewItem item = (element as DependencyObject).FindParent<TreeViewItem>();
			EditableTextBlock editableTextBlock = (element as DependencyObject).FindParent<EditableTextBlock>();
			if (editableTextBlock != null)
			{
				DirectoryTreeItemViewModel model = (DirectoryTreeItemViewModel)item.DataContext;
				// Only an already selected item enters rename mode. A click on an unselected
				// item's text falls through, so normal selection happens.
				if (model.IsSelected)
				{
					model.IsEditable = true;
					model.IsEditMode = true;
					return;
				}
			}
			else if (item == null && (this.treeView.InputHitTest(e.GetPosition(this)) as DependencyObject).FindParent<TreeView>() != null && this.lastSelectedTreeViewItem != null)
			{
				// Reached when the click lands inside the TreeView but outside any item while a
				// folder is selected; a rename in progress is then validated.
				DirectoryTreeItemViewModel directoryTreeItemViewModel = ((PluginViewModel)this.treeView.DataContext).TreeViewModel.SelectedItem;
				if (directoryTreeItemViewModel != null && directoryTreeItemViewModel.IsEditMode)
				{
					editableTextBlock = this.lastSelectedTreeViewItem.FindChild<EditableTextBlock>(null);
					if (editableTextBlock != null && editableTextBlock.OnValidateCommand != null)
					{
						editableTextBlock.Validate();
					}
				}
			}
		}

		void OnTreeViewItemLoaded(object sender, RoutedEventArgs e)
		{
			TreeViewItem treeViewItem = sender as TreeViewItem;
			ItemsControl itemsControl = ItemsControl.ItemsControlFromItemContainer(treeViewItem);
			if (itemsControl != null && treeViewItem != null)
			{
				// Checks once now and again on each generator status change, so the selection is
				// centred once its containers exist. The handler is removed on Unloaded so the
				// generator no longer calls it.
				this.BringIntoViewIfSelected(itemsControl, treeViewItem);
				EventHandler ev = delegate(object o, EventArgs args)
				{
					this.BringIntoViewIfSelected(itemsControl, treeViewItem);
				};
				itemsControl.ItemContainerGenerator.StatusChanged += ev;
				treeViewItem.Unloaded += delegate(object o, RoutedEventArgs args)
				{
					itemsControl.ItemContainerGenerator.StatusChanged -= ev;
				};
			}
		}

		void OnTreeViewItemEventAvoidBringToView(object sender, RoutedEventArgs e)
		{
			// Clears the flag so the next RequestBringIntoView does not scroll.
			this.shouldBringToView = false;
		}

		void OnSizeChanged(object sender, SizeChangedEventArgs e)
		{
			// While tracking is on, a resize re-centres the selection without animation.
			if (this.GetTrackSelection())
			{
				this.BringSelectionIntoCenter(false);
			}
		}

		void OnMouseDown(object sender, MouseButtonEventArgs e)
		{
			this.SetTrackSelection(false);
		}

		void OnMouseWheel(object sender, MouseWheelEventArgs e)
		{
			this.SetTrackSelection(false);
		}

		void OnKeyDown(object sender, KeyEventArgs e)
		{
			this.SetTrackSelection(false);
			// Left unhandled so the keystroke still reaches the tree for keyboard navigation.
			e.Handled = false;
		}

		/// <summary>
		/// Direct cast: this throws if DataContext is null or is not a PluginViewModel.
		/// </summary>
		private void SetTrackSelection(bool value)
		{
			((PluginViewModel)this.DataContext).TrackSelection = value;
		}

		private bool GetTrackSelection()
		{
			return ((PluginViewModel)this.DataContext).TrackSelection;
		}
	}
}
