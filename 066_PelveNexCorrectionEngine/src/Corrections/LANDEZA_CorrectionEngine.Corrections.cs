/*
 * Declares how correction targets are reported to native code. TargetChangedDelegate is an opaque
 * native-class value of 16 bytes, although its one declared field is only 8. TargetChangedHandler
 * is the callback signature for target-change notifications. TargetMode names the target kinds.
 */
using System.Runtime.InteropServices;
using PelveNex.CorrectionEngine.Base;

namespace PelveNex.CorrectionEngine.Corrections {
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [Microsoft.VisualC.MiscellaneousBits(64)]
    [Microsoft.VisualC.DebugInfoInPDB]
    [System.Runtime.CompilerServices.NativeCppClass]
    internal partial struct TargetChangedDelegate
    {
        // Fields
        private long nativeData;
    }

    /// <summary>
    /// Cdecl lets native code call the marshalled delegate directly; every argument is passed as a
    /// raw pointer except scale and the callback type.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal unsafe delegate void TargetChangedHandler(std.bm* name, uint scale, LandeZa.AppKit.Images.Region* pROI, LandeZa.AppKit.Images.Image* image, LandeZa.AppKit.Collection.Dictionary* correctionSettings, LandeZa.AppKit.Runtime.Error* error, TargetChangedDelegate.CallBackType callBackType);

    public enum TargetMode : int
    {
        [EnumValue("Batch")]
        Batch = 2,
        [EnumValue("AsShot")]
        AsShot = 1,
        /// <summary>
        /// Undefined is 0, the default for an uninitialised TargetMode, and its EnumValue text is
        /// empty.
        /// </summary>
        [EnumValue("")]
        Undefined = 0,
        [EnumValue("Preview")]
        Preview = 3
    }
}
