// Stand-in for the native LandeZa image engine's file identification: it recognises a file by its
// first bytes (JPEG, TIFF; a TIFF named .dng is DNG) and by its extension.
namespace LandeZa
{
    using System;
    using System.IO;

    /// <summary>Native file format numbers; they match PelveNex.CorrectionEngine.Interfaces.Image.FileFormat.</summary>
    public enum FileFormat
    {
        Unknown = -1,
        JPEG = 0,
        TIFF = 1,
        DNG = 3,
        CR2 = 5,
        NEF = 7,
    }

    public static class Engine
    {
        /// <summary>The stand-in computes on the CPU only: no GPU or OpenCL device.</summary>
        public static bool GpuAvailable
        {
            get { return false; }
        }

        public static bool OpenClAvailable
        {
            get { return false; }
        }

        public static FileFormat GetFileFormat(string path)
        {
            if (!File.Exists(path))
            {
                return FileFormat.Unknown;
            }

            var head = new byte[4];
            using (var stream = File.OpenRead(path))
            {
                if (stream.Read(head, 0, 4) < 4)
                {
                    return FileFormat.Unknown;
                }
            }

            if (head[0] == 0xFF && head[1] == 0xD8 && head[2] == 0xFF)
            {
                return FileFormat.JPEG;
            }

            bool tiff = (head[0] == 0x49 && head[1] == 0x49 && head[2] == 0x2A && head[3] == 0)
                        || (head[0] == 0x4D && head[1] == 0x4D && head[2] == 0 && head[3] == 0x2A);
            if (tiff)
            {
                FileFormat byName = GetFileFormatFromExtension(path);
                return byName == FileFormat.Unknown || byName == FileFormat.JPEG ? FileFormat.TIFF : byName;
            }

            return FileFormat.Unknown;
        }

        public static FileFormat GetFileFormatFromExtension(string path)
        {
            switch ((Path.GetExtension(path) ?? string.Empty).ToLowerInvariant())
            {
                case ".jpg":
                case ".jpeg":
                    return FileFormat.JPEG;
                case ".tif":
                case ".tiff":
                    return FileFormat.TIFF;
                case ".dng":
                    return FileFormat.DNG;
                case ".cr2":
                    return FileFormat.CR2;
                case ".nef":
                    return FileFormat.NEF;
                default:
                    return FileFormat.Unknown;
            }
        }
    }
}
