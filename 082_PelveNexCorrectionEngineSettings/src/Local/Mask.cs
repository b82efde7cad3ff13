/*
 * MaskType lists the kinds of mask, with Undefined as the last one, and IMask exposes the kind of
 * a mask.
 */
using System;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.DataBinding;

namespace PelveNex.CorrectionEngine.Settings.Local
{
    public enum MaskType
    {
        Point,

        Undefined              // Always at the end
    }

    public interface IMask
    {

        MaskType Type { get; }
    }
}
