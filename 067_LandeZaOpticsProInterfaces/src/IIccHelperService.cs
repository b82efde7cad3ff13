/*
 * Holds the current display ICC profile and applies it, either to correction parameters or to a
 * WPF BitmapSource together with its source ColorContext. DisplayIccChanged passes two
 * ImageIccProfile values, and HasValidDisplayIccProfile reports usability.
 */
using LandeZa.OpticsPro.Interfaces.OutputSettings;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using System;
using System.Windows.Media.Imaging;

namespace LandeZa.OpticsPro.Interfaces
{
    [ExportModuleType]
    public interface IIccHelperService : IService
    {
        event Action<ImageIccProfile, ImageIccProfile> DisplayIccChanged;

        ImageIccProfile CurrentDisplayIcc { get; set; }

        void ApplyDisplayIcc(ICorrectionsParameters correctionsParameters);

        void ChangeIccPreferenceIfNeeded();

        BitmapSource ApplyDisplayIccToBitmap(BitmapSource bitmap, System.Windows.Media.ColorContext sourceColorContext);

        bool HasValidDisplayIccProfile { get; }
    }
}
