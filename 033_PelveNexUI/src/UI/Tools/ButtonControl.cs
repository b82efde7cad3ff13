using PelveNex.Extensions;
using PostSharp.Patterns.Contracts;
using PelveNex.GPU;
using PelveNex.UI.UI.Viewing.Display;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.UI;
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace PelveNex.UI.UI.Tools
{
    using GPU = PelveNex.GPU;
    #region ButtonControl

    /// <summary>
    /// Clickable sprite drawn at a screen position. A click fires only when both press and release
    /// fall inside the bounding box. The GPU texture is built lazily and rebuilt after each status
    /// change.
    /// </summary>
    public class ButtonControl : IDisposable
    {
        #region Enum

        /// <summary>
        /// Define the possible status of the Button.
        /// </summary>
        public enum ButtonStatus
        {
            /// <summary>
            /// The button is inactive.
            /// </summary>
            Inactive = 0,
            /// <summary>
            /// The button is active.
            /// </summary>
            Active = 1
        }

        #endregion Enum

        #region Attribute

        /// <summary>
        /// Frozen bitmaps can be shared across instances. The one matching the current status is
        /// uploaded as the texture.
        /// </summary>
        private readonly BitmapImage inactiveBitmap;
        private readonly BitmapImage activeBitmap;
        private readonly IScreenHelper screenHelper;

        private ButtonStatus status;
        /// <summary>
        /// Holds the screen position and size. Size is fixed at construction; only the location
        /// moves through SetPosition.
        /// </summary>
        private Rect boundingBox;

        /// <summary>
        /// Set on mouse down, read on mouse up. It stays true until the next mouse down, even if
        /// the pointer leaves in between.
        /// </summary>
        private bool isMouseDownInside;

        /// <summary>
        /// Created on first Draw and disposed whenever Status changes or the control is disposed.
        /// Null between those points.
        /// </summary>
        private GPU.Texture texture;

        #endregion Attribute

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ButtonControl"/> class.
        /// </summary>
        /// <param name="size">The size of the Button.</param>
        /// <param name="inactiveBitmap">The bitmap of the button when it is inactive (disabled).</param>
        /// <param name="activeBitmap">The bitmap of the button when it is active (enabled).</param>
        /// <param name="screenHelper">The Screen helper instance.</param>
        public ButtonControl([NotNull]Size size, [NotNull]BitmapImage inactiveBitmap, [NotNull]BitmapImage activeBitmap, [NotNull]IScreenHelper screenHelper)
        {
            // Starts at the origin. SetPosition must be called before hit tests or drawing give
            // meaningful results.
            boundingBox = new Rect(default(System.Windows.Point), size);

            this.inactiveBitmap = inactiveBitmap;
            this.activeBitmap = activeBitmap;
            this.screenHelper = screenHelper;
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets or sets the command to execute when the button has been clicked.
        /// </summary>
        public ICommand Command { get; set; }

        /// <summary>
        /// Gets a value indicating whether the ButtonControl is MouseOver or not.
        /// </summary>
        public bool IsMouseOver { get; private set; }

        /// <summary>
        /// Gets a value representing the size of this button.
        /// </summary>
        public Size Size
        {
            get { return boundingBox.Size; }
        }

        /// <summary>
        /// Gets or sets the Button Status.
        /// </summary>
        public ButtonStatus Status
        {
            get
            {
                return status;
            }

            set
            {
                // Compare first so redrawing with an unchanged status keeps the existing texture
                // instead of rebuilding it every frame.
                if (status != value)
                {
                    //Change the status and free the texture because it needs to be recreated once.
                    status = value;
                    // The next Draw recreates the texture from the bitmap for the new status.
                    // Without this, the old image would keep showing.
                    TextureHelper.DisposeTexture(ref texture);
                }
            }
        }

        #endregion Properties

        #region Public and protected methods

        /// <summary>
        /// Set the position of the button in document base.
        /// </summary>
        /// <param name="position">The position of the button.</param>
        public void SetPosition(Point position)
        {
            // Only the location changes, so hit tests and drawing both follow the new position
            // immediately.
            boundingBox.Location = position;
        }

        #region IDisposable

        /// <summary>
        /// Really dispose ButtonControl.
        /// </summary>
        public void Dispose()
        {
            TextureHelper.DisposeTexture(ref texture);
        }

        #endregion IDisposable

        /// <summary>
        /// Update the status of the button according to the position of the mouse.
        /// </summary>
        /// <param name="point">The mouse position.</param>
        public void UpdateMouseOverStatus(Point point)
        {
            // Must be called before the owner reads IsMouseOver. The value is not recomputed on
            // its own.
            IsMouseOver = IsInside(point);
        }

        /// <summary>
        /// Draws the button using the button active or inactive bitmap.
        /// </summary>
        /// <param name="gpuConnection">The connection to the gpu to effectively draw.</param>
        /// <param name="displayArea">The current display Area that allow to draw the button.</param>
        /// <param name="context">The current view context of the image (zoom and orientation).</param>
        public void Draw([NotNull]Connection gpuConnection, [NotNull]DisplayArea displayArea, [NotNull]IProjectionContext context)
        {
            var clippingArea = displayArea.DisplayRect;
            var clippingRectangle = new GPU.Rect2D((float)clippingArea.X, (float)clippingArea.Y, (float)clippingArea.Width, (float)clippingArea.Height);
            // Rounding snaps the sprite to whole pixels. For example, 10.6,4.2 is drawn at 11,4.
            var position = new GPU.Vector2D(boundingBox.Location.Round());
            var buttonToDraw = GetBitmapToDraw(Status);
            // Only the two enum values are handled, so this holds unless Status is forced to an
            // undefined value.
            Debug.Assert(buttonToDraw != null, "buttonToDraw should not be null");

            // Texture pixel size is the bitmap size times the screen scale factor. For example, a
            // 9x9 bitmap at scale 2 gives an 18x18 texture.
            TextureHelper.CreateTextureIfRequired(ref texture, () => texture = new GPU.Texture((int)(buttonToDraw.Width * screenHelper.ScaleFactor), (int)(buttonToDraw.Height * screenHelper.ScaleFactor), buttonToDraw));

            // A texture that failed to build is skipped, so nothing is drawn this frame.
            if (texture.IsValid)
            {
                gpuConnection.DrawSpriteClipped(texture, new GPU.Transform2D(position), clippingRectangle);
            }
        }

        /// <summary>
        /// Store the position where the mouse was pressed if the button has been clicked.
        /// </summary>
        /// <param name="mousePoint">The point where the mouse was pressed.</param>
        public void UpdateMouseDownStatus(Point mousePoint)
        {
            // Records the press even when it falls outside, so a later release inside does not
            // count as a click.
            isMouseDownInside = IsInside(mousePoint);
        }

        /// <summary>
        /// Detect if the button has been clicked (if the cursor come back to the position where it was pressed).
        /// If the button has been clicked the Commend has been executed.
        /// </summary>
        /// <param name="mousePoint">The point where the mouse was released.</param>
        public void UpdateMouseUpStatus(Point mousePoint)
        {
            // Both ends of the gesture must lie inside the box. Pressing outside and releasing
            // inside does not execute Command.
            if (isMouseDownInside && IsInside(mousePoint))
            {
                // Null-conditional call, so a button with no Command ignores clicks.
                Command?.Execute(null);
            }
        }

        #endregion Public and protected methods

        #region Private and internal methods

        /// <summary>
        /// Return whether the point is inside or not the button area.
        /// </summary>
        /// <param name="point">The point to analyse.</param>
        /// <returns>Whether the point is inside or not the button area.</returns>
        private bool IsInside(Point point)
        {
            return boundingBox.Contains(point);
        }

        private BitmapImage GetBitmapToDraw(ButtonStatus status)
        {
            switch (status)
            {
                case ButtonStatus.Inactive:
                    return this.inactiveBitmap;
                case ButtonStatus.Active:
                    return this.activeBitmap;
                default:
                    // Reached only for a ButtonStatus value outside Inactive and Active.
                    throw new ArgumentOutOfRangeException(String.Format("The value {0} is not supported.", status));
            }
        }

        #endregion Private and internal methods
    }

    #endregion ButtonControl
}
