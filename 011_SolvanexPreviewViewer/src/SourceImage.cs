/*
 * Adapts a customize-context source and its associated item into the image interface the viewer
 * uses, exposing path, size, metadata, rotation, settings and thumbnail. The constructor checks
 * its dependencies and requires the item's source to be a file source. It wraps the source
 * settings in validated settings and creates the preview source from the file path and cafId.
 * Display rotation combines the user rotation stored on the item with the EXIF rotation. Rotation
 * changes from the context source or the UserRotation setter are re-raised with old and new
 * display rotations, and settings changes are re-raised as SettingsChanged.
 */
namespace Solvanex.Preview.Viewer
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Media.Imaging;

    using LandeZa.OpticsPro.CorrectionEngine.Settings;
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.Helpers;
    using LandeZa.OpticsPro.Interfaces.Metadata;
    using LandeZa.OpticsPro.Interfaces.Thumbnail;
    using LandeZa.OpticsPro.Interfaces.UI;

    using PelveNex.CorrectionEngine.Metadata;
    using PelveNex.CorrectionEngine.Settings.Interfaces;
    using PelveNex.UI;

    using Solvanex.Preview.Interfaces.Factories;
    using Solvanex.Viewer.Interfaces.Helpers;
    using Solvanex.Viewer.Interfaces.Image;

    public class SourceImage : ISourceImage, IHasThumbnail
    {
        /// <summary>
        /// Supplies the associated item, its live source settings and rotation notifications.
        /// </summary>
        private readonly ICustomizeContextSource source;
        private readonly IDopItem dopItem;

        private readonly IDOPMetadata metadata;

        private readonly IExifHelper exifHelper;
        private readonly IRotationHelper rotationHelper;

        private readonly IThumbnailService thumbnailService;

        /// <summary>
        /// Captured at construction, so the same instance is subscribed in RegisterEvents and
        /// unsubscribed in UnregisterEvents.
        /// </summary>
        private readonly ICorrectionSettings correctionSettings;

        /// <summary>
        /// Wraps the item and the source settings with ValidatorCompatibility.Refine, and is what
        /// ValidatedCorrectionSettings returns.
        /// </summary>
        private readonly ICorrectionSettings validatedSettings;

        /// <summary>
        /// The display rotation last reported by RaiseRotationChanged, used as the old value in the
        /// next notification.
        /// </summary>
        private ImageRotation previousRotation;

        /// <summary>
        /// Uses the shared RotationHelper.Instance as the rotation helper.
        /// </summary>
        public SourceImage(ICustomizeContextSource source, IExifHelper exifHelper, IPreviewSourceFactory previewSourceFactory, ICorrectionSettingsService correctionSettingsService, IThumbnailService thumbnailService)
            : this(source, exifHelper, previewSourceFactory, correctionSettingsService, PelveNex.UI.RotationHelper.Instance, thumbnailService)
        {
        }

        public SourceImage(ICustomizeContextSource source, IExifHelper exifHelper, IPreviewSourceFactory previewSourceFactory, ICorrectionSettingsService correctionSettingsService, IRotationHelper rotationHelper, IThumbnailService thumbnailService)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            if (source.AssociatedItem == null)
            {
                throw new ArgumentException("source.AssociatedItem");
            }

            if (exifHelper == null)
            {
                throw new ArgumentNullException("exifHelper");
            }

            if (previewSourceFactory == null)
            {
                throw new ArgumentNullException("previewSourceFactory");
            }

            if (correctionSettingsService == null)
            {
                throw new ArgumentNullException("correctionSettingsService");
            }

            if (rotationHelper == null)
            {
                throw new ArgumentNullException("rotationHelper");
            }

            if (thumbnailService == null)
            {
                throw new ArgumentNullException("thumbnailService");
            }
            
            this.source = source;
            this.dopItem = this.source.AssociatedItem;

            var fileSource = this.dopItem.Source as IDopFileSource;
            if (fileSource == null)
            {
                throw new ArgumentException("DopItem's source is null or not an implementation of IDopFileSource");
            }

            this.correctionSettings = this.source.SourceSettings;
            this.validatedSettings = new ValidatedSettings(this.dopItem, this.source.SourceSettings, correctionSettingsService, ValidatorCompatibility.Refine);

            this.exifHelper = exifHelper;
            this.rotationHelper = rotationHelper;
            this.thumbnailService = thumbnailService;

            // The item's source is also cast to IDopMetadataHolder here, which throws
            // InvalidCastException if it does not implement it.
            this.metadata = ((IDopMetadataHolder)this.dopItem.Source).Metadata;

            // Computed after the helpers and metadata are set, since Rotation reads the EXIF
            // rotation through them.
            this.previousRotation = this.Rotation;

            // Needs dopItem already set, because ImagePath reads the file source's FullPath.
            this.PreviewSource = previewSourceFactory.Create(this.ImagePath, fileSource.CafId);

            // Subscriptions come last, once every field the handlers read has been assigned.
            this.RegisterEvents();
        }

        public event ValueChangedHandler<ImageRotation> RotationChanged;

        public event ValueChangedHandler<ICorrectionSettings> SettingsChanged;

        public string ImagePath
        {
            get
            {
                return ((IDopFileSource)this.dopItem.Source).FullPath;
            }
        }

        public IPreviewSource PreviewSource { get; private set; }

        public Size Size
        {
            get
            {
                // A missing width or height in the metadata reads as 0.
                return new Size(this.metadata.Width.GetValueOrDefault(), this.metadata.Height.GetValueOrDefault());
            }
        }

        /// <summary>
        /// This explicit interface member returns the source's current settings object, while the
        /// public CorrectionSettings below returns the item's settings dictionary.
        /// </summary>
        ICorrectionSettings ISourceImage.CorrectionSettings
        {
            get
            {
                return this.source.SourceSettings;
            }
        }

        public ICorrectionSettings ValidatedCorrectionSettings
        {
            get
            {
                return this.validatedSettings;
            }
        }

        public ImageRotation ExifRotation
        {
            get
            {
                // A missing metadata rotation is passed to the EXIF helper as its default value.
                return this.exifHelper.GetRotationFromExif(this.metadata.Rotation.GetValueOrDefault());
            }
        }

        public ImageRotation UserRotation
        {
            get 
            {
                return this.dopItem.Rotation;
            }

            set
            {
                // Only a real change is stored and raised, and the event carries display rotations
                // that combine the user rotation with the EXIF rotation.
                if (this.dopItem.Rotation != value)
                {
                    var previousRotation = this.Rotation;
                    this.dopItem.Rotation = value;
                    this.RotationChanged.Raise(previousRotation, this.Rotation);
                }
            }
        }

        public IDOPMetadata Metadata
        {
            get
            {
                return this.metadata;
            }
        }

        public ImageRotation Rotation
        {
            get 
            {
                return this.rotationHelper.ComputeDisplayRotation(this.UserRotation, this.ExifRotation);
            }
        }

        public IDictionary<string, object> CorrectionSettings => this.dopItem.Settings;

        public void Dispose()
        {
            this.UnregisterEvents();
            // The preview source is disposed only when it implements IDisposable.
            if (this.PreviewSource is IDisposable disposable)
            {
                disposable.Dispose();
            }
        }

        public T GetExifValueOrDefault<T>(ExifKey key, T defaultValue)
        {
            throw new NotSupportedException();
        }

        public IThumbnail GetThumbnail()
        {
            // The item itself must implement IHasThumbnail, or the cast throws.
            return this.thumbnailService.GetThumbnail((IHasThumbnail)this.dopItem);
        }

        private void RegisterEvents()
        {
            this.source.RotationChanged += this.RaiseRotationChanged;
            this.correctionSettings.SettingsChanged += this.RaiseSettingsChanged;
        }

        private void UnregisterEvents()
        {
            this.source.RotationChanged -= this.RaiseRotationChanged;
            this.correctionSettings.SettingsChanged -= this.RaiseSettingsChanged;
        }

        private void RaiseSettingsChanged(ICorrectionSettings settings)
        {
            // No previous settings are tracked, so the old value is passed as null.
            this.SettingsChanged.Raise(null, settings);
        }

        private void RaiseRotationChanged()
        {
            // Refreshed after raising, so the next notification starts from the rotation just
            // reported.
            this.RotationChanged.Raise(this.previousRotation, this.Rotation);
            this.previousRotation = this.Rotation;
        }
    }
}
