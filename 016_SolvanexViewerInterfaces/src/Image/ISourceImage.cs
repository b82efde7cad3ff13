using System.Windows;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.CorrectionEngine.Metadata;
using Solvanex.Interfaces.Image.Metadata;
using Solvanex.Preview.Interfaces;
using Solvanex.Viewer.Interfaces.Helpers;

namespace Solvanex.Viewer.Interfaces.Image
{
    /// <summary>
    /// Represents an image.
    /// </summary>
    public interface ISourceImage
    {
        /// <summary>
        /// Occurs when image rotation changes.
        /// </summary>
        event ValueChangedHandler<ImageRotation> RotationChanged;
        /// <summary>
        /// Raised with the previous and new settings when CorrectionSettings is replaced.
        /// </summary>
        event ValueChangedHandler<ICorrectionSettings> SettingsChanged;

        ICorrectionSettings CorrectionSettings { get; }
        /// <summary>
        /// Gets image rotation.
        /// </summary>
        ImageRotation ExifRotation { get; }

        /// <summary>
        /// Gets the image path.
        /// </summary>
        string ImagePath { get; }

        /// <summary>
        /// Gets the preview source.
        /// </summary>
        IPreviewSource PreviewSource { get; }

        /// <summary>
        /// Gets image rotation.
        /// Composition of <see cref="ExifRotation"/> and <see cref="UserRotation"/>.
        /// </summary>
        ImageRotation Rotation { get; }

        /// <summary>
        /// Gets image size.
        /// </summary>
        Size Size { get; }

        /// <summary>
        /// Gets or sets user image rotation.
        /// </summary>
        ImageRotation UserRotation { get; set; }

        /// <summary>
        /// Reads typed metadata attached to the image; TMetadata must implement IMetadata.
        /// </summary>
        TMetadata GetMetadata<TMetadata>() where TMetadata : IMetadata;

        /// <summary>
        /// Reads one EXIF value of the image as T; defaultValue when the image has no such value
        /// or it does not convert to T.
        /// </summary>
        T GetExifValueOrDefault<T>(ExifKey key, T defaultValue);
    }
}
