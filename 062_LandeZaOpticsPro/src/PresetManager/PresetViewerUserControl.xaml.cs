/*
 * Code-behind for a WPF pane that shows the shared PresetManager's folders and presets in a tree
 * and drives preset commands, in-place renaming and drag-and-drop moves. Command bindings route
 * each preset command to a handler; most CanExecute handlers read cached flags that
 * ShowHideEnableButtons recomputes whenever the tree or the selection manager's selection changes.
 * Tree lookups walk ItemContainerGenerator containers depth-first, and when a level has not
 * generated its containers yet they re-crawl later from StatusChanged. A single left click on an
 * already selected, writable item queues a delayed task through TaskMng; if no double click comes
 * within half a second, the task opens a rename TextBox, which Return, Escape, focus loss or
 * another click closes through _TerminateEditing. The mouse handlers share state across events
 * (CurrentEltInEditing, _spAtMouseDown, _HasSelectionChanged, _LastDblClickTime, m_isDragging), so
 * their order matters.
 */
#region Using
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;

using PelveNex.Helpers;
using System.Windows.Threading;
using PelveNex.Extensibility;
using LandeZa.OpticsPro.Interfaces;
using DopCorrectionEngine.Settings;


#endregion // Using 

namespace LandeZa.OpticsPro.PresetManager
{
    /// <summary>
    /// Interaction logic for PresetViewerUserControl.xaml
    /// </summary>
    public partial class PresetViewerUserControl : UserControl
    {
        #region Public Methods
        public delegate void PresetEventHandler(object sender, PresetRoutedEventArgs e);
        #endregion // Public Methods

        #region Ctors 

        public PresetViewerUserControl()
        {
            // Those name will be used to retrieve the preset Pane panel 
            // when we add it to the Image Pane Selector 
            this.Name = "PresetViewerUserControlName";

            // Creates the named XAML parts (presetTreeView, buttonSave, buttonCancel) that every
            // later step in this constructor and the handlers use, so nothing below may run before
            // it.
            InitializeComponent();

            // The datacontext is the preset manager.
            PresetManager anObject = PresetManager.SharedPresetManager;
            // Every XAML binding without its own source now resolves against the shared manager,
            // the same instance all handlers fetch through SharedPresetManager.
            this.DataContext = anObject;

            // PresetChanged sets the Save and Cancel buttons directly; EditChanged runs
            // _OnEditChanged, which starts or ends the preset modification and writes
            // EditActivated back when the manager refuses.
            anObject.PresetChanged += _OnPresetStateChanged;
            anObject.EditChanged += _OnEditChanged;


            // Making the command bindings work.
            // see PresetCommands.cs for details.                   
            this.CommandBindings.Add(new CommandBinding(PresetCommands.Copy, this.buttonDuplicate_Click, _CanCopy));
            this.CommandBindings.Add(new CommandBinding(PresetCommands.Save, this.buttonSave_Click, _CanSave));
            // Edit, NewFolder and NewPreset get no CanExecute handler; WPF then reports a binding
            // with an Executed handler as executable, so these commands stay enabled whatever is
            // selected.
            this.CommandBindings.Add(new CommandBinding(PresetCommands.Edit, this.buttonEdit_Click));
            this.CommandBindings.Add(new CommandBinding(PresetCommands.Rename, this.buttonRename_Click, _CanRename));
            this.CommandBindings.Add(new CommandBinding(PresetCommands.Delete, this.buttonDelete_Click, _CanDelete));
            this.CommandBindings.Add(new CommandBinding(PresetCommands.NewFolder, this.buttonNewFolder_Click));
            this.CommandBindings.Add(new CommandBinding(PresetCommands.NewPreset, this.buttonNewPreset_Click));
            this.CommandBindings.Add(new CommandBinding(PresetCommands.Apply, this.buttonApply_Click, _CanApply));
            this.CommandBindings.Add(new CommandBinding(PresetCommands.Cancel, this.buttonCancel_Click, _CanCancel));
            this.CommandBindings.Add(new CommandBinding(PresetCommands.Import, this.buttonImport_Click, _CanImport));
            this.CommandBindings.Add(new CommandBinding(PresetCommands.Export, this.buttonExport_Click, _CanExport));
            // Apply depends on the selection manager's items as well as on the tree selection, so
            // a change there must also re-evaluate the command flags.
            selectionManager.SelectedItemsChanged += new SelectedItemsChangedHandler(SelectionManagerSelectedItemsChanged);
        }

        /// <summary>
        /// Reacts to the selection manager's selection changing by recomputing the command flags
        /// for the current tree selection.
        /// </summary>
        private void SelectionManagerSelectedItemsChanged(object sender, SelectedItemsChangedEventArgs args)
        {
            // The refresh is queued through the dispatcher helper at Normal priority, so
            // presetTreeView and the flags are read from the dispatcher rather than inside the
            // event callback.
            PelveNex.SingletonProviderBase<DispatcherHelper, PelveNex.Interfaces.IDispatcherHelper>.Instance.DispatchAsync(() =>
            {
                // Hard cast: the tree's items must be FolderElement; with nothing selected the
                // flags are left as they were.
                var elt = (FolderElement)presetTreeView.SelectedItem;
                if (elt != null)
                {
                    ShowHideEnableButtons(elt);
                }
            }, DispatcherPriority.Normal, false);
            
        }
        #endregion


        #region Private Methods

        /// <summary>
        /// Handler for the manager's PresetChanged; it gives Save and Cancel the same enabled state
        /// that the tree's mouse-up handler derives from IsPresetChanged.
        /// </summary>
        private void _OnPresetStateChanged(bool fState)
        {
            buttonCancel.IsEnabled = fState;
            buttonSave.IsEnabled = fState;
        }

       
        /// <summary>
        /// Finds the generated TreeViewItem showing folderElement anywhere in the tree and, when
        /// select is true, selects it and scrolls it into view; returns null if it is not found
        /// right away.
        /// </summary>
        private TreeViewItem _FindFolderElement(TreeView treeView, FolderElement folderElement, bool select)
        {
            return _FindFolderElementInItemsControl(treeView, folderElement, select);
        }

        /// <summary>
        /// Depth-first walk that compares each container's Header with == and returns the first
        /// match. Items with no container yet (ContainerFromItem returns null) are skipped, and a
        /// null folderElement matches nothing, so the walk just ends with null.
        /// </summary>
        private TreeViewItem _FindFolderElementInItemsControl(ItemsControl parentContainer,
                                                              FolderElement folderElement,
                                                              bool select)
        {
            foreach (var item in parentContainer.Items)
            {
                TreeViewItem treeviewItem = (parentContainer.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem);

                if (treeviewItem != null && folderElement != null)
                {
                    FolderElement elt = (FolderElement)treeviewItem.Header;

                    if (elt != null && elt == folderElement)
                    {
                        if (select)
                        {
                            treeviewItem.IsSelected = true;
                            treeviewItem.BringIntoView();
                        }

                        return treeviewItem;
                    }

                    // A child level whose containers are not generated yet cannot be searched now;
                    // the handler re-runs the search in that item once its generator status
                    // changes. That later result never reaches this caller, but with select true
                    // the match still gets selected then.
                    if (treeviewItem.ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated)
                    {
                        treeviewItem.ItemContainerGenerator.StatusChanged += (a, b) =>
                        {
                            // re crawl within the tree 
                            _FindFolderElementInItemsControl(treeviewItem, folderElement, select);
                        };
                    }
                    else
                    {
                        // A match found in a generated sub-level ends the whole search; otherwise
                        // siblings are still tried.
                        var foundElt = _FindFolderElementInItemsControl(treeviewItem, folderElement, select);
                        if (foundElt != null)
                        {
                            return foundElt;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Expands the TreeViewItem showing the given folder so its children get containers;
        /// _CreateNewItem calls it before trying to select a new element inside that folder.
        /// </summary>
        public static void FindTreeElementToExpand(TreeView aTreeView, FolderElement aFolderElementToExpand)
        {
            _FindContainerElementToExpand(aTreeView, aFolderElementToExpand);
        }

        /// <summary>
        /// Only items that already have children are checked or descended into, so an empty folder
        /// is never expanded here. The return after a match ends only the current level: enclosing
        /// recursive calls keep scanning their other siblings.
        /// </summary>
        private static void _FindContainerElementToExpand(ItemsControl parentContainer,
                                                             FolderElement aFolderElementToExpand)
        {
            foreach (var item in parentContainer.Items)
            {
                TreeViewItem treeviewItem = (parentContainer.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem);

                if (treeviewItem != null && aFolderElementToExpand != null)
                {
                    if (treeviewItem.Items.Count > 0)
                    {
                        FolderElement elt = (FolderElement)treeviewItem.Header;

                        if (elt != null && elt == aFolderElementToExpand)
                        {
                            treeviewItem.IsExpanded = true;
                            return;
                        }

                        // As in _FindFolderElementInItemsControl, an ungenerated level is searched
                        // again from its StatusChanged event instead of now.
                        if (treeviewItem.ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated)
                        {
                            treeviewItem.ItemContainerGenerator.StatusChanged += (a, b) =>
                            {
                                // re crawl within the tree 
                                _FindContainerElementToExpand(treeviewItem, aFolderElementToExpand);
                            };
                        }
                        else 
                        {
                            _FindContainerElementToExpand(treeviewItem, aFolderElementToExpand);
                        }
                    }
                }
            }
        }

        // Done after the initialization of the control and its binding.
        void _OnLoaded(object sender, RoutedEventArgs e)
        {
            // Selects the root item once the control is loaded; if the root's container has not
            // been generated at that point, nothing is selected here.
            PresetManager manager = PresetManager.SharedPresetManager;

            // Initializing the treeview by selecting the root.
            DependencyObject dependencyObject = this.presetTreeView.ItemContainerGenerator.ContainerFromItem(manager.PresetsContainer.Root);
            if (dependencyObject != null)
            {
                ((TreeViewItem)dependencyObject).IsSelected = true;
            }
        }

        // Callback called when the user trigger the edit button.
        // Note that pressing Escape on the edit button doesnt validate 
        // its semantic (currentEditState) with the xaml bindings.
        void _OnEditChanged(bool newEdit)
        {
            // Handler for the manager's EditChanged. Each branch writes EditActivated back to its
            // previous value when the manager refuses the change, so the flag always matches
            // whether a modification is really running.
            PresetManager manager = PresetManager.SharedPresetManager;

            // The user is asking for going into edit mode.
            if (newEdit)
            {
                // Entering edit mode only starts a modification when a preset file is selected;
                // with a folder or no selection, EditActivated stays true but no preset is being
                // modified.
                FolderElement eltToApply = (FolderElement)this.presetTreeView.SelectedItem;

                // Note that the PresetManager has its own way to check if the element selected is a preset,
                // but in case of the PresetUC edition, it should be a preset.
                if (eltToApply != null && eltToApply.IsFile)
                {
                    // StartModifyPreset will ask for further validation : if the edition cannot be done 
                    // because some filtered model, we need to add more catalog.
                    if (!manager.StartModifyPreset(eltToApply))
                    {
                        // We can't be in edit mode.
                        manager.EditActivated = false;
                    }
                }
            }
            // The user is asking for stepping out of edit mode.
            else
            {
                // EndModifyPreset() will also ask for further validation, if the preset was modified: AreYouSureUserPopup
                // will ask question to the user.
                if (!manager.EndModifyPreset())
                {
                    // We aren't in edit mode.
                    manager.EditActivated = true;
                }
            }
        }

        void buttonApply_Click(object sender, ExecutedRoutedEventArgs e)
        {
            // The double-click handler calls _ApplySelectedPreset too, so both paths apply the
            // same way.
            _ApplySelectedPreset();
        }

        /// <summary>
        /// Applies the tree's current selection through the manager; with no selection nothing
        /// happens. The Apply command is gated by CanApply, but this method does not check it
        /// itself.
        /// </summary>
        private void _ApplySelectedPreset()
        {
            PresetManager manager = PresetManager.SharedPresetManager;

            FolderElement eltToApply = (FolderElement)this.presetTreeView.SelectedItem;

            if (manager != null && eltToApply != null)
            {
                // Applying the preset.
                manager.ApplyPreset(eltToApply);
            }
        }

       
        // The export button was hit.
        void buttonExport_Click(object sender, ExecutedRoutedEventArgs e)
        {
            // The selection is passed as it stands, even when null; the Export command is normally
            // enabled only while a preset file is selected.
            PresetManager manager = PresetManager.SharedPresetManager;

            FolderElement eltToExport = (FolderElement)this.presetTreeView.SelectedItem;

            manager.ExportPreset(eltToExport);
        }

        // The import button was hit.
        void buttonImport_Click(object sender, ExecutedRoutedEventArgs e)
        {
            // The current selection, possibly null, is handed to ImportPreset, and the element it
            // returns is then found and selected in the tree.
            PresetManager manager = PresetManager.SharedPresetManager;

            FolderElement eltToImport = (FolderElement)this.presetTreeView.SelectedItem;

            // Importing new presets.
            FolderElement newElt = manager.ImportPreset(eltToImport);

            // Special treatment for the pane header label because it is in edit mode, 
            // and it finds itself.
            _FindFolderElement(presetTreeView, newElt, true);
        }

        // The save button was hit.
        void buttonSave_Click(object sender, ExecutedRoutedEventArgs e)
        {
            // Save does nothing without a tree selection. The edits are pushed into the preset
            // container first, and only then is SavePreset run, so the saved data includes the
            // pending changes.
            if (presetTreeView.SelectedItem != null)
            {
                PresetManager manager = PresetManager.SharedPresetManager;

                // Update the preset container data.
                manager.UpdateEditedPreset();

                // Save, even it's not necessary.
                manager.SavePreset(false);
            }
        }

        // The edit button was hit.
        void buttonEdit_Click(object sender, ExecutedRoutedEventArgs e)
        {
            // Only flips the manager's edit flag; this handler does no validation of its own.
            PresetManager manager = PresetManager.SharedPresetManager;

            manager.EditActivated = !manager.EditActivated;  
        }

        // The cancel button was hit.
        void buttonCancel_Click(object sender, ExecutedRoutedEventArgs e)
        {
            // Reset the preset container data.
            if (presetTreeView.SelectedItem != null)
            {
                // The modification is ended with true and then started again on the same selected
                // element, so after the reset the pane stays in edit mode on that preset.
                PresetManager manager = PresetManager.SharedPresetManager;
                // Update the preset container data.
                manager.EndModifyPreset(true);

                // ReEntering preset edition.
                FolderElement eltToRemove = (FolderElement)this.presetTreeView.SelectedItem;
                manager.StartModifyPreset(eltToRemove);
            }
        }

        /// <summary>
        /// Creates a preset file (i_bFile true) or a folder (false) under the selected element,
        /// then selects the new element in the tree.
        /// </summary>
        private void _CreateNewItem(Boolean i_bFile)
        {
            PresetManager manager = PresetManager.SharedPresetManager;

            FolderElement parentFolderElement = (FolderElement)this.presetTreeView.SelectedItem;

            // With no selection, the root is selected and used as the parent. If the root's
            // container does not exist yet, the parent stays null and is passed to the manager as
            // null.
            if (parentFolderElement == null)
            {
                DependencyObject dependencyObject = this.presetTreeView.ItemContainerGenerator.ContainerFromItem(manager.PresetsContainer.Root);
                if (dependencyObject != null)
                {
                    ((TreeViewItem)dependencyObject).IsSelected = true;
                    parentFolderElement = (FolderElement)this.presetTreeView.SelectedItem;
                }
            }


            FolderElement newElt = null;

            if (i_bFile)
            {
                newElt = manager.CreatePresetFile(parentFolderElement, null, null);
            }
            else
            {
                newElt = manager.CreatePresetDirectory(parentFolderElement);
            }

            // Special treatment for the pane header label because it is in edit mode, 
            // and it finds itself.
            if (newElt != null)
            {
                ItemsControl container = null;
                int index = -1;

                // _FindElement matches by FullPath, so a hit means newElt already has a container
                // in a generated level (its parent was already expanded) and can be selected
                // directly.
                bool isBrotherOrSisterAlive = _FindElement(this.presetTreeView, newElt, out container, out index);

                // Is a brother or sister preset already exist in presettreeview ?
                if (isBrotherOrSisterAlive && container != null)
                {
                    // We found a brother element, we just have to select it : hierarchy is still dynamically up to date.
                    TreeViewItem treeViewItem = (container.ItemContainerGenerator.ContainerFromItem(newElt) as TreeViewItem);

                    if (treeViewItem != null)
                    {
                        treeViewItem.IsSelected = true;
                        treeViewItem.BringIntoView();
                    }
                }
                else
                {
                    // Else, we have to upate the hierarchy before to select it.
                    PresetViewerUserControl.FindTreeElementToExpand(this.presetTreeView, newElt.ParentFolderElement);
                    // The parent folder has just been expanded so its generator can build
                    // containers; this search then selects newElt right away, or later from the
                    // StatusChanged re-crawl if generation is still pending.
                    _FindFolderElement(presetTreeView, newElt, true);
                }   
            }
        }

        
        // The new preset button was hit.
        void buttonNewPreset_Click(object sender, ExecutedRoutedEventArgs e)
        {
            _CreateNewItem(true);
        }

        // The new folder button was hit.
        void buttonNewFolder_Click(object sender, ExecutedRoutedEventArgs e)
        {
            _CreateNewItem(false);
        }

        // The copy button was hit.
        void buttonDuplicate_Click(object sender, ExecutedRoutedEventArgs e)
        {
            // Duplicating needs a selected element.
            if (presetTreeView.SelectedItem == null)
            {
                return;
            }

            PresetManager manager = PresetManager.SharedPresetManager;

            FolderElement elt = (FolderElement)presetTreeView.SelectedItem;
            ItemsControl container = null;
            int index = -1;
            _FindElement(presetTreeView, elt, out container, out index);

            // DuplicatePresetFile returns the copy or null. The copy is selected only if its
            // container can already be found; otherwise the selection stays on the source.
            FolderElement newElt = manager.DuplicatePresetFile(elt);

            if (newElt != null)
            {
                TreeViewItem treeViewItem = _GetTreeviewItem(newElt);

                if (treeViewItem != null)
                {
                    treeViewItem.IsSelected = true;
                }
            }
        }

        // The rename button was hit.
        void buttonRename_Click(object sender, ExecutedRoutedEventArgs e)
        {
            // Rename needs no confirmation step: it just opens the in-place editor on the selected
            // element.
            _EnterInEditing();
        }

        // The supress button was hit.
        void buttonDelete_Click(object sender, ExecutedRoutedEventArgs e)
        {
            if (presetTreeView.SelectedItem == null)
            {
                return;
            }

            PresetManager manager = PresetManager.SharedPresetManager;

            FolderElement elt = (FolderElement)presetTreeView.SelectedItem;

            // The neighbour to select afterwards must be found before removal, because once the
            // element is gone _FindElement can no longer give its index.
            TreeViewItem treeViewItemNext = _GetNextTreeviewItem(elt);
            FolderElement eltNext = treeViewItemNext != null ? treeViewItemNext.Header as FolderElement : null;

            // When the manager refuses the removal, the element's own container is selected again
            // and nothing else changes.
            if (!manager.RemoveFolderElement(elt))
            {
                TreeViewItem treeViewItem = _GetTreeviewItem(elt);
                if (treeViewItem != null)
                {
                    treeViewItem.IsSelected = true;
                }
                return;
            }
            else if (eltNext != null)
            {
                // current element is deleted.
                TreeViewItem treeViewItem = _GetTreeviewItem(eltNext);
                if (treeViewItem != null)
                {
                    treeViewItem.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Returns the generated container whose element has the same FullPath as elt, or null when
        /// elt is null or no generated level holds such an element.
        /// </summary>
        private TreeViewItem _GetTreeviewItem(FolderElement elt)
        {
            if (elt == null)
            {
                return null;
            }

            ItemsControl container = null;
            int index = -1;
            bool ok = _FindElement(presetTreeView, elt, out container, out index);

            if (!ok)
            {
                return null;
            }

            return container.ItemContainerGenerator.ContainerFromItem(elt) as TreeViewItem;
        }

        /// <summary>
        /// Picks a sibling to select after elt is deleted. It starts at the next index, or at the
        /// previous one when elt is last, then walks backward while it meets a folder or elt
        /// itself. It stops before reading index 0 unless it started there.
        /// </summary>
        private TreeViewItem _GetNextTreeviewItem(FolderElement elt)
        {
            if (elt == null)
            {
                return null;
            }

            ItemsControl container = null;
            int index = -1;
            bool ok = _FindElement(presetTreeView, elt, out container, out index);

            if (!ok)
            {
                return null;
            }

            // Example: for items [A folder, B file, C file = elt], elt is at index 2 and the list
            // has 3 items, so index becomes 1. B is read, index drops to 0, and the loop ends with
            // B. A list holding only elt gives index -1, and the result is null.
            index = (index < container.Items.Count - 1) ? index + 1 : index - 1;

            FolderElement eltNext = null;
            if (index >= 0)
            {
                do
                {
                    eltNext = container.Items[index] as FolderElement;
                    index--;
                }
                while (index > 0 && eltNext != null && (!eltNext.IsFile || elt == eltNext));
            }

            if (eltNext == null)
            {
                return null;
            }

            return container.ItemContainerGenerator.ContainerFromItem(eltNext) as TreeViewItem;
        }

        // Find preset element.
        private static bool _FindElement(ItemsControl parentContainer,
                                         FolderElement i_elt,
                                         out ItemsControl container,
                                         out int index)
        {
            // Depth-first search over generated containers that compares FullPath, not references,
            // so any element with the same path matches. On a hit it returns the ItemsControl
            // holding it and its index in that control's Items. i_elt must not be null once any
            // container is compared.
            for (int i = 0; i < parentContainer.Items.Count; i++)
            {
                Object item = parentContainer.Items[i];
                TreeViewItem treeviewItem = parentContainer.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;

                if (treeviewItem != null)
                {
                    FolderElement elt = (FolderElement)treeviewItem.Header;

                    // Check preset name
                    if (elt != null && elt.FullPath == i_elt.FullPath)
                    {
                        container = parentContainer;
                        index = i;
                        return true;
                    }

                    // Only items with children are searched further, and the out values from a
                    // failed sub-search are overwritten below.
                    if(treeviewItem.Items.Count > 0)
                        {
                        if (_FindElement(treeviewItem, i_elt, out container, out index))
                        {
                            return true;
                        }
                    }
                }
            }
            // The out parameters must be assigned on the failure path too; callers test the bool
            // before using them.
            container = null;
            index = -1;
            return false;
        }

        

        /// <summary>
        /// Return commits the rename and Escape restores the previous label. Handled stops the key
        /// from routing further to the tree; other keys pass through untouched.
        /// </summary>
        void _OnStackPanelKeyUp(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                    _TerminateEditing(true);
                    e.Handled = true;
                    break;

                case Key.Escape:
                    _TerminateEditing(false);
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// Returns the label TextBlock at child index 1 of an item's StackPanel. Returns null for a
        /// null panel, for a panel with exactly three children, or when that child is not a
        /// TextBlock.
        /// </summary>
        private TextBlock _GetTextBlock(StackPanel sp)
        {
            if (sp == null)
            {
                return null;
            }

            if (sp.Children.Count == 3)
            {
                return null;
            }

            TextBlock tb = sp.Children[1] as TextBlock;

            return tb;
        }

        /// <summary>
        /// Same rules as _GetTextBlock, but returns the rename TextBox at child index 2.
        /// </summary>
        private TextBox _GetTextBox(StackPanel sp)
        {
            if( sp == null )
            {
                return null;
            }

            if( sp.Children.Count == 3 )
            {
                return null;
            }

            TextBox tb = sp.Children[2] as TextBox;

            return tb;
        }

        /// <summary>
        /// Opens the in-place rename for the selected element. The root, a missing selection or a
        /// missing manager leave things unchanged.
        /// </summary>
        private void _EnterInEditing()
        {
            FolderElement eltToEdit = presetTreeView.SelectedItem as FolderElement;
            if( eltToEdit == null )
            {
                return;
            }

            PresetManager manager = PresetManager.SharedPresetManager;
            if (manager == null)
            {
                return;
            }

            // root element cannot be edit.
            if (eltToEdit.Equals(manager.PresetsContainer.Root))
            {
                return;
            }

            // Make sure that if there is an existing edit we have to terminate it.
            if (CurrentEltInEditing != null)
            {
                // Elements are compared by UUID, so asking again for the element already being
                // renamed keeps its current text.
                if (CurrentEltInEditing.UUID == eltToEdit.UUID)
                {
                    // Already in edit mode.
                    return;
                }

                // Only one element can be renamed at a time; a rename in progress on another
                // element is cancelled (false), not committed.
                _TerminateEditing(false);
            }

            // The property setter clears IsEditingName on any previous element and sets it on this
            // one.
            CurrentEltInEditing = eltToEdit;

            // current element in editing.
            if (_currentEltInEditing != null)
            {
                StackPanel newSp = _GetStackPanelInEditing();
                if (newSp != null)
                {
                    TextBox newTb = _GetTextBox(newSp);

                    if (newTb != null)
                    {
                        // The box is prefilled with the name only, without folders or extension: a
                        // FullPath whose last segment is "Warm.xyz" gives "Warm".
                        newTb.Text = System.IO.Path.GetFileNameWithoutExtension(CurrentEltInEditing.FullPath);
                    }
                }
            }
        }


        // An edition was terminated.
        private void _TerminateEditing(bool validate)
        {
            // Ends the rename in progress: validate true commits the TextBox text, false puts the
            // label text back in the box. When the item's StackPanel cannot be found (nothing in
            // editing, or no generated container), it returns early and even CurrentEltInEditing
            // is left as it was.
            StackPanel itemSp = _GetStackPanelInEditing();

            if (itemSp == null)
            {
                return;
            }

            PresetManager manager = PresetManager.SharedPresetManager;
            if (manager == null)
            {
                return;
            }

            String aNewLabel = null;

            TextBlock tb = null;

            if (itemSp != null)
            {
                // Getting text block.
                tb = _GetTextBlock(itemSp);

                // Getting text box.
                TextBox newTb = _GetTextBox(itemSp);

                if (tb != null && newTb != null)
                {
                    // On commit, the label shows the new text at once, before the manager has
                    // accepted it.
                    if (validate)
                    {
                        // Retrieving the new name.
                        aNewLabel = newTb.Text;

                        // Reporting this name in the text block.
                        tb.Text = newTb.Text;
                    }
                    else
                    {
                        // Transfering the name below in the editbox.
                        newTb.Text = tb.Text;
                    }
                }

                newTb = null;
            }

            // Telling the preset manager app layer
            // to propagate the new name.
            if (validate && aNewLabel != null)
            {
                String errorMessage = null;
                // When the manager rejects the name, its error message replaces the label text so
                // the user sees why; the element still leaves edit mode below.
                if (!manager.EndRenameFolderElement(CurrentEltInEditing, aNewLabel, out errorMessage))
                {
                    if (tb != null && errorMessage != null)
                    {
                        tb.Text = errorMessage;
                    }
                }
            }

            // Sortie eddition. 
            CurrentEltInEditing = null;

        }

        #region TextBox

        /// <summary>
        /// Cleans the rename text as it is typed: every character that is invalid in a file name is
        /// removed, along with any leading spaces, and the caret is moved back once for each
        /// removal made before it.
        /// </summary>
        private void txb_TextChanged(object sender, RoutedEventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            int folderNameCaretIndex = textBox.CaretIndex;

            //We have to remove all forbidden character for file and folder names
            char[] invalidChars = System.IO.Path.GetInvalidFileNameChars();
            // Trim only removes invalid characters at the two ends, and it does not move the
            // caret; the loop below removes the ones in the middle.
            string trimedName = textBox.Text.Trim(invalidChars);
            foreach (char aChar in invalidChars)
            {
                while (trimedName.Contains(aChar.ToString()))
                {
                    int aCharIndex = trimedName.IndexOf(aChar.ToString());

                    if (aCharIndex >= 0)
                    {
                        trimedName = trimedName.Remove(aCharIndex, 1);
                    }

                    // Example: for text "a:b" with the caret at 3, ':' at index 1 is before the
                    // caret, so the text becomes "ab" and the caret 2.
                    if (aCharIndex < folderNameCaretIndex)
                    {
                        folderNameCaretIndex--;
                    }
                }
            }

            // No space at beginning of name
            trimedName = trimedName.TrimStart(' ');

            // Setting Text raises TextChanged again, but that nested pass finds nothing to strip,
            // so it changes nothing.
            textBox.Text = trimedName;

            textBox.CaretIndex = Math.Max(0, folderNameCaretIndex);
        }

        #endregion

        /// <summary>
        /// Completes a drag started in _OnTreeviewMouseMove. It moves the dragged FolderElement
        /// under the element the drop lands on, unless there is no such element or that element has
        /// unsaved modifications. Every case is logged.
        /// </summary>
        void txb_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(FolderElement)))
            {
                FolderElement sourceFolderElement = (FolderElement)e.Data.GetData(typeof(FolderElement));
                FolderElement targetFolderElement = ((FrameworkElement)e.OriginalSource).DataContext as FolderElement;

                if (targetFolderElement != null && !targetFolderElement.IsModified)
                {
                    PelveNex.Logger.Extension.OpticsProLogExtension.OpticsPro(PelveNex.Logger.Extension.Log.Helper).Info("presetTreeView_Drop : Drop un folder element source " + sourceFolderElement.DisplayName + " Target : " + targetFolderElement.DisplayName);

                    PresetManager manager = PresetManager.SharedPresetManager;
                    // txb_DragOver has already limited the Move effect to folders that
                    // CanMoveFolderElement accepts; this handler itself checks only the payload
                    // type and IsModified.
                    FolderElement newParentElt = manager.MoveFolderElement(sourceFolderElement, targetFolderElement);
                }
                else
                {
                    PelveNex.Logger.Extension.OpticsProLogExtension.OpticsPro(PelveNex.Logger.Extension.Log.Helper).Info("presetTreeView_Drop : Drop un folder element source " + sourceFolderElement.DisplayName + " Target : Null");
                }
            }
            else
            {
                PelveNex.Logger.Extension.OpticsProLogExtension.OpticsPro(PelveNex.Logger.Extension.Log.Helper).Info("presetTreeView_Drop : Drop autre chose qu'un folder element...");
            }
        }

        /// <summary>
        /// Decides the drag cursor. Move is offered only when the payload is a FolderElement, the
        /// element under the pointer is a folder rather than a file, and the manager accepts the
        /// move; every other case shows None.
        /// </summary>
        void txb_DragOver(object sender, DragEventArgs e)
        {
            e.Handled = true;
            FolderElement sourceFolderElement = null;

            // Vérifier que l'on Drop bien un element.
            if (!e.Data.GetDataPresent(typeof(FolderElement)))
            {
                e.Effects = DragDropEffects.None;
                return;
            }

            // Récuperation de la source.
            sourceFolderElement = e.Data.GetData(typeof(FolderElement)) as FolderElement;

            if (sourceFolderElement == null)
            {
                e.Effects = DragDropEffects.None;
                return;
            }

            // Récuperation de la target.
            FolderElement targetFolderElement = null;
            FrameworkElement targetElement = e.OriginalSource as FrameworkElement;
            if (targetElement != null)
            {
                targetFolderElement = targetElement.DataContext as FolderElement;
            }

            if (targetFolderElement == null || targetFolderElement.IsFile)
            {
                e.Effects = DragDropEffects.None;
                return;
            }

            PresetManager manager = PresetManager.SharedPresetManager;

            if (manager != null && manager.CanMoveFolderElement(sourceFolderElement, targetFolderElement))
            {
                e.Effects = DragDropEffects.Move;
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
        }

        // A change happened in the treeview's selection.
        private void _OnTreeViewSelectedItemChanged(object sender, RoutedEventArgs e)
        {
            // Marks that this click changed the selection, so the coming stack-panel mouse up will
            // not queue a rename: a click that selects an item only selects it.
            _HasSelectionChanged = true;
            PelveNex.Logger.Extension.OpticsProLogExtension.Presets(PelveNex.Logger.Extension.Log.Helper).Debug("_OnTreeViewSelectedItemChanged");

            // A rename in progress is committed before the selection moves, and any queued
            // click-to-rename task is dropped.
            _EndCurrentEditing(true);

            FolderElement eltSelected = presetTreeView.SelectedItem as FolderElement;
            if (eltSelected != null)
            {
                TreeViewItem tviSelected = _FindFolderElement(presetTreeView, eltSelected, false);
            }

            // Testing selection and the edit mode.
            // When the selection changed, if we are in edit mode, 
            // the old selected element should be in full mode and 
            // the new one should be in edit mode too.

            if (eltSelected != null)
            {
                // Cheat : shows the new selection menu items.
                ShowHideEnableButtons(eltSelected);

                // Edit mode anounced.
                PresetManager manager = PresetManager.SharedPresetManager;

                // In Edit mode.
                if (manager.EditActivated == true)
                {
                    // In edit mode the modification follows the selection: a file starts a
                    // modification on itself, and a folder gets StartModifyPreset(null).
                    if (eltSelected.IsFile)
                    {
                        // StartModifyPreset will ask for further validation : if the edition cannot be done 
                        // because some filtered model, we need to add more catalog.
                        manager.StartModifyPreset(eltSelected);

                        // Cheat : shows the new selection menu items.
                        ShowHideEnableButtons(eltSelected);
                    }
                    else
                    {
                        manager.StartModifyPreset(null);
                    }
                }
            }
            else
            {
                // With nothing selected, every flag that needs a file becomes false.
                ShowHideEnableButtons(null);
            }
        }

        /// <summary>
        /// Recomputes the cached flags read by the CanExecute handlers. Example: for a writable
        /// preset file, with one selected item not in CannotProcess and no rename in progress,
        /// Copy, Delete, Rename, Apply and Export are all true. For a folder, Copy, Apply and
        /// Export are false.
        /// </summary>
        private void ShowHideEnableButtons(FolderElement elt)
        {
            // Enable/Disable command.
            bool enableCommand = (elt != null && elt.IsFile);
            // Any is false on an empty selection, so Apply needs at least one item in the
            // selection manager that can be processed.
            bool enableApplyCommand = selectionManager.SelectedItems.Any(item => item.ProcessingStatus != LandeZa.OpticsPro.Interfaces.BatchStatus.CannotProcess);
            bool isPresetReadOnly = elt != null && elt.PresetDataObject != null && elt.PresetDataObject.IsPresetReadOnly;

            CanCopy = enableCommand;
            CanDelete = !isPresetReadOnly;
            // Rename stays disabled while another rename is open, so the editor cannot be reopened
            // through the command until it closes.
            CanRename = !isPresetReadOnly && (CurrentEltInEditing == null);
            CanApply = enableCommand && enableApplyCommand;
            CanImport = true;
            CanExport = enableCommand;
        }

        #region commands enabling
        /// <summary>
        /// Cached command flags set by ShowHideEnableButtons. WPF only sees a new value the next
        /// time it queries CanExecute; they do not raise any notification themselves.
        /// </summary>
        private bool CanCopy
        {
            get
            {
                return _isCopyEnabled;
            }
            set
            {
                _isCopyEnabled = value;
            }
        }

        private bool CanDelete
        {
            get
            {
                return _isDeleteEnabled;
            }
            set
            {
                _isDeleteEnabled = value;
            }
        }

        private bool CanRename
        {
            get
            {
                return _isRenameEnabled;
            }
            set
            {
                _isRenameEnabled = value;
            }
        }

        private bool CanApply
        {
            get
            {
                return _isApplyEnabled;
            }
            set
            {
                _isApplyEnabled = value;
            }
        }

        private bool CanExport
        {
            get
            {
                return _isExportEnabled;
            }
            set
            {
                _isExportEnabled = value;
            }
        }

        private bool CanImport
        {
            get
            {
                return _isImportEnabled;
            }
            set
            {
                _isImportEnabled = value;
            }
        }

        private bool CanSave
        {
            get
            {
                return _isSaveEnabled;
            }
            set
            {
                _isSaveEnabled = value;
            }
        }

        private bool CanCancel
        {
            get
            {
                return _isCancelEnabled;
            }
            set
            {
                _isCancelEnabled = value;
            }
        }

        private void _CanCopy(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanCopy;
        }

        private void _CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanDelete;
        }

        private void _CanRename(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanRename;
        }

        private void _CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanApply;
        }

        private void _CanExport(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanExport;
        }

        private void _CanImport(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanImport;
        }

        /// <summary>
        /// Save and Cancel read the manager's IsPresetChanged live instead of a cached flag, so
        /// they follow edits without a selection change.
        /// </summary>
        private void _CanSave(object sender, CanExecuteRoutedEventArgs e)
        {
            PresetManager pm = PresetManager.SharedPresetManager;
            e.CanExecute = pm.IsPresetChanged;
        }

        private void _CanCancel(object sender, CanExecuteRoutedEventArgs e)
        {
            PresetManager pm = PresetManager.SharedPresetManager;
            e.CanExecute = pm.IsPresetChanged;
        }
        #endregion

        /// <summary>
        /// Ending the edit also clears queued TaskMng tasks, so a delayed click-to-rename cannot
        /// start after the user has moved on.
        /// </summary>
        private void _EndCurrentEditing(bool validate)
        {
            _TerminateEditing(validate);
            Tasker.ClearAllTasks();
        }

        // Search Scroller.
        private DependencyObject FindChildOf(Type i_type, DependencyObject i_root)
        {
            // Follows only the first child at each level and returns the first element whose exact
            // runtime type is i_type; subclasses do not match, and siblings are never examined.
            DependencyObject root = VisualTreeHelper.GetChild(i_root, 0);

            while (root != null)
            {
                if (root.GetType() == i_type)
                {
                    return root;
                }
                if (VisualTreeHelper.GetChildrenCount(root) > 0)
                {
                    root = VisualTreeHelper.GetChild(root, 0);
                }
                else
                {
                    root = null;
                }
            }
            return null;
        }


        /// <summary>
        /// Returns the TreeView's ScrollViewer if it sits on the first-child chain of the visual
        /// tree, otherwise null.
        /// </summary>
        private ScrollViewer FindScroller(TreeView i_tree)
        {
            return (ScrollViewer)FindChildOf(typeof(ScrollViewer), i_tree);
        }

        /// <summary>
        /// Runs before the items see the press: it stops pending click tasks, makes a right click
        /// select the item under the pointer, and arms drag detection for left clicks inside the
        /// viewport.
        /// </summary>
        private void _OnPreviewTreeviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            Point ptMouseOnTree = e.GetPosition(presetTreeView);

            // Get element at mouse position.
            ItemsControl aCtrl = presetTreeView;
            // Nothing is done for a press that does not hit a FrameworkElement inside the tree.
            FrameworkElement fw = presetTreeView.InputHitTest(ptMouseOnTree) as FrameworkElement;

            if (fw == null)
            {
                return;
            }

            // Stop any editing.
            Tasker.ClearAllTasks();

            // Simuler un selectionChanged du treeview en cas de click droit
            FolderElement selectedItem = fw.DataContext as FolderElement;
            // A right press selects the item under the pointer before any context menu opens, so
            // commands act on that item.
            if (e.ChangedButton == MouseButton.Right)
            {
                _FindFolderElement(presetTreeView, selectedItem, true);
            }
            else
            {
                var manager = PresetManager.SharedPresetManager;
                // Leaving a modified preset for another item first asks the manager to end the
                // modification. A refusal marks the event handled so the click does not change the
                // selection; acceptance selects the clicked item.
                if (manager.EditActivated == true && selectedItem != null && selectedItem != (FolderElement)(presetTreeView.SelectedItem) && manager.IsPresetChanged)
                {  // go out
                    if (!manager.EndModifyPreset())
                    {
                        e.Handled = true;  // pass msg to parent only if isolated clic.
                    }
                    else
                        _FindFolderElement(presetTreeView, selectedItem, true);
                    return;
                }
                // Ignore mouse down in scroll venur
                ScrollViewer aScroller = FindScroller(presetTreeView);

                if (aScroller != null)
                {
                    double aWidth = aScroller.ViewportWidth;
                    double aHeight = aScroller.ViewportHeight;

                    // The viewport excludes the scrollbars, so a press beyond its width or height
                    // is on a scrollbar and must not arm a drag.
                    if (ptMouseOnTree.X < 0.0 || ptMouseOnTree.X > aWidth)
                    {
                        return;
                    }

                    if (ptMouseOnTree.Y < 0.0 || ptMouseOnTree.Y > aHeight)
                    {
                        return;
                    }
                }

                // Arms drag detection; _OnTreeviewMouseMove starts the drag only once more than
                // 200 ms of event time has passed since this press.
                m_isDragging = true;
                _DragStartTime = e.Timestamp;
            }
        }

        private void _OnTreeviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Any release cancels a drag that has not started yet.
            m_isDragging = false;
            _DragStartTime = 0;

            PresetManager manager = PresetManager.SharedPresetManager;
            // Save and Cancel are re-synced with IsPresetChanged after every release in the tree,
            // in the same way as _OnPresetStateChanged.
            buttonCancel.IsEnabled = manager.IsPresetChanged;
            buttonSave.IsEnabled = manager.IsPresetChanged;
        }

        /// <summary>
        /// TaskMng is created the first time it is used, with this control as owner and
        /// _OnTaskToProcess as the callback for queued tasks.
        /// </summary>
        private LandeZa.OpticsPro.TaskMng Tasker
        {
            get
            {
                if (_taskMng == null)
                {
                    _taskMng = new LandeZa.OpticsPro.TaskMng(this, new LandeZa.OpticsPro.TaskMng.TaskToProcessHandler(_OnTaskToProcess), null);
                }

                return _taskMng;
            }
        }

        /// <summary>
        /// Task ids queued on TaskMng; the only kind is a delayed single left click that opens the
        /// rename editor.
        /// </summary>
        private enum PRESET_TASK
        {
            LEFTMOUSECLICK
        }

        // Setting up the task mechanism if some stacking result.
        public static bool _OnTaskToProcess(object sender, TaskEventArgs args)
        {
            // The sender is the instance of the PresetManagerTreeview.
            PresetViewerUserControl tc = (PresetViewerUserControl)args.m_cookie;

            // The control comes from the task's cookie and the task id is cast back to
            // PRESET_TASK.
            PRESET_TASK taskIndex = (PRESET_TASK)args.m_task.m_nTaskId;

            switch (taskIndex)
            {
                case PRESET_TASK.LEFTMOUSECLICK:
                    {//We have to handle double click on preset inside tree view item and outside of it
                        // The rename waits until _ToleranceDelay (500 ms) has passed since the
                        // task was created, so a double click can cancel it. A task created at T
                        // and checked at T+300 ms returns false; checked at T+600 ms it opens the
                        // editor and returns true.
                        if (DateTime.Now.Ticks < args.m_task.m_createdTime.Ticks + PresetViewerUserControl._ToleranceDelay)
                        {
                            return false;
                        }

                        // We have no issue, display it
                        // It means that the last operation was
                        // locked. We dont have to care about the
                        // locker object here.

                        // Telling the manager.
                        tc._EnterInEditing();
                    }
                    break;

                default:
                    break;
            }
            return true;
        }


        /// <summary>
        /// Keeps IsEditingName true only on the element being renamed: the old element is cleared
        /// first, then the new one is set, so setting the same element again leaves it true.
        /// </summary>
        private FolderElement CurrentEltInEditing
        {
            get 
            {
                return _currentEltInEditing; 
            }

            set 
            {
                FolderElement oldEltInEditing = _currentEltInEditing; 
                _currentEltInEditing = value;

                //old element in editing is no more in editing
                if (oldEltInEditing != null)
                {
                    oldEltInEditing.IsEditingName = false;
                }

                // new element is in Editing, we have to set the bool for the context menu and the alt keys
                if (_currentEltInEditing != null)
                {
                    _currentEltInEditing.IsEditingName = true;
                }

            }
        }

        /// <summary>
        /// Depth-first search of the visual tree that returns the first StackPanel found in child
        /// order, without looking inside it; returns null for a null root or when none exists.
        /// </summary>
        private StackPanel _FindStackPanelInChildren(DependencyObject obj)
        {
            if (obj == null)
            {
                return null;
            }

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);

                StackPanel elt = child as StackPanel;

                if (elt != null)
                {
                    return elt;
                }

                StackPanel aFoundStackPanel = _FindStackPanelInChildren(child);

                if (aFoundStackPanel != null)
                {
                    return aFoundStackPanel;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the StackPanel of the element being renamed, or null when nothing is in editing
        /// or its container cannot be found without waiting for generation.
        /// </summary>
        private StackPanel _GetStackPanelInEditing()
        {
            if (CurrentEltInEditing == null)
            {
                return null;
            }

            TreeViewItem item = _FindFolderElement(presetTreeView, CurrentEltInEditing, false);

            // Retrieving the StackPanel.
            return _FindStackPanelInChildren(item);
        }

        /// <summary>
        /// When the rename box becomes visible, all its text is selected and it gets both logical
        /// and keyboard focus, so typing replaces the whole name.
        /// </summary>
        private void _OnTextBoxVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;

            if (textBox.Visibility == Visibility.Visible)
            {
                textBox.SelectAll();
                textBox.Focus();
                Keyboard.Focus(textBox);
            }
        }

        /// <summary>
        /// Selects the tree item bound to the clicked element unless it is already selected; a null
        /// DataContext does nothing, and any other non-FolderElement DataContext throws at the
        /// cast.
        /// </summary>
        private void _SelectFrameworkElement(FrameworkElement frameworkElt)
        {
            // We have a FrameworkElement. GetAncestorOfType() is not useful. We need to compare the selectedItem.

            FolderElement aFolderElement;
            aFolderElement = (FolderElement)frameworkElt.DataContext;

            if (aFolderElement == null)
            {
                return;
            }

            // It should be the only really interesting check.
            if (aFolderElement != (FolderElement)presetTreeView.SelectedItem)
            {
                _FindFolderElement(presetTreeView, aFolderElement, true);
            }
        }

        /// <summary>
        /// Moving focus out of the rename box commits the rename in the same way as Return, but
        /// only while an element is in editing.
        /// </summary>
        private void _OnTbLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;

            if (textBox == null)
            {
                return;
            }

            FolderElement tbFolderElement = textBox.DataContext as FolderElement;

            StackPanel parentStackPanel = _GetStackPanelInEditing();

            if (parentStackPanel != null)
            {
                FolderElement stackPanelElement = textBox.DataContext as FolderElement;

                if (tbFolderElement.UUID == stackPanelElement.UUID)
                {
                    _TerminateEditing(true);
                }
            }
        }

        void _OnStackPanelRightMouseDown(object sender, MouseButtonEventArgs e)
        {
                // A right press on an item's panel selects that item through its DataContext.
                _SelectFrameworkElement(e.OriginalSource as FrameworkElement);
         }

        void _OnStackPanelLeftMouseDown(object sender, MouseButtonEventArgs e)
        {
               _OnStackPanelMouseDown(sender as StackPanel);
        }

        /// <summary>
        /// Pressing a different item's panel commits the rename in progress. The pressed panel is
        /// stored for the matching mouse up, and the selection-changed flag is cleared so a
        /// selection change caused by this press can be detected.
        /// </summary>
        void _OnStackPanelMouseDown(StackPanel sp)
        {
            PelveNex.Logger.Extension.OpticsProLogExtension.Presets(PelveNex.Logger.Extension.Log.Helper).Debug("_OnStackPanelMouseDown");
            StackPanel eltInEdit = _GetStackPanelInEditing();

            if (eltInEdit != null && sp != eltInEdit)
            {
                _EndCurrentEditing(true);
            }

            _spAtMouseDown = sp;

           
            _HasSelectionChanged = false;
        }

        /// <summary>
        /// Decides on each left release whether to close a rename or queue a delayed one. Only a
        /// release on the same panel that was pressed counts.
        /// </summary>
        void _OnStackPanelMouseUp(object sender, MouseButtonEventArgs e)
        {
            PelveNex.Logger.Extension.OpticsProLogExtension.Presets(PelveNex.Logger.Extension.Log.Helper).Debug("_OnStackPanelMouseUp");
            if (_spAtMouseDown == null)
            {
                return;
            }

            StackPanel spAtMouseUp = sender as StackPanel;

            // We ignore the mouse events when they dont happen within the stackpanel
            // because somehow, mouse down is said to happen in a stackpanel and mouse up
            // in another one.
            if (_spAtMouseDown != spAtMouseUp)
            {
                return;
            }

            if (_spAtMouseDown != null && spAtMouseUp == _spAtMouseDown)
            {
                Int64 nCurTicks = DateTime.Now.Ticks;

                // A release within 500 ms after a double click is ignored, so the second click of
                // a double click never queues a rename.
                if (nCurTicks < _LastDblClickTime + PresetViewerUserControl._ToleranceDelay)
                {
                    return;
                }
            }

            FolderElement spFolderElement = spAtMouseUp.DataContext as FolderElement;

            // With a rename open, a release on another element commits it; a release on the
            // element being renamed leaves the editor open.
            if (CurrentEltInEditing != null)
            {
                if (spFolderElement.UUID != CurrentEltInEditing.UUID)
                {
                    _TerminateEditing(true);
                }
            }
            else
            {
                // A rename is queued only for a writable element whose press did not change the
                // selection, that is, a second single click on an item that was already selected.
                if (spFolderElement != null && !spFolderElement.IsReadOnly)
                {
                    if (!_HasSelectionChanged)
                    {
                        Tasker.AddTask((int)PRESET_TASK.LEFTMOUSECLICK,
                                   null,       // cookie
                                   false,  // lock the task
                                   true,  // remove previous task 
                                   false   // no immediate last task execution
                                   );
                    }
                }
            }

            // Each press and release pair is handled once; both markers are reset for the next
            // press.
            _spAtMouseDown = null;
            _HasSelectionChanged = false;
        }

        private void OnPresetDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Recording the time lets _OnStackPanelMouseUp ignore the release that follows this
            // double click.
            _LastDblClickTime = DateTime.Now.Ticks;

            // Drops the rename task queued by the first click. Example: the first click queues a
            // task at T, the double click at T+250 ms clears it, and the preset is applied instead
            // of being renamed.
            Tasker.ClearAllTasks();

            _spAtMouseDown = null;

            // Double click applies only when no rename is open and Apply is enabled.
            if (CurrentEltInEditing == null && CanApply)
            {
                _ApplySelectedPreset();
            }
        }

        /// <summary>
        /// Starts drag-and-drop once the left button has been held for more than 200 ms since the
        /// armed press. The flag is cleared first, so each press starts at most one drag.
        /// </summary>
        void _OnTreeviewMouseMove(object sender, MouseEventArgs e)
        {
            if (m_isDragging == true)
            {
                if ((e.Timestamp - _DragStartTime) > 200)
                {
                    m_isDragging = false;

                    FolderElement folderElement = (FolderElement)presetTreeView.SelectedItem;

                    if (e.LeftButton == MouseButtonState.Pressed && folderElement != null
                        && (folderElement.PresetDataObject == null || !folderElement.PresetDataObject.IsPresetReadOnly))
                    {

                        // The preset is in edition.
                        if (!folderElement.IsEditingName && !folderElement.IsModified)
                        {
                            DataObject dragData = new DataObject();
                            // The payload is stored under the FolderElement type, the same key
                            // that txb_DragOver and txb_Drop look for with GetDataPresent.
                            dragData.SetData(typeof(FolderElement), folderElement);
                            dragData.SetText("", TextDataFormat.Text);
                            DependencyObject dragSource = this.InputHitTest(e.GetPosition(this)) as DependencyObject;
                            // DoDragDrop runs a modal drag loop and returns only when the drop or
                            // the cancel is finished.
                            DragDrop.DoDragDrop(dragSource, dragData, DragDropEffects.Copy | DragDropEffects.Move);
                        }
                    }
                }
            }

            base.OnPreviewMouseMove(e);
        }

        /// <summary>
        /// CanExecute for a binding declared outside this constructor: it is true when a selected
        /// element is a folder or a writable preset; otherwise the CanExecute default of false
        /// stands.
        /// </summary>
        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            FolderElement eltSelected = (FolderElement)presetTreeView.SelectedItem;

            if (eltSelected != null)
            {
                if (eltSelected.PresetDataObject == null || !eltSelected.PresetDataObject.IsPresetReadOnly)
                {
                    e.CanExecute = true;
                }
            }
        }

        /// <summary>
        /// Runs the same read-only check as CommandBinding_CanExecute again before opening the
        /// rename editor.
        /// </summary>
        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            FolderElement eltSelected = (FolderElement)presetTreeView.SelectedItem; 

            if (eltSelected != null)
            {
                if (eltSelected.PresetDataObject == null || !eltSelected.PresetDataObject.IsPresetReadOnly)
                {
                    _EnterInEditing();
                }
            }
        }

        #endregion // Private Methods 

        #region Private Properties

        /// <summary>
        /// Field initializers run before the constructor body, so the selection manager is already
        /// resolved when the constructor subscribes to its SelectedItemsChanged.
        /// </summary>
        private IDopSelectionManager selectionManager = PelveNex.Extensibility.ServiceLocatorHelperExtension.ServiceLocator(PelveNex.Extensibility.Services.Helper).GetModule<IDopSelectionManager>();

        #endregion

        #region Public Properties
        public static RoutedCommand RenamePresetCommand = new RoutedCommand();
        #endregion // Public Properties

        #region Private Members

        /// <summary>
        /// True between a left press inside the viewport and either the release or the start of a
        /// drag.
        /// </summary>
        private bool m_isDragging;
        /// <summary>
        /// Timestamp of the arming press in milliseconds, from the input event's Timestamp,
        /// compared in _OnTreeviewMouseMove.
        /// </summary>
        private int _DragStartTime;
        /// <summary>
        /// Backing fields of the cached command flags; they are written only through the Can*
        /// properties.
        /// </summary>
        private bool _isCopyEnabled;
        private bool _isDeleteEnabled;
        private bool _isRenameEnabled;
        private bool _isApplyEnabled;
        private bool _isExportEnabled;
        private bool _isImportEnabled;
        private bool _isSaveEnabled;
        private bool _isCancelEnabled;

        /// <summary>
        /// 500 ms expressed in DateTime ticks (5,000,000), the unit of DateTime.Now.Ticks. It is
        /// used both as the click-to-rename delay and as the window after a double click during
        /// which releases are ignored.
        /// </summary>
        private static long _ToleranceDelay = 500 * TimeSpan.TicksPerMillisecond; // half a second

        private LandeZa.OpticsPro.TaskMng _taskMng;

        // Edited element
        private FolderElement _currentEltInEditing = null;
        /// <summary>
        /// Panel under the last left press, cleared after its release or a double click; a release
        /// on any other panel is ignored.
        /// </summary>
        private StackPanel _spAtMouseDown = null;
        /// <summary>
        /// Set by any tree selection change and cleared on each stack-panel press and release; it
        /// stops a selecting click from also queueing a rename.
        /// </summary>
        private bool _HasSelectionChanged = false;

        #endregion // Private Members

        /// <summary>
        /// DateTime.Now.Ticks of the last double click; starting at 0 means no release is
        /// suppressed until a double click happens.
        /// </summary>
        private long _LastDblClickTime = 0;
    }
}
