/*
 * Draws the parallel-lines keystoning tool over the preview; the constructor flag chooses vertical
 * or horizontal lines and sets the point mode and help tip it passes to CommonPreviewTool. After
 * the base rendering, PostRenderAreaInContext maps each point of the KeystoningToolContext to
 * screen coordinates and joins points 0-1 and 2-3 as two lines. While a line is being created, it
 * also shows a thin line to the mouse; otherwise it draws a handle sprite at each point.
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
    public class ParallelPreviewTool : CommonPreviewTool
    {
        public ParallelPreviewTool(bool isVertical) : base(isVertical ? PointsModes.Verticales : PointsModes.Horizontales,
                                                          isVertical ? Resources.ParallelVerticalHelpTip : Resources.ParallelHorizontalHelpTip) { }

        /// <summary>
        /// Icon index and label follow the mode chosen in the constructor. Any mode other than the
        /// two parallel ones returns null for all three outputs.
        /// </summary>
        public override void BuildToolControlBar(out FrameworkElement controlBar, out string label, out ImageSource icon)
        {
            switch (toolMode)
            {
                case PointsModes.Horizontales:
                    icon = BuildToolIcon(0);
                    label = Resources.MenuParallelHorz;
                    break;
                case PointsModes.Verticales:
                    icon = BuildToolIcon(1);
                    label = Resources.MenuParallelVert;
                    break;
                default:
                    icon = null;
                    controlBar = null;
                    label = null;
                    return;
            }
            controlBar = EmptyToolControlBar();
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
                 // Without a reference image size the points cannot be scaled, so drawing stops
                 // here, but true is still returned.
                 if (!displayArea.GetReferenceImageSize(out imageRefSize))
                    return true;

                var  color = Color.FromArgb(0x7f, 0x00, 0xff, 0xff);

                //On trace les lignes verticales ou horizontales
                var arrayTab = new Vector2D[4];
                var arrayZommTab = new Vector2D[4];
                for (int pNo = 0; pNo < keystoningToolContext.PointsCount; pNo++)
                {                                   
                    // Points are image fractions, so they are scaled to reference-image pixels,
                    // mapped through ZoomManager.ImageToScreen and then shifted by the top-left
                    // corner of the display rectangle, the same rectangle used for clipping.
                    arrayTab[pNo] = new Vector2D(keystoningToolContext.Points[pNo]);
                    arrayTab[pNo].x *= (float)imageRefSize.Width;
                    arrayTab[pNo].y *= (float)imageRefSize.Height;

                    arrayZommTab[pNo] = new Vector2D();

                    displayArea.ZoomManager.ImageToScreen(arrayTab[pNo], ref arrayZommTab[pNo]);

                    arrayZommTab[pNo].x += (float)displayRect.Left;
                    arrayZommTab[pNo].y += (float)displayRect.Top;

                    // A line is drawn only at odd indices, once both ends of a pair exist. Index 1
                    // joins points 0 and 1 and index 3 joins 2 and 3; a lone point 2 draws
                    // nothing.
                    if (pNo > 0 && (pNo % 2) != 0)
                        gpuConnection.DrawLineClipped(arrayZommTab[pNo - 1], arrayZommTab[pNo], 3, color, 0xF0F0F0F0u, 1.0f, clippingRect);
                }

                // While creating with one to three points, the next slot holds the mouse position
                // and a width-1 line runs to it from the last placed point; with PointsCount 1,
                // for example, it goes from point 0 to the cursor. The upper bound keeps that slot
                // inside the four-element arrays.
                if (clicked == CurrentClick.CREATING && keystoningToolContext.PointsCount > 0 && keystoningToolContext.PointsCount < 4)
                {
                    arrayTab[keystoningToolContext.PointsCount] = new Vector2D(pointAtMouseMoveInImageCoord);
                    arrayTab[keystoningToolContext.PointsCount].x *= (float)imageRefSize.Width;
                    arrayTab[keystoningToolContext.PointsCount].y *= (float)imageRefSize.Height;
                    
                    arrayZommTab[keystoningToolContext.PointsCount] = new Vector2D();

                    displayArea.ZoomManager.ImageToScreen(arrayTab[keystoningToolContext.PointsCount], ref arrayZommTab[keystoningToolContext.PointsCount]);
                    arrayZommTab[keystoningToolContext.PointsCount].x += (float)displayRect.Left;
                    arrayZommTab[keystoningToolContext.PointsCount].y += (float)displayRect.Top;
                    
                    gpuConnection.DrawLineClipped(arrayZommTab[keystoningToolContext.PointsCount - 1], arrayZommTab[keystoningToolContext.PointsCount], 1, color, 0xF0F0F0F0u, 1.0f, clippingRect);           
                }
    
                //On trace les handlers
                if (clicked != CurrentClick.CREATING)
                {
                    Action actionRequest = null;
                    for (var pNo = 0; pNo < keystoningToolContext.PointsCount; pNo++)
                    {
                        var currentPoint = arrayZommTab[pNo];
                        currentPoint.x -= m_TexWidth[pNo] / 2;
                        currentPoint.y -= m_TexHeight[pNo] / 2;

                        // Textures are created on demand. One delegate is allocated and reused;
                        // because a for-loop variable is a single shared variable in C#, the
                        // delegate reads whatever pNo is current when it runs.
                        TextureHelper.CreateTextureIfRequired(ref textures[pNo], actionRequest??(actionRequest =  delegate { textures[pNo] = GetTexture(pNo); }));

                        gpuConnection.DrawSpriteClipped(textures[pNo], new Transform2D(currentPoint), clippingRect);      
                   }
                }
            }
            return true;
        }
    }

}
