/*
 * Represents an executable as an application entry, keyed by its lower-cased path. The display
 * name and icon are read from the file on first access and then cached. Equality and hashing
 * depend only on that path. Only FileName, LastUsage and Version are data members, so a
 * deserialized instance starts with no display name or icon and reads them again when first asked.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization;
using System.Windows;
using LandeZa.OpticsPro.Export.OpenWith.Interfaces;
using PelveNex.Logger.Extension;
using Solvanex.Export.Common.Log;
using Microsoft.WindowsAPICodePack.Shell;

namespace LandeZa.OpticsPro.Export.OpenWith.Applications
{
    [DataContract]
    public class Application : IApplication
    {
        #region Fields
        private string m_DisplayName;
        private System.Windows.Media.Imaging.BitmapSource m_Icon;
        #endregion

        #region Construction
        public Application(string fileName)
            : this(fileName, null, null)
        {
        }
        public Application(string fileName, string displayName, Version version)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                // An empty string also ends up here, so callers get ArgumentNullException for both
                // null and empty paths.
                throw new ArgumentNullException("fileName");
            }

            // store params
            FileName = fileName.ToLowerInvariant();
            // A null or empty display name is allowed here; the DisplayName getter fills it in
            // from the file later.
            m_DisplayName = displayName;
            Version = version;
            // The timestamp is in UTC, both here and in SetLastUsage.
            LastUsage = DateTime.UtcNow;
        }
        #endregion

        #region Properties - IApplication
        public string DisplayName
        {
            get
            {
                // RetrieveDisplayName returns null when reading fails, so a failed lookup is
                // retried on every later access.
                if (string.IsNullOrEmpty(m_DisplayName))
                {
                    m_DisplayName = RetrieveDisplayName();
                }
                return m_DisplayName;
            }
        }
        [DataMember]
        public string FileName
        {
            get;
            private set;
        }
        public System.Windows.Media.Imaging.BitmapSource Icon
        {
            get
            {
                // Any exception from RetrieveIcon reaches the caller of Icon, and nothing is
                // cached in that case.
                if (m_Icon == null)
                {
                    m_Icon = RetrieveIcon();
                }
                return m_Icon;
            }
        }
        [DataMember]
        public DateTime LastUsage
        {
            get;
            private set;
        }
        [DataMember]
        public Version Version
        {
            get;
            private set;
        }
        #endregion

        #region Functions - IApplication
        public bool IsAvailable()
        {
            // File.Exists returns false for a directory or an inaccessible path, not only for a
            // deleted file.
            return File.Exists(FileName);
        }
        public void SetLastUsage()
        {
            LastUsage = DateTime.UtcNow;
        }
        #endregion

        #region Functions - IEquatable<IApplication>
        public bool Equals(IApplication other)
        {
            // by convention, Object.Equals(null) != true
            //               and Object.Equals(otherType) != false
            if (other == null)
            {
                return false;
            }

            // test equality
            return FileName.Equals(other.FileName);
        }
        public override bool Equals(object obj)
        {
            return Equals(obj as IApplication);
        }
        /// <summary>
        /// The hash uses the same lower-cased FileName as Equals, so equal instances hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            // essential to use the result of FileName.GetHashCode()
            // future instances should have the same hash code if their
            // FileName are the same
            return FileName.GetHashCode();
        }
        #endregion

        #region Functions - Private
        private System.Windows.Media.Imaging.BitmapSource RetrieveIcon()
        {
            // no use of try/catch as we do not want to absorb
            // exceptions. A false icon could be retrieve much
            // later than creation time.
            var thumbnail = ShellFile.FromFilePath(FileName).Thumbnail;
            thumbnail.CurrentSize = new Size(16, 16);
            thumbnail.FormatOption = ShellThumbnailFormatOption.IconOnly;
            var bitmap = thumbnail.BitmapSource;
            // Freezing makes the WPF bitmap read-only, so it can be used from threads other than
            // the one that created it.
            bitmap.Freeze();
            return bitmap;
        }
        private string RetrieveDisplayName()
        {
            string displayName = null;
            try
            {
                // A missing file makes this throw; the exception is logged below and null is
                // returned.
                var versionInfo = FileVersionInfo.GetVersionInfo(FileName);
                displayName = versionInfo.FileDescription;
                if (string.IsNullOrEmpty(displayName))
                {
                    displayName = versionInfo.ProductName;
                }
                // This is the last fallback, e.g. "c:\tools\viewer.exe" gives "viewer".
                if (string.IsNullOrEmpty(displayName))
                {
                    // this should never happen, but we never know. Under Windows 7, this only could happen
                    // if .exe does not contain a version resource.
                    displayName = Path.GetFileNameWithoutExtension(FileName);
                }
            }
            catch (Exception e)
            {
                Log.Helper.Export().Warn(e, "Unable to retrieve application information (application: {0})", FileName);
            }
            return displayName;
        }
        #endregion
    }
}
