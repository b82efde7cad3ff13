/*
 * Backs a folder tree that has a single root node, tracks the selected node, and re-raises that
 * node's Name changes as SelectedItemName notifications. ExpandToDirectory walks from the root
 * down to a target folder. It builds the folder's ancestor chain outermost first and matches each
 * segment by case-insensitive name against the current level. It adds a missing node where needed,
 * expands each matched node except the last, and optionally selects and focuses the target.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.ComponentModel;
using System.Linq;

using LandeZa.OpticsPro.ImportPlugins.FileSystem.DataModel;
using LandeZa.OpticsPro.Interfaces;

using PelveNex.Helpers;
using PelveNex.Interfaces;
using PelveNex.Uri;
using PelveNex.ViewModel;

using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.ViewModel
{
  internal class DirectoryTreeViewModel : ViewModelBase
  {
    private ReadOnlyCollection<DirectoryTreeItemViewModel> root;

    private DirectoryTreeItemViewModel selectedItem;

    public DirectoryTreeViewModel(DirectoryModel model, IDispatcherHelper dispatcherHelper)
    {
      Root = new ReadOnlyCollection<DirectoryTreeItemViewModel>(
        new[] {
          new DirectoryTreeItemViewModel(model, dispatcherHelper, null, false)
        });
    }

    public ReadOnlyCollection<DirectoryTreeItemViewModel> Root
    {
      get
      {
        return root;
      }

      private set
      {
        if (root != value)
        {
          root = value;
          RaisePropertyChanged(() => Root);
        }
      }
    }

    public DirectoryTreeItemViewModel SelectedItem
    {
      get
      {
        return selectedItem;
      }

      set
      {
        // Setting the already selected item again makes it editable. Selecting a different item
        // moves the Name subscription to that item and marks it not editable.
        if (selectedItem == null && value == null)
        {
          return;
        }

        if (selectedItem == value)
        {
          selectedItem.IsEditable = true;
          return;
        }

        if (selectedItem != null)
        {
          // Unhooking the old item stops its later renames from raising SelectedItemName once it
          // is no longer selected.
          selectedItem.PropertyChanged -= ItemChanged;
        }

        selectedItem = value;

        if (selectedItem != null)
        {
          selectedItem.PropertyChanged += ItemChanged;
          selectedItem.IsEditable = false;
        }
      }
    }

    public string SelectedItemName
    {
      get
      {
        return selectedItem == null
                 ? string.Empty
                 : SelectedItem.Name;
      }
    }

    public bool ExpandToDirectory([NotNull] IDopUri uri, bool select)
    {
      DirectoryTreeItemViewModel latestNode = null;
      // GetHierarchy yields the target first and then each parent, so reversing puts the outermost
      // ancestor first. For example, target, parent, grandparent becomes grandparent, parent,
      // target.
      DirectoryInfoEx[] locationHierarchy = GetHierarchy(uri).Reverse().ToArray();
      Root[0].LoadChildren(false);
      // The first, outermost segment is compared with the root node itself, not its children.
      // AddNodeIfNeeded adds nothing while no node has matched yet.
      var nodes = Root.ToArray();
      foreach (var segment in locationHierarchy)
      {
        nodes = AddNodeIfNeeded(latestNode, nodes, segment);

        // No match stops the walk and leaves latestNode null, so the method returns false. Two
        // siblings with the same name under this comparison would make SingleOrDefault throw.
        latestNode = nodes.SingleOrDefault(x => string.Equals(x.GetModel().Name, segment.Name, StringComparison.InvariantCultureIgnoreCase));
        if (latestNode == null)
        {
          break;
        }

        nodes = latestNode.Children.OfType<DirectoryTreeItemViewModel>().ToArray();
        // Nodes on the way are expanded, while the target node is left as it is.
        if (segment != locationHierarchy.Last())
        {
          latestNode.IsExpanded = true;
        }
      }

      // True comes back only when select is set and every segment matched. A full match with
      // select false still returns false.
      if (latestNode != null && select)
      {
        latestNode.IsSelected = true;
        latestNode.IsFocused = true;
        return true;
      }

      return false;
    }

    private DirectoryTreeItemViewModel[] AddNodeIfNeeded(DirectoryTreeItemViewModel treeItemViewModel, DirectoryTreeItemViewModel[] viewModels, DirectoryInfoEx segment)
    { 
      // If the parent has no child whose Name equals the segment label, a model for the segment is
      // added under it and becomes the only candidate. Under the network folder node, the label is
      // upper-cased before that check.
      if (treeItemViewModel != null)
      {
        var isNetworkFolderViewModel = treeItemViewModel.GetModel().Name == DirectoryInfoEx.NetworkDirectory.Name;
        var nodeName = isNetworkFolderViewModel ? segment.Label.ToUpperInvariant() : segment.Label;
        if (viewModels.All(x => x.Name != nodeName))
        {
          var newNode = treeItemViewModel.AddChild(new DirectoryModel(segment, treeItemViewModel.GetModel()));
          viewModels = new[] { newNode };
        }
      }

      return viewModels;
    }

    private IEnumerable<DirectoryInfoEx> GetHierarchy(IDopUri uri)
    {
      // Yields the folder for the URI's Windows path, then each Parent until Parent is null.
      DirectoryInfoEx current = new DirectoryInfoEx(uri.ToWindowsPath());
      while (current != null)
      {
        yield return current;
        current = current.Parent;
      }
    }

    private void ItemChanged(object sender, PropertyChangedEventArgs e)
    {
      // Only Name is forwarded, since SelectedItemName is the one property derived from the
      // selected item.
      if (e.PropertyName == "Name")
      {
        RaisePropertyChanged(() => SelectedItemName);
      }
    }
  }
}
