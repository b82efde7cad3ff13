/*
 * Keeps the state of a keystoning preview tool and keeps it in step with the correction settings
 * controller. The state is up to four handle points, stored as fractions of the image width and
 * height, how many of them are set, and the point mode. The constructors subscribe to the
 * controller's ValueChanged, which reloads the points through Init, and Dispose unsubscribes.
 * ContextHandleRoutedEvent writes the mode and points back in one transaction, while
 * GetObjectOnPt, IsOnHandler and IsOnLine hit-test handles and edges on screen. ApplyHorizon and
 * ResetHorizon adjust the separate Horizon angle.
 */
using System;
using System.Windows;
using System.Windows.Media;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Preview;
using Solvanex.Correction.Common.CorrectionFilters;
using Solvanex.Correction.Keystoning.PreviewTools;
using PelveNex.Extensibility;
using PelveNex.GPU;
using PelveNex.UI.UI.GPU;
using PelveNex.UI.UI.Viewing.Display;
using PelveNex.UI.UI.Viewing.Tools;
using PelveNex.DataBinding.Extensions;

namespace Solvanex.Correction.Keystoning.PreviewTools
{
    public class KeystoningToolContext : PreviewToolContext
    {
        /// <summary>
        /// Set only when a customize context exists at construction; it is the controller whose
        /// ValueChanged event this instance subscribes to and Dispose unsubscribes from.
        /// </summary>
        private CorrectionSettingsController controller;
        /// <summary>
        /// Static, so every instance shares it: entry i tells whether the edge from Points[i] to
        /// Points[(i + 1) % 4] may be grabbed in GetObjectOnPt. Only the Mode setter fills it, so
        /// assigning PointMode directly leaves the previous values in place.
        /// </summary>
        private static readonly bool[] IsLineMoveAllowed = new bool[4];
        /// <summary>
        /// Resolved once, when the type is first used; the static methods read its
        /// Context.Controller at call time rather than the instance field.
        /// </summary>
        private static readonly ICustomizeContextService ServiceSettings = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetService<ICustomizeContextService>();
        
        //constante d'interface - tolérance pour les sommets des lignes du rectangle et des parallélogrammes
        private static double catchToleranceForHandler = 0.01;
        //constante d'interface - tolérance pour les arcs des lignes du rectangle et des parallélogrammes
        protected static double catchToleranceForLine = 0.01;

        /// <summary>
        /// Creates an idle context with mode Aucun, a two-slot point array and no points counted,
        /// without installing any preview filter.
        /// </summary>
        public KeystoningToolContext(DisplayArea area)
            : base(area)
        {
            if (ServiceSettings.Context != null)
            {
                controller = (CorrectionSettingsController)ServiceSettings.Context.Controller;
                controller.ValueChanged += ControllerValueChanged;
            }

            PointsCount = 0;
            Points = new Point[2];
            for (int pntIdx = 0; pntIdx < 2; pntIdx++)
            {
                Points[pntIdx].X = Points[pntIdx].Y = 0.0;
            }

            PointMode = PointsModes.Aucun; 
        }

        /// <summary>
        /// Installs the partial "Keystoning" preview filter on the area, then loads any stored
        /// points that match pointsMode through Init.
        /// </summary>
        public KeystoningToolContext (PointsModes pointsMode,DisplayArea area)
            : base(area)
        {
            if (ServiceSettings.Context != null)
            {
                controller = (CorrectionSettingsController)ServiceSettings.Context.Controller;
                controller.ValueChanged += ControllerValueChanged;
            }

            area.ViewerContext.SetToolPreviewFilter(new PartialCorrectionFilter("Keystoning"));
            area.UseToolFilter = true;
           
            Init(pointsMode);
        }

        /// <summary>
        /// Resets to four zeroed slots with a count of zero before InitPoints may refill them, so
        /// no earlier points survive a reload.
        /// </summary>
        private void Init(PointsModes pointsMode)
        {
            PointMode = pointsMode;
            Points = new Point[4];
            PointsCount = 0;
            for (int pntIdx = PointsCount; pntIdx < 4; pntIdx++)
            {
                Points[pntIdx].X = Points[pntIdx].Y = 0.0;
            }
            InitPoints();
        }

        private void InitPoints()
        {
            var mode = controller.GetValueOrDefault<IKeystoningCorrection, KeystoningMode>(k => k.Mode);

            // Stored points are reused only when they were saved for the matching mode: vertical
            // parallels with Parallel, four points with Rectangle. In any other case the context
            // stays empty.
            if ((PointMode == PointsModes.Verticales && mode == KeystoningMode.Parallel) ||
                (PointMode == PointsModes.QuatrePoints && mode == KeystoningMode.Rectangle))
            {
                var points = controller.GetValue<IKeystoningCorrection>(k => k.Points) as QuadPoints;
                if (points != null &&  !points.IsEmpty)
                {
                    PointsCount = 0;

                    // Points are taken in pairs, and a pair counts only when both members differ
                    // from PointF.Empty, the (0,0) filler that ContextHandleRoutedEvent writes for
                    // unset slots. For example, Point1 and Point2 set with Point3 and Point4 empty
                    // gives PointsCount 2. A point lying exactly at (0,0) is read as missing and
                    // drops its whole pair.
                    if (points.Point1 != System.Drawing.PointF.Empty && points.Point2 != System.Drawing.PointF.Empty)
                    {
                        Points[PointsCount++] = new Point(points.Point1.X, points.Point1.Y);
                        Points[PointsCount++] = new Point(points.Point2.X, points.Point2.Y);
                    }

                    // If the first pair was missing but this one is present, it lands in slots 0
                    // and 1, so slot order need not match the stored point numbers.
                    if (points.Point3 != System.Drawing.PointF.Empty && points.Point4 != System.Drawing.PointF.Empty)
                    {
                        Points[PointsCount++] = new Point(points.Point3.X, points.Point3.Y);
                        Points[PointsCount++] = new Point(points.Point4.X, points.Point4.Y);                       
                    }
                }
            }
        }
        public int PointsCount { get; set; }

        public PointsModes PointMode { get; set; }
        public System.Windows.Point[] Points { get; set; }

        /// <summary>
        /// Besides storing the mode, fills the shared edge flags: Horizontales enables edges 1 and
        /// 3, Verticales edges 0 and 2, QuatrePoints all four and Aucun none. Any other value keeps
        /// the previous flags.
        /// </summary>
        public PointsModes Mode
        {
            get { return PointMode; }
            set
            {
                PointMode = value;
                switch (PointMode)
                {
                    case PointsModes.Aucun:                        
                        IsLineMoveAllowed[0] = false;
                        IsLineMoveAllowed[1] = false;
                        IsLineMoveAllowed[2] = false;
                        IsLineMoveAllowed[3] = false;
                        break;
                    case PointsModes.Horizontales:
                        IsLineMoveAllowed[0] = false;
                        IsLineMoveAllowed[1] = true;
                        IsLineMoveAllowed[2] = false;
                        IsLineMoveAllowed[3] = true;
                        break;
                    case PointsModes.Verticales:
                        IsLineMoveAllowed[0] = true;
                        IsLineMoveAllowed[1] = false;
                        IsLineMoveAllowed[2] = true;
                        IsLineMoveAllowed[3] = false;
                        break;
                    case PointsModes.QuatrePoints:
                        IsLineMoveAllowed[0] = true;
                        IsLineMoveAllowed[1] = true;
                        IsLineMoveAllowed[2] = true;
                        IsLineMoveAllowed[3] = true;
                        break;
                }              
            }
        }

        /// <summary>
        /// Pushes the context's points to the settings: it activates the correction, maps the tool
        /// mode to a KeystoningMode and stores four points. Returns false only when the context is
        /// not a keystoning one or has no AreaDown. If no controller is available, nothing is
        /// written but true is still returned.
        /// </summary>
        public static bool ContextHandleRoutedEvent(PreviewToolContext toolContext, bool tracking)
        {
            //On vérifie que l'on a bien un contexte associé à un outil de correction de la Keystoning
            var keystoningToolContext = toolContext as KeystoningToolContext;
            if (keystoningToolContext == null || keystoningToolContext.AreaDown == null)
                return false;

            //On récupère les settings
            var controller = ServiceSettings.Context.Controller as CorrectionSettingsController;
            if (controller != null)
            {
                // Wrapping the three SetValue calls between BeginTransaction and EndTransaction
                // keeps them together as one change.
                controller.BeginTransaction(true);
                // On active la correction
                controller.SetValue<IKeystoningCorrection>(k => k.Active, true, true, true);
                
                //On gère le mode de la correction
                KeystoningMode mode;
                // Horizontales has no keystoning counterpart and, like Aucun, maps to None.
                switch (keystoningToolContext.Mode)
                {
                    case PointsModes.Aucun:
                        mode = KeystoningMode.None;
                        break;
                    case PointsModes.Verticales:
                        mode = KeystoningMode.Parallel;
                        break;
                    case PointsModes.QuatrePoints:
                        mode = KeystoningMode.Rectangle;
                        break;
                    default:
                        // le mode Horizontales n'est pas valide pour la keystoning
                        mode = KeystoningMode.None;
                        break;
                }
                controller.SetValue<IKeystoningCorrection>(k => k.Mode, mode, true, true);


                // Slots beyond PointsCount are padded with (0,0), which InitPoints later reads
                // back as missing; with two points set, for instance, Point3 and Point4 become
                // (0,0).
                var point = new System.Drawing.PointF[4];
                int count;
                for (count = 0; count < keystoningToolContext.PointsCount; count++)
                {
                    point[count] = new System.Drawing.PointF((float)keystoningToolContext.Points[count].X,
                                                             (float)keystoningToolContext.Points[count].Y);
                }

                for (; count < 4; count++)
                {
                    point[count] = new System.Drawing.PointF(0, 0);
                }

                var points = new QuadPoints
                {
                    Point1 = point[0],
                    Point2 = point[1],
                    Point3 = point[2],
                    Point4 = point[3]
                };

                //On applique les points
                controller.SetValue<IKeystoningCorrection>(k => k.Points, points, true, true);
                controller.EndTransaction();
            }
            return true;
        }
        /// <summary>
        /// Hit-tests in a fixed priority. The four handles come first, so a handle wins over an
        /// edge passing under it. Then come the four edges in order, each only if the shared flag
        /// for that edge allows moving it. Reads all four slots of Points whatever PointsCount is.
        /// </summary>
        public static CurrentClick GetObjectOnPt(KeystoningToolContext keystoningContext, DisplayArea displayArea, Point mousePoint)
        {
            // On regarde si le curseur est sur un handler ou sur la ligne correspondante
            if (IsOnHandler(displayArea, mousePoint, keystoningContext.Points[0]))
                    return CurrentClick.HANDLE_0;
                if (IsOnHandler(displayArea, mousePoint, keystoningContext.Points[1]))
                    return CurrentClick.HANDLE_1;
                if (IsOnHandler(displayArea, mousePoint, keystoningContext.Points[2]))
                    return CurrentClick.HANDLE_2;
                if (IsOnHandler(displayArea, mousePoint, keystoningContext.Points[3]))
                    return CurrentClick.HANDLE_3;

                // Edge i joins Points[i] to the next point, with edge 3 closing back to Points[0].
                if (IsLineMoveAllowed[0] && IsOnLine(displayArea, mousePoint, keystoningContext.Points[0], keystoningContext.Points[1]))
                    return CurrentClick.LINE_0;
                if (IsLineMoveAllowed[1] && IsOnLine(displayArea, mousePoint, keystoningContext.Points[1], keystoningContext.Points[2]))
                    return CurrentClick.LINE_1;
                if (IsLineMoveAllowed[2] && IsOnLine(displayArea, mousePoint, keystoningContext.Points[2], keystoningContext.Points[3]))
                    return CurrentClick.LINE_2;
                if (IsLineMoveAllowed[3] && IsOnLine(displayArea, mousePoint, keystoningContext.Points[3], keystoningContext.Points[0]))
                    return CurrentClick.LINE_3;

            return CurrentClick.NONE;
        }

        //Retourne vrai si le point de souris est sur le handler correspondant
       
        public  static bool IsOnHandler(DisplayArea displayArea, Point screenMouse, Point imageHandle)
        {
            // On convertit les valeurs de la photo en coordonnées de l'écran affiché
            var imagePt = new Vector2D(imageHandle);
            // Scales the handle from image fractions to image pixels before ImageToScreen maps it
            // to screen coordinates, the space the mouse point is already in.
            imagePt.x *= (float)displayArea.ZoomManager.ImageSize.Width;
            imagePt.y *= (float)displayArea.ZoomManager.ImageSize.Height;
            var screenHandler = new Vector2D();
            displayArea.ZoomManager.ImageToScreen(imagePt, ref screenHandler);

            //On récupère la distance au curseur
           
            var dX = (float)(screenHandler.x - screenMouse.X);
            var dY = (float)(screenHandler.y - screenMouse.Y);

            var dist2 = (double)((dX * dX) + (dY * dY));
            // The catch radius is 12 screen units, compared squared to avoid a square root. dX 9
            // and dY 8 give 145 against 144, so the cursor just misses; a distance of exactly 12
            // still counts as a hit.
            var isOneOnHandler = 12.0;          
            isOneOnHandler *= isOneOnHandler;
            
            if (dist2 > isOneOnHandler)
                return false;
            else
                return true;
        }

        
        // renvoit vrai si imagePoint est proche de la ligne définie par imagePoint1 et ImagePoint2
        public static bool IsOnLine(DisplayArea displayArea, Point imagePoint, Point linePoint1,
                                           Point linePoint2)
        {
           // Unlike IsOnHandler, this passes the end points unscaled to ImageToScreenRelative and
           // uses the mouse point as is. It returns false as soon as either end point cannot be
           // converted.
           Point screenPoint1 = new Point();
       Point screenPoint2=new Point();

            // on convertit les coordonnées du point 1
            //pas de pb si le point n'est pas visible a l'ecran
            if (!displayArea.ZoomManager.ImageToScreenRelative(linePoint1, ref screenPoint1))
                return false;

            // on convertit les coordonnées du point 2
            //pas de pb si le point n'est pas visible a l'ecran
            if(!displayArea.ZoomManager.ImageToScreenRelative(linePoint2, ref screenPoint2))
                return false;

           //pas de verif pour voir si le point est dans le rectangle de la ligne

            var vAB = new Vector2D((float) (screenPoint2.X - screenPoint1.X), (float) (screenPoint2.Y -screenPoint1.Y));
            var lengthAB = Math.Sqrt(Math.Pow(vAB.x, 2) + Math.Pow(vAB.y, 2));

            var vAE = new Vector2D((float) (imagePoint.X - screenPoint1.X), (float) (imagePoint.Y - screenPoint1.Y));
            var lengthAE = Math.Sqrt(Math.Pow(vAE.x, 2) + Math.Pow(vAE.y, 2));
            // The two length checks reject points well beyond either end. E is kept only if
            // neither AE nor EB exceeds AB plus the tolerance, which confines it to a region
            // around the segment rather than along the infinite line.
            if (lengthAE > lengthAB + catchToleranceForLine) return false; // on verifie blindé que le point est bien contenu dans les marges de tolérance
            
            var vEB = new Vector2D((float) (screenPoint2.X - imagePoint.X), (float) (screenPoint2.Y - imagePoint.Y));
            var lengthEB = Math.Sqrt(Math.Pow(vEB.x, 2) + Math.Pow(vEB.y, 2));
            if (lengthEB > lengthAB + catchToleranceForLine) return false; // verif 2

            // The cross product of AE and AB divided by the length of AB gives E's perpendicular
            // distance to the line. Example: A (0,0), B (10,0) and E (5,0.005) give |5*0 -
            // 0.005*10| / 10 = 0.005, a hit. When A and B coincide the division is 0/0, so the
            // comparison fails and false is returned.
            var length = Math.Abs((vAE.x*vAB.y) - (vAE.y*vAB.x))/lengthAB;

            if (length <= catchToleranceForLine)
                return true;
            return false;
        }
        /// <summary>
        /// Without unsubscribing, the controller's event would keep a reference to this context and
        /// keep calling Init on it after disposal.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if (controller != null)
            {
                controller.ValueChanged -= ControllerValueChanged;
            }
        }

        /// <summary>
        /// Reacts only to keystoning changes. Property names are taken from lambda expressions so
        /// they can be compared with propertyName without hard-coded strings.
        /// </summary>
        private void ControllerValueChanged(Type correctionType, string propertyName, bool isUndoRedoTransaction)
        {
            if (correctionType == typeof(IKeystoningCorrection))
            {
                System.Linq.Expressions.Expression<Func<IKeystoningCorrection, Object>> modeProperty = c => c.Mode;
                var modeName = PropertyChangedExtension.GetPropertyNameFromExpression(modeProperty);
                if (propertyName == modeName)
                {
                    var mode = controller.GetValueOrDefault<IKeystoningCorrection, KeystoningMode>(c => c.Mode);
                    // A mode change clears the points only when the new mode is None; any other
                    // mode change leaves the current points alone.
                    if (mode == KeystoningMode.None)
                        Init(PointMode);
                    return;
                }

                System.Linq.Expressions.Expression<Func<IKeystoningCorrection, Object>> pointsProperty = c => c.Points;
                var pointsName = PropertyChangedExtension.GetPropertyNameFromExpression(pointsProperty);
                // A points change reloads the points from the settings, keeping the current
                // PointMode.
                if (propertyName == pointsName)
                    Init(PointMode);
            }
        }
        
        // permet d'appliquer un horizon
        public void ApplyHorizon(bool tracking)
        {
            // On récupère les settings
            var controller = ServiceSettings.Context.Controller as CorrectionSettingsController;
            if (controller != null)
            {
                // Orientation is multiplied by a quarter turn, so rotating by its negative
                // expresses the line in the frame of the unrotated image.
                int orientation = this.AreaDown.ZoomManager.Orientation;
                // On prépare la matrice de rotation pour annuler l'orientation
                var rotation = new Rotation2D((float)(-orientation * (Math.PI / 2)));

                // On calcule le vecteur entre les deux points
                Vector points = Points[1] - Points[0];

                // On applique un vecteur de rotation aux points
                var vec = new Vector2D(points);
                // Only Points[0] and Points[1] are used; the angle of the line they define becomes
                // the horizon correction.
                vec = vec.Transform(new Transform2D(rotation));

                // On calcul l'angle de correction
                double angle = 90.0;
                // A vertical vector keeps the initial 90 degrees, which the folding below turns
                // into 0.
                if (Math.Abs(vec.x) > Double.Epsilon)
                {
                    double distance = (vec.y / vec.x);
                    angle = Math.Atan(distance);

                    // L'angle reçoit les bonnes valeurs
                    angle *= 180.0 / Math.PI;
                }

                // Folds the angle into -45..45 so nearly vertical lines are measured against the
                // vertical. A vector (1, 0.5) gives about 26.57 degrees, which is kept, while
                // (0.2, 1) gives about 78.69, which becomes -11.31.
                if (angle > 45) angle = angle - 90;
                else if (angle < -45) angle = angle + 90;

                // On applique l'angle de correction en le soustrayant à la valeur présente.
                // Cela empêche l'écrasement d'un éventuel angle de correction défini au préalable
                if (this.AreaDown.IsCorrectedItem)
                {
                    // On a corrected item the stored Horizon is subtracted before the sign is
                    // flipped: a measured 10 with a stored 4 gives 6, and -6 is written.
                    if (controller.HasValue<IKeystoningCorrection>(a => a.Horizon))
                    {
                        var CurrentValue = controller.GetValue<IKeystoningCorrection>(a => a.Horizon);
                        angle = angle - (float)CurrentValue;
                    }
                }
                controller.SetValue<IKeystoningCorrection>(k => k.Horizon, (float)-angle, true, true);
            }
        }

        // permet de reseter l'horizon
        public void ResetHorizon()
        {
            var controller = ServiceSettings.Context.Controller as CorrectionSettingsController;
            if (controller != null)
            {
                // Leaves Horizon unchanged when the settings define no default for it.
                if (controller.HasDefaultValue<IKeystoningCorrection>(k => k.Horizon))
                {
                    var currentDefValue = controller.GetDefaultValue<IKeystoningCorrection>(k => k.Horizon);
                    controller.SetValue<IKeystoningCorrection>(k => k.Horizon, (float)currentDefValue, true, true);
                }
            }
        }
    }
}
