/*
 * Builds an editable preview ellipse from either a drawn region or a pupil. Both public
 * constructors chain to a private one that sets the id and screen zoom. Each then sets its own
 * bounds, handle style and rotation rule, and copies the auto-detected flag from its source.
 */
using LandeZa.OpticsPro.Models.Ellipse.Preview;
using PostSharp.Patterns.Contracts;
using PostSharp.Patterns.Model;
using PelveNex.UI.UI.ZoomManager;
using System.Windows;

namespace Solvanex.Correction.RedEyes.PreviewTool
{
    [NotifyPropertyChanged]
    public class RedEye: AbstractEllipse
    {
        #region Properties

        public bool IsAutoDetected { get; }

        #endregion

        #region Constructors

        /// <summary>
        /// A region becomes an axis-aligned ellipse: bounds from its points' bounding rectangle,
        /// corner handles, no rotation.
        /// </summary>
        public RedEye([NotNull] IRedEyeRegion redEyeRegion, ZoomManager zoomManager) : this(redEyeRegion.Id, zoomManager)
        {
            BoundingRect = AreaManager.BoundingRect(redEyeRegion.Points);
            DisplayMode = DisplayMode.CornerBullets;
            Rotatable = false;
            IsAutoDetected = redEyeRegion.IsAutoDetected;
        }

        /// <summary>
        /// A pupil is copied into a new Pupil with this ellipse's id before initialization, keeping
        /// its darkness; rotation is allowed.
        /// </summary>
        public RedEye([NotNull] IPupil pupil, ZoomManager zoomManager): this(pupil.Id, zoomManager)
        {
            InitFromPupil(new Pupil(Id, pupil));
            DisplayMode = DisplayMode.Bullets;
            Rotatable = true;
            IsAutoDetected = pupil.IsAutoDetected;
        }

        /// <summary>
        /// The base receives the zoom manager's current screen zoom at construction.
        /// </summary>
        private RedEye([Required] string id, [NotNull] ZoomManager zoomManager): base(id, zoomManager.ScreenZoom)
        {

        }
        #endregion
    }
}
