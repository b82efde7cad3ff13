/*
 * Hosts a Windows Forms GPU viewer inside WPF and lays out its display areas. It picks, among
 * several candidate tilings of the available space, the tiling that shows the most image area.
 * Each measure pass records the ideal size of every display area. Each arrange pass feeds those
 * sizes to OptimizeSurface, converts the chosen rectangles to pixels, writes them back to the
 * areas and raises a bubbling RearrangedEvent for areas whose rectangle no longer fits their old
 * one. EstimateScenario scores a tiling by summing the area of each image scaled uniformly to fit
 * its rectangle, and BestScenario keeps the highest score. Mouse-wheel input from the main window
 * reaches the viewer only when this host and all its ancestors are visible and the pointer lies
 * within its bounds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using Solvanex.UI.Helpers;
using LandeZa.OpticsPro.Controls.DisplayGPU;
using PelveNex.DataBinding;
using PelveNex.Extensions;
using PelveNex.UI;
using PelveNex.UI.UI.Viewing.Display;
using PelveNex.UI.UI.ZoomManager;
using Math = System.Math;
using RoutedEventArgs = System.Windows.RoutedEventArgs;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace LandeZa.OpticsPro.Controls
{
    /// <summary>
    /// The hosted viewer is held in gpuControl and becomes the Windows Forms child through the
    /// Control setter.
    /// </summary>
    public class GpuViewerContainer : WindowsFormsHost
    {
        /// <summary>
        /// Ideal size of each display area from the latest measure pass. DoOptimize reads it
        /// through the indexer, so every area in DisplayAreasList needs an entry or a
        /// KeyNotFoundException is thrown.
        /// </summary>
        private readonly Dictionary<DisplayArea, Size> areaSizeDictionary;
        /// <summary>
        /// Copied into each RearrangeRoutedEventArgs so handlers can tell a mode change from an
        /// ordinary resize; nothing else in this class reads it.
        /// </summary>
        private bool changingMode;
        private GpuViewer gpuControl;

        /// <summary>
        /// Takes the zoom manager from the frame and binds the arrow keys; the viewer itself is
        /// attached later through Control.
        /// </summary>
        public GpuViewerContainer(GpuFrameBase gpuFrameBase, string stringId)
        {
            areaSizeDictionary = new Dictionary<DisplayArea, Size>();
            IsHitTestVisible = true;
            ZoomManager = gpuFrameBase.ZoomManager;
            InitializeKeyBindings();
        }

        /// <summary>
        /// Passes false, so the viewer is destroyed only by an explicit Dispose and never from the
        /// finalizer.
        /// </summary>
        ~GpuViewerContainer()
        {
            Dispose(false);
        }

        public bool ChangingMode
        {
            get
            {
                return changingMode;
            }
            set
            {
                changingMode = value;
            }
        }

        public GpuViewer Control
        {
            get
            {
                return gpuControl;
            }
            // Hosts the viewer as the Windows Forms child and moves keyboard focus to it; measure,
            // arrange and wheel handling do their work only once this is set.
            set
            {
                gpuControl = value;
                Child = gpuControl;
                gpuControl.Focus();
            }
        }

        public ZoomManager ZoomManager { get; private set; }

        /// <summary>
        /// Raised on every arrange pass once a viewer is attached, even when no area was
        /// rearranged.
        /// </summary>
        public static readonly RoutedEvent RearrangedEvent = EventManager.RegisterRoutedEvent("RearrangedEvent", RoutingStrategy.Bubble,

            typeof(RearrangeRoutedEventHandler), typeof(GpuViewerContainer));
        /// <summary>
        /// Scores every candidate and keeps the first one with the strictly largest Surface, so
        /// ties go to the earlier entry (horizontal strips before vertical). Returns null when the
        /// list is empty or no score exceeds zero.
        /// </summary>
        public static FitCalcScenario BestScenario(List<FitCalcScenario> scenariosList, List<Size> imageSizesList)
        {
            FitCalcScenario retScenario = null;
            var bestSurface = 0d;

            foreach (var scenario in scenariosList)
            {
                EstimateScenario(scenario, imageSizesList);
                if (scenario.Surface > bestSurface)
                {
                    retScenario = scenario;
                    bestSurface = scenario.Surface;
                }
            }
            return retScenario;
        }
        /// <summary>
        /// Pairs rectangles with image sizes in order and stops at the shorter list, so surplus
        /// rectangles or images add nothing. Surface is reset first so a scenario can be scored
        /// again.
        /// </summary>
        public static void EstimateScenario(FitCalcScenario scenario, List<Size> imageSizesList)
        {
            scenario.Surface = 0;
            var rect = scenario.RectList.GetEnumerator();
            var size = imageSizesList.GetEnumerator();
            while (rect.MoveNext())
            {
                if (!size.MoveNext()) break;
                scenario.Surface += FitSurface(size.Current, rect.Current.Size);
            }
        }

        /// <summary>
        /// Largest uniform scale that fits the image into the constraint: 400x300 into 200x200
        /// gives min(0.5, 0.667) = 0.5. A zero image width or height yields positive infinity,
        /// which FitSurface treats as having no image size.
        /// </summary>
        public static double FitRatio(Size imageSize, Size constraintSize)
        {
            var ratio = double.PositiveInfinity;
            if (imageSize.Height != 0 && imageSize.Width != 0)
            {
                var ratioWidth = constraintSize.Width / imageSize.Width;
                var ratioHeight = constraintSize.Height / imageSize.Height;
                ratio = Math.Min(ratioWidth, ratioHeight);
            }
            return ratio;
        }

        /// <summary>
        /// Area the image covers after fitting: 400x300 at ratio 0.5 covers 400*300*0.25 = 30000,
        /// that is 200x150. Without a usable image size the whole constraint area counts.
        /// </summary>
        public static double FitSurface(Size imageSize, Size constraintSize)
        {
            var ratio = FitRatio(imageSize, constraintSize);
            if (ratio != double.PositiveInfinity)
                return imageSize.Width * imageSize.Height * ratio * ratio;
            return constraintSize.Height * constraintSize.Width;
        }

        /// <summary>
        /// Splits rect into count equal strips, side by side when horz is true and stacked
        /// otherwise, with each cell inset by the margin. Example: a 600x300 rect at the origin
        /// with margin 3, count 3 and horizontal gives three 194x294 cells at X = 3, 203 and 403.
        /// Returns null for a count of zero or less.
        /// </summary>
        public static FitCalcScenario HorzVertScenario(bool horz, Rect rect, Thickness margin, int count)
        {
            if (count <= 0) return null;
            double deltaX, deltaY;
            var constraintRect = new Rect
            {
                X = rect.X + margin.Left,
                Y = rect.Y + margin.Top
            };
            if (horz)
            {
                deltaX = rect.Width / count;
                deltaY = 0;
                constraintRect.Width = deltaX - (margin.Left + margin.Right);
                constraintRect.Height = rect.Height - (margin.Left + margin.Right);
            }
            else
            {
                deltaX = 0;
                deltaY = rect.Height / count;
                constraintRect.Width = rect.Width - (margin.Left + margin.Right);
                constraintRect.Height = deltaY - (margin.Left + margin.Right);
            }

            var scenario = new FitCalcScenario();
            for (var i = 0; i < count; i++)
            {
                // Rect is a value type, so each Add stores a copy before the position advances to
                // the next cell.
                scenario.RectList.Add(constraintRect);
                constraintRect.X += deltaX;
                constraintRect.Y += deltaY;
            }

            return scenario;
        }

        /// <summary>
        /// Returns one rectangle per image, in image order, inside rect with a 3-unit margin around
        /// each. Two or more images are tried against several tilings, and the tiling showing the
        /// most image area wins. Any exception yields an empty list.
        /// </summary>
        public static List<Rect> OptimizeSurface(Rect rect, List<Size> imageSizesList)
        {
            var arraySize = imageSizesList.Count;
            var margin = new Thickness(3);
            var result = new List<Rect>();
            var newRect = new Rect();
            try
            {
                switch (arraySize)
                {
                    case 0:
                        return result;

                    // A single image takes the whole rect minus margins, clamped to at least 1x1
                    // so a tiny host cannot produce an empty or negative rectangle.
                    case 1:
                        newRect.X = rect.X + margin.Left;
                        newRect.Y = rect.Y + margin.Top;
                        newRect.Width = Math.Max(1, rect.Width - (margin.Left + margin.Right));
                        newRect.Height = Math.Max(1, rect.Height - (margin.Top + margin.Bottom));
                        result.Add(newRect);
                        return result;

                    default:
                        // Plain strips in both directions are candidates for every count from two
                        // up; the cases below add more.
                        var scenariosList = new List<FitCalcScenario>
                        {
                            HorzVertScenario(true, rect, margin, arraySize),
                            HorzVertScenario(false, rect, margin, arraySize)
                        };
                        switch (arraySize)
                        {
                            // Three images: scenario3 puts two cells across the top half and one
                            // full-width cell below it. scenario3b stacks two cells on the left
                            // half with one full-height cell on the right. scenario3c mirrors 3b,
                            // with the tall cell on the left.
                            case 3:
                                var scenario3 = new FitCalcScenario();
                                newRect.X = rect.X + margin.Left;
                                newRect.Y = rect.Y + margin.Top;
                                newRect.Width = rect.Width / 2 - (margin.Left + margin.Right);
                                newRect.Height = rect.Height / 2 - (margin.Top + margin.Bottom);
                                scenario3.RectList.Add(newRect);

                                newRect.X = newRect.X + rect.Width / 2;
                                scenario3.RectList.Add(newRect);

                                newRect.X = rect.X + margin.Left;
                                newRect.Y = newRect.Y + rect.Height / 2;
                                newRect.Width = rect.Width - (margin.Left + margin.Right);
                                // Height is still the half height set above, so only the width
                                // grows for this bottom cell.
                                scenario3.RectList.Add(newRect);

                                scenariosList.Add(scenario3);

                                var scenario3b = new FitCalcScenario();
                                newRect.X = rect.X + margin.Left;
                                newRect.Y = rect.Y + margin.Top;
                                newRect.Width = rect.Width / 2 - (margin.Left + margin.Right);
                                newRect.Height = rect.Height / 2 - (margin.Top + margin.Bottom);
                                scenario3b.RectList.Add(newRect);

                                newRect.Y = newRect.Y + rect.Height / 2;
                                scenario3b.RectList.Add(newRect);

                                newRect.X = newRect.X + rect.Width / 2;
                                newRect.Y = rect.Y + margin.Top;
                                newRect.Height = rect.Height - (margin.Top + margin.Bottom);
                                scenario3b.RectList.Add(newRect);

                                scenariosList.Add(scenario3b);

                                var scenario3c = new FitCalcScenario();
                                newRect.X = rect.X + margin.Left;
                                newRect.Y = rect.Y + margin.Top;
                                newRect.Width = rect.Width / 2 - (margin.Left + margin.Right);
                                newRect.Height = rect.Height - (margin.Top + margin.Bottom);
                                scenario3c.RectList.Add(newRect);

                                newRect.X = newRect.X + rect.Width / 2;
                                newRect.Height = rect.Height / 2 - (margin.Top + margin.Bottom);
                                scenario3c.RectList.Add(newRect);

                                newRect.Y = newRect.Y + rect.Height / 2;
                                scenario3c.RectList.Add(newRect);

                                scenariosList.Add(scenario3c);
                                break;

                            // Four images also try a 2x2 grid, filled left to right and then top
                            // to bottom.
                            case 4:
                                var scenario4 = new FitCalcScenario();
                                newRect.X = rect.X + margin.Left;
                                newRect.Y = rect.Y + margin.Top;
                                newRect.Width = rect.Width / 2 - (margin.Left + margin.Right);
                                newRect.Height = rect.Height / 2 - (margin.Top + margin.Bottom);
                                scenario4.RectList.Add(newRect);

                                newRect.X = newRect.X + rect.Width / 2;
                                scenario4.RectList.Add(newRect);

                                newRect.X = rect.X + margin.Left;
                                newRect.Y = newRect.Y + rect.Height / 2;
                                scenario4.RectList.Add(newRect);

                                newRect.X = newRect.X + rect.Width / 2;
                                scenario4.RectList.Add(newRect);

                                scenariosList.Add(scenario4);
                                break;
                            // Two images use only the strip candidates.
                            case 2:
                                break;
                            // Five or more images: choose a row count near the square root and
                            // give the leftover images to the last rows. For n = 7: floor(sqrt 7)
                            // = 2 and 7 - 4 = 3 > 2, so totalLines = 3; then remainder = 7 % 3 = 1
                            // and width = 7 / 3 = 2, giving rows of 2, 2 and 3. For n = 5: 5 - 4 =
                            // 1 is not above 2, so there are two rows, of 2 and 3.
                            default:
                                var width = (int)Math.Floor(Math.Sqrt(arraySize));
                                int remainder = arraySize - width * width;
                                int totalLines = width;
                                if (remainder > width)
                                {
                                    totalLines = width + 1;
                                }
                                remainder = arraySize % totalLines;
                                width = arraySize / totalLines;
                                var scenarioA = new FitCalcScenario();
                                // Row bands start without a margin because HorzVertScenario
                                // applies it to every cell.
                                newRect.X = rect.X;
                                newRect.Y = rect.Y;
                                newRect.Width = rect.Width;
                                newRect.Height = rect.Height / totalLines;
                                int i;
                                // Rows with width cells come first, then the remainder rows with
                                // one extra cell each, so the cell count adds up to arraySize.
                                for (i = 0; i < totalLines - remainder; i++)
                                {
                                    var scn = HorzVertScenario(true, newRect, margin, width);
                                    scenarioA.RectList.AddRange(scn.RectList);
                                    newRect.Y += rect.Height / totalLines;
                                }
                                for (; i < totalLines; i++)
                                {
                                    var scn = HorzVertScenario(true, newRect, margin, width + 1);
                                    scenarioA.RectList.AddRange(scn.RectList);
                                    newRect.Y += rect.Height / totalLines;
                                }
                                scenariosList.Add(scenarioA);

                                // The same split transposed: columns of stacked cells, with the
                                // extra images in the rightmost columns.
                                var scenarioB = new FitCalcScenario();
                                newRect.X = rect.X;
                                newRect.Y = rect.Y;
                                newRect.Width = rect.Width / totalLines;
                                newRect.Height = rect.Height;
                                for (i = 0; i < totalLines - remainder; i++)
                                {
                                    var scn = HorzVertScenario(false, newRect, margin, width);
                                    scenarioB.RectList.AddRange(scn.RectList);
                                    newRect.X += rect.Width / totalLines;
                                }
                                for (; i < totalLines; i++)
                                {
                                    var scn = HorzVertScenario(false, newRect, margin, width + 1);
                                    scenarioB.RectList.AddRange(scn.RectList);
                                    newRect.X += rect.Width / totalLines;
                                }
                                scenariosList.Add(scenarioB);
                                break;
                        }

                        // The result is the winning scenario's own list, not a copy.
                        var scenario = BestScenario(scenariosList, imageSizesList);
                        if (scenario != null)
                            result = scenario.RectList;
                        return result;
                }
            }
            catch (Exception)
            {
                // Drops any partial layout, so callers get either a complete list or an empty one.
                result.Clear();
            }
            return result;
        }

        /// <summary>
        /// Treats args.X and args.Y as screen coordinates and converts them to this host's space.
        /// It scales them by the screen scale factor and hands the viewer a new event with
        /// truncated integer coordinates; Button, Clicks and Delta pass through unchanged.
        /// </summary>
        public void MouseWheel(MouseEventArgs args)
        {
            if (gpuControl is null)
            {
                return;
            }

            var mousePoint = new Point(args.X, args.Y);
            var scalePoint = PointFromScreen(mousePoint).Scale(ScreenHelper.Instance.ScaleFactor);

            MouseEventArgs argsForChild = new MouseEventArgs(args.Button, args.Clicks, (int)scalePoint.X, (int)scalePoint.Y, args.Delta);
            gpuControl.GpuDisplayBaseMouseWheel(this, argsForChild);
        }

        /// <summary>
        /// Decides whether a main-window wheel event belongs to this host; returns true only when
        /// the event was forwarded to the viewer.
        /// </summary>
        public bool OnMainWinMouseWheel(MouseEventArgs args)
        {
            FrameworkElement parent;
            // Walks the logical Parent chain until it leaves FrameworkElements; any hidden or
            // collapsed element on the way means the viewer is not on screen.
            for (parent = this; parent != null; parent = parent.Parent as FrameworkElement)
            {
                if (parent.Visibility != Visibility.Visible)
                    return false;
            }

            // Mouse not hover
            var mousePoint = new Point(args.X, args.Y);
            var scalePoint = PointFromScreen(mousePoint).Scale(ScreenHelper.Instance.ScaleFactor);

            // Bounds are scaled by the same factor as the point so both are compared in one unit;
            // points exactly on an edge count as inside.
            var width = ActualWidth * ScreenHelper.Instance.ScaleFactor;
            if (scalePoint.X < 0 || scalePoint.X > width)
            {
                return false;
            }

            var height = ActualHeight * ScreenHelper.Instance.ScaleFactor;
            if (scalePoint.Y < 0 || scalePoint.Y > height)
            {
                return false;
            }

            if (gpuControl is not null)
            {
                MouseWheel(args);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns finalSize whatever the base call returns. Without a viewer no layout happens;
        /// otherwise the areas are retiled and the event reports those whose old rectangle does not
        /// contain the new one.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            base.ArrangeOverride(finalSize);
            var size = finalSize;

            if (gpuControl is null)
            {
                return size;
            }

            var rearrangedAreasList = DoOptimize(size);

            RearrangeRoutedEventArgs args = new RearrangeRoutedEventArgs(rearrangedAreasList, size, changingMode, RearrangedEvent, this);
            RaiseEvent(args);
            return size;
        }

        /// <summary>
        /// The viewer is destroyed only on the disposing path. The field is then cleared so later
        /// layout and wheel calls skip it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && gpuControl is not null)
            {
                gpuControl.Destroy();
                gpuControl = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Relies on MeasureOverride having recorded a size for every area. Areas and rectangles
        /// are matched by position. Every matched area gets its new pixel rectangle, but only areas
        /// whose previous DisplayRect did not already contain it are returned.
        /// </summary>
        protected List<DisplayArea> DoOptimize(Size size)
        {
            var rearrangedAreasList = new List<DisplayArea>();
            var rect = new Rect(size);
            var sizesList = gpuControl.DisplayAreasList.Select(area => areaSizeDictionary[area]).ToList();
            var rectsList = OptimizeSurface(rect, sizesList);
            var areasEnumeration = gpuControl.DisplayAreasList.GetEnumerator();
            var rectsEnumeration = rectsList.GetEnumerator();
            while (areasEnumeration.MoveNext())
            {
                if (!rectsEnumeration.MoveNext())
                    break;
                // The containment check compares two pixel rectangles.
                var pxlRect = gpuControl.DipToPxl(rectsEnumeration.Current);
                // The order matters here: containment is tested against the old rectangle before
                // it is overwritten.
                if (!areasEnumeration.Current.DisplayRect.Contains(pxlRect))
                    rearrangedAreasList.Add(areasEnumeration.Current);
                areasEnumeration.Current.DisplayRect = pxlRect;
            }
            return rearrangedAreasList;
        }

        /// <summary>
        /// Rebuilds the size table from each area's MeasureIdeal; Add throws if the same area
        /// appears twice in the list. Asks for the whole constraint rather than a size derived from
        /// the areas.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            base.MeasureOverride(constraint);

            //Intended to not fail on NullReferenceException on unexpected case
            areaSizeDictionary.Clear();

            if (gpuControl is not null)
            {
                foreach (var area in gpuControl.DisplayAreasList)
                {
                    var areaSize = area.MeasureIdeal();
                    areaSizeDictionary.Add(area, areaSize);
                }
            }

            return constraint;
        }

        /// <summary>
        /// Adds input bindings to this host that map the unmodified arrow keys to the film-strip
        /// navigation commands.
        /// </summary>
        private void InitializeKeyBindings()
        {
            InputBindings.Add(new KeyBinding(LandeZa.OpticsPro.UI.FilmStrip.DopFilmStrip.LeftKeyCommand, Key.Left, ModifierKeys.None));
            InputBindings.Add(new KeyBinding(LandeZa.OpticsPro.UI.FilmStrip.DopFilmStrip.RightKeyCommand, Key.Right, ModifierKeys.None));
            InputBindings.Add(new KeyBinding(LandeZa.OpticsPro.UI.FilmStrip.DopFilmStrip.UpKeyCommand, Key.Up, ModifierKeys.None));
            InputBindings.Add(new KeyBinding(LandeZa.OpticsPro.UI.FilmStrip.DopFilmStrip.DownKeyCommand, Key.Down, ModifierKeys.None));
        }

        /// <summary>
        /// One candidate tiling: rectangles in image order plus the score EstimateScenario assigns
        /// to them.
        /// </summary>
        public class FitCalcScenario
        {
            /// <summary>
            /// Only the reference is read-only; the builders fill the list in place.
            /// </summary>
            public List<Rect> RectList
            {
                get
                {
                    return _rectList;
                }
            }
            public double Surface { get; set; }
            private readonly List<Rect> _rectList = new List<Rect>();
        }
    }
}
