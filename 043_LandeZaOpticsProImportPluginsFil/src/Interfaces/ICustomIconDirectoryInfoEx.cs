/*
 * Contract for directory items that supply their own bitmap icon.
 */
using System.Drawing;

namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.Interfaces
{
    public interface ICustomIconDirectoryInfoEx
    {
        Bitmap Icon { get; }
    }
}
