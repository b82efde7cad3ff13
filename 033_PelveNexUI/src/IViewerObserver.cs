using System;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows;
using PelveNex.PropertySources;

namespace PelveNex.UI
{
    /// <summary>
    /// An Interface to exchange datas between Viewer and it's control only.
    /// </summary>
    public interface IViewerObserver
    {
        /// <summary>
        /// Notify the viewer control of a left mouse button down event
        /// </summary>
        /// <param name="sender">sender of the left mouse button down event</param>
        /// <param name="e">the data of the left mouse button down event</param>
        Boolean NotifyObserverOnMouseLeftButtonDown(Object sender, MouseButtonEventArgs e);
        /// <summary>
        /// Notify the viewer control of a left mouse button up event
        /// </summary>
        /// <param name="sender">sender of the left mouse button up event</param>
        /// <param name="e">the data of the left mouse button up event</param>
        Boolean NotifyObserverOnMouseLeftButtonUp(Object sender, MouseButtonEventArgs e);
        /// <summary>
        /// Notify the viewer control of a mouse move event
        /// </summary>
        /// <param name="sender">sender of the mouse move event</param>
        /// <param name="e">the data of the mouse move event</param>
        Boolean NotifyObserverOnMouseMove(Object sender, MouseEventArgs e);
        /// <summary>
        /// Give the control's image to be used by the viewer.
        /// </summary>
        /// <param name="anImageControl">the image control</param>
        Boolean SetImageControl(Object anImageControl);
        /// <summary>
        /// Give the container of the control's image to be used by the viewer.
        /// </summary>
        /// <param name="anImageControlContainer">the container of the image control</param>
        Boolean SetImageControlContainer(Object anImageControlContainer);
    }
}
