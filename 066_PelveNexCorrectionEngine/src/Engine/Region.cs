namespace PelveNex.CorrectionEngine.Engine
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using PelveNex.CorrectionEngine.Interfaces.Engine;

    /// <summary>
    /// A set of rectangles in output coordinates at one scale. Callers own and dispose the regions
    /// they get, so FullRoi gives a new region on each call.
    /// </summary>
    public class Region : IRegion, IDisposable
    {
        private readonly List<Rectangle> rects = new List<Rectangle>();

        public Region()
        {
        }

        public Region(int x, int y, int width, int height)
            : this(new Rectangle(x, y, width, height))
        {
        }

        /// <summary>
        /// An empty rectangle gives an empty region.
        /// </summary>
        public Region(Rectangle rect)
        {
            AddRect(rect);
        }

        /// <summary>
        /// Copies the rectangles of another region; null gives an empty region.
        /// </summary>
        public Region(IRegion region)
        {
            if (region != null)
            {
                Add(region);
            }
        }

        /// <summary>
        /// The whole output: one rectangle from (0,0) that no image exceeds; the engine clips it to
        /// the output size.
        /// </summary>
        public static Region FullRoi
        {
            get { return new Region(0, 0, int.MaxValue, int.MaxValue); }
        }

        public uint Size
        {
            get { return (uint)rects.Count; }
        }

        public bool IsEmpty
        {
            get { return rects.Count == 0; }
        }

        public Rectangle GetRect(int idx)
        {
            return rects[idx];
        }

        public void Add(IRegion region)
        {
            for (int i = 0; i < region.Size; i++)
            {
                AddRect(region.GetRect(i));
            }
        }

        /// <summary>
        /// Subtracts each rectangle of the other region; a rectangle cut by it leaves up to four
        /// pieces (the bands above and below, then the parts left and right).
        /// </summary>
        public void Remove(IRegion region)
        {
            for (int i = 0; i < region.Size; i++)
            {
                Rectangle cut = region.GetRect(i);
                var pieces = new List<Rectangle>();
                foreach (Rectangle r in rects)
                {
                    Rectangle common = Rectangle.Intersect(r, cut);
                    if (common.Width <= 0 || common.Height <= 0)
                    {
                        pieces.Add(r);
                        continue;
                    }

                    pieces.Add(Rectangle.FromLTRB(r.Left, r.Top, r.Right, common.Top));
                    pieces.Add(Rectangle.FromLTRB(r.Left, common.Bottom, r.Right, r.Bottom));
                    pieces.Add(Rectangle.FromLTRB(r.Left, common.Top, common.Left, common.Bottom));
                    pieces.Add(Rectangle.FromLTRB(common.Right, common.Top, r.Right, common.Bottom));
                }

                rects.Clear();
                pieces.ForEach(AddRect);
            }
        }

        public void Clear()
        {
            rects.Clear();
        }

        /// <summary>
        /// Keeps only what lies inside the other region.
        /// </summary>
        public void Clip(IRegion region)
        {
            var kept = new List<Rectangle>();
            foreach (Rectangle r in rects)
            {
                for (int i = 0; i < region.Size; i++)
                {
                    kept.Add(Rectangle.Intersect(r, region.GetRect(i)));
                }
            }

            rects.Clear();
            kept.ForEach(AddRect);
        }

        public void Offset(int dx, int dy)
        {
            Transform(r => Rectangle.FromLTRB(Clamp((long)r.Left + dx), Clamp((long)r.Top + dy), Clamp((long)r.Right + dx), Clamp((long)r.Bottom + dy)));
        }

        /// <summary>
        /// Widens each rectangle by s on every side.
        /// </summary>
        public void Grow(uint s)
        {
            Transform(r => Rectangle.FromLTRB(Clamp(r.Left - s), Clamp(r.Top - s), Clamp(r.Right + s), Clamp(r.Bottom + s)));
        }

        /// <summary>
        /// Widens each rectangle to the grid of rx by ry (a 0 step leaves that axis): left and top
        /// go down to a multiple, right and bottom up to one.
        /// </summary>
        public void Round(uint rx, uint ry)
        {
            Transform(r => Rectangle.FromLTRB(Down(r.Left, rx), Down(r.Top, ry), Up(r.Right, rx), Up(r.Bottom, ry)));
        }

        public void ShiftLeft(uint s)
        {
            Transform(r => Rectangle.FromLTRB(Clamp((long)r.Left << (int)s), Clamp((long)r.Top << (int)s), Clamp((long)r.Right << (int)s), Clamp((long)r.Bottom << (int)s)));
        }

        /// <summary>
        /// Divides by 2^s, keeping every pixel the region touched: left and top round down, right
        /// and bottom round up. For example 0,0,100,101 with s 1 gives 0,0,50,51.
        /// </summary>
        public void ShiftRight(uint s)
        {
            long step = 1L << (int)s;
            Transform(r => Rectangle.FromLTRB(r.Left >> (int)s, r.Top >> (int)s, (int)((r.Right + step - 1) >> (int)s), (int)((r.Bottom + step - 1) >> (int)s)));
        }

        /// <summary>
        /// The bounding box of the region, or an empty rectangle.
        /// </summary>
        internal Rectangle Bounds
        {
            get
            {
                if (rects.Count == 0)
                {
                    return Rectangle.Empty;
                }

                Rectangle bounds = rects[0];
                rects.ForEach(r => bounds = Rectangle.Union(bounds, r));
                return bounds;
            }
        }

        public override string ToString()
        {
            return string.Join(";", rects.ConvertAll(r => string.Format("{0},{1},{2},{3}", r.X, r.Y, r.Width, r.Height)));
        }

        public void Dispose()
        {
            rects.Clear();
        }

        private void AddRect(Rectangle rect)
        {
            if (rect.Width > 0 && rect.Height > 0)
            {
                rects.Add(rect);
            }
        }

        private void Transform(Converter<Rectangle, Rectangle> transform)
        {
            var moved = rects.ConvertAll(transform);
            rects.Clear();
            moved.ForEach(AddRect);
        }

        private static int Clamp(long value)
        {
            return (int)Math.Max(int.MinValue, Math.Min(int.MaxValue, value));
        }

        private static int Down(int value, uint step)
        {
            return step == 0 ? value : (int)(Math.Floor((double)value / step) * step);
        }

        private static int Up(int value, uint step)
        {
            return step == 0 ? value : Clamp((long)(Math.Ceiling((double)value / step) * step));
        }
    }
}
