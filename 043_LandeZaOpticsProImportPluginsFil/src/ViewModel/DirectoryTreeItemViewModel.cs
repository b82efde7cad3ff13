using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;

using LandeZa.OpticsPro.ImportPlugins.FileSystem.DataModel;
using LandeZa.OpticsPro.ImportPlugins.FileSystem.Properties;

using PelveNex.Interfaces;
using PelveNex.Logger.Extension;
using PelveNex.ViewModel;

using PostSharp.Patterns.Contracts;

using Solvanex.Mvvm.Commands;

namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.ViewModel
{
  /// <summary>
  /// One node of the folder tree. Its subfolders are listed when it is first expanded (until then
  /// it holds one empty placeholder, so the tree shows it can expand), kept sorted with
  /// <see cref="DirectoryTreeItemViewModelComparer" />, and follow the folders created, deleted
  /// or renamed on disk.
  /// </summary>
  internal class DirectoryTreeItemViewModel : ViewModelBase, IComparable<DirectoryTreeItemViewModel>
  {
    private static readonly DirectoryTreeItemViewModelComparer Comparer = new DirectoryTreeItemViewModelComparer();

    private static readonly IconBitmapSourceCache IconCache = new IconBitmapSourceCache();

    private readonly DirectoryModel model;

    private readonly IDispatcherHelper dispatcherHelper;

    private bool childrenLoaded;

    private bool isExpanded;

    private bool isSelected;

    private bool isFocused;

    private bool isEditable;

    private bool isEditMode;

    private ICommand createFolderCommand;

    private ICommand switchEditModeFolderCommand;

    private ICommand renameFolderCommand;

    public DirectoryTreeItemViewModel([NotNull] DirectoryModel model, [NotNull] IDispatcherHelper dispatcherHelper, DirectoryTreeItemViewModel parent, bool isExpanded)
    {
      this.model = model;
      this.dispatcherHelper = dispatcherHelper;
      Parent = parent;
      Children = new ObservableCollection<DirectoryTreeItemViewModel> { new DirectoryTreeItemViewModel(this) };
      model.ItemChanged += OnModelItemChanged;
      IsExpanded = isExpanded;
    }

    /// <summary>
    /// The placeholder child of a node not listed yet: it has no model.
    /// </summary>
    private DirectoryTreeItemViewModel(DirectoryTreeItemViewModel parent)
    {
      Parent = parent;
      Children = new ObservableCollection<DirectoryTreeItemViewModel>();
      childrenLoaded = true;
    }

    /// <summary>
    /// The tree's "new folder" command, carried out by the selected node's <see cref="CreateFolderCommand" />.
    /// </summary>
    public static RoutedCommand CreateFolderRoutedCommand
    {
      get { return RoutedCommands.CreateFolder; }
    }

    /// <summary>
    /// The tree's "rename" command, carried out by the selected node's <see cref="SwitchEditModeFolderCommand" />.
    /// </summary>
    public static RoutedCommand RenameFolderRoutedCommand
    {
      get { return RoutedCommands.RenameFolder; }
    }

    public DirectoryTreeItemViewModel Parent { get; private set; }

    public ObservableCollection<DirectoryTreeItemViewModel> Children { get; private set; }

    /// <summary>
    /// True while the children are being re-sorted: the selection changes this makes are not
    /// the user's.
    /// </summary>
    public bool IsSorting { get; private set; }

    public string Name
    {
      get { return model == null ? string.Empty : model.Label; }
    }

    public string FullPath
    {
      get { return model == null ? null : model.FullPath; }
    }

    /// <summary>
    /// The shell's icon of the folder; none when the shell gives none.
    /// </summary>
    public ImageSource Icon
    {
      get
      {
        var bitmap = model == null ? null : model.Icon;
        return bitmap == null ? null : IconCache.GetBitmapSourceFromBitmap(bitmap);
      }
    }

    public bool IsExpanded
    {
      get { return isExpanded; }

      set
      {
        if (isExpanded != value)
        {
          isExpanded = value;
          RaisePropertyChanged(() => IsExpanded);
        }

        if (isExpanded)
        {
          LoadChildren(false);
        }
      }
    }

    public bool IsSelected
    {
      get { return isSelected; }

      set
      {
        if (isSelected != value)
        {
          isSelected = value;
          RaisePropertyChanged(() => IsSelected);
        }
      }
    }

    public bool IsFocused
    {
      get { return isFocused; }

      set
      {
        if (isFocused != value)
        {
          isFocused = value;
          RaisePropertyChanged(() => IsFocused);
        }
      }
    }

    /// <summary>
    /// Whether the name may be edited: only for a folder that can be renamed.
    /// </summary>
    public bool IsEditable
    {
      get { return isEditable; }

      set
      {
        value = value && model != null && model.CanRename;
        if (isEditable != value)
        {
          isEditable = value;
          RaisePropertyChanged(() => IsEditable);
        }
      }
    }

    /// <summary>
    /// Whether the name is being edited; the change is broadcast, so the tree opens the editor.
    /// </summary>
    public bool IsEditMode
    {
      get { return isEditMode; }

      set
      {
        value = value && IsEditable;
        if (isEditMode != value)
        {
          var oldValue = isEditMode;
          isEditMode = value;
          RaisePropertyChanged("IsEditMode", oldValue, value, true);
        }
      }
    }

    /// <summary>
    /// Creates a new subfolder, selects it and opens its name for editing.
    /// </summary>
    public ICommand CreateFolderCommand
    {
      get { return createFolderCommand ?? (createFolderCommand = new RelayCommand(parameter => CreateFolder(), parameter => model != null && model.CanCreateFolder)); }
    }

    /// <summary>
    /// Opens or closes the name of a folder that can be renamed for editing.
    /// </summary>
    public ICommand SwitchEditModeFolderCommand
    {
      get
      {
        return switchEditModeFolderCommand ?? (switchEditModeFolderCommand = new RelayCommand(
          parameter =>
          {
            IsEditable = true;
            IsEditMode = !IsEditMode;
          },
          parameter => model != null && model.CanRename));
      }
    }

    /// <summary>
    /// Renames the folder to the edited name (the parameter).
    /// </summary>
    public ICommand RenameFolderCommand
    {
      get { return renameFolderCommand ?? (renameFolderCommand = new RelayCommand<string>(Rename, name => model != null && model.CanRename)); }
    }

    public DirectoryModel GetModel()
    {
      return model;
    }

    /// <summary>
    /// Lists the subfolders, once, or again when <paramref name="reload" /> is set; the listing
    /// runs on the calling thread.
    /// </summary>
    public void LoadChildren(bool reload)
    {
      if (model == null || (childrenLoaded && !reload))
      {
        return;
      }

      childrenLoaded = true;
      model.ChildrenChanged -= OnModelChildrenChanged;
      Children.Clear();
      foreach (var child in model.GetChildren(null))
      {
        Children.Add(new DirectoryTreeItemViewModel(child, dispatcherHelper, this, false));
      }

      Sort();
      model.ChildrenChanged += OnModelChildrenChanged;
      model.WatchChildren();
    }

    /// <summary>
    /// Adds a node for a folder of this one (a folder found on disk, or one to restore), unless
    /// one for that path is there.
    /// </summary>
    public DirectoryTreeItemViewModel AddChild([NotNull] DirectoryModel childModel)
    {
      var existing = Children.FirstOrDefault(x => x.model != null && string.Equals(x.FullPath, childModel.FullPath, StringComparison.OrdinalIgnoreCase));
      if (existing != null)
      {
        return existing;
      }

      foreach (var placeholder in Children.Where(x => x.model == null).ToList())
      {
        Children.Remove(placeholder);
      }

      var child = new DirectoryTreeItemViewModel(childModel, dispatcherHelper, this, false);
      Children.Add(child);
      Sort();
      return child;
    }

    public int CompareTo(DirectoryTreeItemViewModel other)
    {
      return Comparer.Compare(this, other);
    }

    private void Sort()
    {
      IsSorting = true;
      try
      {
        Children.BubbleSort();
      }
      finally
      {
        IsSorting = false;
      }
    }

    private void CreateFolder()
    {
      try
      {
        LoadChildren(false);
        var child = AddChild(model.CreateFolder(Resources.Editing_NewFolderName));
        IsExpanded = true;
        child.IsSelected = true;
        child.IsEditable = true;
        child.IsEditMode = true;
      }
      catch (Exception exception)
      {
        Log.Helper.FSImportPlugin().Error(exception, "Unable to create a folder in {0}", model.FullPath);
      }
    }

    private void Rename(string newName)
    {
      IsEditMode = false;
      if (string.IsNullOrWhiteSpace(newName) || newName == model.Label)
      {
        return;
      }

      try
      {
        model.Rename(newName.Trim());
      }
      catch (Exception exception)
      {
        Log.Helper.FSImportPlugin().Warn(exception, "Unable to rename {0} to '{1}'", model.FullPath, newName);
        // The editor shows the name it had again.
        RaisePropertyChanged(() => Name);
      }
    }

    private void OnModelItemChanged(DirectoryModel item)
    {
      RaisePropertyChanged(() => Name, () => FullPath);
      if (Parent != null)
      {
        Parent.Sort();
      }
    }

    /// <summary>
    /// Folders created or deleted on disk: the nodes change on the dispatcher's thread.
    /// </summary>
    private void OnModelChildrenChanged(ChildrenChangedType type, IEnumerable<DirectoryModel> items)
    {
      var changedItems = items.ToList();
      dispatcherHelper.DispatchAsync(() =>
      {
        foreach (var item in changedItems)
        {
          if (type == ChildrenChangedType.Add)
          {
            AddChild(item);
          }
          else if (type == ChildrenChangedType.Remove)
          {
            foreach (var removed in Children.Where(x => x.model != null && string.Equals(x.FullPath, item.FullPath, StringComparison.OrdinalIgnoreCase)).ToList())
            {
              removed.model.Dispose();
              Children.Remove(removed);
            }
          }
        }
      });
    }

    /// <summary>
    /// The routed commands, apart so that the view model's type doesn't need them until the
    /// tree binds them.
    /// </summary>
    private static class RoutedCommands
    {
      public static readonly RoutedUICommand CreateFolder = new RoutedUICommand(Resources.Editing_CreateFolder, "CreateFolder", typeof(DirectoryTreeItemViewModel));

      public static readonly RoutedUICommand RenameFolder = new RoutedUICommand(Resources.Editing_RenameFolder, "RenameFolder", typeof(DirectoryTreeItemViewModel), new InputGestureCollection { new KeyGesture(Key.F2) });
    }
  }
}
