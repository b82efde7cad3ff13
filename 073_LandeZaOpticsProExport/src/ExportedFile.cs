/*
 * Represents one file queued for export: its path, display name, a lazily decoded thumbnail, the
 * result of exporting it, an arbitrary user object and the exporter whose session lists it. The
 * Path and ExportResult setters pass PropertyChanged and an expression selecting the property to
 * PropertyChangedExtension.Notify. ExportSession assigns ExportResult from its worker thread while
 * exporting. Remove reaches back through the exporter's session to drop this entry from the shared
 * list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Windows.Media.Imaging;
using PelveNex.DataBinding.Extensions;

namespace LandeZa.OpticsPro.Export
{
    public class ExportedFile : INotifyPropertyChanged
    {
        ///////////////////////////////////////////////////////////////////////////////////////////
        //// Data members

        #region Fields

        private string path = string.Empty;
        private ExportResult result;
        private BitmapSource source;
        private object userData;
        private IExporter exporter;
     
        #endregion // Fields

         ///////////////////////////////////////////////////////////////////////////////////////////
        //// Events

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion // Events

        ///////////////////////////////////////////////////////////////////////////////////////////
        //// Construction / Destruction

        #region Construction / Destruction

        public ExportedFile(string filePath, IExporter exporter)
        {
            // Assigned through the property, so Notify runs while PropertyChanged is still null,
            // since no handler can be attached during construction.
            this.Path = filePath;
            this.Exporter = exporter;
        }

        #endregion // Construction / Destruction

        ///////////////////////////////////////////////////////////////////////////////////////////
        //// Public interface.

        #region Properties

        public IExporter Exporter
        {
            get
            {
                return exporter;
            }
            set
            {
                exporter = value;
            }
        }

        public string Path
        {
            get { return path; }
            set { path = value; PropertyChangedExtension.Notify(this.PropertyChanged, () => this.Path); }
        }

        public object UserData
        {
            get
            {
                return this.userData;
            }
            set
            {
                this.userData = value;
            }
        }

        public string Name
        {
            // Derived from Path on each read, e.g. a Path ending in "photos/a.jpg" gives "a.jpg".
            get { return System.IO.Path.GetFileName(Path); }
        }

        public BitmapSource Thumbnail
        {
            get
            {
                // Decoded on the first read and cached, then returned on every later read. Path
                // must form an absolute URI, or the Uri constructor throws.
                if (this.source == null)
                {
                    BitmapImage image = new BitmapImage();
                    image.BeginInit();
                    image.UriSource = new Uri(Path);
                    // Only the width is set, so the height keeps the aspect ratio: a 4000x3000
                    // image decodes to 200x150.
                    image.DecodePixelWidth = 200;
                    image.EndInit();
                    this.source = image;
                }
                return this.source;
            }
        }

        public ExportResult ExportResult
        {
            get { return this.result; }
            set { this.result = value; PropertyChangedExtension.Notify(this.PropertyChanged, () => this.ExportResult); }
        }
        #endregion Properties

        public void Remove()
        {
            // Without an exporter nothing happens; otherwise the entry leaves the session's list
            // and the session's default collection view is refreshed.
            if (exporter != null)
            {
                exporter.Session.Files.Remove(this);
                exporter.Session.RefreshList();
            }
        }
    }
}
