using System;
using LandeZa.OpticsPro.Interfaces.Presets;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.UI.VisualPresets
{
    /// <summary>
    /// The shared cache of the visual presets' bitmaps (an item shown with each preset), by visual
    /// preset.
    /// </summary>
    [ExportModuleType]
    public interface IVisualPresetsCache : IDisposable, ISharedModule
    {
        bool TryGetItem(IVisualPreset visualPreset, out ICachedVisualPresetBitmap value);

        void SetItem(IVisualPreset visualPreset, ICachedVisualPresetBitmap value);

        void RemoveItem(IVisualPreset visualPreset);

        void Clear();
    }
}
