using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

using LandeZa.OpticsPro.ImportPlugins.FileSystem.Interfaces;

using PelveNex.Logger.Extension;
using PelveNex.Uri;

using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.DataModel
{
  /// <summary>
  /// One folder of the file browser's tree, over its shell folder (<see cref="DirectoryInfoEx" />):
  /// its kind, names and rights, its subfolders, and the changes made to them on disk while they
  /// are watched.
  /// </summary>
  public class DirectoryModel : IDisposable
  {
    /// <summary>
    /// Kind of tree entry; it decides which list the plug-in shows for it and where it sorts.
    /// </summary>
    public enum DirectoryType
    {
      /// <summary>A folder on a volume.</summary>
      Folder,

      /// <summary>The root of a volume.</summary>
      Drive,

      /// <summary>A shell folder that holds no files itself (desktop, computer); its list is the user's desktop folder.</summary>
      Browsable,

      /// <summary>Any other shell folder (network, ...); its list is kept in memory.</summary>
      Special
    }

    private static readonly string[] ShellFoldersShowingDesktop = { IOTools.IID_Desktop, "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}" };

    private FileSystemWatcherEx watcher;

    public DirectoryModel([Required] string path)
      : this(new DirectoryInfoEx(path), null)
    {
    }

    public DirectoryModel([NotNull] DirectoryInfoEx directory, DirectoryModel parent)
    {
      Info = directory;
      Parent = parent;
      Label = directory.Label;
    }

    /// <summary>
    /// Raised, on the watcher's thread, when subfolders appear or disappear on disk.
    /// </summary>
    public event ChildrenChangedEventHandler ChildrenChanged;

    /// <summary>
    /// Raised when the folder itself is renamed.
    /// </summary>
    public event ItemChangedEventHandler ItemChanged;

    public DirectoryInfoEx Info { get; private set; }

    public DirectoryModel Parent { get; private set; }

    /// <summary>
    /// The folder's own name (the shell's parse name for a virtual folder).
    /// </summary>
    public string Name
    {
      get { return Info.Name; }
    }

    /// <summary>
    /// The name the tree shows.
    /// </summary>
    public string Label { get; private set; }

    public string FullPath
    {
      get { return Info.FullName; }
    }

    /// <summary>
    /// The name siblings of one kind are sorted on: the one shown.
    /// </summary>
    public string SortableName
    {
      get { return Label; }
    }

    /// <summary>
    /// Position in the parent's listing; the desktop's children keep this order.
    /// </summary>
    public int ChildrenIndexNumber { get; private set; }

    public DirectoryType EntryType
    {
      get
      {
        if (FullPath.StartsWith("::", StringComparison.Ordinal))
        {
          return ShellFoldersShowingDesktop.Contains(FullPath, StringComparer.OrdinalIgnoreCase) ? DirectoryType.Browsable : DirectoryType.Special;
        }

        return string.Equals(Path.GetPathRoot(FullPath), FullPath, StringComparison.OrdinalIgnoreCase) ? DirectoryType.Drive : DirectoryType.Folder;
      }
    }

    public bool CanRename
    {
      get
      {
        var restricted = Info as IRestrictedDirectoryInfoEx;
        return restricted != null ? restricted.CanRename : EntryType == DirectoryType.Folder;
      }
    }

    public bool CanCreateFolder
    {
      get
      {
        var restricted = Info as IRestrictedDirectoryInfoEx;
        return restricted != null ? restricted.CanCreateFolder : EntryType == DirectoryType.Folder || EntryType == DirectoryType.Drive;
      }
    }

    public bool CanBrowseFiles
    {
      get
      {
        var restricted = Info as IRestrictedDirectoryInfoEx;
        return restricted != null ? restricted.CanBrowseFiles : EntryType != DirectoryType.Special;
      }
    }

    /// <summary>
    /// The tree's icon of the folder, or null when the shell gives none.
    /// </summary>
    public Bitmap Icon
    {
      get { return IconHelper.GetBitmap(Info); }
    }

    /// <summary>
    /// The folder's list uri, with the labels from the tree's root down to it as its TreePath, so
    /// the tree can find the node again (a virtual folder has no path of its own).
    /// </summary>
    public IDopUri Uri
    {
      get
      {
        var labels = new List<string>();
        for (var model = this; model != null; model = model.Parent)
        {
          labels.Insert(0, model.Label);
        }

        var scheme = CanBrowseFiles && (EntryType == DirectoryType.Folder || EntryType == DirectoryType.Drive) ? "dopdirectorylist" : "dopmemorylist";
        return new DopUri(scheme, FullPath, new DopUriQuery("TreePath", string.Join("/", labels)));
      }
    }

    /// <summary>
    /// Lists the subfolders in the shell's order. A folder that can't be read has none; the
    /// listing stops when <paramref name="cancel" /> says so.
    /// </summary>
    public IList<DirectoryModel> GetChildren(CancelDelegate cancel)
    {
      var children = new List<DirectoryModel>();
      try
      {
        foreach (var directory in Info.EnumerateDirectories("*", SearchOption.TopDirectoryOnly, cancel))
        {
          // The desktop lists null for a special node (Libraries) that failed to build: left out.
          if (directory != null)
          {
            children.Add(new DirectoryModel(directory, this) { ChildrenIndexNumber = children.Count });
          }
        }
      }
      catch (Exception exception)
      {
        Log.Helper.FSImportPlugin().Warn(exception, "Unable to list the folders of {0}", FullPath);
      }

      return children;
    }

    /// <summary>
    /// Creates a subfolder named <paramref name="name" />, or "name (2)", "name (3)"... when that
    /// name is taken.
    /// </summary>
    public DirectoryModel CreateFolder([Required] string name)
    {
      var path = Path.Combine(FullPath, name);
      for (var index = 2; Directory.Exists(path) || File.Exists(path); index++)
      {
        path = Path.Combine(FullPath, string.Format("{0} ({1})", name, index));
      }

      Directory.CreateDirectory(path);
      return new DirectoryModel(new DirectoryInfoEx(path), this) { ChildrenIndexNumber = int.MaxValue };
    }

    /// <summary>
    /// Renames the folder on disk; an invalid or taken name throws and leaves it as it was.
    /// </summary>
    public void Rename([Required] string newName)
    {
      if (newName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
      {
        throw new ArgumentException(string.Format("Invalid folder name '{0}'", newName), "newName");
      }

      var newPath = Path.Combine(Path.GetDirectoryName(FullPath), newName);
      Directory.Move(FullPath, newPath);
      Info = new DirectoryInfoEx(newPath);
      Label = Info.Label;

      var handler = ItemChanged;
      if (handler != null)
      {
        handler(this);
      }
    }

    /// <summary>
    /// Starts raising <see cref="ChildrenChanged" /> for the subfolders created, deleted or
    /// renamed on disk; only folders of a volume are watched.
    /// </summary>
    public void WatchChildren()
    {
      if (watcher != null || (EntryType != DirectoryType.Folder && EntryType != DirectoryType.Drive))
      {
        return;
      }

      try
      {
        watcher = new FileSystemWatcherEx(Info, false)
        {
          OnCreated = (sender, e) => { if (e.IsFolder) RaiseChildrenChanged(ChildrenChangedType.Add, e.FullPath); },
          OnDeleted = (sender, e) => RaiseChildrenChanged(ChildrenChangedType.Remove, e.FullPath),
          OnRenamed = (sender, e) =>
          {
            RaiseChildrenChanged(ChildrenChangedType.Remove, ((RenameEventArgsEx)e).OldFullPath);
            if (e.IsFolder) RaiseChildrenChanged(ChildrenChangedType.Add, e.FullPath);
          }
        };
      }
      catch (Exception exception)
      {
        Log.Helper.FSImportPlugin().Warn(exception, "Unable to watch the folders of {0}", FullPath);
      }
    }

    public void Dispose()
    {
      if (watcher != null)
      {
        watcher.Dispose();
        watcher = null;
      }
    }

    private void RaiseChildrenChanged(ChildrenChangedType type, string path)
    {
      var handler = ChildrenChanged;
      if (handler != null)
      {
        handler(type, new[] { new DirectoryModel(new DirectoryInfoEx(path), this) { ChildrenIndexNumber = int.MaxValue } });
      }
    }
  }
}
