/*
 * Exposes the list of crop aspect ratios as an exported shared module. Items and CurrentRatio hold
 * the entries, and each has its own change event. Helper methods convert between float ratios,
 * ratio items and text.
 */
using System;
using System.Collections.Generic;
using Solvanex.Correction.Crop.ViewModel;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

namespace Solvanex.Correction.Crop.Interfaces
{
    [ExportModuleType]
    public interface ICropRatioProvider : ISharedModule
    {
        event Action CurrentRatioChanged;
        event Action ItemsChanged;
        float MaximumRatio { get; }
        float MinimumRatio { get; }
        IEnumerable<CropRatioItem> Items { get; }
        CropRatioItem CurrentRatio { get; set; }
        CropRatioItem GetOrCreateRatio(float cropRatio);
        CropRatioItem GetRatioFromText(string text);
        string GetRatioAsText(float ratio);
    }
}
