/*
 * Holds a settable Center point and a Size, raises LoupeCenterChanged with a Point, and offers
 * Reset and Save. GetValidRelativeRectangle turns a center, size and int orientation into a Rect.
 */
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using System;
using System.Windows;

namespace LandeZa.OpticsPro.Interfaces
{
    /// <summary>
    /// Interface that allows centralized loupe positionning state
    /// </summary>
    [ExportModuleType]
    public interface ILoupeCenterController : ISharedModule
    {
        event Action<Point> LoupeCenterChanged;

        Size Size { get; }

        Point Center { get; set; }

        Rect GetValidRelativeRectangle(Point center, Size size, int orientation);

        void Reset();

        void Save();
    }
}
