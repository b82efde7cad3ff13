/*
 * Carries a set of file sources together with a destination path for copy or move commands,
 * through ICopyMoveFilesCommandParam. Both values are stored exactly as passed, with no null
 * checks and without copying the sequence.
 */
using System.Collections.Generic;
using LandeZa.OpticsPro.Interfaces;

namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.Editing
{
    class CopyMoveFilesCommandParam : ICopyMoveFilesCommandParam
    {
        private readonly string destinationPath;
        private readonly IEnumerable<IDopFileSource> items;

        public CopyMoveFilesCommandParam(IEnumerable<IDopFileSource> items, string destinationPath)
        {
            this.items = items;
            this.destinationPath = destinationPath;
        }

        public string DestinationPath
        {
            get { return destinationPath; }
        }

        public IEnumerable<IDopFileSource> Items
        {
            get { return items; }
        }
    }
}
