using LandeZa.OpticsPro.Interfaces;
using PelveNex.UI.UI.Viewing.Display;
using System.Windows;

namespace PelveNex.UI.UI.Tools
{
    /// <summary>
    /// The context of a preview tool made of points
    /// </summary>
    public interface IPointsPreviewToolContext
    {
        /// <summary>
        /// Gets or sets the selected handle
        /// </summary>
        IToolHandle SelectedHandle { get; set; }

        /// <summary>
        /// Gets the point handles
        /// </summary>
        IToolPointHandle[] ToolPointHandles { get; }

        /// <summary>
        /// Gets the projection context
        /// </summary>
        IProjectionContext ProjectionContext { get; }

        /// <summary>
        /// Moves the selected handle
        /// </summary>
        /// <param name="displayArea">The display area</param>
        /// <param name="mousePoint">The mouse position</param>
        void MoveSelectedHandle(DisplayArea displayArea, Point mousePoint);
    }
}
