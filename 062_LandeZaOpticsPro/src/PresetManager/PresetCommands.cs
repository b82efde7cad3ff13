using LandeZa.OpticsPro.Interfaces.Presets;
using PelveNex.Extensibility;
using PelveNex.Logger.Extension;
using System;
using System.Windows.Input;
using System.Windows.Data;
using System.Windows;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using Solvanex.UI.Commands;
using Solvanex.Correction.Common;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.CorrectionEngine.Collection;
using PelveNex.Helpers;
using GalaSoft.MvvmLight;

namespace LandeZa.OpticsPro.PresetManager
{
    using Services = PelveNex.Extensibility.Services;
    /// <summary>
    /// Command availables in PresetManager
    /// </summary>
    public static class PresetCommands
    {
        /// <summary>
        /// Each command is a distinct RoutedCommand instance, and handlers tell them apart by
        /// CommandType rather than by reference to these fields.
        /// </summary>
        public static readonly PresetCommand NewPreset = new PresetCommand(PresetCommandType.NewPreset);
        public static readonly PresetCommand NewFolder = new PresetCommand(PresetCommandType.NewFolder);
        public static readonly PresetCommand Edit = new PresetCommand(PresetCommandType.Edit);
        public static readonly PresetCommand Rename = new PresetCommand(PresetCommandType.Rename);
        public static readonly PresetCommand Apply = new PresetCommand(PresetCommandType.Apply);
        public static readonly PresetCommand Exit = new PresetCommand(PresetCommandType.Exit);
        public static readonly PresetCommand Cancel = new PresetCommand(PresetCommandType.Cancel);
        public static readonly PresetCommand Save = new PresetCommand(PresetCommandType.Save);
        public static readonly PresetCommand Delete = new PresetCommand(PresetCommandType.Delete);
        public static readonly PresetCommand Copy = new PresetCommand(PresetCommandType.Copy);
        public static readonly PresetCommand Import = new PresetCommand(PresetCommandType.Import);
        public static readonly PresetCommand Export = new PresetCommand(PresetCommandType.Export);
        /// <summary>
        /// This is resolved from the service locator when PresetCommands is first touched, so the
        /// "CreatePresetFromCurrentSettingsCommand" module must already be registered by then.
        /// </summary>
        public static readonly RoutedCommand CreateFromSettings = Services.Helper.ServiceLocator().GetModule<BaseCommand>("CreatePresetFromCurrentSettingsCommand");
    }

    /// <summary>
    /// Converter from preset value to Visibility
    /// </summary>
    public class PresetToolTipVisibilityConverter : IValueConverter
    {
        #region IValueConverter Members
        /// <summary>
        /// Convert preset value to Visibility using ToolTip value
        /// </summary>
        /// <param name="value">Preset value</param>
        /// <returns>Visibility</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            FolderElement preset = value as FolderElement;
            // A folder has no preset data, so its TooltipRichText is null and its tooltip stays
            // collapsed; any value that is not a FolderElement is collapsed too.
            if (preset == null || string.IsNullOrEmpty(preset.TooltipRichText))
                return Visibility.Collapsed;

            return Visibility.Visible;
        }

        /// <summary>
        /// Convert Back is not supported
        /// </summary>
        /// <param name="value">Visibility</param>
        /// <param name="targetType">System.Windows.Visibility type</param>
        /// <returns>Bool value</returns>
        public object ConvertBack(object value, Type targetType, object parameter,System.Globalization.CultureInfo culture)
        {
            // The binding is one-way; a two-way binding through this converter throws.
            throw new NotSupportedException();
        }
        #endregion
    }

    /// <summary>
    /// An element we can display in a ListBox, can be a Folder or a Preset
    /// </summary>
    public class FolderElement : DependencyObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Ids come from the static s_uuidNext counter, so they are unique only within one process
        /// run and are not stored on disk.
        /// </summary>
        public int UUID { get { return m_uuid; } }

        public PresetDataObject PresetDataObject
        {
            get { return m_presetDataObject; }
        }

        #region Root Management

        /// <summary>
        /// a element has an ancestor
        /// </summary>
        public static bool AIsAncestorOfB(FolderElement i_eltA, FolderElement i_eltB)
        {
            if (i_eltB == null || i_eltA == null)
            {
                // A null on either side is never treated as an ancestor relation.
                return false;
            }

            // a is root of b
            // the recursion is stopped by the root parent == null
            for (FolderElement p = i_eltB.m_parentFolderElement; p != null; p = p.m_parentFolderElement)
            {
                // The walk starts at B's parent, so an element is never its own ancestor. It stops
                // at the root, whose parent is null.
                if (p == i_eltA)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// instance is ancestor off i_elt
        /// </summary>
        public bool IsAncestorOf(FolderElement i_elt)
        {
            return AIsAncestorOfB(this, i_elt);
        }

        /// <summary>
        /// instance is descendantt off i_elt
        /// </summary>
        public bool IsDescendantOf(FolderElement i_elt)
        {
            return AIsAncestorOfB(i_elt, this);
        }
        #endregion Root Management

        /// <summary>
        /// returns the common name that appears in preset manager
        /// </summary>
        public string GetRelativeStorageName()
        {
            // FullPath is expected to start with PresetsPath. The root stores an absolute path, so
            // FullPath is absolute.
            var vPaths = Services.Helper.ServiceLocator().GetModule<IApplicationPaths>();
            string vRetStr = null;
            // this preset is in a sub folder
            if (FullPath.Length > vPaths.PresetsPath.Length + 1)
            {
                // With PresetsPath "C:\P" and FullPath "C:\P\Sub\A.preset", this yields
                // "Sub\A.preset" and then "Sub\A". A direct child "C:\P\A.preset" yields "A",
                // because Path.Combine ignores the empty directory name.
                vRetStr = FullPath.Substring(vPaths.PresetsPath.Length + 1);
                vRetStr = Path.Combine(Path.GetDirectoryName(vRetStr), Path.GetFileNameWithoutExtension(vRetStr));
            }
            else // return short file name without extension
            {
                vRetStr = Path.GetFileNameWithoutExtension(StorageName);
            }

            return vRetStr;
        }

        /// <summary>
        /// Adds one menu item per element: a folder becomes a submenu of its own elements, a preset
        /// item carries the element in its Tag and calls the handler when clicked.
        /// </summary>
        public static void BuildSubMenu(System.Windows.Forms.ToolStripMenuItem i_menu, IEnumerable<FolderElement> i_elements, EventHandler i_handler)
        {
            foreach (FolderElement vElt in i_elements)
            {
                var vItem = new System.Windows.Forms.ToolStripMenuItem { Text = vElt.DisplayName, Font = i_menu.Font, Tag = vElt };
                if (vElt.SubFolders != null)
                    BuildSubMenu(vItem, vElt.SubFolders, i_handler);
                else
                    vItem.Click += i_handler;
                i_menu.DropDownItems.Add(vItem);
            }
        }

        /// <summary>
        /// Clean The FolderElement tree recursively
        /// </summary>
        public static void CleanRecurse(FolderElement io_elt)
        {
            if (io_elt != null && io_elt.m_subFolders != null)
            {
                // Children are emptied before the parent's list is cleared. Files have a null list
                // and are skipped. The element passed in stays in place with an empty list.
                foreach (FolderElement vElt in io_elt.m_subFolders)
                {
                    CleanRecurse(vElt);
                }

                io_elt.m_subFolders.Clear();
            }
        }

        /// <summary>
        /// finds a preset from a list of string
        /// </summary>
        public static FolderElement FindRecurse(ref List<string> io_lstPath, FolderElement i_parent)
        {
            if (i_parent == null)
            {
                return null;
            }
            // An empty path finds nothing, even at the root.
            if (io_lstPath.Count == 0)
            {
                return null;
            }

            string vStr = io_lstPath[0];

            // the first element in the path is the A element in parameter, get the rest of the list
            if (string.Compare(Path.GetFileNameWithoutExtension(i_parent.m_strStoragePath), vStr, true) != 0)
            {
                return null;
            }

            // The list is consumed in place; a caller's list holds only the unmatched segments
            // afterwards.
            io_lstPath.RemoveAt(0);

            // all elements are found
            if ((io_lstPath.Count == 0))
            {
                return i_parent;
            }

            FolderElement vResult = null;
            // so we must loop on the tree
            if (i_parent.m_subFolders == null)
            {
                return null;
            }

            // Depth-first search in the current SubFolders order; the first match wins.
            foreach (FolderElement vElt in i_parent.m_subFolders)
            {
                vResult = FindRecurse(ref io_lstPath, vElt);
                if (vResult != null)
                {
                    return vResult;
                }
            }

            return null;
        }

        /// <summary>
        /// Finds the recurs.
        /// </summary>
        /// <param name="i_uuid">a unique identifier for preset.</param>
        /// <param name="i_parent">The i_parent.</param>
        /// <returns></returns>
        public static FolderElement FindRecurse(int i_uuid, FolderElement i_parent)
        {
            if (i_parent == null)
            {
                return null;
            }
            // Pre-order search: the element itself is checked before its children.
            if (i_parent.UUID == i_uuid)
            {
                return i_parent;
            }
            if (i_parent.m_subFolders == null)
            {
                return null;
            }

            foreach (FolderElement vElt in i_parent.m_subFolders)
            {
                var vResult = FindRecurse(i_uuid, vElt);
                if (vResult != null)
                {
                    return vResult;
                }
            }

            return null;
        }

        #region "Constructors"

        /// <summary>
        /// Confortable constructor to create folders
        /// </summary>
        public FolderElement(FolderElement parent, string strStorageName, PresetDataObject i_pOuterInitData)
        {
            // This constructor touches no disk and leaves m_subFolders null, so AddElement on the
            // result always returns false. It is used for presets read from disk and for dynamic
            // entries.
            m_strStoragePath = strStorageName;
            m_parentFolderElement = parent;
            m_isModified = false;
            m_presetDataObject = i_pOuterInitData;

            IsOpen = false;

            m_uuid = s_uuidNext++;
        }

        /// <summary>
        /// Constructor. You have to give a preset file or Folder that exist
        /// </summary>
        /// <param name="i_pOuterInitData">if = null, => Folder, not null => Preset</param>
        public FolderElement(FolderElement parent, string strStorageName, bool isFile, bool? isReadOnly, PresetDataObject i_pOuterInitData, bool clonePresetDataObject)
        {
            try
            {
                m_strStoragePath = strStorageName;
                // The parent must be set before FullPath is read just below, because the path is
                // built from the parent chain.
                m_parentFolderElement = parent;
                m_isModified = false;

                // if is a Folder
                if (!isFile)
                {
                    // create the folder if it doesn't exist
                    var vPath = FullPath;
                    // Building a folder element creates the directory on disk if it is missing.
                    DirectoryHelper.Instance.TryCreateDirectory(vPath);

                    IsOpen = true;
                    m_subFolders = new List<FolderElement>();
                }
                else // if it is a file
                {
                    if (i_pOuterInitData != null)
                    {
                        // Whether the preset data is cloned, and with what read-only state, is
                        // left to Duplicate.
                        m_presetDataObject = i_pOuterInitData.Duplicate(clonePresetDataObject, isReadOnly);
                    }
                    else if (m_strStoragePath != null)
                    {
                        var vPathToPreset = GetFilePath();

                        if (m_presetDataObject == null)
                        {
                            // With no data given, a default preset is created and written to disk
                            // at once, so this constructor leaves a new .preset file behind.
                            m_presetDataObject = new PresetDataObject(Path.GetFileNameWithoutExtension(m_strStoragePath),
                                           new PresetDataObject.CustomPreset(Path.GetFileNameWithoutExtension(m_strStoragePath), null,
                                                                     new CorrectionSettings(new Dictionary(),
                                                                     null),
                                                                     PresetDataObject.CustomPreset.CustomPresetType.User,
                                                                     vPathToPreset));
                            m_presetDataObject.SaveToFile(vPathToPreset);
                        }
                        else
                        {
                            PelveNex.PropertySources.PropertySource p = m_presetDataObject.Property_Source;
                        }

                    }

                    IsOpen = false;
                    // Ids are assigned only on the file path of this constructor, after the data
                    // is set up.
                    m_uuid = s_uuidNext++;
                }
            }
            catch (System.Exception e)
            {
                // Exceptions are logged and swallowed, so the object can come back partly
                // initialised, for example with a null SubFolders list.
                Log.Helper.Presets().Error(e, "FolderElement() exception : " + e);
            }
        }
        #endregion // "Constructor"

        #region members
        public bool IsFile
        {
            // File or folder is decided by the presence of preset data, not by the isFile flag
            // passed to the constructor.
            get { return m_presetDataObject != null; }
        }

        public bool IsEditingName
        {
            get { return _isEditingName; }
            set
            {
                // Raises PropertyChanged only on an actual change, so bindings do not loop.
                if(_isEditingName == value)
                    return;

                _isEditingName = value;
                OnPropertyChanged("IsEditingName");
            }
        }

        /// <summary>
        /// file is modified
        /// </summary>
        public bool IsModified
        {
            get { return m_isModified; }
            set
            {
                // Unlike IsEditingName, both notifications fire on every set, even when the value
                // is unchanged.
                m_isModified = value;
                OnPropertyChanged("IsModifiedOrRenamed");
                OnPropertyChanged("IsModified");
            }
        }

        /// <summary>
        /// file is read only
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                if (PresetDataObject == null)
                {
                    // (for the folder)
                    return false;
                }
                return PresetDataObject.IsPresetReadOnly;
            }
        }

        public void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// gets self
        /// </summary>
        public FolderElement Self
        {
            get { return this; }
        }

        /// <summary>
        /// parent
        /// </summary>
        public FolderElement ParentFolderElement
        {
            get { return m_parentFolderElement; }
            set { m_parentFolderElement = value; }
        }

        /// <summary>
        /// sub folders
        /// </summary>
        public List<FolderElement> SubFolders
        {
            get { return m_subFolders; }
        }
        #endregion members

        /// <summary>
        /// storage name
        /// </summary>
        public string StorageName
        {
            get { return m_strStoragePath; }
            set
            {
                m_strStoragePath = value;
                // Renaming also renames the preset data; folders have no data and only change
                // their stored name.
                if (m_presetDataObject != null)
                {
                    m_presetDataObject.Rename(m_strStoragePath);
                }
            }
        }

        /// <summary>
        /// gets full path - accounts for all parents
        /// </summary>
        public string FullPath
        {
            get
            {
                string pathname = m_strStoragePath;
                // create the full path starting from the end
                for (FolderElement p = m_parentFolderElement; p != null; p = p.m_parentFolderElement)
                {
                    // Paths are joined from the leaf up. A root "C:\P", a folder "Sub" and a file
                    // "A.preset" give "C:\P\Sub\A.preset".
                    pathname = Path.Combine(p.m_strStoragePath, pathname);
                }
                return pathname;
            }
        }

        /// <summary>
        /// gets the full path + extension = storage path
        /// </summary>
        public string GetFilePath()
        {
            string vPathToPreset = FullPath;
            // add extension
            vPathToPreset = Path.ChangeExtension(vPathToPreset, "preset");
            return vPathToPreset;
        }

        /// <summary>
        /// Determines whether this instance contains allowed presets.
        /// </summary>
        public bool ContainsAllowedPresets(IEnumerable<string> supportedExtensions)
        {
            // This scans the whole subtree on disk on every call. Path.GetExtension includes the
            // dot, so supportedExtensions must use the ".ext" form.
            var entries = Directory.GetFileSystemEntries(FullPath, "*", SearchOption.AllDirectories);
            return entries.Any(x => supportedExtensions.Contains(Path.GetExtension(x))) || SubFolders.Any();
        }

        /// <summary>
        /// displayed name
        /// </summary>
        virtual public string DisplayName
        {
            get
            {
                if (m_presetDataObject != null)
                {
                    return m_presetDataObject.LocalizedName;
                }

                return m_strStoragePath;
            }

            // The name cannot be set here; renaming goes through StorageName or Rename.
            set
            {
            }
        }

        /// <summary>
        /// Get preset ToolTip to set the same for the view
        /// </summary>
        public string TooltipRichText
        {
            get
            {
                if (m_presetDataObject != null)
                {
                    return m_presetDataObject.ToolTip;
                }

                return null;
            }
        }

        public PresetDataObject GetPresetDataObject
        {
            get { return m_presetDataObject; }
        }

        #region file read/write

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// writes preset into a XML file
        /// </summary>
        /// <returns></returns>
        public bool WriteToXML()
        {
            bool vIsSaved = true;

            try
            {
                // This opens a modal Windows Forms dialog, so it must run on the UI thread.
                System.Windows.Forms.SaveFileDialog vSaveFileDialog = new System.Windows.Forms.SaveFileDialog();
                vSaveFileDialog.Filter = LandeZa.OpticsPro.Properties.Resources.ExportPreset_Filter;
                string sInitialDirectory = LandeZa.OpticsPro.Properties.Settings.Default.LastDir_PresetImportExport;
                // The start folder is the last export folder, then the presets folder. If that
                // folder no longer exists, an empty string lets the dialog choose.
                if (string.IsNullOrEmpty(sInitialDirectory))
                {
                    var vPaths = Services.Helper.ServiceLocator().GetModule<IApplicationPaths>();
                    sInitialDirectory = vPaths.PresetsPath;
                }
                if (!Directory.Exists(sInitialDirectory))
                {
                    sInitialDirectory = string.Empty;
                }
                vSaveFileDialog.InitialDirectory = sInitialDirectory;
                vSaveFileDialog.RestoreDirectory = true;
                vSaveFileDialog.DefaultExt = "preset";
                vSaveFileDialog.FileName = this.DisplayName;
                vSaveFileDialog.Title = LandeZa.OpticsPro.Properties.Resources.ExportPresetTitle;
                vSaveFileDialog.AddExtension = true;

                System.Windows.Forms.DialogResult vDialogResult = vSaveFileDialog.ShowDialog();
                if (vDialogResult == System.Windows.Forms.DialogResult.OK)
                {
                    // The chosen folder is remembered only when the user confirms.
                    LandeZa.OpticsPro.Properties.Settings.Default.LastDir_PresetImportExport = Path.GetDirectoryName(vSaveFileDialog.FileName);
                    LandeZa.OpticsPro.Properties.Settings.Default.Save();
                    m_presetDataObject.SaveToFile(vSaveFileDialog.FileName);
                }
            }
            catch (System.Exception e)
            {
                Log.Helper.Presets().Error(e, "FolderElement::WriteToXML() : Exception " + e);
                vIsSaved = false;
            }
            // Cancelling still returns true. False comes only from an exception, including a null
            // data object on a folder.
            return vIsSaved;
        }

        /// <summary>
        /// writes preset into a XML file
        /// </summary>
        /// <returns></returns>
        public bool WriteInFile()
        {
            if (m_presetDataObject == null)
            {
                return false;
            }
            // Dynamic presets have no backing file, so saving reports success without writing.
            if (m_presetDataObject.IsDynamic)
            {
                return true;
            }
            string sStoragePath = GetFilePath();
            return m_presetDataObject.SaveToFile(sStoragePath);
        }

        /// <summary>
        /// reads preset from a XML file
        /// </summary>
        /// <returns></returns>
        public bool ReadFromFile()
        {
            if (m_presetDataObject == null)
            {
                return false;
            }
            // As with saving, dynamic presets are not read from disk.
            if (m_presetDataObject.IsDynamic)
            {
                return true;
            }
            string sStoragePath = GetFilePath();
            return m_presetDataObject.ReadPresetFromFile(sStoragePath);
        }

        /// <summary>
        /// remove a file on the drive
        /// </summary>
        public bool RemoveFile()
        {
            if (m_presetDataObject == null)
            {
                // (a folder, not a file)
                return false;
            }

            // Read-only presets are never deleted; the caller only sees false.
            if (m_presetDataObject.IsReadOnly)
            {
                // ignore read only
                return false;
            }

            string sStoragePath = GetFilePath();

            if (!File.Exists(sStoragePath))
            {
                // do nothing
                return false;
            }
            try
            {
                File.Delete(sStoragePath);
                return true;
            }
            catch
            {
                // ignore all exceptions; the return value is the flag of success
                return false;
            }
        }
        #endregion // file read/write

        /// <summary>
        /// Finds a preset element with a certain path.
        /// </summary>
        /// <returns>The folder elt
        /// .</returns>
        public FolderElement ContainsFolderElement(string aPath)
        {
            if (m_subFolders == null)
            {
                return null;
            }
            foreach (var folder in m_subFolders)
            {
                // preset name -Removed the Removed the display filename extension as in Windows
                if (string.Compare(Path.GetFileNameWithoutExtension(folder.m_strStoragePath),
                                   Path.GetFileNameWithoutExtension(aPath),
                                   true) == 0)
                {
                    return folder;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds a preset element with a certain displayname, recursively.
        /// </summary>
        public FolderElement ContainsNamedPreset(string presetName)
        {
            if (string.IsNullOrEmpty(presetName))
            {
                return null;
            }
            // The element itself is checked before its children. Folders match on their storage
            // name, because DisplayName falls back to it.
            if (string.Compare(presetName, DisplayName, true) == 0)
            {
                return this;
            }
            if (m_subFolders == null)
            {
                return null;
            }

            foreach (var folder in m_subFolders)
            {
                var foundResult = folder.ContainsNamedPreset(presetName);

                if (foundResult != null)
                {
                    return foundResult;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds a preset element with a certain path.
        /// </summary>
        public FolderElement GetFolderElement(string aPath)
        {
            if (m_subFolders == null)
            {
                return null;
            }
            foreach (var folder in m_subFolders)
            {
                // An exact, case-sensitive match on the stored name including its extension, among
                // direct children only.
                if (folder.m_strStoragePath == aPath)
                {
                    return folder;
                }
            }
            return null;
        }

        static int GetScore(FolderElement e)
        {
            // Folders score -1, other presets 1 and user presets 2, so an ascending sort puts
            // folders first, then built-in presets, then user presets.
            int score = e.IsFile ? 1 : -1;
            var data = e.GetPresetDataObject;
            if (data != null &&
                data.PresetType == PresetDataObject.CustomPreset.CustomPresetType.User)
            {
                ++score;
            }
            return score;
        }

        static int CompareFolderElement(FolderElement a, FolderElement b)
        {
            int comp = GetScore(a).CompareTo(GetScore(b));
            if (comp == 0)
            {
                // Ties are broken by a culture-sensitive comparison of display names.
                return a.DisplayName.CompareTo(b.DisplayName);
            }
            else
            {
                return comp;
            }
        }

        protected class PresetSortComparer : IComparer
        {
            #region IComparer Members
            // Compare method
            public int Compare(object x, object y)
            {
                PresetDataObject objectX = null;
                PresetDataObject objectY = null;
                var folderElementX = x as FolderElement;
                if (folderElementX != null)
                {
                    objectX = folderElementX.GetPresetDataObject;
                }
                var folderElementY = y as FolderElement;
                if (folderElementY != null)
                {
                    objectY = folderElementY.GetPresetDataObject;
                }
                // Elements without preset data, such as folders, sort before presets.
                if (objectX == null)
                {
                    return -1;
                }
                if (objectY == null)
                {
                    return 1;
                }
                // Lower Priority values sort first; equal priorities fall back to the display
                // name.
                int count = objectX.Priority - objectY.Priority;
                if (count == 0)
                {
                    return string.Compare(folderElementX.DisplayName, folderElementY.DisplayName);
                }

                return count;
            }
            #endregion
        }

        /// <summary>
        /// sorts recursively
        /// </summary>
        /// <param name="notify">do the sort and notification pb</param>
        public void SortSubFolders(bool notify)
        {
            if (m_subFolders != null)
            {
                // The sort works on a copy and then swaps the list reference, so bindings see a
                // new collection. A caller still holding the old SubFolders list keeps the old
                // order. Only this level is sorted.
                var tmpList = new List<FolderElement>(m_subFolders.ToArray());
                tmpList.Sort(CompareFolderElement);
                m_subFolders = tmpList;

                if (notify)
                {
                    OnPropertyChanged("SubFolders");
                }
            }
        }

        /// <summary>
        /// adds an element to subfolders
        /// </summary>
        public bool AddElement(FolderElement i_element)
        {
            // Files have no child list, so nothing can be added under them.
            if (m_subFolders == null)
            {
                return false;
            }
            // Duplicates are detected by FullPath, which comes from each element's own parent. The
            // element's parent must therefore already be this folder for the check to find a
            // clash. The comparison is ordinal and case-sensitive.
            if (m_subFolders.Any(p => p.FullPath == i_element.FullPath))
            {
                return false;
            }
            m_subFolders.Add(i_element);
            return true;
        }

        /// <summary>
        /// removes an element
        /// </summary>
        public bool RemoveElement(FolderElement i_elt)
        {
            if (m_subFolders == null)
            {
                return false;
            }

            // FolderElement derives from DependencyObject, whose Equals is reference equality, so
            // only this exact instance is removed.
            return m_subFolders.Remove(i_elt);
        }

        /// <summary>
        /// checks if one impacted preset is read only
        /// </summary>
        public static bool RecurseIsReadOnly(FolderElement i_elt)
        {
            // True if this element or any descendant is read-only; folders themselves are never
            // read-only.
            if (i_elt.IsReadOnly)
            {
                return true;
            }
            if (i_elt.m_subFolders != null)
            {
                foreach (FolderElement p in i_elt.m_subFolders)
                {
                    if (RecurseIsReadOnly(p))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// remove the folder
        /// </summary>
        public bool RemoveFolder()
        {
            string vPath = FullPath;

            // if it doesn't exist => OK 
            if (!Directory.Exists(vPath))
            {
                // A missing directory reports false, the same as a failed delete.
                return false;
            }

            // a read only preset forbids remove from disk
            if (RecurseIsReadOnly(this))
            {
                return false;
            }

            // Delete the folder
            try
            {
                // Deletes the directory and all its contents from disk, but leaves this element in
                // its parent's SubFolders.
                Directory.Delete(vPath, true);
                return true;
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// move a folder or file to another dir
        /// </summary>
        public bool Move(FolderElement i_eltNewParent)
        {
            // A move keeps the current stored name.
            return MoveOrRename(i_eltNewParent, m_strStoragePath);
        }

        /// <summary>
        /// rename a folder or file
        /// </summary>
        public bool Rename(string i_strNewStorage)
        {
            return MoveOrRename(m_parentFolderElement, i_strNewStorage);
        }

        /// <summary>
        /// move a folder or file to another dir,
        /// or rename a folder or a file
        /// </summary>
        /// <returns>false if target exist or operation failed</returns>
        public bool MoveOrRename(FolderElement i_eltNewParent,
                              string i_strNewStorage)
        {
            // refuse moving if target exists
            var searchtarget = i_eltNewParent.GetFolderElement(i_strNewStorage);
            // GetFolderElement matches names exactly. A target that differs only in case or
            // extension passes here and is left to the disk checks below.
            if (searchtarget != null)
            {
                return false;
            }

            // get old path
            string sOldStoragePath = FullPath;
            // Both old paths must be captured before the name and parent change below, because
            // FullPath and GetFilePath are rebuilt from them on each call.
            string sOldFilePath = GetFilePath();
            FolderElement vOldParent = m_parentFolderElement;
            string sOldStorageName = m_strStoragePath;
            int vOldIndex = vOldParent.m_subFolders != null ? vOldParent.m_subFolders.IndexOf(this) : -1;

            // remove from old parent
            if (!m_parentFolderElement.RemoveElement(this))
            {
                return false;
            }

            // update name and parent
            StorageName = i_strNewStorage;
            // The StorageName property also renamed the preset data. The parent is set on the
            // field so that the paths computed below point at the new location.
            m_parentFolderElement = i_eltNewParent;
            // add to new parent
            i_eltNewParent.AddElement(this);

            // update absolute paths in structure
            // and perform IO on disk
            string sNewStoragePath = null;
            // A file's new path comes from GetFilePath, which forces the .preset extension; a
            // directory's comes from FullPath.
            string sNewFilePath = GetFilePath();

            if (m_presetDataObject != null)
            {
                // for a file

                // check new file does not already exist
                if (File.Exists(sNewFilePath))
                {
                    RestoreLocation(vOldParent, sOldStorageName, vOldIndex);
                    return false;
                }
                // check old file doesn't exist
                if (!File.Exists(sOldFilePath))
                {
                    RestoreLocation(vOldParent, sOldStorageName, vOldIndex);
                    return false;
                }

                try
                {
                    // try a file rename
                    File.Move(sOldFilePath, sNewFilePath);

                    // response to rename
                    PresetDataObject.Rename(sNewFilePath);
                    OnPropertyChanged("DisplayName");
                }
                catch
                {
                    // finally keeps old name
                    RestoreLocation(vOldParent, sOldStorageName, vOldIndex);
                    return false;
                }
            }
            else
            {
                // for a directory

                sNewStoragePath = FullPath;

                // check new dir does not already exist
                if (Directory.Exists(sNewStoragePath))
                {
                    RestoreLocation(vOldParent, sOldStorageName, vOldIndex);
                    return false;
                }
                // check old dir exists
                if (!Directory.Exists(sOldStoragePath))
                {
                    RestoreLocation(vOldParent, sOldStorageName, vOldIndex);
                    return false;
                }

                try
                {
                    Directory.Move(sOldStoragePath, sNewStoragePath);
                }
                catch
                {
                    RestoreLocation(vOldParent, sOldStorageName, vOldIndex);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// puts the element back under its previous parent with its previous name
        /// </summary>
        private void RestoreLocation(FolderElement i_eltOldParent, string i_strOldStorage, int i_oldIndex)
        {
            m_parentFolderElement.RemoveElement(this);
            StorageName = i_strOldStorage;
            m_parentFolderElement = i_eltOldParent;
            if (i_eltOldParent.m_subFolders != null && i_oldIndex >= 0 && i_oldIndex <= i_eltOldParent.m_subFolders.Count)
            {
                i_eltOldParent.m_subFolders.Insert(i_oldIndex, this);
            }
            else
            {
                i_eltOldParent.AddElement(this);
            }
        }
        public override string ToString()
        {
            return DisplayName;
        }

        #region class datamembers

        /// <summary>
        /// a unique identifier for preset.
        /// </summary>
        int m_uuid;
        /// <summary>
        /// name in storage. It is the folder or the file name,
        /// with the extension
        /// </summary>
        string m_strStoragePath;
        /// <summary>
        /// modified or not
        /// </summary>
        bool m_isModified;
        /// <summary>
        /// container
        /// </summary>
        FolderElement m_parentFolderElement;
        /// <summary>
        /// children
        /// </summary>
        List<FolderElement> m_subFolders;

        /// <summary>
        /// incremental unique id
        /// </summary>
        static int s_uuidNext = 1;

        /// <summary>
        /// data when it is a file
        /// </summary>
        PresetDataObject m_presetDataObject;
        bool _isEditingName;
        #endregion

        #region binded properties
        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        /// <summary>
        /// Registered without metadata, so IsOpen defaults to false until a constructor sets it.
        /// </summary>
        public static DependencyProperty IsOpenProperty = DependencyProperty.Register("IsOpen", typeof(bool), typeof(FolderElement));
        #endregion
    }

    /// <summary>
    /// The command RoutedCommand type
    /// </summary>
    public class PresetCommand : RoutedCommand
    {
        public PresetCommand(PresetCommandType commandType)
        {
            CommandType = commandType;
        }

        public PresetCommandType CommandType { get; private set; }
    }
}
