/*
 * Constructor half of the folder handler, which creates its file watcher service from the injected
 * directory helper.
 */
using PelveNex.Extensibility.Attributes;
using PelveNex.Interfaces;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.DataModels.Handlers
{
    partial class DopFolderHandler
    {
        [ImportConstructor]
        DopFolderHandler([NotNull]IDirectoryHelper directoryHelper)
        {
            fileWatcherService = new FileWatcherService(directoryHelper);
        }
    }
}
