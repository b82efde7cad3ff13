using System;
using PelveNex.CorrectionEngine.Interfaces.Image;

namespace PelveNex.CorrectionEngine.Image
{
    public partial class ImageIO
    {
        /// <summary>
        /// Identifies a file by its content; a missing or unreadable file is FileFormatUnknown.
        /// </summary>
        public FileFormat GetFileFormat(string path)
        {
            return (FileFormat)(int)LandeZa.Engine.GetFileFormat(path);
        }

        /// <summary>
        /// Identifies a file by its name extension only.
        /// </summary>
        public FileFormat GetFileFormatFromExtension(string path)
        {
            return (FileFormat)(int)LandeZa.Engine.GetFileFormatFromExtension(path);
        }
    }
}
