/*
 * Two contracts: a provider stating whether a scale restriction applies, with a hint text, and an
 * exported shared module exposing the current scale, an UpdateScale call and a ScaleChanged event
 * carrying the scale value.
 */
using PelveNex.Extensibility.Attributes;
using PostSharp.Patterns.Contracts;
using System;

namespace Solvanex.Correction.Common.ScaleRestriction
{
    public interface IScaleRestrictionProvider
    {
        bool HasRestriction { get; }
        string ScaleRestrictionHint { get; }
    }

    [ExportModuleType]
    public interface IScaleRestrictionNotifier : PelveNex.Extensibility.ISharedModule
    {
        event Action<uint> ScaleChanged;

        uint CurrentScale { get; }

        void UpdateScale(uint scale);
    }
}
