/*
 * Presents one dop item whose source is a file as a source image. It builds one metadata object
 * per factory, wraps the item's correction settings in ValidatedSettings, and creates a preview
 * source for the file path in Original mode. The display rotation combines the item's user
 * rotation with the EXIF rotation taken from the metadata. When the item's rotation changes, the
 * validated settings are invalidated before RotationChanged is raised, and changes to the settings
 * are passed on as SettingsChanged. The file's EXIF is loaded on first lookup, and Dispose
 * unsubscribes and releases what this object created.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Solvanex.Interfaces.Image.Metadata;
using Solvanex.UI.Extensions;
using Solvanex.Viewer.Interfaces.Helpers;
using Solvanex.Viewer.Interfaces.Image;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Thumbnail;
using PelveNex.CorrectionEngine.Image;
using PelveNex.CorrectionEngine.Interfaces.Metadata;
using PelveNex.CorrectionEngine.Metadata;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensions;
using PelveNex.Logger;
using PelveNex.Logger.Extension;
using PelveNex.UI;
using Solvanex.Preview.Interfaces;
using Solvanex.Preview.Interfaces.Factories;
using PostSharp.Patterns.Contracts;
using ImageRotation = LandeZa.OpticsPro.Interfaces.ImageRotation;
using Size = System.Windows.Size;

namespace Solvanex.Preview.Viewer.Image
{
    internal class SourceImage : ISourceImage
    {
        private readonly IDopItem dopItem;
        private readonly IThumbnailService thumbnailService;
        private readonly ICorrectionSettings correctionSettings;
        private readonly ValidatedSettings validatedSettings;
        private readonly IMetadata[] metadata;
        private ImageRotation previousRotation;
        private IExif fileExif;
        private bool isFileExifRead;

        internal SourceImage([NotNull] IDopItem source, [NotNull] IPreviewSourceFactory previewSourceFactory, [NotNull] ICorrectionSettingsService correctionSettingsService, [NotNull] IThumbnailService thumbnailService, [NotNull] IEnumerable<IMetadataFactory> metadataFactories)
        {
            dopItem = source;
            // Each factory is called once, in the order given. GetMetadata later returns the first
            // entry of the requested type, so a later entry of the same type is never returned.
            metadata = metadataFactories.Select(factory => factory.Create(dopItem)).ToArray();
            
            var sourceFile = dopItem.Source as IDopFileSource;

            // A null source or one that is not a file source is rejected here, and ImagePath
            // depends on this cast succeeding.
            if (sourceFile == null)
            {
                throw new ArgumentException("DopItem's source is null or not an implementation of IDopFileSource");
            }

            correctionSettings = dopItem.Settings;
            validatedSettings = new ValidatedSettings(dopItem, correctionSettings, correctionSettingsService, ValidatorCompatibility.WhenPreviewProcessingItem);
            this.thumbnailService = thumbnailService;

            // Reading Rotation needs IRotation metadata among the factories' results, otherwise
            // First throws InvalidOperationException. The value is kept as the old value for the
            // next rotation change.
            previousRotation = Rotation;
            PreviewSource = previewSourceFactory.Create(ImagePath, sourceFile.CafId, SourceMode.Original);
            RegisterEvents();
        }

        public string ImagePath { get { return ((IDopFileSource)dopItem.Source).FullPath; } }

        public IPreviewSource PreviewSource { get; private set; }

        public Size Size { get { return GetMetadata<IImageInfo>().Size; } }

        public ICorrectionSettings CorrectionSettings
        {
            get { return validatedSettings; }
        }

        public ImageRotation ExifRotation
        {
            get { return GetMetadata<IRotation>().ExifRotation; }
        }

        public ImageRotation UserRotation
        {
            get { return dopItem.Rotation; }

            set
            {
                if (dopItem.Rotation != value)
                {
                    // The display rotation is captured before the change, so listeners receive old
                    // and new display rotations rather than user rotations.
                    var oldRotation = Rotation;
                    dopItem.Rotation = value;

                    RotationChanged.Raise(oldRotation, Rotation);
                }
            }
        }

        public ImageRotation Rotation
        {
            get
            {
                return RotationHelper.Instance.ComputeDisplayRotation(UserRotation, ExifRotation);
            }
        }


        public void Dispose()
        {
            UnregisterEvents();
            (PreviewSource as IDisposable)?.Dispose();
            metadata.OfType<IDisposable>().ForEach(x => x.Dispose());
            ((IDisposable)validatedSettings)?.Dispose();
            // fileExif is set only when the EXIF was read successfully, so otherwise it is null
            // here.
            fileExif?.Dispose();
        }

        public IThumbnail GetThumbnail()
        {
            return thumbnailService.GetThumbnail(dopItem);
        }

        public event ValueChangedHandler<ImageRotation> RotationChanged;
        public event ValueChangedHandler<ICorrectionSettings> SettingsChanged;

        public TMetadata GetMetadata<TMetadata>() where TMetadata : IMetadata
        {
            // Throws InvalidOperationException when no metadata of the requested type exists. The
            // cast always succeeds for the entry it finds.
            return (TMetadata)metadata.First(x => x is TMetadata);
        }

        public T GetExifValueOrDefault<T>(ExifKey key, T defaultValue)
        {
            T value;
            // Falls back to defaultValue both when the file's EXIF could not be read and when the
            // key is absent.
            return FileExif != null && FileExif.TryGetValue(key, out value) ? value : defaultValue;
        }

        /// <summary>
        /// The file's EXIF, read through the engine on first use and kept; a file the engine can't
        /// read has none, and every value is then the default.
        /// </summary>
        private IExif FileExif
        {
            get
            {
                if (!isFileExifRead)
                {
                    // The flag is set before loading, so a failed load is attempted only once and
                    // later lookups get null without retrying.
                    isFileExifRead = true;
                    try
                    {
                        using (var image = ImageIO.Instance.LoadInfoImage(ImagePath, ImageIO.Instance.GetFileFormat(ImagePath), LoadImageOptions.Default))
                        {
                            // A copy, so the EXIF outlives the image it was read with.
                            fileExif = new Exif((Exif)image.Exif);
                        }
                    }
                    catch (Exception e)
                    {
                        // The failure is logged as a warning and swallowed, so fileExif stays
                        // null.
                        Log.Helper.Image().Warn(e, "Cannot read the EXIF of {0}", ImagePath);
                    }
                }

                return fileExif;
            }
        }

        private void RegisterEvents()
        {
            dopItem.RotationChanged += RaiseRotationChanged;
            correctionSettings.SettingsChanged += RaiseSettingsChanged; 
        }

        private void UnregisterEvents()
        {
            dopItem.RotationChanged -= RaiseRotationChanged;
            correctionSettings.SettingsChanged -= RaiseSettingsChanged; 
        }

 
        private void RaiseSettingsChanged(ICorrectionSettings settings)
        {
            // The old value passed on is always null, because the handler receives only the new
            // settings.
            SettingsChanged.Raise(null, settings);
        }

        private void RaiseRotationChanged()
        {
            // The settings are invalidated before RotationChanged is raised, so a listener that
            // reads CorrectionSettings does so after the invalidation.
            validatedSettings.InvalidateSettings();
            RotationChanged.Raise(previousRotation, Rotation);
            // Stored after raising, so the next change reports this display rotation as its old
            // value.
            previousRotation = Rotation;
        }
    }
}
