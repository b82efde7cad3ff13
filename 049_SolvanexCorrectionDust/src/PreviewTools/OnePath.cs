/*
 * Computes a bounding box for a dust path: each point's dust diameter is turned into a fraction of
 * the reference image size, and the box grows to cover the diameter-sized area around every point.
 */
using System.Windows;
using PelveNex.UI.UI.Viewing.Display;

namespace Solvanex.Correction.Dust.PreviewTools
{
    public class OnePath
    {
        public DustTarget m_target = new DustTarget(0);

        private readonly DisplayArea m_area;

        public OnePath(DisplayArea i_area)
        {
            m_area = i_area;
        }

        public Rect BoundingBox
        {
            get
            {
                // An empty box (zero width and height) triggers a full rebuild from all points;
                // otherwise the stored box is returned unchanged.
                if (m_box.Width == 0 && m_box.Height == 0)
                {
                    Size size;
                    m_area.GetReferenceImageSize(out size);
                    for (int i = 0; i < m_target.Points.Count; i++)
                    {
                        AddPointToBoundingBox(m_target.Points[i], size);
                    }
                }
                return m_box;
            }
        }

        public void AddPointToBoundingBox(Point pt, Size sizeImage)
        {
            // Diameter becomes a fraction of the image: diameter 20 on a 1000x500 image gives 0.02
            // wide and 0.04 high.
            float diameterX = m_target.Diameter / (float)sizeImage.Width;
            float diameterY = m_target.Diameter / (float)sizeImage.Height;

            // The first point sets a box centred on it: point (0.5, 0.5) with those sizes gives X
            // 0.49, Y 0.48, W 0.02, H 0.04.
            if (m_box.Width == 0 && m_box.Height == 0)
            {
                m_TempRect.X = pt.X - diameterX / 2;
                m_TempRect.Y = pt.Y - diameterY / 2;
                m_TempRect.Width = diameterX;
                m_TempRect.Height = diameterY;
            }
            else
            {
                m_TempRect = m_box;
                // Later points are added by their top-left and bottom-right corners; pt is a
                // copied struct, so shifting it leaves the caller's point alone.
                pt.X -= diameterX / 2;
                pt.Y -= diameterY / 2;
                m_TempRect.Union(pt);
                pt.X += diameterX;
                pt.Y += diameterY;
                m_TempRect.Union(pt);
            }
            m_box = m_TempRect;
        }

        private Rect m_TempRect;

        private Rect m_box;
    }
}
