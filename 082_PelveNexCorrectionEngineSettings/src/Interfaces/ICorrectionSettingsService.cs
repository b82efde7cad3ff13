/*
 * Exported module service for correction settings. It builds parameter sets, plain or feedback,
 * over a settings dictionary, and hands out single read-only parameters selected by a property
 * expression on a correction type. It also validates a parameter set for a ValidatorCompatibility
 * stage, copies settings into a dictionary or a parameter set, and clones a dictionary.
 */
using PelveNex.CorrectionEngine.Collection;
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace PelveNex.CorrectionEngine.Settings.Interfaces
{

    [ExportModuleTypeAttribute]
    public interface ICorrectionSettingsService : IService
    {
        Dictionary NoCorrectionSettings { get; }

        ICorrectionsParameters GetParameters(IDictionary<string, object> correctionSettings);

        ICorrectionsParameters GetFeedbackParameters(IDictionary<string, object> correctionSettings);
        
        /// <summary>
        /// The expression selects one property of TCorrection; the feedback variant below takes the
        /// same arguments.
        /// </summary>
        ICorrectionParameter GetReadOnlyParameter<TCorrection>(IDictionary<string, object> correctionSettings, Expression<Func<TCorrection, object>> expression) where TCorrection : IBaseCorrection;

        ICorrectionParameter GetReadOnlyFeedbackParameter<TCorrection>(IDictionary<string, object> correctionSettings, Expression<Func<TCorrection, object>> expression) where TCorrection : IBaseCorrection;

         /// <summary>
         /// ValidatorCompatibility is a flags type, so validationType can name one stage or
         /// several.
         /// </summary>
         void ValidateSettings(ICorrectionsParameters correctionsParameters, object data, ValidatorCompatibility validationType);

        void ApplyCorrectionSettings(IDictionary<string, object> source, IDictionary<string, object> target, bool applyGlobal);

        void ApplyCorrectionSettings(IDictionary<string, object> source, ICorrectionsParameters target, bool applyGlobal);

        Dictionary CloneSettings(IDictionary<string, object> source);

    }

}
