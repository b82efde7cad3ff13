/*
 * Turns a preset directory on disk into a tree of FolderElement nodes under one RootElement, and
 * looks nodes up in that tree by id or by relative path. UpdatePresetData drives a refresh: it
 * clears the tree, then scans the directory recursively. Each sub-directory becomes a folder node
 * and each readable file with a supported extension becomes a preset node. A built-in
 * no-correction entry is then added at the root and the root's children are sorted. The static
 * PresetService supplies the supported extensions, reads preset files and provides that built-in
 * entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Presets;
using PelveNex.Extensibility;
using PelveNex.Logger.Extension;
using PelveNex.ViewModel;
using LandeZa.OpticsPro.Properties;

namespace LandeZa.OpticsPro.PresetManager
{
    using Services = PelveNex.Extensibility.Services;
    /// <summary>
    /// A root folder with functions to manage 
    /// folders and files in it
    /// </summary>
    public class PresetContainer : ViewModelBase
    {
        /// <summary>
        /// Top node of the tree: a folder whose base constructor creates the root directory if it
        /// is missing, and whose shown name comes from resources instead of the directory name.
        /// </summary>
        protected class RootElement : FolderElement
        {
            public RootElement(string rootPath)
                : base(null, rootPath, false, true, null, false)
            {
            }

            public override string DisplayName
            {
                get
                {
                    return Resources.Preset_MainFolderName;
                }

                // Ignores assignments so the resource name cannot be overwritten.
                set
                {
                }
            }
        }

        private static readonly IPresetService PresetService = Services.Helper.ServiceLocator().GetService<IPresetService>();

        private static readonly char[] FolderSeparators = { Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar };
        private readonly string presetPath;

        private readonly FolderElement root;

        /// <summary>
        /// Construction errors are logged, not rethrown, so root can stay null after a failure
        /// here.
        /// </summary>
        public PresetContainer(string presetContainerPath)
        {
            try
            {
                presetPath = presetContainerPath;
                root = new RootElement(presetPath);
            }
            catch (System.Exception e)
            {
                Log.Helper.Presets().Error(e, "PresetContainer Exception :" + e);
            }
        }

        /// <summary>
        /// Finds a preset element with a certain unique identifier.
        /// </summary>
        public FolderElement FindElement(int uuid)
        {
            return FolderElement.FindRecurse(uuid, root);
        }

        /// <summary>
        /// Finds a preset element with a certain path.
        /// </summary>
        public FolderElement FindElement(string path)
        {
            //  If path is equal to root, return root
            if (!string.IsNullOrEmpty(path))
            {
                // Trimming separators lets "C:\Presets\" match "C:\Presets", and the comparison
                // ignores case.
                var fullPath = Path.GetFullPath(path).Trim(FolderSeparators);
                var presetFullPath = Path.GetFullPath(presetPath).Trim(FolderSeparators);
                if (fullPath.Equals(presetFullPath, StringComparison.InvariantCultureIgnoreCase))
                {
                    return root;
                }
            }

            // The path is taken as relative to the root, one segment per level, matched
            // case-insensitively against storage names without extension; e.g. "Portraits/Warm"
            // finds the child "Portraits", then its child "Warm.preset". A null path yields an
            // empty list, so nothing is found.
            var arrPaths = path != null ? path.Split(FolderSeparators).ToList() : new List<string>();

            // All root children share the same segment list, which FindRecurse consumes through
            // ref; FirstOrDefault stops at the first match.
            var findResult = root.SubFolders.Select(x => FolderElement.FindRecurse(ref arrPaths, x))
                .FirstOrDefault(x => x != null);

            return findResult;
        }

        /// <summary>
        /// gets the root
        /// </summary>
        public FolderElement Root
        {
            get { return root; }
        }

        /// <summary>
        /// gets the root as a list
        /// </summary>
        public List<FolderElement> RootList
        {
            get
            {
                // A new list on every get.
                var vRetList = new List<FolderElement>();
                vRetList.Add(root);
                return vRetList;
            }
        }

        /// <summary>
        /// Cleans the element tree. Should be called before updating presets
        /// </summary>
        public void CleanRecurse()
        {
            FolderElement.CleanRecurse(root);
            RaisePropertyChanged(() => RootList);
        }

        /// <summary>
        /// Update presets.
        /// </summary>
        public void UpdatePresetData()
        {

            // Clearing first drops entries whose files were removed from disk since the last
            // build.
            CleanRecurse();
            BuildPresetsFromRoot();
            // Added after the disk scan so that AddElement skips it if a child with the same full
            // path already exists.
            AddDynamicFolderElement(new PresetDataObject(PresetService.NoCorrection.StoragePath, PresetService.NoCorrection));
            // Sorting runs without its own notification because RootList is raised right after.
            root.SortSubFolders(false);
            RaisePropertyChanged(() => RootList);
        }

        /// <summary>
        /// reads the tree of presets and feeds.
        /// </summary>
        protected void BuildPresetsFromRoot()
        {
            string[] rgPaths = Directory.GetFileSystemEntries(presetPath);
            foreach (var path in rgPaths)
            {
                BuildPresetsFromPathRecurse(path, root);
            }
        }

        public static FolderElement BuildPresetsFromPathRecurse(string path, FolderElement parent)
        {
            FolderElement vRetElt;

            // Any path that is not an existing file, including a missing one, goes down the folder
            // branch.
            if (!File.Exists(path))
            {
                vRetElt = BuildFolderElement(path, parent);
            }
            else
            {
                vRetElt = BuildPresetElement(path, parent);
            }

            return vRetElt;
        }

        private static FolderElement BuildFolderElement(string path, FolderElement parent)
        {
            string sStorageName = Path.GetFileName(path);
            // GetFileName is empty for a path ending in a separator.
            if (string.IsNullOrEmpty(sStorageName))
            {
                return null;
            }
            var newFolder = new FolderElement(parent, sStorageName, false, false, null, false);
            string[] entries = Directory.GetFileSystemEntries(path);
            // An empty directory is still shown, collapsed.
            if (entries.Length == 0)
            {
                newFolder.IsOpen = false;
                parent.AddElement(newFolder);
                return newFolder;
            }
            else
            {
                FolderElement e = null;
                foreach (string entryName in entries)
                {
                    // Each child attaches itself to newFolder; only the result for the last entry
                    // is kept in e.
                    e = BuildPresetsFromPathRecurse(entryName, newFolder);
                }
                // Kept when a supported file exists anywhere below it or it has any child node;
                // otherwise the whole subtree is left unattached.
                if (newFolder.ContainsAllowedPresets(PresetService.GetSupportedExtensions()))
                {
                    // The folder constructor opens folders, so they are closed here.
                    newFolder.IsOpen = false;
                    parent.AddElement(newFolder);
                    newFolder.SortSubFolders(false);
                    return e;
                }
                else
                {
                    return null;
                }
            }
        }

        private static FolderElement BuildPresetElement(string path, FolderElement parent)
        {
            // Unsupported files are skipped silently, unreadable ones with a warning.
            if (!PresetService.GetSupportedExtensions().Contains(Path.GetExtension(path)))
                return null;

            var preset = PresetService.ReadFromFile(path);
            if (preset == null)
            {
                Log.Helper.Presets().Warn("Unable to read preset '{0}'", path);
                return null;
            }
            var presetData = new PresetDataObject(Path.GetFileNameWithoutExtension(path), preset);
            string sStorageName = Path.GetFileName(path);
            // This constructor neither reads nor writes the file; the preset is named after the
            // file name without extension, while the storage name keeps it.
            var vRetElt = new FolderElement(parent, sStorageName, presetData);
            // Refused when the parent already holds a child with the same full path.
            if (!parent.AddElement(vRetElt))
            {
                return null;
            }
            return vRetElt;
        }

        private void AddDynamicFolderElement(PresetDataObject data)
        {
            if (data != null)
            {
                string sStorageName = data.Name;
                // Built with the three-argument constructor, so nothing is created on disk for
                // this entry.
                var folder = new FolderElement(root, sStorageName, data);
                root.AddElement(folder);
            }
        }
    }
}
