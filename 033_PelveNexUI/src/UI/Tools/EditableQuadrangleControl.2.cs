using PelveNex.GPU;
using PelveNex.UI.UI.Viewing.Display;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.UI;
using PostSharp.Patterns.Contracts;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using PelveNex.Visualization.PrimitivePrimaryShapes;

namespace PelveNex.UI.UI.Tools
{
    /// <summary>
    /// This control provides a framed quadrangle (4 points / 4 lines) which can be animated
    /// </summary>
    public class EditableQuadrangleControl : PolygonControl
    {
        /// <summary>
        /// A screen helper
        /// </summary>
        private IScreenHelper screenHelper;

        /// <summary>
        /// Initializes a new instance of the <see cref="EditableQuadrangleControl"/> class
        /// </summary>
        /// <param name="points">the points</param>
        /// <param name="screenHelper">the screen helper</param>
        protected EditableQuadrangleControl(IEnumerable<IToolPointHandle> points, [NotNull] IScreenHelper screenHelper)
            : base(new Quadrangle(points).Lines)
        {
            // The base call builds the Quadrangle first, so a point count other than four throws
            // ArgumentException before the screen helper is checked.
            ArgumentChecking.IsNotNull(screenHelper, nameof(screenHelper));
            this.screenHelper = screenHelper;
        }
    }
}
