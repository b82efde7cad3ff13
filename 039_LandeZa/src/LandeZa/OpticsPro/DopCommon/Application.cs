namespace LandeZa.OpticsPro.DopCommon
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Windows;
    using System.Windows.Media.Imaging;

    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.UI;

    using PelveNex.Logger.Extension;
    using Solvanex.UI.Helpers;
    using Microsoft.WindowsAPICodePack.Shell;

    /// <summary>
    /// Represents an application that LandeZa OpticsPro can use to open an image.
    /// </summary>
    [DataContract]
    public class Application : IApplication
    {
        #region Private Fields
        private string displayName;

        private BitmapSource icon;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="Application"/> class.
        /// </summary>
        /// <param name="fileName">The file path of the application.</param>
        public Application(string fileName) :
            this(fileName, null, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Application"/> class.
        /// </summary>
        /// <param name="fileName">The file path of the application.</param>
        /// <param name="displayName">The display name.</param>
        /// <param name="version">The version.</param>
        /// <exception cref="System.ArgumentNullException">fileName cannot be null or empty</exception>
        public Application(string fileName, string displayName, Version version)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException("fileName");
            }

            // Since names are lower-cased here, Equals and GetHashCode on FileName ignore case
            // differences between paths.
            this.FileName = fileName.ToLowerInvariant(); // Force the file name in lower case to avoid any duplication
            this.displayName = displayName; // Keep the null value because we lazy-retrieve display name
            this.Version = version;
            // Stored in UTC, so callers comparing LastUsage should compare against UTC time.
            this.LastUsage = DateTime.UtcNow;
        }

        /// <summary>
        /// Gets the display name. If the display name was not set in constructor, it is retieved based on file.
        /// </summary>
        public string DisplayName
        {
            get
            {
                // Looked up lazily and cached. A lookup that returns an empty name is retried on
                // the next read.
                if (string.IsNullOrEmpty(this.displayName))
                {
                    this.displayName = this.RetrieveDisplayName();
                }

                return this.displayName;
            }
        }

        /// <summary>
        /// Gets the file path of the application.
        /// </summary>
        [DataMember]
        public string FileName { get; private set; }

        /// <summary>
        /// Gets the large image that is associated with the application.
        /// </summary>
        public BitmapSource Icon
        {
            get
            {
                if (this.icon == null)
                {
                    this.icon = this.RetrieveIcon();
                }

                return this.icon;
            }
        }

        /// <summary>
        /// Gets the last usage date/time of this application.
        /// </summary>
        [DataMember]
        public DateTime LastUsage { get; private set; }

        /// <summary>
        /// Gets the version of the application.
        /// </summary>
        [DataMember]
        public Version Version { get; private set; }

        /// <summary>
        /// Determines whether the application is still available (the filename is valid AND the file exists).
        /// </summary>
        /// <returns>True if the application is available, false otherwise.</returns>
        public bool IsAvailable()
        {
            return File.Exists(this.FileName);
        }

        /// <summary>
        /// Update the date of last application usage.
        /// </summary>
        public void SetLastUsage()
        {
            this.LastUsage = DateTime.UtcNow;
        }

        #region IEquatable

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// Equality is only managed for the FileName member.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>True if the current object is equal to the <paramref name="other"/> parameter; otherwise, false.</returns>
        public bool Equals(IApplication other)
        {
            if (other == null)
            {
                return false;
            }

            return this.FileName.Equals(other.FileName);
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as IApplication);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.</returns>
        public override int GetHashCode()
        {
            return this.FileName.GetHashCode();
        }

        #endregion

        #region Logic

        /// <summary>
        /// Retrieves the icon.
        /// </summary>
        /// <returns>The icon.</returns>
        private BitmapSource RetrieveIcon()
        {
            // A 16-unit icon scaled to the screen factor, for example 32 pixels at a factor of 2.
            double resolution = PelveNex.SingletonProviderBase<ScreenHelper, IScreenHelper>.Instance.ScaleFactor * 16;

            var iconExtractor = ShellFile.FromFilePath(this.FileName).Thumbnail;
            iconExtractor.CurrentSize = new Size(resolution, resolution);
            // IconOnly requests the file's icon rather than a rendered content thumbnail.
            iconExtractor.FormatOption = ShellThumbnailFormatOption.IconOnly;

            var thumbnailBs = iconExtractor.BitmapSource;

            // Otherwise the thumbnail stay locked when reloading via iconExtractor.CurrentSize
            thumbnailBs.Freeze();

            return thumbnailBs;
        }

        /// <summary>
        /// Retrieves the display name.
        /// </summary>
        /// <returns>The display name.</returns>
        private string RetrieveDisplayName()
        {
            // Falls back from FileDescription to ProductName and then to the bare file name, so
            // the result is never empty for a valid path.
            string displayName = null;

            // Cast an exception on Adobe DNG Converter 360
            try
            {
                var version = FileVersionInfo.GetVersionInfo(this.FileName);

                displayName = version.FileDescription;

                if (string.IsNullOrEmpty(displayName))
                {
                    displayName = version.ProductName;
                }
            }
            catch (Exception ex)
            {
                Log.Helper.DopCommon().Warn(ex, "Unable to retrieve application information (application: {0})", this.FileName);
            }

            if (string.IsNullOrEmpty(displayName))
            {
                displayName = Path.GetFileNameWithoutExtension(this.FileName);
            }

            return displayName;
        }

        #endregion Logic
    }
}
