/*
 * Declares the dust correction settings: an on/off switch and a list of dust targets, each tied to
 * a settings key.
 */
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using System.Collections.Generic;
using System.ComponentModel;

namespace Solvanex.Correction.Dust
{
    public interface IDustCorrection : IBaseCorrection
    {
        #region Public properties

        [AppKitKey("DustActive")]
        [AppKitDefaultValue(false)]
        [AppKitNoCorrectionValue(false)]
        [AppKitCorrectionActivation]
        [Common.Analytics.AnalyticsCorrectionActivation]

        bool Active { get; set; }

        /// <summary>
        /// Targets takes its default from a custom attribute and converts through
        /// DustTargetConverter, since attribute arguments cannot hold a list.
        /// </summary>
        [AppKitKey("DustTargets")]
        [DustDefaultValue]
        [TypeConverter(typeof(DustTargetConverter))]
        List<DustTarget> Targets { get; set; }

        #endregion
    }
}
