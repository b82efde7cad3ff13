/*
 * Draws text and outlines onto a Connection surface. Ellipses and rectangles become point arrays
 * that are mapped from image to screen coordinates through a DisplayArea and drawn as a closed
 * line strip by DrawPolygonFromScreenCoordinates. Text is rendered as a WPF TextBlock into a
 * temporary texture and drawn as a sprite.
 */
namespace PelveNex.UI.Extensions
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    using LandeZa.OpticsPro.DopCommon.Extensions;

    using PelveNex.CorrectionEngine.Interfaces.Ellipse;
    using PelveNex.GPU;
    using PelveNex.UI.UI.Viewing.Display;

    public static class ConnectionExtensions
    {
        public static void DrawText(this Connection connection, string text, Point position, Color color, Thickness margin)
        {
            Texture textTexture = null;
            // Casting truncates toward zero, so a position of (10.7, 5.2) draws at (10, 5).
            int posX = (int)position.X;
            int posY = (int)position.Y;
            TextBlock coordinates = new TextBlock() { Text = text, Margin = margin, Foreground = new SolidColorBrush(color) };
            // The lambda assigns the captured local, so the texture it builds from the TextBlock
            // is the one drawn and then disposed at the end of this call.
            TextureHelper.CreateTextureIfRequired(ref textTexture, () => { textTexture = new Texture(200, 30, coordinates); });
            var transform = new Transform2D(new Vector2D(posX, posY));
            connection.DrawSprite(textTexture, transform);
            TextureHelper.DisposeTexture(ref textTexture);
        }

        public static void DrawEllipse(this Connection connection, IEllipse ellipse, DisplayArea displayArea, int sampleCount, float thickness, Color color)
        {
            var points = 
                ellipse.Sample(sampleCount);
            connection.DrawPolygon(points, displayArea, thickness, color);
        }
        
        public static void DrawRect(this Connection connection, Rect rect, DisplayArea displayArea, float thickness, Color color)
        {
            // FromBoundingBox turns the rectangle into outline points, which then follow the same
            // screen-mapping path as an ellipse.
            var points = rect.FromBoundingBox().ToArray();
            connection.DrawPolygon(points, displayArea, thickness, color);
        }
        
        public static void DrawPolygon(this Connection connection, Point[] points, DisplayArea displayArea, float thickness, Color color)
        {
            var screenPoints =
                 points.Select(p =>
                                   {
                                       Point screenCoordinates;
                                       // Each point is mapped from image to screen coordinates
                                       // through the display area before drawing.
                                       displayArea.TryGetScreenCoordinates(p, false, out screenCoordinates);
                                       return screenCoordinates;
                                   }).ToArray();
                                               
            connection.DrawPolygonFromScreenCoordinates(screenPoints, thickness, color);
        }
        
        public static void DrawPolygonFromScreenCoordinates(this Connection connection, Point[] points, float thickness, Color color)
        {
            var vectors = points.Select(p =>
                                               {
                                                   return new Vector2D(p);
                                               }).ToList();
            // Repeating the first point closes the outline, so four corners become five vectors.
            // An empty array makes vectors[0] throw.
            vectors.Add(vectors[0]);
            
            // We use count for the alpha and we set it to the maximum resolution of ellipse sampling 
            connection.DrawLines(vectors.ToArray(), thickness, color, UInt32.MaxValue);
        } 
    }
}
