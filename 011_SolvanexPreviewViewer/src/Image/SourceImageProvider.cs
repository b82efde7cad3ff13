/*
 * Holds the current source image and forwards its settings and rotation events as
 * SourceImageSettingsChanged and SourceImageRotationChanged, so listeners stay subscribed to the
 * provider while the image behind it is swapped. Assigning a different image moves the
 * subscriptions to the new one and raises SourceImageChanged with the old and new values. It then
 * disposes the old image if it is disposable. Dispose clears the image in the same way.
 */
using System;
using LandeZa.OpticsPro.Interfaces;
using Solvanex.Viewer.Interfaces.Helpers;
using Solvanex.Viewer.Interfaces.Image;

namespace Solvanex.Preview.Viewer.Image
{
    public class SourceImageProvider : ISourceImageProvider
    {
        private ISourceImage sourceImage;

        public SourceImageProvider(ISourceImage sourceImage = null)
        {
            SourceImage = sourceImage;
        }

        public ISourceImage SourceImage
        {
            get { return sourceImage; }
            set
            {
                if (sourceImage != value)
                {
                    // Unsubscribing happens before the field changes, because UnregisterEvents
                    // acts on whatever sourceImage currently holds.
                    UnregisterEvents();
                    var oldSourceImage = sourceImage;

                    sourceImage = value;
                    RegisterEvents();

                    // Raised before the old image is disposed, so handlers such as
                    // CorrectedImageProvider still receive an undisposed old value.
                    SourceImageChanged.Raise(oldSourceImage, value);
                    (oldSourceImage as IDisposable)?.Dispose();
                }
            }
        }

        public void Dispose()
        {
            SourceImage = null;
        }


        private void RegisterEvents()
        {
            if (sourceImage != null)
            {
                sourceImage.SettingsChanged += RaiseSettingsChanged;
                sourceImage.RotationChanged += RaiseRotationChanged;
            }
        }

        private void UnregisterEvents()
        {
            if (sourceImage != null)
            {
                sourceImage.SettingsChanged -= RaiseSettingsChanged;
                sourceImage.RotationChanged -= RaiseRotationChanged;
            }
        }

        private void RaiseRotationChanged(EventArgs<ImageRotation> rotation)
        {
            SourceImageRotationChanged.Raise(rotation.OldValue, rotation.NewValue);
        }

        private void RaiseSettingsChanged(EventArgs<ICorrectionSettings> settings)
        {
            SourceImageSettingsChanged.Raise(settings.OldValue, settings.NewValue);
        }

        public event ValueChangedHandler<ISourceImage> SourceImageChanged;

        public event ValueChangedHandler<ICorrectionSettings> SourceImageSettingsChanged;

        public event ValueChangedHandler<ImageRotation> SourceImageRotationChanged;
    }
}
