using System;
using System.ComponentModel;

namespace LandeZa.OpticsPro.Activation.Analytics
{
    /// <summary>
    /// this enum is a bit more complicated than it should. Initially, it is done to return a description of the feature.
    /// It was for that reason FlagsAttribute was not applicable on this enum.
    /// However, The designer got changed for some reason.
    /// </summary>
    [ Flags ]
    public enum AnalyticsFeatureEdition
    {
        /// <summary>
        /// None and Activated have empty descriptions, so they show no edition text by themselves.
        /// </summary>
        [Description("")] None = 0,
        [Description("")] Activated = 1,
        [Description( "Demo" )] Demo = 4,
        Essential = 8,
        Elite = 16,
        /// <summary>
        /// Combined values are bit unions, for example Essential | Activated = 8 + 1 = 9.
        /// </summary>
        [Description( "Essential" )] ActivatedEssential = Essential | Activated,
        [Description( "Elite" )] ActivatedElite = Elite | Activated,
        [Description( "Essential Demo" )] DemoEssential = Essential | Demo,
        [Description( "Elite Demo" )] DemoElite = Elite | Demo,
        /// <summary>
        /// Elite | Demo | Activated = 16 + 4 + 1 = 21.
        /// </summary>
        [Description( "Tampered Demo" )] DemoTampered = Elite | Demo | Activated,
        /// <summary>
        /// 22 = 16 + 4 + 2, which sets bit 2, a bit no other named flag uses.
        /// </summary>
        [Description( "ElitePlus" )] ElitePlus = 22,
    }
}
