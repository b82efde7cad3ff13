/*
 * Lets the user place and edit a four-point quad on a preview area. A mouse press first hit-tests
 * the existing handles and edges; a hit snapshots the quad, and a miss starts placing new points.
 * Moves and releases clamp the cursor to the area from the press, convert it to image-relative
 * coordinates, and then either stretch a rectangle or move a handle or edge. Holding left Shift
 * locks a drag to its dominant axis. The points live in the KeystoningToolContext, but the drag
 * state (clicked, the snapshots and the mouse positions) lives on the tool. Notify raises the
 * tool's routed event when a quad is finished, edited or reset.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Solvanex.Correction.Keystoning.View;
using PelveNex.GPU;
using PelveNex.UI.UI.GPU;
using PelveNex.UI.UI.Viewing.Display;
using PelveNex.UI.UI.Viewing.Modes;
using PelveNex.UI.UI.Viewing.Tools;
using PelveNex.UI.Viewing.Modes;
using PelveNex.UI.Viewing.Tools;
using Cursor = System.Windows.Forms.Cursor;
using Cursors = System.Windows.Forms.Cursors;
using Texture = PelveNex.GPU.Texture;

namespace Solvanex.Correction.Keystoning.PreviewTools
{
	public class CommonPreviewTool : PreviewTool
	{
		/// <summary>
		/// Mode handed to every context this tool creates; it decides between rectangle creation
		/// and point-by-point creation.
		/// </summary>
		protected readonly PointsModes toolMode;
		
		/// <summary>
		/// Icon cache shared by all instances, filled lazily by BuildToolIcon.
		/// </summary>
		protected static ImageSource[] imageIcons;
		
		private readonly string tip;
		
		/// <summary>
		/// What the current left-button press grabbed. It is NONE between drags, CREATING while new
		/// points are being placed, and a handle or edge value while one is being dragged.
		/// </summary>
		protected CurrentClick clicked = CurrentClick.NONE;

		/// <summary>
		/// Image-relative position of the press; it is the rectangle's first corner and the origin
		/// of edge-drag offsets.
		/// </summary>
		private Point pointAtMouseDownInImageCoord;

		/// <summary>
		/// Latest image-relative cursor position; it is the rectangle's opposite corner and the
		/// measure of edge-drag distance for axis locking.
		/// </summary>
		protected Point pointAtMouseMoveInImageCoord;

		/// <summary>
		/// Cursor clamped to the pressed area's DisplayRect, reused on every move and release.
		/// </summary>
		private Point pointMouseClipped;

		/// <summary>
		/// Scratch target for OnMoved's screen-to-image conversion.
		/// </summary>
		private Point tempPoint;

		/// <summary>
		/// Working copy of the quad during a drag, before any axis lock; _FollowAlignment copies it
		/// into the context.
		/// </summary>
		private readonly Point[] points = new Point[4];

		/// <summary>
		/// Quad as it was at the press; it is used to undo the locked coordinate and to offset
		/// dragged edges.
		/// </summary>
		private readonly Point[] pointsAtDown = new Point[4];

		/// <summary>
		/// Four handle textures loaded in the constructor and released in the finalizer.
		/// </summary>
		protected Texture[] textures = new Texture[4];

		/// <summary>
		/// Pixel sizes written by GetTexture, at the same index as the texture.
		/// </summary>
		protected int[] m_TexHeight = new int[4];

		protected int[] m_TexWidth = new int[4];

		/// <summary>
		/// Axis that a Shift-drag is locked to; VERTICAL keeps X fixed and HORIZONTAL keeps Y
		/// fixed.
		/// </summary>
		private enum MouseAlignment
		{
			NONE,
			HORIZONTAL,
			VERTICAL
		}

		/// <summary>
		/// Loads all four handle textures at once, so an image that cannot be loaded makes
		/// construction fail.
		/// </summary>
		public CommonPreviewTool(PointsModes mode, string strTip) : base(KeystoningModes.KeystoningModeOther)
		{
			textures[0] = GetTexture(0);
			textures[1] = GetTexture(1);
			textures[2] = GetTexture(2);
			textures[3] = GetTexture(3);
			toolMode = mode;
			tip = strTip;
		}

		/// <summary>
		/// Disposes whatever handle textures were created.
		/// </summary>
		~CommonPreviewTool()
		{
			Texture[] array = textures;
			
			foreach (var texture in array)
			{
				if (texture != null)
				{
					texture.Dispose();
				}
			}
		}

		/// <summary>
		/// Clamps the mouse into the area's display rectangle and keeps control coordinates. For a
		/// rect with Left 10 and Right 110, X 130 becomes 110 and X -5 becomes 10.
		/// </summary>
		public static void _GetClippedMouse(DisplayArea i_area, Point i_ptMouse, ref Point o_Pt)
		{
			o_Pt.X = Math.Max(i_area.DisplayRect.Left, Math.Min(i_ptMouse.X, i_area.DisplayRect.Right));
			o_Pt.Y = Math.Max(i_area.DisplayRect.Top, Math.Min(i_ptMouse.Y, i_area.DisplayRect.Bottom));
		}

		public override bool AffectsToolControlBar()
		{
			return true;
		}

		/// <summary>
		/// Supplies no control bar, label or icon; all three outputs are null.
		/// </summary>
		public override void BuildToolControlBar(out FrameworkElement o_ctrlBar, out string o_strLabel, out ImageSource o_imgIcon)
		{
			o_imgIcon = null;
		    o_ctrlBar = null;
		    o_strLabel = null;
		}

		public override PreviewToolContext CreateContext(DisplayArea displayArea)
		{
			return CreateKeystoningContext(displayArea, toolMode, tip);
		}

		public override Cursor GetCursor(DisplayArea displayArea, Point mousePoint, PreviewToolContext toolContext)
		{
            // The mouse is made display-local, as in MouseDown, before hit-testing. A non-zero hit
            // result means a handle or edge is under the cursor.
            KeystoningToolContext keystoningContext = toolContext as KeystoningToolContext;
            if (keystoningContext != null && keystoningContext.PointsCount != 0 && KeystoningToolContext.GetObjectOnPt(keystoningContext, displayArea, mousePoint - new Vector(displayArea.DisplayRect.Left, displayArea.DisplayRect.Top)) != 0)
            {
                return Cursors.Hand;
            }
            return Cursors.Default;
		}

		public override bool HandleRoutedEvent(PreviewToolContext context, bool tracking)
		{
			return KeystoningToolContext.ContextHandleRoutedEvent(context, tracking);
		}

		/// <summary>
		/// An as-shot element is the area this tool works in.
		/// </summary>
		public override bool IsAreaActiveForModeElement(ModeDescriptorElement modeDescription) 
		{
            return modeDescription.IsAsShot;
		}

		public override bool IsModeCompatible(PreviewMode previewMode)
		{
			if (previewMode == null)
			{
				return false;
			}
			if (previewMode.ModeDescription == null)
			{
				return false;
			}
			// hasAsShotArea marks an as-shot area and hasCorrectedArea a corrected area. The tool
			// works only in modes that show both, because each element can set at most one of them.
			bool hasAsShotArea = false;
			bool hasCorrectedArea = false;
			// Scanning stops as soon as both kinds have been seen. A descriptor of [as-shot,
			// corrected] returns true at the second element, and a single-element descriptor
			// returns false.
			foreach (var current in previewMode.ModeDescription)
			{
				if (!hasAsShotArea && IsAreaActiveForModeElement(current))
				{
					hasAsShotArea = true;
				}
				else if (!hasCorrectedArea && current.IsCorrected)
				{
					hasCorrectedArea = true;
				}
				if (hasCorrectedArea && hasAsShotArea)
				{
					return true;
				}
			}
			return false;
		}

		public override bool KeyDown(PreviewToolContext i_context, Key i_key, GpuControl i_ctrl)
		{
            // The base tool gets the key first; if it handles the key, the keystoning handling is
            // skipped.
            if (base.KeyDown(i_context, i_key, i_ctrl))
            {
                return true;
            }
            KeystoningToolContext keystoningContext = i_context as KeystoningToolContext;
            if (keystoningContext == null)
            {
                return false;
            }
            // Pressing Shift during an active drag applies the axis lock at once, without waiting
            // for a mouse move, and the key is consumed.
            if (i_key == Key.LeftShift)
            {
                if (keystoningContext.PointsCount == 0 || keystoningContext.AreaDown == null)
                {
                    return false;
                }
                _FollowAlignment(keystoningContext);
                i_ctrl.Invalidate();
                return true;
            }
            return false;
		}
        
        public override bool KeyUp(PreviewToolContext i_context, Key i_key, GpuControl i_ctrl)
        {
            KeystoningToolContext keystoningContext = i_context as KeystoningToolContext;
            if (keystoningContext == null)
            {
                return false;
            }
            // On Shift release, _FollowAlignment reads the keyboard again, finds Shift up and
            // restores the unlocked points. The key is never reported as handled.
            if (keystoningContext.PointsCount != 0 && i_key == Key.LeftShift)
            {
                if (keystoningContext.AreaDown == null)
                {
                    return false;
                }
                _FollowAlignment(keystoningContext);
                i_ctrl.Invalidate();
            }
            return false;
        }
        /// <summary>
        /// Handles only left presses that land inside the image.
        /// </summary>
        public override bool MouseDown(Point mousePoint, DisplayArea displayArea, PreviewToolContext context, GpuControl gpuControl)
        {
            if (displayArea == null)
            {
                return false;
            }
            if (context.MouseButton != MouseButtons.Left)
            {
                return false;
            }
            this.clicked = CurrentClick.NONE;
            KeystoningToolContext keystoningContext = context as KeystoningToolContext;
            if (keystoningContext != null)
            {
                // The point is made display-local first, because both the image conversion and
                // GetObjectOnPt expect that space.
                mousePoint.X = mousePoint.X - (double)displayArea.DisplayRect.Left;
                mousePoint.Y = mousePoint.Y - (double)displayArea.DisplayRect.Top;
                if (!displayArea.ZoomManager.ScreenToImageRelative(mousePoint, ref pointAtMouseDownInImageCoord))
                {
                    return false;
                }
                int j;
                // Grabbing an existing handle or edge takes priority over adding a point, and both
                // snapshots start from the current quad.
                if (keystoningContext.PointsCount != 0)
                {
                    this.clicked = KeystoningToolContext.GetObjectOnPt(keystoningContext, displayArea, mousePoint);
                    if (this.clicked != CurrentClick.NONE)
                    {
                        for (j = 0; j < 4; j++)
                        {
                            this.pointsAtDown[j] = keystoningContext.Points[j];
                            this.points[j] = keystoningContext.Points[j];
                        }
                        return true;
                    }
                }
                // A miss with fewer than four points appends the press as a new point and enters
                // CREATING. With four points and no hit, clicked stays NONE, so the drag does
                // nothing.
                if (keystoningContext.PointsCount != 4)
                {
                    keystoningContext.Points[keystoningContext.PointsCount].X = pointAtMouseDownInImageCoord.X;
                    keystoningContext.Points[keystoningContext.PointsCount].Y = pointAtMouseDownInImageCoord.Y;
                    keystoningContext.PointsCount++;
                    this.clicked = CurrentClick.CREATING;
                }
                return true;
            }
            return false;
        }

        public override bool MouseMove(Point mousePoint, DisplayArea displayArea, PreviewToolContext toolContext, GpuControl gpuControl)
        {
            KeystoningToolContext keystoningContext = toolContext as KeystoningToolContext;
            // Acts only while a press has set AreaDown. Clamping keeps a drag that leaves the area
            // pinned to its edge.
            if (keystoningContext != null && keystoningContext.AreaDown != null)
            {
                _GetClippedMouse(keystoningContext.AreaDown, mousePoint, ref pointMouseClipped);
                // Display-local, as at mouse-down.
                pointMouseClipped.Offset(-keystoningContext.AreaDown.DisplayRect.Left, -keystoningContext.AreaDown.DisplayRect.Top);
                if (!keystoningContext.AreaDown.ZoomManager.ScreenToImageRelative(pointMouseClipped, ref pointAtMouseMoveInImageCoord))
                {
                    return false;
                }
                // While creating, only the rectangle is updated; in other modes
                // TryCreatingRectangleFromCoords changes nothing until release.
                if (clicked == CurrentClick.CREATING)
                {
                    TryCreatingRectangleFromCoords(keystoningContext);
                    gpuControl.Invalidate();
                    return true;
                }
                OnMoved(pointMouseClipped, keystoningContext, gpuControl);
            }
            return true;
        }

        public override bool MouseUp(MouseButtons button, Point mousePoint, DisplayArea displayArea, PreviewToolContext toolContext, GpuControl gpuControl)
        {
            
            // The release is applied to the area where the press happened, not the area under the
            // cursor.
            displayArea = toolContext.AreaDown;
            base.MouseUp(button, mousePoint, displayArea, toolContext, gpuControl);
            KeystoningToolContext keystoningContext = toolContext as KeystoningToolContext;
            if (keystoningContext != null && keystoningContext.AreaDown != null)
            {
                _GetClippedMouse(keystoningContext.AreaDown, mousePoint, ref pointMouseClipped);
                if (clicked == CurrentClick.CREATING)
                {
                    // Distance from the press to the clamped release, both in control coordinates.
                    var vector = pointMouseClipped - keystoningContext.PtDown;
                    // A click with no movement in rectangle mode creates a default quad. The quad
                    // reaches 0.5 right and down from the click, capped at 1.0. A click at (0.7,
                    // 0.2) gives x from 0.7 to 1.0 and y from 0.2 to 0.7.
                    if (keystoningContext.Mode == PointsModes.QuatrePoints && vector.X == 0.0 && vector.Y == 0.0)
                    {
                        Size sizeImage = default(Size);
						short rotation = 0;
						// If the area cannot report its reference size and rotation, the release
						// is abandoned.
						if (!keystoningContext.AreaDown.GetReferenceSizeAndRotation(ref sizeImage, ref rotation))
                        {
                            return false;
                        }
                        this.pointAtMouseMoveInImageCoord.X = Math.Min(1.0, this.pointAtMouseDownInImageCoord.X + 0.5);
                        this.pointAtMouseMoveInImageCoord.Y = Math.Min(1.0, this.pointAtMouseDownInImageCoord.Y + 0.5);
                        TryCreatingRectangleFromCoords(keystoningContext);
                        clicked = CurrentClick.NONE;
                        Notify(toolContext, gpuControl);
                        gpuControl.Invalidate();
                        return true;
                    }
                    // A release within the system drag threshold discards every placed point. In
                    // point-by-point mode this includes a plain click, so points must be placed by
                    // dragging.
                    if (Math.Abs(vector.X) < SystemInformation.DragSize.Width && Math.Abs(vector.Y) < SystemInformation.DragSize.Height)
                    {
                        clicked = CurrentClick.NONE;
                        keystoningContext.PointsCount = 0;
                        gpuControl.Invalidate();
                        return false;
                    }
                }
                // Display-local, as at mouse-down; the drag-size test above compares with PtDown in
                // control coordinates.
                pointMouseClipped.Offset(-keystoningContext.AreaDown.DisplayRect.Left, -keystoningContext.AreaDown.DisplayRect.Top);
                if (!keystoningContext.AreaDown.ZoomManager.ScreenToImageRelative(pointMouseClipped, ref pointAtMouseMoveInImageCoord))
                {
                    return false;
                }
                if (this.clicked == CurrentClick.CREATING)
                {
                    if (keystoningContext.Mode == PointsModes.QuatrePoints)
                    {
                        TryCreatingRectangleFromCoords(keystoningContext);
                    }
                    else
                    {
                        // In point-by-point mode, each drag adds two points: the press adds one
                        // and the release adds the end. Two drags therefore reach four points, for
                        // example Points[0] and [1] from the first drag and [2] and [3] from the
                        // second.
                        keystoningContext.Points[keystoningContext.PointsCount].X = this.pointAtMouseMoveInImageCoord.X;
                        keystoningContext.Points[keystoningContext.PointsCount].Y = this.pointAtMouseMoveInImageCoord.Y;
                        keystoningContext.PointsCount++;
                    }
                    this.clicked = CurrentClick.NONE;
                    // Listeners hear about creation only once the quad is complete.
                    if (keystoningContext.PointsCount == 4)
                    {
                        Notify(toolContext, gpuControl);
                    }
                }
                else
                {
                    // Ends an edit by applying the final position, then notifies once per drag.
                    OnMoved(pointMouseClipped, keystoningContext, gpuControl);
                    if (this.clicked != CurrentClick.NONE)
                    {
                        this.clicked = CurrentClick.NONE;
                        Notify(toolContext, gpuControl);
                    }
                }
                gpuControl.Invalidate();
                return true;
            }
            return true;
        }

		public override bool ResetToDefault(PreviewToolContext toolContext, GpuControl gpuControl)
		{
            KeystoningToolContext keystoningContext = toolContext as KeystoningToolContext;
            if (keystoningContext == null)
            {
                return false;
            }
            // Writes a default square from 0.1 to 0.8 in the same corner order as
            // TryCreatingRectangleFromCoords. The count is set to 0, so the next press starts
            // placing again at index 0.
            keystoningContext.Points[0] = new Point(0.1, 0.1);
            keystoningContext.Points[1] = new Point(0.1, 0.8);
            keystoningContext.Points[2] = new Point(0.8, 0.8);
            keystoningContext.Points[3] = new Point(0.8, 0.1);
            keystoningContext.PointsCount = 0;
            Notify(toolContext, gpuControl);
            gpuControl.Invalidate();
            return true;
		}

		/// <summary>
		/// Builds the icon table once, with index 0 for the horizontal tool, 1 for the vertical
		/// tool and 2 for the rectangle tool. A null tool leaves its slot null. An index out of
		/// range, or a failed load, returns null, and a failed load leaves the cache empty so the
		/// next call tries again.
		/// </summary>
		protected static ImageSource BuildToolIcon(int index)
		{
			if (imageIcons == null)
			{
                PreviewTool[] tools = new PreviewTool[]
                {
                    KeystoningTools.ParallelHTool,
                    KeystoningTools.ParallelVTool,
                    KeystoningTools.RectangleTool
                };

				var array = new[]
				{
					"parallel_h",
					"parallel_v",
					"keystone"
				};
				imageIcons = new ImageSource[tools.Length];
				for (var i = 0; i < tools.Length; i++)
				{
					try
					{
						var availableTool = tools[i];
						if (availableTool != null)
						{
							var name = array[i];
							// The file name is the tool's name plus "_mode_up.png", for example
							// parallel_v_mode_up.png.
							var uriString = string.Format("{0}{1}_mode_up.png", "pack://application:,,,/Dop.Correction.Keystoning;Component/Resources/", name);
							imageIcons[i] = new BitmapImage(new Uri(uriString));
						}
					}
					catch
					{
						imageIcons = null;
					}
				}
			}
			if (imageIcons == null || index < 0 || index >= imageIcons.Length)
			{
				return null;
			}
			return imageIcons[index];
		}

		protected KeystoningToolContext CreateKeystoningContext(DisplayArea displayArea, PointsModes mode, string toolTip)
		{
			// Drag state is kept on the tool, not on the context, so it is cleared whenever a new
			// context is made.
			this.clicked = CurrentClick.NONE;
			var keystoningToolContext = new KeystoningToolContext(mode, displayArea);
			keystoningToolContext.SetTooltip(toolTip);
			return keystoningToolContext;
		}

		private void _FollowAlignment(KeystoningToolContext keystoningContext)
		{
            // The unlocked working points are always copied into the context first. Later steps
            // only restore single coordinates, and a non-left button stops after this copy.
            keystoningContext.Points[0] = points[0];
            keystoningContext.Points[1] = points[1];
            keystoningContext.Points[2] = points[2];
            keystoningContext.Points[3] = points[3];
			var mouseAlignment = MouseAlignment.NONE;
			if (Keyboard.IsKeyDown(Key.LeftShift))
			{
				mouseAlignment = GetAlignment();
			}
            if (keystoningContext.MouseButton != MouseButtons.Left)
			{
				return;
			}
			
			switch (mouseAlignment)
			{
			// A vertical lock restores X from the press for the grabbed handle, or for both ends
			// of the grabbed edge, so only Y follows the mouse.
			case MouseAlignment.VERTICAL:
				switch (clicked)
				{
				case CurrentClick.HANDLE_0:
					keystoningContext.Points[0].X = pointsAtDown[0].X;
					return;
				case CurrentClick.HANDLE_1:
					keystoningContext.Points[1].X = pointsAtDown[1].X;
					return;
				case CurrentClick.HANDLE_2:
					keystoningContext.Points[2].X = pointsAtDown[2].X;
					return;
				case CurrentClick.HANDLE_3:
					keystoningContext.Points[3].X = pointsAtDown[3].X;
					return;
				case CurrentClick.LINE_0:
					keystoningContext.Points[0].X = pointsAtDown[0].X;
					keystoningContext.Points[1].X = pointsAtDown[1].X;
					return;
				case CurrentClick.LINE_1:
					keystoningContext.Points[1].X = pointsAtDown[1].X;
					keystoningContext.Points[2].X = pointsAtDown[2].X;
					return;
				case CurrentClick.LINE_2:
					keystoningContext.Points[2].X = pointsAtDown[2].X;
					keystoningContext.Points[3].X = pointsAtDown[3].X;
					return;
				case CurrentClick.LINE_3:
					keystoningContext.Points[3].X = pointsAtDown[3].X;
					keystoningContext.Points[0].X = pointsAtDown[0].X; 
					return;
				default:
					return;
				}
			// A horizontal lock restores Y in the same way, so only X follows the mouse.
			case MouseAlignment.HORIZONTAL:
				switch (clicked)
				{
				case CurrentClick.HANDLE_0:
					keystoningContext.Points[0].Y = pointsAtDown[0].Y; break;
				case CurrentClick.HANDLE_1:
					keystoningContext.Points[1].Y = pointsAtDown[1].Y; break;
				case CurrentClick.HANDLE_2:
					keystoningContext.Points[2].Y = pointsAtDown[2].Y; break;
				case CurrentClick.HANDLE_3:
					keystoningContext.Points[3].Y = pointsAtDown[3].Y; break;
				case CurrentClick.LINE_0:
					keystoningContext.Points[0].Y = pointsAtDown[0].Y; keystoningContext.Points[1].Y = pointsAtDown[1].Y; break;
				case CurrentClick.LINE_1:
					keystoningContext.Points[1].Y = pointsAtDown[1].Y; keystoningContext.Points[2].Y = pointsAtDown[2].Y; break;
				case CurrentClick.LINE_2:
					keystoningContext.Points[2].Y = pointsAtDown[2].Y; keystoningContext.Points[3].Y = pointsAtDown[3].Y; break;
				case CurrentClick.LINE_3:
					keystoningContext.Points[3].Y = pointsAtDown[3].Y; keystoningContext.Points[0].Y = pointsAtDown[0].Y; break;
				}
				break;
			}
		}

		private MouseAlignment GetAlignment()
		{
			double dx = 0.0;
			double dy = 0.0;
			// For a handle, the distance is how far that handle moved. For an edge, it is how far
			// the cursor moved in image coordinates.
			switch (clicked)
			{
			case CurrentClick.HANDLE_0:
				dx = Math.Abs(pointsAtDown[0].X - points[0].X);
				dy = Math.Abs(pointsAtDown[0].Y - points[0].Y); 
				break;
			case CurrentClick.HANDLE_1:
				dx = Math.Abs(pointsAtDown[1].X - points[1].X);
				dy = Math.Abs(pointsAtDown[1].Y - points[1].Y); 
				break;
			case CurrentClick.HANDLE_2:
				dx = Math.Abs(pointsAtDown[2].X - points[2].X);
				dy = Math.Abs(pointsAtDown[2].Y - points[2].Y); 
				break;
			case CurrentClick.HANDLE_3:
				dx = Math.Abs(pointsAtDown[3].X - points[3].X);
				dy = Math.Abs(pointsAtDown[3].Y - points[3].Y); 
				break;
			case CurrentClick.LINE_0:
			case CurrentClick.LINE_1:
			case CurrentClick.LINE_2:
			case CurrentClick.LINE_3:
				dx = Math.Abs(pointAtMouseMoveInImageCoord.X - pointAtMouseDownInImageCoord.X);
				dy = Math.Abs(pointAtMouseMoveInImageCoord.Y - pointAtMouseDownInImageCoord.Y);
				break;
			default:
				return MouseAlignment.NONE;
			}
			// No movement means no lock. On a tie, dx <= dy picks VERTICAL. A handle moved by dx
			// 0.05 and dy 0.01 gets HORIZONTAL, so its Y is restored and it slides along X.
			if (dx == 0.0 && dy == 0.0)
			{
				return MouseAlignment.NONE;
			}
			if (dx <= dy)
			{
				return MouseAlignment.VERTICAL;
			}
			return MouseAlignment.HORIZONTAL;
		}

        internal Texture GetTexture(int resIndex)
        {
            string uriString = null;
            // Indexes 0 to 3 select one of the four handle images. Any other index leaves the URI
            // null, and the Uri constructor then throws.
            switch (resIndex)
            {
                case 0:
                    uriString = "pack://application:,,,/UI/Resources/handler1.png";
                    break;

                case 1:
                    uriString = "pack://application:,,,/UI/Resources/handler2.png";
                    break;

                case 2:
                    uriString = "pack://application:,,,/UI/Resources/handler3.png";
                    break;

                case 3:
                    uriString = "pack://application:,,,/UI/Resources/handler4.png";
                    break;
            }
            
            var bitmapImage = new BitmapImage(new Uri(uriString));
            // Records the bitmap's pixel size so the texture and later users share the same
            // dimensions.
            m_TexWidth[resIndex] = bitmapImage.PixelWidth;
            m_TexHeight[resIndex] = bitmapImage.PixelHeight;
            return new Texture(m_TexWidth[resIndex], m_TexHeight[resIndex], bitmapImage);
        }

		private void Notify(PreviewToolContext toolContext, GpuControl gpuControl)
		{
			// Raises the tool's routed event, carrying this tool and the context, on the control's
			// host so that listeners can read the new points.
			var args = new PreviewToolRoutedEventArgs(toolContext, false, this, PreviewToolRoutedEvent);
			gpuControl.Host.RaiseEvent(args);
		}

		private void OnMoved(Point mousePoint, KeystoningToolContext keystoningContext, GpuControl gpuControl)
		{
			
            // The mouse point is display-local and clamped. Nothing happens unless a handle or
            // edge was grabbed and the press area is still set.
            if (this.clicked == CurrentClick.NONE)
            {
                return;
            }
            if (keystoningContext.AreaDown == null)
            {
                return;
            }
            bool converted = keystoningContext.AreaDown.ZoomManager.ScreenToImageRelative(mousePoint, ref tempPoint);
            switch (clicked)
            {
                // A grabbed handle jumps to the cursor.
                case CurrentClick.HANDLE_0:
                    this.points[0] = tempPoint;
                    break;
                case CurrentClick.HANDLE_1:
                    this.points[1] = tempPoint;
                    break;
                case CurrentClick.HANDLE_2:
                    this.points[2] = tempPoint;
                    break;
                case CurrentClick.HANDLE_3:
                    this.points[3] = tempPoint;
                    break;
                // A grabbed edge keeps its shape and moves both endpoints by the cursor's offset
                // since the press. For example, pointsAtDown[0] (0.2, 0.3), press (0.25, 0.3) and
                // cursor (0.30, 0.35) give (0.25, 0.35).
                case CurrentClick.LINE_0:
                    this.points[0].X = this.pointsAtDown[0].X + tempPoint.X - this.pointAtMouseDownInImageCoord.X;
                    this.points[0].Y = this.pointsAtDown[0].Y + tempPoint.Y - this.pointAtMouseDownInImageCoord.Y;
                    this.points[1].X = this.pointsAtDown[1].X + tempPoint.X - this.pointAtMouseDownInImageCoord.X;
                    this.points[1].Y = this.pointsAtDown[1].Y + tempPoint.Y - this.pointAtMouseDownInImageCoord.Y;
                    break;
                case CurrentClick.LINE_1:
                    this.points[1].X = this.pointsAtDown[1].X + tempPoint.X - this.pointAtMouseDownInImageCoord.X;
                    this.points[1].Y = this.pointsAtDown[1].Y + tempPoint.Y - this.pointAtMouseDownInImageCoord.Y;
                    this.points[2].X = this.pointsAtDown[2].X + tempPoint.X - this.pointAtMouseDownInImageCoord.X;
                    this.points[2].Y = this.pointsAtDown[2].Y + tempPoint.Y - this.pointAtMouseDownInImageCoord.Y;
                    break;
                case CurrentClick.LINE_2:
                    this.points[2].X = this.pointsAtDown[2].X + tempPoint.X - this.pointAtMouseDownInImageCoord.X;
                    this.points[2].Y = this.pointsAtDown[2].Y + tempPoint.Y - this.pointAtMouseDownInImageCoord.Y;
                    this.points[3].X = this.pointsAtDown[3].X + tempPoint.X - this.pointAtMouseDownInImageCoord.X;
                    this.points[3].Y = this.pointsAtDown[3].Y + tempPoint.Y - this.pointAtMouseDownInImageCoord.Y;
                    break;
                case CurrentClick.LINE_3:
                    this.points[3].X = this.pointsAtDown[3].X + tempPoint.X - this.pointAtMouseDownInImageCoord.X;
                    this.points[3].Y = this.pointsAtDown[3].Y + tempPoint.Y - this.pointAtMouseDownInImageCoord.Y;
                    this.points[0].X = this.pointsAtDown[0].X + tempPoint.X - this.pointAtMouseDownInImageCoord.X;
                    this.points[0].Y = this.pointsAtDown[0].Y + tempPoint.Y - this.pointAtMouseDownInImageCoord.Y;
                    break;
            }
            _FollowAlignment(keystoningContext);
            // The points are updated and aligned whatever the result of the conversion, but a
            // repaint is requested only when the conversion succeeded.
            if (converted)
            {
                gpuControl.Invalidate();
            }
		}

		private void TryCreatingRectangleFromCoords(KeystoningToolContext keystoningContext)
		{
			// Only rectangle mode builds a quad from the two corners; in other modes this does
			// nothing.
			if (keystoningContext.Mode == PointsModes.QuatrePoints)
			{
				// Min and max order the corners whatever the drag direction. A press at (0.6, 0.2)
				// dragged to (0.3, 0.5) gives P0 (0.3, 0.2), P1 (0.3, 0.5), P2 (0.6, 0.5) and P3
				// (0.6, 0.2).
				keystoningContext.Points[0].X = Math.Min(pointAtMouseDownInImageCoord.X, pointAtMouseMoveInImageCoord.X);
				keystoningContext.Points[0].Y = Math.Min(pointAtMouseDownInImageCoord.Y, pointAtMouseMoveInImageCoord.Y);
				keystoningContext.Points[2].X = Math.Max(pointAtMouseDownInImageCoord.X, pointAtMouseMoveInImageCoord.X);
				keystoningContext.Points[2].Y = Math.Max(pointAtMouseDownInImageCoord.Y, pointAtMouseMoveInImageCoord.Y);
				keystoningContext.Points[1].X = keystoningContext.Points[0].X;
				keystoningContext.Points[1].Y = keystoningContext.Points[2].Y;
				keystoningContext.Points[3].X = keystoningContext.Points[2].X;
				keystoningContext.Points[3].Y = keystoningContext.Points[0].Y;
				keystoningContext.PointsCount = 4;
			}
		}
	}
}
