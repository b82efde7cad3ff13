/*
 * Packs one crash into a zip archive. The zippables handed in are the report's parts. Those
 * offering files add files from disk, and those offering in-memory contents add named text
 * entries. The first one that is a crash description supplies product data, the exception pattern
 * and the archive comment. The archive is built afresh for each save, either to ReportFileName on
 * disk or into a byte array, and disposing the report disposes every zippable.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Solvanex.CrashHandler.Interfaces;
using PelveNex.Extensions;
using PelveNex.Helpers;
using PelveNex.Logger;
using PelveNex.Logger.Extension;
using Ionic.Zip;
using Ionic.Zlib;

namespace Solvanex.CrashHandler.Report
{
    public class CrashReport : ICrashReport
    {
        private readonly ICrashDescription crashDescription;
        private readonly IZippable[] zippables;
        private readonly ICrashInfo crashInfo;

        public CrashReport(string fileName, ICrashInfo crash, IEnumerable<IZippable> zippables)
        {
            if (crash == null)
                throw new ArgumentNullException("crash");

            if (zippables == null)
                throw new ArgumentNullException("zippables");

            ReportFileName = fileName;
            crashInfo = crash;
            // The sequence is copied once because the caller may pass a lazy projection. Without
            // the copy, each enumeration would create new zippables, and Dispose would release
            // different objects from those that were zipped.
            this.zippables = zippables.ToArray();
            // May be null when no zippable is a crash description; the product and comment
            // properties below fall back to fixed values in that case.
            crashDescription = this.zippables.OfType<ICrashDescription>().FirstOrDefault();
        }
        #region ICrashReport Members

        public string Email
        {
            get
            {
                return crashInfo.Email;
            }
            set
            {
                crashInfo.Email = value;
            }
        }

        public string ExceptionPattern
        {
            get
            {
                return crashDescription.ExceptionPattern;
            }
        }

        public string ProcessName
        {
            get { return crashInfo.CrashProcess.ProcessName; }
        }

        public string Platform
        {
            get { return "Win"; }
        }

        public string ProductName
        {
            get
            {
                if (crashDescription == null)
                    return "LandeZa OpticsPro";

                return crashDescription.ProductName;
            }
        }

        public string ProductVersion
        {
            get
            {
                if (crashDescription == null)
                    return "Unknown";

                return crashDescription.ProductVersion;
            }
        }

        public string ReportFileName { get; private set; }

        public string UserComments
        {
            get
            {
                return crashInfo.UserComments;
            }
            set
            {
                crashInfo.UserComments = value;
            }
        }

        public string ZipComments
        {
            get
            {
                if (crashDescription == null)
                    return String.Empty;

                return crashDescription.ZipComments;
            }
        }

        /// <summary>
        /// Builds the archive in memory and returns null when building or writing it failed, the
        /// error having been logged.
        /// </summary>
        public byte[] GetBinaryReport()
        {
            using (var memoryStream = new MemoryStream())
            {
                if (Save(memoryStream))
                    return memoryStream.ToArray();
            }
            return null;
        }

        /// <summary>
        /// Ensures the target folder exists, then writes the archive there; any failure is logged
        /// and reported as false rather than thrown.
        /// </summary>
        public bool Save()
        {
            try
            {
                using (var zipFile = CreateZipFile())
                {
                    DirectoryHelper.Instance.TryCreateDirectory(Path.GetDirectoryName(ReportFileName));
                    zipFile.Name = ReportFileName;
                    zipFile.Save();
                }
            }
            catch (Exception ex)
            {
                OpticsProLogExtension.CrashHandler(Log.Helper).Error(ex, "CrashReport: Could not save zip file here {0}", ReportFileName);
                return false;
            }
            return true;
        }

        private bool Save(MemoryStream outputStream)
        {
            try
            {
                using (var zipFile = CreateZipFile())
                {
                    zipFile.Save(outputStream);
                }
            }
            catch (Exception e)
            {
                OpticsProLogExtension.CrashHandler(Log.Helper).Error(e, "CrashReport: Could not write zip file into memory stream");
                return false;
            }
            return true;
        }

        #endregion

        /// <summary>
        /// Files from disk go to the archive root and take a new entry name only when the pair's
        /// value is non-empty. In-memory contents are added under their key. The comment is set
        /// last from ZipComments, and the caller owns and disposes the returned archive.
        /// </summary>
        private ZipFile CreateZipFile()
        {
            ZipFile file = new ZipFile { CompressionLevel = CompressionLevel.BestCompression };
            foreach (var zippable in zippables.OfType<IFileZippable>())
            {
                foreach (var filePair in zippable.Files)
                {
                    var entry = file.AddFile(filePair.Key, string.Empty);
                    if (!String.IsNullOrEmpty(filePair.Value))
                        entry.FileName = filePair.Value;
                }
            }

            foreach (var zippable in zippables.OfType<IMemoryZippable>())
            {
                foreach (var fileContent in zippable.Contents)
                {
                    file.AddEntry(fileContent.Key, fileContent.Value);
                }
            }
            file.Comment = ZipComments;
            return file;
        }

        #region IDisposable Members

        /// <summary>
        /// The report owns its zippables, so they are released here and must not be used
        /// afterwards.
        /// </summary>
        public void Dispose()
        {
            foreach (var z in zippables)
                z.Dispose();
        }

        #endregion
    }
}
