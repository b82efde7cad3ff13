/*
 * Builds an in-memory photo item from a file on disk. FromPath creates one DopMetadataMemory and
 * gives it to a new DopFileSourceMemory, so the metadata loader and the calibration flag both
 * write into that same object. The method reads the file format and image info through the ImageIO
 * singleton and matches the Exif against calibration profiles. It then asks the camera body
 * restriction whether the body is calibrated, and releases the image before the loader runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using LandeZa.OpticsPro.Activation.Restrictions;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Lists;
using LandeZa.OpticsPro.Interfaces.Metadata;
using LandeZa.OpticsPro.Interfaces.Thumbnail;
using PelveNex.CorrectionEngine.Image;
using PelveNex.Extensibility;
using PelveNex.Profiles.Interfaces;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.DataModels.Memory
{
    public class DopItemMemory : IDopItem, IHasThumbnail, INotifyPropertyChanged
    {
        /// <summary>
        /// Private, so items of this class are made through FromPath. The PostSharp contract
        /// attributes check both arguments before the body runs.
        /// </summary>
        private DopItemMemory([Required] string fullPath, [NotNull] DopFileSourceMemory dopFileSourceMemory)
        {
            // Only the last path segment is kept. For example, C:\Photos\IMG_01.NEF gives
            // IMG_01.NEF.
            Name = System.IO.Path.GetFileName(fullPath);
            Source = dopFileSourceMemory;
        }

        public static DopItemMemory FromPath(string fullPath, [NotNull] IMetadataLoader metadataLoader)
        {
            // This single instance is shared: the source holds it, the loader fills it, and
            // SetBodyCalibrated writes to it.
            var dopMetadataMemory = new DopMetadataMemory();
            var dopFileSourceMemory = new DopFileSourceMemory(fullPath, dopMetadataMemory);
            var profilesManager = PelveNex.Extensibility.ServiceLocatorHelperExtension.ServiceLocator(PelveNex.Extensibility.Services.Helper).GetModule<IProfilesManager>();
            var format = PelveNex.SingletonProviderBase<PelveNex.CorrectionEngine.Image.ImageIO, PelveNex.CorrectionEngine.Image.ImageIO>.Instance.GetFileFormat(fullPath);
            // Loads image info only, using the reader chosen by the format from the line above.
            // The returned image is disposed in the finally block once its Exif has been read.
            PelveNex.CorrectionEngine.Interfaces.Image.IImage image = PelveNex.SingletonProviderBase<PelveNex.CorrectionEngine.Image.ImageIO, PelveNex.CorrectionEngine.Image.ImageIO>.Instance.LoadInfoImage(fullPath, format, LoadImageOptions.Default);
            bool isBodyCalibrated;

            try
            {
                IList<PelveNex.CorrectionEngine.Interfaces.Calibration.IProfile> profiles;

                // CafId is set only when exactly one profile matches. Zero or two matches leave it
                // untouched, so an ambiguous match assigns nothing.
                if ((profiles = profilesManager.GetProfiles(image.Exif)).Count == 1)
                {
                    dopFileSourceMemory.CafId = profiles[0].Id;
                }

                // Computed while the image is still open, because it needs the Exif. The flag is
                // held in a local and written to the metadata later.
                isBodyCalibrated = PelveNex.SingletonProviderBase<LandeZa.OpticsPro.Activation.Restrictions.CameraBodyRestriction, LandeZa.OpticsPro.Activation.Restrictions.CameraBodyRestriction>.Instance.IsBodyCalibrated(image.Exif, format);
            }
            finally
            {
                // Runs even if the profile lookup or the calibration check throws. In that case
                // the exception leaves FromPath, no item is returned and the loader is not called.
                // The null check stops a null image from raising a second exception here.
                if(image !=null)
                    ((IDisposable)image).Dispose();
            }

            // Load runs after the image is released. SetBodyCalibrated runs after Load, so the
            // flag computed above is the last value written to IsBodyCalibrated.
            metadataLoader.Load(dopFileSourceMemory);
            dopMetadataMemory.SetBodyCalibrated(isBodyCalibrated);
            return new DopItemMemory(fullPath, dopFileSourceMemory);
        }
        #region IDopItem Members

        public event ItemDeletedHandler ItemDeleted;

        public event ItemDeletingHandler ItemDeleting;

        public event SourceChangedHandler SourceChanged;

        public string Name { get; set; }

        public IDopSource Source { get; private set; }

        public bool CanProcess { get; private set; }

        public event Action RotationChanged;

        /// <summary>
        /// Reports true for every item, whatever the loader found.
        /// </summary>
        public bool HasMetadata
        {
            get { return true; }
        }

        public IEnumerable<string> Errors
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        #endregion IDopItem Members

        #region IHasThumbnail Members

        public IThumbnail GetThumbnail()
        {
            throw new NotImplementedException();
        }

        #endregion IHasThumbnail Members

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion INotifyPropertyChanged Members

        #region IDopItem Members

        public BatchStatus ProcessingStatus
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public CannotProcessReason? CannotProcessReason
        {
            get { throw new NotImplementedException(); }
        }

        public DateTime CreationDate
        {
            get { throw new NotImplementedException(); }
        }

        public DateTime ModificationDate
        {
            get { throw new NotImplementedException(); }
        }

        public Rating Rating
        {
            get { return Rating.Nothing; }
            set { throw new NotImplementedException(); }
        }

        public ImageRotation Rotation
        {
            get { return ImageRotation.None; }
            set { throw new NotImplementedException(); }
        }

        public LandeZa.OpticsPro.Interfaces.ICorrectionSettings Settings
        {
            get { throw new NotImplementedException(); }
        }

        public Guid Guid
        {
            get { throw new NotImplementedException(); }
        }

        public bool MustSaveSidecar
        {
            get { throw new NotImplementedException(); }
        }

        public string NameWithoutExtension
        {
            get { throw new NotImplementedException(); }
        }

        public int ThreadChangingSource
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public bool Save()
        {
            throw new NotImplementedException();
        }

        #endregion IDopItem Members

        public int GetInsertionOrder(IDopProjectList currentList)
        {
            throw new NotImplementedException();
        }

        public void RaiseItemDeleted()
        {
            throw new NotImplementedException();
        }

        public void RaiseItemDeleting(System.ComponentModel.CancelEventArgs args)
        {
            throw new NotImplementedException();
        }

        public void RaiseSourceChanged()
        {
            throw new NotImplementedException();
        }
    }
}
