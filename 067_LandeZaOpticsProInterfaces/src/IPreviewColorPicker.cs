/*
 * Keeps a display area and a position, set together by SetColorPickerAreaAndPosition and cleared
 * by ResetColorPicker. It reports picked colors as a nullable Color, which allows null.
 */
using PelveNex;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using System;
using System.Windows;

namespace LandeZa.OpticsPro.Interfaces
{
    [ExportModuleType]
    public interface IPreviewColorPicker : ISharedModule
    {
        event Action<Color?> PickedColorChanged;

        Point Position { get; }

        IDisplayArea DisplayArea { get; }

        void SetColorPickerAreaAndPosition(IDisplayArea displayArea, Point position);

        void ResetColorPicker();
    }
}
