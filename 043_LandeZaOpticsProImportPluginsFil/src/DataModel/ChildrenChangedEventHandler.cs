/*
 * Callback signature for a batch of directory models added to or removed from a parent.
 */
using System.Collections.Generic;

namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.DataModel
{
    public delegate void ChildrenChangedEventHandler(ChildrenChangedType type, IEnumerable<DirectoryModel> items);
}
