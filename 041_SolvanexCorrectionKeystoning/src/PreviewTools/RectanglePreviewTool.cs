/*
 * Draws the four-point rectangle keystoning tool over the preview. After the base rendering,
 * PostRenderAreaInContext maps each point of the KeystoningToolContext from image fractions to
 * screen coordinates. It joins consecutive points and closes the shape once all four exist. Unless
 * a shape is being created, it then draws a handle sprite centred on each point.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.CorrectedImages;
using LandeZa.OpticsPro.Interfaces.Preview;
using Solvanex.Correction.Keystoning.Properties;
using PelveNex.GPU;
using PelveNex.UI.UI.GPU;
using PelveNex.UI.UI.Viewing.Display;
using PelveNex.UI.UI.Viewing.Tools;
using GpoControls;

namespace Solvanex.Correction.Keystoning.PreviewTools
{
    public class RectanglePreviewTool : CommonPreviewTool
    {
        public RectanglePreviewTool() : base(PointsModes.QuatrePoints, Resources.KeystoneRectHelpTip) { }

        public override void BuildToolControlBar(out FrameworkElement controlBar, out string label, out ImageSource icon)
        {
            // Uses icon index 2, the rectangle menu label and an empty control bar.
            icon = BuildToolIcon(2);
            controlBar = EmptyToolControlBar();
            label = Resources.MenuRectangle;
        }

        public override bool PostRenderAreaInContext(Color backgroundColor, DisplayArea displayArea, PreviewToolContext toolContext, Connection gpuConnection, GpuControl gpuControl)
        {
             base.PostRenderAreaInContext(backgroundColor, displayArea, toolContext, gpuConnection, gpuControl);
             //On vérifie que l'on a bien un contexte associé à un outil de correction de la Keystoning
             var keystoningToolContext = toolContext as KeystoningToolContext;
             if (keystoningToolContext != null)
             {
                 //On récupère le Rectangle d'affichage
                 Rect displayRect = displayArea.DisplayRect;
                 var clippingRect = new PelveNex.GPU.Rect2D((float)displayRect.X, (float)displayRect.Y, (float)displayRect.Width, (float)displayRect.Height);
                 Size imageRefSize;
                 // Without a reference image size the points cannot be scaled, so nothing of the
                 // tool is drawn, but true is still returned.
                 if (!displayArea.GetReferenceImageSize(out imageRefSize))
                    return true;

                var color = Color.FromArgb(0x7f, 0x00, 0xff, 0xff);

                //On trace les lignes du rectangle
                var lineWidth = clicked == CurrentClick.CREATING ? 1.0f : 3.0f;

                var arrayTab = new Vector2D[4];
                var arrayZommTab = new Vector2D[4];
                for (var pNo = 0; pNo < keystoningToolContext.PointsCount; pNo++)
                {
                    arrayTab[pNo] = new Vector2D(keystoningToolContext.Points[pNo]);
                    arrayTab[pNo].x *= (float) imageRefSize.Width;
                    arrayTab[pNo].y *= (float) imageRefSize.Height;

                    arrayZommTab[pNo] = new Vector2D();
                    
                    displayArea.ZoomManager.ImageToScreen(arrayTab[pNo], ref arrayZommTab[pNo]);

                    arrayZommTab[pNo].x += (float)displayRect.Left;
                    arrayZommTab[pNo].y += (float)displayRect.Top;

                    // Each point from index 1 on is joined to the one before, so three points give
                    // two open edges. Unlike the parallel tool, no line follows the mouse.
                    if (pNo > 0)
                        gpuConnection.DrawLineClipped(arrayZommTab[pNo - 1], arrayZommTab[pNo], lineWidth, color, 0xF0F0F0F0u, 1.0f, clippingRect);
                }

                // The closing edge from point 3 back to point 0 appears only once all four points
                // exist.
                if (keystoningToolContext.PointsCount == 4)
                    gpuConnection.DrawLineClipped(arrayZommTab[3], arrayZommTab[0], lineWidth, color, 0xF0F0F0F0u, 1.0f, clippingRect);
                                
                //On trace les handlers
                if (clicked != CurrentClick.CREATING)
                {
                    Action actionRequest = null;
                    for (var pNo = 0; pNo < keystoningToolContext.PointsCount; pNo++)
                    {
                        // Offsetting by half the texture size centres the handle sprite on the
                        // point; handles are hidden while creating.
                        var currentPoint = arrayZommTab[pNo];
                        currentPoint.x -= m_TexWidth[pNo] / 2;
                        currentPoint.y -= m_TexHeight[pNo] / 2;

                        // Textures are created on demand through one reused delegate, which reads
                        // the shared loop variable pNo at the moment it runs.
                        TextureHelper.CreateTextureIfRequired(ref textures[pNo], actionRequest ?? (actionRequest = delegate { textures[pNo] = GetTexture(pNo); }));

                        gpuConnection.DrawSpriteClipped(textures[pNo], new Transform2D(currentPoint), clippingRect);
                    }
                }

            }
             return true;
        }
    }
}
