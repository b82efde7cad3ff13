// Stand-in for Microsoft.WindowsAPICodePack.Shell's known folders and shell libraries (Windows API
// Code Pack). Known folders give their usual place under the user's profile; Windows libraries
// (.library-ms files) don't exist without the Windows shell, so a library loads with no folder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Microsoft.WindowsAPICodePack.Shell
{
    public interface IKnownFolder
    {
        string Path { get; }
    }

    public static class KnownFolders
    {
        /// <summary>Where the user's library definitions (.library-ms) are kept.</summary>
        public static IKnownFolder Libraries
        {
            get { return new KnownFolder(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Microsoft", "Windows", "Libraries")); }
        }

        /// <summary>The user's favourite links (Explorer's Favorites).</summary>
        public static IKnownFolder Links
        {
            get { return new KnownFolder(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Links")); }
        }

        private class KnownFolder : IKnownFolder
        {
            public KnownFolder(string path)
            {
                Path = path;
            }

            public string Path { get; private set; }
        }
    }

    /// <summary>
    /// An icon given by the module holding it and its resource id.
    /// </summary>
    public struct IconReference
    {
        public IconReference(string moduleName, int resourceId)
            : this()
        {
            ModuleName = moduleName;
            ResourceId = resourceId;
        }

        public string ModuleName { get; private set; }

        public int ResourceId { get; private set; }
    }

    public class ShellFileSystemFolder
    {
        public ShellFileSystemFolder(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }
    }

    /// <summary>
    /// A Windows library: a named set of folders, one of which takes new files.
    /// </summary>
    public class ShellLibrary : IEnumerable<ShellFileSystemFolder>
    {
        private readonly List<ShellFileSystemFolder> folders = new List<ShellFileSystemFolder>();

        private ShellLibrary(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public int Count
        {
            get { return folders.Count; }
        }

        /// <summary>The folder that takes new files; null for a library with no folder.</summary>
        public string DefaultSaveFolder
        {
            get { return folders.Count > 0 ? folders[0].Path : null; }
        }

        public IconReference IconResourceId { get; private set; }

        /// <summary>
        /// Loads the library of that name from the user's libraries: without the Windows shell it
        /// has no folder.
        /// </summary>
        public static ShellLibrary Load(string libraryName, bool isReadOnly)
        {
            return new ShellLibrary(libraryName);
        }

        public IEnumerator<ShellFileSystemFolder> GetEnumerator()
        {
            return folders.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
