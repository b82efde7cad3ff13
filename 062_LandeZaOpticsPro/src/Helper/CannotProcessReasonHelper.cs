/*
 * Turns an input item's cannot-process reason into a message for the user. GetCode classifies the
 * reason. In a 32-bit process it picks out out-of-memory failures and sorts them by the item's
 * file format. GetLocalizedMessage then maps that code to a localized string: either the
 * description of the reason itself or a memory message for that format. The class is partial and
 * is provided as a singleton through SingletonProviderBase.
 */
using System;
using System.Windows.Threading;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Metadata;
using LandeZa.OpticsPro.DopCommon.Helpers;
using PelveNex;
using PelveNex.CorrectionEngine.Interfaces.Image;
using PelveNex.Helpers;
using PelveNex.LocalizationHelpers;

namespace LandeZa.OpticsPro.Helper
{
    public partial class CannotProcessReasonHelper : SingletonProviderBase<CannotProcessReasonHelper>
    {
        internal string GetLocalizedMessage(IDopInputItem inputItem)
        {
            // Stays empty when the item has no reason, so callers get an empty string rather than
            // null.
            string errorMessage = string.Empty;
            var reason = inputItem.CannotProcessReason;
            if (reason.HasValue)
            {
                CannotProcessReasonCode code = GetCode(inputItem);
                // The lookup runs synchronously on the dispatcher. DispatchSync returns only after
                // the delegate has run, so errorMessage is assigned before the return below reads
                // it.
                DispatcherHelper.Instance.DispatchSync(() =>
                    {
                        switch (code)
                        {
                            case CannotProcessReasonCode.Original:
                                // Original keeps the item's own reason, first passed through
                                // ReduceToOnReason, and shows its localized enum description.
                                errorMessage = LocalizedEnumConverter.GetEnumDescription(ReduceToOnReason(reason.Value));
                                break;
                            case CannotProcessReasonCode.NotEnoughMemoryRaw:
                                errorMessage = Properties.Resources.NotEnoughMemory_ForRaw;
                                break;
                            case CannotProcessReasonCode.NotEnoughMemoryJPEG:
                                errorMessage = Properties.Resources.NotEnoughMemory_ForJPEG;
                                break;
                            case CannotProcessReasonCode.NotEnoughMemoryTIFF8:
                                errorMessage = Properties.Resources.NotEnoughMemory_ForTIFF8;
                                break;
                            case CannotProcessReasonCode.NotEnoughMemoryTIFF16:
                                errorMessage = Properties.Resources.NotEnoughMemory_ForTIFF16;
                                break;
                            default:
                                {
                                    // Any code not handled above falls back to the
                                    // CameraBodyNotAllowed description instead of leaving the
                                    // message empty.
                                    errorMessage = LocalizedEnumConverter.GetEnumDescription(CannotProcessReason.CameraBodyNotAllowed);
                                    break;
                                }
                        }
                    });
            }
            return errorMessage;
        }

        internal CannotProcessReasonCode GetCode(IDopInputItem inputItem)
        {
            // A missing reason is treated as Undefined so the flag test below always has a value
            // to check.
            var reason = (inputItem.CannotProcessReason ?? CannotProcessReason.Undefined);
            // Memory codes are chosen only in a 32-bit process; in a 64-bit process a
            // NotEnoughMemory reason stays Original.
            var notEnoughMemory = !Environment.Is64BitProcess && reason.HasFlag(CannotProcessReason.NotEnoughMemory);
            if (notEnoughMemory && inputItem.HasMetadata)
            {

                var metadata = (inputItem.Source as IDopMetadataHolder).Metadata;
                // Checks run in order and the first match wins. Raw files come first, then any
                // 16-bit pixel format, so a 16-bit TIFF yields TIFF16. Only after that come 8-bit
                // TIFF and JPEG, and any other format falls through to Original.
                if (metadata.IsRaw)
                    return CannotProcessReasonCode.NotEnoughMemoryRaw;
                if (ImageInfoHelper.Is16BitImage(metadata.PixelFormat))
                    return CannotProcessReasonCode.NotEnoughMemoryTIFF16;
                if (metadata.FormatName == FileFormat.FileFormatTIFF)
                    return CannotProcessReasonCode.NotEnoughMemoryTIFF8;
                if (metadata.FormatName == FileFormat.FileFormatJPEG)
                    return CannotProcessReasonCode.NotEnoughMemoryJPEG;
            }
            return CannotProcessReasonCode.Original;
        }
    }
}
