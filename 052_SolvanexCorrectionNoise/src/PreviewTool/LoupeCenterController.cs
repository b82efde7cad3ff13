/*
 * Keeps the loupe center as a point normalized to 0..1 on both axes and exposes the loupe's
 * on-screen size. It also works out which part of the image the loupe covers. The center is not
 * held in a field: every read and write goes to Settings.Default.PreviewCenter, so any code using
 * that setting sees the same value. Writes are clamped and then announced through
 * LoupeCenterChanged. Save must be called for the current center to be persisted.
 * GetValidRelativeRectangle turns the loupe's pixel size into image-relative units and shifts the
 * resulting rectangle so that it stays inside the unit square.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using Solvanex.Correction.Noise.Properties;
using Solvanex.UI.Helpers;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.UI;
using PelveNex.Extensibility;
using PelveNex.Extensions;
using PelveNex.Helpers;
using PelveNex.UI;

using PostSharp.Patterns.Contracts;

namespace Solvanex.Correction.Noise.PreviewTool
{
    [PartCreationPolicy (CreationPolicy.Shared)]
    public class LoupeCenterController : ILoupeCenterController, ISharedModule
    {
        /// <summary>
        /// Middle of the image in normalized coordinates; Reset writes it back through the clamping
        /// setter.
        /// </summary>
        private static readonly Point DefaultCenter = new Point (0.5, 0.5);
        /// <summary>
        /// Loupe size in device-independent units before the screen scale factor is applied; width
        /// 278 and height 150 for an unrotated image.
        /// </summary>
        private static readonly Size DefaultLoupeSize = new Size (278, 150);
        /// <summary>
        /// The unit square that every relative point and rectangle is clamped or intersected to.
        /// </summary>
        private static readonly Rect ValidRect = new Rect (0, 0, 1, 1);

        private readonly IScreenHelper screenHelper;
        private readonly Size loupeSize;
        private readonly int rotation90;
        private readonly int rotation270;

        public LoupeCenterController () : 
            this (ScreenHelper.Instance, DefaultLoupeSize)
        {
        }

        public LoupeCenterController ([NotNull] IScreenHelper screenHelper, Size loupeSize)
        {
            this.screenHelper = screenHelper;
            this.loupeSize = loupeSize;
            // The two orientation values, in degrees, that make GetValidRelativeRectangle swap the
            // loupe's width and height; they are computed once per instance.
            this.rotation90 = RotationHelper.Instance.ConvertRotationToDegrees (ImageRotation.Clockwise90);
            this.rotation270 = RotationHelper.Instance.ConvertRotationToDegrees (ImageRotation.Clockwise270);
        }

        public event Action<Point> LoupeCenterChanged;

        public Size Size
        {
            get { return this.loupeSize; }
        }

        public Point Center
        {
            get
            {
                return Settings.Default.PreviewCenter;
            }

            set
            {
                // Each coordinate is clamped on its own, so (1.3, -0.2) is stored as (1, 0); the
                // event is raised even when the stored value does not change.
                Settings.Default.PreviewCenter = new Point (MathHelper.Clamp (value.X, 0d, 1d), MathHelper.Clamp (value.Y, 0d, 1d));
                this.RaiseCenterChanged ();
            }
        }

        public Rect GetValidRelativeRectangle (Point center, Size imageSize, int orientation)
        {
            // For a 90 or 270 degree orientation the loupe's width and height trade places before
            // scaling; with 278x150 and a scale factor of 1.5, that gives 225x417 instead of
            // 417x225.
            var loupeSizeAdjustedOnScale = orientation == this.rotation90 || orientation == this.rotation270
                    ? new Size (this.Size.Height * this.screenHelper.ScaleFactor, this.Size.Width * this.screenHelper.ScaleFactor)
                    : new Size (this.Size.Width * this.screenHelper.ScaleFactor, this.Size.Height * this.screenHelper.ScaleFactor);

            // Converts the scaled pixel size into fractions of the image; with the unrotated 417
            // and an image 4170 wide, the relative width is 0.1.
            var loupeSizeRelativeToImage = new Size (loupeSizeAdjustedOnScale.Width / imageSize.Width, loupeSizeAdjustedOnScale.Height / imageSize.Height);
            // The three clamps push the rectangle back inside the image while keeping its size;
            // with center X 0.98 and width 0.1, topLeft becomes 0.93, bottomRight 1.03 clamps to
            // 1.0, and topLeft is recomputed as 0.9, giving 0.9 to 1.0.
            var topLeft = new Point (center.X - loupeSizeRelativeToImage.Width / 2, center.Y - loupeSizeRelativeToImage.Height / 2).Clamp (ValidRect);
            var bottomRight = new Point (topLeft.X + loupeSizeRelativeToImage.Width, topLeft.Y + loupeSizeRelativeToImage.Height).Clamp (ValidRect);
            topLeft = new Point (bottomRight.X - loupeSizeRelativeToImage.Width, bottomRight.Y - loupeSizeRelativeToImage.Height).Clamp (ValidRect);
            var relativeRect = new Rect (topLeft, bottomRight);
            // When the loupe is larger than the image, for example a relative width of 1.2 at
            // center 0.5, both corners clamp to 0 and 1, and the rectangle covers the whole axis.
            relativeRect.Intersect (ValidRect);

            return relativeRect;
        }

        public void Reset ()
        {
            // Goes through the Center setter, so the default is clamped, stored in settings and
            // announced just like a user change.
            this.Center = DefaultCenter;
        }

        public void Save ()
        {
            // Persists every user-scoped value held by Settings, not only the loupe center.
            Settings.Default.Save ();
        }

        private void RaiseCenterChanged ()
        {
            // Copies the delegate to a local so that a handler removed between the null check and
            // the call cannot cause a null invocation.
            var centerChanged = this.LoupeCenterChanged;
            if (centerChanged != null)
            {
                // Passes the value read back from settings, which is the clamped point rather than
                // the one the caller supplied.
                centerChanged.Invoke (this.Center);
            }
        }
    }
}
