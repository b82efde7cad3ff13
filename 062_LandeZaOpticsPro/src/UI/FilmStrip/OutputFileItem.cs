/*
 * Builds a menu label from an output file path and keeps the path beside it.
 */
using System.IO;

namespace LandeZa.OpticsPro.UI.FilmStrip
{
    public class OutputFileItem
    {
        public OutputFileItem(string path)
        {
            // For out/shot_1.jpg this gives JPG ( shot_1 ); a path with no extension makes
            // Substring(1) throw.
            DisplayName = Path.GetExtension(path).Substring(1).ToUpper() + " ( " + Path.GetFileNameWithoutExtension(path) + " )";
            // _ => display as _ in the menu
            DisplayName = DisplayName.Replace("_", "__");
            Fullpath = path;
        }

        public string DisplayName { get; private set; }
        public string Fullpath { get; private set; }
    }
}
