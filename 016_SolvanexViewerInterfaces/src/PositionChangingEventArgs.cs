/*
 * Event data for a pending position change: the movement delta, the start point and a settable
 * Canceled flag.
 */
using System;
using System.Windows;

namespace Solvanex.Viewer.Interfaces
{
    public class PositionChangingEventArgs : EventArgs
    {
        public PositionChangingEventArgs(Vector delta, Point startPosition)
        {
            Delta = delta;
            StartPosition = startPosition;
        }

        public Vector Delta { get; set; }
        public Point StartPosition { get; set; }
        /// <summary>
        /// Unlike CancellableEventArgs, this flag can be set back to false by a later handler.
        /// </summary>
        public bool Canceled { get; set; }
    }
}
