/*
 * Carries the result of an image change: the image, the requested scale, the display scale on each
 * axis, the region and a settable image kind. The private constructor builds a single shared Empty
 * instance that stands for no result. IsEmpty tests identity with that instance.
 */
namespace Solvanex.Preview.Interfaces
{
    using System;

    using PelveNex.CorrectionEngine.Interfaces.Engine;
    using PelveNex.CorrectionEngine.Interfaces.Image;

    public class ImageChangedEventArgs
    {
        public static readonly ImageChangedEventArgs Empty = new ImageChangedEventArgs();
        private ImageKind imageKind;

        public ImageChangedEventArgs(
            IImage image,
            uint requestedScale,
            double displayScaleX,
            double displayScaleY,
            IRegion region)
        {
            this.Image = image;
            this.RequestedScale = requestedScale;
            this.DisplayScaleX = displayScaleX;
            this.DisplayScaleY = displayScaleY;
            this.Region = region;
        }

        private ImageChangedEventArgs()
        {
        }

        public IImage Image { get; }

        public uint RequestedScale { get; }

        public double DisplayScaleX { get; }

        public double DisplayScaleY { get; }

        public IRegion Region { get; }

        public ImageKind ImageKind
        {
            get
            {
                return this.imageKind;
            }
            set
            {
                // Every holder of Empty shares one object, so a change here would reach all of
                // them.
                if (this.IsEmpty)
                {
                    throw new InvalidOperationException("Unable to change ImageKind on ImageChangedEventArgs.Empty");
                }

                this.imageKind = value;
            }
        }

        public bool IsEmpty
        {
            get
            {
                // This is a reference comparison. An instance built through the public constructor
                // with only default values still is not empty.
                return this == Empty;
            }
        }
    }
}
