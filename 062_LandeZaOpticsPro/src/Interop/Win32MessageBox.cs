/*
 * Declares the standard Win32 MessageBox values as uint enums. One enum holds the codes a call
 * returns. The other holds the style bits a caller ORs together to pick buttons, icon, default
 * button, modality and layout.
 */
using System;

namespace LandeZa.OpticsPro.Interop
{
    public enum Win32MessageBoxResult : uint
    {
        Ok = 1,
        Cancel = 2,
        Abort = 3,
        Retry = 4,
        Ignore = 5,
        Yes = 6,
        No = 7,
        Close = 8,
        Help = 9,
        TryAgain = 10,
        Continue = 11,
        Timeout = 32000
    }

    [Flags]
    public enum Win32MessageBoxOptions : uint
    {
        /// <summary>
        /// Button sets are small counts from 0 to 6, not single bits, so combine only one of them
        /// with the other flags. Ok, DefButton1 and ApplicationModal are all 0, so they add nothing
        /// when ORed in.
        /// </summary>
        Ok = 0,
        OkCancel = 1,
        AbortRetryIgnore = 2,
        YesNoCancel = 3,
        YesNo = 4,
        RetryCancel = 5,
        CancelTryContinue = 6,
        IconHand = 16, //0x00000010
        IconQuestion = 32, //0x00000020
        /// <summary>
        /// IconExclamation (48) equals IconQuestion | IconHand, and DefButton4 (768) equals
        /// DefButton2 | DefButton3. HasFlag(IconQuestion) is therefore true for an exclamation
        /// style, so compare the masked icon bits instead.
        /// </summary>
        IconExclamation = 48, //0x00000030
        IconAsterisk = 64, //0x00000040
        UserIcon = 128, //0x00000080
        /// <summary>
        /// IconWarning, IconError and IconStop repeat earlier values, so ToString cannot tell them
        /// apart from IconExclamation and IconHand.
        /// </summary>
        IconWarning = 48, //0x00000030
        IconError = 16, //0x00000010
        IconInformation = 64, //0x00000040
        IconStop = 16, //0x00000010
        DefButton1 = 0,
        DefButton2 = 256, //0x00000100
        DefButton3 = 512, //0x00000200
        DefButton4 = 768, //0x00000300
        ApplicationModal = 0, //0x00000000
        SystemModal = 4096, //0x00001000
        TaskModal = 8192, //0x00002000
        Help = 16384, //0x00004000
        NoFocus = 32768, //0x00008000
        SetForeground = 65536, //0x00010000
        DefaultDesktopOnly = 131072, //0x00020000
        Topmost = 262144, //0x00040000
        Right = 524288, //0x00080000
        RTLReading = 1048576 //0x00100000
    }
}
